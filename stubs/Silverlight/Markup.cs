/*
 * Stand-in for Silverlight's XAML markup attributes.
 */
namespace System.Windows.Markup
{
    /// <summary>
    /// Names the property that a XAML element's child elements or text go into.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name)
        {
            this.Name = name;
        }

        public string Name { get; private set; }
    }
}
