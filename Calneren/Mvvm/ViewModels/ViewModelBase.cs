using System;
using System.Collections.Generic;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;

namespace Calneren.Mvvm.ViewModels
{
    /// <summary>
    /// The base View Model: a <see cref="GalaSoft.MvvmLight.ViewModelBase"/> with a dictionary of named commands
    /// and the state of a service call's error.
    /// </summary>
    public abstract class ViewModelBase : GalaSoft.MvvmLight.ViewModelBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ViewModelBase"/> class.
        /// </summary>
        protected ViewModelBase()
        {
            this.CommandDictionary = new Dictionary<string, Action>();
            this.DictionaryCommand = new RelayCommand<string>((key) => this.CommandDictionary[key].Invoke());
        }

        #region properties
        /// <summary>
        /// Gets the named commands.
        /// </summary>
        public Dictionary<string, Action> CommandDictionary { get; private set; }

        /// <summary>
        /// Gets the command that runs the <see cref="CommandDictionary"/> entry named by its parameter.
        /// </summary>
        public ICommand DictionaryCommand { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether a service call failed.
        /// </summary>
        public bool IsServiceError
        {
            get { return this._isServiceError; }
            set
            {
                this._isServiceError = value;
                this.RaisePropertyChanged("IsServiceError");
            }
        }

        /// <summary>
        /// Gets or sets the message of the failed service call.
        /// </summary>
        public string ServiceErrorMessage
        {
            get { return this._serviceErrorMessage; }
            set
            {
                this._serviceErrorMessage = value;
                this.RaisePropertyChanged("ServiceErrorMessage");
            }
        }
        #endregion

        #region fields
        bool _isServiceError;
        string _serviceErrorMessage;
        #endregion
    }
}
