namespace Calneren.Composition
{
    /// <summary>
    /// Core contract for a composed part that takes part in the messaging of the composition host.
    /// </summary>
    public interface ICompositionMessaging
    {
        /// <summary>
        /// Registers the part's message receivers.
        /// </summary>
        void RegisterMessageReceivers();

        /// <summary>
        /// Sends the part's messages once the application is composed.
        /// </summary>
        void SendCompositionMessages();
    }
}
