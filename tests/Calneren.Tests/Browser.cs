/*
 * Runs the program as a user does: the site (stubs/Server) on a free port of 127.0.0.1, and the
 * browser with its plug-in (stubs/Silverlight.Host) on the loader's XAP, fed commands on standard
 * input. Each screen the host prints is returned.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace Calneren.Tests
{
    /// <summary>
    /// The site and the browser, started as processes.
    /// </summary>
    public sealed class Browser : IDisposable
    {
        public const string ShellParams = "LoaderInfoXapPath=Calneren.Silverlight.BiggestBox.xap,LoaderInfoXapAssemblyName=Calneren.Silverlight.BiggestBox.dll,LoaderInfoXapAssemblyCompositionHost=Calneren.Silverlight.BiggestBox.BiggestBoxCompositionHost";

        static readonly string root = FindRoot();
        static readonly string configuration = new DirectoryInfo(AppContext.BaseDirectory).Parent.Parent.Name;

        readonly Process _server;

        /// <summary>
        /// Starts the site on a free port and waits until it answers.
        /// </summary>
        public Browser()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            this.Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            this._server = Start(false, Path.Combine(root, "stubs/Server/bin", configuration, "net10.0/Server.dll"),
                "--urls", "http://127.0.0.1:" + this.Port, "--ClientBin", Path.Combine(root, "ClientBin"));
            for (var i = 0; i < 100 && !this.Answers(); i++) System.Threading.Thread.Sleep(100);
        }

        public int Port { get; private set; }

        /// <summary>
        /// Gets the loader XAP's address on the site.
        /// </summary>
        public string LoaderXap
        {
            get { return "http://127.0.0.1:" + this.Port + "/ClientBin/Calneren.Silverlight.ApplicationLoader.xap"; }
        }

        /// <summary>
        /// Runs the browser on the loader with the init params and start bookmark, then the
        /// commands, and returns every screen it printed.
        /// </summary>
        public IList<string> Run(string initParams, string bookmark, params string[] commands)
        {
            var host = Start(true, Path.Combine(root, "stubs/Silverlight.Host/bin", configuration, "net10.0/Silverlight.Host.dll"),
                this.LoaderXap, initParams, bookmark ?? string.Empty);
            foreach (var command in commands) host.StandardInput.WriteLine(command);
            host.StandardInput.Close();
            var output = host.StandardOutput.ReadToEndAsync();
            if (!host.WaitForExit(180000)) host.Kill(true);
            return output.Result.Split("----\n").Where(s => s.Trim().Length > 0).ToList();
        }

        /// <summary>
        /// Runs the shell with the commands.
        /// </summary>
        public IList<string> RunShell(string bookmark, params string[] commands)
        {
            return this.Run(ShellParams, bookmark, commands);
        }

        /// <summary>
        /// Stops the site.
        /// </summary>
        public void StopServer()
        {
            if (!this._server.HasExited) this._server.Kill(true);
            this._server.WaitForExit();
        }

        public void Dispose()
        {
            this.StopServer();
        }

        bool Answers()
        {
            try
            {
                using (var client = new TcpClient("127.0.0.1", this.Port)) return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }

        static Process Start(bool redirect, string dll, params string[] args)
        {
            var info = new ProcessStartInfo("dotnet") { RedirectStandardInput = redirect, RedirectStandardOutput = redirect, UseShellExecute = false };
            info.Environment["Logging__LogLevel__Default"] = "Warning";
            info.ArgumentList.Add(dll);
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
}
