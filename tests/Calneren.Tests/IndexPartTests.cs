/*
 * Exercises the index part's pages and samples in two ways. Browser sessions are opened on the
 * shell with a bookmark and driven by click, select, type, close and bookmark commands. The test
 * matches each printed screen as text: a line per element, with its type, an optional #name and
 * its properties, and two spaces of indent per nesting level. An open child window is printed
 * under "window:". Other tests call the part's static data store, color view model and
 * packed-resource helpers directly, without a session.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using Calneren.Silverlight.BiggestBox.IndexPart.Models;
using Calneren.Silverlight.BiggestBox.IndexPart.ViewModels;
using Xunit;

namespace Calneren.Tests
{
    /// <summary>
    /// The IndexPart (004): its pages and samples joined into the shell, and the rules they rest on.
    /// </summary>
    [Collection("InProcess")]
    public class IndexPartTests : IClassFixture<Browser>
    {
        readonly Browser _browser;

        public IndexPartTests(Browser browser)
        {
            this._browser = browser;
        }

        /// <summary>
        /// With no bookmark, the shell starts on the index page. The host runs on the same machine,
        /// so its report must name Environment.MachineName.
        /// </summary>
        [Fact]
        public void The_index_page_reports_this_machine()
        {
            using (var session = this._browser.OpenShell())
            {
                Assert.Contains("IndexPage\n", session.Screen);
                Assert.Contains("TextBlock Text=\"About This Machine: " + Environment.MachineName + "\"", session.Screen);
                Assert.Contains("ItemsControl items=4\n", session.Screen);
                Assert.Contains("TextBlock Text=\"CLR Major Version\"\n", session.Screen);
            }
        }

        [Fact]
        public void The_samples_list_is_sorted_and_opens_a_sample_in_an_alert_window()
        {
            using (var session = this._browser.OpenShell("#/sample/usercontrol"))
            {
                // Matches link names ending in "Sample", with an optional suffix, plus
                // DataGridRowDetails, the one sample named otherwise.
                var names = Regex.Matches(session.Screen, "HyperlinkButton Content=\"(\\w+Sample\\w*|DataGridRowDetails)\"").Select(m => m.Groups[1].Value).ToList();
                Assert.Equal(17, names.Count);
                // Comparing against a culture-ordered copy proves the list is already sorted with
                // the current culture's comparer.
                Assert.Equal(names.OrderBy(n => n, StringComparer.CurrentCulture), names);

                // Clicking a sample link opens it inside an alert child window, and "close" leaves
                // no window section on the screen.
                Assert.Contains("window:\nAlertChildWindow\n  KennyYoungFluidMoveBehaviorSample\n    ListBox SelectedIndex=-1 items=3\n      TextBlock Text=\"Pizza\"", session.Send("click KennyYoungFluidMoveBehaviorSample"));
                Assert.DoesNotContain("window:", session.Send("close"));
            }
        }

        [Fact]
        public void A_sample_bookmark_opens_it_once_composed_and_an_unknown_one_is_reported()
        {
            using (var session = this._browser.OpenShell("#/sample/usercontrol/ContextMenuSample"))
            {
                Assert.Contains("window:\nAlertChildWindow\n  ContextMenuSample\n", session.Screen);
                // Sending a bookmark as a command navigates to it. An unknown sample name is
                // reported through a script error that the host prints as an eval line.
                Assert.Contains("eval: throw new Error(\"Unhandled Error in Silverlight Application User Control not found.", session.Send("#/sample/usercontrol/NoSuchSample"));
            }
        }

        [Fact]
        public void A_packed_resource_opens_with_its_control_and_its_XAML()
        {
            using (var session = this._browser.OpenShell("#/sample/packedxaml"))
            {
                Assert.Contains("HyperlinkButton Content=\"HelloWorld\"\n", session.Screen);
                var screen = session.Send("click StackedButtons");
                // The window's first tab presents the built control, and the XAML text box holds
                // its source. The source's Tag matches the window title.
                Assert.Contains("window:\nPackedXamlChildWindow#PackedXamlView Title=\"Stacked Buttons\"\n  TabControl#SampleTabControl SelectedIndex=0 items=2\n    TabItem Header=\"Sample\"\n      ContentPresenter#SamplePresenter\n        UserControl\n          StackPanel\n            Button Content=\"First Button\"", screen);
                Assert.Contains("TextBox#SampleXamlSource Text=\"<UserControl xmlns=", screen);
                Assert.Contains("Tag=\"Stacked Buttons\">", screen);
            }
        }

        [Fact]
        public void Each_context_menu_item_sets_its_own_footer_text()
        {
            using (var session = this._browser.OpenShell("#/sample/usercontrol/ContextMenuSample"))
            {
                // Each context menu item writes its own wording into the footer, not a shared
                // numbered message.
                Assert.Contains("TextBlock#FooterText Text=\"You have run command one.\"", session.Send("click Command 1"));
                Assert.Contains("TextBlock#FooterText Text=\"Seven, a command.\"", session.Send("click Command 7"));
            }
        }

        [Fact]
        public void The_master_detail_toggle_flips_and_the_detail_follows_the_selection()
        {
            using (var session = this._browser.OpenShell("#/sample/usercontrol/MasterDetailSample"))
            {
                // ToggleDetail flips its content between "-" and "+". Selecting row 2 of
                // DataGridOne then shows that row's detail fields.
                Assert.Contains("Button#ToggleDetail Content=\"-\"", session.Send("click ToggleDetail"));
                Assert.Contains("Button#ToggleDetail Content=\"+\"", session.Send("click ToggleDetail"));
                Assert.Contains("StackPanel\n        TextBlock Text=\"Yet Other Property\"", session.Send("select DataGridOne 2"));
            }
        }

        [Fact]
        public void Every_row_toggle_follows_the_details_button()
        {
            using (var session = this._browser.OpenShell("#/sample/usercontrol/DataGridRowDetails"))
            {
                var screen = session.Send("click ToggleDetail");
                // All nine row toggles follow the details button, first to checked and then back
                // to unchecked.
                Assert.Equal(9, Regex.Matches(screen, "ToggleButton Content=\"Details\" IsChecked=True").Count);
                Assert.Equal(9, Regex.Matches(session.Send("click ToggleDetail"), "ToggleButton Content=\"Details\" IsChecked=False").Count);
            }
        }

        [Fact]
        public void A_bad_value_shows_a_validation_error_only_after_Validate()
        {
            using (var session = this._browser.OpenShell("#/sample/usercontrol/ValidationSample"))
            {
                // Typing text that does not parse shows no error until Validate is clicked. The
                // error then carries the parse message, and a valid number clears it on the next
                // Validate.
                Assert.DoesNotContain("errors=", session.Send("type PrimaryKeyField abc"));
                Assert.Contains("TextBox#PrimaryKeyField Text=\"abc\" errors=\"The input string 'abc' was not in a correct format.\"", session.Send("click Validate"));
                session.Send("type PrimaryKeyField 12");
                Assert.DoesNotContain("errors=", session.Send("click Validate"));
            }
        }

        [Fact]
        public void The_data_triggers_show_the_contact_methods_only_while_contactable()
        {
            using (var session = this._browser.OpenShell("#/sample/usercontrol/VisualStateManagerWithDataTriggerSample"))
            {
                // The contact list stays collapsed until IsContactable is checked, and collapses
                // again when it is unchecked.
                Assert.Contains("ListBox#ContactMethods SelectedIndex=-1 items=3 Visibility=Collapsed\n", session.Screen);
                Assert.Contains("ListBox#ContactMethods SelectedIndex=-1 items=3\n", session.Send("click IsContactable"));
                Assert.Contains("ListBox#ContactMethods SelectedIndex=-1 items=3 Visibility=Collapsed\n", session.Send("click IsContactable"));
            }
        }

        [Fact]
        public void MasterDetailData_sorts_each_property_alternately_and_keeps_keys()
        {
            // MasterDetailData is static, so these steps depend on running in this order.
            // PropertyOne sorts ascending and then descending on its second call. The first sort
            // by PropertyOneDate is descending.
            MasterDetailData.Load();
            MasterDetailData.Sort("PropertyOne");
            Assert.Equal(MasterDetailData.DataItems.OrderBy(i => i.PropertyOne), MasterDetailData.DataItems);
            MasterDetailData.Sort("PropertyOneDate");
            Assert.Equal(MasterDetailData.DataItems.OrderByDescending(i => i.PropertyOneDate), MasterDetailData.DataItems);
            MasterDetailData.Sort("PropertyOne");
            Assert.Equal(MasterDetailData.DataItems.OrderByDescending(i => i.PropertyOne), MasterDetailData.DataItems);

            // Nine items are loaded, so the next key is 10. The two inserts take keys 10 and 11 at
            // positions 9 and 10.
            Assert.Equal(10, MasterDetailData.GetNextPrimaryKey());
            MasterDetailData.Insert(true, "Inserted", DateTime.Today);
            MasterDetailData.Insert(false, "Inserted Again", DateTime.Today);
            Assert.Equal(new int?[] { 10, 11 }, MasterDetailData.DataItems.Skip(9).Select(i => i.PrimaryKey));

            // Updating an existing key copies the fields into the stored item instead of replacing
            // it, so its three nested items survive. An unknown key (99) is appended as the same
            // instance.
            var changed = new MasterDetailDatumViewModel { PrimaryKey = 3, PropertyOne = "Changed" };
            MasterDetailData.Update(changed);
            Assert.Equal("Changed", MasterDetailData.DataItems.Single(i => i.PrimaryKey == 3).PropertyOne);
            Assert.NotSame(changed, MasterDetailData.DataItems.Single(i => i.PrimaryKey == 3));
            Assert.Equal(3, MasterDetailData.DataItems.Single(i => i.PrimaryKey == 3).NestedDataItems.Count);
            var added = new MasterDetailDatumViewModel { PrimaryKey = 99 };
            MasterDetailData.Update(added);
            Assert.Same(added, MasterDetailData.DataItems.Last());

            MasterDetailData.Delete(99);
            Assert.Equal(11, MasterDetailData.CollectionCount);
            // Deleting 99 brings the count back to 11; deleting key 31, which is not present,
            // throws.
            Assert.Throws<InvalidOperationException>(() => MasterDetailData.Delete(31));
        }

        [Fact]
        public void Hex_colors_with_and_without_alpha_give_the_Text_of_KennyColorViewModel()
        {
            // Six hex digits gain an opaque FF alpha prefix, eight are kept as given, and five are
            // rejected with FormatException.
            Assert.Equal("#FFFF0000", new KennyColorViewModel("#FF0000").Text);
            Assert.Equal("#80102030", new KennyColorViewModel("#80102030").Text);
            Assert.Throws<FormatException>(() => new KennyColorViewModel("#12345"));
        }

        [Fact]
        public void Packed_resources_are_keyed_as_the_packed_XAML_view_model_looks_them_up()
        {
            // Resources are listed in name order. Each key is the component path that the packed
            // XAML view model uses, and loading the first one returns both the built object and
            // its XAML text.
            var resources = ApplicationUtility.ListPackedResources(typeof(PackedXamlViewModel).Assembly).ToList();
            Assert.Equal(new[] { "HelloWorld", "StackedButtons" }, resources.Select(r => r.DisplayName));
            Assert.Equal("/Calneren.Silverlight.BiggestBox.IndexPart;Component/packedxaml/HelloWorld.xaml", resources[0].Key);

            var loaded = ApplicationUtility.GetFromResourceStream<UserControl>(resources[0]);
            Assert.Equal("Hello World", loaded.XamlObject.Tag);
            Assert.Contains("Hello, World!", loaded.XamlString);
        }
    }
}
