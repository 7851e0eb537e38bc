// Stand-in for ControlFreak2's input class: it reads the same keys as UnityEngine.Input.
using UnityEngine;

namespace ControlFreak2
{
    public static class CF2Input
    {
        public static bool GetKeyDown(KeyCode key)
        {
            return Input.GetKeyDown(key);
        }
    }
}
