/*
 * Runs the program as a user does: the site (stubs/Server) on a free port of 127.0.0.1, and the
 * browser with its plug-in (stubs/Silverlight.Host) on the loader's XAP, fed one command at a time
 * on standard input; each command answers with the screen the host prints.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Calneren.Tests
{
    /// <summary>
    /// The site, started as a process; it opens browser sessions on itself.
    /// </summary>
    public sealed class Browser : IDisposable
    {
        public const string ShellParams = "LoaderInfoXapPath=Calneren.Silverlight.BiggestBox.xap,LoaderInfoXapAssemblyName=Calneren.Silverlight.BiggestBox.dll,LoaderInfoXapAssemblyCompositionHost=Calneren.Silverlight.BiggestBox.BiggestBoxCompositionHost";

        public static readonly string Root = FindRoot();
        static readonly string configuration = new DirectoryInfo(AppContext.BaseDirectory).Parent.Name;

        readonly Process _server;

        /// <summary>
        /// Starts the site on a free port and waits until it answers.
        /// </summary>
        public Browser()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            this.Site = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            this._server = Start(false, "Server", "--urls", this.Site, "--ClientBin", Path.Combine(Root, "ClientBin"));
            for (var i = 0; i < 100 && !this.Answers(); i++) System.Threading.Thread.Sleep(100);
        }

        /// <summary>
        /// Gets the site's address.
        /// </summary>
        public string Site { get; private set; }

        /// <summary>
        /// Opens the browser on the loader with the init params and start bookmark.
        /// </summary>
        public Session Open(string initParams, string bookmark = "")
        {
            return new Session(Start(true, "Silverlight.Host", this.Site + "/ClientBin/Calneren.Silverlight.ApplicationLoader.xap", initParams, bookmark));
        }

        /// <summary>
        /// Opens the browser on the shell.
        /// </summary>
        public Session OpenShell(string bookmark = "")
        {
            return this.Open(ShellParams, bookmark);
        }

        /// <summary>
        /// Stops the site.
        /// </summary>
        public void Dispose()
        {
            if (!this._server.HasExited) this._server.Kill(true);
            this._server.WaitForExit();
        }

        bool Answers()
        {
            try
            {
                using (new TcpClient(new Uri(this.Site).Host, new Uri(this.Site).Port)) return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }

        static Process Start(bool redirect, string program, params string[] args)
        {
            var info = new ProcessStartInfo("dotnet") { RedirectStandardInput = redirect, RedirectStandardOutput = redirect };
            info.Environment["Logging__LogLevel__Default"] = "Warning";
            info.ArgumentList.Add(Path.Combine(Root, "stubs", program, "bin", configuration, "net10.0", program + ".dll"));
            foreach (var arg in args) info.ArgumentList.Add(arg);
            return Process.Start(info);
        }

        static string FindRoot()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "Calneren.slnx"))) dir = dir.Parent;
            return dir.FullName;
        }
    }

    /// <summary>
    /// One browser: its first screen, then a screen for each command.
    /// </summary>
    public sealed class Session : IDisposable
    {
        readonly Process _host;

        internal Session(Process host)
        {
            this._host = host;
            this.Screen = this.ReadScreen();
        }

        /// <summary>
        /// Gets the last screen printed.
        /// </summary>
        public string Screen { get; private set; }

        /// <summary>
        /// Sends a command and returns the screen printed after it.
        /// </summary>
        public string Send(string command)
        {
            this._host.StandardInput.WriteLine(command);
            this._host.StandardInput.Flush();
            return this.Screen = this.ReadScreen();
        }

        public void Dispose()
        {
            this._host.StandardInput.Close();
            if (!this._host.WaitForExit(10000)) this._host.Kill(true);
        }

        string ReadScreen()
        {
            var screen = new StringBuilder();
            string line;
            while ((line = this._host.StandardOutput.ReadLine()) != null && line != "----") screen.AppendLine(line);
            return screen.ToString();
        }
    }
}
