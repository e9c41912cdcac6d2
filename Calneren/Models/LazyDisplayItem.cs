using System;

namespace Calneren.Models
{
    /// <summary>
    /// A named item for display, whose object is built when first asked for.
    /// </summary>
    /// <typeparam name="T">The type of the item.</typeparam>
    public class LazyDisplayItem<T>
    {
        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the display name.
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets the item, built on first use.
        /// </summary>
        public Lazy<T> LazyItem { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name { get; set; }
    }
}
