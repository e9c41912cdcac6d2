/*
 * Lists sample user controls and opens one in a pop-up when a page parameter names it. Controls is
 * filled from a service-call message and kept sorted by display name. A navigation message from
 * the user-controls page triggers an action message to the samples list, and that action's
 * callback looks up the control by name and shows it in an AlertChildWindow.
 * LoadUserControlCommand works the other way, sending a navigation request for a chosen name.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Calneren.Extensions;
using Calneren.Models;
using Calneren.Mvvm.Models;
using Calneren.Mvvm.ViewModels;
using Calneren.Mvvm.Views;

namespace Calneren.Silverlight.BiggestBox.IndexPart.ViewModels
{
    /// <summary>
    /// a view-model for the UserControls #1 page
    /// </summary>
    public class UserControlsViewModel : ViewModelBase
    {
        public UserControlsViewModel()
        {
            if (this.IsInDesignMode) return;

            // For param "Clock" the message carries "/sample/usercontrol/Clock"; a null param
            // yields "/sample/usercontrol/".
            this.LoadUserControlCommand = new RelayCommand<string>((param) =>
            {
                var navigationUri = string.Format("/sample/usercontrol/{0}", param);
                var message = new LightNavigationMessage<string>(navigationUri, "LoadUserControlCommand");
                Messenger.Default.Send(message);
            });

            // Created before the subscriptions, so the append in the service-call handler never
            // meets a null collection.
            this.Controls = new ObservableCollection<LazyDisplayItem<UserControl>>();

            Messenger.Default.Register<LightNavigationMessage<System.Windows.Navigation.NavigationEventArgs>>
            (
                this,
                message =>
                {
                    if (message.Source != LightMessageSource.PageNavigation) return;
                    if (message.UniqueId != "UserControlsPage") return;

                    // The callback receives the page parameter from whichever handler takes the
                    // action addressed to SamplesList; a null or empty parameter opens nothing.
                    var action = new LightNotificationMessageAction<string>
                    (
                        message.UniqueId,
                        (pageParameter) =>
                        {
                            if (string.IsNullOrEmpty(pageParameter)) return;

                            // Names are matched exactly; with duplicate names the first one wins,
                            // and an unknown name throws.
                            var lazyControl = this.Controls.Where(uc => uc.Name == pageParameter).FirstOrDefault();
                            if (lazyControl == null) throw new Exception("User Control not found.");

                            var control = new AlertChildWindow(lazyControl.LazyItem.Value);
                            control.Show();
                        }
                    )
                    {
                        Source = LightMessageSource.ListBox,
                        UniqueId = "SamplesList"
                    };

                    Messenger.Default.Send(action);
                }
            );

            Messenger.Default.Register<LightMessage<System.Collections.Generic.IEnumerable<LazyDisplayItem<UserControl>>>>
            (
                this,
                message =>
                {
                    if (message.Source != LightMessageSource.ViewModelServiceCall) return;
                    if (message.UniqueId != "UserControlsPage") return;

                    // Each message appends its items, so a repeated message adds those items
                    // again.
                    message.Content.ForEachInEnumerable((i) => this.Controls.Add(i));

                    // Replaced by a sorted copy rather than sorted in place; the setter raises
                    // Controls, so bindings pick up the new instance.
                    this.Controls = new ObservableCollection<LazyDisplayItem<UserControl>>
                    (
                        this.Controls.OrderBy(i => i.DisplayName)
                    );
                }
            );
        }

        #region fields
        ObservableCollection<LazyDisplayItem<UserControl>> _controls;
        #endregion

        #region properties
        public ICommand LoadUserControlCommand { get; private set; }

        public ObservableCollection<LazyDisplayItem<UserControl>> Controls
        {
            get
            {
                return _controls;
            }
            set
            {
                _controls = value;
                this.RaisePropertyChanged("Controls");
            }
        }
        #endregion
    }
}
