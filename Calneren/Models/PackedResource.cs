namespace Calneren.Models
{
    /// <summary>
    /// A XAML resource packed in an assembly.
    /// </summary>
    public class PackedResource
    {
        /// <summary>
        /// Gets or sets the display name.
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets the key: the resource's address, such as "/Assembly;Component/packedxaml/Name.xaml".
        /// </summary>
        public string Key { get; set; }
    }
}
