/*
 * When the composition messages are sent, this builds a list of ten sample user controls, each
 * paired with a key and a short description, and broadcasts the list as one message through the
 * default MVVM Light messenger. Each control is passed as a factory lambda instead of an instance,
 * so no sample view is built here and construction is left to whatever invokes the lambda.
 * Receiver registration is empty, so this class only sends and never listens.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;
using Calneren.Composition;
using Calneren.Models;
using Calneren.Mvvm.Models;
using Calneren.Silverlight.BiggestBox.IndexPart.Views.UserControls;

namespace Calneren.Silverlight.BiggestBox.IndexPart
{
	/// <summary>
	/// Exported to MEF under the ICompositionMessaging contract, so a container that imports that
	/// contract can find and call this class.
	/// </summary>
	[Export(typeof(ICompositionMessaging))]
	public class CompositionMessaging : ICompositionMessaging
	{
		/// <summary>
		/// Left empty on purpose, because this part has nothing to receive.
		/// </summary>
		public void RegisterMessageReceivers()
		{
		}

		public void SendCompositionMessages()
		{
			// The samples appear in the same order they are added below.
			List<LazyDisplayItem<UserControl>> samples = new List<LazyDisplayItem<UserControl>>();

			samples.Add(UserControlUtility.GetLazyDisplayItem(() => new ContextMenuSample(), "ContextMenuSample", "Context menu support of Silverlight 4."));
			samples.Add(UserControlUtility.GetLazyDisplayItem(() => new DataGridRowDetails(), "DataGridRowDetails", "DataGrid with Row Details."));
			samples.Add(UserControlUtility.GetLazyDisplayItem(() => new VisualStateManagerWithDataTriggerSample(), "VisualStateManagerWithDataTriggerSample", "How Silverlight handles the DataTrigger with Visual State Manager."));
			samples.Add(UserControlUtility.GetLazyDisplayItem(() => new KennyYoungFluidMoveBehaviorSample(), "KennyYoungFluidMoveBehaviorSample", "Blend Interactions: Alex Rivera, FluidMoveBehavior and ListBox."));
			samples.Add(UserControlUtility.GetLazyDisplayItem(() => new KennyYoungLayoutStatesSample(), "KennyYoungLayoutStatesSample", "Blend Interactions: Alex Rivera, ListBoxItem and LayoutStates."));
			samples.Add(UserControlUtility.GetLazyDisplayItem(() => new CollectionViewSourceMasterDetailSample(), "CollectionViewSourceMasterDetailSample", "Master-detail relationship of the DataGrid and the DataForm with a CollectionViewSource."));
			samples.Add(UserControlUtility.GetLazyDisplayItem(() => new MasterDetailSample(), "MasterDetailSample", "Master-detail relationship of the DataGrid and the DataForm."));
			samples.Add(UserControlUtility.GetLazyDisplayItem(() => new NetflixSample(), "NetflixSample", "The Netflix OData/WCF Service."));
			samples.Add(UserControlUtility.GetLazyDisplayItem(() => new PiNumberSample(), "PiNumberSample", "The Silverlight-enabled WCF Service."));
			samples.Add(UserControlUtility.GetLazyDisplayItem(() => new ValidationSample(), "ValidationSample", "The validation features of Silverlight."));

			// The payload is the list typed as an IEnumerable, and receivers can tell this message
			// apart by its Source and by the UniqueId "UserControlsPage".
			LightMessage<IEnumerable<LazyDisplayItem<UserControl>>> message = new LightMessage<IEnumerable<LazyDisplayItem<UserControl>>>(samples)
			{
				Source = LightMessageSource.ViewModelServiceCall,
				UniqueId = "UserControlsPage",
			};

			// The default messenger delivers only to recipients already registered for this
			// message type and keeps nothing for later, so the page must register before this is
			// called.
			Messenger.Default.Send(message);
		}
	}
}
