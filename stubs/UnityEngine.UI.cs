// Stand-in for Unity's UI components (UnityEngine.UI): they keep what the screen would show.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public float lineSpacing = 1f;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public float fillAmount = 1f;
        public bool preserveAspect;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
    }
}
