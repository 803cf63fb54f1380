/*
 * Shows details of the node selected in an editor tree in a row of seven read-only text boxes,
 * each with a label beside it. ShowInfosFromNode first blanks every box and label. It then uses a
 * type-name string to pick a case, casts the node to that model class, takes label captions and
 * tooltips from CXMLPrgDescription by key, and fills the boxes from the node's fields or from
 * named entries in its property list. For logical nodes it also looks the name up in
 * CXML61850Description and writes the found description data back into the node before showing it.
 * ResetLine blanks the same fourteen controls without filling anything.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.SpeichernLaden;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack;



namespace PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Forms
{
    /// <summary>
    /// Statuszeile im Editor der 61850-Module
    /// </summary>
    public partial class uiStatusLine : UserControl
    {
        /// <summary>
        /// Creates the seven label/box pairs and the tooltip from the designer code and resources;
        /// the line shows no node data until ShowInfosFromNode fills it.
        /// </summary>
        public uiStatusLine()
        {
            InitializeComponent();
        }

        /// <summary>
        /// sNodeType chooses the case and must match the real class of tnSelectedNode, since each
        /// case casts directly and a mismatch throws InvalidCastException; an unknown name leaves
        /// the whole line blank. Example: "CdataObject" together with a CdataObject node fills five
        /// label/box pairs.
        /// </summary>
        public void ShowInfosFromNode(string sNodeType, TreeNode tnSelectedNode)
        {
            // Clearing first keeps boxes that the chosen case does not fill empty, e.g. after an
            // attribute has filled all seven boxes, a server afterwards refills only box 1 and the
            // other six stay blank.
            tbxBottomBox1.Text = "";
            tbxBottomBox2.Text = "";
            tbxBottomBox3.Text = "";
            tbxBottomBox4.Text = "";
            tbxBottomBox5.Text = "";
            tbxBottomBox6.Text = "";
            tbxBottomBox7.Text = "";

            // Only the label texts are blanked; tooltips keep whatever an earlier call set on
            // them.
            lblBottomLablel1.Text = "";
            lblBottomLablel2.Text = "";
            lblBottomLablel3.Text = "";
            lblBottomLablel4.Text = "";
            lblBottomLablel5.Text = "";
            lblBottomLablel6.Text = "";
            lblBottomLablel7.Text = "";

            // Names are compared exactly and case-sensitively, including the lowercase second
            // letter in "ClogicalDevice", "ClogicalNode", "CdataObject" and "CdataAttribute".
            switch (sNodeType)
            {
                case "CServer":

                    // Caption and tooltip are read with the same key, so renaming a key in the
                    // description changes both at once.
                    lblBottomLablel1.Text = CXMLPrgDescription.GetElementText("AddInfo_Name");
                    ttTooltip.SetToolTip(lblBottomLablel1, CXMLPrgDescription.GetElementToolTip("AddInfo_Name"));

                    CServer oServer;
                    oServer = ((CServer)tnSelectedNode);
                    tbxBottomBox1.Text = oServer.sName;

                    break;

                case "ClogicalDevice":

                    lblBottomLablel1.Text = CXMLPrgDescription.GetElementText("AddInfo_Name");
                    ttTooltip.SetToolTip(lblBottomLablel1, CXMLPrgDescription.GetElementToolTip("AddInfo_Name"));

                    ClogicalDevice oLogicalDevice;
                    oLogicalDevice = ((ClogicalDevice)tnSelectedNode);
                    // Shows the value of the first property whose saved name is "sDeviceName"; if
                    // there is no such property, box 1 stays empty.
                    foreach (CiecClassProperty var in oLogicalDevice.lProperties)
                    {
                        if (var.gtyXMLSave.sName == "sDeviceName")
                        {
                            tbxBottomBox1.Text = var.gtyValue.sValue;
                            break;
                        }
                    }

                    break;

                case "ClogicalNode":

                    lblBottomLablel1.Text = CXMLPrgDescription.GetElementText("AddInfo_Name");
                    ttTooltip.SetToolTip(lblBottomLablel1, CXMLPrgDescription.GetElementToolTip("AddInfo_Name"));

                    lblBottomLablel2.Text = CXMLPrgDescription.GetElementText("AddInfo_Description");
                    ttTooltip.SetToolTip(lblBottomLablel2, CXMLPrgDescription.GetElementToolTip("AddInfo_Description"));

                    lblBottomLablel3.Text = CXMLPrgDescription.GetElementText("AddInfo_Group");
                    ttTooltip.SetToolTip(lblBottomLablel3, CXMLPrgDescription.GetElementToolTip("AddInfo_Group"));

                    lblBottomLablel4.Text = CXMLPrgDescription.GetElementText("AddInfo_Prefix");
                    ttTooltip.SetToolTip(lblBottomLablel4, CXMLPrgDescription.GetElementToolTip("AddInfo_Prefix"));


                    ClogicalNode oLogicalNode;
                    oLogicalNode = ((ClogicalNode)tnSelectedNode);

                    // Without a name, no description lookup runs and boxes 1 to 3 stay empty, but
                    // the prefix below is still searched and shown.
                    if (oLogicalNode.sName != null)
                    {
                        // A found description updates the node itself, so FullName, Group, Edition
                        // and Norm are stored on the model and not only displayed; for an unknown
                        // name the node keeps its earlier description and group, which are then
                        // shown.
                        CXML61850Description.CdesLogicalNode oDescrLN = CXML61850Description.GetLogicalNode(oLogicalNode.sName);
                        if (oDescrLN != null)
                        {
                            oLogicalNode.sDescription = oDescrLN.FullName;
                            oLogicalNode.sGroup = oDescrLN.Group;
                            oLogicalNode.sEdition = oDescrLN.Edition;
                            oLogicalNode.sNorm = oDescrLN.Norm;
                        }
                        tbxBottomBox1.Text = oLogicalNode.sName;
                        tbxBottomBox2.Text = oLogicalNode.sDescription;
                        tbxBottomBox3.Text = oLogicalNode.sGroup;
                    }

                    // A null property list is skipped; otherwise the first "sLNPraefix" entry
                    // supplies box 4 and the search stops there.
                    if (oLogicalNode.lProperties != null)
                    {
                        foreach (CiecClassProperty var in oLogicalNode.lProperties)
                        {
                            if (var.gtyXMLSave.sName == "sLNPraefix")
                            {
                                tbxBottomBox4.Text = var.gtyValue.sValue;
                                break;
                            }
                        }
                    }

                    break;

                case "CdataObject":

                    lblBottomLablel1.Text = CXMLPrgDescription.GetElementText("AddInfo_Name");
                    ttTooltip.SetToolTip(lblBottomLablel1, CXMLPrgDescription.GetElementToolTip("AddInfo_Name"));

                    lblBottomLablel2.Text = CXMLPrgDescription.GetElementText("AddInfo_Description");
                    ttTooltip.SetToolTip(lblBottomLablel2, CXMLPrgDescription.GetElementToolTip("AddInfo_Description"));

                    lblBottomLablel3.Text = CXMLPrgDescription.GetElementText("AddInfo_Option");
                    ttTooltip.SetToolTip(lblBottomLablel3, CXMLPrgDescription.GetElementToolTip("AddInfo_Option"));

                    lblBottomLablel4.Text = CXMLPrgDescription.GetElementText("AddInfo_CDC");
                    ttTooltip.SetToolTip(lblBottomLablel4, CXMLPrgDescription.GetElementToolTip("AddInfo_CDC"));

                    lblBottomLablel5.Text = CXMLPrgDescription.GetElementText("AddInfo_InstNr");
                    ttTooltip.SetToolTip(lblBottomLablel5, CXMLPrgDescription.GetElementToolTip("AddInfo_InstNr"));


                    CdataObject oDataObject;
                    oDataObject = ((CdataObject)tnSelectedNode);
                    tbxBottomBox1.Text = oDataObject.sName;
                    tbxBottomBox2.Text = oDataObject.sDescription;
                    tbxBottomBox3.Text = oDataObject.sOption;
                    tbxBottomBox4.Text = oDataObject.sCDC;
                    // Convert.ToString gives the text form of the instance number for the box; the
                    // other four boxes take string fields directly.
                    tbxBottomBox5.Text = Convert.ToString(oDataObject.nInstanz);

                    break;

                case "CdataAttribute":

                    lblBottomLablel1.Text = CXMLPrgDescription.GetElementText("AddInfo_Name");
                    ttTooltip.SetToolTip(lblBottomLablel1, CXMLPrgDescription.GetElementToolTip("AddInfo_Name"));

                    lblBottomLablel2.Text = CXMLPrgDescription.GetElementText("AddInfo_FC");
                    ttTooltip.SetToolTip(lblBottomLablel2, CXMLPrgDescription.GetElementToolTip("AddInfo_FC"));

                    lblBottomLablel3.Text = CXMLPrgDescription.GetElementText("AddInfo_Option");
                    ttTooltip.SetToolTip(lblBottomLablel3, CXMLPrgDescription.GetElementToolTip("AddInfo_Option"));

                    lblBottomLablel4.Text = CXMLPrgDescription.GetElementText("AddInfo_Type");
                    ttTooltip.SetToolTip(lblBottomLablel4, CXMLPrgDescription.GetElementToolTip("AddInfo_Type"));

                    lblBottomLablel5.Text = CXMLPrgDescription.GetElementText("AddInfo_TrgOpt");
                    ttTooltip.SetToolTip(lblBottomLablel5, CXMLPrgDescription.GetElementToolTip("AddInfo_TrgOpt"));

                    lblBottomLablel6.Text = CXMLPrgDescription.GetElementText("AddInfo_Value");
                    ttTooltip.SetToolTip(lblBottomLablel6, CXMLPrgDescription.GetElementToolTip("AddInfo_Value"));

                    lblBottomLablel7.Text = CXMLPrgDescription.GetElementText("AddInfo_Writeable");
                    ttTooltip.SetToolTip(lblBottomLablel7, CXMLPrgDescription.GetElementToolTip("AddInfo_Writeable"));


                    // Boxes 1 to 5 and 7 come from fields of the attribute; box 6 comes from the
                    // property list searched below.
                    CdataAttribute oAttribute;
                    oAttribute = ((CdataAttribute)tnSelectedNode);
                    tbxBottomBox1.Text = oAttribute.sName;
                    tbxBottomBox2.Text = oAttribute.sFC;
                    tbxBottomBox3.Text = oAttribute.sOption;
                    tbxBottomBox4.Text = oAttribute.sType;
                    tbxBottomBox5.Text = oAttribute.sTrgOpt;
                    tbxBottomBox5.Text = oAttribute.sTrgOpt;
                    tbxBottomBox7.Text = oAttribute.sAccess;

                    if (oAttribute.lProperties != null)
                    {
                        // The first "sMonitoringVar" property supplies box 6; without such an
                        // entry, or with a null list, box 6 stays blank.
                        foreach (CiecClassProperty var in oAttribute.lProperties)
                        {
                            if (var.gtyXMLSave.sName == "sMonitoringVar")
                            {
                                tbxBottomBox6.Text = var.gtyValue.sValue;
                                break;
                            }
                        }
                    }

                    break;

                // Any other node type keeps the blanked state set at the start of the method.
                default:
                    break;
            }
        }

        /// <summary>
        /// Setzt die Statuszeile zurück.
        /// </summary>
        public void ResetLine()
        {
            // Blanks the same seven boxes and seven labels as the start of ShowInfosFromNode;
            // tooltips stay as last set.
            tbxBottomBox1.Text = "";
            tbxBottomBox2.Text = "";
            tbxBottomBox3.Text = "";
            tbxBottomBox4.Text = "";
            tbxBottomBox5.Text = "";
            tbxBottomBox6.Text = "";
            tbxBottomBox7.Text = "";

            lblBottomLablel1.Text = "";
            lblBottomLablel2.Text = "";
            lblBottomLablel3.Text = "";
            lblBottomLablel4.Text = "";
            lblBottomLablel5.Text = "";
            lblBottomLablel6.Text = "";
            lblBottomLablel7.Text = "";
        }

    } // ENDE Klasse
}
