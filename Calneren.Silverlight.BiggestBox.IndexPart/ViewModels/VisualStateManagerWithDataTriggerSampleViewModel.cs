/*
 * Backs a sample view whose visual states follow IsContactable. The flag raises change
 * notification on every set, and a fixed list of three contact methods is exposed as read-only
 * items.
 */
using System;
using System.Collections.Generic;
using Calneren.Mvvm.ViewModels;

namespace Calneren.Silverlight.BiggestBox.IndexPart.ViewModels
{
    public class VisualStateManagerWithDataTriggerSampleViewModel : ViewModelBase
    {
        /// <summary>
        /// initializes a new instance of the <see cref="VisualStateManagerWithDataTriggerSampleViewModel" /> class.
        /// </summary>
        public VisualStateManagerWithDataTriggerSampleViewModel()
        {
            // Filled once here; the property has no setter, so the shown code never changes the
            // list after construction.
            _contactMethods = new List<String>() { "Phone", "Mail", "Online" };
        }

        #region fields
        bool _isContactable;
        IEnumerable<String> _contactMethods;
        #endregion

        #region properties
        /// <summary>
        /// Gets the contact methods.
        /// </summary>
        /// <value>The contact methods.</value>
        public IEnumerable<String> ContactMethods
        {
            get
            {
                return _contactMethods;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is contactable.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance is contactable; otherwise, <c>false</c>.
        /// </value>
        public bool IsContactable
        {
            get
            {
                return _isContactable;
            }
            set
            {
                // Raises the notification even when the value is unchanged, so listeners hear
                // every set, whether or not the value differs.
                _isContactable = value;
                this.RaisePropertyChanged("IsContactable");
            }
        }
        #endregion
    }
}
