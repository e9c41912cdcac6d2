using System;
using System.Windows.Controls;

namespace Calneren.Mvvm.Views
{
    /// <summary>
    /// A <see cref="ChildWindow"/> that reports a failed navigation.
    /// </summary>
    public partial class ErrorChildWindow : ChildWindow
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorChildWindow"/> class.
        /// </summary>
        /// <param name="uri">The URI that failed.</param>
        /// <param name="error">The error, or null.</param>
        public ErrorChildWindow(Uri uri, Exception error)
        {
            this.InitializeComponent();

            this.ErrorUri.Text = (uri == null) ? string.Empty : uri.OriginalString;
            if (error != null) this.ErrorMessage.Text = error.Message;
        }
    }
}
