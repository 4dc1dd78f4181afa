using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the stage's characters: the player, the enemies and the dummies. Enemies and dummies are
/// known by their object's instance ID, so no identifier collides with another or with the
/// player's.
/// </summary>
public class StageCharacterManager : MonoBehaviour
{
    private Dictionary<int, GameObject> enemyCharacters = new Dictionary<int, GameObject>();
    private Dictionary<int, GameObject> dummyCharacters = new Dictionary<int, GameObject>();

    /// <summary>
    /// The player's object, null until the stage has placed the player.
    /// </summary>
    public GameObject PlayerCharacter { get; set; }

    /// <summary>
    /// Identifiers of every enemy put on the stage.
    /// </summary>
    public IEnumerable<int> enemyIdentifiers
    {
        get { return enemyCharacters.Keys; }
    }

    /// <summary>
    /// Identifiers of every dummy put on the stage.
    /// </summary>
    public IEnumerable<int> dummyIdentifiers
    {
        get { return dummyCharacters.Keys; }
    }

    /// <summary>
    /// Adds an enemy, known by its object's instance ID.
    /// </summary>
    public void PutEnemyCharacter(GameObject enemy)
    {
        enemyCharacters[enemy.GetInstanceID()] = enemy;
    }

    /// <summary>
    /// Adds a dummy, known by its object's instance ID.
    /// </summary>
    public void PutDummyCharacter(GameObject dummy)
    {
        dummyCharacters[dummy.GetInstanceID()] = dummy;
    }

    /// <summary>
    /// The enemy with this identifier; null once its object is destroyed.
    /// </summary>
    public GameObject GetEnemyCharacter(int id)
    {
        return enemyCharacters[id];
    }

    /// <summary>
    /// The dummy with this identifier; null once its object is destroyed.
    /// </summary>
    public GameObject GetDummyCharacter(int id)
    {
        return dummyCharacters[id];
    }
}
