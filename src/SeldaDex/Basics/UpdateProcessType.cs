namespace SeldaDex.Basics
{
    /// <summary>
    /// Orders of update functions that belong to one kind of processing. Update functions run
    /// every frame whatever Time.timeScale is.
    /// </summary>
    public static class UpdateProcessType
    {
        /// <summary>
        /// Gamepad navigation of UI; runs after the default-order functions.
        /// </summary>
        public const int GamePadUI = 1;
    }
}
