using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The objects a character touches, with the one nearest to its body on top.
/// </summary>
public class InteractableCollection
{
    private readonly List<GameObject> objects = new List<GameObject>();
    private Rigidbody2D rigid;

    /// <summary>
    /// The nearest object, null when there is none.
    /// </summary>
    public GameObject ListTop { get; private set; }

    /// <summary>
    /// Sets the body distances are measured from.
    /// </summary>
    public void SetupRigid(Rigidbody2D body)
    {
        rigid = body;
    }

    /// <summary>
    /// Adds an object the character touches.
    /// </summary>
    public void RegisterObject(GameObject obj)
    {
        if (!objects.Contains(obj))
        {
            objects.Add(obj);
        }
    }

    /// <summary>
    /// Removes an object the character no longer touches.
    /// </summary>
    public void UnregisterObject(GameObject obj)
    {
        objects.Remove(obj);
    }

    /// <summary>
    /// Drops destroyed objects and puts the nearest one on top.
    /// </summary>
    public void UpdateListTop()
    {
        objects.RemoveAll(obj => obj == null);
        ListTop = null;
        float nearest = float.MaxValue;
        foreach (GameObject obj in objects)
        {
            float distance = ((Vector2)obj.transform.position - rigid.position).magnitude;
            if (distance < nearest)
            {
                nearest = distance;
                ListTop = obj;
            }
        }
    }
}
