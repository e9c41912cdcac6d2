namespace Calneren.Silverlight.BiggestBox.IndexPart.Views.UserControls
{
    using System.Windows.Controls;

    /// <summary>
    /// This is a generic sample control for working with Pi numbers.
    /// </summary>
    public partial class PiNumberSample : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PiNumberSample"/> class.
        /// </summary>
        public PiNumberSample()
        {
            // Loads the paired XAML, which holds this sample's layout and bindings; there is no
            // code-behind logic.
            this.InitializeComponent();
        }
    }
}
