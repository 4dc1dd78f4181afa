using UnityEngine;

/// <summary>
/// A soul box on the stage, with a trigger collider: the player that touches it breaks it with the
/// interact button and gets the magic essence it holds, and the box is gone. The box of the last
/// death cannot be broken.
/// </summary>
public class SoulBox : MonoBehaviour, ISoulBreaker
{
    /// <summary>
    /// Magic essence the box holds.
    /// </summary>
    public int magicEssence;

    /// <summary>
    /// Whether the box holds the last death.
    /// </summary>
    public bool isLastDeath;

    /// <summary>
    /// Whether the box holds the last death, which cannot be broken.
    /// </summary>
    public bool CheckLastDeath()
    {
        return isLastDeath;
    }

    /// <summary>
    /// Gives the essence to the player and removes the box.
    /// </summary>
    public void SoulBreak(GameObject who)
    {
        GameSystem.Instance.dynamicData.ChangePlayerMagicEssence(magicEssence);
        Destroy(gameObject);
    }

    // 碰撞到灵魂盒
    private void OnTriggerEnter2D(Collider2D other)
    {
        PlayerController player = other.GetComponent<PlayerController>();
        if (player != null)
        {
            player.RegisterSoulBox(gameObject);
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        PlayerController player = other.GetComponent<PlayerController>();
        if (player != null)
        {
            player.UnregisterSoulBox(gameObject);
        }
    }
}
