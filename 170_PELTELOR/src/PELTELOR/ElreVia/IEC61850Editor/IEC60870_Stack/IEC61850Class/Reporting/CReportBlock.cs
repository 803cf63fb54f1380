/*
 * Describes one IEC 61850 report control block and converts it between three forms: the project
 * XML, an SCL ReportControl element, and structured-text declarations and init calls for generated
 * controller code. Trigger options and optional fields are kept as bit masks in which bit n stands
 * for the nth flag in the SCL lists. SetBit and GetBit translate between those masks and the SCL
 * attributes. Every code generator sizes its array initializer from the shared
 * CGlobal.gnMaxClients, which LoadDataFromSCL also sets, so loading one block's SCL changes the
 * code produced for all blocks.
 */
using System;
using System.IO;
using System.Xml;

using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc;

namespace PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class.Reporting
{
    public class CreportBlock
    {
        private const string C_TAB = "\t";

        public string sName = "";
        public string sDescription = "";
        /// <summary>
        /// Chooses between the buffered form (IEC61850_CDC_BRCB, Init_BReportBlock) and the
        /// unbuffered form (IEC61850_CDC_URCB, Init_UBReportBlock) in every generator.
        /// </summary>
        public bool xBuffered;
        public bool xEnabled;
        public string sIntgPd = "0";
        public string sBufferTime = "100";
        public string sConfigRev = "1";
        public string sDataset = "";
        /// <summary>
        /// Bit mask over bits 1 to 9, which are seqNum through segmentation in SCL order; no call
        /// here touches bit 0. The default 830 = 2+4+8+16+32+256+512 sets seqNum, timeStamp,
        /// reasonCode, dataSet, dataRef, configRef and segmentation, and leaves bufOvfl and entryID
        /// clear.
        /// </summary>
        public int nOptFields = 830;
        /// <summary>
        /// Trigger mask. Bits 1 to 4 are dchg, qchg, dupd and period as in SCL. Bit 5 is forced on
        /// by the string-returning generators and has no SCL attribute. The default 62 =
        /// 2+4+8+16+32 sets bits 1 to 5.
        /// </summary>
        public int nTrgOpt = 62;
     
        public CreportBlock(string sNewName)
        {
            sName = sNewName;
        }

        /// <summary>
        /// Writes one structured-text declaration: an array of BRCB or URCB whose initializer holds
        /// one identical element per client in CGlobal.gnMaxClients. With two clients it reads
        /// (RptID := 'name', ..., TrgOps := 62),(RptID := 'name', ...). With zero clients nothing
        /// stands between := and the semicolon. Unlike the string overload, this one leaves nTrgOpt
        /// unchanged.
        /// </summary>
        public void Create_CodeForElreVia(StreamWriter FileWriter)
        {
            string sLine;
            Int32 i = 0;
            Int32 nReportingInstances = CGlobal.gnMaxClients;

            if (xBuffered)
            {
                sLine = ": ARRAY [1..C_IEC61850_MAX_CLIENTS] OF IEC61850_CDC_BRCB := ";
            }
            else
            {
                sLine = ": ARRAY [1..C_IEC61850_MAX_CLIENTS] OF IEC61850_CDC_URCB := ";
            }
            for (i = 0; i < nReportingInstances; i++)
            {
                if (i > 0)
                {
                    sLine = sLine + ",";
                }
                sLine = sLine + "(RptID := '" + sName + "', ";
                sLine = sLine + "IntgPd := " + sIntgPd + ", ";
                sLine = sLine + "BufTm := " + sBufferTime + ", ";
                sLine = sLine + "ConfRev := " + sConfigRev + ", ";
                sLine = sLine + "OptFlds := " + nOptFields + ", ";
                sLine = sLine + "TrgOps := " + nTrgOpt + ")";
            }
            sLine = sLine + ";";
            
            // The instance is named fb followed by the block name, the same name the init calls
            // address as LLN0.fb<name>[n].
            FileWriter.WriteLine(C_TAB + "fb" + sName + CGlobal.GetTab("fb" + sName) + sLine);
        }

