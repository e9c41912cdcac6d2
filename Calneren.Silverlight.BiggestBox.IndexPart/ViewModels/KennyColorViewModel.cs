/*
 * Wraps a color in a SolidColorBrush and keeps Text in step with that brush's color, so bindings
 * get change notices for both.
 */
using System.Windows.Media;
using Calneren.Mvvm.ViewModels;

namespace Calneren.Silverlight.BiggestBox.IndexPart.ViewModels
{
	///<summary>
	/// A <see cref="KennyColorViewModel"/> represents an example <see cref="Color"/> in XAML and Silverlight.
	///</summary>
	public class KennyColorViewModel : TinyViewModelBase
	{
		#region KennyColorViewModel implementation

		SolidColorBrush _brush;
		string _text;

		/// <summary>
		/// The string is turned into a Color by ColorUtility.GetFromHexValue.
		/// </summary>
		public KennyColorViewModel(string color)
		{
			Brush = new SolidColorBrush(ColorUtility.GetFromHexValue(color));
		}

		public KennyColorViewModel(Color color)
		{
			Brush = new SolidColorBrush(color);
		}

		public SolidColorBrush Brush
		{
			get
			{
				return _brush;
			}
			set
			{
				_brush = value;
				// A null brush leaves Text at its last value.
				if (_brush != null)
				{
					// Color.ToString gives the "#AARRGGBB" form, so opaque red becomes
					// "#FFFF0000". Text is raised before Brush.
					Text = _brush.Color.ToString();
				}
				this.RaisePropertyChanged("Brush");
			}
		}

		public string Text
		{
			get
			{
				return _text;
			}
			set
			{
				_text = value;
				this.RaisePropertyChanged("Text");
			}
		}

		#endregion
	}
}
