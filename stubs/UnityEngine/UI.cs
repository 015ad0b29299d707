// Stand-in for Unity's UI components (UnityEngine.UI): a Text's string, an Image's colour and a Button.
// Nothing is drawn; the player in stubs/Player prints them.
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text { get; set; }
    }

    public class Image : Component
    {
        public Color color { get; set; } = new Color(1F, 1F, 1F);
    }

    public class Button : Component
    {
    }
}
