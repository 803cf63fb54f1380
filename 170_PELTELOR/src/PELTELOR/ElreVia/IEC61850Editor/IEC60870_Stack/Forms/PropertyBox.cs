/*
 * Shows a configurable grid of labels, text boxes, check boxes and combo boxes for the properties
 * of a selected tree node, and writes user edits back into those property objects. ShowProperties
 * runs the cycle: ControlListStart clears every usage mark, SetWForms places each property on the
 * grid cell named by its horizontal and vertical position and marks that cell, and ControlListEnd
 * hides every cell left unmarked. A sorted list keyed by control name links each visible control
 * to its property, and the change handlers use it to find which property a control edits. Text box
 * input passes CheckNewTextboxValue before it is stored, while combo box and check box changes are
 * stored directly. For a CdataAttribute node the four radio buttons edit its trigger option
 * string, and most edit paths set CGlobal.ProjectChanged.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Text;
using System.Text.RegularExpressions;
using System.ComponentModel;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class;
using PELTELOR.ElreVia.DeviceEditorIEC61850;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.SpeichernLaden;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Forms
{
    public partial class PropertyBox : UserControl
    {
        #region Loktal

        /// <summary>
        /// Signature of the change notification: besides sender and event args it passes the
        /// CiecClassProperty whose value was edited, so subscribers need not map the control back
        /// to a property.
        /// </summary>
        public delegate void PropertyChangedEventHandler(object sender, System.EventArgs e, CiecClassProperty cRaiseProperty);
        /// <summary>
        /// Raised only from the text box paths (Leave, Enter key, F2 input assistant and key
        /// release); combo box, check box and radio button changes do not raise it.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Maps a grid control's Name, such as tbxPB_Property_H3_V2, to the property shown in it;
        /// it is replaced with an empty list at the start of every ShowProperties call, so a
        /// control only counts as bound once SetWForms has added it again.
        /// </summary>
        private SortedList<string, CiecClassProperty> _slPropertyListRef = new SortedList<string, CiecClassProperty>();
        /// <summary>
        /// Holds the caller's list object itself, so the handlers can compare its Count before and
        /// after a change and notice when a property change added or removed entries.
        /// </summary>
        private List<CiecClassProperty> _lPropertyList = new List<CiecClassProperty>();
        private IIEC61850Customization _iec61850Custom = null;
        /// <summary>
        /// The node whose properties are shown; ShowProperties, rbtn_Click and the
        /// CDATAATTRIBUTE.STYPE check cast it to CdataAttribute when its runtime type name matches.
        /// </summary>
        private TreeNode _tnCurrentAuswahlNodeR = null;
        /// <summary>
        /// One entry per child control of plTop, filled once in the constructor; the xUse flag
        /// decides whether ControlListEnd hides the control after a rebuild.
        /// </summary>
        private List<stcControlUsed> _lUsedControls = new List<stcControlUsed>();

        /// <summary>
        /// A struct, so an entry read from _lUsedControls is a copy: changing xUse has no effect
        /// until the copy is written back at the same index, as ControlListStart and ControlListSet
        /// do.
        /// </summary>
        private struct stcControlUsed
        {
            public Control cRef;
            public bool xUse;
        }

        #endregion

        #region Konstruktor und Properties

        /// <summary>
        /// Ctor
        /// </summary>
        public PropertyBox()
        {
            // Must run first, because the loop below walks plTop.Controls, which only holds the
            // grid controls and radio buttons after the designer code has added them.
            InitializeComponent();

            stcControlUsed cControlUsed = new stcControlUsed();
            // Registers every panel child in _lUsedControls with xUse false and hides it; only the
            // header label stays visible, so the panel starts empty until the first ShowProperties
            // call.
            foreach (Control c in plTop.Controls)
            {
                cControlUsed = new stcControlUsed();
                cControlUsed.cRef = c;
                _lUsedControls.Add(cControlUsed);
                c.Visible = false;
                if (c.Name == "lblKonfigProperties")
                {
                    c.Visible = true;
                }
            }
        }
        #endregion
        /// <summary>
        /// Zeigt die Properties des ausgewählten Knoten in der PropertyBox an.
        /// </summary>
        public void ShowProperties(List<CiecClassProperty> lProperties, TreeNode tnCurrentAuswahlNodeR)
        {
            // A fresh map is created before any control is filled, so handlers fired by the
            // filling below find no entry for the control and do not write the displayed value
            // back into a property.
            _slPropertyListRef = new SortedList<string, CiecClassProperty>();
            _lPropertyList = lProperties;
            _tnCurrentAuswahlNodeR = tnCurrentAuswahlNodeR;

            lblKonfigProperties.Text = CXMLPrgDescription.GetElementText("lblKonfigProperties");

            // Order matters: marks are cleared here, SetWForms and ControlListSet mark what is
            // used, and ControlListEnd at the end hides the rest; skipping this call would leave
            // controls of the previous node visible.
            ControlListStart();

            if (lProperties != null)
            {
                foreach (CiecClassProperty cProperty in lProperties)
                {
                    // Without a customization object every property is shown; with one, a property
                    // is skipped when HideNodeProperty returns true for its XML save name and the
                    // selected node, so its grid cell stays unmarked and is hidden at the end.
                    if (Iec61850Custom == null)
                    {
                        SetWForms(cProperty);
                    }
                    else if ( (Iec61850Custom != null) && (!_iec61850Custom.HideNodeProperty(cProperty.gtyXMLSave.sName, tnCurrentAuswahlNodeR)) )
                    {
                        SetWForms(cProperty);
                    }
                }
            }

            // The description area is cleared on each rebuild and filled again only by
            // Event_WFormMouseMove when the mouse moves over a control.
            lblDescriptionHeader.Text = "";
            lblDescription.Text = "";

            // The background bitmap is 150 pixels wider than the panel and as high; it is cleared
            // to the system control color so the panel looks blank for nodes that are not data
            // attributes.
            Bitmap bm = new Bitmap(plTop.Width + 150, plTop.Height);
            Graphics g = Graphics.FromImage(bm);
            g.Clear(SystemColors.Control);

            // Matches the exact runtime type name, so only CdataAttribute nodes get the trigger
            // option radio buttons. They are disabled when the attribute has a default trigger
            // option or when CGlobal.gxElreviaOnline is true, and the combo box pass further down
            // runs only for such nodes.
            if (_tnCurrentAuswahlNodeR.GetType().Name == "CdataAttribute")
            {
                CdataAttribute cDATA = (CdataAttribute)_tnCurrentAuswahlNodeR;
                if (lProperties != null && lProperties.Count > 0)
                {
                    rbtnDchg.Text = CXMLPrgDescription.GetElementText("rbtnDchg");
                    rbtnDupd.Text = CXMLPrgDescription.GetElementText("rbtnDupd");
                    rbtnNone.Text = CXMLPrgDescription.GetElementText("rbtnNone");
                    rbtnQchg.Text = CXMLPrgDescription.GetElementText("rbtnQchg");

                    rbtnNone.Visible = true;
                    rbtnDchg.Visible = true;
                    rbtnQchg.Visible = true;
                    rbtnDupd.Visible = true;

                    // The radio buttons are panel children registered in _lUsedControls, so they
                    // must be marked here or ControlListEnd would hide them again.
                    ControlListSet(rbtnNone);
                    ControlListSet(rbtnDchg);
                    ControlListSet(rbtnQchg);
                    ControlListSet(rbtnDupd);

                    // Draws three black frames 442 pixels wide onto the background, spanning y 20
                    // to 64, 64 to 104 and 104 to 128; they are only drawn when the attribute has
                    // at least one property.
                    g.DrawRectangle(new Pen(Color.Black), 3, 20, 442, 44);
                    g.DrawRectangle(new Pen(Color.Black), 3, 64, 442, 40);
                    g.DrawRectangle(new Pen(Color.Black), 3, 104, 442, 24);
                }

				// Disable controls when online
                rbtnNone.Enabled = !cDATA.xHasDefaultTrgOpt && !CGlobal.gxElreviaOnline;
                rbtnDchg.Enabled = !cDATA.xHasDefaultTrgOpt && !CGlobal.gxElreviaOnline;
                rbtnQchg.Enabled = !cDATA.xHasDefaultTrgOpt && !CGlobal.gxElreviaOnline;
                rbtnDupd.Enabled = !cDATA.xHasDefaultTrgOpt && !CGlobal.gxElreviaOnline;

                // Maps the stored trigger option to a radio button: an empty string to None, and
                // dchg, qchg or dupd to the matching button. Any other value checks nothing here,
                // so the button checked before stays checked.
                if (cDATA.sTrgOpt == "")
                {
                    rbtnNone.Checked = true;
                }
                else if (cDATA.sTrgOpt == "dchg")
                {
                    rbtnDchg.Checked = true;
                }
                else if (cDATA.sTrgOpt == "qchg")
                {
                    rbtnQchg.Checked = true;
                }
                else if (cDATA.sTrgOpt == "dupd")
                {
                    rbtnDupd.Checked = true;
                }
				
				// Disable controls when online
				foreach (Control c in plTop.Controls)
				{
					// Applies to every combo box in the panel, visible or not; a combo box
					// SetWForms already disabled stays disabled, since the result combines the
					// current Enabled with the online flag.
					if (c.GetType() == typeof(ComboBox))
					{
						c.Enabled = c.Enabled && !CGlobal.gxElreviaOnline;
					}
				}                
            }

            // The bitmap is assigned after all drawing so the frames appear together with the
            // controls; for nodes of other types it stays the blank cleared image.
            plTop.BackgroundImage = bm;

            // Hides every registered control that no property and no radio button marked during
            // this call.
            ControlListEnd();
        }

        /// <summary>
        /// Hides every grid label, text box, combo box and check box directly, without touching the
        /// usage marks in _lUsedControls.
        /// </summary>
        private void InvisibleBoxes_()
        {
            lblPB_Property_H1_V1.Visible = false; lblPB_Property_H1_V2.Visible = false; lblPB_Property_H1_V3.Visible = false; lblPB_Property_H1_V4.Visible = false;
            lblPB_Property_H2_V1.Visible = false; lblPB_Property_H2_V2.Visible = false; lblPB_Property_H2_V3.Visible = false; lblPB_Property_H2_V4.Visible = false;
            lblPB_Property_H3_V1.Visible = false; lblPB_Property_H3_V2.Visible = false; lblPB_Property_H3_V3.Visible = false; lblPB_Property_H3_V4.Visible = false;
            lblPB_Property_H4_V1.Visible = false; lblPB_Property_H4_V2.Visible = false; lblPB_Property_H4_V3.Visible = false; lblPB_Property_H4_V4.Visible = false;
            lblPB_Property_H5_V1.Visible = false; lblPB_Property_H5_V2.Visible = false; lblPB_Property_H5_V3.Visible = false; lblPB_Property_H5_V4.Visible = false;
            lblPB_Property_H6_V1.Visible = false; lblPB_Property_H6_V2.Visible = false; lblPB_Property_H6_V3.Visible = false; lblPB_Property_H6_V4.Visible = false;
            lblPB_Property_H7_V1.Visible = false; lblPB_Property_H7_V2.Visible = false; lblPB_Property_H7_V3.Visible = false; lblPB_Property_H7_V4.Visible = false;
            lblPB_Property_H8_V1.Visible = false; lblPB_Property_H8_V2.Visible = false; lblPB_Property_H8_V3.Visible = false; lblPB_Property_H8_V4.Visible = false;
            lblPB_Property_H9_V1.Visible = false; lblPB_Property_H9_V2.Visible = false; lblPB_Property_H9_V3.Visible = false; lblPB_Property_H9_V4.Visible = false;

            tbxPB_Property_H1_V2.Visible = false; tbxPB_Property_H1_V3.Visible = false; tbxPB_Property_H1_V4.Visible = false;
            tbxPB_Property_H2_V2.Visible = false; tbxPB_Property_H2_V3.Visible = false; tbxPB_Property_H2_V4.Visible = false;
            tbxPB_Property_H3_V2.Visible = false; tbxPB_Property_H3_V3.Visible = false; tbxPB_Property_H3_V4.Visible = false;
            tbxPB_Property_H4_V2.Visible = false; tbxPB_Property_H4_V3.Visible = false; tbxPB_Property_H4_V4.Visible = false;
            tbxPB_Property_H5_V2.Visible = false; tbxPB_Property_H5_V3.Visible = false; tbxPB_Property_H5_V4.Visible = false;
            tbxPB_Property_H6_V2.Visible = false; tbxPB_Property_H6_V3.Visible = false; tbxPB_Property_H6_V4.Visible = false;
            tbxPB_Property_H7_V2.Visible = false; tbxPB_Property_H7_V3.Visible = false; tbxPB_Property_H7_V4.Visible = false;
            tbxPB_Property_H8_V2.Visible = false; tbxPB_Property_H8_V3.Visible = false; tbxPB_Property_H8_V4.Visible = false;
            tbxPB_Property_H9_V2.Visible = false; tbxPB_Property_H9_V3.Visible = false; tbxPB_Property_H9_V4.Visible = false;

            cobxPB_Property_H1_V2.Visible = false; cobxPB_Property_H1_V3.Visible = false; cobxPB_Property_H1_V4.Visible = false;
            cobxPB_Property_H2_V2.Visible = false; cobxPB_Property_H2_V3.Visible = false; cobxPB_Property_H2_V4.Visible = false;
            cobxPB_Property_H3_V2.Visible = false; cobxPB_Property_H3_V3.Visible = false; cobxPB_Property_H3_V4.Visible = false;
            cobxPB_Property_H4_V2.Visible = false; cobxPB_Property_H4_V3.Visible = false; cobxPB_Property_H4_V4.Visible = false;
            cobxPB_Property_H5_V2.Visible = false; cobxPB_Property_H5_V3.Visible = false; cobxPB_Property_H5_V4.Visible = false;
            cobxPB_Property_H6_V2.Visible = false; cobxPB_Property_H6_V3.Visible = false; cobxPB_Property_H6_V4.Visible = false;
            cobxPB_Property_H7_V2.Visible = false; cobxPB_Property_H7_V3.Visible = false; cobxPB_Property_H7_V4.Visible = false;
            cobxPB_Property_H8_V2.Visible = false; cobxPB_Property_H8_V3.Visible = false; cobxPB_Property_H8_V4.Visible = false;
            cobxPB_Property_H9_V2.Visible = false; cobxPB_Property_H9_V3.Visible = false; cobxPB_Property_H9_V4.Visible = false;

            chbxPB_Property_H1_V2.Visible = false; chbxPB_Property_H1_V3.Visible = false; chbxPB_Property_H1_V4.Visible = false;
            chbxPB_Property_H2_V2.Visible = false; chbxPB_Property_H2_V3.Visible = false; chbxPB_Property_H2_V4.Visible = false;
            chbxPB_Property_H3_V2.Visible = false; chbxPB_Property_H3_V3.Visible = false; chbxPB_Property_H3_V4.Visible = false;
            chbxPB_Property_H4_V2.Visible = false; chbxPB_Property_H4_V3.Visible = false; chbxPB_Property_H4_V4.Visible = false;
            chbxPB_Property_H5_V2.Visible = false; chbxPB_Property_H5_V3.Visible = false; chbxPB_Property_H5_V4.Visible = false;
            chbxPB_Property_H6_V2.Visible = false; chbxPB_Property_H6_V3.Visible = false; chbxPB_Property_H6_V4.Visible = false;
            chbxPB_Property_H7_V2.Visible = false; chbxPB_Property_H7_V3.Visible = false; chbxPB_Property_H7_V4.Visible = false;
            chbxPB_Property_H8_V2.Visible = false; chbxPB_Property_H8_V3.Visible = false; chbxPB_Property_H8_V4.Visible = false;
            chbxPB_Property_H9_V2.Visible = false; chbxPB_Property_H9_V3.Visible = false; chbxPB_Property_H9_V4.Visible = false;
        }

        /// <summary>
        /// Resets every usage mark to false except the header label's, which keeps that label
        /// visible through each ControlListEnd.
        /// </summary>
        private void ControlListStart()
        {
            stcControlUsed cControlUsed;
            for (int i = 0; i < _lUsedControls.Count; i++)
            {
                cControlUsed = _lUsedControls[i];
                cControlUsed.xUse = false;

                if (cControlUsed.cRef.Name == "lblKonfigProperties")
                {
                    cControlUsed.xUse = true;
                }
                // Writes the modified struct copy back; without this the reset of xUse would be
                // lost.
                _lUsedControls[i] = cControlUsed;
            }
        }

        /// <summary>
        /// Only hides controls; controls that are marked are made visible by SetWForms or
        /// ShowProperties, not here.
        /// </summary>
        private void ControlListEnd()
        {
            foreach (stcControlUsed cControlUsed in _lUsedControls)
            {
                if (cControlUsed.xUse == false)
                {
                    cControlUsed.cRef.Visible = false;
                }
            }
        }


        /// <summary>
        /// Marks one control as used for the current rebuild.
        /// </summary>
        private void ControlListSet(Control cControl)
        {
            // Finds the registered entry by reference and then looks up its position to write the
            // changed copy back; this works only for controls that the constructor registered from
            // plTop.
            stcControlUsed cControlUsed = _lUsedControls.Find(x => x.cRef == cControl);
            int iIndex = _lUsedControls.IndexOf(cControlUsed);

            cControlUsed.xUse = true;
            _lUsedControls[iIndex] = cControlUsed;
        }


        /// <summary>
        /// Turns one property into a control on the grid. gsWForm is compared case-insensitively
        /// with label, textbox, checkbox and combobox, and gtyPosition.sHor with sVer pick the
        /// cell; a property with any other gsWForm value shows nothing.
        /// </summary>
        private void SetWForms(CiecClassProperty cProperty)
        {
            // Grundstaltung der Labels...

            if (cProperty.gsWForm.ToLower() == "label")
            {
                // Vertical position 1 exists only for labels, so a label cell can sit in column 1
                // while the value controls use columns 2 to 4.
                Label lblControl = GetLabel(cProperty.gtyPosition.sHor, cProperty.gtyPosition.sVer);

                // Label text and tooltip come from the description entry for CGlobal.gsLanguage;
                // without one the label text is emptied.
                if (cProperty.gslDescription.ContainsKey(CGlobal.gsLanguage))
                {
                    lblControl.Text = cProperty.gslDescription[CGlobal.gsLanguage].sLabel;
                    ttTooltip.SetToolTip(lblControl, cProperty.gslDescription[CGlobal.gsLanguage].sTooltip);
                }
                else
                {
                    lblControl.Text = "";
                }

                lblControl.Visible = true;

                // A control name may be bound to only one property per rebuild; a second property
                // at the same position and type gets a message box and keeps the control bound to
                // the first property.
                if (_slPropertyListRef.ContainsKey(lblControl.Name) == false)
                {
                    _slPropertyListRef.Add(lblControl.Name, cProperty);
                }
                else
                {
                    MessageBox.Show("Fehler, Windows Form mehrfach definiert: Ver:" + cProperty.gtyPosition.sVer + " Hor: " + cProperty.gtyPosition.sHor);
                }

                ControlListSet(lblControl);
            }

            // Textbox...
            if (cProperty.gsWForm.ToLower() == "textbox")
            {
                // The value text is set before the control is bound below; this does not raise
                // Leave, so nothing is written back here.
                TextBox tbxControl = GetTextBox(cProperty.gtyPosition.sHor, cProperty.gtyPosition.sVer);
                tbxControl.Text = cProperty.gtyValue.sValue;
                tbxControl.Visible = true;

                if (_slPropertyListRef.ContainsKey(tbxControl.Name) == false)
                {
                    _slPropertyListRef.Add(tbxControl.Name, cProperty);
                }
                else
                {
                    MessageBox.Show("Fehler, Windows Form mehrfach definiert: Ver:" + cProperty.gtyPosition.sVer + " Hor: " + cProperty.gtyPosition.sHor);
                }

                if (cProperty.gslDescription.ContainsKey(CGlobal.gsLanguage))
                {
                    ttTooltip.SetToolTip(tbxControl, cProperty.gslDescription[CGlobal.gsLanguage].sTooltip);
                }

                ControlListSet(tbxControl);
            }

            // Checkbox...
            if (cProperty.gsWForm.ToLower() == "checkbox")
            {
                // Checked is set before the control is bound in the map, so the CheckedChanged
                // event this raises finds no entry in Event_CheckboxChecked and does not store
                // anything.
                CheckBox chbxControl = GetCheckBox(cProperty.gtyPosition.sHor, cProperty.gtyPosition.sVer);
                chbxControl.Visible = true;
                // Only the text true in any case checks the box; every other value, including an
                // empty string, unchecks it.
                chbxControl.Checked = cProperty.gtyValue.sValue.ToLower() == "true";

                if (_slPropertyListRef.ContainsKey(chbxControl.Name) == false)
                {
                    _slPropertyListRef.Add(chbxControl.Name, cProperty);
                }
                else
                {
                    MessageBox.Show("Fehler, Windows Form mehrfach definiert: Ver:" + cProperty.gtyPosition.sVer + " Hor: " + cProperty.gtyPosition.sHor);
                }

                if (cProperty.gslDescription.ContainsKey(CGlobal.gsLanguage))
                {
                    ttTooltip.SetToolTip(chbxControl, cProperty.gslDescription[CGlobal.gsLanguage].sTooltip);
                }

                ControlListSet(chbxControl);
            }

            // Combobox...
            if (cProperty.gsWForm.ToLower() == "combobox")
            {
                // Enabled is reset to true each time because the IPC rule below and the online
                // pass in ShowProperties may have disabled this combo box for an earlier node.
                ComboBox cobxControl = GetComboBox(cProperty.gtyPosition.sHor, cProperty.gtyPosition.sVer);
                cobxControl.Visible = true;
                cobxControl.Enabled = true;

                // The item list is rebuilt from the enumeration named by gtyValue.sType, so
                // switching nodes cannot leave entries from another enumeration.
                cobxControl.Items.Clear();

                foreach (CXMLPrgDescription.CdesEnumEntry cEnum in CXMLPrgDescription.GetEnum(cProperty.gtyValue.sType).EnumList)
                {
                    cobxControl.Items.Add(cEnum.Value);
                }

                // With DropDownList style, setting Text selects the matching item; the
                // SelectedIndexChanged this raises finds no map entry yet, so
                // Event_ComboboxIndexChanged treats it as no user change. A value missing from the
                // enumeration leaves no selection.
                cobxControl.Text = cProperty.gtyValue.sValue;

                if (_slPropertyListRef.ContainsKey(cobxControl.Name) == false)
                {
                    _slPropertyListRef.Add(cobxControl.Name, cProperty);
                }
                else
                {
                    MessageBox.Show("Fehler, Windows Form mehrfach definiert: Ver:" + cProperty.gtyPosition.sVer + " Hor: " + cProperty.gtyPosition.sHor);
                }

                if (cProperty.gslDescription.ContainsKey(CGlobal.gsLanguage))
                {
                    ttTooltip.SetToolTip(cobxControl, cProperty.gslDescription[CGlobal.gsLanguage].sTooltip);
                }

                // A property with condition IPC is shown but locked while CGlobal.gxSupportGOOSE
                // is false.
                if (cProperty.gtyCondition.sCondition == "IPC" & CGlobal.gxSupportGOOSE == false)
                {
                    cobxControl.Enabled = false;
                }

                ControlListSet(cobxControl);
            }
        }

        /// <summary>
        /// Gibt einen bestimmten Label über die Windows Form Parameter Horizontal und Vertikal zurück.
        /// </summary>
        private Label GetLabel(string sHor, string sVer)
        {
            // Position strings are compared exactly: horizontal "1" to "9" and vertical "1" to
            // "4". For example sHor "3" with sVer "2" returns lblPB_Property_H3_V2.
            if (sHor == "1" && sVer == "1") { return lblPB_Property_H1_V1; }
            if (sHor == "1" && sVer == "2") { return lblPB_Property_H1_V2; }
            if (sHor == "1" && sVer == "3") { return lblPB_Property_H1_V3; }
            if (sHor == "1" && sVer == "4") { return lblPB_Property_H1_V4; }
            if (sHor == "2" && sVer == "1") { return lblPB_Property_H2_V1; }
            if (sHor == "2" && sVer == "2") { return lblPB_Property_H2_V2; }
            if (sHor == "2" && sVer == "3") { return lblPB_Property_H2_V3; }
            if (sHor == "2" && sVer == "4") { return lblPB_Property_H2_V4; }
            if (sHor == "3" && sVer == "1") { return lblPB_Property_H3_V1; }
            if (sHor == "3" && sVer == "2") { return lblPB_Property_H3_V2; }
            if (sHor == "3" && sVer == "3") { return lblPB_Property_H3_V3; }
            if (sHor == "3" && sVer == "4") { return lblPB_Property_H3_V4; }
            if (sHor == "4" && sVer == "1") { return lblPB_Property_H4_V1; }
            if (sHor == "4" && sVer == "2") { return lblPB_Property_H4_V2; }
            if (sHor == "4" && sVer == "3") { return lblPB_Property_H4_V3; }
            if (sHor == "4" && sVer == "4") { return lblPB_Property_H4_V4; }
            if (sHor == "5" && sVer == "1") { return lblPB_Property_H5_V1; }
            if (sHor == "5" && sVer == "2") { return lblPB_Property_H5_V2; }
            if (sHor == "5" && sVer == "3") { return lblPB_Property_H5_V3; }
            if (sHor == "5" && sVer == "4") { return lblPB_Property_H5_V4; }
            if (sHor == "6" && sVer == "1") { return lblPB_Property_H6_V1; }
            if (sHor == "6" && sVer == "2") { return lblPB_Property_H6_V2; }
            if (sHor == "6" && sVer == "3") { return lblPB_Property_H6_V3; }
            if (sHor == "6" && sVer == "4") { return lblPB_Property_H6_V4; }
            if (sHor == "7" && sVer == "1") { return lblPB_Property_H7_V1; }
            if (sHor == "7" && sVer == "2") { return lblPB_Property_H7_V2; }
            if (sHor == "7" && sVer == "3") { return lblPB_Property_H7_V3; }
            if (sHor == "7" && sVer == "4") { return lblPB_Property_H7_V4; }
            if (sHor == "8" && sVer == "1") { return lblPB_Property_H8_V1; }
            if (sHor == "8" && sVer == "2") { return lblPB_Property_H8_V2; }
            if (sHor == "8" && sVer == "3") { return lblPB_Property_H8_V3; }
            if (sHor == "8" && sVer == "4") { return lblPB_Property_H8_V4; }
            if (sHor == "9" && sVer == "1") { return lblPB_Property_H9_V1; }
            if (sHor == "9" && sVer == "2") { return lblPB_Property_H9_V2; }
            if (sHor == "9" && sVer == "3") { return lblPB_Property_H9_V3; }
            if (sHor == "9" && sVer == "4") { return lblPB_Property_H9_V4; }

            // Positions outside the grid, such as "10" or " 1", return a new Label that is not
            // placed on the panel and not registered in _lUsedControls.
            return new Label();
        }

        /// <summary>
        /// Gibt eine bestimmte Textbox über die Windows Form Parameter Horizontaund Vertikal zurück.
        /// </summary>
        private TextBox GetTextBox(string sHor, string sVer)
        {
            // Value controls exist only in columns 2 to 4, so vertical position "1" falls through
            // to the new unplaced TextBox below.
            if (sHor == "1" && sVer == "2") { return tbxPB_Property_H1_V2; }
            if (sHor == "1" && sVer == "3") { return tbxPB_Property_H1_V3; }
            if (sHor == "1" && sVer == "4") { return tbxPB_Property_H1_V4; }
            if (sHor == "2" && sVer == "2") { return tbxPB_Property_H2_V2; }
            if (sHor == "2" && sVer == "3") { return tbxPB_Property_H2_V3; }
            if (sHor == "2" && sVer == "4") { return tbxPB_Property_H2_V4; }
            if (sHor == "3" && sVer == "2") { return tbxPB_Property_H3_V2; }
            if (sHor == "3" && sVer == "3") { return tbxPB_Property_H3_V3; }
            if (sHor == "3" && sVer == "4") { return tbxPB_Property_H3_V4; }
            if (sHor == "4" && sVer == "2") { return tbxPB_Property_H4_V2; }
            if (sHor == "4" && sVer == "3") { return tbxPB_Property_H4_V3; }
            if (sHor == "4" && sVer == "4") { return tbxPB_Property_H4_V4; }
            if (sHor == "5" && sVer == "2") { return tbxPB_Property_H5_V2; }
            if (sHor == "5" && sVer == "3") { return tbxPB_Property_H5_V3; }
            if (sHor == "5" && sVer == "4") { return tbxPB_Property_H5_V4; }
            if (sHor == "6" && sVer == "2") { return tbxPB_Property_H6_V2; }
            if (sHor == "6" && sVer == "3") { return tbxPB_Property_H6_V3; }
            if (sHor == "6" && sVer == "4") { return tbxPB_Property_H6_V4; }
            if (sHor == "7" && sVer == "2") { return tbxPB_Property_H7_V2; }
            if (sHor == "7" && sVer == "3") { return tbxPB_Property_H7_V3; }
            if (sHor == "7" && sVer == "4") { return tbxPB_Property_H7_V4; }
            if (sHor == "8" && sVer == "2") { return tbxPB_Property_H8_V2; }
            if (sHor == "8" && sVer == "3") { return tbxPB_Property_H8_V3; }
            if (sHor == "8" && sVer == "4") { return tbxPB_Property_H8_V4; }
            if (sHor == "9" && sVer == "2") { return tbxPB_Property_H9_V2; }
            if (sHor == "9" && sVer == "3") { return tbxPB_Property_H9_V3; }
            if (sHor == "9" && sVer == "4") { return tbxPB_Property_H9_V4; }

            // A fresh TextBox outside the panel, returned for any position without a grid text
            // box.
            return new TextBox();
        }

        /// <summary>
        /// Gibt einen bestimmte Checkbox über die Windows Form Parameter Horizontal und Vertikal zurück.
        /// </summary>
        private CheckBox GetCheckBox(string sHor, string sVer)
        {
            // Same grid as GetTextBox: horizontal "1" to "9", vertical "2" to "4".
            if (sHor == "1" && sVer == "2") { return chbxPB_Property_H1_V2; }
            if (sHor == "1" && sVer == "3") { return chbxPB_Property_H1_V3; }
            if (sHor == "1" && sVer == "4") { return chbxPB_Property_H1_V4; }
            if (sHor == "2" && sVer == "2") { return chbxPB_Property_H2_V2; }
            if (sHor == "2" && sVer == "3") { return chbxPB_Property_H2_V3; }
            if (sHor == "2" && sVer == "4") { return chbxPB_Property_H2_V4; }
            if (sHor == "3" && sVer == "2") { return chbxPB_Property_H3_V2; }
            if (sHor == "3" && sVer == "3") { return chbxPB_Property_H3_V3; }
            if (sHor == "3" && sVer == "4") { return chbxPB_Property_H3_V4; }
            if (sHor == "4" && sVer == "2") { return chbxPB_Property_H4_V2; }
            if (sHor == "4" && sVer == "3") { return chbxPB_Property_H4_V3; }
            if (sHor == "4" && sVer == "4") { return chbxPB_Property_H4_V4; }
            if (sHor == "5" && sVer == "2") { return chbxPB_Property_H5_V2; }
            if (sHor == "5" && sVer == "3") { return chbxPB_Property_H5_V3; }
            if (sHor == "5" && sVer == "4") { return chbxPB_Property_H5_V4; }
            if (sHor == "6" && sVer == "2") { return chbxPB_Property_H6_V2; }
            if (sHor == "6" && sVer == "3") { return chbxPB_Property_H6_V3; }
            if (sHor == "6" && sVer == "4") { return chbxPB_Property_H6_V4; }
            if (sHor == "7" && sVer == "2") { return chbxPB_Property_H7_V2; }
            if (sHor == "7" && sVer == "3") { return chbxPB_Property_H7_V3; }
            if (sHor == "7" && sVer == "4") { return chbxPB_Property_H7_V4; }
            if (sHor == "8" && sVer == "2") { return chbxPB_Property_H8_V2; }
            if (sHor == "8" && sVer == "3") { return chbxPB_Property_H8_V3; }
            if (sHor == "8" && sVer == "4") { return chbxPB_Property_H8_V4; }
            if (sHor == "9" && sVer == "2") { return chbxPB_Property_H9_V2; }
            if (sHor == "9" && sVer == "3") { return chbxPB_Property_H9_V3; }
            if (sHor == "9" && sVer == "4") { return chbxPB_Property_H9_V4; }

            return new CheckBox();
        }

        /// <summary>
        /// Gibt eine bestimmte Combobox über die Windows Form Parameter Horizontal und Vertikal zurück.
        /// </summary>
        private ComboBox GetComboBox(string sHor, string sVer)
        {
            // Same grid as GetTextBox; combo boxes also have no column 1.
            if (sHor == "1" && sVer == "2") { return cobxPB_Property_H1_V2; }
            if (sHor == "1" && sVer == "3") { return cobxPB_Property_H1_V3; }
            if (sHor == "1" && sVer == "4") { return cobxPB_Property_H1_V4; }
            if (sHor == "2" && sVer == "2") { return cobxPB_Property_H2_V2; }
            if (sHor == "2" && sVer == "3") { return cobxPB_Property_H2_V3; }
            if (sHor == "2" && sVer == "4") { return cobxPB_Property_H2_V4; }
            if (sHor == "3" && sVer == "2") { return cobxPB_Property_H3_V2; }
            if (sHor == "3" && sVer == "3") { return cobxPB_Property_H3_V3; }
            if (sHor == "3" && sVer == "4") { return cobxPB_Property_H3_V4; }
            if (sHor == "4" && sVer == "2") { return cobxPB_Property_H4_V2; }
            if (sHor == "4" && sVer == "3") { return cobxPB_Property_H4_V3; }
            if (sHor == "4" && sVer == "4") { return cobxPB_Property_H4_V4; }
            if (sHor == "5" && sVer == "2") { return cobxPB_Property_H5_V2; }
            if (sHor == "5" && sVer == "3") { return cobxPB_Property_H5_V3; }
            if (sHor == "5" && sVer == "4") { return cobxPB_Property_H5_V4; }
            if (sHor == "6" && sVer == "2") { return cobxPB_Property_H6_V2; }
            if (sHor == "6" && sVer == "3") { return cobxPB_Property_H6_V3; }
            if (sHor == "6" && sVer == "4") { return cobxPB_Property_H6_V4; }
            if (sHor == "7" && sVer == "2") { return cobxPB_Property_H7_V2; }
            if (sHor == "7" && sVer == "3") { return cobxPB_Property_H7_V3; }
            if (sHor == "7" && sVer == "4") { return cobxPB_Property_H7_V4; }
            if (sHor == "8" && sVer == "2") { return cobxPB_Property_H8_V2; }
            if (sHor == "8" && sVer == "3") { return cobxPB_Property_H8_V3; }
            if (sHor == "8" && sVer == "4") { return cobxPB_Property_H8_V4; }
            if (sHor == "9" && sVer == "2") { return cobxPB_Property_H9_V2; }
            if (sHor == "9" && sVer == "3") { return cobxPB_Property_H9_V3; }
            if (sHor == "9" && sVer == "4") { return cobxPB_Property_H9_V4; }

            return new ComboBox();
        }

        /// <summary>
        /// Wird gefeuert, sobald eine Änderung in einer TextBox vorgenommen wurde.
        /// </summary>
        private void Event_TextboxLeave(object sender, EventArgs e)
        {
            // Called on focus loss and from Event_TextboxKeyPress when Enter is pressed; only text
            // boxes bound by the last ShowProperties are handled.
            TextBox cTBox = (TextBox)sender;

            if (_slPropertyListRef.ContainsKey(cTBox.Name))
            {
                // Property Value Änderung...
                if (CheckNewTextboxValue(cTBox) == true)
                {
                    // Stores the text only when it passed validation and differs from the current
                    // value, so leaving an unchanged box raises no event and does not mark the
                    // project as changed.
                    if (_slPropertyListRef[cTBox.Name].gtyValue.sValue.Equals(cTBox.Text) == false)
                    {
                        // The count is taken before the property's own change handler and
                        // subscribers run; if either adds or removes entries in the shared list,
                        // the grid is rebuilt afterwards to show them.
                        int iCount = _lPropertyList.Count;
                        _slPropertyListRef[cTBox.Name].gtyValue.sValue = cTBox.Text;
                        _slPropertyListRef[cTBox.Name].Event_PropertyChanged(sender, e);

                        if (PropertyChanged != null)
                        {
                            PropertyChanged(sender, e, _slPropertyListRef[cTBox.Name]);
                        }

                        if (iCount != _lPropertyList.Count)
                        {
                            ShowProperties(_lPropertyList, _tnCurrentAuswahlNodeR);
                        }

                        CGlobal.ProjectChanged = true;
                    }
                }
                else // Ungültiger Value!
                {
                    // On failed validation the stored value is put back into the box, which also
                    // replaces any clamped or cleaned text CheckNewTextboxValue wrote.
                    cTBox.Text = _slPropertyListRef[cTBox.Name].gtyValue.sValue;
                }
            }
        }

        private void Event_TextboxKeyPress(object sender, KeyPressEventArgs e)
        {
            // Character 13 is the Enter key, which commits the text through the same path as
            // leaving the box.
            if (e.KeyChar == (char)13)
            {
                Event_TextboxLeave(sender, e);
            }
        }

        private void Event_TextboxKeyUp(object sender, KeyEventArgs e)
        {
            // On F2 a VARNAME property gets its value from the input assistant; on any other key
            // release the handler only reacts when the text differs from the stored value, or
            // always for sLNPraefix, and it does not write the text into the property.
            TextBox cTBox = (TextBox)sender;

            if (e.KeyCode == Keys.F2)
            {
                CiecClassProperty cProp = _slPropertyListRef[cTBox.Name];

                // The type is compared in upper case, so varname or VarName also open the
                // assistant.
                if (cProp.gtyValue.sType.ToUpper() == "VARNAME")
                {
                    try
                    {
                        // The input assistant runs for the primary project's handle and active
                        // application with the primitive type classes; any exception from it or
                        // from the update below is caught and ignored, stopping the update at that
                        // point.
                        string sTmpValue = ConfigHelper.InvokeInputAssistant(PELTELOR.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject.Handle, PELTELOR.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject.ActiveApplication, "Primitive Type Classes", ConfigHelper.PrimitiveTypeClasses, false, this);
                        if (!string.IsNullOrEmpty(sTmpValue))
                        {
                            cTBox.Text = sTmpValue;
                            
                            // The chosen text goes through the same validation and storage as
                            // Event_TextboxLeave before the change is raised.
                            if (_slPropertyListRef.ContainsKey(cTBox.Name) && CheckNewTextboxValue(cTBox))
                            {
                                int iCount = _lPropertyList.Count;
                                _slPropertyListRef[cTBox.Name].gtyValue.sValue = cTBox.Text;
                                _slPropertyListRef[cTBox.Name].Event_PropertyChanged(sender, e);

                                if (PropertyChanged != null)
                                {
                                    PropertyChanged(sender, e, _slPropertyListRef[cTBox.Name]);
                                }

                                if (iCount != _lPropertyList.Count)
                                {
                                    ShowProperties(_lPropertyList, _tnCurrentAuswahlNodeR);
                                }

                                // A property saved as sMonitoringVar turns off
                                // sMonitoringAutoDeclare; any other VARNAME property turns off
                                // sControlAutoDeclare.
                                string sPropName = cProp.gtyXMLSave.sName == "sMonitoringVar" ? "sMonitoringAutoDeclare" : "sControlAutoDeclare";

                                // Check box auto declare of Monitoring and Control variables
                                CiecClassProperty cPropAutoDeclare = _lPropertyList.Find(x => x.gtyXMLSave.sName.ToLower() == sPropName.ToLower());
                                // The automatic declaration flag is set to False both in the
                                // property and in its grid check box; unchecking the box raises
                                // CheckedChanged, which stores the same value again through
                                // Event_CheckboxChecked when that box is bound.
                                if (cPropAutoDeclare != null)
                                {
                                    cPropAutoDeclare.gtyValue.sValue = false.ToString();

                                    CheckBox chbxControl = GetCheckBox(cPropAutoDeclare.gtyPosition.sHor, cPropAutoDeclare.gtyPosition.sVer);
                                    if (chbxControl != null)
                                        chbxControl.Checked = false;
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            else
            {
                // Der Node Name darf eigentlich nicht geändert werden, da dann der XML Name und der Node Name nicht übereinstimmen
                // im LN Prefix ist dies nur interessant um Device Logical Nodes und andere Logical Nodes zu finden.
                if (_slPropertyListRef[cTBox.Name].gtyXMLSave.sName == "sLNPraefix")
                {
                    // Only the change notification is raised and the project is flagged, on every
                    // key release, without comparing or storing the text.
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(sender, e, _slPropertyListRef[cTBox.Name]);
                    }

                    CGlobal.ProjectChanged = true;
                }
                else
                {
                    // Wert der Property am Knoten ändern.
                    if (this != null && _slPropertyListRef[cTBox.Name].gtyValue.sValue != cTBox.Text)
                    {
                        // The property's change handler and subscribers run while the typed text
                        // is still only in the box; the value itself is stored later by
                        // Event_TextboxLeave after validation.
                        int iCount = _lPropertyList.Count;
                        _slPropertyListRef[cTBox.Name].Event_PropertyChanged(sender, e);

                        if (PropertyChanged != null)
                        {
                            PropertyChanged(sender, e, _slPropertyListRef[cTBox.Name]);
                        }

                        if (iCount != _lPropertyList.Count)
                        {
                            ShowProperties(_lPropertyList, _tnCurrentAuswahlNodeR);
                        }

                        CGlobal.ProjectChanged = true;
                    }
                }
            }
        }

        /// <summary>
        /// Feuert wenn in einer Combobox ein anderer Wert ausgewählt wurde.
        /// </summary>
        private void Event_ComboboxIndexChanged(object sender, EventArgs e)
        {
            // Fires for user selections and also for programmatic changes during a rebuild; the
            // map check below separates the two.
            ComboBox cCobx = (ComboBox)sender;

            // Acts only for a bound combo box whose text differs from the stored value; while
            // ShowProperties refills it, the fresh map has no entry, so clearing items and setting
            // Text cause no write-back.
            if (_slPropertyListRef.ContainsKey(cCobx.Name) && (_slPropertyListRef[cCobx.Name].gtyValue.sValue.Equals(cCobx.Text) == false))
            {
                _slPropertyListRef[cCobx.Name].gtyValue.sValue = cCobx.Text;
                _slPropertyListRef[cCobx.Name].Event_PropertyChanged(sender, e);
                // Each accepted selection rebuilds the whole grid, since a selection can change
                // which properties the node shows. The rebuild clears this box's items and raises
                // this handler again, which then finds no map entry and returns.
                ShowProperties(_lPropertyList, _tnCurrentAuswahlNodeR);

                CGlobal.ProjectChanged = true;
            }
        }

        /// <summary>
        /// Feuert wenn sich der Wert einer Checkbox geändert hat.
        /// </summary>
        private void Event_CheckboxChecked(object sender, EventArgs e)
        {
            // Unlike the text box path there is no comparison with the old value: every
            // CheckedChanged of a bound box stores the state and marks the project as changed.
            CheckBox cChbx = (CheckBox)sender;

            if (_slPropertyListRef.ContainsKey(cChbx.Name))
            {
                // bool.ToString gives True or False; SetWForms compares in lower case, so both
                // forms read back correctly.
                _slPropertyListRef[cChbx.Name].gtyValue.sValue = cChbx.Checked.ToString();
                _slPropertyListRef[cChbx.Name].Event_PropertyChanged(sender, e);

                CGlobal.ProjectChanged = true;
            }
        }

        /// <summary>
        /// Feuert wenn die Maus über einem Winforms Objekt bewegt wird.
        /// </summary>
        private void Event_WFormMouseMove(object sender, MouseEventArgs e)
        {
            // Fills the description area below the splitter for the control under the mouse: radio
            // buttons use the program description texts, bound grid controls their property
            // description in the current language.
            string sControlName = "";

            lblDescriptionHeader.Text = "";
            lblDescription.Text = "";

            // The exact runtime type name is compared, so a control of a derived class would give
            // no name and leave the description area empty.
            if (sender.GetType().Name == "CheckBox") { CheckBox cControl = (CheckBox)sender; sControlName = cControl.Name; }
            if (sender.GetType().Name == "TextBox") { TextBox cControl = (TextBox)sender; sControlName = cControl.Name; }
            if (sender.GetType().Name == "Label") { Label cControl = (Label)sender; sControlName = cControl.Name; }
            if (sender.GetType().Name == "ComboBox") { ComboBox cControl = (ComboBox)sender; sControlName = cControl.Name; }
            // Header and body both receive the same tooltip text for the radio button's name.
            if (sender.GetType().Name == "RadioButton")
            {
                RadioButton cControl = (RadioButton)sender;
                lblDescriptionHeader.Text = CXMLPrgDescription.GetElementToolTip(cControl.Name);
                lblDescription.Text = CXMLPrgDescription.GetElementToolTip(cControl.Name);
            }

            // A radio button leaves sControlName empty, and no control is bound under an empty
            // name, so its text set above is kept.
            if (_slPropertyListRef.ContainsKey(sControlName) && _slPropertyListRef[sControlName].gslDescription.ContainsKey(CGlobal.gsLanguage))
            {
                lblDescriptionHeader.Text = _slPropertyListRef[sControlName].gslDescription[CGlobal.gsLanguage].sLabel;
                lblDescription.Text = _slPropertyListRef[sControlName].gslDescription[CGlobal.gsLanguage].sDescription;
            }
        }

        /// <summary>
        /// Prüft die Eingabe auf Gültigkeit (Gültiger Datentyp, Minwert, Maxwert)
        /// </summary>
        private bool CheckNewTextboxValue(TextBox tbxSender)
        {
            // Starts false: a type with no case below fails validation and gets the error marker
            // without a message box.
            bool xValiNew = false;
            CiecClassProperty cProperty = _slPropertyListRef[tbxSender.Name];
            string sPropType = cProperty.gtyValue.sType.ToUpper();

            switch (sPropType)
            {
                case "IP":
                    xValiNew = Regex.IsMatch(tbxSender.Text, @"^\b((25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.){3}(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)$\b");
                    if (!xValiNew)
                    {
                        MessageBox.Show(CXMLPrgDescription.GetElementText("sMsg_IPStringError"), CXMLPrgDescription.GetElementText("sMsg_Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    break;

                case "BYTE":
                    Byte iByteNew = 0;
                    Byte iByteMin = 0;
                    Byte iByteMax = 0;
                    xValiNew = true;

                    try
                    {
                        iByteNew = Convert.ToByte(tbxSender.Text);
                        iByteMin = Convert.ToByte(cProperty.gtyValue.sMin);
                        iByteMax = Convert.ToByte(cProperty.gtyValue.sMax);
                        // sMin and sMax are parsed again on every check; if any of the three texts
                        // is not a number from 0 to 255 a conversion exception leads to false.
                        xValiNew = (iByteNew >= iByteMin) && (iByteNew <= iByteMax);
                        if (!xValiNew)
                        {
                            // An out-of-range value is clamped into the box but still reported as
                            // invalid; with min 1 and max 10, input 20 becomes 10 and a message is
                            // shown.
                            if (iByteNew < iByteMin)
                            {
                                tbxSender.Text = iByteMin.ToString();
                            }
                            else
                            {
                                tbxSender.Text = iByteMax.ToString();
                            }
                        }
                    }
                    catch
                    {
                        xValiNew = false;
                    }

                    if (!xValiNew)
                    {
                        MessageBox.Show(CXMLPrgDescription.GetElementText("sMsg_ValueError"), CXMLPrgDescription.GetElementText("sMsg_Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }

                    break;

                case "UINT":
                    uint iUintNew = 0;
                    uint iUintMin = 0;
                    uint iUintMax = 0;
                    xValiNew = true;

                    try
                    {
                        // Same rules as BYTE for the 0 to 4294967295 range; a minus sign or
                        // non-digit text fails the conversion.
                        iUintNew = Convert.ToUInt32(tbxSender.Text);
                        iUintMin = Convert.ToUInt32(cProperty.gtyValue.sMin);
                        iUintMax = Convert.ToUInt32(cProperty.gtyValue.sMax);
                        xValiNew = (iUintNew >= iUintMin) && (iUintNew <= iUintMax);
                        if (!xValiNew)
                        {
                            if (iUintNew < iUintMin)
                            {
                                tbxSender.Text = iUintMin.ToString();
                            }
                            else
                            {
                                tbxSender.Text = iUintMax.ToString();
                            }
                        }
                    }
                    catch
                    {
                        xValiNew = false;
                    }

                    if (!xValiNew)
                    {
                        MessageBox.Show(CXMLPrgDescription.GetElementText("sMsg_ValueError"), CXMLPrgDescription.GetElementText("sMsg_Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }

                    break;

                case "INT":
                    int iIntNew = 0;
                    int iIntMin = 0;
                    int iIntMax = 0;

                    try
                    {
                        // Signed variant of the range check; with min -5 and max 5, input -9
                        // becomes -5 in the box and the result is false.
                        iIntNew = Convert.ToInt32(tbxSender.Text);
                        iIntMin = Convert.ToInt32(cProperty.gtyValue.sMin);
                        iIntMax = Convert.ToInt32(cProperty.gtyValue.sMax);
                        xValiNew = (iIntNew >= iIntMin) && (iIntNew <= iIntMax);
                        if (!xValiNew)
                        {
                            if (iIntNew < iIntMin)
                            {
                                tbxSender.Text = iIntMin.ToString();
                            }
                            else
                            {
                                tbxSender.Text = iIntMax.ToString();
                            }
                        }
                    }
                    catch
                    {
                        xValiNew = false;
                    }

                    if (!xValiNew)
                    {
                        MessageBox.Show(CXMLPrgDescription.GetElementText("sMsg_ValueError"), CXMLPrgDescription.GetElementText("sMsg_Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }

                    break;

                case "STRING":
                    int iValuelenght = int.MaxValue;

                    try
                    {
                        // sMax is the maximum length here; if it is not an integer, validation
                        // fails and the message names the raw sMax text in place of ###.
                        iValuelenght = Convert.ToInt32(cProperty.gtyValue.sMax);
                        xValiNew = tbxSender.Text.Length <= iValuelenght;
                    }
                    catch
                    {
                        xValiNew = false;
                    }

                    if (!xValiNew)
                    {
                        MessageBox.Show(CXMLPrgDescription.GetElementText("sMsg_StringError").Replace("###", cProperty.gtyValue.sMax), CXMLPrgDescription.GetElementText("sMsg_Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        break;
                    }

                    // The counter records how many accepted characters came before, so digits are
                    // rejected only in first position: _1a and ab2 pass, 2ab fails, and any other
                    // character such as - or a space fails at once.
                    int iPointCount = 0;
                    if (xValiNew)
                    {
                        foreach (char cTmp in tbxSender.Text)
                        {
                            if (((cTmp >= 'A') && (cTmp <= 'Z')) || ((cTmp >= 'a') && (cTmp <= 'z')))
                            {
                                iPointCount++;
                                continue;
                            }
                            else if ((iPointCount != 0) && ((cTmp >= '0') && (cTmp <= '9')))
                            {
                                iPointCount++;
                                continue;
                            }
                            else if (cTmp == '_')
                            {
                                iPointCount++;
                                continue;
                            }
                            xValiNew = false;
                            break;
                        }
                    }

                    if (!xValiNew)
                    {
                        MessageBox.Show(CXMLPrgDescription.GetElementText("sMsg_ValueError"), CXMLPrgDescription.GetElementText("sMsg_Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }

                    // Valid text ends the case here; only invalid text reaches the cleaning step
                    // below.
                    if (xValiNew)
                    {
                        break;
                    }
					
					// Builds a cleaned copy keeping letters, underscores and digits that are not
					// the first input character, for example a-b becomes ab and 9x becomes x. The
					// cleaned text replaces the box contents, while the result stays false.
					StringBuilder sbStr = new StringBuilder();

                    bool xFirst = true;
                    foreach (char cTmp in tbxSender.Text)
                    {
                        if ((cTmp >= 'A') && (cTmp <= 'Z'))
                        {
                            sbStr.Append(cTmp);
                        }
                        else if ((cTmp >= 'a') && (cTmp <= 'z'))
                        {
                            sbStr.Append(cTmp);
                        }
                        else if ((xFirst == false) && ((cTmp >= '0') && (cTmp <= '9')))
                        {
                            sbStr.Append(cTmp);
                        }
                        else if (cTmp == '_')
                        {
                            sbStr.Append(cTmp);
                        }
                        xFirst = false;
                    }

                    if (sbStr.Length > iValuelenght)
                    {
                        sbStr.Remove(iValuelenght-1, sbStr.Length-iValuelenght);
                    }

                    tbxSender.Text = sbStr.ToString();

                    break;

                case "VARNAME":
                    // Variable names allow letters and underscores anywhere, digits and dots after
                    // the first character, and a percent sign only as the first character; %IX0.1
                    // passes, .a and a%b fail. An empty text passes because the loop does not run.
                    iPointCount = 0;
                    xValiNew = true;

                    foreach (char cTmp in tbxSender.Text)
                    {
                        if ((cTmp >= 'A') && (cTmp <= 'Z'))
                        {
                            iPointCount++;
                            continue;
                        }
                        else if ((cTmp >= 'a') && (cTmp <= 'z'))
                        {
                            iPointCount++;
                            continue;
                        }
                        else if ((iPointCount != 0) && ((cTmp >= '0') && (cTmp <= '9')))
                        {
                            iPointCount++;
                            continue;
                        }
                        else if (cTmp == '_')
                        {
                            iPointCount++;
                            continue;
                        }
                        else if ((iPointCount != 0) && (cTmp == '.'))
                        {
                            iPointCount++;
                            continue;
                        }
                        else if ((iPointCount == 0) && (cTmp == '%'))
                        {
                            iPointCount++;
                            continue;
                        }

                        xValiNew = false;
                        break;
                    }

                    if (!xValiNew)
                    {
                        MessageBox.Show(CXMLPrgDescription.GetElementText("sMsg_VariableNameError"), CXMLPrgDescription.GetElementText("sMsg_Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }

                    break;

                case "CDATAATTRIBUTE.STYPE":
                    iPointCount = 0;
                    xValiNew = true;
                    // The check depends on the data type of the selected attribute, so this case
                    // needs a CdataAttribute node; an empty text passes for every type because the
                    // loop body never runs.
                    CdataAttribute cData = (CdataAttribute)_tnCurrentAuswahlNodeR;

                    foreach (char cTmp in tbxSender.Text)
                    {
                        // String, octet, time stamp and entry time types accept any character, so
                        // for them every text is valid.
                        if ((cData.sType == "Unicode255") |
                            (cData.sType == "Octet255") |
                            (cData.sType == "Octet64") |
                            (cData.sType == "VisString255") |
                            (cData.sType == "VisString129") |
                            (cData.sType == "VisString64") |
                            (cData.sType == "VisString65") |
                            (cData.sType == "VisString32") |
                            (cData.sType == "Timestamp") |
                            (cData.sType == "EntryTime"))
                        { iPointCount++; continue; }

                        // For BOOLEAN the whole text is decided at the first character: only true
                        // or false in any case pass, then the loop ends.
                        if (cData.sType == "BOOLEAN")
                        {
                            if (tbxSender.Text.ToLower() == "true")
                            {
                                xValiNew = true;
                            }
                            else if (tbxSender.Text.ToLower() == "false")
                            {
                                xValiNew = true;
                            }
                            else
                            {
                                xValiNew = false;
                            }
                            break;
                        }

                        // Floating types allow digits, a leading sign and dots after the first
                        // character, so -1.5 passes while 1e5 fails; the number of dots is not
                        // limited.
                        if ((cData.sType == "FLOAT32") |
                            (cData.sType == "FLOAT64") |
                            (cData.sType == "AnalogueValue"))
                        {
                            if ((cTmp >= '0') && (cTmp <= '9'))
                            {
                                iPointCount++;
                                continue;
                            }
                            else if ((iPointCount != 0) && (cTmp == '.'))
                            {
                                iPointCount++;
                                continue;
                            }
                            else if ((iPointCount == 0) && ((cTmp == '-') || (cTmp == '+')))
                            {
                                iPointCount++;
                                continue;
                            }

                            xValiNew = false;
                            break;
                        }

                        // INT128 values must parse as a 32-bit integer; the whole text is decided
                        // at the first character and the loop ends.
                        if (cData.sType == "INT128")
                        {
                            try
                            {
                                Convert.ToInt32(tbxSender.Text);
                                xValiNew = true;   
                            }
                            catch
                            {
                                xValiNew = false;
                            }
                            break;
                        }

                        // All other types accept digits with an optional sign in first position,
                        // so +12 passes and 1-2 fails.
                        if ((cTmp >= '0') && (cTmp <= '9'))
                        {
                            iPointCount++;
                            continue;
                        }
                        else if ((iPointCount == 0) && ((cTmp == '-') || (cTmp == '+')))
                        {
                            iPointCount++;
                            continue;
                        }
                        xValiNew = false;
                        break;
                    }

                    if (!xValiNew)
                    {
                        MessageBox.Show(CXMLPrgDescription.GetElementText("sMsg_InitvalueError"), CXMLPrgDescription.GetElementText("sMsg_Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }

                    break;

                // Types not listed keep the initial false result.
                default:
                    break;
            }

            // The marker of an earlier check is removed first, so at most one text box shows an
            // error marker at a time.
            epErrorProvider.Clear();

            // On failure focus returns to the box and the marker always shows the
            // sMsg_InitvalueError text, whatever type was checked.
            if (!xValiNew)
            {
                tbxSender.Select();
                epErrorProvider.SetError(tbxSender, CXMLPrgDescription.GetElementText("sMsg_InitvalueError"));
            }
            return xValiNew;
        }

        private void rbtn_Click(object sender, EventArgs e)
        {
            // Each of the four radio buttons is wired to this handler, so the clicked one is taken
            // from sender.
            RadioButton rbtnControl = (RadioButton)sender;

            // Only a CdataAttribute node has a trigger option to edit; for other node types the
            // click changes nothing.
            if (_tnCurrentAuswahlNodeR.GetType().Name == "CdataAttribute")
            {
                CdataAttribute cDATA = (CdataAttribute)_tnCurrentAuswahlNodeR;

                bool xProjectChanged = false;
                string sTempTrgOpt = cDATA.sTrgOpt;

                // Maps the button name to the stored trigger option: an empty string for rbtnNone
                // and dchg, qchg or dupd for the others.
                if (rbtnControl.Name == "rbtnNone")
                {
                    cDATA.sTrgOpt = "";
                    xProjectChanged = true;
                }
                else if (rbtnControl.Name == "rbtnDchg")
                {
                    cDATA.sTrgOpt = "dchg";
                    xProjectChanged = true;
                }
                else if (rbtnControl.Name == "rbtnQchg")
                {
                    cDATA.sTrgOpt = "qchg";
                    xProjectChanged = true;
                }
                else if (rbtnControl.Name == "rbtnDupd")
                {
                    cDATA.sTrgOpt = "dupd";
                    xProjectChanged = true;
                }

                // The project is flagged only when the option really changed; clicking the button
                // that is already checked leaves CGlobal.ProjectChanged untouched.
                if (xProjectChanged)
                {
                    if (sTempTrgOpt.Equals(cDATA.sTrgOpt) == false)
                    {
                        CGlobal.ProjectChanged = true;
                    }
                }
            }
        }

        /// <summary>
        /// Removes the validation marker when focus leaves the whole control, so it does not stay
        /// on a box that is no longer being edited.
        /// </summary>
        private void PropertyBox_Leave(object sender, EventArgs e)
        {
            epErrorProvider.Clear();
        }

        /// <summary>
        /// Wired to the ReadOnlyChanged event of tbxPB_Property_H2_V3; its body is empty, so that
        /// event has no effect.
        /// </summary>
        private void tbxPB_Property_H2_V3_ReadOnlyChanged(object sender, EventArgs e)
        {

        }
    }
}
