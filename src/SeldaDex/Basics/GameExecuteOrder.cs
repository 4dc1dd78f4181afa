namespace SeldaDex.Basics
{
    /// <summary>
    /// Orders of update functions; lower orders run first within an object's update.
    /// </summary>
    public static class GameExecuteOrder
    {
        /// <summary>
        /// The order of ordinary update functions.
        /// </summary>
        public const int Default = 0;
    }
}
