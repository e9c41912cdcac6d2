/*
 * Drives a view that shows a string of digits and can ask a remote service to compute a fresh one.
 * The constructor seeds Pi, then, outside design mode, registers a keyed command that builds a
 * service client, starts an asynchronous call and sets IsMakingServiceCall until the completion
 * handler writes the result, or the error, back. Two messenger subscriptions share the client
 * field: one clears Pi when a child-window message arrives, and the other closes the client when a
 * window reports that it is closing.
 */
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Calneren.Extensions;
using Calneren.Mvvm.Models;
using Calneren.Silverlight.BiggestBox.IndexPart.BiggestBoxServiceReference;
using Calneren.Mvvm.ViewModels;
using Calneren.Mvvm.Views;
using System;
using System.ServiceModel;
using System.Windows;
using System.Windows.Controls;

namespace Calneren.Silverlight.BiggestBox.IndexPart.ViewModels
{
    /// <summary>
    /// behavior for PiNumber user control
    /// </summary>
    public class PiNumberViewModel : ViewModelBase
    {
        #region constructors
        /// <summary>
        /// initializes a new instance of the <see cref="PiNumberViewModel" /> class.
        /// </summary>
        public PiNumberViewModel()
        {
            // Ten digit groups joined by single spaces; this is set before the design-mode check,
            // so the designer and the running view both start with text.
            this.Pi = string.Format
            (
                "{0} {1} {2} {3} {4} {5} {6} {7} {8} {9}",
                "3.1415926535",
                "8979323846",
                "2643383279",
                "5028841971",
                "6939937510",
                "5820974944",
                "5923078164",
                "0628620899",
                "8628034825",
                "3421170679"
            );

            if (this.IsInDesignMode)
                return;

            // Stored in the base class's command dictionary under this string key, so the view
            // must invoke it by that exact key; the lambda runs on every invocation.
            this.CommandDictionary.Add
            (
                "service-calc-pi",
                () =>
                    {
                        // Cleared first, so a failure while building the client leaves an empty
                        // display rather than the previous value.
                        this.Pi = string.Empty;
                        try
                        {
                            var binding = Application.Current.GetServiceClientBinding();
                            var address = Application.Current.GetServiceClientEndpointAddress("../../Services/BiggestBoxService.svc");

                            // Each invocation closes and replaces the client field, so the closing
                            // handler below only has the most recent client left to close.
                            if (_client != null)
                                _client.CloseConnectionOrAbort();

                            _client = new BiggestBoxServiceClient(binding, address);
                            _client.CalculatePiCompleted += (s, args) =>
                                {
                                    if (args.Error != null)
                                    {
                                        this.IsServiceError = true;
                                        this.ServiceErrorMessage = args.Error.Message;
                                    }

                                    this.Pi = (args.Error == null) ? args.Result : string.Empty;
                                    this.IsMakingServiceCall = false;
                                };

                            // This text is shown until the completion handler overwrites Pi with
                            // the service result.
                            this.Pi = "calculating…";
                            _client.CalculatePiAsync(10);
                            this.IsMakingServiceCall = true;
                        }
                        catch (Exception e)
                        {
                            // Only failures thrown synchronously while creating or starting the
                            // call land here; IsMakingServiceCall stays false because the
                            // assignment after the call is never reached.
                            this.IsServiceError = true;
                            this.ServiceErrorMessage = e.Message;
                        }
                    }
            );

            Messenger.Default.Register<LightMessage<AlertChildWindow>>
            (
                this,
                (message) =>
                {
                    if (message.Source != LightMessageSource.ChildWindow)
                        return;

                    this.Pi = string.Empty;
                }
            );

            Messenger.Default.Register<LightMessage<AlertChildWindow>>
            (
                this,
                (message) =>
                {
                    if (message.Source != LightMessageSource.ChildWindowClosing)
                        return;

                    // No client exists until the command has run at least once.
                    if (_client == null)
                        return;

                    _client.CloseConnectionOrAbort();
                }
            );
        }
        #endregion

        #region fields
        //for communication with Calneren.Silverlight.Samples.Server.
        BiggestBoxServiceClient _client;

        string _pi;
        bool _isMakingServiceCall;
        #endregion

        #region properties
        /// <value><c>true</c> if this instance is making service call; otherwise, <c>false</c>.</value>
        public bool IsMakingServiceCall
        {
            get
            {
                return _isMakingServiceCall;
            }
            set
            {
                _isMakingServiceCall = value;
                this.RaisePropertyChanged("IsMakingServiceCall");
            }
        }

        public string Pi
        {
            get
            {
                return _pi;
            }
            set
            {
                _pi = value;
                this.RaisePropertyChanged("Pi");
            }
        }

        /// <summary>
        /// Gets the view unloaded command.
        /// </summary>
        /// <value>The view unloaded command.</value>
        /// <remarks>
        /// The <see cref="RelayCommand"/> in this property is a RelayCommand object
        /// in the MVVM Light Toolkit.
        /// </remarks>
        public RelayCommand ViewUnloadedCommand { get; private set; }
        #endregion
    }
}
