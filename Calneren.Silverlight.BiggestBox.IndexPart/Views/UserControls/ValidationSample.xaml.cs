namespace Calneren.Silverlight.BiggestBox.IndexPart.Views.UserControls
{
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using Calneren.Extensions;

    /// <summary>
    /// This is a generic sample control for working with input validation.
    /// </summary>
    public partial class ValidationSample : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ValidationSample" /> class.
        /// </summary>
        public ValidationSample()
        {
            this.InitializeComponent();
            this.Validate.Click += OnValidateClick;
        }

        void OnValidateClick(object s, RoutedEventArgs args)
        {
            // Only ComboBoxes in the first StackPanel of FormFields are pushed, and First throws
            // if FormFields holds no StackPanel.
            this.FormFields.Children.OfType<StackPanel>().First().Children.OfType<ComboBox>().ForEachInEnumerable(cb =>
                {
                    cb.GetBindingExpression(ComboBox.SelectedItemProperty).UpdateSource();
                });

            // Only TextBoxes that are direct children of FormFields are pushed, so their bindings
            // validate on click rather than as the user types.
            this.FormFields.Children.OfType<TextBox>().ForEachInEnumerable(tb =>
                {
                    tb.GetBindingExpression(TextBox.TextProperty).UpdateSource();
                });
        }
    }
}
