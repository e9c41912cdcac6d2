using GalaSoft.MvvmLight.Messaging;
using Calneren.Composition;
using Calneren.Mvvm;
using Calneren.Mvvm.Models;
using Calneren.Silverlight.BiggestBox.Models;
using Calneren.Silverlight.BiggestBox.Views;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Interop;

namespace Calneren.Silverlight.BiggestBox
{
    /// <summary>
    /// Composes the parts that came in the BiggestBox XAP and builds the shell's root visual.
    /// </summary>
    public class BiggestBoxCompositionHost
    {
        /// <summary>
        /// The page type for each bookmark's first two segments.
        /// </summary>
        static readonly Dictionary<string, string> pageRoutes = new Dictionary<string, string>
        {
            { "/index", "IndexPage" },
            { "/sample/usercontrol", "UserControlsPage" },
            { "/sample/packedxaml", "PackedXamlPage" }
        };

        static readonly BiggestBoxCompositionHost mefHost = new BiggestBoxCompositionHost();

        /// <summary>
        /// Initializes a new instance of the <see cref="BiggestBoxCompositionHost"/> class.
        /// </summary>
        BiggestBoxCompositionHost()
        {
            Messenger.Default.Register<LightNotificationMessageAction<Page>>(this, (message) =>
            {
                if (message.Source != LightMessageSource.ShellBiggestBox) return;

                var page = this.GetPage(message.Notification);

                // With no page for the held bookmark the frame navigates there, so its failure is
                // shown as for any other navigation.
                if (page == null && message.UniqueId == "ClientViewApplicationComposed")
                {
                    this.NavigateClientView(message.Notification);
                    return;
                }

                message.Execute(page);
            });

            Messenger.Default.Register<LightNavigationMessage<string>>(this, (message) =>
            {
                this.NavigateClientView(message.NavigationUri);
            });

            Messenger.Default.Register<LightNotificationMessageAction<string>>(this, (message) =>
            {
                if (message.UniqueId != "SamplesList") return;

                // The page parameter is the last segment of a bookmark such as "/a/b/c".
                var bookmark = HtmlPage.Window.CurrentBookmark ?? string.Empty;
                var pageParameter = (bookmark.Count(i => i == '/') == 3) ? bookmark.Substring(bookmark.LastIndexOf('/') + 1) : string.Empty;
                message.Execute(pageParameter);
            });
        }

        /// <summary>
        /// Gets the composition host.
        /// </summary>
        public static BiggestBoxCompositionHost MefHost
        {
            get { return mefHost; }
        }

        /// <summary>
        /// Gets or sets the composed parts that take part in messaging.
        /// </summary>
        [ImportMany]
        public IEnumerable<ICompositionMessaging> CompositionMessagingParts { get; set; }

        /// <summary>
        /// Gets or sets the composed pages.
        /// </summary>
        [ImportMany]
        public IEnumerable<Page> Pages { get; set; }

        /// <summary>
        /// Sets the Silverlight host, whose source the service addresses are resolved against.
        /// </summary>
        /// <param name="host">The host.</param>
        public void SetSilverlightHost(SilverlightHost host)
        {
            this._silverlightHost = host;
        }

        /// <summary>
        /// Composes the parts, builds the root visual and queues the composition messages.
        /// </summary>
        /// <returns>The root visual.</returns>
        public UserControl GetRootVisual()
        {
            var catalog = new AggregateCatalog();
            AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a.GetReferencedAssemblies().Any(n => n.Name == "System.ComponentModel.Composition"))
                .ToList()
                .ForEach(a => catalog.Catalogs.Add(new AssemblyCatalog(a)));
            new CompositionContainer(catalog).ComposeParts(this);

            var rootVisual = new ShellView();

            var dispatcher = Deployment.Current.Dispatcher;
            dispatcher.BeginInvoke(() =>
            {
                foreach (var part in this.CompositionMessagingParts) part.RegisterMessageReceivers();
                foreach (var part in this.CompositionMessagingParts) part.SendCompositionMessages();

                var settings = new ClientSettings { JsonHeader = new Uri(this._silverlightHost.Source, "../../Services/Header.json") };
                Messenger.Default.Send(new GenericMessage<ClientSettings>(settings));

                Messenger.Default.Send(new LightMessage<string>("BiggestBoxCompositionHost") { Source = LightMessageSource.UserControlCommands });
            });

            return rootVisual;
        }

        /// <summary>
        /// Gets the composed page for the bookmark, or null.
        /// </summary>
        /// <param name="bookmark">The bookmark, such as "/sample/usercontrol/Clock".</param>
        Page GetPage(string bookmark)
        {
            var route = pageRoutes.Keys.FirstOrDefault(k => bookmark == k || bookmark.StartsWith(k + "/"));
            if (route == null || this.Pages == null) return null;

            return this.Pages.FirstOrDefault(p => p.GetType().Name == pageRoutes[route]);
        }

        /// <summary>
        /// Asks the Client View to navigate its frame.
        /// </summary>
        /// <param name="navigationUri">The navigation URI.</param>
        void NavigateClientView(string navigationUri)
        {
            var action = new LightNotificationMessageAction<INavigationFrame>("ClientView", (frame) =>
            {
                frame.NavigationFrame.Navigate(new Uri(navigationUri, UriKind.Relative));
            })
            {
                Source = LightMessageSource.ClientView
            };
            Messenger.Default.Send(action);
        }

        SilverlightHost _silverlightHost;
    }
}
