namespace Fenvato.Smartpoint.Plugin.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "12.0.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("MySnippets.xml")]
        [global::System.Configuration.SettingsManageability(global::System.Configuration.SettingsManageability.Roaming)]
        [global::System.Configuration.SettingsProvider(typeof(Fenvato.Smartpoint.Common.IndividualConfigFileSettingsProvider))]
        public string MySnippetsFileLocation {
            get {
                return ((string)(this["MySnippetsFileLocation"]));
            }
            set {
                this["MySnippetsFileLocation"] = value;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://support.example/downloads/SmartpointSDK/CodeSnippets.xml")]
        public string Endpoint {
            get {
                return ((string)(this["Endpoint"]));
            }
        }
    }
}
