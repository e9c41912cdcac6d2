/*
 * Stand-in for Silverlight's System.Net.WebClient (the runtime's, not the framework's): a relative
 * address resolves against the XAP's address, OpenReadAsync downloads the whole body, and progress
 * and completion are raised on the UI thread with a seekable Result.
 */
using System.ComponentModel;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;

namespace System.Net
{
    /// <summary>Handles WebClient.OpenReadCompleted.</summary>
    public delegate void OpenReadCompletedEventHandler(object sender, OpenReadCompletedEventArgs e);

    /// <summary>Handles WebClient.DownloadProgressChanged.</summary>
    public delegate void DownloadProgressChangedEventHandler(object sender, DownloadProgressChangedEventArgs e);

    /// <summary>The outcome of OpenReadAsync: Error, or the body at position 0 as Result (which throws when the download failed).</summary>
    public class OpenReadCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly Stream _result;

        internal OpenReadCompletedEventArgs(Stream result, Exception error) : base(error, false, null) => this._result = result;

        public Stream Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return this._result;
            }
        }
    }

    /// <summary>How far a download has got: bytes received, and the body's length (-1 when the server did not say).</summary>
    public class DownloadProgressChangedEventArgs : ProgressChangedEventArgs
    {
        internal DownloadProgressChangedEventArgs(long received, long total, object userState) : base(total > 0 ? (int)(received * 100 / total) : 0, userState)
        {
            this.BytesReceived = received;
            this.TotalBytesToReceive = total;
        }

        public long BytesReceived { get; }

        public long TotalBytesToReceive { get; }
    }

    /// <summary>Downloads resources over HTTP.</summary>
    public class WebClient
    {
        private static readonly HttpClient http = new HttpClient();

        public event OpenReadCompletedEventHandler OpenReadCompleted;

        public event DownloadProgressChangedEventHandler DownloadProgressChanged;

        /// <summary>Starts the download; the events run on the caller's context (the UI thread), which counts it outstanding until done.</summary>
        public void OpenReadAsync(Uri address)
        {
            var uri = Resolve(address);
            var context = SynchronizationContext.Current ?? Deployment.Current.Dispatcher.Context;
            context.OperationStarted();
            Task.Run(async () =>
            {
                MemoryStream body = null;
                Exception error = null;
                try
                {
                    using (var response = await http.GetAsync(uri, HttpCompletionOption.ResponseHeadersRead))
                    {
                        if (!response.IsSuccessStatusCode) throw new WebException("The remote server returned an error: " + response.StatusCode + ".", null, WebExceptionStatus.ProtocolError, null);
                        var total = response.Content.Headers.ContentLength ?? -1;
                        var buffer = new byte[65536];
                        body = new MemoryStream();
                        using (var stream = await response.Content.ReadAsStreamAsync())
                        {
                            int read;
                            while ((read = await stream.ReadAsync(buffer, 0, buffer.Length)) > 0)
                            {
                                body.Write(buffer, 0, read);
                                var args = new DownloadProgressChangedEventArgs(body.Length, total, null);
                                context.Post(_ => this.DownloadProgressChanged?.Invoke(this, args), null);
                            }
                        }
                        body.Position = 0;
                    }
                }
                catch (Exception e)
                {
                    error = e as WebException ?? new WebException(e.Message, e);
                }
                var done = new OpenReadCompletedEventArgs(body, error);
                context.Post(_ => this.OpenReadCompleted?.Invoke(this, done), null);
                context.OperationCompleted();
            });
        }

        /// <summary>Makes the address absolute against the XAP's ("/x", on Unix a file path, is on the site).</summary>
        private static Uri Resolve(Uri address)
        {
            if (address.IsAbsoluteUri && !(address.IsFile && address.OriginalString.StartsWith("/"))) return address;
            var source = SilverlightHost.Current.Source ?? throw new InvalidOperationException("A relative address needs a base address.");
            return new Uri(source, new Uri(address.OriginalString, UriKind.Relative));
        }
    }
}
