/*
 * Stand-in for Silverlight's resource and assembly loading: StreamResourceInfo, the lookup behind
 * Application.GetResourceStream / LoadComponent (files in a zip package, "/Assembly;component/path"
 * resources), and AssemblyPart, which loads a downloaded part into the running application.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;
using System.Runtime.Loader;
using System.Windows.Resources;

namespace System.Windows.Resources
{
    /// <summary>
    /// A resource's stream and content type.
    /// </summary>
    public class StreamResourceInfo
    {
        public StreamResourceInfo(Stream stream, string contentType)
        {
            this.Stream = stream;
            this.ContentType = contentType;
        }

        public string ContentType { get; private set; }

        public Stream Stream { get; private set; }
    }
}

namespace System.Windows
{
    /// <summary>
    /// Finds resources in zip packages and in loaded assemblies.
    /// </summary>
    internal static class ResourceLoader
    {
        /// <summary>
        /// The XAP the plug-in started, set by the host; plain relative addresses are read from it.
        /// </summary>
        internal static StreamResourceInfo ApplicationPackage;

        /// <summary>
        /// Reads the file the address names out of the zip package, or returns null.
        /// </summary>
        internal static StreamResourceInfo Open(StreamResourceInfo zip, Uri uri)
        {
            var name = uri.OriginalString.Replace('\\', '/').TrimStart('/');
            var stream = zip.Stream;
            if (stream.CanSeek) stream.Position = 0;
            using (var archive = new ZipArchive(stream, ZipArchiveMode.Read, true))
            {
                var entry = archive.Entries.FirstOrDefault(e => string.Equals(e.FullName.Replace('\\', '/'), name, StringComparison.OrdinalIgnoreCase));
                if (entry == null) return null;
                var copy = new MemoryStream();
                using (var content = entry.Open())
                {
                    content.CopyTo(copy);
                }
                copy.Position = 0;
                return new StreamResourceInfo(copy, null);
            }
        }

        /// <summary>
        /// Reads "/Assembly;component/path" from that loaded assembly's embedded resources, or a
        /// relative address from the application's package; null when there is none.
        /// </summary>
        internal static StreamResourceInfo Open(Uri uri)
        {
            var text = uri.OriginalString.Replace('\\', '/');
            var at = text.IndexOf(";component/", StringComparison.OrdinalIgnoreCase);
            if (at < 0) return ApplicationPackage == null ? null : Open(ApplicationPackage, uri);
            var assemblyName = text.Substring(0, at).TrimStart('/').Split(';')[0];
            var path = text.Substring(at + ";component/".Length);
            var assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => !a.IsDynamic && string.Equals(a.GetName().Name, assemblyName, StringComparison.OrdinalIgnoreCase));
            if (assembly == null) return null;
            var resource = assembly.GetManifestResourceNames().FirstOrDefault(n => string.Equals(n.Replace('\\', '/'), path, StringComparison.OrdinalIgnoreCase));
            return resource == null ? null : new StreamResourceInfo(assembly.GetManifestResourceStream(resource), null);
        }
    }

    /// <summary>
    /// An assembly of a downloaded package, loaded into the running application.
    /// </summary>
    public class AssemblyPart : DependencyObject
    {
        private static readonly Dictionary<string, Assembly> parts = new Dictionary<string, Assembly>(StringComparer.OrdinalIgnoreCase);
        private static bool resolving;

        /// <summary>
        /// Gets or sets the part's file name in its package.
        /// </summary>
        public string Source { get; set; }

        /// <summary>
        /// Loads the assembly in the stream; one of the same name already loaded is returned instead.
        /// </summary>
        public Assembly Load(Stream assemblyStream)
        {
            var image = new MemoryStream();
            assemblyStream.CopyTo(image);
            string name;
            image.Position = 0;
            using (var pe = new PEReader(image, PEStreamOptions.LeaveOpen))
            {
                var metadata = pe.GetMetadataReader();
                name = metadata.GetString(metadata.GetAssemblyDefinition().Name);
            }
            lock (parts)
            {
                if (!resolving) AssemblyLoadContext.Default.Resolving += Resolve;
                resolving = true;
                var loaded = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => string.Equals(a.GetName().Name, name, StringComparison.OrdinalIgnoreCase));
                if (loaded == null)
                {
                    image.Position = 0;
                    loaded = AssemblyLoadContext.Default.LoadFromStream(image);
                }
                parts[name] = loaded;
                return loaded;
            }
        }

        private static Assembly Resolve(AssemblyLoadContext context, AssemblyName name)
        {
            lock (parts)
            {
                Assembly part;
                return parts.TryGetValue(name.Name, out part) ? part : null;
            }
        }
    }
}
