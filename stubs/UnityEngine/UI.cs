// Stand-in for Unity UI (UnityEngine.UI): Text, Image, Button, ScrollRect as plain state, nothing is drawn.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public void SetNativeSize() { }
    }

    public class Button : Behaviour { }

    public class ScrollRect : Behaviour
    {
        public Vector2 normalizedPosition;
    }
}
