using System;

namespace Calneren.Silverlight.BiggestBox.Models
{
    /// <summary>
    /// The client's settings, sent by the composition host once the application is composed.
    /// </summary>
    public class ClientSettings
    {
        /// <summary>
        /// Gets or sets the address of the header JSON.
        /// </summary>
        public Uri JsonHeader { get; set; }
    }
}
