/*
 * When the composition messages are sent, this builds the list of this part's sample user
 * controls, each paired with a key and a short description, and broadcasts it as one message, so
 * the samples join the list of the user-controls page.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;
using Calneren.Composition;
using Calneren.Models;
using Calneren.Mvvm.Models;
using Calneren.Silverlight.BiggestBox.AdditionalSamplesPart.Views;

namespace Calneren.Silverlight.BiggestBox.AdditionalSamplesPart
{
	/// <summary>
	/// Exported to MEF under the ICompositionMessaging contract, so the composition host finds and
	/// calls this class.
	/// </summary>
	[Export(typeof(ICompositionMessaging))]
	public class CompositionMessaging : ICompositionMessaging
	{
		/// <summary>
		/// This part has nothing to receive.
		/// </summary>
		public void RegisterMessageReceivers()
		{
		}

		public void SendCompositionMessages()
		{
			List<LazyDisplayItem<UserControl>> samples = new List<LazyDisplayItem<UserControl>>();

			samples.Add(UserControlUtility.GetLazyDisplayItem(() => new AnalogDigitControlSample(), "AnalogDigitControlSample", "An analog and digital clock."));
			samples.Add(UserControlUtility.GetLazyDisplayItem(() => new DVBarChartSample(), "DVBarChartSample", "A bar chart of the data visualization controls."));
			samples.Add(UserControlUtility.GetLazyDisplayItem(() => new DVColumnChartSample(), "DVColumnChartSample", "A column chart of the data visualization controls."));
			samples.Add(UserControlUtility.GetLazyDisplayItem(() => new SlideshowSample(), "SlideshowSample", "A slideshow of pictures."));
			samples.Add(UserControlUtility.GetLazyDisplayItem(() => new TelerikRadialGaugeSample(), "TelerikRadialGaugeSample", "A radial gauge showing emulated readings."));
			samples.Add(UserControlUtility.GetLazyDisplayItem(() => new TelerikRadialGaugeCustomizedSample(), "TelerikRadialGaugeCustomizedSample", "A customized radial gauge showing emulated readings."));
			samples.Add(UserControlUtility.GetLazyDisplayItem(() => new TransitioningContentControlSample(), "TransitioningContentControlSample", "Stepping through user controls with the TransitioningContentControl."));

			LightMessage<IEnumerable<LazyDisplayItem<UserControl>>> message = new LightMessage<IEnumerable<LazyDisplayItem<UserControl>>>(samples)
			{
				Source = LightMessageSource.ViewModelServiceCall,
				UniqueId = "UserControlsPage",
			};

			Messenger.Default.Send(message);
		}
	}
}
