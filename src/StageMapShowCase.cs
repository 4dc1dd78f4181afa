using UnityEngine;

/// <summary>
/// A stage map shown behind the main menu. Its child transforms are the camera's waypoints, in
/// child order; a cursor walks over them.
/// </summary>
public class StageMapShowCase : MonoBehaviour
{
    private int cursor;

    /// <summary>
    /// Shows or hides the map.
    /// </summary>
    public void SetActive(bool value)
    {
        gameObject.SetActive(value);
    }

    /// <summary>
    /// Puts the cursor back on the first point.
    /// </summary>
    public void ResetCase()
    {
        cursor = 0;
    }

    /// <summary>
    /// World position of the point under the cursor.
    /// </summary>
    public Vector3 GetCurrentCursor()
    {
        return transform.GetChild(cursor).position;
    }

    /// <summary>
    /// True while a point follows the one under the cursor.
    /// </summary>
    public bool HasNext()
    {
        return cursor < transform.childCount - 1;
    }

    /// <summary>
    /// Moves the cursor to the next point.
    /// </summary>
    public void MoveNext()
    {
        cursor++;
    }
}
