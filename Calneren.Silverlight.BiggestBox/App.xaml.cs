using System.Windows;

namespace Calneren.Silverlight.BiggestBox
{
    /// <summary>
    /// The entry point of the BiggestBox XAP when it is started on its own rather than by the Application Loader.
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="App"/> class.
        /// </summary>
        public App()
        {
            this.Startup += (s, args) =>
            {
                BiggestBoxCompositionHost.MefHost.SetSilverlightHost(this.Host);
                this.RootVisual = BiggestBoxCompositionHost.MefHost.GetRootVisual();
            };

            this.InitializeComponent();
        }
    }
}
