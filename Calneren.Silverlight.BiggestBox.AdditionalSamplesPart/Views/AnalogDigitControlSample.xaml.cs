/*
 * Code-behind that only loads the view's markup through InitializeComponent.
 */
namespace Calneren.Silverlight.BiggestBox.AdditionalSamplesPart.Views
{
	public partial class AnalogDigitControlSample
	{
		public AnalogDigitControlSample()
		{
			InitializeComponent();
		}
	}
}
