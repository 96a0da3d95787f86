// Stand-in for TextMesh Pro: a text component that keeps its text and font size.
namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text = "";
        public float fontSize = 36f;
    }
}
