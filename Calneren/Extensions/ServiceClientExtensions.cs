using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Windows;

namespace Calneren.Extensions
{
    /// <summary>
    /// Extensions for the clients of the services of the site the application came from.
    /// </summary>
    public static class ServiceClientExtensions
    {
        /// <summary>
        /// Closes the connection, or aborts it when closing fails.
        /// </summary>
        public static void CloseConnectionOrAbort(this ICommunicationObject client)
        {
            try
            {
                client.Close();
            }
            catch (Exception)
            {
                client.Abort();
            }
        }

        /// <summary>
        /// Gets the binding of the service clients.
        /// </summary>
        public static Binding GetServiceClientBinding(this Application application)
        {
            return new BasicHttpBinding();
        }

        /// <summary>
        /// Gets the address of a service, resolved against the host's source.
        /// </summary>
        /// <param name="application">The application.</param>
        /// <param name="relativeAddress">The address relative to the XAP, such as "../../Services/Service.svc".</param>
        public static EndpointAddress GetServiceClientEndpointAddress(this Application application, string relativeAddress)
        {
            return new EndpointAddress(new Uri(application.Host.Source, relativeAddress));
        }
    }
}
