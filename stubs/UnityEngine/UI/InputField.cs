// Stand-in for Unity's UnityEngine.UI.InputField (not the real engine): the text and the read-only flag.
namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        public string text { get; set; } = "";

        public bool readOnly { get; set; }
    }
}
