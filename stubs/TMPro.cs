// Stand-in for TextMeshPro (TMPro), not the package itself: only the text and dropdown members
// that src/ calls.
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : Behaviour
    {
        public string text = "";
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_Dropdown : Behaviour
    {
        /// <summary>-1 while a dropdown with a placeholder has nothing chosen.</summary>
        public int value;
    }
}
