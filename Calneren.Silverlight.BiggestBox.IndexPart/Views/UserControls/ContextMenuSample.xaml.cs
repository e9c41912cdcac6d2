namespace Calneren.Silverlight.BiggestBox.IndexPart.Views.UserControls
{
    using System.Windows.Controls;

    /// <summary>
    /// This is a generic sample control for working with the ContextMenu and MenuItem.
    /// </summary>
    public partial class ContextMenuSample : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ContextMenuSample" /> class.
        /// </summary>
        public ContextMenuSample()
        {
            // Builds the visual tree from the paired XAML, which declares the context menu; named
            // elements stay null until this call returns.
            this.InitializeComponent();
        }
    }
}
