// Stand-in for the host SDK's C# interpreter: it hands the code to Roslyn's scripting.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Markup;
using System.Xml.Linq;
using Microsoft.CodeAnalysis.CSharp.Scripting;
using Microsoft.CodeAnalysis.Scripting;

namespace Fenvato.Smartpoint.Helpers.Compiler
{
    /// <summary>
    /// Interprets C# code against the host.
    /// </summary>
    public static class SmartpointCompiler
    {
        /// <summary>
        /// The state left by the code interpreted since the last reset.
        /// </summary>
        private static ScriptState<object> state;

        /// <summary>
        /// Gets the paths of the assemblies that the code is compiled against.
        /// </summary>
        public static IEnumerable<string> AssemblyReferences
        {
            get
            {
                return new[] { typeof(object), typeof(Uri), typeof(Enumerable), typeof(XDocument), typeof(IQueryAmbient), typeof(DependencyObject), typeof(UIElement), typeof(Window), typeof(SmartpointCompiler) }
                    .Select(type => type.Assembly.Location);
            }
        }

        /// <summary>
        /// Gets the context of the code to interpret.
        /// </summary>
        public static ExecutionContext Context { get; } = new ExecutionContext();

        /// <summary>
        /// Forgets the code interpreted so far.
        /// </summary>
        public static void Reset()
        {
            state = null;
        }

        /// <summary>
        /// Interprets the code after the code interpreted since the last reset.
        /// </summary>
        /// <param name="code">The C# code.</param>
        /// <returns>The value of the code's last expression, or null.</returns>
        public static object Interpret(string code)
        {
            ScriptOptions options = ScriptOptions.Default
                .WithImports(Context.UsingStatements.Select(statement => statement.Trim().TrimEnd(';')))
                .WithReferences(AssemblyReferences.Concat(ExecutionContext.Assemblies));

            state = (state == null ? CSharpScript.RunAsync(code, options) : state.ContinueWithAsync(code, options))
                .GetAwaiter().GetResult();
            return state.ReturnValue;
        }
    }

    /// <summary>
    /// The context of the code to interpret.
    /// </summary>
    public class ExecutionContext
    {
        /// <summary>
        /// Gets or sets the assemblies that the code loads, by path or name.
        /// </summary>
        public static List<string> Assemblies { get; set; } = new List<string>();

        /// <summary>
        /// Gets or sets a value indicating whether the code spans several lines.
        /// </summary>
        public bool MultiLine { get; set; }

        /// <summary>
        /// Gets or sets the namespaces that the code uses, each as "Namespace;".
        /// </summary>
        public List<string> UsingStatements { get; set; } = new List<string>();
    }
}
