/*
 * Message carrying one flag that says whether the detail view is visible.
 */
namespace Calneren.Silverlight.BiggestBox.IndexPart.Models
{
    public class MasterDetailViewModelMessage
    {
        public bool IsDetailVisible
        {
            get; set;
        }
    }
}
