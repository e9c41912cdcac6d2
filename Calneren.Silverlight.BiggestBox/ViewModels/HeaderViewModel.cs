/*
 * Supplies the header's bound text and its command. Its properties start as placeholder strings.
 * Outside design mode the constructor registers for a ClientSettings message, downloads JSON from
 * that message's JsonHeader address and deserializes it as a HostServer. It then copies four of
 * its values into the properties and rebroadcasts the HostServer to other listeners. The header
 * command runs a locally registered action when its parameter names one, and otherwise forwards
 * the parameter as a navigation message. Each setter raises PropertyChanged on every assignment,
 * whether or not the value changed.
 */
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Calneren.Mvvm.Models;
using Calneren.Mvvm.ViewModels;
using Calneren.Net;
using Calneren.Models;
using Calneren.Silverlight.BiggestBox.Models;
using System;
using System.Net;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Windows.Input;

namespace Calneren.Silverlight.BiggestBox.ViewModels
{
    /// <summary>
    /// Represents the view model for the Header.
    /// </summary>
    public class HeaderViewModel : ViewModelBase
    {
        public HeaderViewModel()
            : base()
        {
            // Design mode gets fixed sample text and skips the command and messenger setup, so
            // HeaderCommand stays null there.
            if (this.IsInDesignMode)
            {
                this.ServerName = "Server Name";
                this.ServerNameUnc = this.ServerName;
                this.Title = "Design Mode Title";
                this.WindowsIdentityDisplayLine = "Windows Identity DisplayLine";
            }
            else
            {
                this.ServerName = "Looking for Server Name…";
                // The UNC field shows the same placeholder as the server name until the host data
                // arrives.
                this.ServerNameUnc = this.ServerName;
                this.Title = "Loading…";
                this.WindowsIdentityDisplayLine = "Looking for Identity…";

                // A parameter found in CommandDictionary is handled locally and not broadcast; any
                // other parameter becomes a LightNavigationMessage tagged HeaderCommand for other
                // recipients to act on.
                this.HeaderCommand = new RelayCommand<string>((param) =>
                {
                    if (this.CommandDictionary.ContainsKey(param))
                    {
                        this.CommandDictionary[param].Invoke();
                        return;
                    }

                    var notice = new LightNavigationMessage<string>(param, "HeaderCommand");
                    Messenger.Default.Send(notice);
                });

                // Every ClientSettings message received starts a new download, so a later message
                // refreshes the header again.
                Messenger.Default.Register<GenericMessage<ClientSettings>>(this, (message) =>
                {
                    var uri = message.Content.JsonHeader;
                    Action<object, OpenReadCompletedEventArgs> action = (o, args) =>
                    {
                        // A failed request leaves the placeholder text in place and sends nothing.
                        if (args.Error != null) return;
                        var json = new DataContractJsonSerializer(typeof(HostServer));
                        HostServer serverInfo = null;
                        // A body that is not valid JSON for HostServer is swallowed here, which
                        // leaves serverInfo null, so nothing is updated or sent.
                        try
                        {
                            serverInfo = json.ReadObject(args.Result) as HostServer;
                        }
                        catch (SerializationException)
                        {
                        }
                        if (serverInfo != null)
                        {
                            this.ServerName = serverInfo.ServerName;
                            this.ServerNameUnc = serverInfo.ServerNameUnc;
                            this.Title = serverInfo.Title;
                            this.WindowsIdentityDisplayLine = serverInfo.WindowsIdentityDisplayLine;

                            // Other recipients get the same HostServer only after the header
                            // properties have been set.
                            var notice = new GenericMessage<HostServer>(serverInfo);
                            Messenger.Default.Send(notice);
                        }
                    };

                    HttpVerbAsyncUtility.GetStream(uri, action);
                });
            }
        }

        public string ServerName
        {
            get { return this._serverName; }
            set
            {
                this._serverName = value;
                this.RaisePropertyChanged("ServerName");
            }
        }

        public string ServerNameUnc
        {
            get { return this._serverNameUnc; }
            set
            {
                this._serverNameUnc = value;
                this.RaisePropertyChanged("ServerNameUnc");
            }
        }

        public string Title
        {
            get { return this._title; }
            set
            {
                this._title = value;
                this.RaisePropertyChanged("Title");
            }
        }

        public string WindowsIdentityDisplayLine
        {
            get { return this._windowsIdentityDisplayLine; }
            set
            {
                this._windowsIdentityDisplayLine = value;
                this.RaisePropertyChanged("WindowsIdentityDisplayLine");
            }
        }

        /// <summary>
        /// Gets the Header command.
        /// </summary>
        public ICommand HeaderCommand { get; private set; }

        private string _serverName;
        private string _serverNameUnc;
        private string _title;
        private string _windowsIdentityDisplayLine;
    }
}
