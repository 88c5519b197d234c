// Stand-in for the code editor library's C# completion: it keeps the code's usings and loads its assemblies.
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace ICSharpCode.CodeCompletion
{
    /// <summary>
    /// Supplies the usings and variables that the code starts with.
    /// </summary>
    public interface ICSharpScriptProvider
    {
        /// <summary>
        /// Gets the using directives.
        /// </summary>
        string GetUsing();

        /// <summary>
        /// Gets the variable declarations.
        /// </summary>
        string GetVars();
    }

    /// <summary>
    /// Completes C# code from the assemblies it loads.
    /// </summary>
    public class CSharpCompletion
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CSharpCompletion" /> class.
        /// </summary>
        /// <param name="scriptProvider">The provider of the code's usings and variables.</param>
        public CSharpCompletion(ICSharpScriptProvider scriptProvider)
        {
        }

        /// <summary>
        /// Gets or sets the namespaces that the code uses.
        /// </summary>
        public List<string> CodeUsings { get; set; } = new List<string>();

        /// <summary>
        /// Gets or sets the assemblies that the code loads, by path or name.
        /// </summary>
        public List<string> CodeAssemblies { get; set; } = new List<string>();

        /// <summary>
        /// Loads an assembly for completion.
        /// </summary>
        /// <param name="assembly">The assembly's path or name.</param>
        /// <exception cref="FileNotFoundException">The assembly isn't there.</exception>
        public void AddAssembly(string assembly)
        {
            if (Path.IsPathRooted(assembly) || assembly.EndsWith(".dll", System.StringComparison.OrdinalIgnoreCase))
            {
                Assembly.LoadFrom(assembly);
            }
            else
            {
                Assembly.Load(assembly);
            }
        }
    }
}
