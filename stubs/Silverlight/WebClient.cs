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
    /// <summary>
    /// Handles WebClient.OpenReadCompleted.
    /// </summary>
    public delegate void OpenReadCompletedEventHandler(object sender, OpenReadCompletedEventArgs e);

    /// <summary>
    /// Handles WebClient.DownloadProgressChanged.
    /// </summary>
    public delegate void DownloadProgressChangedEventHandler(object sender, DownloadProgressChangedEventArgs e);

    /// <summary>
    /// The outcome of OpenReadAsync.
    /// </summary>
    public class OpenReadCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly Stream _result;

        internal OpenReadCompletedEventArgs(Stream result, Exception error, bool cancelled, object userState) : base(error, cancelled, userState)
        {
            this._result = result;
        }

        /// <summary>
        /// Gets the downloaded body, at position 0; throws when the download failed or was cancelled.
        /// </summary>
        public Stream Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return this._result;
            }
        }
    }

    /// <summary>
    /// How far a download has got.
    /// </summary>
    public class DownloadProgressChangedEventArgs : ProgressChangedEventArgs
    {
        internal DownloadProgressChangedEventArgs(long received, long total, object userState)
            : base(total > 0 ? (int)(received * 100 / total) : 0, userState)
        {
            this.BytesReceived = received;
            this.TotalBytesToReceive = total;
        }

        /// <summary>
        /// Gets the number of bytes received so far.
        /// </summary>
        public long BytesReceived { get; private set; }

        /// <summary>
        /// Gets the length of the body, or -1 when the server did not say.
        /// </summary>
        public long TotalBytesToReceive { get; private set; }
    }

    /// <summary>
    /// Downloads resources over HTTP, one request at a time.
    /// </summary>
    public class WebClient
    {
        private static readonly HttpClient http = new HttpClient();

        public WebClient()
        {
            var source = SilverlightHost.Current.Source;
            this.BaseAddress = source == null ? string.Empty : source.ToString();
        }

        /// <summary>
        /// Gets or sets the address relative addresses resolve against (the XAP's, by default).
        /// </summary>
        public string BaseAddress { get; set; }

        /// <summary>
        /// Gets a value telling whether a request is in progress.
        /// </summary>
        public bool IsBusy { get; private set; }

        public event OpenReadCompletedEventHandler OpenReadCompleted;

        public event DownloadProgressChangedEventHandler DownloadProgressChanged;

        /// <summary>
        /// Starts downloading the resource at the address.
        /// </summary>
        public void OpenReadAsync(Uri address)
        {
            this.OpenReadAsync(address, null);
        }

        /// <summary>
        /// Starts downloading the resource at the address; the events run on the caller's context
        /// (the UI thread), which counts the download as outstanding until it completes.
        /// </summary>
        public void OpenReadAsync(Uri address, object userToken)
        {
            if (address == null) throw new ArgumentNullException("address");
            if (this.IsBusy) throw new NotSupportedException("WebClient does not support concurrent I/O operations.");
            var uri = this.Resolve(address);
            var context = SynchronizationContext.Current ?? Deployment.Current.Dispatcher.Context;
            this.IsBusy = true;
            context.OperationStarted();
            Task.Run(async () =>
            {
                MemoryStream body = null;
                Exception error = null;
                try
                {
                    using (var response = await http.GetAsync(uri, HttpCompletionOption.ResponseHeadersRead))
                    {
                        if (!response.IsSuccessStatusCode)
                        {
                            throw new WebException("The remote server returned an error: " + response.StatusCode + ".", null, WebExceptionStatus.ProtocolError, null);
                        }
                        var total = response.Content.Headers.ContentLength ?? -1;
                        var buffer = new byte[65536];
                        body = new MemoryStream();
                        using (var stream = await response.Content.ReadAsStreamAsync())
                        {
                            int read;
                            while ((read = await stream.ReadAsync(buffer, 0, buffer.Length)) > 0)
                            {
                                body.Write(buffer, 0, read);
                                var args = new DownloadProgressChangedEventArgs(body.Length, total, userToken);
                                context.Post(_ => this.DownloadProgressChanged?.Invoke(this, args), null);
                            }
                        }
                        body.Position = 0;
                    }
                }
                catch (Exception e)
                {
                    error = e as WebException ?? new WebException(e.Message, e);
                    body = null;
                }
                var done = new OpenReadCompletedEventArgs(body, error, false, userToken);
                context.Post(_ =>
                {
                    this.IsBusy = false;
                    this.OpenReadCompleted?.Invoke(this, done);
                }, null);
                context.OperationCompleted();
            });
        }

        /// <summary>
        /// Makes the address absolute. On Unix "/x" given as RelativeOrAbsolute parses as a file
        /// path; here it means an address on the site, as it did in the browser.
        /// </summary>
        private Uri Resolve(Uri address)
        {
            if (address.IsAbsoluteUri && !(address.IsFile && address.OriginalString.StartsWith("/"))) return address;
            if (string.IsNullOrEmpty(this.BaseAddress)) throw new InvalidOperationException("A relative address needs a base address.");
            return new Uri(new Uri(this.BaseAddress), new Uri(address.OriginalString, UriKind.Relative));
        }
    }
}
