/*
 * Stand-in for Silverlight's Application, the plug-in host object (SilverlightHost and its
 * Content) and the browser's HTML bridge (HtmlPage.Window). What the page's script engine would do
 * with Eval is only recorded, and shown on the screen.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Resources;

[assembly: InternalsVisibleTo("Silverlight.Host")]
[assembly: InternalsVisibleTo("Calneren.Tests")]

namespace System.Windows
{
    /// <summary>
    /// Handles an application's Startup.
    /// </summary>
    public delegate void StartupEventHandler(object sender, StartupEventArgs e);

    /// <summary>
    /// The data of Startup.
    /// </summary>
    public class StartupEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the plug-in's initialization parameters.
        /// </summary>
        public IDictionary<string, string> InitParams
        {
            get { return SilverlightHost.Current.InitParams; }
        }
    }

    /// <summary>
    /// The data of UnhandledException.
    /// </summary>
    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception ex, bool handled)
        {
            this.ExceptionObject = ex;
            this.Handled = handled;
        }

        public Exception ExceptionObject { get; set; }

        public bool Handled { get; set; }
    }

    /// <summary>
    /// A collection of resources keyed by name.
    /// </summary>
    public class ResourceDictionary : Dictionary<object, object>
    {
    }

    /// <summary>
    /// The running Silverlight application.
    /// </summary>
    public class Application
    {
        private UIElement _rootVisual;

        public Application()
        {
            Current = this;
            this.Resources = new ResourceDictionary();
        }

        /// <summary>
        /// Gets the running application.
        /// </summary>
        public static Application Current { get; private set; }

        /// <summary>
        /// Gets the plug-in that hosts the application.
        /// </summary>
        public SilverlightHost Host
        {
            get { return SilverlightHost.Current; }
        }

        public ResourceDictionary Resources { get; set; }

        /// <summary>
        /// Gets or sets the root of the visual tree; setting it makes the tree live.
        /// </summary>
        public UIElement RootVisual
        {
            get { return this._rootVisual; }
            set
            {
                this._rootVisual = value;
                var element = value as FrameworkElement;
                if (element != null) element.RaiseLoadedTree();
            }
        }

        public event StartupEventHandler Startup;

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        /// <summary>
        /// Reads a resource: "/Assembly;component/path" from a loaded assembly, or a relative path
        /// from the application's package.
        /// </summary>
        public static StreamResourceInfo GetResourceStream(Uri uriResource)
        {
            return ResourceLoader.Open(uriResource);
        }

        /// <summary>
        /// Reads a file out of a zip package.
        /// </summary>
        public static StreamResourceInfo GetResourceStream(StreamResourceInfo zipPackageStreamResourceInfo, Uri uriResource)
        {
            return ResourceLoader.Open(zipPackageStreamResourceInfo, uriResource);
        }

        /// <summary>
        /// Loads the XAML at the given resource address into an existing object.
        /// </summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            var info = ResourceLoader.Open(resourceLocator);
            if (info == null) throw new ArgumentException("The resource " + resourceLocator + " was not found.");
            using (var reader = new StreamReader(info.Stream))
            {
                XamlReader.Load(reader.ReadToEnd(), component);
            }
        }

        /// <summary>
        /// Raises Startup, as the plug-in does once the application is created.
        /// </summary>
        internal void RaiseStartup()
        {
            var startup = this.Startup;
            if (startup != null) startup(this, new StartupEventArgs());
        }

        /// <summary>
        /// Hands an exception that escaped a UI-thread callback to UnhandledException; one left
        /// unhandled goes to the browser's error console.
        /// </summary>
        internal static void ReportUnhandled(Exception e)
        {
            var args = new ApplicationUnhandledExceptionEventArgs(e, false);
            var handler = Current == null ? null : Current.UnhandledException;
            if (handler != null) handler(Current, args);
            if (!args.Handled) Console.Error.WriteLine("Unhandled Error in Silverlight Application: " + e.Message);
        }
    }
}

namespace System.Windows.Interop
{
    /// <summary>
    /// The plug-in that hosts the application.
    /// </summary>
    public class SilverlightHost
    {
        internal static SilverlightHost Current = new SilverlightHost();

        public SilverlightHost()
        {
            this.InitParams = new Dictionary<string, string>();
            this.Content = new Content();
        }

        /// <summary>
        /// Gets the address of the XAP the plug-in started.
        /// </summary>
        public Uri Source { get; internal set; }

        /// <summary>
        /// Gets the object tag's initParams.
        /// </summary>
        public IDictionary<string, string> InitParams { get; internal set; }

        /// <summary>
        /// Gets the plug-in's content area.
        /// </summary>
        public Content Content { get; private set; }
    }

    /// <summary>
    /// The plug-in's content area.
    /// </summary>
    public class Content
    {
        /// <summary>
        /// Gets or sets a value telling whether the plug-in fills the screen.
        /// </summary>
        public bool IsFullScreen { get; set; }
    }
}

namespace System.Windows.Browser
{
    /// <summary>
    /// The HTML page that holds the plug-in.
    /// </summary>
    public static class HtmlPage
    {
        private static readonly HtmlWindow window = new HtmlWindow();

        /// <summary>
        /// Gets the browser window.
        /// </summary>
        public static HtmlWindow Window
        {
            get { return window; }
        }
    }

    /// <summary>
    /// The browser window: its bookmark (the address's fragment) and its script engine.
    /// </summary>
    public class HtmlWindow
    {
        internal readonly List<string> Scripts = new List<string>();
        internal Frame JournalFrame;

        /// <summary>
        /// Gets the fragment of the window's address, without the "#".
        /// </summary>
        public string CurrentBookmark { get; internal set; }

        /// <summary>
        /// Runs script in the page; here it is recorded.
        /// </summary>
        public object Eval(string code)
        {
            this.Scripts.Add(code);
            return null;
        }

        /// <summary>
        /// Sends the window to an address; a fragment sets the bookmark and navigates the frame
        /// tied to the browser.
        /// </summary>
        public void Navigate(Uri navigateToUri)
        {
            var text = navigateToUri.OriginalString;
            if (!text.StartsWith("#")) return;
            this.CurrentBookmark = text.Substring(1);
            if (this.JournalFrame != null) this.JournalFrame.Navigate(new Uri(this.CurrentBookmark, UriKind.Relative));
        }

        /// <summary>
        /// Sends the window, or the named target, to an address.
        /// </summary>
        public void Navigate(Uri navigateToUri, string target)
        {
            this.Navigate(navigateToUri);
        }
    }
}
