using GalaSoft.MvvmLight.Messaging;
using Calneren.Mvvm.Models;
using System.Windows.Controls;

namespace Calneren.Mvvm.Views
{
    /// <summary>
    /// A <see cref="ChildWindow"/> that shows a user control and announces its closing.
    /// </summary>
    public class AlertChildWindow : ChildWindow
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AlertChildWindow"/> class.
        /// </summary>
        /// <param name="control">The control to show.</param>
        public AlertChildWindow(UserControl control)
        {
            this.Content = control;

            this.Closing += (s, args) =>
            {
                Messenger.Default.Send(new LightMessage<AlertChildWindow>(this) { Source = LightMessageSource.ChildWindowClosing });
            };

            this.Closed += (s, args) =>
            {
                Messenger.Default.Send(new LightMessage<AlertChildWindow>(this) { Source = LightMessageSource.ChildWindow });
                Messenger.Default.Send(new LightMessage<ChildWindow>(this) { Source = LightMessageSource.ChildWindowClosing, UniqueId = "AlertChildWindow" });
            };
        }
    }
}
