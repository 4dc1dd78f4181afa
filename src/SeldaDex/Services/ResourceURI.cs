namespace SeldaDex.Services
{
    /// <summary>
    /// Where an asset is loaded from.
    /// </summary>
    public enum ResourceType
    {
        /// <summary>
        /// A path under Resources, loaded with Resources.Load.
        /// </summary>
        Build_in,

        /// <summary>
        /// An asset name inside a loaded asset bundle.
        /// </summary>
        Asset_Bundle
    }

    /// <summary>
    /// Address of one asset: its path or asset name, and where it is loaded from.
    /// </summary>
    public class ResourceURI
    {
        /// <summary>
        /// Sets the path and the source of the asset.
        /// </summary>
        public ResourceURI(string path, ResourceType type)
        {
            resPath = path;
            resType = type;
        }

        /// <summary>
        /// Resources path or asset bundle asset name.
        /// </summary>
        public string resPath;

        /// <summary>
        /// Where resPath is looked up.
        /// </summary>
        public ResourceType resType;
    }
}
