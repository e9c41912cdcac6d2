using System.Windows.Controls;

namespace Calneren.Silverlight.BiggestBox.Views
{
    /// <summary>
    /// Represents the "footer" view for the BiggestBox service.
    /// </summary>
    public partial class FooterView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FooterView"/> class.
        /// </summary>
        public FooterView()
        {
            // The footer has no behaviour beyond its markup.
            this.InitializeComponent();
        }
    }
}
