// Stand-in for the Unity engine, which is not rebuilt here: camera, renderers, animator and canvas group.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A camera; only its transform is used (the screen maps 1:1 to world x/y).</summary>
    public class Camera : Behaviour
    {
    }

    /// <summary>Base of renderers.</summary>
    public class Renderer : Component
    {
    }

    /// <summary>Draws a sprite; holds its values.</summary>
    public class SpriteRenderer : Renderer
    {
        /// <summary>The sprite.</summary>
        public Sprite sprite { get; set; }

        /// <summary>Tint colour.</summary>
        public Color color { get; set; } = Color.white;

        /// <summary>Mirrored horizontally.</summary>
        public bool flipX { get; set; }

        /// <summary>Drawn size (tiled/sliced mode).</summary>
        public Vector2 size { get; set; } = Vector2.one;
    }

    /// <summary>Animation state machine parameters; no clips are played.</summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<int, object> parameters = new Dictionary<int, object>();

        /// <summary>Hash of a parameter or state name.</summary>
        public static int StringToHash(string name) => name.GetHashCode();

        /// <summary>Sets a bool parameter.</summary>
        public void SetBool(int id, bool value) => parameters[id] = value;

        /// <summary>Reads a bool parameter.</summary>
        public bool GetBool(int id) => parameters.TryGetValue(id, out object v) && v is bool b && b;
    }

    /// <summary>Alpha and interaction of a UI group; holds its values.</summary>
    public class CanvasGroup : Behaviour
    {
        /// <summary>Group alpha.</summary>
        public float alpha { get; set; } = 1f;

        /// <summary>Whether the group's elements accept input.</summary>
        public bool interactable { get; set; } = true;

        /// <summary>Whether the group receives raycasts.</summary>
        public bool blocksRaycasts { get; set; } = true;
    }
}
