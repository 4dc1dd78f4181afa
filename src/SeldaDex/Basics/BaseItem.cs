using UnityEngine;

namespace SeldaDex.Basics
{
    /// <summary>
    /// Marks the root of a list item prefab.
    /// </summary>
    public class BaseItem : MonoBehaviour
    {
    }
}
