using System;
using System.Collections.Generic;
using Calneren.Mvvm.ViewModels;

namespace Calneren.Silverlight.BiggestBox.IndexPart.ViewModels
{
    /// <summary>
    /// One record of the master-detail data, with its nested records.
    /// </summary>
    public class MasterDetailDatumViewModel : TinyViewModelBase
    {
        #region fields
        int? _primaryKey;
        bool _isPropertyZero;
        string _propertyOne;
        DateTime _propertyOneDate;
        IList<MasterDetailDatumViewModel> _nestedDataItems;
        #endregion

        #region properties
        /// <summary>
        /// Gets or sets a value indicating whether property zero is set.
        /// </summary>
        public bool IsPropertyZero
        {
            get { return this._isPropertyZero; }
            set
            {
                this._isPropertyZero = value;
                this.RaisePropertyChanged("IsPropertyZero");
            }
        }

        /// <summary>
        /// Gets or sets the nested records.
        /// </summary>
        public IList<MasterDetailDatumViewModel> NestedDataItems
        {
            get { return this._nestedDataItems; }
            set
            {
                this._nestedDataItems = value;
                this.RaisePropertyChanged("NestedDataItems");
            }
        }

        /// <summary>
        /// Gets or sets the primary key.
        /// </summary>
        public int? PrimaryKey
        {
            get { return this._primaryKey; }
            set
            {
                this._primaryKey = value;
                this.RaisePropertyChanged("PrimaryKey");
            }
        }

        /// <summary>
        /// Gets or sets property one.
        /// </summary>
        public string PropertyOne
        {
            get { return this._propertyOne; }
            set
            {
                this._propertyOne = value;
                this.RaisePropertyChanged("PropertyOne");
            }
        }

        /// <summary>
        /// Gets or sets the date of property one.
        /// </summary>
        public DateTime PropertyOneDate
        {
            get { return this._propertyOneDate; }
            set
            {
                this._propertyOneDate = value;
                this.RaisePropertyChanged("PropertyOneDate");
            }
        }
        #endregion
    }
}
