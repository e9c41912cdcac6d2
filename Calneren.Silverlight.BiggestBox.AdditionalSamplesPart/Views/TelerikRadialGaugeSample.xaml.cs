/*
 * Sets the needle value from every double broadcast with the gauge sample source and id. Messages
 * carrying any other source or id are skipped.
 */
using GalaSoft.MvvmLight.Messaging;
using Calneren.Mvvm.Models;

namespace Calneren.Silverlight.BiggestBox.AdditionalSamplesPart.Views
{
    public partial class TelerikRadialGaugeSample
    {
        public TelerikRadialGaugeSample()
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
