/*
 * Holds a food item's name, liked flag and sort order for binding, and each setter raises a change
 * notice only when the value actually differs.
 */
using Calneren.Mvvm.ViewModels;

namespace Calneren.Silverlight.BiggestBox.IndexPart.ViewModels
{
	///<summary>
	/// A <see cref="KennyFoodItemViewModel"/> represents an example user-created food item.
	///</summary>
	public class KennyFoodItemViewModel : TinyViewModelBase
	{
		#region FoodItemViewModel implementation

		private string _name;
		private bool _isLiked;
		private double _order;

		/// <summary>
		/// Starts as an unnamed, unliked item with order 0.
		/// </summary>
		public KennyFoodItemViewModel()
		{
			_name = string.Empty;
			_isLiked = false;
			_order = 0;
		}

		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				// Strings are compared by value, so a change from null to empty still counts as a
				// change and is raised.
				if (_name != value)
				{
					_name = value;
					RaisePropertyChanged("Name");
				}
			}
		}

		public bool IsLiked
		{
			get { return _isLiked; }
			set
			{
				if (this._isLiked != value)
				{
					this._isLiked = value;
					this.RaisePropertyChanged("IsLiked");
				}
			}
		}

		public double Order
		{
			get { return _order; }
			set
			{
				// The comparison is exact, and because NaN never equals itself, setting NaN always
				// raises a change notice.
				if (this._order != value)
				{
					this._order = value;
					this.RaisePropertyChanged("Order");
				}
			}
		}
		#endregion
	}
}
