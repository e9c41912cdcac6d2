using System;

namespace Calneren.Mvvm.Views
{
    /// <summary>
    /// Core contract for a View that supports related View composition by the Host.
    /// </summary>
    public interface IComposableView
    {
        /// <summary>
        /// Notification that the View is being navigated from the Host.
        /// </summary>
        /// <param name="targetUri">The target URI.</param>
        void DoNavigateFrom(Uri targetUri);

        /// <summary>
        /// Notification that the View is being navigated to from the Host.
        /// </summary>
        /// <param name="targetUri">The target URI.</param>
        void DoNavigateTo(Uri targetUri);
    }
}
