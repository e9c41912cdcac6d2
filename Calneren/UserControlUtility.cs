using Calneren.Models;
using System;
using System.Windows.Controls;

namespace Calneren
{
    /// <summary>
    /// Builds display items of user controls.
    /// </summary>
    public static class UserControlUtility
    {
        /// <summary>
        /// Gets a display item whose control is built when first asked for.
        /// </summary>
        /// <param name="getControl">Builds the control.</param>
        /// <param name="name">The name.</param>
        /// <param name="description">The description.</param>
        public static LazyDisplayItem<UserControl> GetLazyDisplayItem(Func<UserControl> getControl, string name, string description)
        {
            return new LazyDisplayItem<UserControl>
            {
                Name = name,
                DisplayName = name,
                Description = description,
                LazyItem = new Lazy<UserControl>(getControl)
            };
        }
    }
}
