namespace PelreLin.FenlaRex.CompileInfoReload.Properties {
    /// <summary>
    ///   一個強型別的資源類別，用以查詢當地語系化的字串等等。
    /// </summary>
    // 這個類別是自動利用 StronglyTypedResourceBuilder
    // 類別透過類似 ResGen 或 Visual Studio 這類工具
    // 從檔案 Resources.resx 所產生。
    // 若要加入或移除成員，請編輯 .ResX 檔，然後
    // 重新執行 ResGen (利用 /str 選項)，或重建 VS 專案。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   傳回這個類別使用的快取 ResourceManager 執行個體。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PelreLin.FenlaRex.CompileInfoReload.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   使用此強類型資源類別，針對所有資源查閱
        ///   覆寫目前執行緒的 CurrentUICulture 屬性。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   查詢類似 Compile Information About Application 的當地語系化字串。
        /// </summary>
        public static string CommandCategoryDescription {
            get {
                return ResourceManager.GetString("CommandCategoryDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Compile Information 的當地語系化字串。
        /// </summary>
        public static string CommandCategoryName {
            get {
                return ResourceManager.GetString("CommandCategoryName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Download compile information of active application 的當地語系化字串。
        /// </summary>
        public static string DownloadActiveAppCommandDescription {
            get {
                return ResourceManager.GetString("DownloadActiveAppCommandDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Download Active App Information 的當地語系化字串。
        /// </summary>
        public static string DownloadActiveAppCommandName {
            get {
                return ResourceManager.GetString("DownloadActiveAppCommandName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 (圖示) 的當地語系化資源。
        /// </summary>
        public static System.Drawing.Icon DownloadCompileInfo {
            get {
                object obj = ResourceManager.GetObject("DownloadCompileInfo", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 Download compile information of selected application. 的當地語系化字串。
        /// </summary>
        public static string DownloadSelectedAppCommandDescription {
            get {
                return ResourceManager.GetString("DownloadSelectedAppCommandDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Download Selected App Information 的當地語系化字串。
        /// </summary>
        public static string DownloadSelectedAppCommandName {
            get {
                return ResourceManager.GetString("DownloadSelectedAppCommandName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Failed in downloading compile information of active application {0} on device {1}，
        ///because of {2} The actual device ( {3} ) is not same as project setting ( {4} ). 的當地語系化字串。
        /// </summary>
        public static string ErrorDownloadCompileInfo {
            get {
                return ResourceManager.GetString("ErrorDownloadCompileInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Error Message: 的當地語系化字串。
        /// </summary>
        public static string ErrorDownloadErrorOccured {
            get {
                return ResourceManager.GetString("ErrorDownloadErrorOccured", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 No Compile Information 的當地語系化字串。
        /// </summary>
        public static string ErrorNoCompileInformation {
            get {
                return ResourceManager.GetString("ErrorNoCompileInformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Failed in uploading compile information of application {0} 
        ///on device {1}，because file:/{2}/{3}/{4} not exists or error occured. Please compile this application first. 的當地語系化字串。
        /// </summary>
        public static string ErrorUploadCompileInfo {
            get {
                return ResourceManager.GetString("ErrorUploadCompileInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 file not exists or error occured 的當地語系化字串。
        /// </summary>
        public static string ErrorUploadFileNotExistsOrErrorOccured {
            get {
                return ResourceManager.GetString("ErrorUploadFileNotExistsOrErrorOccured", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Downloading 的當地語系化字串。
        /// </summary>
        public static string FileDownloadStateDownloading {
            get {
                return ResourceManager.GetString("FileDownloadStateDownloading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Finish 的當地語系化字串。
        /// </summary>
        public static string FileDownloadStateFinish {
            get {
                return ResourceManager.GetString("FileDownloadStateFinish", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Initial 的當地語系化字串。
        /// </summary>
        public static string FileDownloadStateInitializing {
            get {
                return ResourceManager.GetString("FileDownloadStateInitializing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Finish 的當地語系化字串。
        /// </summary>
        public static string FileUploadStateFinish {
            get {
                return ResourceManager.GetString("FileUploadStateFinish", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Initial 的當地語系化字串。
        /// </summary>
        public static string FileUploadStateInitializing {
            get {
                return ResourceManager.GetString("FileUploadStateInitializing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Uploading 的當地語系化字串。
        /// </summary>
        public static string FileUploadStateUploading {
            get {
                return ResourceManager.GetString("FileUploadStateUploading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Download Compile Information on device connect. 的當地語系化字串。
        /// </summary>
        public static string OptionsCheckBoxDesc {
            get {
                return ResourceManager.GetString("OptionsCheckBoxDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Download Compile Information on device connect 的當地語系化字串。
        /// </summary>
        public static string OptionsDescription {
            get {
                return ResourceManager.GetString("OptionsDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Options for Download Compile Information on device connect 的當地語系化字串。
        /// </summary>
        public static string OptionsName {
            get {
                return ResourceManager.GetString("OptionsName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Pack Compile Information of {0}_CompileInfo.zip 的當地語系化字串。
        /// </summary>
        public static string PackCompileInfo {
            get {
                return ResourceManager.GetString("PackCompileInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 (圖示) 的當地語系化資源。
        /// </summary>
        public static System.Drawing.Icon SynchronizeCompileInfo {
            get {
                object obj = ResourceManager.GetObject("SynchronizeCompileInfo", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 Unpack Compile Information of {0} 的當地語系化字串。
        /// </summary>
        public static string UnPackCompileInfo {
            get {
                return ResourceManager.GetString("UnPackCompileInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Upload compile information of active application. 的當地語系化字串。
        /// </summary>
        public static string UploadActiveAppCommandDescription {
            get {
                return ResourceManager.GetString("UploadActiveAppCommandDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Upload Active App Information 的當地語系化字串。
        /// </summary>
        public static string UploadActiveAppCommandName {
            get {
                return ResourceManager.GetString("UploadActiveAppCommandName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 (圖示) 的當地語系化資源。
        /// </summary>
        public static System.Drawing.Icon UploadCompileInfo {
            get {
                object obj = ResourceManager.GetObject("UploadCompileInfo", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 Upload compile information of active application. 的當地語系化字串。
        /// </summary>
        public static string UploadSelectedAppCommandDescription {
            get {
                return ResourceManager.GetString("UploadSelectedAppCommandDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Upload Selected App Information 的當地語系化字串。
        /// </summary>
        public static string UploadSelectedAppCommandName {
            get {
                return ResourceManager.GetString("UploadSelectedAppCommandName", resourceCulture);
            }
        }
    }
}
