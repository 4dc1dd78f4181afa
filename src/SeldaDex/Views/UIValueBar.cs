using UnityEngine;
using UnityEngine.UI;

namespace SeldaDex.Views
{
    /// <summary>
    /// A bar that shows a value from 0 to 1 through the fill amount of its "Fill" child image, so
    /// 0.5 fills half the bar.
    /// </summary>
    public class UIValueBar : MonoBehaviour
    {
        private Image fillImage;

        private void Awake()
        {
            fillImage = transform.Find("Fill").GetComponent<Image>();
        }

        /// <summary>
        /// Sets the shown value, where pct01 is the filled share from 0 to 1.
        /// </summary>
        public void ChangeValue(float pct01)
        {
            fillImage.fillAmount = pct01;
        }

        /// <summary>
        /// Replaces the sprite of the fill, e.g. the health bar's colour for its range.
        /// </summary>
        public void ChangeSprite(Sprite sprite)
        {
            fillImage.sprite = sprite;
        }
    }
}
