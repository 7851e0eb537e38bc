// Stand-in for Unity's UI (UnityEngine.UI): components that hold what the screen would show and
// draw nothing.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
    }

    public class Image : Behaviour
    {
    }

    public class Slider : Behaviour
    {
        public float value;
    }
}
