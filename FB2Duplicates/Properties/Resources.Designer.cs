namespace FB2Duplicates.Properties {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("FB2Duplicates.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string CaptionModeMain {
            get {
                return ResourceManager.GetString("CaptionModeMain", resourceCulture);
            }
        }
        
        internal static string CaptionModeScan {
            get {
                return ResourceManager.GetString("CaptionModeScan", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap GO {
            get {
                object obj = ResourceManager.GetObject("GO", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string stAlreadyRun {
            get {
                return ResourceManager.GetString("stAlreadyRun", resourceCulture);
            }
        }
        
        internal static string stAuthor {
            get {
                return ResourceManager.GetString("stAuthor", resourceCulture);
            }
        }
        
        internal static string stBodyMD5 {
            get {
                return ResourceManager.GetString("stBodyMD5", resourceCulture);
            }
        }
        
        internal static string stBookDescDiffer {
            get {
                return ResourceManager.GetString("stBookDescDiffer", resourceCulture);
            }
        }
        
        internal static string stBookDiffer {
            get {
                return ResourceManager.GetString("stBookDiffer", resourceCulture);
            }
        }
        
        internal static string stBookEqual {
            get {
                return ResourceManager.GetString("stBookEqual", resourceCulture);
            }
        }
        
        internal static string stBookError {
            get {
                return ResourceManager.GetString("stBookError", resourceCulture);
            }
        }
        
        internal static string stBookNew {
            get {
                return ResourceManager.GetString("stBookNew", resourceCulture);
            }
        }
        
        internal static string stBookNewVer {
            get {
                return ResourceManager.GetString("stBookNewVer", resourceCulture);
            }
        }
        
        internal static string stBookNewVerWarn {
            get {
                return ResourceManager.GetString("stBookNewVerWarn", resourceCulture);
            }
        }
        
        internal static string stBookNewWarn {
            get {
                return ResourceManager.GetString("stBookNewWarn", resourceCulture);
            }
        }
        
        internal static string stBookOldVer {
            get {
                return ResourceManager.GetString("stBookOldVer", resourceCulture);
            }
        }
        
        internal static string stBookUpdated {
            get {
                return ResourceManager.GetString("stBookUpdated", resourceCulture);
            }
        }
        
        internal static string stCalcFiles {
            get {
                return ResourceManager.GetString("stCalcFiles", resourceCulture);
            }
        }
        
        internal static string stCity {
            get {
                return ResourceManager.GetString("stCity", resourceCulture);
            }
        }
        
        internal static string stCollPathNotExistsError {
            get {
                return ResourceManager.GetString("stCollPathNotExistsError", resourceCulture);
            }
        }
        
        internal static string stConfirm {
            get {
                return ResourceManager.GetString("stConfirm", resourceCulture);
            }
        }
        
        internal static string stCoverPage {
            get {
                return ResourceManager.GetString("stCoverPage", resourceCulture);
            }
        }
        
        internal static string stDate {
            get {
                return ResourceManager.GetString("stDate", resourceCulture);
            }
        }
        
        internal static string stDBOpenError {
            get {
                return ResourceManager.GetString("stDBOpenError", resourceCulture);
            }
        }
        
        internal static string stDeleteConfirm {
            get {
                return ResourceManager.GetString("stDeleteConfirm", resourceCulture);
            }
        }
        
        internal static string stDocAuthor {
            get {
                return ResourceManager.GetString("stDocAuthor", resourceCulture);
            }
        }
        
        internal static string stDocDate {
            get {
                return ResourceManager.GetString("stDocDate", resourceCulture);
            }
        }
        
        internal static string stErrNotClosedFiles {
            get {
                return ResourceManager.GetString("stErrNotClosedFiles", resourceCulture);
            }
        }
        
        internal static string stError {
            get {
                return ResourceManager.GetString("stError", resourceCulture);
            }
        }
        
        internal static string stFDlg {
            get {
                return ResourceManager.GetString("stFDlg", resourceCulture);
            }
        }
        
        internal static string stFDlgCollPath {
            get {
                return ResourceManager.GetString("stFDlgCollPath", resourceCulture);
            }
        }
        
        internal static string stFDlgCompareProg {
            get {
                return ResourceManager.GetString("stFDlgCompareProg", resourceCulture);
            }
        }
        
        internal static string stFDlgInpPath {
            get {
                return ResourceManager.GetString("stFDlgInpPath", resourceCulture);
            }
        }
        
        internal static string stFDlgViewerProg {
            get {
                return ResourceManager.GetString("stFDlgViewerProg", resourceCulture);
            }
        }
        
        internal static string stFile {
            get {
                return ResourceManager.GetString("stFile", resourceCulture);
            }
        }
        
        internal static string stFileChageReq {
            get {
                return ResourceManager.GetString("stFileChageReq", resourceCulture);
            }
        }
        
        internal static string stFileDelErr {
            get {
                return ResourceManager.GetString("stFileDelErr", resourceCulture);
            }
        }
        
        internal static string stFileMD5 {
            get {
                return ResourceManager.GetString("stFileMD5", resourceCulture);
            }
        }
        
        internal static string stFileNotFound {
            get {
                return ResourceManager.GetString("stFileNotFound", resourceCulture);
            }
        }
        
        internal static string stFileWorkError {
            get {
                return ResourceManager.GetString("stFileWorkError", resourceCulture);
            }
        }
        
        internal static string stFilterSet {
            get {
                return ResourceManager.GetString("stFilterSet", resourceCulture);
            }
        }
        
        internal static string stFilterSetAll {
            get {
                return ResourceManager.GetString("stFilterSetAll", resourceCulture);
            }
        }
        
        internal static string stFindDoubles {
            get {
                return ResourceManager.GetString("stFindDoubles", resourceCulture);
            }
        }
        
        internal static string stFormat {
            get {
                return ResourceManager.GetString("stFormat", resourceCulture);
            }
        }
        
        internal static string stGenre {
            get {
                return ResourceManager.GetString("stGenre", resourceCulture);
            }
        }
        
        internal static string stID {
            get {
                return ResourceManager.GetString("stID", resourceCulture);
            }
        }
        
        internal static string stInpPathNotExistsError {
            get {
                return ResourceManager.GetString("stInpPathNotExistsError", resourceCulture);
            }
        }
        
        internal static string stISBN {
            get {
                return ResourceManager.GetString("stISBN", resourceCulture);
            }
        }
        
        internal static string stLang {
            get {
                return ResourceManager.GetString("stLang", resourceCulture);
            }
        }
        
        internal static string stLength {
            get {
                return ResourceManager.GetString("stLength", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap STOP {
            get {
                object obj = ResourceManager.GetObject("STOP", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string stPathNotExists {
            get {
                return ResourceManager.GetString("stPathNotExists", resourceCulture);
            }
        }
        
        internal static string stPublisher {
            get {
                return ResourceManager.GetString("stPublisher", resourceCulture);
            }
        }
        
        internal static string stSeries {
            get {
                return ResourceManager.GetString("stSeries", resourceCulture);
            }
        }
        
        internal static string stSrcAuthor {
            get {
                return ResourceManager.GetString("stSrcAuthor", resourceCulture);
            }
        }
        
        internal static string stSrcTitle {
            get {
                return ResourceManager.GetString("stSrcTitle", resourceCulture);
            }
        }
        
        internal static string stTitle {
            get {
                return ResourceManager.GetString("stTitle", resourceCulture);
            }
        }
        
        internal static string stTranslate {
            get {
                return ResourceManager.GetString("stTranslate", resourceCulture);
            }
        }
        
        internal static string stVersion {
            get {
                return ResourceManager.GetString("stVersion", resourceCulture);
            }
        }
        
        internal static string stWorkCancel {
            get {
                return ResourceManager.GetString("stWorkCancel", resourceCulture);
            }
        }
        
        internal static string stWorkEnd {
            get {
                return ResourceManager.GetString("stWorkEnd", resourceCulture);
            }
        }
        
        internal static string stYear {
            get {
                return ResourceManager.GetString("stYear", resourceCulture);
            }
        }
    }
}
