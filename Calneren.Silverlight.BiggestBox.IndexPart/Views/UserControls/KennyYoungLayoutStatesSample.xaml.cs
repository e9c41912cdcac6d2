namespace Calneren.Silverlight.BiggestBox.IndexPart.Views.UserControls
{
    using System.Windows.Controls;

    /// <summary>
    /// This is a generic sample control for working with Kenny Young styles.
    /// </summary>
    public partial class KennyYoungLayoutStatesSample : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="KennyYoungLayoutStatesSample" /> class.
        /// </summary>
        public KennyYoungLayoutStatesSample()
        {
            // Loads the paired XAML, where the layout states and their styles are declared; this
            // class adds no code.
            this.InitializeComponent();
        }
    }
}
