namespace Calneren.Silverlight.BiggestBox.IndexPart.Views.UserControls
{
    using System.Windows.Controls;

    /// <summary>
    /// This is a generic sample control which illustrates Netflix's Web API.
    /// </summary>
    public partial class NetflixSample : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NetflixSample" /> class.
        /// </summary>
        public NetflixSample()
        {
            // Loads the paired XAML, which holds this sample's whole layout and bindings; there is
            // no code-behind logic.
            this.InitializeComponent();
        }
    }
}
