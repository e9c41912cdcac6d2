using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Resources;
using System.Xml;
using Calneren.Silverlight.ApplicationLoader.Models;

namespace Calneren.Silverlight.ApplicationLoader
{
    /// <summary>
    /// Provides the ability to read and parse a Silverlight application's AppManifest.xaml 
    /// resource in the downloaded XAP.
    /// </summary>
    internal static class DeploymentUtility
    {
        /// <summary>
        /// This extension method takes the results of the asynchronous execution of the 
        /// WebClient OpenReadAsync operation, extracts the AppManifest.xaml resource 
        /// from the downloaded XAP, and returns an XmlReader object based on the contents 
        /// of the resource.
        /// </summary>
        /// <param name="e">The OpenReadCompletedEventArgs object resulting from the 
        /// OpenReadAsync operation; if the operation failed then the e.Error property will 
        /// be non-null; if the operation was successful then the e.Result property will 
        /// contain a readable stream</param>
        /// <returns>A well-formed XmlReader object containing the deployment resource</returns>
        internal static XmlReader GetExternalDeploymentReader (OpenReadCompletedEventArgs e)
        {
            // The downloaded XAP stream is wrapped with no content type so the manifest can be
            // read out of it as a package.
            StreamResourceInfo xapStreamInfo =
                new StreamResourceInfo(e.Result, null);

            // If the package has no AppManifest.xaml, GetResourceStream returns null and the next
            // line throws a NullReferenceException.
            StreamResourceInfo manifestStreamInfo = Application.GetResourceStream(xapStreamInfo, new Uri("AppManifest.xaml", UriKind.Relative));

            // The caller owns the returned reader; closing it closes the stream under it.
            return XmlReader.Create(new StreamReader(manifestStreamInfo.Stream), new XmlReaderSettings { CloseInput = true });
        }

        // END: GetExternalDeploymentReader

        /// <summary>
        /// Extracts the deployment's Source attribute value for the AssemblyPart element.
        /// </summary>
        /// <param name="deployment">The XmlReader object containing the deployment resource</param>
        /// <returns>The value of the xap:AssemblyPart element Source attribute</returns>
        internal static string GetManifestSource (XmlReader deployment)
        {
            // The reader must already sit on an AssemblyPart start element. If there is no Source
            // attribute, MoveToAttribute leaves the reader where it is, and Value then returns
            // that node's value rather than a source name.
            deployment.MoveToAttribute ("Source");
            deployment.ReadAttributeValue ();

            return deployment.Value;
        } // END: GetManifestSource

        /// <summary>
        /// This method parses the deployment resource contained in the XmlReader object and 
        /// returns a collection of DeploymentAssemblyPart objects representing the AssemblyPart 
        /// elements in the AppManifest.xaml resource.
        /// </summary>
        /// <param name="e">The OpenReadCompletedEventArgs object resulting from the 
        /// OpenReadAsync operation; if the operation failed then the e.Error property will 
        /// be non-null; if the operation was successful then the e.Result property will 
        /// contain a readable stream</param>
        /// <returns>An IEnumerable containing zero or more DeploymentAssemblyPart objects</returns>
        internal static IEnumerable<DeploymentAssemblyPart> ListDeploymentAssemblyParts (OpenReadCompletedEventArgs e)
        {
            // e.Result is read here, which throws if the download failed, so callers must check
            // e.Error first.
            using (XmlReader deployment = GetExternalDeploymentReader (e)) {
                return DeploymentUtility.ListDeploymentAssemblyParts (deployment);
            }
        }// END: ListDeploymentAssemblyParts

        /// <summary>
        /// This method parses the deployment resource contained in the XmlReader object and 
        /// returns a collection of DeploymentAssemblyPart objects representing the AssemblyPart 
        /// elements in the AppManifest.xaml resource.
        /// </summary>
        /// <param name="deployment">The XmlReader object containing the deployment resource</param>
        /// <returns>An IEnumerable containing zero or more DeploymentAssemblyPart objects</returns>
        internal static IEnumerable<DeploymentAssemblyPart> ListDeploymentAssemblyParts (XmlReader deployment)
        {
            // An empty manifest, or one with no AssemblyPart elements, returns an empty list
            // rather than throwing.
            if (deployment == null) throw new ArgumentNullException("deployment", "The Deployment Reader is null.");

            List<DeploymentAssemblyPart> assemblyPartList = new List<DeploymentAssemblyPart>();

            // Parts are returned in manifest order and duplicates are kept, so the same Source can
            // appear more than once.
            while (deployment.Read ()) {
                if (!deployment.IsStartElement ("AssemblyPart"))
                    continue;

                string source = GetManifestSource (deployment);

                assemblyPartList.Add (new DeploymentAssemblyPart () { Source = source});
            } // END: while

            return assemblyPartList;
        } // END: ListDeploymentAssemblyParts
    } // END: class
} // END: namespace
