/*
 * Gives the code-completion engine the namespace imports and variable declarations to assume for
 * scripts: GetUsing returns one string of using directives, and GetVars returns none.
 */
using ICSharpCode.CodeCompletion; 

namespace Fenvato.Smartpoint.Plugin.Common
{
    internal class ScriptProvider : ICSharpScriptProvider
    {
        public string GetUsing()
        {
            // The directives are joined with no separators, giving one line such as "using
            // System;using System.Collections.Generic;...". Each one ends with its own semicolon,
            // so they still parse as separate directives, and any namespace added here must end
            // with one too.
            return "using System;"
+ "using System.Collections.Generic;"
+ "using System.Text;"
+ "using System.Linq;"
+ "using System.Xml;"
+ "using System.Xml.Linq;"
+ "using System.Collections.ObjectModel;"
+ "using System.Diagnostics;"
+ "using System.Windows;"
+ "using System.Windows.Controls;"
+ "using System.Windows.Shapes;"
+ "using System.Windows.Documents;"
+ "using System.Windows.Media;"
+ "using Fenvato.CrypticConverter;"
+ "using Fenvato.Smartpoint;"
+ "using Fenvato.Smartpoint.Common;"
+ "using Fenvato.Smartpoint.CommonLibrary.Interfaces;"
+ "using Fenvato.Smartpoint.CommonLibrary.ExtensionMethods;"
+ "using Fenvato.Smartpoint.CommonLibrary.Controls;"
+ "using Fenvato.Smartpoint.CommonLibrary.Converters;"
+ "using Fenvato.Smartpoint.CommonLibrary.Helpers;"
+ "using Fenvato.Smartpoint.Controls;"
+ "using Fenvato.Smartpoint.Controls.Pnr;"
+ "using Fenvato.Smartpoint.Helpers.Core;"
+ "using Fenvato.Smartpoint.Helpers.PNR;"
+ "using Fenvato.Smartpoint.Helpers.SmartAlerts;"
+ "using Fenvato.Smartpoint.Helpers.AreaSwitcher;"
+ "using Fenvato.Smartpoint.Helpers.UI;"

+ "using Fenvato.TravelData;"
+ "using Fenvato.TravelData.Factory;"
+ "using Fenvato.Smartpoint.Helpers.Compiler;"
+ "using Fenvato.TravelData.Search;"
+ "using Fenvato.MvvmHelper;"
+ "using System.Windows.Input;"
+ "using System.Threading;";
        }

        public string GetVars()
        {
            // No variable declarations are supplied, and the method returns null rather than an
            // empty string.
            return null;
        }
    }
}
