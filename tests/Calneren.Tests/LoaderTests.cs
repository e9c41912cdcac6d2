/*
 * Drives the application loader through a browser fixture and checks what it shows on screen, and
 * also calls LoaderInfo, DeploymentUtility and UserControlOne directly. The browser tests open a
 * session with init parameters, usually Browser.ShellParams with the XAP name swapped, and match
 * fragments of the session.Screen text. The direct tests pin down how keys are matched, how the
 * manifest is read and how progress is formatted, without a browser.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows;
using System.Xml;
using Calneren.Silverlight.ApplicationLoader;
using Calneren.Silverlight.ApplicationLoader.Models;
using Calneren.Silverlight.ApplicationLoader.Views;
using Xunit;

namespace Calneren.Tests
{
    /// <summary>
    /// The loader (001): its jobs as the browser starts it, and the rules they rest on.
    /// </summary>
    public class LoaderTests : IClassFixture<Browser>
    {
        readonly Browser _browser;

        public LoaderTests(Browser browser)
        {
            this._browser = browser;
        }

        [Fact]
        public void A_XAP_that_does_not_download_shows_the_error_on_a_red_bar()
        {
            // The XAP name is swapped for one that does not exist, so the download fails. The bar
            // should stay at 0 with a red background and show the server's NotFound message.
            using (var session = this._browser.Open(Browser.ShellParams.Replace("Calneren.Silverlight.BiggestBox.xap", "Missing.xap")))
            {
                Assert.Contains("ProgressBar#Progress Value=0 Background=#FFFF0000", session.Screen);
                Assert.Contains("TextBlock#ProgressText Text=\"The remote server returned an error: NotFound.\"", session.Screen);
            }
        }

        [Fact]
        public void A_XAP_without_the_named_assembly_is_reported()
        {
            // The loader's own XAP downloads but does not hold the BiggestBox assembly named in
            // the parameters, so the error comes after the download.
            using (var session = this._browser.Open(Browser.ShellParams.Replace("Calneren.Silverlight.BiggestBox.xap", "Calneren.Silverlight.ApplicationLoader.xap")))
            {
                Assert.Contains("Text=\"The Silverlight application in the downloaded XAP could not be found.\"", session.Screen);
            }
        }

        [Fact]
        public void Missing_init_parameters_reach_the_page_as_a_script_error()
        {
            // Only two of the three loader keys are given and the composition host is missing. The
            // resulting exception should reach the page as a thrown JavaScript Error.
            using (var session = this._browser.Open("LoaderInfoXapPath=Calneren.Silverlight.BiggestBox.xap,LoaderInfoXapAssemblyName=Calneren.Silverlight.BiggestBox.dll"))
            {
                Assert.Contains("eval: throw new Error(\"Unhandled Error in Silverlight Application The Silverlight Host does not contain initialization parameters for the Application Loader.", session.Screen);
            }
        }

        [Fact]
        public void LoaderInfo_needs_all_three_keys_matched_exactly()
        {
            var all = new Dictionary<string, string>
            {
                { "LoaderInfoXapPath", "x.xap" }, { "LoaderInfoXapAssemblyName", "x.dll" }, { "LoaderInfoXapAssemblyCompositionHost", "X.Host" }
            };
            var info = new LoaderInfo(all);
            Assert.Equal(new[] { "x.xap", "x.dll", "X.Host" }, new[] { info.XapPath, info.XapAssemblyName, info.XapAssemblyCompositionHost });

            // All three values are still present, but the path now sits under a lowercase key. Key
            // matching is therefore case-sensitive, and a miss throws a plain Exception.
            all["loaderinfoxappath"] = all["LoaderInfoXapPath"];
            all.Remove("LoaderInfoXapPath");
            Assert.Equal("The Silverlight Host does not contain initialization parameters for the Application Loader.", Assert.Throws<Exception>(() => new LoaderInfo(all)).Message);
            Assert.Throws<ArgumentNullException>(() => new LoaderInfo(null));
        }

        [Fact]
        public void The_manifest_lists_every_AssemblyPart_in_order_with_duplicates()
        {
            // The first and third parts both name B.dll and only the first has an x:Name. This
            // shows that names are ignored and repeated parts are kept in document order.
            var manifest = "<Deployment xmlns=\"http://schemas.microsoft.com/client/2007/deployment\" xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\"><Deployment.Parts>" +
                "<AssemblyPart x:Name=\"B\" Source=\"B.dll\" /><AssemblyPart Source=\"A.dll\" /><AssemblyPart Source=\"B.dll\" /></Deployment.Parts></Deployment>";
            var parts = DeploymentUtility.ListDeploymentAssemblyParts(XmlReader.Create(new StringReader(manifest)));
            Assert.Equal(new[] { "B.dll", "A.dll", "B.dll" }, parts.Select(p => p.Source));

            // A Deployment element with no Parts gives an empty list, not an error.
            Assert.Empty(DeploymentUtility.ListDeploymentAssemblyParts(XmlReader.Create(new StringReader("<Deployment />"))));
            Assert.Throws<ArgumentNullException>(() => DeploymentUtility.ListDeploymentAssemblyParts((XmlReader)null));
        }

        [Fact]
        public void The_progress_text_shows_whole_kilobytes()
        {
            new Application();
            System.Windows.Interop.SilverlightHost.Current.InitParams = new Dictionary<string, string>
            {
                { "LoaderInfoXapPath", "x.xap" }, { "LoaderInfoXapAssemblyName", "x.dll" }, { "LoaderInfoXapAssemblyCompositionHost", "X.Host" }
            };
            var view = new UserControlOne();

            // Worked example: 1536 bytes is 1.5 kb and is shown as 1kb, and 4096 bytes is 4kb. The
            // fraction 1536/4096 = 0.375 is 37.5 percent, and the bar holds 37, so the value is
            // not rounded up.
            view.LoadProgressChanged(null, new DownloadProgressChangedEventArgs(1536, 4096, null));
            Assert.Equal("1kb / 4kb", view.ProgressText.Text);
            Assert.Equal(37.0, view.Progress.Value);
        }
    }
}
