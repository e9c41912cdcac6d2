/*
 * Keeps the grid scrolled to its selected row by handling selection changes and skipping any
 * change that leaves the index where it was.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calneren.Silverlight.BiggestBox.IndexPart.Views.UserControls
{
    public partial class CollectionViewSourceMasterDetailSample : UserControl
    {
        /// <summary>
        /// initializes a new instance of the <see cref="CollectionViewSourceMasterDetailSample" /> class.
        /// </summary>
        public CollectionViewSourceMasterDetailSample()
        {
            this.InitializeComponent();

            this.DataGridOne.SelectionChanged += (s, args) =>
                {
                    // The stored index starts at 0, so a first selection of row 0 does not scroll;
                    // any other index scrolls using the first column, which must exist.
                    if (this.DataGridOne.SelectedIndex == _previousSelectedIndex) return;
                    _previousSelectedIndex = this.DataGridOne.SelectedIndex;
                    this.DataGridOne.ScrollIntoView(this.DataGridOne.SelectedItem, this.DataGridOne.Columns[0]);
                };
        }

        #region fields
        int _previousSelectedIndex = 0;
        #endregion
    }
}
