/*
 * Reads and writes variable declarations as an XML archive whose root element is "Variables" and
 * carries an ObjType attribute. On load, the file is checked for that root and attribute. The
 * ObjType must be a supported type and must match the caller's type, and then every "Var" element
 * is turned into a VarDeclaration. On save, a fresh document is built, one "Var" element is added
 * per valid variable, and the document is written over the target path. Whether the device is
 * online changes both directions: CurrentValue is written only when online, and it is required
 * when loading online. Failures are reported through a boolean result plus ErrorMessage.
 */
using System.Linq;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.VarDeclObject;
using PelreLin.FenlaRex.AXDeviceConfig.Resources;

namespace PelreLin.FenlaRex.AXDeviceConfig.VariableExtension.Archive
{
    /// <summary>
    /// XML parser for the variable archives
    /// </summary>
    public class VarArchiveFile : IVarArchiveFile
    {
        #region Archive reading

        /// <summary>
        /// Holds the message from the most recent failed Load or Save. Nothing resets it, so after
        /// a success it may still hold an earlier failure's text; read it only after a false
        /// result.
        /// </summary>
        private string _resultErrorMessage = String.Empty;
        public string ErrorMessage
        {
            get
            {
                return _resultErrorMessage;
            }
        }

        /// <summary>
        /// Reads the xDocument required to check validity.
        /// </summary>
        /// <param name="xmlDoc">read from the XML file created for variable export.</param>
        private bool IsValidFile(XDocument xmlDoc)
        {
            if (xmlDoc == null)
            {
                return false;
            }

            // The root's local name must be exactly "Variables" under an ordinal, case-sensitive
            // comparison; any namespace on the root is ignored because only LocalName is compared.
            if (!string.Equals(xmlDoc.Root.Name.LocalName, "Variables"))
            {
                return false;
            }

            // Only the attribute's presence is checked here; Load validates its value afterwards.
            if (xmlDoc.Root.Attribute("ObjType") == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Validation runs in a fixed order: structure, then a supported ObjType, then a match with
        /// objType, then each Var element. The first failing step sets ErrorMessage and returns
        /// false. allVariables is never null on return, but it may hold variables parsed before a
        /// later Var element failed.
        /// </summary>
        public bool Load(string filePath, string objType, out IList<VarDeclaration> allVariables)
        {
            allVariables = new List<VarDeclaration>();
            try
            {
                XDocument xmlDoc = XDocument.Load(filePath);
                if (!IsValidFile(xmlDoc))
                {
                    _resultErrorMessage = Resource.INVALID_ARCHIVE_FILE_MSG;
                    return false;
                }

                // Calling Value directly here is fine because IsValidFile has already confirmed
                // the attribute exists.
                var fileType = xmlDoc.Root.Attribute("ObjType").Value;
                if (!VarDeclareEditorHelper.IsSupportedObjType(fileType))
                {
                    _resultErrorMessage = Resource.VARIABLE_IMPORT_ERROR_UNSUPPORTED_SCOPE;
                    return false;
                }
                // The comparison ignores case, so a file typed "Abc" loads into a target of type
                // "ABC".
                if (!String.Equals(objType, fileType, StringComparison.OrdinalIgnoreCase))
                {
                    // The selected target file cannot apply this variable.
                    _resultErrorMessage = Resource.VARIABLE_IMPORT_ERROR_INCOMPATIBLE_SCOPE;
                    return false;
                }

                return LoadAllVariables(xmlDoc, allVariables);
            }
            catch (XmlException)
            {
                // Malformed XML is reported with the same message as a well-formed file with the
                // wrong structure.
                _resultErrorMessage = Resource.INVALID_ARCHIVE_FILE_MSG;
            }
            catch (Exception e)
            {
                // Other exceptions, such as a missing file or an I/O error from XDocument.Load,
                // append the exception text to the generic import-failure message.
                _resultErrorMessage = Resource.VARIABLE_IMPORT_FAILURE + Environment.NewLine + e.Message;
            }
            return false;
        }

        /// <summary>
        /// To get all variables
        /// </summary>
        private bool LoadAllVariables(XDocument xmlDoc, IList<VarDeclaration> allVariables)
        {
            // Descendants finds Var elements at any depth, not only direct children of the root.
            var elementVars = xmlDoc.Descendants("Var");
            if (!elementVars.Any())
            {
                _resultErrorMessage = Resource.VARIABLE_IMPORT_ERROR_NO_DATA;
                return false;
            }
            foreach (XElement varEle in elementVars)
            {
                var varObj = CreateVarDeclaration(varEle);
                // CreateVarDeclaration sets the invalid-file message whenever it returns null, so
                // one malformed Var aborts the whole load.
                if (varObj != null)
                {
                    allVariables.Add(varObj);
                }
                else if (_resultErrorMessage == Resource.INVALID_ARCHIVE_FILE_MSG)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Seven attributes are read up front. If any of Name, DataType, Scope, Flags, Address or
        /// InitValue is missing, or CurrentValue is missing while the device is online, the element
        /// is rejected. Otherwise the values are copied into a new VarDeclaration. Comment and
        /// Attributes child elements are optional.
        /// </summary>
        protected VarDeclaration CreateVarDeclaration(XElement varElement)
        {
            if (varElement == null)
            {
                throw new ArgumentNullException("varElement");
            }

            bool isOnline = Utilities.IsDeviceOnline();
            XAttribute nameAttr = varElement.Attribute("Name");
            XAttribute dataTypeAttr = varElement.Attribute("DataType");
            XAttribute scopeAttr = varElement.Attribute("Scope");
            XAttribute flagsAttr = varElement.Attribute("Flags");
            XAttribute addrAttr = varElement.Attribute("Address");
            XAttribute initAttr = varElement.Attribute("InitValue");
            XAttribute currentValueAttr = varElement.Attribute("CurrentValue");

            bool isInvaild = (nameAttr == null) || (dataTypeAttr == null) || (scopeAttr == null);
            bool isInvaild2 = (flagsAttr == null) || (addrAttr == null) || (initAttr == null);
            // Online state is queried once here and again below, so both checks depend on
            // Utilities.IsDeviceOnline returning the same answer within one call.
            bool isInvaildOnlien = (currentValueAttr == null) && isOnline;
            if (isInvaild || isInvaild2 || isInvaildOnlien)
            {
                _resultErrorMessage = Resource.INVALID_ARCHIVE_FILE_MSG;
                return null;
            }

            VarDeclaration varObj = new VarDeclaration();
            varObj.Name = nameAttr.Value.Trim();
            varObj.Type = dataTypeAttr.Value.Trim();
            // The current value is taken only when online; offline it is not set even if the file
            // contains one.
            if (Utilities.IsDeviceOnline())
            {
                XAttribute strCurrentValueAttr = varElement.Attribute("CurrentValue");
                if (strCurrentValueAttr == null)
                {
                    return null;
                }
                varObj.Value = strCurrentValueAttr.Value.Trim();
                // String-typed values are wrapped in single quotes. Type "STRING(20)" with value
                // abc becomes 'abc', while "WSTRING(20)" stays abc. Contains is case-sensitive, so
                // lowercase "string(20)" is not quoted, but plain "string" is, through the
                // case-insensitive Equals.
                if (varObj.Type.Equals("STRING", StringComparison.OrdinalIgnoreCase) ||
                    (varObj.Type.Contains("STRING") && !varObj.Type.Contains("WSTRING")))
                {
                    varObj.Value = varObj.Value = "'" + varObj.Value + "'";
                }
            }

            VarDeclarationScope scope;
            // Enum.TryParse here is case-sensitive; an unrecognised scope falls back to None
            // instead of failing the load.
            if (!Enum.TryParse(scopeAttr.Value, out scope))
            {
                scope = VarDeclarationScope.None;
            }
            varObj.Scope = scope;

            XAttribute strFlagsAttr = varElement.Attribute("Flags");
            VarDeclarationFlags flags;
            // If the text does not parse, Flags keeps whatever value a new VarDeclaration has by
            // default.
            if (strFlagsAttr != null && Enum.TryParse(strFlagsAttr.Value, out flags))
            {
                varObj.Flags = flags;
            }

            XAttribute addrAttr2 = varElement.Attribute("Address");
            if (addrAttr2 != null)
            {
                varObj.SetAddress(addrAttr2.Value);
            }

            XAttribute initValueAttr = varElement.Attribute("InitValue");
            if (initValueAttr != null)
            {
                varObj.InitValue = initValueAttr.Value;
            }

            XElement commentEle = varElement.Element("Comment");
            if (commentEle != null)
            {
                // Each non-empty Text child becomes one comment entry, in document order.
                GetTextList(commentEle, (str) => varObj.AddComment(str));
            }

            XElement attrbuteEle = varElement.Element("Attributes");
            if (attrbuteEle != null)
            {
                GetTextList(attrbuteEle, (str) => varObj.AddPragma(str));
            }

            return varObj;
        }

        /// <summary>
        /// Only direct "Text" children are visited; empty ones are skipped, so an empty CDATA
        /// written by Save does not come back as an entry.
        /// </summary>
        private void GetTextList(XElement textListElement, Action<string> callback)
        {
            IEnumerable<XElement> textNodes = textListElement.Elements("Text");
            foreach (var text in textNodes)
            {
                string strValue = text.Value;
                if (!string.IsNullOrEmpty(strValue))
                {
                    callback(strValue);
                }
            }
        }

        #endregion

        #region Archive writing
        /// <summary>
        /// variables must not be null; a null argument throws instead of setting ErrorMessage. Any
        /// other exception during building or writing is caught and reported as an export failure
        /// with its text.
        /// </summary>
        public bool Save(string filePath, IEnumerable<VarDeclaration> variables, string objType)
        {
            if (variables == null)
            {
                throw new ArgumentNullException("variables");
            }

            try
            {
                #region Create Xml file 
                XDocument xmlDoc = new XDocument(new XDeclaration("1.0", "utf-8", "yes"));
                XElement xmlVariablesElement = new XElement("Variables",
                    new XAttribute("Version", "1.0.0"));
                xmlDoc.Add(xmlVariablesElement);
                #endregion

                if (File.Exists(filePath))
                {
                    // An existing file is removed before the new document is written.
                    File.Delete(filePath);
                }

                //Add to some attribute to Root Node
                xmlDoc.Root.Add(new XAttribute("ObjType", objType));

                //Attach to all variable
                bool isOnline = Utilities.IsDeviceOnline();
                foreach (VarDeclaration variable in variables)
                {
                    // Online state is sampled once, so every Var in one file either has
                    // CurrentValue or lacks it.
                    AddVariable(xmlDoc, variable, isOnline);
                }

                xmlDoc.Save(filePath);
                return true;
            }
            catch (Exception e)
            {
                _resultErrorMessage = Resource.VARIABLE_EXPORT_RESULT_FAILURE + Environment.NewLine + e.Message;
            }
            return false;
        }

        private void AddVariable(XDocument xmlDoc, VarDeclaration variable, bool isOnline)
        {
            #region Check valid
            if (variable == null)
            {
                return;
            }

            // Variables with no name, no type or a None scope are left out silently, so the saved
            // count can be lower than the input count.
            if (string.IsNullOrWhiteSpace(variable.Name) ||
                string.IsNullOrWhiteSpace(variable.Type) ||
                variable.Scope == VarDeclarationScope.None)
            {
                return;
            }
            #endregion

            XElement varEle = new XElement("Var",
                        new XAttribute("Name", variable.Name),
                        new XAttribute("DataType", variable.Type),
                        new XAttribute("Scope", variable.Scope.ToString()),
                        new XAttribute("Flags", variable.GetFlagsFormatText()));

            // InitValue and Address are always written, as empty strings when null, because Load
            // rejects a Var element that lacks either attribute.
            if (variable.InitValue != null)
            {
                varEle.Add(new XAttribute("InitValue", variable.InitValue));
            }
            else
            {
                varEle.Add(new XAttribute("InitValue", String.Empty));
            }

            // CurrentValue appears only when saving online. A file saved offline therefore fails
            // Load while the device is online.
            if (isOnline)
            {
                if (variable.Value != null)
                {
                    varEle.Add(new XAttribute("CurrentValue", variable.Value));
                }
                else
                {
                    varEle.Add(new XAttribute("CurrentValue", String.Empty));
                }
            }

            if (variable.Address != null)
            {
                varEle.Add(new XAttribute("Address", variable.Address));
            }
            else
            {
                varEle.Add(new XAttribute("Address", String.Empty));
            }

            //Add Comment Element
            AddVariableCommentNode(varEle, variable);
            //Add Pragma Element
            AddVariablePragmaNode(varEle, variable);

            xmlDoc.Root.Add(varEle);
        }

        private void AddVariableCommentNode(XElement varElement, VarDeclaration variable)
        {
            // No Comment element is written for an empty list; Load treats a missing element as no
            // comments.
            if (variable.CommentList.Count == 0)
            {
                return;
            }
            XElement commentElement = new XElement("Comment");
            foreach (string strComment in variable.CommentList)
            {
                AddTextNode(commentElement, strComment);
            }
            varElement.Add(commentElement);
        }

        private void AddVariablePragmaNode(XElement varElement, VarDeclaration variable)
        {
            if (variable.PragmaList.Count == 0)
            {
                return;
            }
            XElement attrListElement = new XElement("Attributes");
            foreach (string strAttr in variable.PragmaList)
            {
                AddTextNode(attrListElement, strAttr);
            }
            varElement.Add(attrListElement);
        }

        private void AddTextNode(XElement parent, string nodeValue)
        {
            parent.Add(new XElement("Text", new XCData(nodeValue)));
        }
        #endregion
    }
}