        /// <summary>
        /// Writes the init call that binds element n of this block's array in LLN0 to its dataset.
        /// Dots in the dataset path become $$, which in a structured-text string literal stands for
        /// one dollar sign, so LLN0.DS1 reaches the target as LLN0$DS1. The line starts with two
        /// tabs: C_TAB plus the one inside the string.
        /// </summary>
        public void Create_InitCodeForElreVia(StreamWriter FileWriter)
        {
            string sLine;
                        
            if (xBuffered)
            {
                sLine = "\tIEC61850_Init_BReportBlock('LLN0', '" + sDataset.Replace(".", "$$") + "', ADR(LLN0.fb" + sName + "[n]));";
            }
            else
            {
                sLine = "\tIEC61850_Init_UBReportBlock('LLN0', '" + sDataset.Replace(".", "$$") + "', ADR(LLN0.fb" + sName + "[n]));";
            }
            
            FileWriter.WriteLine(C_TAB + sLine);
        }

        /// <summary>
        /// Builds the same init call as the writer overload but passes ADR(fbDataSet) as an extra
        /// first argument. It returns the line instead of writing it, again with two leading tabs.
        /// </summary>
        public string Create_InitCodeForElreVia()
        {
            string sLine = "";

            if (xBuffered)
            {
                sLine = "\tIEC61850_Init_BReportBlock(ADR(fbDataSet), 'LLN0', '" + sDataset.Replace(".", "$$") + "', ADR(LLN0.fb" + sName + "[n]));";
            }
            else
            {
                sLine = "\tIEC61850_Init_UBReportBlock(ADR(fbDataSet), 'LLN0', '" + sDataset.Replace(".", "$$") + "', ADR(LLN0.fb" + sName + "[n]));";
            }

            return C_TAB + sLine;
        }

        /// <summary>
        /// Returns the same declaration as the writer overload after forcing bit 5 of nTrgOpt on.
        /// SetBit stores into the field, so the change stays in the object and reaches later
        /// project XML saves. For example, a block loaded from SCL with only dchg has TrgOpt 2,
        /// then emits and keeps 34.
        /// </summary>
        public string Create_CodeForElreVia()
        {
            SetBit(ref nTrgOpt, 5, true);

            string sLine;
            Int32 i = 0;
            Int32 nReportingInstances = CGlobal.gnMaxClients;

            if (xBuffered)
            {
                sLine = ": ARRAY [1..C_IEC61850_MAX_CLIENTS] OF IEC61850_CDC_BRCB := ";
            }
            else
            {
                sLine = ": ARRAY [1..C_IEC61850_MAX_CLIENTS] OF IEC61850_CDC_URCB := ";
            }
            for (i = 0; i < nReportingInstances; i++)
            {
                if (i > 0)
                {
                    sLine = sLine + ",";
                }
                sLine = sLine + "(RptID := '" + sName + "', ";
                sLine = sLine + "IntgPd := " + sIntgPd + ", ";
                sLine = sLine + "BufTm := " + sBufferTime + ", ";
                sLine = sLine + "ConfRev := " + sConfigRev + ", ";
                sLine = sLine + "OptFlds := " + nOptFields + ", ";
                sLine = sLine + "TrgOps := " + nTrgOpt + ")";
            }
            sLine = sLine + ";";

            return C_TAB + "fb" + sName + CGlobal.GetTab("fb" + sName) + sLine;
        }

        /// <summary>
        /// Same as Create_CodeForElreVia, but the element list is wrapped in square brackets, and
        /// the line starts with a literal tab instead of C_TAB.
        /// </summary>
        public string Create_CodeForElreViaV3()
        {
            string sLine;
            Int32 i = 0;
            Int32 nReportingInstances = CGlobal.gnMaxClients;

            if (xBuffered)
            {
                sLine = ": ARRAY [1..C_IEC61850_MAX_CLIENTS] OF IEC61850_CDC_BRCB := ";
            }
            else
            {
                sLine = ": ARRAY [1..C_IEC61850_MAX_CLIENTS] OF IEC61850_CDC_URCB := ";
            }
            sLine += "[";
            // Setting bit 5 before the loop gives every element the same TrgOps value, and the
            // field keeps the bit afterwards, as in the string overload.
            SetBit(ref nTrgOpt, 5, true);
            for (i = 0; i < nReportingInstances; i++)
            {
                if (i > 0)
                {
                    sLine = sLine + ",";
                }
                sLine = sLine + "(RptID := '" + sName + "', ";
                sLine = sLine + "IntgPd := " + sIntgPd + ", ";
                sLine = sLine + "BufTm := " + sBufferTime + ", ";
                sLine = sLine + "ConfRev := " + sConfigRev + ", ";
                sLine = sLine + "OptFlds := " + nOptFields + ", ";
                sLine = sLine + "TrgOps := " + nTrgOpt + ")";
            }
            sLine = sLine + "];";
            
            // C_TAB holds the same tab character, so this prefix matches the one used by the other
            // overloads.
            return "\tfb" + sName + CGlobal.GetTab("fb" + sName) + sLine;
        }           

