// Stand-in for TextMesh Pro (TMPro): the UI text component, with rich-text tags parsed for its character count.
using System.Text;
using UnityEngine;

namespace TMPro
{
    public class TMP_TextInfo
    {
        public int characterCount;
    }

    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text;
        public int maxVisibleCharacters = 99999;
        public TMP_TextInfo textInfo = new TMP_TextInfo();

        public RectTransform rectTransform
        {
            get { return GetComponent<RectTransform>(); }
        }

        public void SetText(string sourceText)
        {
            text = sourceText;
        }

        public void ForceMeshUpdate()
        {
            textInfo.characterCount = GetParsedText().Length;
        }

        // The characters shown: tags <...> removed, a <sprite...> tag kept as one character.
        public string GetParsedText()
        {
            StringBuilder shown = new StringBuilder();
            string s = text ?? "";
            for (int i = 0; i < s.Length; i++)
            {
                int close = s[i] == '<' ? s.IndexOf('>', i) : -1;
                if (close < 0)
                {
                    shown.Append(s[i]);
                    continue;
                }
                if (s.Substring(i + 1, close - i - 1).StartsWith("sprite"))
                {
                    shown.Append('\uFFFC');
                }
                i = close;
            }
            return shown.ToString();
        }
    }
}
