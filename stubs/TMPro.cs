// Stand-in for TextMesh Pro's UI text component: it holds the text, and draws nothing.
namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text { get; set; }
    }
}
