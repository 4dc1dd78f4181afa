using UnityEngine;

namespace SeldaDex.Assets
{
    /// <summary>
    /// Gives sprites of the sprite atlases kept under Resources/Atlas.
    /// </summary>
    public class AtlasService
    {
        /// <summary>
        /// The sprite called name in the atlas called atlas.
        /// </summary>
        public Sprite GetSprite(string atlas, string name)
        {
            return Resources.Load<Sprite>("Atlas/" + atlas + "/" + name);
        }
    }
}
