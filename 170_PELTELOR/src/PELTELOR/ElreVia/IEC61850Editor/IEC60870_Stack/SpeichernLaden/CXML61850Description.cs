/*
 * Saves and loads a catalogue of IEC 61850 description data to and from one XML file: logical
 * nodes, common data classes (CDCs), CDC structs, enums, basic types and functional constraints,
 * each kept in a static list shared across the program. SaveXMLFile writes the lists under an
 * "IEC61850" root, and ReadXMLFile replaces them with what it parses, after which the Get methods
 * look entries up by the global current edition and norm. To keep the file small, entries already
 * supplied by a template logical node or by the "StandartAttributes" CDC are left out on saving
 * and copied back from the template on loading. Because of this, templates must be written and
 * read before the entries that use them. GetServerFromXML separately builds a server model tree
 * from a project description document and converts old ENS/ENG/ENC data objects while doing so.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Windows.Forms;

using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc;

namespace PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.SpeichernLaden
{
    /// <summary>
    /// All state is held in public static fields, so one catalogue exists per process, and any
    /// loaded list replaces what every caller sees through the Get methods.
    /// </summary>
    public static class CXML61850Description
    {
        /// <summary>
        /// Holds the "max" attribute of a GOOSE element found while reading; it stays 0 until set,
        /// keeps its last value when a later file has no GOOSE element, and SaveXMLFile never
        /// writes it back.
        /// </summary>
        public static ulong _ConfigSCLGooseMax = 0;

        #region SaveXML
        /// <summary>
        /// Writes the six static lists in a fixed order: logical nodes, CDCs and CDC structs per
        /// edition, then enums, basic types, and functional constraints per edition. Entries
        /// supplied by templates are left out. Writer errors propagate as exceptions; otherwise the
        /// method returns true.
        /// </summary>
        public static bool SaveXMLFile(string sPath)
        {
            XmlWriterSettings settingsXMLWriter = new XmlWriterSettings();
            settingsXMLWriter.Encoding = Encoding.UTF8;
            settingsXMLWriter.Indent = true;

            // Only these two edition tags are written, so any logical node, CDC, struct or
            // functional constraint whose Edition is something else is dropped from the saved
            // file.
            string[] stcEditions = new string[2] { "E1", "E2" };
            // Creates or overwrites the file at sPath, with UTF-8 encoding and indentation taken
            // from the settings above.
            XmlWriter xwTree = XmlWriter.Create(sPath, settingsXMLWriter);

            xwTree.WriteStartDocument();
            xwTree.WriteStartElement("IEC61850");
            // ReadXMLFile parses the lists only when this text starts with "V2", so this value
            // must keep that prefix for the file to load.
            xwTree.WriteElementString("Version", "V2.0.0");

            // Logical Nodes
            foreach (string sEdition in stcEditions)
            {
                xwTree.WriteStartElement("LogicalNodes");
                xwTree.WriteStartAttribute("Edition");
                xwTree.WriteValue(sEdition);
                xwTree.WriteEndAttribute();
                // One LogicalNodes block is written per edition; for example, a node with Edition
                // "E1" appears only inside the block whose Edition attribute is "E1".
                List<CdesLogicalNode> clsLogicalNodes = LogicalNodeList.FindAll(x => x.Edition == sEdition);
                if (clsLogicalNodes != null)
                {
                    foreach (CdesLogicalNode cLogicalNode in clsLogicalNodes)
                    {
                        xwTree.WriteStartElement("LogicalNode");
                        // Name is written as the first attribute because the reader takes a node's
                        // name from Attributes[0], not by attribute name.
                        xwTree.WriteStartAttribute("Name"); xwTree.WriteValue(cLogicalNode.Name);
                        xwTree.WriteStartAttribute("Norm"); xwTree.WriteValue(cLogicalNode.Norm); // Diffentiation between regular and IEC61400-25
                        xwTree.WriteEndAttribute();
                        xwTree.WriteElementString("FullName", cLogicalNode.FullName);
                        xwTree.WriteElementString("DataGroup", cLogicalNode.Group);
                        // The bool is stored as 0 or 1, and the reader turns the number back into
                        // a bool, where any nonzero value means true.
                        xwTree.WriteElementString("Enable", Convert.ToInt16(cLogicalNode.Enable).ToString());
                        xwTree.WriteElementString("Option", cLogicalNode.Option);
                        // Edition and Norm must come before Template, because the reader looks the
                        // template up with the edition and norm already parsed; if Template came
                        // first, the constructor defaults would be used instead.
                        xwTree.WriteElementString("Edition", cLogicalNode.Edition);
                        xwTree.WriteElementString("Norm", cLogicalNode.Norm);
                        xwTree.WriteElementString("Template", cLogicalNode.TemplateCDC);

                        // Add Dataobjects
                        foreach (CdesDataObject cDO in cLogicalNode.DataObjects)
                        {
                            // Skips any data object whose name also exists in this node's template
                            // logical node (same edition and norm); the reader copies those
                            // objects back from the template.
                            if (CheckTemplateToWrite(cLogicalNode, cDO))
                            {
                                xwTree.WriteStartElement("DataObject");
                                xwTree.WriteStartAttribute("Name"); xwTree.WriteValue(cDO.Name); xwTree.WriteEndAttribute();
                                xwTree.WriteElementString("Name", cDO.Name);
                                xwTree.WriteElementString("Attribute", cDO.CDCName);
                                xwTree.WriteElementString("Option", cDO.Option);
                                xwTree.WriteEndElement();
                            }
                        }
                        xwTree.WriteEndElement();
                    }
                }
                xwTree.WriteEndElement();
            }

            // Common Data Classes
            foreach (string sEdition in stcEditions)
            {
                xwTree.WriteStartElement("CommonDataClasses");
                xwTree.WriteStartAttribute("Edition");
                xwTree.WriteValue(sEdition);
                xwTree.WriteEndAttribute();
                List<CdesCommonDataClass> lDecCDC = CommonDataClassList.FindAll(x => x.Edition == sEdition);
                if (lDecCDC != null)
                {
                    foreach (CdesCommonDataClass clsCDC in lDecCDC)
                    {
                        xwTree.WriteStartElement("CDC");
                        xwTree.WriteStartAttribute("Name"); xwTree.WriteValue(clsCDC.Name);
                        xwTree.WriteStartAttribute("Norm"); xwTree.WriteValue(clsCDC.Norm);
                        xwTree.WriteEndAttribute();
                        xwTree.WriteElementString("Edition", clsCDC.Edition);
                        xwTree.WriteElementString("Norm", clsCDC.Norm);

                        // Add Standart Attribute
                        if (clsCDC.StandartAttributes != null)
                        {
                            // The constructor always creates this list, so the element is written
                            // even when it is empty. It comes before the Attribute elements, which
                            // means the reader restores the template attributes ahead of the
                            // explicitly written ones.
                            xwTree.WriteStartElement("StandartAttributes");
                            foreach (CdesStandartAttribut cStAttribute in clsCDC.StandartAttributes)
                            {
                                xwTree.WriteElementString("DataAttribute",cStAttribute.Attribute);
                            }
                            xwTree.WriteEndElement();
                        }

                        // Add Data Attributes
                        foreach (CdesDataAttribute clsAttribut in clsCDC.Attributes)
                        {
                            // Attributes that also exist in the "StandartAttributes" CDC of the
                            // same edition and norm, and are listed in this CDC's
                            // StandartAttributes, are left out here. The reader adds them back
                            // only for the names listed under StandartAttributes.
                            if (CheckTemplateToWrite(clsCDC, clsAttribut))
                            {
                                xwTree.WriteStartElement("Attribute");
                                xwTree.WriteStartAttribute("Name"); xwTree.WriteValue(clsAttribut.Name); xwTree.WriteEndAttribute();
                                xwTree.WriteElementString("Name", clsAttribut.Name);
                                xwTree.WriteElementString("Type", clsAttribut.AttributeType);
                                xwTree.WriteElementString("AltType", clsAttribut.AttributeAltType);
                                xwTree.WriteElementString("FC", clsAttribut.FC);
                                xwTree.WriteElementString("TrpOpt", clsAttribut.TriggerOption);
                                xwTree.WriteElementString("ValueRange", clsAttribut.ValueRange);
                                xwTree.WriteElementString("Option", clsAttribut.Option);
                                // The enum is stored as its integer value, and the reader casts
                                // the parsed integer straight back to ENUM_VALUE_ACCESS.
                                xwTree.WriteElementString("ValueAccess", Convert.ToInt32(clsAttribut.ValueAccess).ToString());
                                xwTree.WriteElementString("AccessTypInfo", clsAttribut.AccessTypInfo);
                                xwTree.WriteElementString("AccessTypInit", clsAttribut.AccessTypInit);
                                xwTree.WriteElementString("InitValue", clsAttribut.InitValue);
                                xwTree.WriteEndElement();
                            }
                        }
                        xwTree.WriteEndElement();
                    }
                }
                xwTree.WriteEndElement();
            }

            // Common Data Class Structs
            foreach (string sEdition in stcEditions)
            {
                // Unlike CDCs, struct attributes are all written out in full, and the reader
                // stores the StandartAttributes names for structs without restoring any attributes
                // from them.
                xwTree.WriteStartElement("CommonDataClassStructs");
                xwTree.WriteStartAttribute("Edition");
                xwTree.WriteValue(sEdition);
                xwTree.WriteEndAttribute();
                List<CdesCommonDataClass> lDecCDC = CDCStructList.FindAll(x => x.Edition == sEdition);
                if (lDecCDC != null)
                {
                    foreach (CdesCommonDataClass clsCDC in lDecCDC)
                    {
                        xwTree.WriteStartElement("CDC");
                        xwTree.WriteStartAttribute("Name"); xwTree.WriteValue(clsCDC.Name);
                        xwTree.WriteStartAttribute("Norm"); xwTree.WriteValue(clsCDC.Norm);
                        xwTree.WriteEndAttribute();
                        xwTree.WriteElementString("Edition", clsCDC.Edition);
                        xwTree.WriteElementString("Norm", clsCDC.Norm);

                        // Add Standart Attribute
                        if (clsCDC.StandartAttributes != null)
                        {
                            xwTree.WriteStartElement("StandartAttributes");
                            foreach (CdesStandartAttribut cStAttribute in clsCDC.StandartAttributes)
                            {
                                xwTree.WriteElementString("DataAttribute", cStAttribute.Attribute);
                            }
                            xwTree.WriteEndElement();
                        }

                        // Add Data Attributes
                        foreach (CdesDataAttribute clsAttribut in clsCDC.Attributes)
                        {
                            xwTree.WriteStartElement("Attribute");
                            xwTree.WriteStartAttribute("Name"); xwTree.WriteValue(clsAttribut.Name); xwTree.WriteEndAttribute();
                            xwTree.WriteElementString("Name", clsAttribut.Name);
                            xwTree.WriteElementString("Type", clsAttribut.AttributeType);
                            xwTree.WriteElementString("AltType", clsAttribut.AttributeAltType);
                            xwTree.WriteElementString("FC", clsAttribut.FC);
                            xwTree.WriteElementString("TrpOpt", clsAttribut.TriggerOption);
                            xwTree.WriteElementString("ValueRange", clsAttribut.ValueRange);
                            xwTree.WriteElementString("Option", clsAttribut.Option);
                            xwTree.WriteElementString("ValueAccess", Convert.ToInt32(clsAttribut.ValueAccess).ToString());
                            xwTree.WriteElementString("AccessTypInfo", clsAttribut.AccessTypInfo);
                            xwTree.WriteElementString("AccessTypInit", clsAttribut.AccessTypInit);
                            xwTree.WriteElementString("InitValue", clsAttribut.InitValue);
                            xwTree.WriteEndElement();
                        }
                        xwTree.WriteEndElement();
                    }
                }
                xwTree.WriteEndElement();
            }

            // Enums
            xwTree.WriteStartElement("Enums");
            foreach (CdesEnum clsEnum in EnumList)
            {
                xwTree.WriteStartElement("EnumType");
                // The enum name goes into the "id" attribute, which the reader takes as
                // Attributes[0].
                xwTree.WriteStartAttribute("id"); xwTree.WriteValue(clsEnum.Name); xwTree.WriteEndAttribute();
                foreach (CdesEnumEntry clsEntry in clsEnum.EnumList)
                {
                    xwTree.WriteStartElement("EnumVal");
                    // Each entry's numeric ID is written as the "ord" attribute and its text as
                    // the element content, which matches what GetEnumEntry expects when reading.
                    xwTree.WriteStartAttribute("ord"); xwTree.WriteValue(clsEntry.ID); xwTree.WriteEndAttribute();
                    xwTree.WriteValue(clsEntry.Value);
                    xwTree.WriteEndElement();
                }
                xwTree.WriteEndElement();
            }
            xwTree.WriteEndElement();

            // Basic Types
            xwTree.WriteStartElement("BasicTypes");
            foreach (string sBasic in BasicTypList)
            {
                // Each basic type is written as an empty element named after the type, so every
                // entry must be a valid XML element name, or XmlWriter throws.
                xwTree.WriteElementString(sBasic, "");
            }
            xwTree.WriteEndElement();

            // Functional Constraints
            foreach (string sEdition in stcEditions)
            {
                xwTree.WriteStartElement("FunctionalConstraints");
                xwTree.WriteStartAttribute("Edition");
                xwTree.WriteValue(sEdition); 
                xwTree.WriteEndAttribute();
                List<CdesFunctionalConstraint> lDecFC = FCList.FindAll(x => x.Edition == sEdition);
                foreach (CdesFunctionalConstraint clsFunctionalConstraint in lDecFC)
                {
                    // The FC code itself becomes the element name and the description becomes its
                    // text, so FC codes must also be valid XML names.
                    xwTree.WriteElementString(clsFunctionalConstraint.FC, clsFunctionalConstraint.Description);
                }
                xwTree.WriteEndElement();
            }
            // Closes the "IEC61850" root element opened at the start of the method.
            xwTree.WriteEndElement();

            xwTree.WriteEndDocument();
            xwTree.Close();

            return true;
        }

        #endregion

        #region ReadXML
        /// <summary>
        /// Returns false only when the file does not exist. A file whose Version does not start
        /// with "V2", or that has no IEC61850 root, still returns true but leaves every list empty.
        /// XML parse errors propagate as exceptions.
        /// </summary>
        public static bool ReadXMLFile(string sPath)
        {
            if (!File.Exists(sPath)) return false;

            // All lists are replaced with new instances rather than cleared, so a reference to an
            // old list held elsewhere keeps its old contents.
            CommonDataClassList = new List<CdesCommonDataClass>();
            LogicalNodeList = new List<CdesLogicalNode>();
            CDCStructList = new List<CdesCommonDataClass>();
            EnumList = new List<CdesEnum>();
            BasicTypList = new List<string>();
            FCList = new List<CdesFunctionalConstraint>();

            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, the document loads without fetching external DTDs or entities.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(sPath);

            foreach (XmlNode tnMainNode in xmlDoc.ChildNodes)
            {
                if (tnMainNode.Name == "IEC61850")
                {
                    foreach (XmlNode tnNodeEbene1 in tnMainNode.ChildNodes)
                    {
                        if (tnNodeEbene1.Name == "Version")
                        {
                            CGlobal.gsXMLDevDescVersion = tnNodeEbene1.InnerText;
                            // Substring(0, 2) needs the version text to be at least two characters
                            // long. ReadNewXMLFile receives the whole root, not just the Version
                            // element, and walks all of its sibling sections itself.
                            if (tnNodeEbene1.InnerText.Substring(0, 2) == "V2") ReadNewXMLFile(tnMainNode);
                        }
                        else if (tnNodeEbene1.Name.ToLower() == "GOOSE".ToLower())
                        {
                            // The element name and the attribute name are both matched without
                            // regard to case, so "goose" and "MAX" are also accepted.
                            foreach (XmlAttribute aAttribute in tnNodeEbene1.Attributes)
                            {
                                if (aAttribute.Name.ToLower() == "max".ToLower())
                                {
                                    // On a parse failure TryParse stores 0, so an invalid max
                                    // value resets the field rather than keeping its earlier
                                    // value.
                                    ulong.TryParse(aAttribute.InnerText, out _ConfigSCLGooseMax);
                                }
                            }
                        }
                    }
                }
            }


            // Add template CDC
            foreach (CdesLogicalNode clsDecLogicalNode in LogicalNodeList)
            {
                // Runs after all sections are parsed, because a data object can name a CDC that
                // appears later in the file. Each object is linked to the first CDC with its
                // CDCName and the node's edition, or to null if there is none.
                foreach (CdesDataObject cDO in clsDecLogicalNode.DataObjects)
                {
                    cDO.CDC = CommonDataClassList.Find(x => x.Name == cDO.CDCName && x.Edition == clsDecLogicalNode.Edition);
                }
            }
            return true;
        }


        /// <summary>
        /// The lookup needs a name match and the current edition. A node with the current norm
        /// wins; otherwise the IEC61400 variant is used, and null is returned when neither exists.
        /// </summary>
        public static CdesLogicalNode GetLogicalNode(string sName)
        {
            CdesLogicalNode clsDecLN = null;
            // If exist LN with equal edition and norm -> Use it!
            clsDecLN = LogicalNodeList.Find(x => x.Name == sName && x.Edition == CGlobal.gsCurrentEdition && x.Norm == CGlobal.gsCurrentNorm);
            if (clsDecLN == null)
            {
                // Otherwise use the LN of norm IEC61400 with equal edition
                clsDecLN = LogicalNodeList.Find(x => x.Name == sName && x.Edition == CGlobal.gsCurrentEdition && x.Norm == "IEC61400");
            }
            return clsDecLN;
        }

        /// <summary>
        /// Returns the first CDC whose name matches in the current edition, or null; the norm is
        /// not considered.
        /// </summary>
        public static CdesCommonDataClass GetCDC(string sName)
        {
            return CommonDataClassList.Find(x => x.Name == sName && x.Edition == CGlobal.gsCurrentEdition);
        }
        /// <summary>
        /// Same edition-only lookup as GetCDC, but in the struct list.
        /// </summary>
        public static CdesCommonDataClass GetCDCStruct(string sName)
        {
            return CDCStructList.Find(x => x.Name == sName && x.Edition == CGlobal.gsCurrentEdition);
        }

        /// <summary>
        /// Looks up a functional constraint by its code in the current edition; returns null when
        /// the code is missing from that edition's block.
        /// </summary>
        public static CdesFunctionalConstraint GetFCDescription(string sName)
        {
            return FCList.Find(x => x.FC == sName && x.Edition == CGlobal.gsCurrentEdition);
        }

        /// <summary>
        /// Enums have no edition, so the first enum with this name is returned, or null.
        /// </summary>
        public static CdesEnum GetEnum(string sName)
        {
            return EnumList.Find(x => x.Name == sName);
        }



        /// <summary>
        /// These lists are filled by ReadXMLFile and ReadNewXMLFile and written by SaveXMLFile;
        /// editing them directly changes what the next save writes.
        /// </summary>
        static public List<CdesLogicalNode> LogicalNodeList = new List<CdesLogicalNode>();
        static public List<CdesCommonDataClass> CommonDataClassList = new List<CdesCommonDataClass>();
        static public List<CdesCommonDataClass> CDCStructList = new List<CdesCommonDataClass>();
        static public List<CdesEnum> EnumList = new List<CdesEnum>();
        static public List<string> BasicTypList = new List<string>();
        static public List<CdesFunctionalConstraint> FCList = new List<CdesFunctionalConstraint>();

        /// <summary>
        /// Dispatches each section of the root by element name and appends the parsed entries to
        /// the static lists in file order. Because the template lookups search the lists as they
        /// are being filled, a template node, or the "StandartAttributes" CDC, must appear in the
        /// file before the entries that use it. Unknown sections, including Version, are ignored.
        /// </summary>
        private static void ReadNewXMLFile(XmlNode tnMainNode)
        {
            int iNodeCount = 0;
            foreach (XmlNode tnNodeEbene2 in tnMainNode.ChildNodes)
            {
                switch (tnNodeEbene2.Name)
                {
                    case "LogicalNodes":
                        foreach (XmlNode tnNodeEbene3 in tnNodeEbene2.ChildNodes)
                        {
                            if (tnNodeEbene3.Name == "LogicalNode")
                            {
                                CdesLogicalNode cNewNode = new CdesLogicalNode();
                                // The name comes from the first attribute, so a LogicalNode
                                // element without attributes throws here.
                                cNewNode.Name = tnNodeEbene3.Attributes[0].InnerText;

                                // The counter restarts for each node and numbers that node's data
                                // objects in the order they are added.
                                iNodeCount = 0;
                                foreach (XmlNode tnDataNode in tnNodeEbene3.ChildNodes)
                                {
                                    if (tnDataNode.Name == "FullName") cNewNode.FullName = tnDataNode.InnerText;
                                    else if (tnDataNode.Name == "DataGroup") cNewNode.Group = tnDataNode.InnerText;
                                    else if (tnDataNode.Name == "Enable") cNewNode.Enable = Convert.ToBoolean(Convert.ToInt16(tnDataNode.InnerText));
                                    else if (tnDataNode.Name == "Option") cNewNode.Option = tnDataNode.InnerText;
                                    else if (tnDataNode.Name == "Template")
                                    {
                                        cNewNode.TemplateCDC = tnDataNode.InnerText;
                                        if (cNewNode.TemplateCDC != "")
                                        {
                                            // Template aus schon bestehender LN(CommonLN) xmlDoc holen.
                                            CdesLogicalNode cTemplate = LogicalNodeList.Find(x => x.Name == cNewNode.TemplateCDC && x.Edition == cNewNode.Edition && x.Norm == cNewNode.Norm);
                                            // When no template is found, nothing is copied and the
                                            // node keeps only the data objects written for it.
                                            if (cTemplate != null)
                                            {
                                                // The template's data object instances are added as
                                                // they are, so they are shared with the template
                                                // rather than copied. The counter continues from the
                                                // last one's Index; for example, a template whose
                                                // objects have Index 1 to 3 makes the node's first
                                                // own DataObject get Index 4.
                                                foreach (CdesDataObject cDO in cTemplate.DataObjects)
                                                {
                                                    cNewNode.DataObjects.Add(cDO);
                                                    iNodeCount = cDO.Index;
                                                }
                                            }
                                        }
                                    }
                                    else if (tnDataNode.Name == "Edition") cNewNode.Edition = tnDataNode.InnerText;
                                    else if (tnDataNode.Name == "Norm") cNewNode.Norm = tnDataNode.InnerText;
                                    else if (tnDataNode.Name == "DataObject")
                                    {
                                        // The counter is raised before it is assigned, so without
                                        // a template the first DataObject gets Index 1.
                                        iNodeCount++;
                                        CdesDataObject cNewDataObject = GetDOFromXML(tnDataNode);
                                        cNewDataObject.Index = iNodeCount;
                                        cNewNode.DataObjects.Add(cNewDataObject);
                                    }
                                }
                                LogicalNodeList.Add(cNewNode);
                            }
                        }
                        break;
                    case "CommonDataClasses":
                        foreach (XmlNode tnNodeEbene3 in tnNodeEbene2.ChildNodes)
                        {
                            if (tnNodeEbene3.Name == "CDC")
                            {
                                CdesCommonDataClass cNewNode = new CdesCommonDataClass();
                                // As with logical nodes, the CDC name is read positionally from
                                // the first attribute.
                                cNewNode.Name = tnNodeEbene3.Attributes[0].InnerText;
                                foreach (XmlNode tnNodeEbene4 in tnNodeEbene3.ChildNodes)
                                {
                                    if (tnNodeEbene4.Name == "Edition") cNewNode.Edition = tnNodeEbene4.InnerText;
                                    else if (tnNodeEbene4.Name == "Norm") cNewNode.Norm = tnNodeEbene4.InnerText;
                                    else if (tnNodeEbene4.Name == "StandartAttributes")
                                    {
                                        // Each child's text is taken as one attribute name,
                                        // whatever the child element is called.
                                        foreach (XmlNode tnNodeEbene5 in tnNodeEbene4.ChildNodes)
                                            cNewNode.StandartAttributes.Add(new CdesStandartAttribut(tnNodeEbene5.InnerText));

                                        // Search for template CDC 
                                        CdesCommonDataClass cTemplateCDC = CommonDataClassList.Find(x =>
                                            x.Edition == cNewNode.Edition &&
                                            x.Name == tnNodeEbene4.Name);
                                        // The template is the already-loaded CDC named after this
                                        // element, "StandartAttributes", matched by edition only.
                                        // A listed name that the template lacks is skipped
                                        // silently, and matched attributes are added as shared
                                        // instances.
                                        if (cTemplateCDC != null)
                                        {
                                            foreach (CdesStandartAttribut cStAttribute in cNewNode.StandartAttributes)
                                            {
                                                CdesDataAttribute cStandartCDC = cTemplateCDC.Attributes.Find(x => x.Name == cStAttribute.Attribute);
                                                if (cStandartCDC != null)
                                                {
                                                    cNewNode.Attributes.Add(cStandartCDC);
                                                }
                                            }
                                        }
                                    }
                                    else if (tnNodeEbene4.Name == "Attribute")
                                    {
                                        // Explicit attributes are appended after any restored from
                                        // the template, because StandartAttributes is written
                                        // first.
                                        CdesDataAttribute cNewDataAttribute = GetDAFromXML(tnNodeEbene4);

                                        cNewNode.Attributes.Add(cNewDataAttribute);
                                    }
                                }
                                CommonDataClassList.Add(cNewNode);
                            }
                        }
                        break;
                    case "CommonDataClassStructs":
                        foreach (XmlNode tnNodeEbene3 in tnNodeEbene2.ChildNodes)
                        {
                            // Build CDC Struct
                            CdesCommonDataClass cNewNode = new CdesCommonDataClass();
                            // Every child element becomes a struct, whatever its name; without
                            // attributes, the element name itself is used as the struct name.
                            if (tnNodeEbene3.Attributes.Count != 0)
                                cNewNode.Name = tnNodeEbene3.Attributes[0].InnerText;
                            else
                                cNewNode.Name = tnNodeEbene3.Name;

                            foreach (XmlNode tnNodeEbene4 in tnNodeEbene3.ChildNodes)
                            {
                                if (tnNodeEbene4.Name == "Edition") cNewNode.Edition = tnNodeEbene4.InnerText;
                                else if (tnNodeEbene4.Name == "Norm") cNewNode.Norm = tnNodeEbene4.InnerText;
                                else if (tnNodeEbene4.Name == "StandartAttributes")
                                {
                                    // The names are stored but no attributes are copied from a
                                    // template, so structs rely on their full attribute list in
                                    // the file.
                                    foreach (XmlNode tnNodeEbene5 in tnNodeEbene4.ChildNodes)
                                        cNewNode.StandartAttributes.Add(new CdesStandartAttribut(tnNodeEbene5.InnerText));
                                }
                                else if (tnNodeEbene4.Name == "Attribute")
                                {
                                    CdesDataAttribute cNewDataAttribute = GetDAFromXML(tnNodeEbene4);
                                    cNewNode.Attributes.Add(cNewDataAttribute);
                                }
                            }
                            CDCStructList.Add(cNewNode);
                        }
                        break;
                    case "Enums":
                        foreach (XmlNode tnNodeEbene3 in tnNodeEbene2.ChildNodes)
                        {
                            // Only children that carry an attribute (the enum id) become enums;
                            // others are skipped.
                            if (tnNodeEbene3.Attributes.Count != 0)
                            {
                                CdesEnum cNewNode = new CdesEnum();
                                cNewNode.Name = tnNodeEbene3.Attributes[0].InnerText;
                                foreach (XmlNode tnNodeEbene4 in tnNodeEbene3.ChildNodes)
                                {
                                    // Every child becomes an entry, even one without an "ord"
                                    // attribute, which GetEnumEntry returns with ID 0 and no
                                    // Value.
                                    CdesEnumEntry cNewEntry = GetEnumEntry(tnNodeEbene4);
                                    cNewNode.EnumList.Add(cNewEntry);
                                }
                                EnumList.Add(cNewNode);
                            }
                        }
                        break;
                    case "BasicTypes":
                        foreach (XmlNode tnNodeEbene3 in tnNodeEbene2.ChildNodes)
                        {
                            // Only the element names are kept; their content is ignored, which
                            // matches the empty elements SaveXMLFile writes.
                            BasicTypList.Add(tnNodeEbene3.Name);
                        }
                        break;
                    case "FunctionalConstraints":
                        string sEdition = "";
                        // The edition comes from the block's first attribute and is applied to
                        // each constraint inside it; a block without attributes gives an empty
                        // edition, which no current-edition lookup is likely to match.
                        if (tnNodeEbene2.Attributes.Count != 0) sEdition = tnNodeEbene2.Attributes[0].InnerText;
                        foreach (XmlNode tnNodeEbene3 in tnNodeEbene2.ChildNodes)
                        {
                            CdesFunctionalConstraint cNewFC = new CdesFunctionalConstraint();
                            cNewFC.FC = tnNodeEbene3.Name;
                            cNewFC.Description = tnNodeEbene3.InnerText;
                            cNewFC.Edition = sEdition;

                            FCList.Add(cNewFC);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Builds one data object from its Name, Attribute and Option children. Missing children
        /// leave the constructor's empty strings. The CDC reference is set later by ReadXMLFile.
        /// </summary>
        private static CdesDataObject GetDOFromXML(XmlNode tnMainNode)
        {
            CdesDataObject retValue = new CdesDataObject();
            foreach (XmlNode tnNode in tnMainNode.ChildNodes)
            {
                if (tnNode.Name == "Name")          retValue.Name = tnNode.InnerText;
                else if (tnNode.Name == "Attribute") retValue.CDCName = tnNode.InnerText;
                else if (tnNode.Name == "Option")    retValue.Option = tnNode.InnerText;
            }
            // The description is fetched by the object's name through CXMLPrgDescription rather
            // than read from this file.
            retValue.Description = CXMLPrgDescription.GetAbbDescription(retValue.Name);
            return retValue;
        }

        /// <summary>
        /// Maps child elements onto a new attribute, and accepts "Writeable" as another name for
        /// AccessTypInfo. A non-numeric ValueAccess throws, while any integer is cast to the enum
        /// even if no member has that value. Missing children keep the constructor defaults.
        /// </summary>
        private static CdesDataAttribute GetDAFromXML(XmlNode tnMainNode)
        {
            CdesDataAttribute cDataAttribute = new CdesDataAttribute();
            foreach (XmlNode tnNode in tnMainNode.ChildNodes)
            {
                if (tnNode.Name == "Name")      cDataAttribute.Name = tnNode.InnerText;
                else if (tnNode.Name == "Type")     cDataAttribute.AttributeType = tnNode.InnerText;
                else if (tnNode.Name == "FC")       cDataAttribute.FC = tnNode.InnerText;
                else if (tnNode.Name == "TrpOpt")   cDataAttribute.TriggerOption = tnNode.InnerText;
                else if (tnNode.Name == "ValueRange")   cDataAttribute.ValueRange = tnNode.InnerText;
                else if (tnNode.Name == "Option")       cDataAttribute.Option = tnNode.InnerText;
                else if (tnNode.Name == "ValueAccess")  cDataAttribute.ValueAccess = (ENUM_VALUE_ACCESS)Convert.ToInt32(tnNode.InnerText);
                else if (tnNode.Name == "Writeable" || tnNode.Name == "AccessTypInfo")        cDataAttribute.AccessTypInfo = tnNode.InnerText;
                else if (tnNode.Name == "AccessTypInit")        cDataAttribute.AccessTypInit = tnNode.InnerText;
                else if (tnNode.Name == "InitValue")        cDataAttribute.InitValue = tnNode.InnerText;
                else if (tnNode.Name == "AltType")  cDataAttribute.AttributeAltType = tnNode.InnerText;
            }
            return cDataAttribute;
        }

        private static CdesEnumEntry GetEnumEntry(XmlNode tnMainNode)
        {
            CdesEnumEntry cEntry = new CdesEnumEntry();
            // The first attribute is taken as the numeric ID, and a non-integer value throws
            // FormatException.
            if (tnMainNode.Attributes.Count != 0)
            {
                cEntry.ID = Convert.ToInt32(tnMainNode.Attributes[0].InnerText);
                cEntry.Value = tnMainNode.InnerText;
            }
            return cEntry;
        }

        /// <summary>
        /// Describes one logical node type, keyed by Name, Edition and Norm. TemplateCDC names
        /// another logical node whose data objects this one shares.
        /// </summary>
        public class CdesLogicalNode
        {
            public string Name { get; set; }
            public string Edition { get; set; }
            public string Norm { get; set; }
            public string Group { get; set; }
            public string FullName { get; set; }
            public bool Enable { get; set; }
            public string Option { get; set; }
            public string TemplateCDC { get; set; }
            public List<CdesDataObject> DataObjects { get; set; }
            /// <summary>
            /// A node read without Edition, Norm or Template elements keeps these defaults, and the
            /// default template name is also used by CheckTemplateToWrite when saving.
            /// </summary>
            public CdesLogicalNode()
            {
                DataObjects = new List<CdesDataObject>();
                Edition = "E2";
                Norm = "IEC61850-7-420";
                Option = "O";
                TemplateCDC = "StandartTemplate";
            }
        }
        /// <summary>
        /// Describes a data object inside a logical node. CDCName is the stored key, and CDC is the
        /// object it resolves to after loading.
        /// </summary>
        public class CdesDataObject
        {
            public string Name { get; set; }
            public string Description { get; set; }
            public string CDCName { get; set; }
            public CdesCommonDataClass CDC { get; set; }
            public string Option { get; set; }
            /// <summary>
            /// Sequence number set while reading: template objects keep theirs, and own objects
            /// continue after the last template index.
            /// </summary>
            public int Index { get; set; }
            public CdesDataObject()
            {
                Name = "";
                CDCName = "";
                Option = "";
                CDC = null;
                Index = 0;
            }
        }
        /// <summary>
        /// Describes a CDC or CDC struct. StandartAttributes lists attribute names to take from the
        /// "StandartAttributes" CDC instead of storing them per CDC.
        /// </summary>
        public class CdesCommonDataClass
        {
            public string Name { get; set; }
            public string Edition { get; set; }
            public string Norm { get; set; }
            public List<CdesStandartAttribut> StandartAttributes { get; set; }
            public List<CdesDataAttribute> Attributes { get; set; }

            public CdesCommonDataClass()
            {
                StandartAttributes = new List<CdesStandartAttribut>();
                Attributes = new List<CdesDataAttribute>();
                Edition = "E2";
                Norm = "IEC61850-7-4";
            }
        }
        /// <summary>
        /// Describes one data attribute with type, functional constraint, trigger option, value
        /// range and access settings, all stored as strings except ValueAccess.
        /// </summary>
        public class CdesDataAttribute
        {
            public string Name { get; set; }
            public string AttributeType { get; set; }
            public string AttributeAltType { get; set; }
            public string FC { get; set; }
            public string TriggerOption { get; set; }
            public string ValueRange { get; set; }
            public string Option { get; set; }
            public ENUM_VALUE_ACCESS ValueAccess { get; set; }
            public string AccessTypInit { get; set; }
            public string AccessTypInfo { get; set; }
            public string InitValue { get; set; }
            /// <summary>
            /// Defaults used when the XML omits ValueAccess or AccessTypInfo.
            /// </summary>
            public CdesDataAttribute()
            {
                ValueAccess = ENUM_VALUE_ACCESS.ACCESSTYPE;
                AccessTypInfo = "RW";
            }
        }
        /// <summary>
        /// Holds only the name of an attribute to be taken from the "StandartAttributes" CDC.
        /// </summary>
        public class CdesStandartAttribut
        {
            public string Attribute { get; set; }
            public CdesStandartAttribut(string sAttribute)
            {
                Attribute = sAttribute;
            }
            public CdesStandartAttribut()
            {
            }
        }
        /// <summary>
        /// Saved and read as the integer value of each member.
        /// </summary>
        public enum ENUM_VALUE_ACCESS
        {
            NO = 0,
            ONLY_INIT = 2,
            ACCESSTYPE = 3
        }
        /// <summary>
        /// A named enum type and its entries, in file order.
        /// </summary>
        public class CdesEnum
        {
            public string Name { get; set; }
            public List<CdesEnumEntry> EnumList { get; set; }
            public CdesEnum()
            {
                EnumList = new List<CdesEnumEntry>();
            }
        }
        /// <summary>
        /// One enum entry: ID comes from the "ord" attribute, and Value from the element text.
        /// </summary>
        public class CdesEnumEntry
        {
            public int ID { get; set; }
            public string Value { get; set; }
            public CdesEnumEntry()
            {
            }
        }
        /// <summary>
        /// A functional constraint code with its description, tagged with the edition of the block
        /// it was read from.
        /// </summary>
        public class CdesFunctionalConstraint
        {
            public string FC { get; set; }
            public string Description { get; set; }
            public string Edition { get; set; }
            public CdesFunctionalConstraint()
            {
            }
        }
        #endregion


        #region Converting older versions
        /// <summary>
        /// Rebuilds an old ENS, ENG or ENC data object as the corresponding I-type object and keeps
        /// the values set in the old file. The new object is created from a descriptor carrying the
        /// old sort index, name and option, then each stored DataAttributes child is loaded and its
        /// non-empty property values are copied onto the new object's matching attribute.
        /// </summary>
        private static CdataObject Edition2_Convert(CdataObject clsReadDO, XmlNode tnMainNodeAttr)
        {
            CGlobal.stcDataObject stcDO;
            stcDO = new CGlobal.stcDataObject();

            stcDO.nSortIx = clsReadDO.nSortIx;
            stcDO.sName = clsReadDO.sName;
            // Every 'E' is replaced, so "ENS" becomes "INS", "ENG" becomes "ING" and "ENC" becomes
            // "INC".
            stcDO.sAttribute = clsReadDO.sCDC.Replace("E", "I");
            stcDO.sOption = clsReadDO.sOption;
            stcDO.xAltTypeEnable = true;
            CdataObject clsDO = new CdataObject();
            clsDO.SetNewDataObject(stcDO, true, false);

            // Copy data from existing CDC to new CDC
            foreach (XmlNode tnNode in tnMainNodeAttr.ChildNodes)
            {
                // Only DataAttributes children are carried over; nested DataObject elements under
                // a converted object are not read.
                if (tnNode.Name == "DataAttributes")
                {

                    CdataAttribute clsOldDataAttribute = new CdataAttribute();
                    clsOldDataAttribute.LoadDataFromXML(tnNode);

                    // Old attributes with no attribute of the same name in the new object add
                    // nothing.
                    CompareDataAttribute(clsDO, clsOldDataAttribute);
                }
            }

            return clsDO;
        }

        /// <summary>
        /// Copies values from an old attribute onto the attribute with the same name in the new
        /// data object. Properties are matched by their XML save name, and only non-empty old
        /// values overwrite the new defaults.
        /// </summary>
        private static void CompareDataAttribute(CdataObject clsDataObject, CdataAttribute clsOldAttribute)
        {
            foreach (CdataAttribute clsDataAttribut in clsDataObject.Nodes)
            {
                if (clsDataAttribut.sName == clsOldAttribute.sName)
                {
                    if (clsDataAttribut.lProperties != null)
                    {
                        foreach (CiecClassProperty clsOldProperty in clsOldAttribute.lProperties)
                        {
                            // Empty old values are skipped, so the new object's default stays in
                            // place.
                            if (clsOldProperty.gtyValue.sValue != "")
                            {
                                foreach (CiecClassProperty clsProperty in clsDataAttribut.lProperties)
                                {
                                    if (clsOldProperty.gtyXMLSave.sName == clsProperty.gtyXMLSave.sName)
                                    {
                                        // Overwrite default value
                                        clsProperty.gtyValue.sValue = clsOldProperty.gtyValue.sValue;
                                        break; // If the old attribut was found within the CDC so the loop can be breked.
                                    }
                                }
                            }
                        }
                    }
                }

            }
        }
        #endregion
        
        #region Extra Functions
        /// <summary>
        /// Returns false when the node's template (same edition and norm) has a data object with
        /// this name, which tells SaveXMLFile to leave it out; the reader then copies it back from
        /// the template.
        /// </summary>
        private static bool CheckTemplateToWrite(CdesLogicalNode cLN, CdesDataObject cDO)
        {
            bool bRetVal = true;
            // A node whose TemplateCDC names a node that does not exist, or names the node itself,
            // is handled here. In the self-reference case every object is found in the "template"
            // and nothing is written.
            CdesLogicalNode cLNTemplate = LogicalNodeList.Find(x => x.Name == cLN.TemplateCDC && x.Edition == cLN.Edition && x.Norm == cLN.Norm);
            if (cLNTemplate!=null){
                CdesDataObject cDO2 = cLNTemplate.DataObjects.Find(x => x.Name == cDO.Name);
                if (cDO2 != null) bRetVal = false;
            }
            return bRetVal;
        }

        /// <summary>
        /// Returns false only when all three hold: the "StandartAttributes" CDC of the same edition
        /// and norm has this attribute, and this CDC lists it in StandartAttributes. In that case
        /// SaveXMLFile leaves it out.
        /// </summary>
        private static bool CheckTemplateToWrite(CdesCommonDataClass cCDC, CdesDataAttribute cDA)
        {
            bool bRetVal = true;
            // StandartAttributes can not be compressed.
            if (cCDC.Name == "StandartAttributes") return bRetVal;
            CdesCommonDataClass cCDCTemplate = CommonDataClassList.Find(x => x.Name == "StandartAttributes" && x.Edition == cCDC.Edition && x.Norm == cCDC.Norm);
            if (cCDCTemplate != null)
            {
                CdesDataAttribute cDA2 = cCDCTemplate.Attributes.Find(x => x.Name == cDA.Name);
                if (cDA2 != null && cCDC.StandartAttributes != null && cCDC.StandartAttributes.Exists(x => x.Attribute == cDA.Name)) bRetVal = false; 
            }
            return bRetVal;
        }
        /// <summary>
        /// Builds a server tree from a project description document: Server, then LogicalDevice,
        /// LogicalNode and DataObject, where a DataObject holds DataAttributes or one level of
        /// nested DataObject with its own DataAttributes; deeper levels are ignored. With several
        /// Server elements the last one is returned, and with none an empty server is returned. Any
        /// exception stops parsing and returns the tree built so far.
        /// </summary>
        public static CServer GetServerFromXML(XmlDocument xmlDoc)
        {
            CServer nwNewServer = new CServer();
            ClogicalDevice clsNewLogicalDevice = new ClogicalDevice();
            ClogicalNode clsNewLogicalNode = new ClogicalNode();
            CdataObject clsNewDataObject = new CdataObject();
            CdataAttribute clsNewDataAttribut = new CdataAttribute();

            // Each variable tracks the tree node most recently added at its level, so that
            // children are attached to the correct parent.
            TreeNode tnServerModelServerNode = null;
            TreeNode tnServerModelLogNode = null;
            TreeNode tnServerModelLogNodeNode = null;
            TreeNode tnServerModelDataNode = null;
            TreeNode tnServerModelDataAttributeNode = null;

            try
            {
                foreach (XmlNode tnMainNode in xmlDoc.ChildNodes)
                {
                    if (tnMainNode.Name == "IEC61850ProjectDescription")
                    {
                        // IEC61850 - Description
                        foreach (XmlNode tnNodeEbene1 in tnMainNode.ChildNodes)
                        {
                            switch (tnNodeEbene1.Name)
                            {    
                                case("CurrentNormEd"):
                                    // Sets the global norm edition as a side effect. A non-numeric
                                    // value throws, which the catch below turns into a partial
                                    // result.
                                    CGlobal.gnCurrentNormEdition = Convert.ToInt32(tnNodeEbene1.InnerText);
                                    break;
                                case ("Server"):
                                    nwNewServer = new CServer();
                                    nwNewServer.LoadDataFromXML(tnNodeEbene1);
                                    // The server object itself is the root tree node, so the model
                                    // classes are used directly as tree nodes.
                                    tnServerModelServerNode = nwNewServer;
                                    foreach (XmlNode tnNodeEbene2 in tnNodeEbene1.ChildNodes)
                                    {
                                        if (tnNodeEbene2.Name == "LogicalDevice")
                                        {
                                            clsNewLogicalDevice = new ClogicalDevice();
                                            clsNewLogicalDevice.LoadDataFromXML(tnNodeEbene2);

                                            tnServerModelServerNode.Nodes.Add(clsNewLogicalDevice);
                                            // LastNode is the logical device just added, and its
                                            // logical nodes are attached under it.
                                            tnServerModelLogNode = tnServerModelServerNode.LastNode;

                                            foreach (XmlNode tnNodeEbene3 in tnNodeEbene2.ChildNodes)
                                            {
                                                if (tnNodeEbene3.Name == "LogicalNode")
                                                {
                                                    clsNewLogicalNode = new ClogicalNode();
                                                    clsNewLogicalNode.LoadDataFromXML(tnNodeEbene3);

                                                    tnServerModelLogNode.Nodes.Add(clsNewLogicalNode);
                                                    tnServerModelLogNodeNode = tnServerModelLogNode.LastNode;

                                                    foreach (XmlNode tnNodeEbene4 in tnNodeEbene3.ChildNodes)
                                                    {
                                                        if (tnNodeEbene4.Name == "DataObject")
                                                        {
                                                            clsNewDataObject = new CdataObject();
                                                            clsNewDataObject.LoadDataFromXML(tnNodeEbene4);
                                                            // Data objects with these three old CDCs are
                                                            // replaced by converted I-type objects; their
                                                            // children are read only inside Edition2_Convert.
                                                            if (clsNewDataObject.sCDC == "ENS" || clsNewDataObject.sCDC == "ENG" || clsNewDataObject.sCDC == "ENC")
                                                            {
                                                                tnServerModelLogNodeNode.Nodes.Add(Edition2_Convert(clsNewDataObject, tnNodeEbene4));
                                                                tnServerModelDataNode = tnServerModelLogNodeNode.LastNode;
                                                            }
                                                            else
                                                            {
                                                                tnServerModelLogNodeNode.Nodes.Add(clsNewDataObject);
                                                                tnServerModelDataNode = tnServerModelLogNodeNode.LastNode;

                                                                foreach (XmlNode tnNodeEbene5 in tnNodeEbene4.ChildNodes)
                                                                {
                                                                    if (tnNodeEbene5.Name == "DataAttributes")
                                                                    {
                                                                        clsNewDataAttribut = new CdataAttribute();
                                                                        clsNewDataAttribut.LoadDataFromXML(tnNodeEbene5);

                                                                        tnServerModelDataNode.Nodes.Add(clsNewDataAttribut);
                                                                    }
                                                                    else if (tnNodeEbene5.Name == "DataObject")
                                                                    {
                                                                        // Nested data objects are attached under the current
                                                                        // data object, and their DataAttributes go under
                                                                        // them.
                                                                        clsNewDataObject = new CdataObject();
                                                                        clsNewDataObject.LoadDataFromXML(tnNodeEbene5);

                                                                        tnServerModelDataNode.Nodes.Add(clsNewDataObject);
                                                                        tnServerModelDataAttributeNode = tnServerModelDataNode.LastNode;

                                                                        foreach (XmlNode tnNodeEbene6 in tnNodeEbene5.ChildNodes)
                                                                        {
                                                                            if (tnNodeEbene6.Name == "DataAttributes")
                                                                            {
                                                                                clsNewDataAttribut = new CdataAttribute();
                                                                                clsNewDataAttribut.LoadDataFromXML(tnNodeEbene6);

                                                                                tnServerModelDataAttributeNode.Nodes.Add(clsNewDataAttribut);
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            // Returns the last server built, even when an exception ended parsing partway through.
            return nwNewServer;
        }
        #endregion
    }
}
