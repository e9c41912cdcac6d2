/*
 * An empty navigation page exported to the composition container as a Page, so a host that imports
 * Page instances can find and show it without a direct reference.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace Calneren.Silverlight.BiggestBox.IndexPart.Views
{
    /// <summary>
    /// the index <see cref="System.Windows.Controls.Page"/> for the Web Samples Index Navigation
    /// </summary>
    [Export(typeof(System.Windows.Controls.Page))]
    public partial class IndexPage : Page
    {
        /// <summary>
        /// Executes the constructor logic for this instance of <see cref="IndexPage"/>.
        /// </summary>
        public IndexPage()
        {
            this.InitializeComponent();
        }
    }
}
