using System.Windows.Controls;

namespace Calneren.Mvvm
{
    /// <summary>
    /// Core contract for a View that holds the service-wide navigation <see cref="Frame"/>.
    /// </summary>
    public interface INavigationFrame
    {
        /// <summary>
        /// Gets a value indicating whether the frame is navigating.
        /// </summary>
        bool IsNavigating { get; }

        /// <summary>
        /// Gets the navigation frame.
        /// </summary>
        Frame NavigationFrame { get; }
    }
}
