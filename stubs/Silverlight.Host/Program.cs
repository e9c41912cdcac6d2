/*
 * Stand-in for the browser and its Silverlight plug-in: starts the XAP at an address with the
 * object tag's initParams and a start bookmark, runs the UI thread, and prints the screen whenever
 * it is idle. Standard input stands in for the user's mouse and keyboard, one command a line.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Interop;
using System.Windows.Resources;
using System.Xml.Linq;

namespace Silverlight.Host
{
    /// <summary>The console program: arguments are the XAP's absolute address, the initParams ("k=v,k=v") and an optional bookmark ("#/x" or "/x").</summary>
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
                SilverlightHost.Current.Source = new Uri(args[0], UriKind.Absolute);
                SilverlightHost.Current.InitParams = ParseInitParams(args.Length > 1 ? args[1] : "");
                if (args.Length > 2 && args[2].Length > 0) HtmlPage.Window.CurrentBookmark = args[2].TrimStart('#');
                var xap = new HttpClient().GetByteArrayAsync(SilverlightHost.Current.Source).GetAwaiter().GetResult();
                entry = LoadPackage(ResourceLoader.ApplicationPackage = new StreamResourceInfo(new MemoryStream(xap), null));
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
            while ((line = Console.ReadLine()?.Trim()) != null)
            {
                if (line.Length == 0) continue;
                var action = Command(line);
                if (action != null)
                {
                    dispatcher.BeginInvoke(action);
                    dispatcher.RunUntilIdle(Limit);
                }
                else if (line.StartsWith("wait ") && double.TryParse(line.Substring(5), NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds))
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

        /// <summary>Splits "k=v,k=v" on the commas, then each pair on its first "=".</summary>
        private static Dictionary<string, string> ParseInitParams(string text)
        {
            var result = new Dictionary<string, string>();
            foreach (var pair in text.Split(',', StringSplitOptions.RemoveEmptyEntries).Where(p => p.IndexOf('=') > 0))
            {
                result[pair.Substring(0, pair.IndexOf('=')).Trim()] = pair.Substring(pair.IndexOf('=') + 1).Trim();
            }
            return result;
        }

        /// <summary>Loads every AssemblyPart the package's AppManifest.xaml lists and returns the entry type.</summary>
        private static Type LoadPackage(StreamResourceInfo package)
        {
            var deployment = XDocument.Load(ResourceLoader.Open(package, new Uri("AppManifest.xaml", UriKind.Relative)).Stream).Root;
            var parts = deployment.Descendants(XName.Get("AssemblyPart", "http://schemas.microsoft.com/client/2007/deployment")).Select(e => (string)e.Attribute("Source"));
            var assemblies = parts.Select(p => new AssemblyPart { Source = p }.Load(ResourceLoader.Open(package, new Uri(p, UriKind.Relative)).Stream)).ToList();
            return assemblies.Last(a => a.GetName().Name == (string)deployment.Attribute("EntryPointAssembly")).GetType((string)deployment.Attribute("EntryPointType"), true);
        }

        /// <summary>Turns a command line into the user's action, or null when it is none.</summary>
        private static Action Command(string line)
        {
            if (line.StartsWith("#")) return () => HtmlPage.Window.Navigate(new Uri(line, UriKind.Relative));
            var words = line.Split(' ', 2);
            var rest = words.Length > 1 ? words[1].Trim() : "";
            var name = rest.Split(' ', 2)[0];
            var text = rest.Length > name.Length ? rest.Substring(name.Length + 1) : "";
            return words[0] switch
            {
                "click" when rest.Length > 0 => () => Plugin.Click(rest),
                "type" when name.Length > 0 => () => Plugin.Type(name, text),
                "select" when int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var index) => () => Plugin.Select(name, index),
                "close" when rest.Length == 0 => Plugin.CloseTop,
                _ => null,
            };
        }

        private static void PrintScreen()
        {
            Console.WriteLine(Plugin.Screen().TrimEnd('\r', '\n'));
            Console.WriteLine("----");
        }
    }
}
