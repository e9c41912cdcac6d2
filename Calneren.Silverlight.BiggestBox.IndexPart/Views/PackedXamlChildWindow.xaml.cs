/*
 * A child window that shows a sample control on one tab and its XAML text on another. The
 * two-argument constructor waits for the tab control to load before it fills the title, the
 * presenter and the text box. Closing broadcasts one ChildWindowClosing message, and every
 * instance runs, against itself, any ChildWindow notification action sent through the messenger.
 */
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;
using Calneren.Mvvm.Models;

namespace Calneren.Silverlight.BiggestBox.IndexPart.Views
{
    /// <summary>
    /// a package to display XAML when a CodePlex sample demo won't fit in the main <see cref="ChildWindow"/>
    /// </summary>
    public partial class PackedXamlChildWindow : ChildWindow
    {
        #region constructors
        /// <summary>
        /// initializes a new instance of the <see cref="PackedXamlChildWindow" /> class.
        /// </summary>
        public PackedXamlChildWindow()
        {
            this.InitializeComponent();

            Closed += (s, args) =>
                {
                    // Keeps the same window from sending the closing message twice.
                    if (_isClosing) return;

                    _isClosing = true;

                    var message = new LightMessage<ChildWindow>(this)
                    {
                        DisplayText = this.Title as string,
                        Source = LightMessageSource.ChildWindowClosing,
                        UniqueId = "PackedXamlChildWindow"
                    };
                    Messenger.Default.Send(message);
                };

            //I don't know why newly created instances of this class wait to call the base class constructor.
            //For now, here's an action for them.
            Messenger.Default.Register<LightNotificationMessageAction<ChildWindow>>
            (
                this,
                (message) =>
                {
                    // There is no filter on source or id, so each live instance runs every such
                    // action it receives.
                    message.Execute(this);
                }
            );
        }

        /// <summary>
        /// initializes a new instance of the <see cref="PackedXamlChildWindow" /> class.
        /// </summary>
        /// <param name="control">The control.</param>
        /// <param name="xaml">The xaml.</param>
        public PackedXamlChildWindow(UserControl control, string xaml)
            : this()
        {
            this.InitializeComponent();

            // Deferred to Loaded so the named parts are ready; Title becomes null when the
            // control's Tag is not a string.
            this.SampleTabControl.Loaded += (s, args) =>
                {
                    this.Title = control.Tag as string;
                    this.SamplePresenter.Content = control;
                    this.SampleXamlSource.Text = xaml;
                };
        }
        #endregion

        #region fields
        //safe closing code
        bool _isClosing;
        #endregion
    }
}
