/*
 * Answers the host's branding queries, each keyed by a section and a key, for the
 * IOEMCustomizationProvider contract. HasValue reports which pairs are supplied, and GetValue
 * returns their values. The null section carries product identity, while the named sections set
 * the help file, the news link, installer use and project inspection. Both switches list the same
 * pairs, so a pair added to one needs a matching case in the other. The static VERSION_ID is
 * shared state: GetValue reads it and fills it when it is empty.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PelreLin.FenlaRex.BrandLabeling.Properties;

namespace PelreLin.FenlaRex.BrandLabeling
{
    [PELTELOR.ElreVia.Core.Components.TypeGuidAttribute("{F73FC96C-BE09-4316-8999-20651E5B491F}")]
    public class BrandLabelingCustomizationProvider : IOEMCustomizationProvider
    {
        /// <summary>
        /// Relative path prefix, used only for the ProductPathComponent value outside the package
        /// manager CLI.
        /// </summary>
        private const string OPTION_PATH = @"Delta Industrial Automation\DranoVel";
        /// <summary>
        /// Public and static, so any code can set the suffix before ProductPathComponent is
        /// requested. If it is empty at that point, it gets a fixed fallback.
        /// </summary>
        public static string VERSION_ID { get; set; }

        /// <summary>
        /// Unknown keys in the null section yield an empty string, while unknown keys in other
        /// sections, and unknown sections, yield null.
        /// </summary>
        public object GetValue(string stSection, string stKey)
        {
            switch (stSection)
            {
                //包項目(對話窗)
                case null:
                    switch (stKey)
                    {
                        //AboutDialog
                        case "AboutDialog":
                            // A new AboutDialog is created on every request and is never cached.
                            return new AboutDialog();
                        //公司名稱
                        case "Company":
                            return Resource.CompanyFullName;
                        //圖片(ICON)
                        case "Icon":
                            return Resource.Logo_32;
                        //產品名稱
                        case "ProductName":
                            return Resource.ProductName;
                        //版本編號
                        case "ProductVersion":
                            // Fills the {0} slot of the VersionInfo resource text with the product
                            // version of the assembly that holds AboutDialog, formatted under the
                            // current culture.
                            return string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.VersionInfo, AssemblyHelper.GetProductVersion(typeof(AboutDialog).Assembly));
                        //產品項目名稱
                        case "ProductPathComponent":
                            // When the entry assembly's full name contains PackageManagerCLI, the
                            // bare product name is returned without OPTION_PATH, and VERSION_ID is
                            // left untouched.
                            if (System.Reflection.Assembly.GetEntryAssembly().FullName.Contains("PackageManagerCLI"))
                            {
                                return Resource.ProductName;
                            }
                            else
                            {
                                // For example, ProductName "P" and VERSION_ID "7" give the
                                // OPTION_PATH text, then a backslash, then "P_7".
                                if (!string.IsNullOrEmpty(VERSION_ID))
                                {
                                    return Path.Combine(OPTION_PATH, Resource.ProductName + "_" + VERSION_ID);
                                }
                                else
                                {
                                    // The fallback is written into the shared static, so later
                                    // calls, and any other reader of VERSION_ID, see it as already
                                    // set.
                                    VERSION_ID = "9CDF44AB";
                                    return Path.Combine(OPTION_PATH, Resource.ProductName + "_" + VERSION_ID);
                                }
                            }
                        default:
                            {
                                return string.Empty;
                            }
                    }

                //包項目(說明)
                case "OnlineHelp":
                    switch (stKey)
                    {
                        //CHM
                        case "ChmName":
                            return Resource.MainHelp;
                        default:
                            {
                                return null;
                            }
                    }

                //包項目(首頁連結)
                case "FileCommands":
                    switch (stKey)
                    {
                        //新版網頁
                        case "NewsPage":
                            return Resource.WebLink;
                        default:
                            {
                                return null;
                            }
                    }

                //包項目(禁用resmaintain)
                case "PackageManager":
                    switch (stKey)
                    {
                        //禁用resmaint
                        case "DoNotUseInstaller":
                            // Both switches answer true here, so this setting is always reported
                            // as present and on.
                            return true;
                        default:
                            {
                                return null;
                            }
                    }

                //包項目(項目檢查)
                case "ProjectInspection":
                    switch (stKey)
                    {
                        //禁用項目檢查
                        case "DisableProjectInspection":
                            // Like DoNotUseInstaller, this is a constant true rather than a
                            // resource value, so it cannot vary by culture.
                            return true;
                        default:
                            {
                                return null;
                            }
                    }
                // Section names match case-sensitively, so any other section, such as
                // "onlinehelp", gives null.
                default:
                    {
                        return null;
                    }
            }
        }

        /// <summary>
        /// Reports true for exactly the pairs GetValue has explicit cases for, and false otherwise,
        /// including for a null key.
        /// </summary>
        public bool HasValue(string stSection, string stKey)
        {
            switch (stSection)
            {
                //包項目(對話窗)
                case null:
                    // The stacked case labels share one return, so each of these six keys reports
                    // true.
                    switch (stKey)
                    {
                        //啟用AboutDialog
                        case "AboutDialog":
                        //公司名稱
                        case "Company":
                        //圖片(ICON)
                        case "Icon":
                        //產品名稱
                        case "ProductName":
                        //版本編號
                        case "ProductVersion":
                        //產品專案路徑
                        case "ProductPathComponent":
                            return true;
                        default:
                            {
                                return false;
                            }
                    }

                //包項目(說明)
                case "OnlineHelp":
                    switch (stKey)
                    {
                        //自訂CHM
                        case "ChmName":
                            return true;
                        default:
                            {
                                return false;
                            }
                    }

                //包項目(首頁連結)
                case "FileCommands":
                    switch (stKey)
                    {
                        //更改新版網址
                        case "NewsPage":
                            return true;
                        default:
                            {
                                return false;
                            }
                    }

                //包項目(禁用resmaintain)
                case "PackageManager":
                    switch (stKey)
                    {
                        //禁用resmaint
                        case "DoNotUseInstaller":
                            return true;
                        default:
                            {
                                return false;
                            }
                    }

                //包項目(項目檢查)
                case "ProjectInspection":
                    switch (stKey)
                    {
                        //禁用項目檢查
                        case "DisableProjectInspection":
                            return true;
                        default:
                            {
                                return false;
                            }
                    }
                // An unknown section reports false, whatever the key.
                default:
                    {
                        return false;
                    }
            }
        }
    }
}
