using System;
using GalaSoft.MvvmLight.Messaging;

namespace Calneren.Mvvm.Models
{
    /// <summary>
    /// A <see cref="NotificationMessageAction{TCallbackParameter}"/> tagged with its <see cref="LightMessageSource"/> and a unique id.
    /// </summary>
    /// <typeparam name="T">The type of the callback parameter.</typeparam>
    public class LightNotificationMessageAction<T> : NotificationMessageAction<T>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LightNotificationMessageAction{T}"/> class.
        /// </summary>
        /// <param name="notification">The notification.</param>
        /// <param name="callback">The callback.</param>
        public LightNotificationMessageAction(string notification, Action<T> callback)
            : base(notification, callback)
        {
        }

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
