namespace SeldaDex.Services.Broadcast
{
    /// <summary>
    /// The broadcast actions a receiver listens to.
    /// </summary>
    public class BroadcastFilter
    {
        private readonly string[] actions;

        /// <summary>
        /// Creates a filter that lets through every broadcast whose action is one of the given ones.
        /// </summary>
        public BroadcastFilter(params string[] actions)
        {
            this.actions = actions;
        }

        /// <summary>
        /// Whether the filter names the action.
        /// </summary>
        public bool HasAction(string action)
        {
            return System.Array.IndexOf(actions, action) >= 0;
        }
    }
}
