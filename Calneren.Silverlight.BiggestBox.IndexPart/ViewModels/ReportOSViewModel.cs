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

                // The three locals are reused for every row, and each row is added right after its
                // assignments, so the list order is platform, major, minor, revision.
                string variableName = string.Empty;
                string variableDescription = string.Empty;
                string variableValue = string.Empty;

                variableName = "OSVersion.Platform";
                variableDescription = "Operating System Platform";
                variableValue = Environment.OSVersion.Platform.ToString();
                result.Add(new SystemVariable { VariableName = variableName, VariableDescription = variableDescription, VariableValue = variableValue });

                // Each version component is an int rendered with ToString, so these values are
                // plain digit strings.
                variableName = "Version.Major";
                variableDescription = "CLR Major Version";
                variableValue = Environment.Version.Major.ToString();
                result.Add(new SystemVariable { VariableName = variableName, VariableDescription = variableDescription, VariableValue = variableValue });

                variableName = "Version.Minor";
                variableDescription = "CLR Minor Version";
                variableValue = Environment.Version.Minor.ToString();
                result.Add(new SystemVariable { VariableName = variableName, VariableDescription = variableDescription, VariableValue = variableValue });

                variableName = "Version.Revision";
                variableDescription = "CLR Revision";
                variableValue = Environment.Version.Revision.ToString();
                result.Add(new SystemVariable { VariableName = variableName, VariableDescription = variableDescription, VariableValue = variableValue });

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
                Environment.MachineName,
                ""
                );
            }
        }
    }
}
