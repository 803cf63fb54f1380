/*
 * Tree node for a logical device that holds logical node children and saves them to XML. Saving
 * writes the device name, the display text and each property with a non-empty XML name, then asks
 * each child logical node to write itself inside the same element. Loading reads back only the
 * name, the text and the property values and builds no children. The parameterless constructor
 * creates the data set, GOOSE and report block lists empty.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class.GOOSE;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class.Reporting;

namespace PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class
{
    public class ClogicalDevice : TreeNode, I61850Object
    {
        public string sName { get; set; }
        public string sType { get; set; }

        public List<DataSet.CdataSet> ListDataSet { get; set; }
        public List<CgooseBlock> ListGooseBlock { get; set; }
        public List<CreportBlock> ListReportBlock { get; set; }

        public List<CiecClassProperty> lProperties = new List<CiecClassProperty>();

        public ClogicalDevice()
        {
            ListDataSet = new List<DataSet.CdataSet>();
            ListGooseBlock = new List<CgooseBlock>();
            ListReportBlock = new List<CreportBlock>();

            this.ImageIndex = 1;
            this.SelectedImageIndex = 1;
            this.lProperties = CGlobal.GetMyProperties(this.GetType().Name);
        }

        /// <summary>
        /// Copies only the name and type and loads a fresh property list. The parameterless
        /// constructor does not run here, so the image indices keep their defaults and the three
        /// block lists stay null.
        /// </summary>
        public ClogicalDevice(ClogicalDevice Original)
        {
            lProperties = CGlobal.GetMyProperties(this.GetType().Name);
            this.sName = Original.sName;
            this.sType = Original.sType;
        }

        public void SaveDataToXML(XmlWriter DeviceDataWriter)
        {
            DeviceDataWriter.WriteStartElement(CGlobal.TAG_LOGICALDEVICE);
            DeviceDataWriter.WriteElementString(CGlobal.TAG_DEVICENAME, this.sName);
            DeviceDataWriter.WriteElementString(CGlobal.TAG_DEVICETEXT, this.Text);

            foreach (CiecClassProperty tyClassProperty in this.lProperties)
            {
                if ((tyClassProperty.gtyXMLSave.sName != null) && (tyClassProperty.gtyXMLSave.sName != ""))
                {
                    DeviceDataWriter.WriteElementString(tyClassProperty.gtyXMLSave.sName, tyClassProperty.gtyValue.sValue);
                }

            }
            // The foreach casts every child to ClogicalNode, so a child of any other type throws
            // InvalidCastException.
            foreach (ClogicalNode tnChildNode in this.Nodes)
            {
                tnChildNode.SaveDataToXML(DeviceDataWriter);
            }

            DeviceDataWriter.WriteEndElement();//</LogicalDevice>
        }

        public void LoadDataFromXML(XmlNode MainNode)
        {
            foreach (XmlNode ChildNode in MainNode.ChildNodes)
            {
                switch (ChildNode.Name)
                {
                    case CGlobal.TAG_DEVICENAME:
                        this.sName = ChildNode.InnerText;
                        break;
                    case CGlobal.TAG_DEVICETEXT:
                        this.Text = ChildNode.InnerText;
                        break;
                    default:
                        // Unknown elements go to the first property whose XML name matches;
                        // elements with no match are dropped.
                        foreach (CiecClassProperty tyClassProperty in this.lProperties)
                        {
                            if (ChildNode.Name == tyClassProperty.gtyXMLSave.sName)
                            {
                                tyClassProperty.gtyValue.sValue = ChildNode.InnerText;
                                break;
                            }
                        }
                        break;
                }
            }
        }
    }
}
