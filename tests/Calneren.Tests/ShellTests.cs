/*
 * Checks the shell that the loader composes. The checks cover the header with server details, the
 * navigation frame and footer, the full-screen toggle and where a closed child window returns to.
 * Most tests open a session at a bookmark, send commands such as click, close or wait, and match
 * the screen text that comes back. The first line of that text is the current bookmark.
 * HeaderViewModel and ClientView are also built directly and tested without a browser.
 */
using System;
using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using Calneren.Silverlight.BiggestBox.Models;
using Calneren.Silverlight.BiggestBox.ViewModels;
using Calneren.Silverlight.BiggestBox.Views;
using Xunit;

namespace Calneren.Tests
{
    /// <summary>
    /// The shell (002) composed by the loader: header, frame, footer, and the ClientView's rules.
    /// </summary>
    [Collection("InProcess")]
    public class ShellTests : IClassFixture<Browser>
    {
        readonly Browser _browser;

        public ShellTests(Browser browser)
        {
            this._browser = browser;
        }

        [Fact]
        public void The_loader_shows_the_shell_with_the_server_header_and_opens_the_index()
        {
            using (var session = this._browser.OpenShell())
            {
                // With no bookmark given, the frame starts at /index.
                Assert.StartsWith("bookmark: /index\n", session.Screen);
                Assert.Contains("Grid#GridOne\n    ShellView\n", session.Screen);
                // The machine name appears twice: once on its own and once after two backslashes.
                Assert.Contains("TextBlock Text=\"" + Environment.MachineName + "\"", session.Screen);
                Assert.Contains("TextBlock Text=\"\\\\" + Environment.MachineName + "\"", session.Screen);
                Assert.Contains("TextBlock Text=\"BiggestBox Samples\"", session.Screen);
                Assert.DoesNotContain("Looking for", session.Screen);
                Assert.Contains("FooterView", session.Screen);
            }

            // A new Application runs the view model in process. Unhandled exceptions are caught in
            // a variable so they do not end the test.
            new Application();
            Exception error = null;
            Application.Current.UnhandledException += (s, e) => error = e.ExceptionObject;
            var model = new HeaderViewModel();
            // The message sets JsonHeader to the catalogue's Genres service. Once the dispatcher
            // is idle, no exception may have escaped and the title must still read Loading….
            Messenger.Default.Send(new GenericMessage<ClientSettings>(new ClientSettings { JsonHeader = new Uri(this._browser.Site + "/Services/Catalog.svc/Genres") }));
            Deployment.Current.Dispatcher.RunUntilIdle(TimeSpan.FromSeconds(30));
            Assert.Null(error);
            Assert.Equal("Loading…", model.Title);
        }

        [Fact]
        public void A_start_bookmark_is_held_until_composition_and_a_target_with_no_page_fails()
        {
            // An unknown start bookmark is kept as given, not replaced by /index, and it opens an
            // error window that shows the URI.
            using (var session = this._browser.OpenShell("#/nowhere"))
            {
                Assert.StartsWith("bookmark: /nowhere\n", session.Screen);
                Assert.Contains("window:\nErrorChildWindow Title=\"Error\"\n  StackPanel\n    TextBlock#ErrorUri Text=\"/nowhere\"", session.Screen);
            }

            // The frame of a fresh ClientView refuses a null target.
            Assert.False(new ClientView().NavigationFrame.Navigate(null));
        }

        [Fact]
        public void A_header_link_navigates_the_frame()
        {
            using (var session = this._browser.OpenShell())
            {
                Assert.StartsWith("bookmark: /sample/packedxaml\n", session.Send("click Packed XAML"));
                Assert.Contains("PackedXamlPage#NavigationPage", session.Screen);
                Assert.StartsWith("bookmark: /index\n", session.Send("click Index"));
            }
        }

        [Fact]
        public void The_full_screen_button_flips_full_screen()
        {
            using (var session = this._browser.OpenShell())
            {
                // Each click flips the state, so two clicks return to windowed mode.
                Assert.Contains("fullscreen: True\n", session.Send("click FullScreenButton"));
                Assert.Contains("fullscreen: False\n", session.Send("click FullScreenButton"));
            }
        }

        [Fact]
        public void Closing_a_sample_window_goes_back_else_to_the_bookmark_parent()
        {
            // The sample is opened from the user control page, so its window has a page to go back
            // to.
            using (var session = this._browser.OpenShell("#/sample/usercontrol"))
            {
                Assert.StartsWith("bookmark: /sample/usercontrol/PiNumberSample\n", session.Send("click PiNumberSample"));
                session.Send("close");
                // The screen is read after a 1.5 second wait. By then the window must be gone and
                // the list page shown again.
                Assert.StartsWith("bookmark: /sample/usercontrol\n", session.Send("wait 1.5"));
                Assert.Contains("UserControlsPage", session.Screen);
                Assert.DoesNotContain("window:", session.Screen);
            }

            // Starting directly at a sample leaves no earlier page, so closing falls back to the
            // parent path of the bookmark.
            using (var session = this._browser.OpenShell("#/sample/packedxaml/HelloWorld"))
            {
                Assert.Contains("window:\nPackedXamlChildWindow#PackedXamlView", session.Screen);
                session.Send("close");
                Assert.StartsWith("bookmark: /sample/packedxaml\n", session.Send("wait 1.5"));
            }
        }
    }
}
