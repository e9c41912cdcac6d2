using System;
using System.Net;

namespace Calneren.Net
{
    /// <summary>
    /// Asynchronous HTTP verbs through <see cref="WebClient"/>.
    /// </summary>
    public static class HttpVerbAsyncUtility
    {
        /// <summary>
        /// Reads the address with GET and hands the completion to the action.
        /// </summary>
        /// <param name="uri">The address.</param>
        /// <param name="action">The action that receives the completion.</param>
        public static void GetStream(Uri uri, Action<object, OpenReadCompletedEventArgs> action)
        {
            var client = new WebClient();
            client.OpenReadCompleted += (s, args) => action.Invoke(s, args);
            client.OpenReadAsync(uri);
        }
    }
}
