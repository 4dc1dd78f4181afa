using UnityEngine;
using UnityEngine.UI;

namespace SeldaDex.Basics
{
    /// <summary>
    /// An icon drawn by the Image on its own object.
    /// </summary>
    [RequireComponent(typeof(Image))]
    public class TextIcon : MonoBehaviour
    {
        /// <summary>
        /// The sprite the icon shows.
        /// </summary>
        public Sprite IconSprite
        {
            set
            {
                GetComponent<Image>().sprite = value;
            }
        }
    }
}
