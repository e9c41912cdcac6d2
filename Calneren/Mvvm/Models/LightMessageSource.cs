namespace Calneren.Mvvm.Models
{
    /// <summary>
    /// This enumeration defines sources of typical <see cref="GalaSoft.MvvmLight.Messaging.MessageBase"/> members.
    /// </summary>
    public enum LightMessageSource
    {
        /// <summary>
        /// The message source is unspecified.
        /// </summary>
        Unspecified,

        /// <summary>
        /// The message source is the application (method).
        /// </summary>
        ApplicationComposed,

        /// <summary>
        /// The message source is the main class in the application.
        /// </summary>
        ApplicationCore,

        /// <summary>
        /// The message source is the application in the recomposition block.
        /// </summary>
        ApplicationRecomposed,

        /// <summary>
        /// The message source is a <see cref="System.Windows.Controls.ChildWindow"/> that has closed.
        /// </summary>
        ChildWindow,

        /// <summary>
        /// The message source indicates a <see cref="System.Windows.Controls.ChildWindow"/> is closing.
        /// </summary>
        ChildWindowClosing,

        /// <summary>
        /// The message source is the Client View of the shell.
        /// </summary>
        ClientView,

        /// <summary>
        /// The message source is <see cref="Calneren.SilverlightServices.Core.CompositionHost"/>.
        /// </summary>
        CompositionHost,

        /// <summary>
        /// The message source is <see cref="Calneren.Mvvm.ViewModels.CompositionMessagingCore"/>.
        /// </summary>
        CompositionMessagingCore,

        /// <summary>
        /// The message source is a list of items, such as the samples list.
        /// </summary>
        ListBox,

        /// <summary>
        /// The message source is the Model class (in the MVVM paradigm).
        /// </summary>
        /// <remarks>
        /// Messages from this source are typically handled by View Models.
        /// </remarks>
        Model,

        /// <summary>
        /// The message source indicates a <see cref="System.Windows.Controls.Page"/> was navigated to.
        /// </summary>
        PageNavigation,

        /// <summary>
        /// The message source is the BiggestBox shell.
        /// </summary>
        ShellBiggestBox,

        /// <summary>
        /// The message source opens a <see cref="System.Windows.Controls.ChildWindow"/>.
        /// </summary>
        SilverlightChildWindow,

        /// <summary>
        /// The message source is the radial gauge sample.
        /// </summary>
        TelerikRadialGaugeSample,

        /// <summary>
        /// The message source is the transitioning content control sample.
        /// </summary>
        TransitioningContentControlSample,

        /// <summary>
        /// The message source is a command of a user control.
        /// </summary>
        UserControlCommands,

        /// <summary>
        /// The message source is the View (in the MVVM paradigm).
        /// </summary>
        View,

        /// <summary>
        /// The message source indicates children were added in the View (in the MVVM paradigm).
        /// </summary>
        ViewAddedChildren,

        /// <summary>
        /// The message source indicates the binding validation error event was triggered in the View (in the MVVM paradigm).
        /// </summary>
        ViewEventBindingValidationError,

        /// <summary>
        /// The message source indicates the View (in the MVVM paradigm) <c>Closing</c> evennt.
        /// </summary>
        ViewEventClosing,

        /// <summary>
        /// The message source indicates the View (in the MVVM paradigm) was loaded.
        /// </summary>
        ViewEventLoaded,

        /// <summary>
        /// The message source indicates the View (in the MVVM paradigm) <c>Unloaded</c> event occurred.
        /// </summary>
        ViewEventUnloaded,

        /// <summary>
        /// The message source indicates the View (in the MVVM paradigm) event occurred that triggers the binding update.
        /// </summary>
        ViewEventUpdated,

        /// <summary>
        /// The message source is the View Model (in the MVVM paradigm).
        /// </summary>
        ViewModel,

        /// <summary>
        /// The message source is the View Model Locator (in the MVVM paradigm).
        /// </summary>
        ViewModelLocator,

        /// <summary>
        /// The message source is a View Model (in the MVVM paradigm) service call.
        /// </summary>
        ViewModelServiceCall,

        /// <summary>
        /// The message source indicates the View (in the MVVM paradigm) navigated from.
        /// </summary>
        ViewNavigatedFrom,

        /// <summary>
        /// The message source indicates the View (in the MVVM paradigm) navigated to.
        /// </summary>
        ViewNavigatedTo,

        /// <summary>
        /// The message source indicates the View (in the MVVM paradigm) is navigating.
        /// </summary>
        ViewNavigating,

        /// <summary>
        /// The message source indicates the View (in the MVVM paradigm) navigation failed.
        /// </summary>
        ViewNavigationFailed
    }
}
