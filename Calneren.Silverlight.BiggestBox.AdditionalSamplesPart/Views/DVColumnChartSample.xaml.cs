/*
 * Code-behind whose constructor only loads the chart view's markup.
 */
namespace Calneren.Silverlight.BiggestBox.AdditionalSamplesPart.Views
{
	public partial class DVColumnChartSample
	{
		public DVColumnChartSample()
		{
			InitializeComponent();
		}
	}
}
