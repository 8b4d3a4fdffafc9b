// Stand-in for Unity's uGUI components (UnityEngine.UI), headless: a Text that changes is printed on the host's screen.
namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        [SerializeField] Color graphicColor = Color.white;
        public virtual Color color { get { return graphicColor; } set { graphicColor = value; } }
    }

    public class Text : Graphic
    {
        [SerializeField] string content = "";
        public virtual string text
        {
            get { return content; }
            set
            {
                if (content == value) return;
                content = value;
                Engine.Print("[text] " + gameObject.path + " = " + value);
            }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class InputField : Behaviour
    {
        [SerializeField] string content = "";
        /// <summary>Stand-in only: how many characters fit the width of the single-line field.</summary>
        public int visibleCharacters = 24;
        /// <summary>As in uGUI, the value is shown in the field's child "Text" (its textComponent); a single-line field
        /// shows only what fits its width, the end of a longer value, where the caret is.</summary>
        public string text
        {
            get { return content; }
            set
            {
                content = value ?? "";
                Transform child = transform.Find("Text");
                Text view = child == null ? null : child.GetComponent<Text>();
                if (view != null) view.text = content.Length > visibleCharacters ? content.Substring(content.Length - visibleCharacters) : content;
            }
        }
    }

    public class Toggle : Behaviour
    {
        public bool isOn;
    }

    public class Button : Behaviour { }

    public class Scrollbar : Behaviour
    {
        public float value;
    }
}
