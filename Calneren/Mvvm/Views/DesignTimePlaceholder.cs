using System.Windows.Controls;

namespace Calneren.Mvvm.Views
{
    /// <summary>
    /// A user control that stands in the designer for content that only exists at run time.
    /// </summary>
    public class DesignTimePlaceholder : UserControl
    {
    }
}
