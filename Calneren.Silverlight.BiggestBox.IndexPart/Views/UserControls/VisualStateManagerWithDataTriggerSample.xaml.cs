namespace Calneren.Silverlight.BiggestBox.IndexPart.Views.UserControls
{
    using System.Windows.Controls;

    /// <summary>
    /// This is a generic sample control for working with VisualStateManager with DataTrigger.
    /// </summary>
    public partial class VisualStateManagerWithDataTriggerSample : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VisualStateManagerWithDataTriggerSample" /> class.
        /// </summary>
        public VisualStateManagerWithDataTriggerSample()
        {
            // Loads the paired XAML, where the visual states and the data triggers that switch
            // them are declared.
            this.InitializeComponent();
        }
    }
}
