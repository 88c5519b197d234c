// Stand-in for PowerShell's engine types: no engine is present, so every script fails.
using System.Collections.Generic;

namespace System.Management.Automation
{
    /// <summary>
    /// Wraps an object of the output.
    /// </summary>
    public class PSObject
    {
        /// <summary>
        /// Gets or sets the wrapped object.
        /// </summary>
        public object BaseObject { get; set; }
    }

    /// <summary>
    /// Sets the variables of a runspace.
    /// </summary>
    public class SessionStateProxy
    {
        private readonly Dictionary<string, object> variables = new Dictionary<string, object>();

        /// <summary>
        /// Sets a variable for the scripts.
        /// </summary>
        public void SetVariable(string name, object value)
        {
            this.variables[name] = value;
        }
    }
}

namespace System.Management.Automation.Host
{
    /// <summary>
    /// The program that hosts the engine.
    /// </summary>
    public abstract class PSHost
    {
    }
}
