using UnityEngine;

/// <summary>
/// A pickup on the stage, its collider on the StageObject layer and tagged "Pickup…": the player
/// that comes near collects the magic essence and common material it holds, and it is gone.
/// </summary>
public class StagePickup : MonoBehaviour, IPickup
{
    /// <summary>
    /// Magic essence it gives.
    /// </summary>
    public int magicEssence;

    /// <summary>
    /// Common material it gives.
    /// </summary>
    public int commonMaterial;

    /// <summary>
    /// Gives its resources to the player and removes itself.
    /// </summary>
    public void Pickup(GameObject who)
    {
        DynamicDataService data = GameSystem.Instance.dynamicData;
        data.ChangePlayerMagicEssence(magicEssence);
        data.ChangePlayerCommonMaterial(commonMaterial);
        Destroy(gameObject);
    }
}
