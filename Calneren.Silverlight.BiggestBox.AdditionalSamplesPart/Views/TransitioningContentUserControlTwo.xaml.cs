/*
 * Code-behind whose constructor does nothing but load this control's markup.
 */
namespace Calneren.Silverlight.BiggestBox.AdditionalSamplesPart.Views
{
	public partial class TransitioningContentUserControlTwo
	{
		public TransitioningContentUserControlTwo()
		{
			this.InitializeComponent();
		}
	}
}
