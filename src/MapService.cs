using UnityEngine;

/// <summary>
/// The bounds of the current stage map.
/// </summary>
public class MapService
{
    /// <summary>
    /// The map's area; a stage sets its own when its map loads.
    /// </summary>
    public Rect mapBounds = new Rect(-50f, -50f, 100f, 100f);

    /// <summary>
    /// The point moved inside the map, so a circle of the radius around it stays within.
    /// </summary>
    public Vector3 ClampPointWithinMap(Vector3 point, float radius)
    {
        point.x = Mathf.Clamp(point.x, mapBounds.xMin + radius, mapBounds.xMax - radius);
        point.y = Mathf.Clamp(point.y, mapBounds.yMin + radius, mapBounds.yMax - radius);
        return point;
    }
}
