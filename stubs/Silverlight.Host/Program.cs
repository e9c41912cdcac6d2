/*
 * Stand-in for the browser and its Silverlight plug-in: starts the XAP at an address with the
 * object tag's initParams and a start bookmark, runs the UI thread, and prints the screen whenever
 * it is idle. Standard input stands in for the user's mouse and keyboard, one command a line.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Interop;
using System.Windows.Resources;
using System.Xml.Linq;

namespace Silverlight.Host
{
    /// <summary>
    /// The console program: arguments are the XAP's absolute address, the initParams ("k=v,k=v")
    /// and an optional bookmark ("#/x" or "/x").
    /// </summary>
    internal static class Program
    {
        private static readonly TimeSpan Limit = TimeSpan.FromSeconds(30);

        private static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: Silverlight.Host <xap url> [k=v,k=v] [#/bookmark]");
                return 1;
            }
            Type entry;
            try
            {
                var source = new Uri(args[0], UriKind.Absolute);
                SilverlightHost.Current.Source = source;
                SilverlightHost.Current.InitParams = ParseInitParams(args.Length > 1 ? args[1] : string.Empty);
                if (args.Length > 2 && args[2].Length > 0) HtmlPage.Window.CurrentBookmark = args[2].TrimStart('#');
                byte[] xap;
                using (var http = new HttpClient())
                {
                    xap = http.GetByteArrayAsync(source).GetAwaiter().GetResult();
                }
                ResourceLoader.ApplicationPackage = new StreamResourceInfo(new MemoryStream(xap), null);
                entry = LoadPackage(ResourceLoader.ApplicationPackage);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("The application could not be started from " + args[0] + ": " + e.Message);
                return 1;
            }
            var dispatcher = Deployment.Current.Dispatcher;
            dispatcher.BeginInvoke(() => ((Application)Activator.CreateInstance(entry)).RaiseStartup());
            dispatcher.RunUntilIdle(Limit);
            PrintScreen();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0) continue;
                double seconds;
                var action = Command(line);
                if (action != null)
                {
                    dispatcher.BeginInvoke(action);
                    dispatcher.RunUntilIdle(Limit);
                }
                else if (line.StartsWith("wait ") && double.TryParse(line.Substring(5), NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                {
                    dispatcher.Run(TimeSpan.FromSeconds(seconds));
                }
                else
                {
                    Console.WriteLine("unknown command: " + line);
                }
                PrintScreen();
            }
            return 0;
        }

        /// <summary>
        /// Splits "k=v,k=v" on the commas, then each pair on its first "=".
        /// </summary>
        private static Dictionary<string, string> ParseInitParams(string text)
        {
            var result = new Dictionary<string, string>();
            foreach (var pair in text.Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                var at = pair.IndexOf('=');
                if (at > 0) result[pair.Substring(0, at).Trim()] = pair.Substring(at + 1).Trim();
            }
            return result;
        }

        /// <summary>
        /// Loads every AssemblyPart the package's AppManifest.xaml lists and returns its entry type.
        /// </summary>
        private static Type LoadPackage(StreamResourceInfo package)
        {
            XNamespace ns = "http://schemas.microsoft.com/client/2007/deployment";
            var manifest = ResourceLoader.Open(package, new Uri("AppManifest.xaml", UriKind.Relative));
            if (manifest == null) throw new InvalidDataException("The XAP has no AppManifest.xaml.");
            var deployment = XDocument.Load(manifest.Stream).Root;
            var entryName = (string)deployment.Attribute("EntryPointAssembly");
            Assembly entry = null;
            foreach (var element in deployment.Descendants(ns + "AssemblyPart"))
            {
                var part = new AssemblyPart { Source = (string)element.Attribute("Source") };
                var file = ResourceLoader.Open(package, new Uri(part.Source, UriKind.Relative));
                if (file == null) throw new InvalidDataException("The XAP has no " + part.Source + ".");
                var assembly = part.Load(file.Stream);
                if (assembly.GetName().Name == entryName) entry = assembly;
            }
            if (entry == null) throw new InvalidDataException("The entry point assembly " + entryName + " is not among the parts.");
            return entry.GetType((string)deployment.Attribute("EntryPointType"), true);
        }

        /// <summary>
        /// Turns a command line into the user's action, or null when it is none.
        /// </summary>
        private static Action Command(string line)
        {
            if (line.StartsWith("#")) return () => HtmlPage.Window.Navigate(new Uri(line, UriKind.Relative));
            var space = line.IndexOf(' ');
            var verb = space < 0 ? line : line.Substring(0, space);
            var rest = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
            space = rest.IndexOf(' ');
            var name = space < 0 ? rest : rest.Substring(0, space);
            var text = space < 0 ? string.Empty : rest.Substring(space + 1);
            int index;
            switch (verb)
            {
                case "click":
                    return rest.Length == 0 ? null : () => Plugin.Click(rest);
                case "type":
                    return name.Length == 0 ? null : () => Plugin.Type(name, text);
                case "select":
                    return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out index) ? () => Plugin.Select(name, index) : null;
                case "close":
                    return rest.Length == 0 ? Plugin.CloseTop : null;
                default:
                    return null;
            }
        }

        private static void PrintScreen()
        {
            Console.WriteLine(Plugin.Screen().TrimEnd('\r', '\n'));
            Console.WriteLine("----");
        }
    }
}
