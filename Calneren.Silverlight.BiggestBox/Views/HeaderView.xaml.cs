using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Calneren.Silverlight.BiggestBox.Views
{
    /// <summary>
    /// Represents the service-wide "header" view.
    /// </summary>
    public partial class HeaderView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HeaderView"/> class.
        /// </summary>
        public HeaderView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Leaves the mouse-up event unhandled so it continues to route beyond the hyperlink
        /// button.
        /// </summary>
        private void HyperlinkButton_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            e.Handled = false;
        }
    }
}