        #region save and load

        /// <summary>
        /// Writes the block as a ReportBlock element with one child per field, named as in
        /// LoadDataFromXML. Convert.ToString turns the booleans into True or False, which
        /// Convert.ToBoolean reads back. The masks are written as decimal integers.
        /// </summary>
        public void SaveDataToXML(XmlWriter DeviceDataWriter)
        {
            DeviceDataWriter.WriteStartElement("ReportBlock");                  //<ReportBlock>
            {
                DeviceDataWriter.WriteElementString("Name", sName);             //<Name> + <Description>
                DeviceDataWriter.WriteElementString("Description", sDescription);

                DeviceDataWriter.WriteElementString("IntgPd", sIntgPd);
                DeviceDataWriter.WriteElementString("Buffered", Convert.ToString(xBuffered));
                DeviceDataWriter.WriteElementString("Enable", Convert.ToString(xEnabled));
                DeviceDataWriter.WriteElementString("BufferTime", sBufferTime);
                DeviceDataWriter.WriteElementString("ConfigRev", sConfigRev);
                DeviceDataWriter.WriteElementString("Dataset", sDataset);
                DeviceDataWriter.WriteElementString("OptFields", Convert.ToString(nOptFields));
                DeviceDataWriter.WriteElementString("TrgOpt", Convert.ToString(nTrgOpt));   
            }
            DeviceDataWriter.WriteEndElement();                                 //</ReportBlock>
        }

        /// <summary>
        /// Builds the same ReportBlock element through an XmlDocument, with the same element names
        /// and texts as the writer overload. The element is attached to MainNode before it is
        /// filled.
        /// </summary>
        public void SaveDataToXML(XmlDocument docXmlProject, XmlNode MainNode)
        {
            XmlElement xmlParentNode = docXmlProject.CreateElement("ReportBlock");   //<ReportBlok>

            MainNode.AppendChild(xmlParentNode);

            {
                XmlNode xmlChildNode1 = docXmlProject.CreateElement("Name");        //<Name>
                xmlChildNode1.InnerText = sName;
                xmlParentNode.AppendChild(xmlChildNode1);                           //</Name>

                XmlNode xmlChildNode2 = docXmlProject.CreateElement("Description"); //<Description>
                xmlChildNode2.InnerText = sDescription;
                xmlParentNode.AppendChild(xmlChildNode1);
                xmlParentNode.AppendChild(xmlChildNode2);                           //</Description>

                XmlNode xmlChildNode3 = docXmlProject.CreateElement("IntgPd");      //<IntgPd>
                xmlChildNode3.InnerText = sIntgPd;
                xmlParentNode.AppendChild(xmlChildNode3);                           //</IntgPd>

                XmlNode xmlChildNode4 = docXmlProject.CreateElement("Buffered");    //<Buffered>
                xmlChildNode4.InnerText = Convert.ToString(xBuffered);
                xmlParentNode.AppendChild(xmlChildNode4);                           //</Buffered>

                XmlNode xmlChildNode5 = docXmlProject.CreateElement("Enable");      //<Enable>
                xmlChildNode5.InnerText = Convert.ToString(xEnabled);
                xmlParentNode.AppendChild(xmlChildNode5);                           //</Enable>

                XmlNode xmlChildNode6 = docXmlProject.CreateElement("BufferTime");  //<BufferTime>
                xmlChildNode6.InnerText = sBufferTime;
                xmlParentNode.AppendChild(xmlChildNode6);                           //</BufferTime>

                XmlNode xmlChildNode7 = docXmlProject.CreateElement("ConfigRev");   //<ConfigRev>
                xmlChildNode7.InnerText = sConfigRev;
                xmlParentNode.AppendChild(xmlChildNode7);                           //</ConfigRev>

                XmlNode xmlChildNode8 = docXmlProject.CreateElement("Dataset");     //<Dataset>
                xmlChildNode8.InnerText = sDataset;
                xmlParentNode.AppendChild(xmlChildNode8);                           //</Dataset>

                XmlNode xmlChildNode9 = docXmlProject.CreateElement("OptFields");   //<OptFields> 
                xmlChildNode9.InnerText = Convert.ToString(nOptFields);
                xmlParentNode.AppendChild(xmlChildNode9);                           //</OptFields> 

                XmlNode xmlChildNode10 = docXmlProject.CreateElement("TrgOpt");     //<TrgOpt> 
                xmlChildNode10.InnerText = Convert.ToString(nTrgOpt);
                xmlParentNode.AppendChild(xmlChildNode10);                          //</TrgOpt> 
            }
        }

