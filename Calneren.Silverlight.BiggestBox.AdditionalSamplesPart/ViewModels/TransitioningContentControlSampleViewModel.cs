/*
 * Steps through a collection of user controls one at a time, wrapping at either end, and exposes
 * the current control for a transitioning view. The collection arrives in a messenger message
 * matched on source and id, and that message selects the first control. The next and previous
 * commands move the index, and a property-changed handler then looks up the control at that index.
 * After each move a flag blocks further steps until the transition-completed command clears it, so
 * a new step cannot start while a transition is running.
 */
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Calneren.Mvvm.Models;
using Calneren.Mvvm.ViewModels;
using Calneren.Mvvm.Views;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Calneren.Silverlight.BiggestBox.AdditionalSamplesPart.ViewModels
{
    public class TransitioningContentControlSampleViewModel : ViewModelBase
    {
        public TransitioningContentControlSampleViewModel()
        {
            // At design time a placeholder control is shown, but the commands and handlers below
            // are still set up.
            if (this.IsInDesignMode) SetDesignTime();

            this._canExecuteItemInCollectionCommand = true;

            NextItemInCollectionCommand = new RelayCommand(() =>
            {
                if (!this._canExecuteItemInCollectionCommand) return;
                if (!HasValidControlsCollection()) return;

                // Cleared before the index changes and set back only by
                // TransitionCompletedCommand, so later steps are ignored until that command runs.
                this._canExecuteItemInCollectionCommand = false;
                this._currentlySelectedControlIndex++;

                // Wraps past the end: with 3 controls, index 2 becomes 3 and then 0.
                CurrentlySelectedControlIndex = this._currentlySelectedControlIndex >= this.Controls.Count ? 0 : this._currentlySelectedControlIndex;
            });

            PreviousItemInCollectionCommand = new RelayCommand(() =>
            {
                if (!this._canExecuteItemInCollectionCommand) return;
                if (!HasValidControlsCollection()) return;

                this._canExecuteItemInCollectionCommand = false;
                this._currentlySelectedControlIndex--;

                // Wraps below zero: with 3 controls, index 0 becomes -1 and then 2.
                CurrentlySelectedControlIndex = this._currentlySelectedControlIndex < 0 ? this.Controls.Count - 1 : this._currentlySelectedControlIndex;
            });

            TransitionCompletedCommand = new RelayCommand(() =>
            {
                this._canExecuteItemInCollectionCommand = true;
            });

            // Keeps CurrentlySelectedControl in step with the index for every index assignment,
            // including the one made by the message handler.
            this.PropertyChanged += (s, args) =>
            {
                switch (args.PropertyName)
                {
                    case "CurrentlySelectedControlIndex":
                        CurrentlySelectedControl = Controls[CurrentlySelectedControlIndex];
                        break;
                }
            };

            Messenger.Default.Register<LightMessage<ObservableCollection<UserControl>>>(this, (LightMessage<ObservableCollection<UserControl>> message) =>
            {
                if (message.Source != LightMessageSource.TransitioningContentControlSample) return;
                if (message.UniqueId != "TransitioningContentControlSample") return;

                this.Controls = message.Content;
                // A collection with fewer than three controls is still stored, but the selection
                // stays unchanged.
                if (!HasValidControlsCollection()) return;

                CurrentlySelectedControl = Controls[0];
                CurrentlySelectedControlIndex = 0;
            });
        }

        public ObservableCollection<UserControl> Controls
        {
            get { return this._controls; }
            set
            {
                this._controls = value;
                RaisePropertyChanged("Controls");
            }
        }
        ObservableCollection<UserControl> _controls;

        public UserControl CurrentlySelectedControl
        {
            get { return this._currentlySelectedControl; }
            set
            {
                this._currentlySelectedControl = value;
                RaisePropertyChanged("CurrentlySelectedControl");
            }
        }
        UserControl _currentlySelectedControl;

        public int CurrentlySelectedControlIndex
        {
            get { return this._currentlySelectedControlIndex; }
            set
            {
                this._currentlySelectedControlIndex = value;
                RaisePropertyChanged("CurrentlySelectedControlIndex");
            }
        }
        int _currentlySelectedControlIndex;
        
        public ICommand NextItemInCollectionCommand { get; private set; }
        public ICommand PreviousItemInCollectionCommand { get; private set; }
        public ICommand TransitionCompletedCommand { get; private set; }

        /// <summary>
        /// True when a step may start. It is set in the constructor, cleared by each step and
        /// restored by TransitionCompletedCommand.
        /// </summary>
        bool _canExecuteItemInCollectionCommand;

        /// <summary>
        /// The commands and the message handler act only on a non-null collection that holds at
        /// least three controls.
        /// </summary>
        bool HasValidControlsCollection()
        {
            if (this.Controls == null) return false;
            if (this.Controls.Count < 3) return false;

            return true;
        }

        void SetDesignTime()
        {
            var control = new DesignTimePlaceholder();
            control.BorderBrush = new SolidColorBrush(System.Windows.Media.Color.FromArgb(0xff, 0x80, 0, 0));
            control.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromArgb(0xff, 0x80, 0, 0));
            control.Height = 320;
            control.Width = 320;

            this.CurrentlySelectedControl = control;
        }
    }
}
