using System.Windows;

namespace Calneren.Wpf.Mvvm.ViewModels
{
    /// <summary>
    /// Defines a <see cref="FrameworkElement"/> object useful for manipulating View and View Model code-behind.
    /// </summary>
    public interface IFrameworkElementReceiver
    {
        /// <summary>
        /// Registers the <see cref="FrameworkElement"/>.
        /// </summary>
        /// <param name="element">The frameworkElement.</param>
        void Register(FrameworkElement element);
    }
}
