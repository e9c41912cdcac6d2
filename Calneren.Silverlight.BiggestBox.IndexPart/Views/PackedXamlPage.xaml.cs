/*
 * A blank navigation page that announces each arrival through the messenger. Frame navigation and
 * the composable-view entry DoNavigateTo both end in OnNavigatedTo. That method wraps the event
 * args in a PageNavigation message tagged PackedXamlPage, for any listener that filters on that
 * id.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using GalaSoft.MvvmLight.Messaging;
using Calneren.Mvvm.Models;
using Calneren.Mvvm.Views;

namespace Calneren.Silverlight.BiggestBox.IndexPart.Views
{
    /// <summary>
    /// a XAML package <see cref="Page" /> to view samples
    /// </summary>
    [Export(typeof(System.Windows.Controls.Page))]
    public partial class PackedXamlPage : Page, IComposableView
    {
        /// <summary>
        /// Executes the constructor logic for this instance of <see cref="PackedXamlPage"/>.
        /// </summary>
        public PackedXamlPage()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Called when a <see cref="T:System.Windows.Controls.Frame"/> object begins navigating to content.
        /// </summary>
        /// <param name="e">Event data for the event.</param>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // The base call comes first, so the page's own navigation handling runs ahead of the
            // broadcast.
            base.OnNavigatedTo(e);

            // The original URI string, including any query text, becomes the message content; a
            // null Uri would throw here.
            var message = new LightNavigationMessage<NavigationEventArgs>(e.Uri.OriginalString, e)
            {
                Source = LightMessageSource.PageNavigation,
                UniqueId = "PackedXamlPage"
            };

            Messenger.Default.Send(message);
        }

        #region IComposableView Members
        /// <summary>
        /// Performs the logic when navigating from this page.
        /// </summary>
        /// <param name="targetUri">The target URI.</param>
        public void DoNavigateFrom(Uri targetUri)
        {
        }

        /// <summary>
        /// Performs the logic when navigating to this page.
        /// </summary>
        /// <param name="targetUri">The target URI.</param>
        public void DoNavigateTo(Uri targetUri)
        {
            // Builds its own event args, so a host that calls DoNavigateTo triggers the same
            // broadcast as frame navigation.
            var args = new NavigationEventArgs(this, targetUri);
            this.OnNavigatedTo(args);
        }
        #endregion
    }
}
