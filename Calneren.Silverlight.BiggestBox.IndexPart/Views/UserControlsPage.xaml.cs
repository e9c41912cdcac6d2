/*
 * A blank navigation page whose arrivals start the user-control pop-up flow. OnNavigatedTo,
 * reached from frame navigation or from DoNavigateTo, sends a PageNavigation message tagged
 * UserControlsPage. UserControlsViewModel filters on exactly that id and replies with an action to
 * the samples list, which opens the named control.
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
    /// a user control <see cref="Page"/> to view samples
    /// </summary>
    [Export(typeof(System.Windows.Controls.Page))]
    public partial class UserControlsPage : Page, IComposableView
    {
        /// <summary>
        /// Executes the constructor logic for this instance of <see cref="UserControlsPage"/>.
        /// </summary>
        public UserControlsPage()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Called when a <see cref="T:System.Windows.Controls.Frame"/> object begins navigating to content.
        /// </summary>
        /// <param name="e">Event data for the event.</param>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // Base handling runs before the message is sent.
            base.OnNavigatedTo(e);

            // This tag must stay equal to the id checked in UserControlsViewModel, or that handler
            // returns without acting.
            var message = new LightNavigationMessage<NavigationEventArgs>(e.Uri.OriginalString, e)
            {
                Source = LightMessageSource.PageNavigation,
                UniqueId = "UserControlsPage"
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
            // Lets a host that composes views replay navigation with its own target URI, which
            // produces the same message.
            var args = new NavigationEventArgs(this, targetUri);
            this.OnNavigatedTo(args);
        }
        #endregion
    }
}
