namespace Calneren.Silverlight.BiggestBox.IndexPart.Views.UserControls
{
    using System.Windows.Controls;

    /// <summary>
    /// This is a generic sample control for working with KennyYoungFluidMoveBehavior.
    /// </summary>
    public partial class KennyYoungFluidMoveBehaviorSample : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="KennyYoungFluidMoveBehaviorSample" /> class.
        /// </summary>
        public KennyYoungFluidMoveBehaviorSample()
        {
            // Loads the paired XAML, where the layout and its attached behaviour are declared;
            // this class adds nothing beyond them.
            this.InitializeComponent();
        }
    }
}
