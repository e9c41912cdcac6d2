using System;
using System.Collections.Generic;

namespace Calneren.Silverlight.ApplicationLoader.Models
{
    /// <summary>
    /// A model encapsulating the Silverlight Host InitParams in a strongly typed fashion.
    /// </summary>
    public class LoaderInfo
    {
        /// <summary>
        /// InitParams keys are matched exactly, so a key that differs only in case counts as
        /// missing.
        /// </summary>
        public LoaderInfo (IDictionary<string, string> initializationParameters)
        {
            if (initializationParameters == null) throw new ArgumentNullException("initializationParameters", "The Silverlight Host does not contain initialization parameters.");

            // All three keys must be present before any is read, so a half-configured host fails
            // here with a single message rather than a KeyNotFoundException later.
            if (!initializationParameters.ContainsKey("LoaderInfoXapPath") ||
                !initializationParameters.ContainsKey("LoaderInfoXapAssemblyName") ||
                !initializationParameters.ContainsKey("LoaderInfoXapAssemblyCompositionHost"))
                throw new Exception("The Silverlight Host does not contain initialization parameters for the Application Loader.");

            this.XapAssemblyName = initializationParameters["LoaderInfoXapAssemblyName"];
            this.XapAssemblyCompositionHost = initializationParameters["LoaderInfoXapAssemblyCompositionHost"];
            this.XapPath = initializationParameters["LoaderInfoXapPath"];
        }

        /// <summary>
        /// Gets or sets the downloadable XAP path parameter.
        /// </summary>
        public string XapPath { get; set; }
        /// <summary>
        /// Gets or sets the downloaded XAP Silverlight application assembly name parameter.
        /// </summary>
        public string XapAssemblyName { get; set; }
        /// <summary>
        /// Gets or sets the downloaded XAP Silverlight application assembly type parameter for 
        /// composition.
        /// </summary>
        public string XapAssemblyCompositionHost { get; set; }
    }
}
