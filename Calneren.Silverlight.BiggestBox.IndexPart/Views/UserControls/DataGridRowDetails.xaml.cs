namespace Calneren.Silverlight.BiggestBox.IndexPart.Views.UserControls
{
    using GalaSoft.MvvmLight.Messaging;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;

    /// <summary>
    /// This is a generic sample control for working with DataGrid's RowDetails feature.
    /// </summary>
    public partial class DataGridRowDetails : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DataGridRowDetails" /> class.
        /// </summary>
        public DataGridRowDetails()
        {
            this.InitializeComponent();
        }

        void GridRowToggle_Loaded(object sender, RoutedEventArgs e)
        {
            // Only ToggleButton senders get a handler; any other sender returns without
            // registering.
            if (!(sender is ToggleButton)) return;

            // Every toggle that loads registers with the default messenger, so one bool message
            // sets IsChecked on all loaded row toggles at once.
            Messenger.Default.Register<bool>(this, message =>
                {
                    var btn = sender as ToggleButton;
                    btn.IsChecked = message;
                });
        }
    }
}
