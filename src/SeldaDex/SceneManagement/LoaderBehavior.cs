namespace SeldaDex.SceneManagement
{
    /// <summary>
    /// How a requested scene joins the loaded ones.
    /// </summary>
    public enum LoaderBehavior
    {
        /// <summary>
        /// The scene replaces the loaded scenes, except objects kept with DontDestroyOnLoad.
        /// </summary>
        Single
    }
}