        /// <summary>
        /// Reads the children of a ReportBlock element by name. Missing elements keep their current
        /// values, and unknown ones are ignored. Buffered, Enable, OptFields and TrgOpt throw
        /// FormatException if their text does not parse.
        /// </summary>
        public void LoadDataFromXML(XmlNode MainNode)
        {
            foreach (XmlNode ChildNode in MainNode.ChildNodes)                //<Name> + <Description>
            {
                switch (ChildNode.Name)
                {
                    case "Name":
                        sName = ChildNode.InnerText;
                        break;
                    case "Description":
                        sDescription = ChildNode.InnerText;
                        break;
                    case "IntgPd":
                        sIntgPd = ChildNode.InnerText;
                        break;
                    case "Buffered":
                        xBuffered = Convert.ToBoolean(ChildNode.InnerText);
                        break;
                    case "Enable":
                        xEnabled = Convert.ToBoolean(ChildNode.InnerText);
                        break;
                    case "BufferTime":
                        sBufferTime = ChildNode.InnerText;
                        break;
                    case "ConfigRev":
                        sConfigRev = ChildNode.InnerText;
                        break;
                    case "Dataset":
                        sDataset = ChildNode.InnerText;
                        break;
                    case "OptFields":
                        nOptFields = Convert.ToInt32(ChildNode.InnerText);
                        break;
                    case "TrgOpt":
                        nTrgOpt = Convert.ToInt32(ChildNode.InnerText);
                        break;
                }
            }
        }

