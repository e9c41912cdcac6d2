/*
 * Builds a master-detail screen model: it loads MasterDetailData, copies the loaded items into one
 * observable collection, and exposes that collection both directly and wrapped in a
 * PagedCollectionView for the view. ToggleDetailCommand flips IsDetailVisible and broadcasts the
 * new value as a bool over the default Messenger. The IsDetailVisible setter also raises
 * ToggleDisplayText, which gives "-" while details are shown and "+" otherwise.
 */
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Calneren.Mvvm.ViewModels;
using Calneren.Silverlight.BiggestBox.IndexPart.Models;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Calneren.Silverlight.BiggestBox.IndexPart.ViewModels
{
    public class MasterDetailViewModel : ViewModelBase
    {
        #region Constructors

        public MasterDetailViewModel()
        {
            // Runs before DataItems is read below. The ObservableCollection constructor copies the
            // items once, so items added to the source later do not appear here.
            MasterDetailData.Load();

            var dataCollection = new ObservableCollection<MasterDetailDatumViewModel>(MasterDetailData.DataItems);

            this.DataItemCollection = dataCollection;
            // Both properties share one underlying collection, so an item added to
            // DataItemCollection also shows in the paged view.
            this.DataItems = new PagedCollectionView(dataCollection);

            this.ToggleDetailCommand = new RelayCommand(
                () =>
                    {
                        this.IsDetailVisible = !this.IsDetailVisible;
                        // Sent after the flip, so receivers get the new state, e.g. true right
                        // after details have been shown.
                        Messenger.Default.Send<bool>(this.IsDetailVisible);
                    });
        }

        #endregion

        #region Properties

        private PagedCollectionView _dataView;
        public PagedCollectionView DataItems
        {
            get { return _dataView; }
            set
            {
                _dataView = value;
                RaisePropertyChanged("DataItems");
            }
        }

        private ObservableCollection<MasterDetailDatumViewModel> _dataItemCollection;
        public ObservableCollection<MasterDetailDatumViewModel> DataItemCollection
        {
            get { return _dataItemCollection; }
            set
            {
                _dataItemCollection = value;
                RaisePropertyChanged("DataItemCollection");
            }
        }

        private bool _isDetailVisible;
        public bool IsDetailVisible
        {
            get { return _isDetailVisible; }
            set
            {
                _isDetailVisible = value;
                RaisePropertyChanged("IsDetailVisible");
                RaisePropertyChanged("ToggleDisplayText");
            }
        }

        public RelayCommand ToggleDetailCommand { get; private set; }

        /// <summary>
        /// Derived from IsDetailVisible, and raised whenever IsDetailVisible is set.
        /// </summary>
        public string ToggleDisplayText
        {
            get
            {
                return (this.IsDetailVisible) ? "-" : "+";
            }
        }

        #endregion
    }
}
