namespace DorsaTra.Modules.MotorProgram.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "14.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("html\\application\\labEditor.html")]
        public string LabEditorHelpPageUrl {
            get {
                return ((string)(this["LabEditorHelpPageUrl"]));
            }
            set {
                this["LabEditorHelpPageUrl"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("html\\application\\labelEditor.html")]
        public string LabelEditorHelpPageUrl {
            get {
                return ((string)(this["LabelEditorHelpPageUrl"]));
            }
            set {
                this["LabelEditorHelpPageUrl"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("html\\application\\configuration.html")]
        public string ConfigurationHelpPageUrl {
            get {
                return ((string)(this["ConfigurationHelpPageUrl"]));
            }
            set {
                this["ConfigurationHelpPageUrl"] = value;
            }
        }
    }
}
