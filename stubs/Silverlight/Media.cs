/*
 * Stand-in for Silverlight's colors and brushes (System.Windows.Media) and the mouse event data
 * (System.Windows.Input): values only, nothing is drawn.
 */
namespace System.Windows.Media
{
    /// <summary>
    /// An ARGB color.
    /// </summary>
    public struct Color
    {
        public byte A { get; set; }

        public byte R { get; set; }

        public byte G { get; set; }

        public byte B { get; set; }

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color { A = a, R = r, G = g, B = b };
        }

        /// <summary>
        /// Gives the "#AARRGGBB" form.
        /// </summary>
        public override string ToString()
        {
            return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", this.A, this.R, this.G, this.B);
        }
    }

    /// <summary>
    /// The base of brushes.
    /// </summary>
    public abstract class Brush : DependencyObject
    {
    }

    /// <summary>
    /// A brush of one color.
    /// </summary>
    public class SolidColorBrush : Brush
    {
        public SolidColorBrush()
        {
        }

        public SolidColorBrush(Color color)
        {
            this.Color = color;
        }

        public Color Color { get; set; }

        public override string ToString()
        {
            return this.Color.ToString();
        }
    }
}

namespace System.Windows.Input
{
    /// <summary>
    /// The data of a mouse button event.
    /// </summary>
    public class MouseButtonEventArgs : RoutedEventArgs
    {
        public bool Handled { get; set; }
    }

    /// <summary>
    /// Handles a mouse button event.
    /// </summary>
    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);
}
