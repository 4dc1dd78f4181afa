namespace SeldaDex.Basics
{
    /// <summary>
    /// Names one framework object uniquely; its tag is the address that events and window
    /// callbacks are sent to.
    /// </summary>
    public class ObjectIdentifier
    {
        private static int counter;

        /// <summary>
        /// The unique tag, e.g. "MenuView#3".
        /// </summary>
        public string TagName { get; private set; }

        /// <summary>
        /// Creates a tag from the type name and a running number.
        /// </summary>
        public ObjectIdentifier(string typeName)
        {
            TagName = typeName + "#" + (++counter);
        }
    }
}
