using GalaSoft.MvvmLight.Messaging;
using Calneren.Mvvm.Models;
using System;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace Calneren.Silverlight.BiggestBox.Navigation
{
    /// <summary>
    /// Loads the composed page that the composition host names for a navigation target.
    /// </summary>
    public class BiggestBoxNavigationContentLoader : INavigationContentLoader
    {
        /// <summary>
        /// Begins loading the page for the target.
        /// </summary>
        public IAsyncResult BeginLoad(Uri targetUri, Uri currentUri, AsyncCallback userCallback, object asyncState)
        {
            var result = new LoadAsyncResult { AsyncState = asyncState, TargetUri = targetUri };
            var action = new LightNotificationMessageAction<Page>(targetUri.OriginalString, (page) => result.Page = page)
            {
                Source = LightMessageSource.ShellBiggestBox,
                UniqueId = "BiggestBoxNavigationContentLoader"
            };
            Messenger.Default.Send(action);

            if (userCallback != null) userCallback(result);
            return result;
        }

        /// <summary>
        /// Tells whether a target can be loaded.
        /// </summary>
        public bool CanLoad(Uri targetUri, Uri currentUri)
        {
            return true;
        }

        /// <summary>
        /// Cancels a load; loads complete at once, so there is nothing to cancel.
        /// </summary>
        public void CancelLoad(IAsyncResult asyncResult)
        {
        }

        /// <summary>
        /// Ends a load; a target with no page fails.
        /// </summary>
        public LoadResult EndLoad(IAsyncResult asyncResult)
        {
            var result = (LoadAsyncResult)asyncResult;
            if (result.Page == null) throw new InvalidOperationException("No page was found for " + result.TargetUri.OriginalString + ".");

            return new LoadResult(result.Page);
        }

        /// <summary>
        /// The state of one load.
        /// </summary>
        class LoadAsyncResult : IAsyncResult
        {
            public object AsyncState { get; set; }

            public WaitHandle AsyncWaitHandle
            {
                get { return null; }
            }

            public bool CompletedSynchronously
            {
                get { return true; }
            }

            public bool IsCompleted
            {
                get { return true; }
            }

            public Page Page { get; set; }

            public Uri TargetUri { get; set; }
        }
    }
}
