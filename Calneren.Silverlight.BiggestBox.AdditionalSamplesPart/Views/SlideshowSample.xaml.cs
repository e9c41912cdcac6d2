/*
 * Code-behind that only loads the slideshow view's markup on construction.
 */
namespace Calneren.Silverlight.BiggestBox.AdditionalSamplesPart.Views
{
	public partial class SlideshowSample
	{
		public SlideshowSample()
		{
			InitializeComponent();
		}
	}
}
