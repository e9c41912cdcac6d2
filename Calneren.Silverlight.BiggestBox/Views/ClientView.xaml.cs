/*
 * Hosts the application's navigation frame and holds back page navigation until the composition
 * host announces it is ready. Before that announcement, each frame target is remembered as a hash
 * link and cancelled. The announcement then either sends the browser to that link, or, when the
 * link already contains the current bookmark, requests the page by message and places it in the
 * frame. The _isNavigating flag tracks the frame's events, and a one-shot timer, started when
 * certain child windows close, steps back through frame history or trims the bookmark.
 */
using GalaSoft.MvvmLight.Messaging;
using Calneren.Mvvm;
using Calneren.Mvvm.Models;
using Calneren.Mvvm.Views;
using Calneren.Silverlight.BiggestBox.Navigation;
using Calneren.Silverlight.BiggestBox.ViewModels;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Calneren.Silverlight.BiggestBox.Views
{
    /// <summary>
    /// Represents the Client shell.
    /// </summary>
    public partial class ClientView : UserControl, INavigationFrame
    {
        /// <summary>
        /// Set only while the frame has accepted a navigation and has not yet raised Navigated or
        /// NavigationFailed.
        /// </summary>
        private bool _isNavigating;
        private bool _isApplicationComposed;
        /// <summary>
        /// Hash-form target of the latest navigation cancelled before composition; cleared by any
        /// navigation after it.
        /// </summary>
        private Uri _cachedTargetUri;
        private DispatcherTimer _navigationTimer;

        /// <summary>
        /// Initializes a new instance of the <see cref="ClientView"/> class.
        /// </summary>
        public ClientView()
        {
            this.InitializeComponent();

            this.IndexFrame.ContentLoader = new BiggestBoxNavigationContentLoader();

            this.IndexFrame.Loaded += (s, args) =>
            {
                // Registered only once the frame has loaded; a ClientView message with
                // notification ClientView then receives this instance, which gives its sender
                // access to the frame.
                Messenger.Default.Register<LightNotificationMessageAction<INavigationFrame>>(this, (message) =>
                {
                    if (message.Source != LightMessageSource.ClientView) return;
                    if (message.Notification != "ClientView") return;
                    message.Execute(this);
                });
            };
            this.IndexFrame.Navigated += (s, args) =>
            {
                this._isNavigating = false;
            };
            this.IndexFrame.Navigating += (s, args) =>
            {
                // A null target is cancelled here, and is not kept by the uncomposed branch below.
                if (args.Uri == null)
                    args.Cancel = true;

                if (this._isApplicationComposed)
                {
                    this._cachedTargetUri = null;
                }
                else if (args.Uri != null)
                {
                    // Example: a target of /index/home is kept as #/index/home, the relative hash
                    // link later handed to the browser, and the frame itself does not navigate.
                    this._cachedTargetUri = new Uri("#" + args.Uri.OriginalString, UriKind.Relative);
                    args.Cancel = true;
                }

                // Cancelled navigations leave the flag false, so IsNavigating reports true only
                // for a navigation the frame will actually carry out.
                this._isNavigating = !args.Cancel;
            };
            this.IndexFrame.NavigationFailed += (s, args) =>
            {
                // Marking the failure handled stops the frame from raising it as an unhandled
                // exception; the error window receives the failed address instead.
                args.Handled = true;
                this._isNavigating = false;
                var error = new ErrorChildWindow(args.Uri, null);
                error.Show();
            };

            Messenger.Default.Register<LightMessage<ChildWindow>>(this, (message) =>
            {
                if (message.Source != LightMessageSource.ChildWindowClosing) return;
                if (message.UniqueId != "AlertChildWindow" &&
                    message.UniqueId != "PackedXamlChildWindow")
                    return;

                // Closing either named child window schedules the back-step one second later; the
                // timer field is assigned further down in this constructor.
                this._navigationTimer.Start();
            });
            Messenger.Default.Register<LightMessage<string>>(this, (message) =>
            {
                if (message.Source != LightMessageSource.UserControlCommands) return;
                if (message.Content != "BiggestBoxCompositionHost") return;

                this._isApplicationComposed = true;

                // With nothing cached, no navigation was requested before composition, so the
                // browser goes to the index bookmark.
                if (this._cachedTargetUri == null)
                {
                    HtmlPage.Window.Navigate(new Uri("#/index", UriKind.Relative));
                    return;
                }

                // When the cached link covers the current bookmark, the browser is already there,
                // so the page is requested by bookmark and put straight into the frame, and
                // composable pages are given the bookmark address.
                if (this._cachedTargetUri.OriginalString.Contains(HtmlPage.Window.CurrentBookmark))
                {
                    Action<Page> action = (page) =>
                    {
                        this.IndexFrame.Content = page;
                        var composable = page as IComposableView;
                        if (composable != null)
                            composable.DoNavigateTo(new Uri(HtmlPage.Window.CurrentBookmark, UriKind.Relative));
                    };
                    var notice = new LightNotificationMessageAction<Page>(HtmlPage.Window.CurrentBookmark, action) { Source = LightMessageSource.ShellBiggestBox, UniqueId = "ClientViewApplicationComposed" };
                    Messenger.Default.Send(notice);
                }
                else
                {
                    HtmlPage.Window.Navigate(this._cachedTargetUri, "_self");
                }
            });

            this._navigationTimer = new DispatcherTimer();
            this._navigationTimer.Interval = TimeSpan.FromSeconds(1);
            this._navigationTimer.Tick += (s, args) =>
            {
                // Stopping first makes each Start produce a single tick.
                this._navigationTimer.Stop();

                if (this.IndexFrame.CanGoBack)
                {
                    this.IndexFrame.GoBack();
                    return;
                }

                // Without frame history, a bookmark with exactly three slashes loses its last
                // segment: /a/b/c gives LastIndexOf 4, Remove leaves /a/b, and the browser goes to
                // #/a/b. Other slash counts do nothing.
                var count = HtmlPage.Window.CurrentBookmark.Count(i => i == '/');
                if (count == 3)
                {
                    var index = HtmlPage.Window.CurrentBookmark.LastIndexOf('/');
                    var removed = HtmlPage.Window.CurrentBookmark.Remove(index);
                    HtmlPage.Window.Navigate(new Uri("#" + removed, UriKind.Relative));
                }
            };
        }

        /// <summary>
        /// Gets a value indicating whether this instance is navigating.
        /// </summary>
        public bool IsNavigating
        {
            get { return this._isNavigating; }
        }

        /// <summary>
        /// Gets the service-wide navigation frame.
        /// </summary>
        public Frame NavigationFrame
        {
            get { return this.IndexFrame; }
        }

        /// <summary>
        /// Handles one "full-screen" button click, toggling full-screen mode of the Silverlight interface.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void FullScreenClick(object sender, RoutedEventArgs e)
        {
            if (App.Current.Host.Content.IsFullScreen == false)
            {
                App.Current.Host.Content.IsFullScreen = true;
            }
            else
            {
                App.Current.Host.Content.IsFullScreen = false;
            }
        }
    }
}
