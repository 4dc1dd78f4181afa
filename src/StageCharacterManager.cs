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
    /// Adds an enemy and returns its identifier.
    /// </summary>
    public int PutEnemyCharacter(GameObject enemy)
    {
        enemyCharacters[enemy.GetInstanceID()] = enemy;
        return enemy.GetInstanceID();
    }

    /// <summary>
    /// Adds a dummy and returns its identifier.
    /// </summary>
    public int PutDummyCharacter(GameObject dummy)
    {
        dummyCharacters[dummy.GetInstanceID()] = dummy;
        return dummy.GetInstanceID();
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
