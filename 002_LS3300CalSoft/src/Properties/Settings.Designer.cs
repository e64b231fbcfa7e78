namespace LS3300CalSoft.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.1.0.0")]
    public sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1024")]
        public double WindowWidth {
            get {
                return ((double)(this["WindowWidth"]));
            }
            set {
                this["WindowWidth"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("768")]
        public double WindowHeight {
            get {
                return ((double)(this["WindowHeight"]));
            }
            set {
                this["WindowHeight"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100,100,1024,768")]
        public global::System.Windows.Rect WindowRect {
            get {
                return ((global::System.Windows.Rect)(this["WindowRect"]));
            }
            set {
                this["WindowRect"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("18")]
        public double FontSize {
            get {
                return ((double)(this["FontSize"]));
            }
            set {
                this["FontSize"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100")]
        public global::System.Windows.GridLength GridSplitterHeight1 {
            get {
                return ((global::System.Windows.GridLength)(this["GridSplitterHeight1"]));
            }
            set {
                this["GridSplitterHeight1"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("440")]
        public global::System.Windows.GridLength GridSplitterWidth1 {
            get {
                return ((global::System.Windows.GridLength)(this["GridSplitterWidth1"]));
            }
            set {
                this["GridSplitterWidth1"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("140")]
        public global::System.Windows.GridLength GridSplitterHeight2 {
            get {
                return ((global::System.Windows.GridLength)(this["GridSplitterHeight2"]));
            }
            set {
                this["GridSplitterHeight2"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100")]
        public global::System.Windows.GridLength GridSplitterWidth2 {
            get {
                return ((global::System.Windows.GridLength)(this["GridSplitterWidth2"]));
            }
            set {
                this["GridSplitterWidth2"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100")]
        public global::System.Windows.Controls.DataGridLength PatternModelColumnWidth {
            get {
                return ((global::System.Windows.Controls.DataGridLength)(this["PatternModelColumnWidth"]));
            }
            set {
                this["PatternModelColumnWidth"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("600")]
        public global::System.Windows.Controls.DataGridLength PatternContentsColumnWidth {
            get {
                return ((global::System.Windows.Controls.DataGridLength)(this["PatternContentsColumnWidth"]));
            }
            set {
                this["PatternContentsColumnWidth"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("*")]
        public global::System.Windows.Controls.DataGridLength PatternFilenameColumnWidth {
            get {
                return ((global::System.Windows.Controls.DataGridLength)(this["PatternFilenameColumnWidth"]));
            }
            set {
                this["PatternFilenameColumnWidth"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("50")]
        public global::System.Windows.Controls.DataGridLength PointNoColumnWidth {
            get {
                return ((global::System.Windows.Controls.DataGridLength)(this["PointNoColumnWidth"]));
            }
            set {
                this["PointNoColumnWidth"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("600")]
        public global::System.Windows.Controls.DataGridLength PointContentsColumnWidth {
            get {
                return ((global::System.Windows.Controls.DataGridLength)(this["PointContentsColumnWidth"]));
            }
            set {
                this["PointContentsColumnWidth"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("*")]
        public global::System.Windows.Controls.DataGridLength PointResultColumnWidth {
            get {
                return ((global::System.Windows.Controls.DataGridLength)(this["PointResultColumnWidth"]));
            }
            set {
                this["PointResultColumnWidth"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("38400bps")]
        public string TargetRs232Baudrate {
            get {
                return ((string)(this["TargetRs232Baudrate"]));
            }
            set {
                this["TargetRs232Baudrate"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("8Bit,NoParity,1StopBit")]
        public string TargetRs232Format {
            get {
                return ((string)(this["TargetRs232Format"]));
            }
            set {
                this["TargetRs232Format"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("NONE")]
        public string TargetRs232Handshake {
            get {
                return ((string)(this["TargetRs232Handshake"]));
            }
            set {
                this["TargetRs232Handshake"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("CR+LF")]
        public string TargetRs232Terminator {
            get {
                return ((string)(this["TargetRs232Terminator"]));
            }
            set {
                this["TargetRs232Terminator"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public string TargetRs232PortNo {
            get {
                return ((string)(this["TargetRs232PortNo"]));
            }
            set {
                this["TargetRs232PortNo"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Collapsed")]
        public global::System.Windows.Visibility PointColumnJudge {
            get {
                return ((global::System.Windows.Visibility)(this["PointColumnJudge"]));
            }
            set {
                this["PointColumnJudge"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Visible")]
        public global::System.Windows.Visibility PointColumnTolerance {
            get {
                return ((global::System.Windows.Visibility)(this["PointColumnTolerance"]));
            }
            set {
                this["PointColumnTolerance"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool CalibrationErrorStop {
            get {
                return ((bool)(this["CalibrationErrorStop"]));
            }
            set {
                this["CalibrationErrorStop"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("*")]
        public global::System.Windows.Controls.DataGridLength PointColumnJudgeWidth {
            get {
                return ((global::System.Windows.Controls.DataGridLength)(this["PointColumnJudgeWidth"]));
            }
            set {
                this["PointColumnJudgeWidth"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("*")]
        public global::System.Windows.Controls.DataGridLength PointColumnToleranceWidth {
            get {
                return ((global::System.Windows.Controls.DataGridLength)(this["PointColumnToleranceWidth"]));
            }
            set {
                this["PointColumnToleranceWidth"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("*")]
        public global::System.Windows.Controls.DataGridLength PointColumnPercentOfSpecWidth {
            get {
                return ((global::System.Windows.Controls.DataGridLength)(this["PointColumnPercentOfSpecWidth"]));
            }
            set {
                this["PointColumnPercentOfSpecWidth"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Visible")]
        public global::System.Windows.Visibility PointColumnPercentOfSpec {
            get {
                return ((global::System.Windows.Visibility)(this["PointColumnPercentOfSpec"]));
            }
            set {
                this["PointColumnPercentOfSpec"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Collapsed")]
        public global::System.Windows.Visibility PointColumnErrorValue {
            get {
                return ((global::System.Windows.Visibility)(this["PointColumnErrorValue"]));
            }
            set {
                this["PointColumnErrorValue"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("*")]
        public global::System.Windows.Controls.DataGridLength PointColumnErrorValueWidth {
            get {
                return ((global::System.Windows.Controls.DataGridLength)(this["PointColumnErrorValueWidth"]));
            }
            set {
                this["PointColumnErrorValueWidth"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("70")]
        public int CalibrationThreshold {
            get {
                return ((int)(this["CalibrationThreshold"]));
            }
            set {
                this["CalibrationThreshold"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("*")]
        public global::System.Windows.Controls.DataGridLength PointMeaureColumnWidth {
            get {
                return ((global::System.Windows.Controls.DataGridLength)(this["PointMeaureColumnWidth"]));
            }
            set {
                this["PointMeaureColumnWidth"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool CalibrateErrorValueView {
            get {
                return ((bool)(this["CalibrateErrorValueView"]));
            }
            set {
                this["CalibrateErrorValueView"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsUpgrated {
            get {
                return ((bool)(this["IsUpgrated"]));
            }
            set {
                this["IsUpgrated"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int FileNameConfirmationDialogShowMode {
            get {
                return ((int)(this["FileNameConfirmationDialogShowMode"]));
            }
            set {
                this["FileNameConfirmationDialogShowMode"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100")]
        public global::System.Windows.Controls.DataGridLength PointColumnElementWidth {
            get {
                return ((global::System.Windows.Controls.DataGridLength)(this["PointColumnElementWidth"]));
            }
            set {
                this["PointColumnElementWidth"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Visible")]
        public global::System.Windows.Visibility PointColumnElement {
            get {
                return ((global::System.Windows.Visibility)(this["PointColumnElement"]));
            }
            set {
                this["PointColumnElement"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Visible")]
        public global::System.Windows.Visibility PointContentsColumn {
            get {
                return ((global::System.Windows.Visibility)(this["PointContentsColumn"]));
            }
            set {
                this["PointContentsColumn"] = value;
            }
        }
    }
}
