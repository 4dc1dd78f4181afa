namespace SeldaDex.SignalSystem
{
    /// <summary>
    /// A named signal with an integer value.
    /// </summary>
    public class SignalData
    {
        /// <summary>
        /// A signal of the given name and domain, with value 0.
        /// </summary>
        public SignalData(string name, string domain)
        {
            signalName = name;
            signalDomain = domain;
        }

        /// <summary>
        /// The name conditions refer to.
        /// </summary>
        public string signalName;

        /// <summary>
        /// The area the signal belongs to.
        /// </summary>
        public string signalDomain;

        /// <summary>
        /// The current value.
        /// </summary>
        public int signalValue;
    }
}
