/*
 * Registers seven keyed actions in the inherited CommandDictionary. Each action only replaces
 * FooterText with a fixed sentence, and the FooterText setter raises a change notification so a
 * bound footer shows which command ran last.
 */
using Calneren.Mvvm.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace Calneren.Silverlight.BiggestBox.IndexPart.ViewModels
{
    public class ContextMenuSampleViewModel : ViewModelBase
    {
        #region Constructors

        public ContextMenuSampleViewModel()
        {
            // The keys cmd1 through cmd7 are the names by which these actions are looked up in
            // CommandDictionary. Each lambda captures this, so it writes to this instance's
            // footer.
            this.CommandDictionary.Add("cmd1", () => { this.FooterText = "You have run command one."; });
            this.CommandDictionary.Add("cmd2", () => { this.FooterText = "You have run the second command."; });
            this.CommandDictionary.Add("cmd3", () => { this.FooterText = "The third command run."; });
            this.CommandDictionary.Add("cmd4", () => { this.FooterText = "Command four run."; });
            this.CommandDictionary.Add("cmd5", () => { this.FooterText = "This is command five."; });
            this.CommandDictionary.Add("cmd6", () => { this.FooterText = "You have run this sixth command."; });
            this.CommandDictionary.Add("cmd7", () => { this.FooterText = "Seven, a command."; });
        }

        #endregion

        #region Properties

        private string _footerText;
        public string FooterText
        {
            get { return _footerText; }
            set
            {
                _footerText = value;
                RaisePropertyChanged("FooterText");
            }
        }

        #endregion
    }
}
