/*
 * Exposes runtime facts for display. Each read of EnvironmentVariables builds a fresh collection
 * of four rows, each holding a name, a description and a value taken from Environment, and
 * HeaderText supplies a caption.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Calneren.Models;
using Calneren.Mvvm.ViewModels;

namespace Calneren.Silverlight.BiggestBox.IndexPart.ViewModels
{
    public class ReportOSViewModel : ViewModelBase
    {
        /// <summary>
        /// Gets the environment variables.
        /// </summary>
        /// <value>The environment variables.</value>
        public ObservableCollection<SystemVariable> EnvironmentVariables
        {
            get
            {
                // A new collection is built on every get, so each binding read sees current values
                // and no instance state is kept between reads.
                var result = new ObservableCollection<SystemVariable>();

                // The rows are listed in the order platform, major, minor, revision.
                result.Add(new SystemVariable { VariableName = "OSVersion.Platform", VariableDescription = "Operating System Platform", VariableValue = Environment.OSVersion.Platform.ToString() });

                // Each version component is an int rendered with ToString, so these values are
                // plain digit strings.
                result.Add(new SystemVariable { VariableName = "Version.Major", VariableDescription = "CLR Major Version", VariableValue = Environment.Version.Major.ToString() });
                result.Add(new SystemVariable { VariableName = "Version.Minor", VariableDescription = "CLR Minor Version", VariableValue = Environment.Version.Minor.ToString() });
                result.Add(new SystemVariable { VariableName = "Version.Revision", VariableDescription = "CLR Revision", VariableValue = Environment.Version.Revision.ToString() });

                return result;
            }
        }

        /// <summary>
        /// Gets the header text.
        /// </summary>
        public string HeaderText
        {
            get
            {
                // The caption names the machine the application runs on.
                return string.Concat
                (
                @"About This Machine: ",
                Environment.MachineName
                );
            }
        }
    }
}
