namespace PelreLin.FenlaRex.BrandLabeling.Properties {
    /// <summary>
    ///   用於查詢當地語系化字串等的強類型資源類別。
    /// </summary>
    // 這個類別是自動利用 StronglyTypedResourceBuilder
    // 類別透過類似 ResGen 或 Visual Studio 的工具來produce。
    // 若要加入或移除member，請編輯 .ResX 檔，然後重新執行 ResGen
    // (利用 /str 選項)，或重建 VS 專案。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resource() {
        }
        
        /// <summary>
        ///   傳回這個類別使用的快取的 ResourceManager 執行個體。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PelreLin.FenlaRex.BrandLabeling.Properties.Resource", typeof(Resource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   覆寫目前執行緒的 CurrentUICulture 屬性，對象
        ///   使用這個強類型資源類別的所有資源查閱，都會使用這個內容設定。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   查詢類似 版本信息 的當地語系化字串。
        /// </summary>
        internal static string AboutTitle {
            get {
                return ResourceManager.GetString("AboutTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 沒有安裝預設的網頁瀏覽器。 的當地語系化字串。
        /// </summary>
        internal static string BrowserNotInstalled {
            get {
                return ResourceManager.GetString("BrowserNotInstalled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 關閉 的當地語系化字串。
        /// </summary>
        internal static string CloseButton {
            get {
                return ResourceManager.GetString("CloseButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢公司全名的當地語系化字串。
        /// </summary>
        internal static string CompanyFullName {
            get {
                return ResourceManager.GetString("CompanyFullName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 System.Drawing.Icon 類型的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Icon Logo_128 {
            get {
                object obj = ResourceManager.GetObject("Logo_128", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap Logo_1281 {
            get {
                object obj = ResourceManager.GetObject("Logo_1281", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 System.Drawing.Icon 類型的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Icon Logo_32 {
            get {
                object obj = ResourceManager.GetObject("Logo_32", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 HMI_Core.chm 的當地語系化字串。
        /// </summary>
        internal static string MainHelp {
            get {
                return ResourceManager.GetString("MainHelp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 &lt;a href="{0}"&gt;{1}&lt;/a&gt; 的當地語系化字串。
        /// </summary>
        internal static string OfficialWebsite {
            get {
                return ResourceManager.GetString("OfficialWebsite", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢官方網站網址的當地語系化字串。
        /// </summary>
        internal static string OfficialWebsiteURL {
            get {
                return ResourceManager.GetString("OfficialWebsiteURL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 {0} 的當地語系化字串。
        /// </summary>
        internal static string ProductName {
            get {
                return ResourceManager.GetString("ProductName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 发布日期： 的當地語系化字串。
        /// </summary>
        internal static string ReleaseDateInfo {
            get {
                return ResourceManager.GetString("ReleaseDateInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 System.Drawing.Bitmap 類型的當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap Splash {
            get {
                object obj = ResourceManager.GetObject("Splash", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查詢類似 正式版本號碼 {0} 的當地語系化字串。
        /// </summary>
        internal static string VersionInfo {
            get {
                return ResourceManager.GetString("VersionInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 正式版本號碼 的當地語系化字串。
        /// </summary>
        internal static string VersionLiteral {
            get {
                return ResourceManager.GetString("VersionLiteral", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 本程序受到著作權法与全球著作權公约的保护。 的當地語系化字串。
        /// </summary>
        internal static string WarningText {
            get {
                return ResourceManager.GetString("WarningText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢首頁連結網址的當地語系化字串。
        /// </summary>
        internal static string WebLink {
            get {
                return ResourceManager.GetString("WebLink", resourceCulture);
            }
        }
    }
}
