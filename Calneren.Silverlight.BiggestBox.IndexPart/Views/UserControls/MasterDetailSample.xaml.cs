namespace Calneren.Silverlight.BiggestBox.IndexPart.Views.UserControls
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// This is a generic sample control which illustrates a sophisticated <see cref="DataGrid"/> "master/detail" UI/UX.
    /// </summary>
    public partial class MasterDetailSample : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MasterDetailSample" /> class.
        /// </summary>
        public MasterDetailSample()
        {
            this.InitializeComponent();
            this.DataGridOne.SelectionChanged += (s, args) =>
                {
                    // Repeated selection events for the same index return early, so the grid is
                    // not scrolled again.
                    if (this.DataGridOne.SelectedIndex == _previousSelectedIndex) return;

                    _previousSelectedIndex = this.DataGridOne.SelectedIndex;
                    // Brings the selected row into view at the first column, so the grid needs at
                    // least one column.
                    this.DataGridOne.ScrollIntoView(
                        this.DataGridOne.SelectedItem, this.DataGridOne.Columns[0]);
                };
        }

        /// <summary>
        /// Starts at 0, so a first selection of row 0 counts as unchanged and is not scrolled.
        /// </summary>
        int _previousSelectedIndex;
    }
}
