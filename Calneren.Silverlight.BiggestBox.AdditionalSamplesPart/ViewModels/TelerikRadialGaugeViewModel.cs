/*
 * Sends a new gauge value every five seconds while the view has focus. A dispatcher timer pulls
 * the next value from the emulator and broadcasts it through the default messenger, tagged with
 * the gauge sample source and id. The two commands start and stop that timer.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Calneren.Mvvm.Models;
using Calneren.Mvvm.ViewModels;
using Calneren.Silverlight.BiggestBox.AdditionalSamplesPart.Models;

namespace Calneren.Silverlight.BiggestBox.AdditionalSamplesPart.ViewModels
{
    public class TelerikRadialGaugeViewModel : ViewModelBase
    {
        public TelerikRadialGaugeViewModel()
        {
            // At design time no emulator or timer is created, and both commands stay null.
            if (this.IsInDesignMode) return;

            this._emulator = new TelerikRealDataEmulator();

            var timer = new DispatcherTimer();
            timer.Interval = new TimeSpan(0, 0, 5);
            timer.Tick += (s, args) => 
            {
                var message = new LightMessage<double>(this._emulator.GetNextValue())
                {
                    Source = LightMessageSource.TelerikRadialGaugeSample,
                    UniqueId = "TelerikRadialGaugeSample"
                };

                Messenger.Default.Send(message);
            };

            // A new DispatcherTimer is not running, so no values are sent until this command runs.
            ViewFocusCommand = new RelayCommand(() =>
            {
                timer.Start();
            });

            ViewLostFocusCommand = new RelayCommand(() =>
            {
                timer.Stop();
            });
        }

        public ICommand ViewFocusCommand { get; private set; }
        public ICommand ViewLostFocusCommand { get; private set; }

        TelerikRealDataEmulator _emulator;
    }
}
