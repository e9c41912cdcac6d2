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
    /// <summary>Loads the content for a navigation target.</summary>
    public interface INavigationContentLoader
    {
        IAsyncResult BeginLoad(Uri targetUri, Uri currentUri, AsyncCallback userCallback, object asyncState);

        bool CanLoad(Uri targetUri, Uri currentUri);

        void CancelLoad(IAsyncResult asyncResult);

        LoadResult EndLoad(IAsyncResult asyncResult);
    }

    /// <summary>The outcome of a load: the content.</summary>
    public class LoadResult
    {
        public LoadResult(object loadedContent) => this.LoadedContent = loadedContent;

        public object LoadedContent { get; }
    }

    /// <summary>The data of Navigated and of a page's OnNavigatedTo / OnNavigatedFrom.</summary>
    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(object content, Uri uri)
        {
            this.Content = content;
            this.Uri = uri;
        }

        public object Content { get; }

        public Uri Uri { get; }
    }

    /// <summary>The data of Navigating; setting Cancel stops the navigation.</summary>
    public sealed class NavigatingCancelEventArgs : CancelEventArgs
    {
        internal NavigatingCancelEventArgs(Uri uri) => this.Uri = uri;

        public Uri Uri { get; }
    }

    /// <summary>The data of NavigationFailed; a failure not marked Handled is thrown.</summary>
    public sealed class NavigationFailedEventArgs : EventArgs
    {
        internal NavigationFailedEventArgs(Uri uri) => this.Uri = uri;

        public Uri Uri { get; }

        public bool Handled { get; set; }
    }
}

namespace System.Windows.Controls
{
    /// <summary>Content that a Frame navigates to; told when the frame arrives at it, and when it leaves.</summary>
    public class Page : UserControl
    {
        protected virtual void OnNavigatedTo(NavigationEventArgs e)
        {
        }

        protected virtual void OnNavigatedFrom(NavigationEventArgs e)
        {
        }

        internal void NavigatedTo(NavigationEventArgs e) => this.OnNavigatedTo(e);

        internal void NavigatedFrom(NavigationEventArgs e) => this.OnNavigatedFrom(e);
    }

    /// <summary>Shows the content its ContentLoader loads for an address and keeps a back journal.</summary>
    public class Frame : ContentControl
    {
        private readonly List<Uri> _journal = new List<Uri>();

        public Frame() => this.Loaded += this.OnFrameLoaded;

        /// <summary>Raised before a navigation (cancellable), after it, and when it fails.</summary>
        public event EventHandler<NavigatingCancelEventArgs> Navigating;

        public event EventHandler<NavigationEventArgs> Navigated;

        public event EventHandler<NavigationFailedEventArgs> NavigationFailed;

        public INavigationContentLoader ContentLoader { get; set; }

        /// <summary>Gets the address of the current content, and whether the journal has one to go back to.</summary>
        public Uri CurrentSource { get; private set; }

        public bool CanGoBack => this._journal.Count > 0;

        /// <summary>Navigates to an address, or back to the journal's last one; false when cancelled or failed (and handled).</summary>
        public bool Navigate(Uri source) => this.NavigateCore(source, false);

        public void GoBack() => this.NavigateCore(this._journal[this._journal.Count - 1], true);

        private bool NavigateCore(Uri uri, bool back)
        {
            var navigating = new NavigatingCancelEventArgs(uri);
            this.Navigating?.Invoke(this, navigating);
            if (navigating.Cancel) return false;
            object content;
            try
            {
                var loader = this.ContentLoader;
                content = loader.EndLoad(loader.BeginLoad(uri, this.CurrentSource, r => { }, null))?.LoadedContent ?? throw new InvalidOperationException("No content was loaded for '" + uri + "'.");
            }
            catch (Exception)
            {
                var failed = new NavigationFailedEventArgs(uri);
                this.NavigationFailed?.Invoke(this, failed);
                if (!failed.Handled) throw;
                return false;
            }
            var args = new NavigationEventArgs(content, uri);
            (this.Content as Page)?.NavigatedFrom(args);
            this.Content = content;
            if (back) this._journal.RemoveAt(this._journal.Count - 1);
            else if (this.CurrentSource != null) this._journal.Add(this.CurrentSource);
            this.CurrentSource = uri;
            if (HtmlPage.Window.JournalFrame == this) HtmlPage.Window.CurrentBookmark = uri.OriginalString;
            this.Navigated?.Invoke(this, args);
            (content as Page)?.NavigatedTo(args);
            return true;
        }

        /// <summary>Ties the first frame loaded under RootVisual to the browser and follows a bookmark it already has (a deep link).</summary>
        private void OnFrameLoaded(object sender, RoutedEventArgs e)
        {
            var window = HtmlPage.Window;
            if (window.JournalFrame != null || Application.Current?.RootVisual != this.Root) return;
            window.JournalFrame = this;
            if (!string.IsNullOrEmpty(window.CurrentBookmark)) this.Navigate(new Uri(window.CurrentBookmark, UriKind.Relative));
        }
    }
}
