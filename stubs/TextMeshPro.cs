// Stand-in for TextMeshPro's UI text component.
namespace TMPro {
    public class TextMeshProUGUI : UnityEngine.UI.Graphic {
        public string text;
    }
}
