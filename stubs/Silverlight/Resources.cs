/*
 * Stand-in for Silverlight's resource and assembly loading: StreamResourceInfo, the lookup behind
 * Application.GetResourceStream / LoadComponent (files in a zip package, "/Assembly;component/path"
 * resources), and AssemblyPart, which loads a downloaded part into the running application.
 */
using System.Collections.Concurrent;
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
    /// <summary>A resource's stream.</summary>
    public class StreamResourceInfo
    {
        public StreamResourceInfo(Stream stream, string contentType) => this.Stream = stream;

        public Stream Stream { get; }
    }
}

namespace System.Windows
{
    /// <summary>Finds resources in zip packages and in loaded assemblies.</summary>
    internal static class ResourceLoader
    {
        /// <summary>The XAP the plug-in started, set by the host; plain relative addresses are read from it.</summary>
        internal static StreamResourceInfo ApplicationPackage;

        /// <summary>Reads the named file out of a zip package; null when none.</summary>
        internal static StreamResourceInfo Open(StreamResourceInfo zip, Uri uri)
        {
            var name = uri.OriginalString.Replace('\\', '/').TrimStart('/');
            zip.Stream.Position = 0;
            using var archive = new ZipArchive(zip.Stream, ZipArchiveMode.Read, true);
            var entry = Find(archive.Entries, e => e.FullName, name);
            if (entry == null) return null;
            var copy = new MemoryStream();
            using (var content = entry.Open())
            {
                content.CopyTo(copy);
            }
            copy.Position = 0;
            return new StreamResourceInfo(copy, null);
        }

        /// <summary>Reads "/Assembly;component/path" from that assembly's resources, else the file from the application's package; null when none.</summary>
        internal static StreamResourceInfo Open(Uri uri)
        {
            var text = uri.OriginalString.Replace('\\', '/');
            var at = text.IndexOf(";component/", StringComparison.OrdinalIgnoreCase);
            if (at < 0) return ApplicationPackage == null ? null : Open(ApplicationPackage, uri);
            var assemblyName = text.Substring(0, at).TrimStart('/');
            var path = text.Substring(at + ";component/".Length);
            var assembly = Loaded(assemblyName);
            var resource = assembly == null ? null : Find(assembly.GetManifestResourceNames(), n => n, path);
            return resource == null ? null : new StreamResourceInfo(assembly.GetManifestResourceStream(resource), null);
        }

        /// <summary>Finds the loaded assembly of a name, or the item named so, ignoring case.</summary>
        internal static Assembly Loaded(string name) => Find(AppDomain.CurrentDomain.GetAssemblies(), a => a.GetName().Name, name);

        private static T Find<T>(IEnumerable<T> items, Func<T, string> name, string wanted) => items.FirstOrDefault(i => string.Equals(name(i), wanted, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>An assembly (Source: its file) of a downloaded package, loaded into the running application.</summary>
    public class AssemblyPart : DependencyObject
    {
        private static readonly ConcurrentDictionary<string, Assembly> parts = new ConcurrentDictionary<string, Assembly>(StringComparer.OrdinalIgnoreCase);

        static AssemblyPart() => AssemblyLoadContext.Default.Resolving += (context, name) => parts.TryGetValue(name.Name, out var part) ? part : null;

        public string Source { get; set; }

        /// <summary>Loads the assembly in the stream; one of the same name already loaded is returned instead.</summary>
        public Assembly Load(Stream assemblyStream)
        {
            var image = new MemoryStream();
            assemblyStream.CopyTo(image);
            image.Position = 0;
            using var pe = new PEReader(image, PEStreamOptions.LeaveOpen);
            var metadata = pe.GetMetadataReader();
            var name = metadata.GetString(metadata.GetAssemblyDefinition().Name);
            image.Position = 0;
            return parts[name] = ResourceLoader.Loaded(name) ?? AssemblyLoadContext.Default.LoadFromStream(image);
        }
    }
}
