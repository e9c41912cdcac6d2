using GalaSoft.MvvmLight.Messaging;

namespace Calneren.Mvvm.Models
{
    /// <summary>
    /// A <see cref="GenericMessage{T}"/> tagged with its <see cref="LightMessageSource"/> and a unique id.
    /// </summary>
    /// <typeparam name="T">The type of the content.</typeparam>
    public class LightMessage<T> : GenericMessage<T>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LightMessage{T}"/> class.
        /// </summary>
        /// <param name="content">The content.</param>
        public LightMessage(T content)
            : base(content)
        {
        }

        /// <summary>
        /// Gets or sets the display text.
        /// </summary>
        public string DisplayText { get; set; }

        /// <summary>
        /// Gets or sets the message source.
        /// </summary>
        public LightMessageSource Source { get; set; }

        /// <summary>
        /// Gets or sets the unique id that receivers filter on.
        /// </summary>
        public string UniqueId { get; set; }
    }
}
