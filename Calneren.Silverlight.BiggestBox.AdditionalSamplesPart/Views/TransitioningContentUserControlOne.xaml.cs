/*
 * Code-behind that only loads this content control's markup when constructed.
 */
namespace Calneren.Silverlight.BiggestBox.AdditionalSamplesPart.Views
{
	public partial class TransitioningContentUserControlOne
	{
		public TransitioningContentUserControlOne()
		{
			this.InitializeComponent();
		}
	}
}
