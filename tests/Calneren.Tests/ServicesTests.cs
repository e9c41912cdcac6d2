/*
 * Runs the Pi and catalogue samples against a live site. The Pi test builds the sample, its child
 * window and its view model in process. It queues work on the dispatcher and logs every property
 * change as name=value to check their order. The other two tests use browser sessions. One stops
 * the site before the service call. The other compares the catalogue listing with the stub
 * Catalog.xml file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Xml.Linq;
using Calneren.Mvvm.Views;
using Calneren.Silverlight.BiggestBox.IndexPart.ViewModels;
using Calneren.Silverlight.BiggestBox.IndexPart.Views.UserControls;
using Xunit;

namespace Calneren.Tests
{
    /// <summary>
    /// The Pi and catalogue samples against the site's services.
    /// </summary>
    [Collection("InProcess")]
    public class ServicesTests : IClassFixture<Browser>
    {
        readonly Browser _browser;

        public ServicesTests(Browser browser)
        {
            this._browser = browser;
        }

        [Fact]
        public void Pi_shows_calculating_then_the_digits_and_closing_its_window_closes_the_client()
        {
            new Application();
            SilverlightHost.Current.Source = new Uri(this._browser.Site + "/ClientBin/Calneren.Silverlight.ApplicationLoader.xap");
            var sample = new PiNumberSample();
            var window = new AlertChildWindow(sample);
            var model = (PiNumberViewModel)sample.DataContext;
            var seen = new List<string>();
            // Each change is logged with its value, read back by reflection. The list then records
            // both the order of the notifications and the state at each one.
            model.PropertyChanged += (s, e) => seen.Add(e.PropertyName + "=" + typeof(PiNumberViewModel).GetProperty(e.PropertyName).GetValue(model));
            var dispatcher = Deployment.Current.Dispatcher;

            dispatcher.BeginInvoke(() => window.Show());
            dispatcher.BeginInvoke(() => model.DictionaryCommand.Execute("service-calc-pi"));
            // The loop runs both queued actions and handles the service reply, with 30 seconds as
            // the limit.
            dispatcher.RunUntilIdle(TimeSpan.FromSeconds(30));
            // Pi is cleared, then set to the placeholder, and only then does the busy flag rise.
            // The digits arrive before the flag falls.
            Assert.Equal(new[] { "Pi=", "Pi=calculating…", "IsMakingServiceCall=True", "Pi=3.1415926535", "IsMakingServiceCall=False" }, seen);

            dispatcher.BeginInvoke(() => window.Close());
            dispatcher.RunUntilIdle(TimeSpan.FromSeconds(30));
            // Closing the window resets Pi to an empty string and closes the client. The client is
            // read from the private _client field by reflection.
            Assert.Equal("", model.Pi);
            var client = (ICommunicationObject)typeof(PiNumberViewModel).GetField("_client", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(model);
            Assert.Equal(CommunicationState.Closed, client.State);
        }

        [Fact]
        public void With_the_site_stopped_the_failed_Pi_call_shows_its_error_and_ends()
        {
            // A separate Browser is created, so disposing it here leaves the class fixture
            // untouched.
            var browser = new Browser();
            using (var session = browser.OpenShell("#/sample/usercontrol/PiNumberSample"))
            {
                // The browser is disposed while the session stays open, so the site is gone when
                // the click makes its service call.
                browser.Dispose();
                var screen = session.Send("click CalculatePi");
                // The sample must handle the failure itself: there is no eval line, so no script
                // error reached the page, and the busy checkbox ends unchecked.
                Assert.DoesNotContain("eval:", screen);
                Assert.Contains("TextBlock#ServiceErrorMessage Text=\"Connection refused", screen);
                Assert.Contains("CheckBox#IsMakingServiceCall Content=\"Making Service Call\" IsChecked=False", screen);
            }
        }

        [Fact]
        public void The_catalogue_shows_the_genres_and_every_page_of_titles_with_box_art()
        {
            using (var session = this._browser.OpenShell("#/sample/usercontrol/NetflixSample"))
            {
                Assert.Contains("ListBox#Genres SelectedIndex=-1 items=4\n        TextBlock Text=\"Comedy\"\n        TextBlock Text=\"Drama\"", session.Screen);
                // Group 1 captures the item count, and group 2 captures every TextBlock line
                // indented eight spaces below it. Index 1 is Drama, the second genre in the list
                // above.
                var titles = Regex.Match(session.Send("select Genres 1"), "ListBox#Titles SelectedIndex=-1 items=(\\d+)((\n        TextBlock.*)*)");
                // Only Drama titles that have a SmallUrl attribute are expected, so titles without
                // box art must not be listed.
                var expected = XDocument.Load(System.IO.Path.Combine(Browser.Root, "stubs/Server/Catalog.xml")).Descendants("Genre")
                    .Single(g => (string)g.Attribute("Name") == "Drama").Elements("Title").Where(t => t.Attribute("SmallUrl") != null).Select(t => (string)t.Attribute("Name"));
                Assert.Equal(expected, Regex.Matches(titles.Groups[2].Value, "Text=\"(.*)\"").Select(m => m.Groups[1].Value));
                Assert.Contains("CheckBox#IsLoadingTitles Content=\"Loading Titles\" IsChecked=False", session.Screen);
                // Switching to another genre and back must reload Drama without a script error and
                // give the same listing as before.
                session.Send("select Genres 0");
                Assert.DoesNotContain("eval:", session.Send("select Genres 1"));
                Assert.Contains(titles.Value, session.Screen);
            }
        }
    }
}
