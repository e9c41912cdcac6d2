namespace Calneren.Silverlight.ApplicationLoader.Models
{
    /// <summary>
    /// A model encapsulating an AssemblyPart element in the AppManifest.xaml resource.
    /// </summary>
    internal class DeploymentAssemblyPart
    {
        /// <summary>
        /// Gets or sets the Source value of the AssemblyPart element.
        /// </summary>
        internal string Source { get; set; }
    } // END: class
} // END: namespace
