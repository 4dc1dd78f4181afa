/*
 * Sizes and tints two sprite meters from a fraction, with the health meter also picking one of
 * three colours by threshold.
 */
using SeldaDex.Utils;
using UnityEngine;

public class CharacterValueMeterController : MonoBehaviour
{
    public SpriteRenderer healthMeter;
    public SpriteRenderer manaMeter;

    public void ChangeHealthMeter(float percentage)
    {
        this.StartChain().Call(() =>
        {
            // The fraction is written straight into the sprite's width, so 0.5 gives a width of
            // 0.5 units. The height stays as it was.
            Vector2 size = healthMeter.size;
            size.x = percentage;
            healthMeter.size = size;
            // The first colour is the default, used below 0.3. From 0.3 up to 0.8 the third colour
            // applies, and from 0.8 up the second. For example, 0.5 yields the third colour.
            Color fillColor = ExtraFunctions.CompileColor("#CC0033");
            if (percentage >= 0.8f)
            {
                fillColor = ExtraFunctions.CompileColor("#009966");
            }
            else if (percentage >= 0.3f)
            {
                fillColor = ExtraFunctions.CompileColor("#CCCC33");
            }
            healthMeter.color = fillColor;
        });
    }

    public void ChangeManaMeter(float percentage)
    {
        this.StartChain().Call(() =>
        {
            Vector2 size = manaMeter.size;
            size.x = percentage;
            manaMeter.size = size;
        });
    }
}
