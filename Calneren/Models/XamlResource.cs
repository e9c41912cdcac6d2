namespace Calneren.Models
{
    /// <summary>
    /// The text of a XAML resource and the object loaded from it.
    /// </summary>
    /// <typeparam name="T">The type of the loaded object.</typeparam>
    public class XamlResource<T>
    {
        /// <summary>
        /// Gets or sets the loaded object.
        /// </summary>
        public T XamlObject { get; set; }

        /// <summary>
        /// Gets or sets the XAML text.
        /// </summary>
        public string XamlString { get; set; }
    }
}
