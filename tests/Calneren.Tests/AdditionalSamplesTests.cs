/*
 * Checks two samples in live browser sessions and two of their rules in process. The Browser
 * fixture starts the site once for the class, and each session test opens its own host on a
 * bookmark. It sends text commands and matches the screen printed after each one. The shared
 * "InProcess" collection makes xUnit run these classes one after another rather than in parallel.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;
using Calneren.Mvvm.Models;
using Calneren.Silverlight.BiggestBox.AdditionalSamplesPart.Models;
using Calneren.Silverlight.BiggestBox.AdditionalSamplesPart.ViewModels;
using Xunit;

namespace Calneren.Tests
{
    /// <summary>
    /// The AdditionalSamplesPart (003): its samples in the list, and working.
    /// </summary>
    [Collection("InProcess")]
    public class AdditionalSamplesTests : IClassFixture<Browser>
    {
        /// <summary>
        /// Created once by xUnit for the whole class; every test opens and disposes its own session
        /// on it.
        /// </summary>
        readonly Browser _browser;

        public AdditionalSamplesTests(Browser browser)
        {
            this._browser = browser;
        }

        [Fact]
        public void Gauge_readings_reach_the_needle_only_while_its_view_has_focus()
        {
            using (var session = this._browser.OpenShell("#/sample/usercontrol/TelerikRadialGaugeSample"))
            {
                session.Send("wait 6");
                // Before the needle has been clicked, no reading has reached it, so the parsed
                // value is still 0.
                Assert.Equal(0, Needle(session.Screen));
                session.Send("click Needle");
                var first = Needle(session.Send("wait 6"));
                var second = Needle(session.Send("wait 5"));
                Assert.NotEqual(0, first);
                // Two readings taken one wait apart must differ, which shows that updates keep
                // arriving while the needle's view has focus.
                Assert.NotEqual(first, second);
                session.Send("click FullScreenButton");
                // Clicking the full-screen button moves focus away, so after a further wait the
                // needle still shows the second reading.
                Assert.Equal(second, Needle(session.Send("wait 6")));
            }
        }

        [Fact]
        public void Next_and_Previous_step_through_the_controls_and_wrap()
        {
            using (var session = this._browser.OpenShell("#/sample/usercontrol/TransitioningContentControlSample"))
            {
                // The indentation pins each user control as the content of the Transition control.
                // Next steps One, Two, TwoAndAHalf and wraps to One, and Previous from One wraps
                // back to TwoAndAHalf.
                Assert.Contains("TransitioningContentControl#Transition\n        TransitioningContentUserControlOne", session.Screen);
                Assert.Contains("#Transition\n        TransitioningContentUserControlTwo\n", session.Send("click Next"));
                Assert.Contains("#Transition\n        TransitioningContentUserControlTwoAndAHalf\n", session.Send("click Next"));
                Assert.Contains("#Transition\n        TransitioningContentUserControlOne\n", session.Send("click Next"));
                Assert.Contains("#Transition\n        TransitioningContentUserControlTwoAndAHalf\n", session.Send("click Previous"));
            }
        }

        [Fact]
        public void A_step_is_ignored_until_the_transition_completes()
        {
            var model = new TransitioningContentControlSampleViewModel();
            var controls = new ObservableCollection<UserControl> { new UserControl(), new UserControl(), new UserControl() };
            // The message carries the three controls under the source and id that the view model
            // is sent.
            Messenger.Default.Send(new LightMessage<ObservableCollection<UserControl>>(controls) { Source = LightMessageSource.TransitioningContentControlSample, UniqueId = "TransitioningContentControlSample" });

            // Previous wraps from the first control to the last (index 2). No transition has
            // completed yet, so the following Next is ignored and index 2 remains selected.
            model.PreviousItemInCollectionCommand.Execute(null);
            model.NextItemInCollectionCommand.Execute(null);
            Assert.Same(controls[2], model.CurrentlySelectedControl);
            model.TransitionCompletedCommand.Execute(null);
            // Once the transition is reported complete, Next is accepted and wraps from index 2 to
            // 0.
            model.NextItemInCollectionCommand.Execute(null);
            Assert.Same(controls[0], model.CurrentlySelectedControl);
        }

        [Fact]
        public void Emulated_readings_step_within_the_gauge_range()
        {
            var emulator = new TelerikRealDataEmulator();
            // The first reading is measured against the midpoint of the range. Each later reading
            // is measured against the one before it.
            var last = (TelerikRealDataEmulator.Minimum + TelerikRealDataEmulator.Maximum) / 2;
            foreach (var value in Enumerable.Range(0, 1000).Select(i => emulator.GetNextValue()))
            {
                Assert.InRange(value, TelerikRealDataEmulator.Minimum, TelerikRealDataEmulator.Maximum);
                Assert.InRange(Math.Abs(value - last), 0, TelerikRealDataEmulator.MaximumStep);
                last = value;
            }
        }

        static double Needle(string screen)
        {
            // Reads the number after "Needle#Needle Value=" on a screen; the invariant culture
            // makes '.' the decimal separator.
            return double.Parse(Regex.Match(screen, "Needle#Needle Value=([0-9.]+)").Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