        /// <summary>
        /// Fills the block from an SCL ReportControl element: attributes first, then the TrgOps,
        /// OptFields and RptEnabled children. Attributes missing from the element keep the block's
        /// current values. buffered is true only for the exact text true, so True or 1 read as
        /// false.
        /// </summary>
        public void LoadDataFromSCL(XmlNode MainNode)
        {
            foreach (XmlAttribute ChildAttribute in MainNode.Attributes)        
            {
                switch (ChildAttribute.Name)
                {
                    case "name":
                        sName = ChildAttribute.InnerText;
                        break;
                    case "desc":
                        sDescription = ChildAttribute.InnerText;
                        break;
                    case "datSet":
                        // The dataset is stored as a dot path under LLN0: each $ becomes a dot,
                        // and LLN0. is prefixed unless already present. So DS1 becomes LLN0.DS1,
                        // and LLN0$DS1 also becomes LLN0.DS1. The length check keeps Substring
                        // from throwing on names shorter than five characters.
                        sDataset = ChildAttribute.InnerText.Replace("$", ".");
                        if (sDataset.Length >= 5)
                        {
                            if (sDataset.Substring(0, 5) != "LLN0.")
                            {
                                sDataset = "LLN0." + sDataset;
                            }
                        }
                        else
                        {
                            sDataset = "LLN0." + sDataset;
                        }
                        break;
                    case "intgPd":
                        sIntgPd = ChildAttribute.InnerText;
                        break;
                    case "confRev":
                        sConfigRev = ChildAttribute.InnerText;
                        break;
                    case "buffered":
                        xBuffered = (ChildAttribute.InnerText == "true");
                        break;
                    case "bufTime":
                        sBufferTime = ChildAttribute.InnerText;
                        break;
                }
            }

            // Both masks are cleared first because SetBit can only set bits; passing false leaves
            // a bit as it was. Clearing here makes absent or false flags end up 0, and with no
            // TrgOps or OptFields child both masks stay 0.
            nOptFields = 0;
            nTrgOpt = 0;
            foreach (XmlNode ChildNode in MainNode.ChildNodes)        
            {
                switch (ChildNode.Name)
                {                    
                    // dchg, qchg, dupd and period map to bits 1 to 4; for example, dchg and period
                    // true give 2 + 16 = 18.
                    case "TrgOps":
                        {
                            foreach (XmlAttribute ChildAttribute in ChildNode.Attributes)      
                            {
                                switch (ChildAttribute.Name)
                                {
                                    case "dchg":
                                        {
                                            SetBit(ref nTrgOpt, 1, (ChildAttribute.InnerText == "true"));
                                        }
                                        break;
                                    case "qchg":
                                        {
                                            SetBit(ref nTrgOpt, 2, (ChildAttribute.InnerText == "true"));
                                        }
                                        break;
                                    case "dupd":
                                        {
                                            SetBit(ref nTrgOpt, 3, (ChildAttribute.InnerText == "true"));
                                        }
                                        break;
                                    case "period":
                                        {
                                            SetBit(ref nTrgOpt, 4, (ChildAttribute.InnerText == "true"));
                                        }
                                        break;
                                }
                            }
                        }
                        break;
                    // seqNum through segmentation map to bits 1 to 9 in case order; for example,
                    // seqNum, timeStamp and dataSet true give 2 + 4 + 16 = 22.
                    case "OptFields":
                        {
                            foreach (XmlAttribute ChildAttribute in ChildNode.Attributes)      
                            {
                                switch (ChildAttribute.Name)
                                {
                                    case "seqNum":
                                        {
                                            SetBit(ref nOptFields, 1, (ChildAttribute.InnerText == "true"));
                                        }
                                        break;
                                    case "timeStamp":
                                        {
                                            SetBit(ref nOptFields, 2, (ChildAttribute.InnerText == "true"));
                                        }
                                        break;
                                    case "reasonCode":
                                        {
                                            SetBit(ref nOptFields, 3, (ChildAttribute.InnerText == "true"));
                                        }
                                        break;
                                    case "dataSet":
                                        {
                                            SetBit(ref nOptFields, 4, (ChildAttribute.InnerText == "true"));
                                        }
                                        break;
                                    case "dataRef":
                                        {
                                            SetBit(ref nOptFields, 5, (ChildAttribute.InnerText == "true"));
                                        }
                                        break;
                                    case "bufOvfl":
                                        {
                                            SetBit(ref nOptFields, 6, (ChildAttribute.InnerText == "true"));
                                        }
                                        break;
                                    case "entryID":
                                        {
                                            SetBit(ref nOptFields, 7, (ChildAttribute.InnerText == "true"));
                                        }
                                        break;
                                    case "configRef":
                                        {
                                            SetBit(ref nOptFields, 8, (ChildAttribute.InnerText == "true"));
                                        }
                                        break;
                                    case "segmentation":
                                        {
                                            SetBit(ref nOptFields, 9, (ChildAttribute.InnerText == "true"));
                                        }
                                        break;
                                }
                            }
                        }
                        break;
                    case "RptEnabled":
                        {
                            foreach (XmlAttribute ChildAttribute in ChildNode.Attributes)      
                            {
                                if (ChildAttribute.Name == "max")
                                {
                                    // The max attribute sets the shared client count, capped at 5:
                                    // max 8 gives 5 and max 3 gives 3. Because the count is
                                    // global, the last block loaded decides how many array
                                    // elements every block generates. A non-numeric max throws.
                                    CGlobal.gnMaxClients = Math.Min(5, Convert.ToInt32(ChildAttribute.InnerText));
                                    break;
                                }
                            }
                        }
                        break;

                }
            }
        }

