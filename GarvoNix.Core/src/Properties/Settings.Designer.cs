namespace GarvoNix.Core.Properties {
    
    
    /// <summary>
    ///   The settings of the RS2-family monitors: how many tests a monitor may hold before a new
    ///   one is refused (RS2MaxTestCount), and the QC counter at which the monitor must be sent in
    ///   for QC (QCCounterLimit). Application-scoped: an application config file may override them.
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "15.9.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10")]
        public int RS2MaxTestCount {
            get {
                return ((int)(this["RS2MaxTestCount"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("50")]
        public int QCCounterLimit {
            get {
                return ((int)(this["QCCounterLimit"]));
            }
        }
    }
}
