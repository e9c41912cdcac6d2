/*
 * Stand-in for Silverlight's navigation (System.Windows.Navigation and the SDK's Frame and Page):
 * a Frame loads content synchronously through its content loader and keeps a back journal; the
 * first Frame loaded under RootVisual is tied to the browser's bookmark.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Browser;
using System.Windows.Navigation;

namespace System.Windows.Navigation
{
    /// <summary>
    /// Loads the content for a navigation target.
    /// </summary>
    public interface INavigationContentLoader
    {
        IAsyncResult BeginLoad(Uri targetUri, Uri currentUri, AsyncCallback userCallback, object asyncState);

        bool CanLoad(Uri targetUri, Uri currentUri);

        void CancelLoad(IAsyncResult asyncResult);

        LoadResult EndLoad(IAsyncResult asyncResult);
    }

    /// <summary>
    /// The outcome of a load: content, or an address to go to instead.
    /// </summary>
    public class LoadResult
    {
        public LoadResult(object loadedContent)
        {
            this.LoadedContent = loadedContent;
        }

        public LoadResult(Uri redirectUri)
        {
            this.RedirectUri = redirectUri;
        }

        public object LoadedContent { get; private set; }

        public Uri RedirectUri { get; private set; }
    }

    /// <summary>
    /// The data of Navigated and of a page's OnNavigatedTo / OnNavigatedFrom.
    /// </summary>
    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(object content, Uri uri)
        {
            this.Content = content;
            this.Uri = uri;
        }

        public object Content { get; private set; }

        public Uri Uri { get; private set; }
    }

    /// <summary>
    /// The data of Navigating; setting Cancel stops the navigation.
    /// </summary>
    public sealed class NavigatingCancelEventArgs : CancelEventArgs
    {
        internal NavigatingCancelEventArgs(Uri uri)
        {
            this.Uri = uri;
        }

        public Uri Uri { get; private set; }
    }

    /// <summary>
    /// The data of NavigationFailed; a failure not marked Handled is thrown.
    /// </summary>
    public sealed class NavigationFailedEventArgs : EventArgs
    {
        internal NavigationFailedEventArgs(Uri uri, Exception exception)
        {
            this.Uri = uri;
            this.Exception = exception;
        }

        public Uri Uri { get; private set; }

        public Exception Exception { get; private set; }

        public bool Handled { get; set; }
    }

    /// <summary>
    /// Handlers of the frame's navigation events.
    /// </summary>
    public delegate void NavigatedEventHandler(object sender, NavigationEventArgs e);

    public delegate void NavigatingCancelEventHandler(object sender, NavigatingCancelEventArgs e);

    public delegate void NavigationFailedEventHandler(object sender, NavigationFailedEventArgs e);
}

namespace System.Windows.Controls
{
    /// <summary>
    /// Content that a Frame navigates to.
    /// </summary>
    public class Page : UserControl
    {
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(Page), null);

        /// <summary>
        /// Gets or sets the page's title.
        /// </summary>
        public string Title
        {
            get { return (string)this.GetValue(TitleProperty); }
            set { this.SetValue(TitleProperty, value); }
        }

        /// <summary>
        /// Called when the frame arrives at this page, and when it leaves it.
        /// </summary>
        protected virtual void OnNavigatedTo(NavigationEventArgs e)
        {
        }

        protected virtual void OnNavigatedFrom(NavigationEventArgs e)
        {
        }

        internal void NavigatedTo(NavigationEventArgs e)
        {
            this.OnNavigatedTo(e);
        }

        internal void NavigatedFrom(NavigationEventArgs e)
        {
            this.OnNavigatedFrom(e);
        }
    }

    /// <summary>
    /// Shows the content its ContentLoader loads for an address and keeps a back journal.
    /// </summary>
    public class Frame : ContentControl
    {
        public static readonly DependencyProperty ContentLoaderProperty = DependencyProperty.Register("ContentLoader", typeof(INavigationContentLoader), typeof(Frame), null);

        private readonly List<Uri> _journal = new List<Uri>();

        public Frame()
        {
            this.Loaded += this.OnFrameLoaded;
        }

        /// <summary>
        /// Raised before a navigation (cancellable), after it, and when it fails.
        /// </summary>
        public event NavigatingCancelEventHandler Navigating;

        public event NavigatedEventHandler Navigated;

        public event NavigationFailedEventHandler NavigationFailed;

        /// <summary>
        /// Gets or sets what loads the content for an address.
        /// </summary>
        public INavigationContentLoader ContentLoader
        {
            get { return (INavigationContentLoader)this.GetValue(ContentLoaderProperty); }
            set { this.SetValue(ContentLoaderProperty, value); }
        }

        /// <summary>
        /// Gets the address of the current content, and whether the journal has one to go back to.
        /// </summary>
        public Uri CurrentSource { get; private set; }

        public bool CanGoBack
        {
            get { return this._journal.Count > 0; }
        }

        /// <summary>
        /// Navigates to an address; false when cancelled or failed (and handled).
        /// </summary>
        public bool Navigate(Uri source)
        {
            return this.NavigateCore(source, false);
        }

        /// <summary>
        /// Navigates back to the journal's last address.
        /// </summary>
        public void GoBack()
        {
            if (!this.CanGoBack) throw new InvalidOperationException("There is no entry in the back journal.");
            this.NavigateCore(this._journal[this._journal.Count - 1], true);
        }

        private bool NavigateCore(Uri uri, bool back)
        {
            var navigating = new NavigatingCancelEventArgs(uri);
            var handler = this.Navigating;
            if (handler != null) handler(this, navigating);
            if (navigating.Cancel) return false;

            LoadResult result;
            try
            {
                var loader = this.ContentLoader;
                if (loader == null) throw new InvalidOperationException("The frame has no ContentLoader.");
                result = loader.EndLoad(loader.BeginLoad(uri, this.CurrentSource, r => { }, null));
                if (result == null || (result.LoadedContent == null && result.RedirectUri == null)) throw new InvalidOperationException("No content was loaded for '" + uri + "'.");
            }
            catch (Exception e)
            {
                var failed = new NavigationFailedEventArgs(uri, e);
                var failedHandler = this.NavigationFailed;
                if (failedHandler != null) failedHandler(this, failed);
                if (!failed.Handled) throw;
                return false;
            }
            if (result.RedirectUri != null) return this.NavigateCore(result.RedirectUri, back);

            var args = new NavigationEventArgs(result.LoadedContent, uri);
            var old = this.Content as Page;
            if (old != null) old.NavigatedFrom(args);
            this.Content = result.LoadedContent;
            if (back) this._journal.RemoveAt(this._journal.Count - 1);
            else if (this.CurrentSource != null) this._journal.Add(this.CurrentSource);
            this.CurrentSource = uri;
            if (HtmlPage.Window.JournalFrame == this && uri != null) HtmlPage.Window.CurrentBookmark = uri.OriginalString;
            var navigated = this.Navigated;
            if (navigated != null) navigated(this, args);
            var page = result.LoadedContent as Page;
            if (page != null) page.NavigatedTo(args);
            return true;
        }

        /// <summary>
        /// Ties the first frame loaded under RootVisual to the browser and follows a bookmark the
        /// browser already has (a deep link).
        /// </summary>
        private void OnFrameLoaded(object sender, RoutedEventArgs e)
        {
            var window = HtmlPage.Window;
            FrameworkElement top = this;
            while (top.Parent is FrameworkElement) top = (FrameworkElement)top.Parent;
            if (window.JournalFrame != null || Application.Current == null || Application.Current.RootVisual != top) return;
            window.JournalFrame = this;
            if (!string.IsNullOrEmpty(window.CurrentBookmark)) this.Navigate(new Uri(window.CurrentBookmark, UriKind.Relative));
        }
    }
}
