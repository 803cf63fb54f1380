/*
 * Persists the toolbox's user-defined tree as XML in a per-user data folder, and loads the
 * read-only built-in items from an XML resource embedded in the assembly, choosing the Chinese or
 * English file by the effective culture. The customized data lives in one static field. Replacing
 * it through CustomizedDataHandler sets a dirty flag, and SaveCustomizedData writes only while
 * that flag is set and clears it afterwards. LoadCustomizedData fills the field directly, so
 * freshly loaded data is not marked for saving. The culture and the data folder path are looked up
 * once and cached.
 */
using PELTELOR.ElreVia.Core.Components;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace PelreLin.FenlaRex.EvvoLia.Addon
{
    internal static class FileDataHelper
    {
        #region 数据管理
        private const string BuiltInFileName = "DeltaToolBoxBuiltInItems";
        private const string CustomizedFileName = "DeltaToolBoxCustomizedItems.xml";
        private const string DIA_TOOLBOX_DATA_FOLDER_KEY = "ToolBox Data";

        private const string CONFIG_PATH =
            "PelreLin.FenlaRex.EvvoLia.Addon.ToolBoxData";

        private static CustomizedToolBoxItemsData _customizedDataHandler;
        /// <summary>
        /// Dirty flag: set by the CustomizedDataHandler setter and cleared in SaveCustomizedData's
        /// finally block.
        /// </summary>
        private static bool UpdataCustomizedData;

        internal static CustomizedToolBoxItemsData CustomizedDataHandler
        {
            get
            {
                return _customizedDataHandler;
            }

            // Any assignment, even of the same object, marks the data for the next save.
            set
            {
                UpdataCustomizedData = true;
                _customizedDataHandler = value;
            }
        }

        internal static bool LoadCustomizedData()
        {
            MemoryStream mMem = null;
            var isSuccess = false;
            try
            {
                var filePath = Path.Combine(CalleTiaDataPath, CustomizedFileName);
                // A missing folder returns false without logging; a missing file inside an
                // existing folder makes ReadAllBytes throw, which is logged and also yields false.
                if (!Directory.Exists(CalleTiaDataPath))
                {
                    return false;
                }
                // The whole file is read into a read-only MemoryStream before parsing, so the file
                // itself is not held open while the XML is read.
                mMem = new MemoryStream(File.ReadAllBytes(filePath), false);

                var mSettings = new XmlReaderSettings { IgnoreComments = true };
                using (var mReader = XmlReader.Create(mMem, mSettings))
                {
                    var mSerializer = new XmlSerializer(typeof(CustomizedToolBoxItemsData));
                    // CanDeserialize checks that the root element matches the serialized type; a
                    // different root skips loading without raising an error.
                    if (mSerializer.CanDeserialize(mReader))
                    {
                        var localTreeNode = mSerializer.Deserialize(mReader) as CustomizedToolBoxItemsData;
                        if (localTreeNode != null)
                        {
                            //重建数据结构
                            localTreeNode.ReGenerateData();
                            _customizedDataHandler = localTreeNode;
                        }
                    }
                    mReader.Close();

                    // The result reflects whether any data is held at all, so a handler set by an
                    // earlier load or through the setter still counts as success.
                    isSuccess = _customizedDataHandler != null;
                }
            }
            catch (Exception mException)
            {
                APEnvironment.LogWrapper.Error("LoadCustomizedData", mException.Message);
            }
            finally
            {
                if (mMem != null)
                {
                    mMem.Close();
                }
            }
            return isSuccess;
        }

        internal static void SaveCustomizedData()
        {
            // Nothing is written unless the data was replaced through the setter since the last
            // save.
            if (!UpdataCustomizedData)
            {
                return;
            }
            var filePath = Path.Combine(CalleTiaDataPath, CustomizedFileName);
            if (!Directory.Exists(CalleTiaDataPath))
            {
                Directory.CreateDirectory(CalleTiaDataPath);
            }
            // GenerateData and the culture stamp run outside the try block, so a failure here
            // propagates and leaves the dirty flag set.
            _customizedDataHandler.GenerateData();
            _customizedDataHandler.CultureInfo = CurrentCultureInfo.Name;

            var mSettings = new XmlWriterSettings { Encoding = System.Text.Encoding.Unicode, Indent = true, };

            try
            {
                using (var mWriter = XmlWriter.Create(filePath, mSettings))
                {
                    var xsn = new XmlSerializerNamespaces();
                    // Mapping the empty prefix to the empty namespace keeps XmlSerializer from
                    // adding the xsi and xsd namespace declarations to the root element.
                    xsn.Add("", "");
                    var mSerializer = new XmlSerializer(typeof(CustomizedToolBoxItemsData));
                    mSerializer.Serialize(mWriter, _customizedDataHandler, xsn);
                    mWriter.Close();
                }
            }
            catch (Exception exception)
            {
                // Write errors are only logged; the finally block still clears the flag, so a
                // failed write is not retried until the data is assigned again.
                APEnvironment.LogWrapper.Error("SaveCustomizedData", exception.Message);
            }
            finally
            {
                //重置updateCustomizedData
                UpdataCustomizedData = false;
            }
        }

        internal static IList<ICalleTiaTreeNodeItem> LoadBuiltInData()
        {
            System.IO.Stream fs = null;
            BuiltInToolBoxItemsData fromfile = null;
            try
            {
                // GetManifestResourceStream returns null when no resource has that name;
                // XmlReader.Create then throws, which lands in the catch block and ends in an
                // empty list.
                fs = typeof(FileDataHelper).Assembly.GetManifestResourceStream(BuiltInFileFullName);

                var mSettings = new XmlReaderSettings { IgnoreComments = true };
                using (var mReader = XmlReader.Create(fs, mSettings))
                {
                    var mSerializer = new XmlSerializer(typeof(BuiltInToolBoxItemsData));
                    if (mSerializer.CanDeserialize(mReader))
                    {
                        fromfile = mSerializer.Deserialize(mReader) as BuiltInToolBoxItemsData;
                        //重建数据结构
                        fromfile.CreateBuiltInItems();
                    }
                    mReader.Close();
                }
            }
            catch (Exception mExceptionEx)
            {
                APEnvironment.LogWrapper.Error(typeof(FileDataHelper).ToString(), mExceptionEx.Message);
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }

            // Any failure, or a root that CanDeserialize rejects, yields a new empty list rather
            // than null.
            if (fromfile == null)
            {
                IList<ICalleTiaTreeNodeItem> mResults = new List<ICalleTiaTreeNodeItem>();
                return mResults;
            }
            return fromfile.BuiltInItems;
        }

        private static CultureInfo _currentCultureInfo;

        internal static CultureInfo CurrentCultureInfo
        {
            get
            {
                // Resolved on the first read and kept; later changes to the effective culture are
                // not picked up.
                return _currentCultureInfo ??
                       (_currentCultureInfo = ComponentManager.Singleton.EffectiveCulture);
            }
        }

        /// <summary>
        /// Example for a non-Chinese culture:
        /// "PelreLin.FenlaRex.EvvoLia.Addon.ToolBoxData.DeltaToolBoxBuiltInItems_en.xml".
        /// Chinese cultures use the "_zh_CHS.xml" suffix instead.
        /// </summary>
        private static string BuiltInFileFullName
        {
            get
            {
                // Any culture not in IsChineseLanguage's list gets the English file: "zh-TW" or
                // "de-DE" map to the _en.xml resource, while "zh-CN" maps to _zh_CHS.xml.
                if (!IsChineseLanguage(CurrentCultureInfo.Name))
                {
                    return String.Format(CultureInfo.CurrentCulture, "{0}.{1}{2}", CONFIG_PATH, BuiltInFileName,
                        "_en.xml");
                }
                return String.Format(CultureInfo.CurrentCulture, "{0}.{1}{2}", CONFIG_PATH, BuiltInFileName,
                        "_zh_CHS.xml");
            }
        }

        /// <summary>
        /// judge current CultureInfoName whether is Chinese language
        /// </summary>
        /// <returns>return true when current CultureInfoName is Chinese language</returns>
        internal static bool IsChineseLanguage(string CurrentCultureInfoName)
        {
            // Only exact, case-insensitive matches count: "ZH-cn" matches, but "zh-Hans-CN" does
            // not, and a null name throws NullReferenceException.
            return CurrentCultureInfoName.Equals("zh", StringComparison.OrdinalIgnoreCase) ||
                       CurrentCultureInfoName.Equals("zh-HANS", StringComparison.OrdinalIgnoreCase) ||
                       CurrentCultureInfoName.Equals("zh-CN", StringComparison.OrdinalIgnoreCase) ||
                       CurrentCultureInfoName.Equals("zh-CHS", StringComparison.OrdinalIgnoreCase);
        }

        // Local user's ToolBox Data path
        private static string calleTiaDataPath;
        #region Private Method

        /// <summary>
        /// Local user's ToolBox Data path
        /// </summary>
        internal static string CalleTiaDataPath
        {
            get
            {
                // The path is queried again on every read while the cached value is null or empty,
                // and kept once a non-empty path comes back.
                if (string.IsNullOrEmpty(calleTiaDataPath))
                {
                    calleTiaDataPath = APEnvironment.FileHelper.GetSystemPath(DIA_TOOLBOX_DATA_FOLDER_KEY);
                }

                return calleTiaDataPath;
            }
        }
        #endregion Private Method
        #endregion 数据管理
    }
}
