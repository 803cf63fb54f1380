/*
 * Reads an XML device description and answers queries about it. The description comes either from
 * an XmlDocument or from a file whose first line names an encoding format and whose body is base64
 * text with an inserted count marker. Top-level sections hold one child per firmware version.
 * GetVersionNodeContent and GetVersionIterationContent serve the newest stored version not above
 * the requested one, overlaying each later version's attributes and elements onto a base copy so
 * callers see one merged view. Most public getters start from that merged view, then build
 * attributes, parameter groups, documents, registers or images, returning 1 on success and a
 * negative code on failure. All methods share the one parsed tree, which Dispose releases.
 */
namespace PelreLin.DranoVel.Product.DDF.Parser
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows.Media.Imaging;
    using System.Xml;
    using System.Xml.Linq;
    using System.Xml.XPath;

    /// <summary>
    /// The whole description is read and parsed in a constructor; after that, every query works
    /// only on the tree held in xmlDDF.
    /// </summary>
    public class Parser : IParser, IDisposable
    {
        #region Read Only Fields

        /// <summary>
        /// Callers treat code &gt;= 0 as success, and SUCCESS_RC is the only non-negative value
        /// these methods return. Negative codes from inner lookups are passed through unchanged.
        /// </summary>
        private static readonly short SUCCESS_RC = 1;

        /// <summary>
        /// Returned by GetVersionIterationContent when its XPath selects no element.
        /// </summary>
        private static readonly short CANNOTFINDFILE_RC = -2;

        /// <summary>
        /// Returned when an expected attribute is absent or empty, as in GetProdClassCode,
        /// GetLocationType and GetQIPCode.
        /// </summary>
        private static readonly short CANNOTFIND_RC = -5;

        /// <summary>
        /// Returned when the requested version is older than every stored version, when no child
        /// after the base carries the served version, or when name localisation fails inside
        /// GetVersionNodeContent.
        /// </summary>
        private static readonly short FILEVERERROR_RC = -6;

        /// <summary>
        /// Returned from the catch block of each method that returns a short code; the out values
        /// are then null, or -1 for GetLocationType.
        /// </summary>
        private static readonly short ERROR_RC = -100;

        #endregion

        #region Fields

        /// <summary>
        /// Links a parameter number taken from a BitPar child's name to that child's position in
        /// the BitPar sequence, so GetAllParamofGroupContent can reach a parameter's bit children.
        /// </summary>
        private class bitPara
        {
            /// <summary>
            /// Text after the last '-' in the BitPar child's element name, so a name ending in
            /// "-12" gives "12".
            /// </summary>
            public string ParamIdx;

            /// <summary>
            /// Position of the child in the BitPar sequence, kept as text; the lookup in
            /// GetAllParamofGroupContent uses FindIndex on the list instead of reading this value.
            /// </summary>
            public string BitParIdx;
        }

        /// <summary>
        /// Root of the whole parsed description. Every query reads it, GetNodeContentByXpath can
        /// rewrite name attributes on it in place, and Dispose sets it to null.
        /// </summary>
        private XElement xmlDDF;

        /// <summary>
        /// Makes Dispose clear the tree only on the first call.
        /// </summary>
        private bool disposedValue;

        #endregion

        #region Public methods

        /// <summary>
        /// 取得關於通訊方面相關資訊：透過版號進行尋找
        /// </summary>
        /// <param name="version">韌體版號</param>
        /// <param name="commInfo">連線相關資訊</param>
        /// <returns>
        /// -100: ERROR_RC;
        /// 1: SUCCESS_RC; 其他負值: 版本解析的錯誤碼
        /// </returns>
        public short GetCommunicationInfo(string version, out CommunicationInfo commInfo, LanguageType languageType = LanguageType.en_us)
        {
            try
            {
                XElement commNode;
                // Resolves the communication section through the same version merge the other
                // getters use; code is negative if that merge failed.
                var code = this.GetNodeContentByXpath(version, DDFDefine.COMMUNICATION_XPATH, out commNode, languageType);

                // A missing node gives success with a null commInfo, even when the lookup code was
                // negative, so callers must test commInfo before use.
                if (commNode == null)
                {
                    commInfo = null;

                    return SUCCESS_RC;
                }

                // CommunicationInfo builds itself from the node; any exception it throws goes to
                // the catch and gives ERROR_RC.
                commInfo = new CommunicationInfo(commNode);
                return code >= 0 ? SUCCESS_RC : code;
            }
            catch (Exception)
            {
                commInfo = null;
                return ERROR_RC;
            }
        }



        /// <summary>
        /// 依據Node取得通訊方面的相關資訊
        /// </summary>
        /// <param name="communicationNode">
        /// 通訊Node內容資訊
        /// </param>
        /// <returns>通訊資訊，失敗時為 null</returns>
        public static CommunicationInfo GetCommunicationInfoByNode(XElement communicationNode)
        {
            try
            {
                // Any exception from the CommunicationInfo constructor becomes a null result, so
                // null covers every failure here.
                return new CommunicationInfo(communicationNode);
            }
            catch (Exception)
            {
                return null;
            }
        }


        /// <summary>
        /// Constructor 取得一個Parser實例
        /// </summary>
        /// <param name="templateDoc">
        /// ddf全部的內容
        /// </param>
        public Parser(XmlDocument templateDoc)
        {
            // XElement.Load through an XmlNodeReader builds a separate LINQ to XML tree, so later
            // changes to templateDoc do not reach this parser.
            this.xmlDDF = XElement.Load(new XmlNodeReader(templateDoc));
        }

        /// <summary>
        /// Constructor 依據傳 ddf 的路徑，取得一個Parser instance
        /// </summary>
        /// <param name="path">ddf路徑</param>
        public Parser(string path)
        {
            // For an unknown format line or a bad body, Decryption returns the text "Error".
            // XElement.Parse then throws, and the constructor lets that exception reach the
            // caller.
            var xmlContent = this.Decryption(path);
            this.xmlDDF = XElement.Parse(xmlContent);
        }

        /// <summary>
        /// Merges the per-version children of the element at xPath into one element named after the
        /// last path segment, and stamps the served version on it. Unlike GetVersionNodeContent,
        /// the base is the child that sorts first rather than a dedicated original-version child,
        /// and no language conversion is done. For "/UserDefine/PLC/ParamRW" the result is a
        /// ParamRW element holding the merged child.
        /// </summary>
        public short GetVersionIterationContent(string xPath, string version, out XElement verIterXml)
        {
            try
            {
                string xdocParentName = null;
                // The wrapper name is the last segment, split on '/' when the path has one and on
                // '\' otherwise. A trailing separator leaves an empty name, which XElement
                // rejects, and the method returns ERROR_RC.
                if (xPath.Contains("/"))
                {
                    xdocParentName = xPath.Split(new char[] { '/' }).Last();
                }
                else
                {
                    xdocParentName = xPath.Split(new char[] { '\\' }).Last();
                }

                // A path that selects nothing returns CANNOTFINDFILE_RC before any merge starts.
                if (this.xmlDDF.XPathSelectElement(xPath) == null)
                {
                    verIterXml = null;
                    return CANNOTFINDFILE_RC;
                }

                // The merge rewrites attributes, so it works on a copy and leaves the parser's
                // tree as it is. The copy has no parent, and the ancestor count in the path loop
                // below depends on that.
                var parameterElement = new XElement(this.xmlDDF.XPathSelectElement(xPath));

                // Every child must carry the version attribute, or the sort throws and ERROR_RC is
                // returned. Sorting is by text, so "1.10" comes before "1.9". The query is
                // deferred, so each Count() and ElementAt() below runs it and its sort again.
                var XMLindex = from el in parameterElement.Elements()
                               let num_version = el.Attribute(DDFDefine.FIRMWARE_VERSION).Value // 先拿出字串格式的版號可用來做條件式的判斷，避免精度失真。
                               orderby num_version
                               select el;

                // 使用解析出來的參數建立回傳的物件型態
                verIterXml = new XElement(xdocParentName, new XElement(XMLindex.First()));

                // Name of the base element, used at the end to stamp the served version when no
                // overlay is needed.
                var rootElementName = XMLindex.First().Name.ToString();

                // Stays true unless the requested version is below every stored version. In that
                // case the oldest version is served, but the method returns FILEVERERROR_RC.
                var sameprevious = true;

                // Index, in the sorted children, of the version to serve.
                int i = 0;

                #region 取得不大於查詢版號且最近的版號
                // Example with stored versions 1.00, 1.02 and 1.05. A request for 1.03 passes 1.00
                // and 1.02 (i becomes 1) and stops at 1.05 with i = 1, so 1.02 is served. A
                // request for 1.02 stops on the exact match with i = 1. A request for 2.00 never
                // stops early and ends with i = 2. A request for 0.90 meets a larger value at k =
                // 0, so i = -1 and the fallback below runs.
                for (int k = 0; k < XMLindex.Count(); k++)
                {
                    var xElement = XMLindex.ElementAt(k);
                    var _version = xElement.Attribute(DDFDefine.FIRMWARE_VERSION).Value;

                    // An exact match ends the search at once.
                    if (string.Compare(_version, version) == 0)
                    {
                        i = k;                        
                        break;
                    }
                    else
                    {
                        if (string.Compare(_version, version) < 0)
                        {
                            i = k;
                        }
                        else
                        {
                            // The first larger version means the previous index holds the nearest
                            // version not above the request.
                            i = k - 1;

                            if (i >= 0)
                            {
                                break;
                            }

                            // Reached only at k = 0. The request is older than every stored
                            // version, so the oldest one is served and the result is flagged as a
                            // version mismatch.
                            sameprevious = false;
                            i = 0;

                            break;
                        }
                    }
                }
                #endregion

                // version now holds the stored version actually served and replaces the caller's
                // value for the rest of the method.
                version = XMLindex.ElementAt(i).Attribute(DDFDefine.FIRMWARE_VERSION).Value;

                System.Xml.Linq.XElement doc_Test = verIterXml.Elements().First();
                // The served version is written onto the base copy before any overlay, so it is in
                // the result whether or not later versions are merged.
                doc_Test.SetAttributeValue(DDFDefine.CURRENT_FIRMWARE_VERSION, version);

                // 判斷dll是否要往下繼續執行。
                if (doc_Test.Attribute(DDFDefine.FIRMWARE_VERSION).Value != version)
                {
                    // Overlays later versions in sorted order, starting after the base at index 0,
                    // until the served version has been applied. Later versions win because
                    // SetAttributeValue replaces values set by earlier ones.
                    for (int iv = 1; iv < XMLindex.Count(); iv++)
                    {
                        XElement item = XMLindex.ElementAt(iv);

                        // Each attribute of the version element and of all its descendants is
                        // visited, and each one decides where its data goes in the merged copy.
                        foreach (var xAtrrItem in item.DescendantsAndSelf().Attributes())
                        {
                            // 用於找出最近父節點資料類型為List的元素。
                            var XMLParentNames = from item_att in xAtrrItem.Parent.AncestorsAndSelf()
                                                 select item_att;

                            // Holds ancestor names from the inside out: index 0 is the attribute's
                            // own element, and the last index is the copied xPath element.
                            string[] XMLParentNameItem = new string[XMLParentNames.Count()];

                            string path_1 = "";
                            string path_2 = "";

                            for (int XMLParentcnt = 0; XMLParentcnt < XMLParentNames.Count(); XMLParentcnt++)
                            {
                                // Path segments whose name equals DDFDefine.VERSION are written as
                                // DDFDefine.ORIGINAL_VERSION.
                                if (XMLParentNames.ElementAt(XMLParentcnt).Name == DDFDefine.VERSION)
                                {
                                    XMLParentNameItem[XMLParentcnt] = DDFDefine.ORIGINAL_VERSION;
                                }
                                else
                                {
                                    XMLParentNameItem[XMLParentcnt] = XMLParentNames.ElementAt(XMLParentcnt).Name.ToString();
                                }
                            }

                            // Builds the path from just below the copied xPath element down to the
                            // attribute's element, and path_2 stops one level higher. Example: for
                            // an attribute on C inside version element V, path_1 is "//V//C" and
                            // path_2 is "//V", with V renamed as above if its name matches.
                            for (int XMLParentcnt = XMLParentNames.Count() - 2; XMLParentcnt >= 0; XMLParentcnt--)
                            {
                                path_1 += "//" + XMLParentNameItem[XMLParentcnt];

                                if (XMLParentcnt != 0)
                                {
                                    path_2 += "//" + XMLParentNameItem[XMLParentcnt];
                                }
                            }

                            // 分情況為根節點需要特殊處理
                            if (xAtrrItem.Name != DDFDefine.FIRMWARE_VERSION)
                            {
                                // If the merged copy already has a node at path_1, the later value
                                // overrides it; if not, the later version's whole element is added
                                // under path_2. The first attribute of a new element therefore
                                // adds it, and its other attributes then find it at path_1 and are
                                // set again. The version attribute is skipped so the base keeps
                                // its own.
                                if (verIterXml.XPathSelectElement(path_1) != null)
                                {
                                    verIterXml.XPathSelectElement(path_1).SetAttributeValue(xAtrrItem.Name, xAtrrItem.Value);
                                }
                                else
                                {
                                    // The added element still has a parent in the working copy, so
                                    // LINQ to XML attaches a clone and leaves the source where it
                                    // is.
                                    verIterXml.XPathSelectElement(path_2).Add(xAtrrItem.Parent);
                                }
                            }
                        }

                        // Stops as soon as the served version has been merged; the mismatch flag
                        // from the walk turns success into FILEVERERROR_RC.
                        if (string.Compare(item?.Attribute(DDFDefine.FIRMWARE_VERSION).Value, version) == 0)
                        {
                            return sameprevious ? SUCCESS_RC : FILEVERERROR_RC;
                        }
                    }

                    // Reached when no child after the base carries the served version.
                    verIterXml = null;
                    return FILEVERERROR_RC;
                }

                // No overlay was needed because the served version is the base itself; the version
                // is stamped, and the mismatch flag alone decides the code.
                verIterXml.Element(rootElementName).SetAttributeValue(DDFDefine.CURRENT_FIRMWARE_VERSION, version);

                return sameprevious ? SUCCESS_RC : FILEVERERROR_RC;
            }
            catch (Exception)
            {
                // The out element is null on any exception, including a child with no version
                // attribute.
                verIterXml = null;
                return ERROR_RC;
            }
        }

        /// <summary>
        /// Returns the named top-level section as an element of the same name that holds one merged
        /// child. That child is a copy of the section's original-version child, with every later
        /// version up to the served one overlaid and name attributes then localised. The version
        /// walk matches GetVersionIterationContent; see the example there.
        /// </summary>
        public short GetVersionNodeContent(string nodeName, string version, out XElement versionXml, LanguageType languageType = LanguageType.en_us)
        {
            try
            {
                var sameprevious = true;

                // Only direct children of the root are searched, so nodeName must be a top-level
                // section name. A missing section gives success with a null versionXml.
                var doc_Ori_Item = this.xmlDDF.Element(nodeName);

                if (doc_Ori_Item == null)
                {
                    versionXml = null;
                    return SUCCESS_RC;
                }

                // The copy lets the merge edit freely without touching the parser's tree. If the
                // section has no original-version child, the copy constructor throws and the
                // method returns ERROR_RC.
                versionXml = new XElement(nodeName, new XElement(doc_Ori_Item.Element(DDFDefine.ORIGINAL_VERSION)));

                // These are the live, sorted children of the section in the parser's own tree, not
                // a copy as in GetVersionIterationContent. That is why the path loop below starts
                // three levels below the top. The query is deferred and re-sorts on each Count()
                // or ElementAt().
                var XMLindex = from el in this.xmlDDF.Element(nodeName).Elements()
                               let num_version = el.Attribute(DDFDefine.FIRMWARE_VERSION).Value // 先拿出字串格式的版號可用來做條件式的判斷，避免精度失真。
                               orderby num_version
                               select el;

                int i = 0;

                #region 取得不大於查詢版號且最近的版號
                // Same nearest-not-above walk as in GetVersionIterationContent; an exact match
                // wins, otherwise the last smaller version is kept.
                for (int k = 0; k < XMLindex.Count(); k++)
                {
                    var xElement = XMLindex.ElementAt(k);
                    var _version = xElement.Attribute(DDFDefine.FIRMWARE_VERSION).Value;

                    if (string.Compare(_version, version) == 0)
                    {
                        i = k;
                        break;
                    }
                    else
                    {
                        if (string.Compare(_version, version) < 0)
                        {
                            i = k;
                        }
                        else
                        {
                            i = k - 1;

                            if (i >= 0)
                            {
                                break;
                            }

                            sameprevious = false;
                            i = 0;

                            break;
                        }
                    }
                }
                #endregion

                // version now holds the stored version actually served.
                version = XMLindex.ElementAt(i).Attribute(DDFDefine.FIRMWARE_VERSION).Value;

                // 判斷dll是否要往下繼續執行。
                if (versionXml.Element(DDFDefine.ORIGINAL_VERSION).Attribute(DDFDefine.FIRMWARE_VERSION).Value != version)
                {
                    // Skips index 0 of the sorted list and overlays each later child in order
                    // until the served version has been applied.
                    for (int iv = 1; iv < XMLindex.Count(); iv++)
                    {
                        XElement item = XMLindex.ElementAt(iv);

                        foreach (var xAtrrItem in item.DescendantsAndSelf().Attributes())
                        {
                            // 用於找出最近父節點資料類型為List的元素。

                            var XMLParentNames = from item_att in xAtrrItem.Parent.AncestorsAndSelf()
                                                 select item_att;

                            // Ancestors run from the attribute's element up to the parser's root.
                            // The last index is the root and the one before it is the section, so
                            // both are left out of the path.
                            string[] XMLParentNameItem = new string[XMLParentNames.Count()];

                            string path_1 = "";
                            string path_2 = "";

                            for (int XMLParentcnt = 0; XMLParentcnt < XMLParentNames.Count(); XMLParentcnt++)
                            {
                                if (XMLParentNames.ElementAt(XMLParentcnt).Name == DDFDefine.VERSION)
                                {
                                    XMLParentNameItem[XMLParentcnt] = DDFDefine.ORIGINAL_VERSION;
                                }
                                else
                                {
                                    XMLParentNameItem[XMLParentcnt] = XMLParentNames.ElementAt(XMLParentcnt).Name.ToString();
                                }
                            }

                            // Starting at Count - 3 begins the path at the version child itself.
                            // Example: for an attribute on B inside C inside version child V,
                            // path_1 is "//V//C//B" and path_2 is "//V//C"; V is written as the
                            // original-version name when its name matches DDFDefine.VERSION.
                            for (int XMLParentcnt = XMLParentNames.Count() - 3; XMLParentcnt >= 0; XMLParentcnt--)
                            {
                                path_1 += "//" + XMLParentNameItem[XMLParentcnt];

                                if (XMLParentcnt != 0)
                                {
                                    path_2 += "//" + XMLParentNameItem[XMLParentcnt];
                                }
                            }
                            
                            // 分情況為根節點需要特殊處理
                            if (path_1 == "//" + DDFDefine.ORIGINAL_VERSION)
                            {
                                // Attributes on the version child itself end up here. They are not
                                // copied; instead the served version is written to CurrentFWVer on
                                // the base copy, once for each such attribute.
                                versionXml.XPathSelectElement(path_1).SetAttributeValue("CurrentFWVer", version);
                            }
                            else if (versionXml.XPathSelectElement(path_1) != null)
                            {
                                // The node exists in the base copy, so the later version's value
                                // replaces the base value.
                                versionXml.XPathSelectElement(path_1).SetAttributeValue(xAtrrItem.Name, xAtrrItem.Value);
                            }
                            else
                            {
                                // The node is new, so the whole element is attached under its
                                // parent path. The source still has a parent in the parser's tree,
                                // so LINQ to XML attaches a clone and the tree is left as it is.
                                versionXml.XPathSelectElement(path_2).Add(xAtrrItem.Parent);
                            }
                        }

                        // Once the served version has been overlaid, names are localised. A
                        // mismatch flag or a failed conversion gives FILEVERERROR_RC, while
                        // versionXml still holds the merged content.
                        if (item.Attribute(DDFDefine.FIRMWARE_VERSION) != null && item.Attribute(DDFDefine.FIRMWARE_VERSION).Value == version)
                        {
                            var resultXMLContentLang = this.XmlContentChangedLanguage(ref versionXml, languageType);
                            if (sameprevious == false || resultXMLContentLang == false)
                            {
                                return FILEVERERROR_RC;
                            }

                            return SUCCESS_RC;
                        }
                    }

                    // Reached when no later child carries the served version; the out element is
                    // cleared.
                    versionXml = null;
                    return FILEVERERROR_RC;
                }
                // No overlay was needed because the original-version copy already is the served
                // version, so only the version stamp is added.
                versionXml.XPathSelectElement("//" + DDFDefine.ORIGINAL_VERSION).SetAttributeValue(DDFDefine.CURRENT_FIRMWARE_VERSION, version);

                // Localisation runs on the merged copy here, not on the parser's tree.
                var resultXMLContentLang1 = this.XmlContentChangedLanguage(ref versionXml, languageType);
                if (sameprevious == false || resultXMLContentLang1 == false)
                {
                    return FILEVERERROR_RC;
                }

                return SUCCESS_RC;
            }
            catch (Exception)
            {
                versionXml = null;
                return ERROR_RC;
            }
        }

        /// <summary>
        /// Reads one attribute along a path that may name a section. Example: for "S/B/C", where S
        /// is one of the five section names, S selects the merged section through
        /// GetVersionNodeContent and the rest becomes "//B//C", searched at any depth in that copy.
        /// A path that names no section is searched in the raw tree and is never localised.
        /// </summary>
        public short GetValueofAttrByXpath(string version, string xpath, string attribute, out string value, LanguageType languageType = LanguageType.en_us)
        {
            try
            {
                XElement pQuery = null;
                short code = 0;
                string[] xpathList;
                // Segments are split on '/' when present, otherwise on '\', and each one is
                // trimmed.
                if (xpath.Contains("/"))
                {
                    xpathList = xpath.Split(new char[] { '/' }).Select(item => item.Trim()).ToArray();
                }
                else
                {
                    xpathList = xpath.Split(new char[] { '\\' }).Select(item => item.Trim()).ToArray();
                }

                var CheckVer = false;
                string ddfpath = null;
                // Segments before a section name also go into ddfpath. If more than one section
                // name appears, the last section fetched is the one searched.
                foreach (string item in xpathList)
                {
                    if (item == DDFDefine.PRODUCT || item == DDFDefine.PARAMETER || item == DDFDefine.COMMUNICATION || item == DDFDefine.REGISTER || item == DDFDefine.EXCEPTION)
                    {
                        CheckVer = true;
                        code = this.GetVersionNodeContent(item, version, out pQuery, languageType);
                    }
                    else if (CheckVer && !string.IsNullOrEmpty(item))
                    {
                        // Empty segments, left by leading, doubled or trailing separators, are
                        // dropped by these two branches.
                        ddfpath = ddfpath + "//" + item;
                    }
                    else if (!string.IsNullOrEmpty(item))
                    {
                        ddfpath = ddfpath + "//" + item;
                    }
                }

                // value stays null when the node or attribute is absent. The return code only
                // reflects the section lookup, so a null value can come back with SUCCESS_RC.
                if (CheckVer)
                {
                    // The attribute name is trimmed before the lookup.
                    value = pQuery?.XPathSelectElement(ddfpath)?.Attribute(attribute.Trim())?.Value;
                }
                else
                {
                    value = this.xmlDDF?.XPathSelectElement(ddfpath)?.Attribute(attribute.Trim())?.Value;
                }

                // Any non-negative inner code, including the initial 0 when no section was named,
                // becomes SUCCESS_RC.
                return code >= 0 ? SUCCESS_RC : code;
            }
            catch (Exception)
            {
                value = null;
                return ERROR_RC;
            }
        }


        /// <summary>
        /// 取得指定 xpath 的 XML Content
        /// </summary>
        /// <param name="xpath">XPath 的位置</param>
        /// <param name="nodeXML">Current Firmware 的 XML 節點</param>
        /// <returns> 
        /// SUCCESS_RC: success; FILEVERERROR_RC; ERROR_RC: parse exception
        /// </returns>
        public short GetNodeContentByXpath(string version, string xpath, out System.Xml.Linq.XElement nodeXML, LanguageType languageType = LanguageType.en_us)
        {
            try
            {
                XElement pQuery = null;
                string[] xpathList;

                // Unlike GetValueofAttrByXpath, segments are not trimmed here, so a space around a
                // section name stops it from being recognised.
                if (xpath.Contains("/"))
                {
                    xpathList = xpath.Split(new char[] { '/' });
                }
                else
                {
                    xpathList = xpath.Split(new char[] { '\\' });
                }

                short code = 0;
                var CheckVer = false;
                string ddfpath = null;
                
                // _count counts the segments after a section name; with none, the whole merged
                // section is returned instead of a search result.
                var _count = 0;
                foreach (string item in xpathList)
                {
                    if (item == DDFDefine.PRODUCT || item == DDFDefine.PARAMETER || item == DDFDefine.COMMUNICATION || item == DDFDefine.REGISTER || item == DDFDefine.EXCEPTION)
                    {
                        CheckVer = true;
                        code = this.GetVersionNodeContent(item, version, out pQuery, languageType);
                    }
                    else if (CheckVer && !string.IsNullOrEmpty(item))
                    {
                        ddfpath = ddfpath + "//" + item;
                        _count++;
                    }
                    else if (!string.IsNullOrEmpty(item))
                    {
                        ddfpath = ddfpath + "//" + item;
                    }
                }

                if (CheckVer && _count == 0)
                {
                    nodeXML = pQuery;
                }
                else if (CheckVer)
                {
                    // XPath over the merged copy; the first match in document order is returned,
                    // or null.
                    nodeXML = pQuery?.XPathSelectElement(ddfpath);
                }
                else
                {
                    // Without a section name, the node comes straight from the parser's tree, and
                    // the language change below rewrites its name attributes in place. Later reads
                    // of the same node therefore see the changed text. The result of that call is
                    // ignored, so this branch still gives SUCCESS_RC.
                    nodeXML = this.xmlDDF.XPathSelectElement(ddfpath);
                    this.XmlContentChangedLanguage(ref nodeXML, languageType);
                }

                // Only the section lookup's code is passed on; a missing node is reported as a
                // null nodeXML, not by the code.
                return code >= 0 ? SUCCESS_RC : code;
            }
            catch (Exception)
            {
                nodeXML = null;
                return ERROR_RC;
            }
        }

        /// <summary>
        /// 取得產品三視圖
        /// </summary>
        /// <param name="prodImg">產品型態</param>
        /// <returns>ErrorMessage</returns>
        public short GetProductImage(out ProdImage prodImg)
        {
            try
            {
                // 先拿到最新的firmwareVersion
                string newestVersion;
                // The newest stored version is used for every lookup below. The return codes of
                // these first two calls are not checked, and only the product-code lookup decides
                // the returned code.
                this.GetNewestVersion(out newestVersion);

                // 再拿到 ProductClass 字串內容
                string prodClassCode;
                this.GetProdClassCode(newestVersion, out prodClassCode);

                // 抓到ProductCode
                string productCode;
                var code = this.GetValueofAttrByXpath(newestVersion, DDFDefine.PRODIDENT_XPATH, DDFDefine.PRODUCT_CODE, out productCode);

                // Only the lower-case "0x" prefix is removed. A missing product code makes this
                // call throw, and the method returns ERROR_RC with prodImg null.
                string prodCode = productCode.Replace("0x", string.Empty);

                // File names are the class code, then the product code, then a suffix for each
                // view. For example, class "0006" with code "0x1A" gives "00061A.bmp",
                // "00061A_ProdIcon.png" and "00061A_ProdSV.png".
                string filenameSchematicView = prodClassCode + prodCode + ".bmp";
                string filenameFrontView = prodClassCode + prodCode + "_ProdIcon.png";
                string filenameSideView = prodClassCode + prodCode + "_ProdSV.png";

                // 路徑
                string root = DDFManager.DeviceDataPath;
                prodImg = new ProdImage();

                string res;
                // Each image sits under DeviceDataPath/DDF/<class code>/image/<view folder>. A
                // missing file leaves that view null instead of failing the call.
                res = Path.Combine(root, "DDF", prodClassCode, "image", "SchematicView", filenameSchematicView);
                prodImg.SchematicView = File.Exists(res) ? new BitmapImage(new Uri(res)) : null;

                res = Path.Combine(root, "DDF", prodClassCode, "image", "ProdIcon", filenameFrontView);
                prodImg.FrontView = File.Exists(res) ? new BitmapImage(new Uri(res)) : null;

                res = Path.Combine(root, "DDF", prodClassCode, "image", "ProdSV", filenameSideView);
                prodImg.SideView = File.Exists(res) ? new BitmapImage(new Uri(res)) : null;
                
                // The returned code comes from the product-code lookup alone.
                return code >= 0 ? SUCCESS_RC : code;
            }
            catch (Exception)
            {
                prodImg = null;
                return ERROR_RC;
            }
        }

        /// <summary>
        /// 取得所有的版本列表
        /// </summary>
        /// <param name="versionList">回傳版本資訊的列表</param>
        /// <returns>ErorrCode</returns>
        public short GetAllVersionList(out List<string> versionList)
        {
            try
            {
                versionList = new List<string>();

                // Takes every grandchild of the root that has a version attribute, so versions
                // from all sections go into one pool.
                var versions = from el in this.xmlDDF.Elements().Elements()
                                where el.Attribute(DDFDefine.FIRMWARE_VERSION) != null
                                select el;

                foreach (var element in versions)
                {
                    versionList.Add(element.Attribute(DDFDefine.FIRMWARE_VERSION).Value);
                }

                // Duplicates across sections are removed, then the list is sorted as text, so
                // "1.10" comes before "1.9".
                versionList = versionList.Distinct().ToList();
                versionList = versionList.OrderBy(x => x).ToList();
                return SUCCESS_RC;
            }
            catch (Exception)
            {
                versionList = null;
                return ERROR_RC;
            }
        }

        /// <summary>
        /// 取得目前最新的版本
        /// </summary>
        /// <param name="NewestVersion">最新版號</param>
        /// <returns>ErrorMessage</returns>
        public short GetNewestVersion(out string NewestVersion)
        {
            try
            {
                List<string> versionList;
                // The list's own return code is ignored. If it failed, the null list throws on the
                // next line and the catch returns ERROR_RC.
                this.GetAllVersionList(out versionList);

                versionList = versionList.OrderByDescending(x => x).ToList();
                // Sorting in descending order and taking index 0 gives the greatest version in
                // text order. An empty list throws here and gives ERROR_RC with a null version.
                NewestVersion = versionList[0];
                return SUCCESS_RC;
            }
            catch (Exception)
            {
                NewestVersion = null;
                return ERROR_RC;
            }
        }

        #endregion Public methods
        #region Private methods
        /// <summary>
        /// Replaces each attribute whose name ends with "name", in any case, with a sibling
        /// attribute of the same name plus "_CHT" (trimmed) or "_CHS" (untrimmed). Example:
        /// Name="Speed" with Name_CHT=" Rate " becomes Name="Rate" for zh_tw; an empty or absent
        /// sibling leaves the value as it was. Only descendants are scanned, so attributes on xElem
        /// itself never change, and en_us changes nothing. Returns false only when an exception is
        /// caught.
        /// </summary>
        private bool XmlContentChangedLanguage(ref XElement xElem, LanguageType languageType)
        {
            try
            {
                // A null element is not an error, and the method returns true.
                if (xElem != null)
                {
                    var name_Attrs = from el in xElem.Descendants().Attributes()
                                     where el.Name.ToString().EndsWith("name", StringComparison.OrdinalIgnoreCase)
                                     select el;

                    switch (languageType)
                    {
                        case LanguageType.en_us:
                            break;

                        case LanguageType.zh_tw:
                            foreach (var item in name_Attrs)
                            {
                                var temp = item.Parent?.Attribute(item?.Name?.ToString() + "_CHT")?.Value?.Trim();
                                if (temp != null)
                                {
                                    item.Value = temp != string.Empty ? temp : item.Value;
                                }
                            }
                            break;

                        case LanguageType.zh_CHS:
                            foreach (var item in name_Attrs)
                            {
                                var temp = item.Parent?.Attribute(item?.Name?.ToString() + "_CHS")?.Value;
                                if (temp != null)
                                {
                                    item.Value = temp != string.Empty ? temp : item.Value;
                                }
                            }
                            break;
                    }
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// ddf解密
        /// </summary>
        /// <returns>原始碼</returns>
        private string Decryption(string ddfPath)
        {
            string code_version, origianlCode;

            using (var sr = new StreamReader(ddfPath))
            {
                // The first line names the encoding format; everything after it, line breaks
                // included, is the encoded body.
                code_version = sr.ReadLine();
                origianlCode = sr.ReadToEnd();
            }

            // 取得原始碼
            origianlCode = GetOriginalCode(origianlCode, code_version);

            // The result is either the decoded XML text or the literal "Error".
            return origianlCode;
        }


        /// <summary>
        /// 取得原始碼。
        /// </summary>
        /// <param name="protectedXmlContent">有混亂演算法的字串</param>
        /// <param name="code_version">程式混亂演算法的版號</param>
        /// <returns>回傳原始碼，不支援的版號回傳 "Error"</returns>
        private static string GetOriginalCode(string protectedXmlContent, string code_version)
        {
            // Only the format lines "0.5" and "0.6" are accepted, compared exactly with no
            // trimming. Anything else returns "Error", which the constructor then fails to parse
            // as XML.
            if (code_version == "0.5")
            {
                // Format 0.5 is handled by GetOriginalCode05.
                return GetOriginalCode05(protectedXmlContent);
            }
            else if (code_version == "0.6")
            {
                // Format 0.6 is handled by GetOriginalCode06.
                return GetOriginalCode06(protectedXmlContent);
            }
            else
            {
                return "Error";
            }
        }


        /// <summary>
        /// 對受混亂演算法的字串轉成原始碼。
        /// </summary>
        /// <param name="protectedXmlContent">有混亂演算法的字串</param>
        /// <returns>原始碼</returns>
        private static string GetOriginalCode05(string protectedXmlContent)
        {
            try
            {
                // iNum counts the letters 'I', 'a' and 'n' in the whole body. The decimal text of
                // that count is expected to sit at character position iNum.
                int iNum = 0;

                for (int i = 0; i < protectedXmlContent.Length; i++)
                {
                    if (protectedXmlContent[i] == 'I' || protectedXmlContent[i] == 'a' || protectedXmlContent[i] == 'n')
                    {
                        iNum++;
                    }
                }

                // Example: a body with 12 such letters must hold "12" at characters 12 and 13. The
                // first 12 characters and everything from character 14 on are joined, which cuts
                // the marker out before base64 decoding.
                var TempFirstChar = protectedXmlContent.Substring(0, iNum);
                var TempString = protectedXmlContent.Substring(iNum + iNum.ToString().Length);

                // A marker that does not match gives "Error". A body too short to hold the marker
                // makes Substring throw, which also gives "Error" through the catch.
                if (protectedXmlContent.Substring(iNum, iNum.ToString().Length) == iNum.ToString())
                {
                    protectedXmlContent = TempFirstChar + TempString;
                }
                else
                {
                    return "Error";
                }

                // The rest is base64-decoded and read as UTF-8. Convert.FromBase64String ignores
                // white space, so the line breaks kept by ReadToEnd do not need removing.
                byte[] outputb = Convert.FromBase64String(protectedXmlContent);
                var orgStr = System.Text.Encoding.UTF8.GetString(outputb);

                return orgStr;
            }
            catch
            {
                // Any failure, invalid base64 included, returns "Error" instead of throwing.
                return "Error";
            }
        }

        /// <summary>
        /// 對受混亂演算法的字串轉成原始碼。
        /// </summary>
        /// <param name="protectedXmlContent">有混亂演算法的字串</param>
        /// <returns>原始碼</returns>
        private static string GetOriginalCode06(string protectedXmlContent)
        {
            try
            {
                // Same letter count, marker check and removal, base64 decoding and UTF-8 reading
                // as GetOriginalCode05, with the same "Error" results.
                int iNum = 0;

                for (int i = 0; i < protectedXmlContent.Length; i++)
                {
                    if (protectedXmlContent[i] == 'I' || protectedXmlContent[i] == 'a' || protectedXmlContent[i] == 'n')
                    {
                        iNum++;
                    }
                }

                var TempFirstChar = protectedXmlContent.Substring(0, iNum);
                var TempString = protectedXmlContent.Substring(iNum + iNum.ToString().Length);

                if (protectedXmlContent.Substring(iNum, iNum.ToString().Length) == iNum.ToString())
                {
                    protectedXmlContent = TempFirstChar + TempString;
                }
                else
                {
                    return "Error";
                }

                byte[] outputb = Convert.FromBase64String(protectedXmlContent);
                var orgStr = System.Text.Encoding.UTF8.GetString(outputb);

                return orgStr;
            }
            catch
            {
                return "Error";
            }
        }
        #endregion Private methods



        /// <summary>
        /// There is no unmanaged state. Disposing only drops the reference to the parsed tree so it
        /// can be collected, after which queries find no tree. A call with disposing false only
        /// sets the flag.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    this.xmlDDF = null;
                }

                this.disposedValue = true;
            }
        }

        public void Dispose()
        {
            // 請勿變更此程式碼。請將清除程式碼放入上方的 'Dispose(bool disposing)'。
            this.Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 取得product註冊檔裡參數群組列表
        /// </summary>
        /// <param name="parameterGroupList">回傳群組列表</param>
        /// <returns>ErrorMessage</returns>
        public short GetParameterGroupList(string version, out List<Group> parameterGroupList)
        {
            try
            {
                parameterGroupList = new List<Group>();

                XElement XMLiterationParameter;
                // Groups are built from the merged parameter section in English, so group names do
                // not follow the caller's language.
                var code = this.GetVersionNodeContent(DDFDefine.PARAMETER, version, out XMLiterationParameter, LanguageType.en_us);                
                // Every descendant of any Group element becomes a group, nested ones included, so
                // a nested element is also an entry of its own.
                var XMLGroup = from el in XMLiterationParameter.Descendants("Group").Descendants()
                               select el;

                // These are the children of the Param elements. Their names end in '-' and a
                // parameter number, which decides group membership below.
                var XMLParameterItem = from el in XMLiterationParameter.Descendants("Param").Elements()
                                       select el;

                foreach (var item in XMLGroup)
                {
                    string Item_X = ""; // Record Path.
                    string Item_Name = "";
                    
                    // Ancestors run from the group element up to the root of the merged section.
                    var XMLParentNames = from item_att in item.AncestorsAndSelf()
                                         select item_att;

                    string[] XMLParentNameItem = new string[XMLParentNames.Count()];
                    string[] XMLParentNameAtt = new string[XMLParentNames.Count()];

                    // Starting at Count - 4 leaves out the three outermost ancestors and walks
                    // down from there. Item_X joins element names and Item_Name joins their Name
                    // attributes with '\', ending at this element. Every element on that path
                    // needs a Name attribute, or the method throws and returns ERROR_RC.
                    for (int XMLParentcnt = XMLParentNames.Count() - 4; XMLParentcnt >= 0; XMLParentcnt--)
                    {
                        XMLParentNameItem[XMLParentNames.Count() - 1 - XMLParentcnt] = XMLParentNames.ElementAt(XMLParentcnt).Name.ToString();
                        XMLParentNameAtt[XMLParentNames.Count() - 1 - XMLParentcnt] = XMLParentNames.ElementAt(XMLParentcnt).Attribute("Name").Value;

                        // The first level written starts each string without a leading separator.
                        if (XMLParentcnt == XMLParentNames.Count() - 4)
                        {
                            Item_X += XMLParentNames.ElementAt(XMLParentcnt).Name.ToString();
                            Item_Name += XMLParentNames.ElementAt(XMLParentcnt).Attribute("Name").Value;
                        }
                        else
                        {
                            Item_X = Item_X + "\\" + XMLParentNames.ElementAt(XMLParentcnt).Name.ToString();
                            Item_Name = Item_Name + "\\" + XMLParentNames.ElementAt(XMLParentcnt).Attribute("Name").Value;
                        }
                    }

                    var parameter_group1 = new Group();
                    parameter_group1.Group_X = Item_X;
                    parameter_group1.GroupName = Item_Name;
                    // GroupAttr and ParamNo are required; if either is missing, the method throws
                    // and returns ERROR_RC.
                    parameter_group1.GroupAttr = item.Attribute("GroupAttr").Value;
                    parameter_group1.ParamNo = item.Attribute("ParamNo").Value;

                    parameter_group1.paramnumber = new List<int>();
                    // ParamNo lists ranges and single numbers joined by '|', so "1-3|7" expands to
                    // 1, 2, 3, 7, and a bare number is both start and end. An empty ParamNo gives
                    // an empty list. An empty piece, such as one left by a trailing '|', throws
                    // and ends in ERROR_RC.
                    if (parameter_group1.ParamNo != "")
                    {
                        string[] Paritem = parameter_group1.ParamNo.Split(new char[] { '|' });
                        for (int _cnt = 0; _cnt < Paritem.Count(); _cnt++)
                        {
                            int start = Convert.ToInt32(Paritem[_cnt].Split(new char[] { '-' }).First());
                            int end = Convert.ToInt32(Paritem[_cnt].Split(new char[] { '-' }).Last());

                            // A reversed range such as "5-3" adds nothing.
                            for (int _start = start; _start <= end; _start++)
                            {
                                parameter_group1.paramnumber.Add(_start);
                            }
                        }
                    }

                    parameterGroupList.Add(parameter_group1);
                }

                // A single shared group collects every parameter that no named group lists; it is
                // added only if at least one such parameter exists.
                var parameter_group = new Group();
                string ParamNo = null;

                foreach (XElement paramitem in XMLParameterItem)
                {
                    bool CheckFlg = false;
                    foreach (Group _groupitem in parameterGroupList)
                    {
                        // Membership is decided by the number after the last '-' in the element
                        // name. A non-numeric suffix throws and ends in ERROR_RC.
                        if (_groupitem.paramnumber.Exists(x => x == Convert.ToInt32(paramitem.Name.ToString().Split(new char[] { '-' }).Last())))
                        {
                            CheckFlg = true;
                            break;
                        }
                    }

                    if (!CheckFlg)
                    {
                        parameter_group.Group_X = "";
                        // GetAllParamofGroupContent checks for this name on the last group to emit
                        // it as the orphan group.
                        parameter_group.GroupName = "Orphans";
                        parameter_group.GroupAttr = "";

                        // Orphan numbers are appended in element order, each followed by '|', for
                        // example "3|4|5|9|".
                        ParamNo = ParamNo + paramitem.Name.ToString().Split(new char[] { '-' }).Last() + "|";

                    }
                }

                if (ParamNo != null)
                {
                    string[] sources = ParamNo.Split(new char[] { '|' });

                    var conticnt = 0;
                    var _leave = 0;

                    var tmp0 = int.MinValue;
                    var tmp1 = int.MinValue;

                    // The trailing '|' leaves an empty last entry, hence Length - 2 as the start
                    // of the last pair. Runs of consecutive numbers are joined into ranges:
                    // "3|4|5|9|" becomes "3-5|9". A lone number forms no pair and is taken as is.
                    if (sources.Length == 2)
                    {
                        // A single orphan such as "7|" splits into two entries and skips the loop
                        // below, which gives ParamNo "7".
                        parameter_group.ParamNo = sources[0];
                    }

                    // Example "1|3|4|6|": at _s = 0 the gap writes "1|". At _s = 1 the step is
                    // consecutive, so tmp0 = 3 and tmp1 = 4. At _s = 2 the final gap writes "3-4|"
                    // and then "6", giving "1|3-4|6". For "1|2|", the only step is consecutive and
                    // also the last, giving "1-2".
                    for (int _s = 0; _s < sources.Length - 2; _s++)
                    {
                        var tmp_s0 = Convert.ToInt32(sources[_s]);
                        var tmp_s1 = Convert.ToInt32(sources[_s + 1]);

                        // conticnt counts the consecutive steps in the current run; tmp0 and tmp1
                        // hold the run's first and last values.
                        if (tmp_s1 - tmp_s0 == 1)
                        {
                            conticnt++;
                            _leave = 0;

                            if (conticnt == 1)
                            {
                                tmp0 = Convert.ToInt32(sources[_s]);
                            }

                            tmp1 = Convert.ToInt32(sources[_s + 1]);

                            // A run that reaches the last number is closed here, because no later
                            // gap will close it.
                            if (_s + 1 == sources.Length - 2)
                            {
                                parameter_group.ParamNo = parameter_group.ParamNo + tmp0.ToString() + "-" + tmp1.ToString();
                            }
                        }
                        else
                        {
                            // _leave is 1 only on the first gap after a consecutive step, which
                            // signals that a run just ended and must be written as tmp0-tmp1.
                            _leave++;
                            conticnt = 0;

                            // At the first pair no run can be open yet, so a gap writes the first
                            // number on its own.
                            if (_s == 0)
                            {
                                parameter_group.ParamNo = parameter_group.ParamNo + tmp_s0.ToString() + "|";

                                if (_s + 1 == sources.Length - 2)
                                {
                                    parameter_group.ParamNo += tmp_s1.ToString();
                                }
                            }
                            else
                            {
                                // A middle gap either closes the run that led up to it or writes
                                // the lone number before the gap; the number after the gap is
                                // handled by the next step.
                                if (_s + 1 != sources.Length - 2)
                                {
                                    if (conticnt == 0 && _leave == 1)
                                    {
                                        parameter_group.ParamNo += tmp0.ToString() + "-" + tmp1.ToString() + "|";
                                    }
                                    else
                                    {
                                        parameter_group.ParamNo += tmp_s0.ToString() + "|";
                                    }
                                }
                                else
                                {
                                    // At the last gap, the run or number before it is written,
                                    // then the final number, which has no later step to write it.
                                    if (conticnt == 0 && _leave == 1)
                                    {
                                        parameter_group.ParamNo += tmp0.ToString() + "-" + tmp1.ToString() + "|";
                                        parameter_group.ParamNo += tmp_s1.ToString();
                                    }
                                    else
                                    {
                                        parameter_group.ParamNo += tmp_s0.ToString() + "|" + tmp_s1.ToString();
                                    }
                                }
                            }
                        }
                    }

                    parameter_group.paramnumber = new List<int>();

                    if (!string.IsNullOrEmpty(parameter_group.ParamNo))
                    {
                        // The compressed text is expanded back into numbers, dropping the empty
                        // entry a trailing '|' would leave.
                        string[] Paritem = parameter_group.ParamNo.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                        for (int _cnt = 0; _cnt < Paritem.Count(); _cnt++)
                        {
                            int start = Convert.ToInt32(Paritem[_cnt].Split(new char[] { '-' }).First());
                            int end = Convert.ToInt32(Paritem[_cnt].Split(new char[] { '-' }).Last());

                            for (int _start = start; _start <= end; _start++)
                            {
                                parameter_group.paramnumber.Add(_start);
                            }
                        }

                        // Added last, after every named group.
                        parameterGroupList.Add(parameter_group);
                    }
                }

                // Only the merge code of the parameter section is reported; problems in building
                // the groups end in the catch.
                return code >= 0 ? SUCCESS_RC : code;
            }
            catch (Exception)
            {
                parameterGroupList = null;
                return ERROR_RC;
            }
        }

        /// <summary>
        /// 用群組取得群組下所有的參數
        /// </summary>
        /// <param name="parameterXml">回傳群組下所有參數的清單</param>
        /// <returns>ErrorMessage</returns>
        public short GetAllParamofGroupContent(string version, out XElement parameterXml, LanguageType languageType = LanguageType.en_us)
        {
            try
            {
                var bitparalist = new List<bitPara>();
                // Reads the raw, unmerged product section. If the product identity or its
                // ProdClass attribute is missing, this throws and the method returns ERROR_RC.
                var prodClass = this.xmlDDF.Element(DDFDefine.PRODUCT).Element(DDFDefine.ORIGINAL_VERSION).Element(DDFDefine.PRODUCT_IDENTITY).Attribute("ProdClass").Value;

                parameterXml = new XElement(DDFDefine.PARAMETER);
                XElement XML_Max_Parameter;
                // Parameter details come from the merged section in the caller's language, while
                // the group list below is built in English.
                var code = this.GetVersionNodeContent(DDFDefine.PARAMETER, version, out XML_Max_Parameter, languageType);

                int Group_Serial = 0;
                List<Group> XML_Max_Group = new List<Group>();
                // Its return code is ignored. On failure the list is null, and the group loop
                // throws into the catch.
                this.GetParameterGroupList(version, out XML_Max_Group);

                string str_prodclass;
                // The product class decides which source attribute becomes Attribute in
                // changeParamXAttrName.
                this.GetValueofAttrByXpath(version, DDFDefine.PRODUCT_IDENTITY, DDFDefine.PRODUCT_CLASS, out str_prodclass);

                // Param參數
                var XMLParameterItem = from el in XML_Max_Parameter.Descendants("Param").Elements()
                                       select el;

                // 輪詢參數
                var XMLCheckParItem = from el in XML_Max_Parameter.Descendants("CheckPar").Elements()
                                      select el;

                // 下拉式參數
                var XMLComboParItem = from el in XML_Max_Parameter.Descendants("ComboPar").Elements()
                                     select el;

                // 關連參數
                var XMLAssociationParItem = from el in XML_Max_Parameter.Descendants("AssocPar").Elements()
                                            select el;

                // 位元參數
                var XMLBitParItem = from el in XML_Max_Parameter.Descendants("BitPar").Elements()
                                    select el;

                // 位元下拉式參數
                var XMLBitComboParItem = from el in XML_Max_Parameter.Descendants("BitComboPar").Elements()
                                         select el;


                // 這一段是要抓出，那些參數有包含位元參數。
                for (int i = 0; i < XMLBitParItem.Count(); i++)
                {
                    // Records the parameter number and position of each BitPar child. A Param with
                    // bit children is then found by its number, and its BitPar element is reached
                    // at the same position.
                    var bitpara = new bitPara();

                    bitpara.ParamIdx = XMLBitParItem.ElementAt(i).Name.ToString().Split(new char[] { '-' }).Last();
                    bitpara.BitParIdx = i.ToString();
                    bitparalist.Add(bitpara);
                }

                // 將Param依照群組建立原件
                for (int i = 0; i < XML_Max_Group.Count(); i++)
                {
                    // Groups with an empty ParamNo produce no element and do not use up an Id.
                    if (!string.IsNullOrEmpty(XML_Max_Group[i].ParamNo))
                    {
                        // 本方案所假設的條件。群組中可以有重複的參數。就是一個參數可以出現在不同的群組。
                        System.Xml.Linq.XElement XMLGroup;
                        // Only the final group can be the orphan group, which matches where
                        // GetParameterGroupList places it.
                        if (i == XML_Max_Group.Count() - 1 && XML_Max_Group[i].GroupName == "Orphans")
                        {
                            XMLGroup = new XElement("OrphanParameterGroup");
                        }
                        else
                        {
                            XMLGroup = new XElement("ParameterGroup");
                        }

                        // Id counts emitted groups from 0; ParameterItems keeps the range text,
                        // such as "1-3|7".
                        XMLGroup.SetAttributeValue("Id", Group_Serial);
                        XMLGroup.SetAttributeValue("Name", XML_Max_Group[i].GroupName);
                        XMLGroup.SetAttributeValue("Attribute", XML_Max_Group[i].GroupAttr);
                        XMLGroup.SetAttributeValue("ParameterItems", XML_Max_Group[i].ParamNo);
                        Group_Serial++;

                        // Parameters follow the order of the group's expanded numbers, and the
                        // same parameter may appear in several groups.
                        foreach (int paramnumitem in XML_Max_Group[i].paramnumber)
                        {
                            foreach (XElement XMLParameteritem in XMLParameterItem)
                            {
                                var paramIdx = XMLParameteritem.Name.ToString().Split(new char[] { '-' }).Last();
                                var DdfIdxItem = paramIdx;

                                // A Param child matches when the part of its name before the first
                                // '-' is "Param" and the number after the last '-' equals the
                                // group's number; for a name such as "Param-7", both parts come
                                // from the same split.
                                if (XMLParameteritem.Name.ToString().Split(new char[] { '-' }).First() == "Param" && paramIdx == paramnumitem.ToString())
                                {
                                    System.Xml.Linq.XElement XMLparam;

                                    // A parameter with bit children is emitted as a ParentParam
                                    // carrying the parameter's own attributes, followed by one
                                    // Param for each bit child. The single-Param path below is
                                    // then skipped.
                                    if (bitparalist.Exists(x => x.ParamIdx == paramIdx))
                                    {
                                        XMLparam = new XElement("ParentParam");
                                        XMLparam.SetAttributeValue("DdfId", DdfIdxItem);

                                        // The parent's original attributes are kept so that each
                                        // bit child can start from them.
                                        var XMLParentAtt = new List<XAttribute>();

                                        foreach (var attritem in XMLParameteritem.Attributes())
                                        {
                                            XMLParentAtt.Add(attritem);
                                            this.changeParamXAttrName(str_prodclass, attritem, ref XMLparam);
                                        }

                                        XMLGroup.Add(XMLparam);                                        

                                        // FindIndex returns the position of the first matching
                                        // entry. Because the list and XMLBitParItem were filled in
                                        // the same order, that position also selects the BitPar
                                        // element.
                                        foreach (var bitparitem in XMLBitParItem.ElementAt(bitparalist.FindIndex(x => x.ParamIdx == paramIdx)).Elements())
                                        {
                                            // A bit's DdfId is the parameter number, a dot, and
                                            // the bit child's own number, such as "7.3".
                                            DdfIdxItem = paramIdx + "." + bitparitem.Name.ToString().Split(new char[] { '-' }).Last();

                                            XMLparam = new XElement("Param");
                                            XMLparam.SetAttributeValue("DdfId", DdfIdxItem);

                                            // Parent attributes are applied first and the bit
                                            // child's own attributes after them, so a bit
                                            // attribute with the same output name overrides the
                                            // parent's.
                                            foreach (var atrr_item in XMLParentAtt)
                                            {
                                                this.changeParamXAttrName(str_prodclass, atrr_item, ref XMLparam);
                                            }

                                            foreach (var attritem in bitparitem.Attributes())
                                            {
                                                this.changeParamXAttrName(str_prodclass, attritem, ref XMLparam);
                                            }

                                            // Associations are looked up by the parent parameter
                                            // number, so every bit child of a parameter gets the
                                            // same association groups.
                                            this.associationPar(XMLAssociationParItem, paramnumitem, ref XMLparam);

                                            foreach (var XMLBitcomboPartem in XMLBitComboParItem)
                                            {
                                                // A bit's combo items come from the BitComboPar
                                                // element with the same parameter number, and inside
                                                // it from the child whose number matches the bit
                                                // child's.
                                                if (XMLBitcomboPartem.Name.ToString().Split(new char[] { '-' }).Last() == paramnumitem.ToString())
                                                {
                                                    foreach (var XMLBitcomboitem in XMLBitcomboPartem.Elements())
                                                    {
                                                        if (XMLBitcomboitem.Name.ToString().Split(new char[] { '-' }).Last() == bitparitem.Name.ToString().Split(new char[] { '-' }).Last())
                                                        {
                                                            // 判斷是否需要自動產生列舉值
                                                            // false: 值由XML來決定
                                                            // true: 值由Serial No.(0開始遞增)決定
                                                            var flg = 0;

                                                            // Each combo child becomes a ComboboxItem whose Key
                                                            // is that child's Name attribute.
                                                            foreach (var XMLComboItemitem in XMLBitcomboitem.Elements())
                                                            {
                                                                var XMLComboItem = new XElement("ComboboxItem");
                                                                XMLComboItem.SetAttributeValue("Key", XMLComboItemitem.Attribute("Name").Value);

                                                                // Example: items with Index "", "", "5", "" get the
                                                                // values 0, 1, 5, 6, because a given Index resets
                                                                // the counter to one past it. A missing Index
                                                                // attribute throws and ends in ERROR_RC.
                                                                if (!string.IsNullOrEmpty(XMLComboItemitem.Attribute("Index").Value))
                                                                {
                                                                    XMLComboItem.SetAttributeValue("Value", XMLComboItemitem.Attribute("Index").Value);
                                                                    flg = Convert.ToInt32(XMLComboItemitem.Attribute("Index").Value) + 1;
                                                                }
                                                                else
                                                                {
                                                                    XMLComboItem.SetAttributeValue("Value", flg++.ToString());
                                                                }

                                                                XMLparam.Add(XMLComboItem);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            // Each bit child's Param follows the ParentParam
                                            // inside the same group.
                                            XMLGroup.Add(XMLparam);
                                        }

                                        continue;
                                    }

                                    // Parameter中的一筆參數
                                    XMLparam = new XElement("Param");
                                    // A plain parameter keeps its number alone as DdfId.
                                    XMLparam.SetAttributeValue("DdfId", DdfIdxItem);

                                    // Parameter中的一筆參數的原始屬性內容
                                    foreach (var attritem in XMLParameteritem.Attributes())
                                    {
                                        // Source attributes are renamed for the output, and some
                                        // are dropped depending on the product class.
                                        this.changeParamXAttrName(str_prodclass, attritem, ref XMLparam);
                                    }

                                    // CheckPar的內容
                                    foreach (var XMLCheckParameteritem in XMLCheckParItem)
                                    {
                                        // When several CheckPar entries match, the Name of the
                                        // last one is kept.
                                        if (XMLCheckParameteritem.Name.ToString().Split(new char[] { '-' }).First() == "Param" && XMLCheckParameteritem.Name.ToString().Split(new char[] { '-' }).Last() == paramnumitem.ToString())
                                        {
                                            XMLparam.SetAttributeValue("CheckboxName", XMLCheckParameteritem.Attribute("Name").Value);
                                        }
                                    }
                                                                        
                                    // combobox的內容
                                    foreach (var XMLComboPartem in XMLComboParItem)
                                    {
                                        // Combo values use the same numbering as the bit combo
                                        // items above; if several ComboPar elements match, all of
                                        // them add their items.
                                        if (XMLComboPartem.Name.ToString().Split(new char[] { '-' }).First() == "Param" && XMLComboPartem.Name.ToString().Split(new char[] { '-' }).Last() == paramnumitem.ToString())
                                        {
                                            // 判斷是否需要自動產生列舉值
                                            // false: 值由XML來決定
                                            // true: 值由Serial No.(0開始遞增)決定
                                            var flg = 0;

                                            foreach (var XMLComboItemitem in XMLComboPartem.Elements())
                                            {
                                                var XMLComboItem = new XElement("ComboboxItem");
                                                XMLComboItem.SetAttributeValue("Key", XMLComboItemitem.Attribute("Name").Value);

                                                if (!string.IsNullOrEmpty(XMLComboItemitem.Attribute("Index").Value))
                                                {
                                                    XMLComboItem.SetAttributeValue("Value", XMLComboItemitem.Attribute("Index").Value);
                                                    flg = Convert.ToInt32(XMLComboItemitem.Attribute("Index").Value) + 1;
                                                }
                                                else
                                                {
                                                    XMLComboItem.SetAttributeValue("Value", flg++.ToString());
                                                }

                                                XMLparam.Add(XMLComboItem);
                                            }
                                        }
                                    }

                                    // AssociationPar的內文 
                                    this.associationPar(XMLAssociationParItem, paramnumitem, ref XMLparam);

                                    // Added once for each matching Param child, in the order the
                                    // children appear.
                                    XMLGroup.Add(XMLparam);
                                }
                            }
                        }

                        parameterXml.Add(XMLGroup);
                    }
                }

                var path = @"/UserDefine/PLC/ParamRW";
                // The PLC read/write list is merged through GetVersionIterationContent and
                // appended after all groups. If it is missing, xmlIteration is null and Add
                // ignores null content.
                var code1 = this.GetVersionIterationContent(path, version, out var xmlIteration);

                parameterXml.Add(xmlIteration);
                // A failure from the parameter merge takes priority. Otherwise the read/write
                // list's code decides, for example CANNOTFINDFILE_RC when that path is absent.
                code = code < 0 ? code : code1;
                return code >= 0 ? SUCCESS_RC : code;
            }
            catch (Exception exc)
            {
                parameterXml = null;
                // Shows the exception text in a WPF message box before returning, so a failure
                // here has a visible UI side effect.
                System.Windows.MessageBox.Show(exc.Message);
                return ERROR_RC;
            }
        }
        /// <summary>
        /// 給予Atttribute的Name欄位名稱進行替換的動作
        /// </summary>
        /// <param name="prodClass">產品類別</param>
        /// <param name="attritem">Parameter底下的屬性</param>
        /// <param name="XMLParam">Parameter底下的屬性要替換</param>
        private void changeParamXAttrName(string prodClass, XAttribute attritem, ref XElement XMLParam)
        {
            // Copies one attribute under the output name used in the parameter XML.
            // SetAttributeValue replaces any earlier value under the same name.
            switch (attritem.Name.ToString())
            {
                case "Name": XMLParam.SetAttributeValue("Description", attritem.Value); break;
                case "Field": XMLParam.SetAttributeValue("FieldType", attritem.Value); break;
                case "Max": XMLParam.SetAttributeValue("Maximum", attritem.Value); break;
                case "Min": XMLParam.SetAttributeValue("Minimum", attritem.Value); break;
                case "HlpLink": XMLParam.SetAttributeValue("HlpLinkFileName", attritem.Value); break;
                case "UnitName": XMLParam.SetAttributeValue("Unit", attritem.Value); break;
                case "FieldAttr": XMLParam.SetAttributeValue("FieldAttribute", attritem.Value); break;
                // ParamAttr is kept only for classes ASD and ASDA, and CmdAttr only for VFD; for
                // other classes the attribute is dropped.
                case "ParamAttr": if (prodClass == "ASD" || prodClass == "ASDA") { XMLParam.SetAttributeValue("Attribute", attritem.Value); } break;
                case "CmdAttr": if (prodClass == "VFD") { XMLParam.SetAttributeValue("Attribute", attritem.Value); } break;
                default:
                    XMLParam.SetAttributeValue(attritem.Name, attritem.Value);
                    break;
            }
        }

        /// <summary>
        /// 將Association XElement的 Attribute.Name部分改掉
        /// </summary>
        /// <param name="attritem">XElement的 Attribute</param>
        /// <param name="XMLAssociationItem">要被改的candidate XElement。傳入傳出。</param>
        private void changeAssocParXAttrName(XAttribute attritem, ref XElement XMLAssociationItem)
        {
            // ComboGrpNo is dropped, and any other name not listed is copied as it is.
            switch (attritem.Name.ToString())
            {
                case "SrcValue1": XMLAssociationItem.SetAttributeValue("SrcValueText1", attritem.Value); break;
                case "SrcValue2": XMLAssociationItem.SetAttributeValue("SrcValueText2", attritem.Value); break;
                case "DstValue": XMLAssociationItem.SetAttributeValue("DstValueText", attritem.Value); break;
                case "ComboGrpNo": break;
                default:
                    XMLAssociationItem.SetAttributeValue(attritem.Name, attritem.Value);
                    break;
            }
        }


        /// <summary>
        /// 把AssociationPar這一系列的參數呈現在XML裡。
        /// </summary>
        /// <param name="AssocParElements">Association(以上是originalXML)</param>
        /// <param name="paramnumitem">原始Param的參數元素名稱</param>
        /// <param name="XMLParam">要被塞AssociationPar元素的XMLParam</param>
        private void associationPar(IEnumerable<XElement> AssocParElements, int paramnumitem, ref XElement XMLParam)
        {
            // Every AssocPar entry whose SrcParamNo equals the parameter number adds its own
            // AssociationGroup, so one parameter can get several. An entry without SrcParamNo
            // throws into the caller's catch.
            foreach (var assocParItem in AssocParElements)
            {
                // 找出和原始Param參數一樣
                if (assocParItem.Attribute("SrcParamNo").Value == paramnumitem.ToString())
                {
                    // DstParamNo uses the same range text as ParamNo, so "10-12|15" gives items
                    // for 10, 11, 12 and 15. An empty string gives a group with no items.
                    var AssocItemStr = assocParItem.Attribute("DstParamNo").Value;
                    var Assocparamnumber = new List<int>();

                    // 作資料整理，範圍類型或列舉類型的參數全部拆成單一值來保存
                    if (AssocItemStr != "")
                    {
                        // A trailing '|' leaves an empty piece, which throws on conversion.
                        string[] Paritem = AssocItemStr.Split(new char[] { '|' });
                        for (int _cnt = 0; _cnt < Paritem.Count(); _cnt++)
                        {
                            int start = Convert.ToInt32(Paritem[_cnt].Split(new char[] { '-' }).First());
                            int end = Convert.ToInt32(Paritem[_cnt].Split(new char[] { '-' }).Last());

                            for (int _start = start; _start <= end; _start++)
                            {
                                Assocparamnumber.Add(_start);
                            }
                        }
                    }

                    // 關聯參數中的關聯集合群組
                    var XMLassociationgroup = new XElement("AssociationGroup");

                     // 從關聯參數數量來建立集合中的一筆關聯
                    foreach (int assocparamnumitem in Assocparamnumber)
                    {
                        // Each item copies DstBitNo and DstGroupNo from the entry unchanged and
                        // differs only in DstParamNo; a missing attribute throws.
                        var XMLAssociationItem = new XElement("AssociationItem");
                        XMLAssociationItem.SetAttributeValue("DstBitNo", assocParItem.Attribute("DstBitNo").Value);
                        XMLAssociationItem.SetAttributeValue("DstParamNo", assocparamnumitem.ToString());
                        XMLAssociationItem.SetAttributeValue("DstGroupNo", assocParItem.Attribute("DstGroupNo").Value);
                        XMLassociationgroup.Add(XMLAssociationItem);
                    }

                    // 處理AssociationItem的Atrribute(Name)的部分
                    foreach (var attritem in assocParItem.Attributes())
                    {
                        // The three per-item attributes are left out here. The rest describe the
                        // whole group and are renamed onto the AssociationGroup.
                        if (attritem.Name != "DstBitNo" && attritem.Name != "DstParamNo" && attritem.Name != "DstGroupNo")
                        {
                            this.changeAssocParXAttrName(attritem, ref XMLassociationgroup);
                        }
                    }

                    XMLParam.Add(XMLassociationgroup);
                }
            }
        }






        /// <summary>
        /// 取得產品類別碼
        /// </summary>
        /// <param name="prodClassCode">回傳產品類別碼</param>
        /// <returns>ErrorMessage</returns>
        public short GetProdClassCode(string version, out string prodClassCode)
        {
            try
            {
                XElement XML_Doc_Prod;
                // The class is read from the merged product section in English.
                var code = this.GetVersionNodeContent(DDFDefine.PRODUCT, version, out XML_Doc_Prod, LanguageType.en_us);

                var prodclass = from el in XML_Doc_Prod.Descendants(DDFDefine.PRODUCT_IDENTITY).Attributes()
                                where el.Name == "ProdClass"
                                select el;

                // Single throws when there is no ProdClass attribute or more than one, which gives
                // ERROR_RC rather than CANNOTFIND_RC. An empty value gives CANNOTFIND_RC.
                if (prodclass.Single().Value != "")
                {
                    // Maps the class name to a fixed four-character code, with ASD and ASDA
                    // sharing one. An unlisted class gives null together with a success code.
                    switch (prodclass.Single().Value)
                    {
                        case "ASDA": prodClassCode = "0003"; break;
                        case "ASD": prodClassCode = "0003"; break;
                        case "VFD": prodClassCode = "0006"; break;
                        case "HMI": prodClassCode = "0004"; break;
                        case "PLC": prodClassCode = "0001"; break;
                        case "DPM": prodClassCode = "000B"; break;
                        case "Unknown": prodClassCode = "0000"; break;
                        default: prodClassCode = null; break;
                    }

                    return code >= 0 ? SUCCESS_RC : code;
                }
                else
                {
                    prodClassCode = null;
                    return CANNOTFIND_RC;
                }
            }
            catch (Exception)
            {
                prodClassCode = null;
                return ERROR_RC;
            }
        }

        /// <summary>
        /// 取得裝置適合安裝的區域類型
        /// </summary>
        /// <param name="locType"> 
        /// LocationType, 1:Inside a Control Cabinet
        /// 2:Anywhere Local Controlled Environment
        /// 3:In or Outside of Control Cabinet
        /// 4:Generate Functional Safety
        /// </param>
        /// <returns>ErrorMessage</returns>
        public short GetLocationType(string version, out int locType)
        {
            try
            {
                XElement XML_Doc_Prod;
                var code = this.GetVersionNodeContent(DDFDefine.PRODUCT, version, out XML_Doc_Prod, LanguageType.en_us);

                var prodclass = from el in XML_Doc_Prod.Descendants(DDFDefine.INSTALL_LIMIT).Attributes()
                                where el.Name == "LocationType"
                                select el;

                // Exactly one LocationType must be present; none, or more than one, gives -1 and
                // CANNOTFIND_RC.
                if (prodclass.Count() == 1)
                {
                    // A non-numeric value throws and gives -1 with ERROR_RC.
                    locType = Convert.ToInt32(prodclass.ElementAt(0).Value);
                    return code >= 0 ? SUCCESS_RC : code;
                }
                else
                {
                    locType = -1;
                    return CANNOTFIND_RC;
                }
            }
            catch (Exception)
            {
                locType = -1;
                return ERROR_RC;
            }
        }

        /// <summary>
        /// 取得指定類型的相關文件
        /// </summary>
        /// <param name="docType">DocumentType</param>
        /// <param name="documents">相關文件清單</param>
        /// <returns>ErrorMessage</returns>
        public short GetSpecifiedDocumentList(string version, DocumentType docType, out List<string> documents)
        {
            try
            {
                // 整個Document而言，因為只取得通用型的文文件彙整清單，所以預設擴充類型為NULL
                XElement XML_Doc_Prod;
                var code = this.GetVersionNodeContent(DDFDefine.PRODUCT, version, out XML_Doc_Prod, LanguageType.en_us);

                // Documents are the children of each Documents element under ProdDescr in the
                // merged product section.
                var Doc_Items = from el in XML_Doc_Prod.Descendants("ProdDescr").Elements("Documents").Elements()
                                select el;

                documents = new List<string>();
                foreach (var item in Doc_Items)
                {
                    // Type is trimmed and compared as text against the enum's integer value; only
                    // entries with a Title are listed, and the title is trimmed.
                    if (item?.Attribute("Type")?.Value.Trim() == ((int)docType).ToString())
                    {
                        if (item != null)
                        {
                            if (item.Attribute("Title")?.Value != null)
                            {
                                documents.Add(item?.Attribute("Title")?.Value?.Trim());
                            }
                        }
                    }
                }

                return code >= 0 ? SUCCESS_RC : code;
            }
            catch (Exception)
            {
                documents = null;
                return ERROR_RC;
            }
        }

        /// <summary>
        /// 取得特定文件列表透過通訊方式
        /// </summary>
        /// <param name="docType">文件類別</param>
        /// <param name="extFProtocolType">擴充協定類別</param>
        /// <param name="documents">文件列表，空白表示沒有文件</param>
        /// <returns>ErrorMessage</returns>
        public short GetSpecifiedDocumentList(string version, DocumentType docType, ExtFileProtocolType extFProtocolType, out List<string> documents)
        {
            try
            {
                XElement XML_Doc_Prod;
                var code = this.GetVersionNodeContent(DDFDefine.PRODUCT, version, out XML_Doc_Prod, LanguageType.en_us);

                var Doc_Items = from el in XML_Doc_Prod.Descendants("ProdDescr").Elements("Documents").Elements()
                                select el;

                documents = new List<string>();
                foreach (var item in Doc_Items)
                {
                    if (item?.Attribute("Type")?.Value?.Trim() == ((int)docType).ToString())
                    {
                        // An entry must match both Type and ProtocolType; a matching entry without
                        // Title adds null to the list.
                        if (item?.Attribute("ProtocolType")?.Value?.Trim() == ((int)extFProtocolType).ToString())
                        {
                            documents.Add(item?.Attribute("Title")?.Value?.Trim());
                        }
                    }
                }

                return code >= 0 ? SUCCESS_RC : code;
            }
            catch (Exception)
            {
                documents = null;
                return ERROR_RC;
            }
        }

        /// <summary>
        /// 取得特定文件列表透過通訊方式
        /// </summary>
        /// <param name="docType">文件類別</param>
        /// <param name="extFProtocolType">擴充協定類別</param>
        /// <param name="workMode">
        /// 工作模式
        /// 目前只有CANopen會用到
        /// </param>
        /// <param name="documents">文件列表，空白表示沒有文件</param>
        /// <returns>ErrorMessage</returns>
        public short GetSpecifiedDocumentList(string version, DocumentType docType, ExtFileProtocolType extFProtocolType, WorkingMode workMode, out List<string> documents)
        {
            try
            {
                XElement XML_Doc_Prod;
                var code = this.GetVersionNodeContent(DDFDefine.PRODUCT, version, out XML_Doc_Prod, LanguageType.en_us);

                var Doc_Items = from el in XML_Doc_Prod.Descendants("ProdDescr").Elements("Documents").Elements()
                                select el;

                documents = new List<string>();

                foreach (var item in Doc_Items)
                {
                    // WorkMode is checked only for CANopen; for every other protocol, this
                    // overload behaves like the one without workMode.
                    if (extFProtocolType == ExtFileProtocolType.CANopen)
                    {
                        if (item?.Attribute("Type")?.Value?.Trim() == ((int)docType).ToString())
                        {
                            if (item?.Attribute("ProtocolType")?.Value?.Trim() == ((int)extFProtocolType).ToString())
                            {
                                if (item?.Attribute("WorkMode")?.Value?.Trim() == ((int)workMode).ToString())
                                {
                                    documents.Add(item?.Attribute("Title")?.Value?.Trim());
                                }
                            }
                        }
                    }
                    else
                    {
                        if (item?.Attribute("Type")?.Value?.Trim() == ((int)docType).ToString())
                        {
                            if (item?.Attribute("ProtocolType")?.Value?.Trim() == ((int)extFProtocolType).ToString())
                            {
                                documents.Add(item?.Attribute("Title")?.Value?.Trim());
                            }
                        }
                    }
                }

                return code >= 0 ? SUCCESS_RC : code;
            }
            catch (Exception)
            {
                documents = null;
                return ERROR_RC;
            }
        }

        /// <summary>
        /// 取得Qip檔名
        /// </summary>
        /// <param name="qipCode">QIP代碼</param>
        /// <returns>ErrorMessage</returns>
        public short GetQIPCode(string version, out string qipCode)
        {
            try
            {
                XElement XML_Doc_Prod;
                var code = this.GetVersionNodeContent(DDFDefine.PRODUCT, version, out XML_Doc_Prod, LanguageType.en_us);

                var prodclass = from el in XML_Doc_Prod.Descendants(DDFDefine.PRODUCT_IDENTITY).Attributes()
                                where el.Name == "ProdClass"
                                select el;

                var prodCode = from el in XML_Doc_Prod.Descendants(DDFDefine.PRODUCT_IDENTITY).Attributes()
                               where el.Name == "ProdCode"
                               select el;

                // ProdClass and ProdCode must each appear exactly once, or Single throws and the
                // result is ERROR_RC. Either value being empty gives CANNOTFIND_RC.
                if (!string.IsNullOrEmpty(prodclass?.Single()?.Value))
                {
                    if (!string.IsNullOrEmpty(prodCode?.Single()?.Value))
                    {
                        string prodclassitem = prodclass.Single().Value;
                        // The product code is upper-cased and its "0X" prefix removed, so "0x1a"
                        // becomes "1A".
                        string prodcodeitem = prodCode.Single().Value.ToUpper().Replace("0X", "");

                        // Class prefixes are the same as in GetProdClassCode, except that
                        // "Unknown" is not listed and gives null with a success code.
                        switch (prodclassitem)
                        {
                            case "ASDA": qipCode = "0003" + prodcodeitem; break;
                            case "ASD": qipCode = "0003" + prodcodeitem; break;
                            case "VFD": qipCode = "0006" + prodcodeitem; break;
                            case "HMI": qipCode = "0004" + prodcodeitem; break;
                            case "PLC": qipCode = "0001" + prodcodeitem; break;
                            case "DPM": qipCode = "000B" + prodcodeitem; break;
                            default: qipCode = null; break;
                        }

                        return code >= 0 ? SUCCESS_RC : code;
                    }
                }

                qipCode = null;

                return CANNOTFIND_RC;
            }
            catch (Exception)
            {
                qipCode = null;
                return ERROR_RC;
            }
        }

        /// <summary>
        /// 取得暫存器類型bit.word格式
        /// </summary>
        /// <param name="registerList">回傳暫存集合</param>
        /// <returns>ErrorMessage</returns>
        public short GetRegisterList(string version, out List<RegisterUnit> registerList)
        {
            try
            {
                registerList = new List<RegisterUnit>();

                XElement xelement;
                // Registers are read from the merged register section in English.
                var code = this.GetVersionNodeContent(DDFDefine.REGISTER, version, out xelement, LanguageType.en_us);

                // Only DeviceTable children whose names contain "Device-" are read.
                var register_Item = from el in xelement.Descendants("DeviceTable").Elements()
                                    where el.Name.ToString().Contains("Device-")
                                    select el;

                foreach (var deviceItem in register_Item)
                {
                    RegisterUnit register;

                    // For ObjType "2" (trimmed), two units are built from the same element, a bit
                    // unit and a word unit, and the word unit is added to the list first. Any
                    // other ObjType gives a single unit as constructed.
                    if (deviceItem.Attribute("ObjType")?.Value?.Trim() == "2")
                    {
                        // Bit格式
                        register = new RegisterUnit(deviceItem);
                        register.Type = Type.BIT;
                        // Dotted addressing is allowed only for the devices named X, Y, D and L.
                        register.CanDot = register.DeviceName == "X" || register.DeviceName == "Y" || register.DeviceName == "D" || register.DeviceName == "L" ? true : false;
                        var _ai = new List<RegisterUnit.AddressInfo>();

                        // 只留下離散相關的內容
                        foreach (var _ai_item in register.AddressInfoList)
                        {
                            // The bit unit keeps only address entries whose access code is 0 or
                            // discrete inputs.
                            if ((int)_ai_item.DataModel.AccessCode == 0 || _ai_item.DataModel.AccessCode == AccessCode.DISCRETEINPUTS)
                            {
                                _ai.Add(_ai_item);
                            }
                        }

                        register.AddressInfoList = _ai;

                        // Word格式
                        var reg_word = new RegisterUnit(deviceItem)
                        {
                            Type = Type.WORD,
                            CanDot = false
                        };

                        var _ai_word = new List<RegisterUnit.AddressInfo>();

                        // 只留下暫存相關的內容
                        foreach (var _ai_wrd_item in reg_word.AddressInfoList)
                        {
                            // The word unit keeps only input-register and holding-register
                            // entries, and it never allows dotted addressing.
                            if (_ai_wrd_item.DataModel.AccessCode == AccessCode.INPUTREGISTERS || _ai_wrd_item.DataModel.AccessCode == AccessCode.HOLDINGREGISTERS)
                            {
                                _ai_word.Add(_ai_wrd_item);
                            }
                        }

                        reg_word.AddressInfoList = _ai_word;
                        registerList.Add(reg_word);
                    }
                    else
                    {
                        // Word格式
                        register = new RegisterUnit(deviceItem);
                    }

                    // Adds the bit unit, or for other ObjTypes the single unit, after any word
                    // unit.
                    registerList.Add(register);
                }

                // Only the section lookup's code is passed on; errors while building units end in
                // the catch.
                return code >= 0 ? SUCCESS_RC : code;
            }
            catch (Exception)
            {
                registerList = null;
                return ERROR_RC;
            }
        }
    }
}
