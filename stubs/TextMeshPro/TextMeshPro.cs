// Stand-in for TextMeshPro (TMPro): a UI text that holds its string; nothing is rendered.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text = "";

        public void SetText(string sourceText) => text = sourceText;
    }
}
