/*
 * Code-behind that only loads this third content control's markup on construction.
 */
namespace Calneren.Silverlight.BiggestBox.AdditionalSamplesPart.Views
{
	public partial class TransitioningContentUserControlTwoAndAHalf
	{
		public TransitioningContentUserControlTwoAndAHalf()
		{
			this.InitializeComponent();
		}
	}
}
