namespace FB2Duplicates {
    
    
    internal sealed class FormSettings : global::System.Configuration.ApplicationSettingsBase {
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0, 0")]
        public global::System.Drawing.Point FormLocation {
            get {
                return ((global::System.Drawing.Point)(this["FormLocation"]));
            }
            set {
                this["FormLocation"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("600, 400")]
        public global::System.Drawing.Size FormSize {
            get {
                return ((global::System.Drawing.Size)(this["FormSize"]));
            }
            set {
                this["FormSize"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("false")]
        public bool frmWindowMaximized {
            get {
                return ((bool)(this["frmWindowMaximized"]));
            }
            set {
                this["frmWindowMaximized"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("300")]
        public int LeftWinWidth {
            get {
                return ((int)(this["LeftWinWidth"]));
            }
            set {
                this["LeftWinWidth"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("240")]
        public int HorSplitterDistance {
            get {
                return ((int)(this["HorSplitterDistance"]));
            }
            set {
                this["HorSplitterDistance"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("125")]
        public int PanelMainRHeght
        {
            get
            {
                return ((int)(this["PanelMainRHeght"]));
            }
            set
            {
                this["PanelMainRHeght"] = value;
            }
        }
    }
}
