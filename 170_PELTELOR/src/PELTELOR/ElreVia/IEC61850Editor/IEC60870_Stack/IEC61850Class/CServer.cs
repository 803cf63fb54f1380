/*
 * Represents one server as a tree node in the editor. It holds the server's name, a list of
 * editable properties fetched from CGlobal by the class name, and logical-device child nodes, and
 * writes and reads them as project XML. Two properties steer that list: the conditions of
 * sClockSync and sMaxClients name the properties that depend on them. ChangeClockSync and
 * ChangeMaxClients drop those dependents and re-add them from the full list whenever the
 * controlling value is set, whether in the constructor, by a change event or on load. The list
 * therefore changes length at run time, and a loop over it must stop after calling either method.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using System.Collections.Generic;

using PELTELOR.ElreVia.DeviceEditorIEC61850;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc;

namespace PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class
{
    //IEC61850
    public class CServer : TreeNode, IServer, I61850Object
    {
        public string sName { get; set; }
        public string sType { get; set; }
        
        /// <summary>
        /// Properties currently shown and saved for this server. The constructor replaces this
        /// list, and the two change methods shrink and grow it, so its order is the order
        /// SaveDataToXML writes them in.
        /// </summary>
        public List<CiecClassProperty> lProperties = new List<CiecClassProperty>();
        public List<CGlobal.cCommunicationProfile> lCommunicationProfile = new List<CGlobal.cCommunicationProfile>();
       
        /// <summary>
        /// Builds the property list and ties each property to this node. It then applies the
        /// current max-client and clock-sync values so that the dependent properties match them.
        /// Only after that filtering are the task priorities and intervals set, so a task property
        /// gets its default only if it survived the filters.
        /// </summary>
        public CServer()
        {
            ImageIndex = 0;       //TreeView image
            SelectedImageIndex = 0;
            lCommunicationProfile = new List<CGlobal.cCommunicationProfile>();

            //server properties
            lProperties = CGlobal.GetMyProperties(GetType().Name);
            if (lProperties != null)
            {
                foreach (CiecClassProperty item in lProperties)
                {
                    item.RegisterEvent(this);
                }
            }

            CiecClassProperty InputPropertyMax = lProperties.Find(delegate(CiecClassProperty x)
            {
                return x.gtyXMLSave.sName == "sMaxClients";
            });
            if (InputPropertyMax != null)
            {
                ChangeMaxClients(InputPropertyMax);
            }

            CiecClassProperty InputPropertyClock = lProperties.Find(delegate(CiecClassProperty x)
            {
                return x.gtyXMLSave.sName == "sClockSync";
            });
            if (InputPropertyClock != null)
            {
                ChangeClockSync(InputPropertyClock);
            }

            CiecClassProperty InputProperty = lProperties.Find(delegate(CiecClassProperty x)
            {
                return x.gtyXMLSave.sName == "sTask1_Prio";
            });
            CiecClassProperty InputProperty2 = lProperties.Find(delegate(CiecClassProperty x)
            {
                return x.gtyXMLSave.sName == "sTask2_Prio";
            });
            CiecClassProperty InputProperty3 = lProperties.Find(delegate(CiecClassProperty x)
            {
                return x.gtyXMLSave.sName == "sTask1_Interval";
            });
            CiecClassProperty InputProperty4 = lProperties.Find(delegate(CiecClassProperty x)
            {
                return x.gtyXMLSave.sName == "sTask2_Interval";
            });

            // The non-short-circuit & still only compares references. The defaults are written
            // only when all four task properties are in the filtered list, so if one is missing
            // none of them is set.
            if ((InputProperty != null) & (InputProperty2 != null) & (InputProperty3 != null) & (InputProperty4 != null))
            {
                if (CGlobal.gxSupportGOOSE)
                {
                    InputProperty.gtyValue.sValue = "8";
                    InputProperty2.gtyValue.sValue = "7";
                    InputProperty3.gtyValue.sValue = "20";
                    InputProperty4.gtyValue.sValue = "10";
                }
                else
                {
                    InputProperty.gtyValue.sValue = "21";
                    InputProperty2.gtyValue.sValue = "20";
                    InputProperty3.gtyValue.sValue = "20";
                    InputProperty4.gtyValue.sValue = "20";
                }
            }
        }

        /// <summary>
        /// Rebuilds the clock-sync dependents in two passes. First, for each comma-separated entry
        /// in this property's condition, it removes every other property whose condition contains
        /// that entry as a substring. Then it re-adds, from the full list, each property whose
        /// comma-separated condition has an entry equal to the current value. For example, the
        /// value NTP re-adds the properties conditioned on NTP, but with GOOSE support only those
        /// whose condition type is IPC. An empty condition removes nothing.
        /// </summary>
        public void ChangeClockSync(CiecClassProperty InputProperty)
        {
            List<CiecClassProperty> lAllProperties = new List<CiecClassProperty>();
            // The unfiltered source list for the re-adding pass. lProperties is the filtered list
            // that is edited.
            lAllProperties = CGlobal.GetMyProperties(GetType().Name);

            string[] sArr = InputProperty.gtyCondition.sCondition.Split(',');
            for (int i = 0; i < sArr.Length; i++)
            {
                string sEntry = sArr[i];
                if (sEntry != "")
                {
                    List<CiecClassProperty> lFound = lProperties.FindAll(delegate(CiecClassProperty x)
                    {
                        return ((x.gtyCondition.sCondition.Contains(sEntry)) & (x.gtyXMLSave.sName != "sClockSync"));
                    });

                    foreach (CiecClassProperty item in lFound)
                    {
                        lProperties.Remove(item);
                    }
                }
            }

            foreach (CiecClassProperty item in lAllProperties)
            {
                string[] sArr2 = item.gtyCondition.sCondition.Split(',');
                for (int i = 0; i < sArr2.Length; i++)
                {
                    string sEntry = sArr2[i];
                    if ((sEntry == InputProperty.gtyValue.sValue) & (item.gtyXMLSave.sName != "sClockSync"))
                    {
                        if ((sEntry == "NTP") && (CGlobal.gxSupportGOOSE))
                        {
                            if (item.gtyCondition.sType == "IPC")
                            {
                                lProperties.Add(item);
                            }
                        }
                        else
                        {
                            lProperties.Add(item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The sMaxClients condition is a comma-separated list of property names, and each named
        /// property's own condition holds the smallest client count it needs. All named properties
        /// are removed, then re-added from the full list when the current maximum reaches that
        /// minimum. With the value 3, a dependent with condition 2 comes back and one with
        /// condition 4 stays hidden. A non-numeric value or threshold makes Convert.ToInt32 throw.
        /// </summary>
        public void ChangeMaxClients(CiecClassProperty InputProperty)
        {
            List<CiecClassProperty> lAllProperties = new List<CiecClassProperty>();
            lAllProperties = CGlobal.GetMyProperties(GetType().Name);

            string[] sArr = InputProperty.gtyCondition.sCondition.Split(',');
            Int32 nMaxClients = Convert.ToInt32(InputProperty.gtyValue.sValue);
            foreach (string sEntry in sArr)
            {
                if (sEntry != "")
                {
                    CiecClassProperty lFound = lProperties.Find(delegate(CiecClassProperty x)
                    {
                        return (x.gtyXMLSave.sName == sEntry);
                    });

                    if (lFound != null)
                    {
                        lProperties.Remove(lFound);
                    }
                }
            }

            foreach (string sEntry in sArr)
            {
                if (sEntry != "")
                {
                    CiecClassProperty lFound = lAllProperties.Find(delegate(CiecClassProperty x)
                    {
                        return (x.gtyXMLSave.sName == sEntry);
                    });

                    if (lFound != null)
                    {
                        Int32 nValue = Convert.ToInt32(lFound.gtyCondition.sCondition);
                        if (nMaxClients >= nValue)
                        {
                            lProperties.Add(lFound);
                        }
                    }
                }
            }
        }

        #region Events

        /// <summary>
        /// Only changes to sMaxClients and sClockSync rebuild the list; every other property change
        /// is ignored here.
        /// </summary>
        public void Event_PropertyChanged(object sender, EventArgs e, CiecClassProperty cRaiseProperty)
        {
            if (cRaiseProperty.gtyXMLSave.sName == "sMaxClients")
            {
                ChangeMaxClients(cRaiseProperty);
            }
            else if (cRaiseProperty.gtyXMLSave.sName == "sClockSync")
            {
                ChangeClockSync(cRaiseProperty);
            }
        }
        #endregion

        #region Save & Load Methods

        /// <summary>
        /// Writes one Server element containing the name and the tree text. It adds one element per
        /// property that has a non-empty save name, named after it and holding its value, then each
        /// child node's own XML. The foreach casts every child node to ClogicalDevice, so any other
        /// node type under the server throws InvalidCastException.
        /// </summary>
        public void SaveDataToXML(XmlWriter DeviceDataWriter)
        {
            DeviceDataWriter.WriteStartElement("Server");                           //<Server>
            {
                DeviceDataWriter.WriteElementString("ServerName", sName);
                DeviceDataWriter.WriteElementString("ServerText", this.Text);

                foreach (CiecClassProperty item in lProperties)
                {
                    if ((item.gtyXMLSave.sName != null) && (item.gtyXMLSave.sName != ""))
                    {
                        DeviceDataWriter.WriteElementString(item.gtyXMLSave.sName, item.gtyValue.sValue);
                    }
                }

                foreach (ClogicalDevice item in this.Nodes)
                {
                    item.SaveDataToXML(DeviceDataWriter);
                } 
            }
            DeviceDataWriter.WriteEndElement();                                     //</Server>
        }

        /// <summary>
        /// Reads the children of a Server element in document order, skipping elements that match
        /// no property. Property elements are matched against lProperties as it stands at that
        /// moment, so a dependent value is restored only if its controlling element came earlier
        /// and has already re-added it. SaveDataToXML writes in list order, and the change methods
        /// append re-added entries at the end.
        /// </summary>
        public void LoadDataFromXML(XmlNode MainNode)
        {
            foreach (XmlNode ChildNode in MainNode)                                 //<Server>
            {
                switch (ChildNode.Name)                                             //<ServerName> + <ServerText>
                {
                    case "ServerName":
                        sName = ChildNode.InnerText;
                        break;
                    case "ServerText":
                        this.Text = ChildNode.InnerText;
                        break;
                    default:
                        foreach (CiecClassProperty item in lProperties)
                        {
                            if (ChildNode.Name == item.gtyXMLSave.sName)
                            {
                                item.gtyValue.sValue = ChildNode.InnerText;
                                if (item.gtyXMLSave.sName == "sClockSync")
                                {
                                    ChangeClockSync(item);
                                }
                                else if (item.gtyXMLSave.sName == "sMaxClients")
                                {
                                    ChangeMaxClients(item);
                                }
                                // This break is required: ChangeClockSync and ChangeMaxClients
                                // modify lProperties, so continuing this foreach would throw
                                // InvalidOperationException.
                                break;
                            }
                        }
                        break;
                }
            }
        } 
        #endregion
    }
}
