using System.Windows.Navigation;

namespace Calneren.Mvvm.ViewModels
{
    /// <summary>
    /// Core interface for View Models that are related to <see cref="System.Windows.Controls.Page"/> objects.
    /// </summary>
    public interface IPageNavigationViewModel
    {
        /// <summary>
        /// Handles the <see cref="Page.OnNavigatedTo(NavigationEventArgs)"/> event of a Page object.
        /// </summary>
        /// <param name="e">The <see cref="NavigationEventArgs"/> instance containing the event data.</param>
        void HandleOnNavigatedTo(NavigationEventArgs e);

        /// <summary>
        /// Handles the <see cref="Page.OnNavigatedFrom(NavigationEventArgs)"/> event of a Page object.
        /// </summary>
        /// <param name="e">The <see cref="NavigationEventArgs"/> instance containing the event data.</param>
        void HandleOnNavigatedFrom(NavigationEventArgs e);
    }
}