        /// <summary>
        /// Writes the block as an SCL ReportControl element with its attributes, then TrgOps,
        /// OptFields and RptEnabled children, in the form LoadDataFromSCL reads. Each
        /// WriteStartAttribute is left open, and the XmlWriter closes it when the next attribute or
        /// element starts. rptID repeats the block name.
        /// </summary>
        public void SaveDataToSCL(System.Xml.XmlWriter FileWriter)
        {
            FileWriter.WriteStartElement("ReportControl");                      //<ReportControl>
            {
                FileWriter.WriteStartAttribute("name");
                FileWriter.WriteValue(sName);
                FileWriter.WriteStartAttribute("desc");
                FileWriter.WriteValue(sDescription);
                FileWriter.WriteStartAttribute("datSet");
                
                string sDatasetID = "";
                if (sDataset.Length > 0)
                {
                    // Only the part after the first dot is written, so LLN0.DS1 becomes DS1.
                    // Without a dot, IndexOf returns -1 and the whole name is kept. An empty
                    // dataset gives an empty attribute.
                    sDatasetID = sDataset.Substring(sDataset.IndexOf(".") + 1);
                }

                FileWriter.WriteValue(sDatasetID);
                FileWriter.WriteStartAttribute("intgPd");
                FileWriter.WriteValue(sIntgPd);
                FileWriter.WriteStartAttribute("rptID");
                FileWriter.WriteValue(sName);
                FileWriter.WriteStartAttribute("confRev");
                FileWriter.WriteValue(sConfigRev);
                FileWriter.WriteStartAttribute("buffered");
                // WriteValue on a bool writes lowercase true or false, the exact text
                // LoadDataFromSCL compares against.
                FileWriter.WriteValue(xBuffered);
                FileWriter.WriteStartAttribute("bufTime");
                FileWriter.WriteValue(sBufferTime);
                FileWriter.WriteStartElement("TrgOps");
                {
                    // Only set flags are written; cleared ones are omitted, and LoadDataFromSCL
                    // reads them back as cleared because it starts from 0. Bit 5 of nTrgOpt has no
                    // attribute, so it does not survive a round trip through SCL.
                    if (GetBit(nTrgOpt, 1)) //dchg
                    {
                        FileWriter.WriteStartAttribute("dchg");
                        FileWriter.WriteValue(true);
                    }
                    if (GetBit(nTrgOpt, 2)) //qchg
                    {
                        FileWriter.WriteStartAttribute("qchg");
                        FileWriter.WriteValue(true);
                    }
                    if (GetBit(nTrgOpt, 3)) //dupd
                    {
                        FileWriter.WriteStartAttribute("dupd");
                        FileWriter.WriteValue(true);
                    }
                    if (GetBit(nTrgOpt, 4)) //period
                    {
                        FileWriter.WriteStartAttribute("period");
                        FileWriter.WriteValue(true);
                    }
                }
                FileWriter.WriteEndElement();   //TrgOps
                FileWriter.WriteStartElement("OptFields");
                {
                    if (GetBit(nOptFields, 1)) //seqNum
                    {
                        FileWriter.WriteStartAttribute("seqNum");
                        FileWriter.WriteValue(true);
                    }
                    if (GetBit(nOptFields, 2)) //timeStamp
                    {
                        FileWriter.WriteStartAttribute("timeStamp");
                        FileWriter.WriteValue(true);
                    }
                    if (GetBit(nOptFields, 3)) //reasonCode
                    {
                        FileWriter.WriteStartAttribute("reasonCode");
                        FileWriter.WriteValue(true);
                    }
                    if (GetBit(nOptFields, 4)) //dataSet
                    {
                        FileWriter.WriteStartAttribute("dataSet");
                        FileWriter.WriteValue(true);
                    }
                    if (GetBit(nOptFields, 5)) //dataRef
                    {
                        FileWriter.WriteStartAttribute("dataRef");
                        FileWriter.WriteValue(true);
                    }
                    if (GetBit(nOptFields, 6)) //bufOvfl
                    {
                        FileWriter.WriteStartAttribute("bufOvfl");
                        FileWriter.WriteValue(true);
                    }
                    if (GetBit(nOptFields, 7)) //entryID
                    {
                        FileWriter.WriteStartAttribute("entryID");
                        FileWriter.WriteValue(true);
                    }
                    if (GetBit(nOptFields, 8)) //configRef
                    {
                        FileWriter.WriteStartAttribute("configRef");
                        FileWriter.WriteValue(true);
                    }
                    if (GetBit(nOptFields, 9)) //segmentation
                    {
                        FileWriter.WriteStartAttribute("segmentation");
                        FileWriter.WriteValue(true);
                    }
                }
                FileWriter.WriteEndElement();   //OptFields
                FileWriter.WriteStartElement("RptEnabled");
                {
                    FileWriter.WriteStartAttribute("max");
                    // The shared client count is written into every block, so all ReportControl
                    // elements carry the same max.
                    FileWriter.WriteValue(CGlobal.gnMaxClients);
                }
                FileWriter.WriteEndElement();   //RptEnabled
            }
            FileWriter.WriteEndElement();       //</ReportControl>
        }
        #endregion

        /// <summary>
        /// ORs xVal into bit nBit of the field. True sets the bit, for example bit 3 on 0 gives 8;
        /// false ORs in zero and leaves the field unchanged.
        /// </summary>
        private void SetBit(ref int nField, int nBit, bool xVal)
        {
            int nValue = Convert.ToInt32(xVal);
            nValue = nValue << nBit;
            nField = nField | nValue;
        }

        /// <summary>
        /// True when bit nBit of nField is set; for example, bit 4 of 18 is set and bit 3 is not.
        /// </summary>
        private bool GetBit(int nField, int nBit)
        {
            int nValue = 1;
            nValue = nValue << nBit;
            return Convert.ToBoolean(nField & nValue);
        }
    }
}
