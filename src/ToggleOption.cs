using UnityEngine;
using System;

// The two states of an on-screen toggle: First shows while Number is 0, Second while it is 1.
[Serializable]
public class ToggleOption {

    public int Number;
    public GameObject First, Second;
}
