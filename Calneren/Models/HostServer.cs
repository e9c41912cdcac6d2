using System.Runtime.Serialization;

namespace Calneren.Models
{
    /// <summary>
    /// The details of the server that hosts the application, as its header JSON sends them.
    /// </summary>
    [DataContract]
    public class HostServer
    {
        /// <summary>
        /// Gets or sets the server name.
        /// </summary>
        [DataMember]
        public string ServerName { get; set; }

        /// <summary>
        /// Gets or sets the server's UNC name.
        /// </summary>
        [DataMember]
        public string ServerNameUnc { get; set; }

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        [DataMember]
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets the display line of the identity the server runs as.
        /// </summary>
        [DataMember]
        public string WindowsIdentityDisplayLine { get; set; }
    }
}
