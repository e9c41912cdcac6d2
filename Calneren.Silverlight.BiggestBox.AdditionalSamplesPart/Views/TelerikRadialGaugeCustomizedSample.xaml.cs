/*
 * Moves the gauge needle to each double sent through the default messenger with the gauge sample
 * source and id. Messages with any other source or id are ignored.
 */
using GalaSoft.MvvmLight.Messaging;
using Calneren.Mvvm.Models;

namespace Calneren.Silverlight.BiggestBox.AdditionalSamplesPart.Views
{
    public partial class TelerikRadialGaugeCustomizedSample
    {
        public TelerikRadialGaugeCustomizedSample()
        {
            InitializeComponent();

            Messenger.Default.Register<LightMessage<double>>(this, (message) =>
            {
                if (message.Source != LightMessageSource.TelerikRadialGaugeSample) return;
                if (message.UniqueId != "TelerikRadialGaugeSample") return;

                this.Needle.Value = message.Content;
            });
        }
    }
}
