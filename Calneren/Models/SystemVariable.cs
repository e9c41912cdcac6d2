namespace Calneren.Models
{
    /// <summary>
    /// A variable of the running system, for display.
    /// </summary>
    public class SystemVariable
    {
        /// <summary>
        /// Gets or sets the variable description.
        /// </summary>
        public string VariableDescription { get; set; }

        /// <summary>
        /// Gets or sets the variable name.
        /// </summary>
        public string VariableName { get; set; }

        /// <summary>
        /// Gets or sets the variable value.
        /// </summary>
        public string VariableValue { get; set; }
    }
}
