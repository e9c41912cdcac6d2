/*
 * When the view loads, builds a collection of three user controls and broadcasts it through the
 * default messenger, tagged with the transitioning sample source and id. The matching view model
 * then takes the collection up.
 */
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight.Messaging;
using Calneren.Mvvm.Models;
using System.Windows;
using System.Windows.Controls;

namespace Calneren.Silverlight.BiggestBox.AdditionalSamplesPart.Views
{
    public partial class TransitioningContentControlSample : UserControl
    {
        public TransitioningContentControlSample()
        {
            InitializeComponent();

            this.Loaded += (s, args) =>
            {
                // Three controls is the minimum the receiving view model accepts; with fewer it
                // neither selects a control nor steps.
                var controls = new ObservableCollection<UserControl>();
                controls.Add(new TransitioningContentUserControlOne());
                controls.Add(new TransitioningContentUserControlTwo());
                controls.Add(new TransitioningContentUserControlTwoAndAHalf());
                
                var message = new LightMessage<ObservableCollection<UserControl>>(controls)
                {
                    Source = LightMessageSource.TransitioningContentControlSample,
                    UniqueId = "TransitioningContentControlSample"
                };

                Messenger.Default.Send(message);
            };
        }
    }
}
