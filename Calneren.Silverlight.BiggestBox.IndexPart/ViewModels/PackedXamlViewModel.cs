/*
 * Lists the packed XAML resources of this assembly and opens one in a child window through a
 * message exchange. LoadPackedXamlCommand turns a resource name into a /sample/packedxaml/ URI and
 * sends it as a navigation message. When a page-navigation message for PackedXamlPage arrives, the
 * handler sends a notification carrying a callback. When that callback is invoked with a page
 * parameter, it maps the parameter to a resource path, matches it against Resources, parses a
 * UserControl from it and shows it in a PackedXamlChildWindow.
 */
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Calneren.Models;
using Calneren.Mvvm;
using Calneren.Mvvm.Models;
using Calneren.Mvvm.ViewModels;
using Calneren.Silverlight.BiggestBox.IndexPart.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;

namespace Calneren.Silverlight.BiggestBox.IndexPart.ViewModels
{
    public class PackedXamlViewModel : ViewModelBase
    {
        #region Constructors

        public PackedXamlViewModel()
        {
            // Captured once at construction, and the navigation callback searches only this list.
            this.Resources = ApplicationUtility.ListPackedResources(Assembly.GetExecutingAssembly());

            this.LoadPackedXamlCommand = new RelayCommand<string>(param =>
            {
                var uri = string.Format("/sample/packedxaml/{0}", param);

                var message = new LightNavigationMessage<string>(uri, "LoadPackedXamlCommand");

                Messenger.Default.Send<LightNavigationMessage<string>>(message);
            });

            // Registered with this instance as recipient. Only messages that come from page
            // navigation and carry the id PackedXamlPage pass the two checks below.
            Messenger.Default.Register<LightNavigationMessage<NavigationEventArgs>>(this, (message) =>
            {
                if (message.Source != LightMessageSource.PageNavigation) return;

                if (message.UniqueId != "PackedXamlPage") return;

                // The notification is tagged with SilverlightChildWindow as source and SamplesList
                // as id. Nothing opens until a receiver invokes the callback with a parameter.
                var notification = new LightNotificationMessageAction<string>(message.UniqueId, pageParameter =>
                {
                    // A null or empty parameter opens nothing.
                    if (string.IsNullOrEmpty(pageParameter)) return;

                    // Maps the parameter to its packed resource path, e.g. "Grid" gives
                    // "/Calneren.Silverlight.BiggestBox.IndexPart;Component/packedxaml/Grid.xaml".
                    pageParameter = string.Format("/Calneren.Silverlight.BiggestBox.IndexPart;Component/packedxaml/{0}.xaml",
                        pageParameter);

                    var uri = new Uri(pageParameter, UriKind.Relative);

                    // First throws InvalidOperationException when no resource key equals the built
                    // URI, e.g. for a parameter naming a file that is not packed.
                    var resource = this.Resources.First(r => new Uri(r.Key, UriKind.Relative).Equals(uri));

                    var model = ApplicationUtility.GetFromResourceStream<UserControl>(resource);

                    var childWindow = new PackedXamlChildWindow(model.XamlObject, model.XamlString);
                    
                    childWindow.Title = resource.DisplayName;

                    childWindow.Show();
                }) { Source = LightMessageSource.SilverlightChildWindow, UniqueId = "SamplesList" };

                Messenger.Default.Send<LightNotificationMessageAction<string>>(notification);
            });
        }

        #endregion

        #region Properties

        public ICommand LoadPackedXamlCommand { get; private set; }

        public IEnumerable<PackedResource> Resources { get; private set; }

        #endregion
    }
}
