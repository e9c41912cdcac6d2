using System.Windows.Controls;

namespace Calneren.Silverlight.BiggestBox.Views
{
    /// <summary>
    /// Represents the root view of the BiggestBox shell: header, client and footer.
    /// </summary>
    public partial class ShellView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ShellView"/> class.
        /// </summary>
        public ShellView()
        {
            this.InitializeComponent();
        }
    }
}
