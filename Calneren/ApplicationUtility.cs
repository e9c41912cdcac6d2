using Calneren.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Markup;

namespace Calneren
{
    /// <summary>
    /// Reads the XAML resources packed in an assembly.
    /// </summary>
    public static class ApplicationUtility
    {
        /// <summary>
        /// Gets the resource's XAML text and the object loaded from it.
        /// </summary>
        /// <typeparam name="T">The type of the loaded object.</typeparam>
        /// <param name="resource">The packed resource.</param>
        public static XamlResource<T> GetFromResourceStream<T>(PackedResource resource)
        {
            var info = Application.GetResourceStream(new Uri(resource.Key, UriKind.Relative));
            using (var reader = new StreamReader(info.Stream))
            {
                var xaml = reader.ReadToEnd();
                return new XamlResource<T> { XamlString = xaml, XamlObject = (T)XamlReader.Load(xaml) };
            }
        }

        /// <summary>
        /// Lists the XAML resources packed under packedxaml/ in the assembly.
        /// </summary>
        /// <param name="assembly">The assembly.</param>
        public static IEnumerable<PackedResource> ListPackedResources(Assembly assembly)
        {
            var assemblyName = assembly.GetName().Name;

            return assembly.GetManifestResourceNames()
                .Where(n => n.StartsWith("packedxaml/") && n.EndsWith(".xaml"))
                .OrderBy(n => n)
                .Select(n => new PackedResource
                {
                    Key = string.Format("/{0};Component/{1}", assemblyName, n),
                    DisplayName = Path.GetFileNameWithoutExtension(n)
                })
                .ToList();
        }
    }
}
