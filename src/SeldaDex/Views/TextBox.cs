using UnityEngine;
using UnityEngine.UI;

namespace SeldaDex.Views
{
    /// <summary>
    /// A box showing one line of text, such as a count, in the Text on its own object.
    /// </summary>
    [RequireComponent(typeof(Text))]
    public class TextBox : MonoBehaviour
    {
        /// <summary>
        /// The text shown in the box.
        /// </summary>
        public string text
        {
            set
            {
                GetComponent<Text>().text = value;
            }
        }
    }
}
