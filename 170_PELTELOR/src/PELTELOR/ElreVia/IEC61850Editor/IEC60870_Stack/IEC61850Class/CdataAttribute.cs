/*
 * Models one IEC 61850 data attribute as a WinForms tree node. The node builds its own subtree of
 * child attributes from the CXML61850Description catalog, and leaf nodes carry a list of editable
 * CiecClassProperty values. SetNewAttribute is the entry point for new nodes: it parses the
 * '|'-separated type string and sets the label, then either expands the type into child nodes
 * (common data class, structure or array) or narrows the property list through SetProperties. A
 * null lProperties marks a node whose data lives in its children, and SetCode_PozessVar,
 * SavePropertiesToScl, ReadPropertiesFromScl and ReadDataFormSCL branch on it. SaveDataToXML and
 * LoadDataFromXML write and rebuild the whole subtree, and CloneMe deep-copies it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.SpeichernLaden;
using PELTELOR.ElreVia.IEC61850Editor.Customization;

namespace PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class
{
    /// <summary>
    /// Several methods cast every child in Nodes to CdataAttribute without checking, so only
    /// CdataAttribute nodes are expected as children.
    /// </summary>
    public class CdataAttribute : TreeNode, PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class.I61850Object
    {
		#region member
        /// <summary>
        /// Bare attribute name; array elements carry their index in it, e.g. "val[0]". It is the
        /// key used to match SCL Private and DAI entries against child nodes.
        /// </summary>
        public string sName { set; get; }
        /// <summary>
        /// Base type with the '|' suffixes removed, or sAltType when the alternative type is
        /// enabled and non-empty; GetCDC, GetCDCStruct and GetEnum are looked up with it.
        /// </summary>
        public string sType { set; get; }
        /// <summary>
        /// SetNewAttribute may receive several functional constraints separated by '|'; the label
        /// shows the full string, but only the first one is kept here.
        /// </summary>
        public string sFC = "";
        public string sAltType = "";
        public bool xAltTypeEnable = false;
        /// <summary>
        /// Parts of the type string after the first '|'; "INT32|ARRAY|3" gives "ARRAY" and "3".
        /// SaveDataToXML enumerates it, so SetNewAttribute or LoadDataFromXML must have set it
        /// first.
        /// </summary>
        public string[] aTypeAttributes;
        public string sOption = "";
        /// <summary>
        /// Holds only the first of the '|'-separated trigger options passed to SetNewAttribute.
        /// </summary>
        public string sTrgOpt = "";
        /// <summary>
        /// True when that first trigger option is non-empty.
        /// </summary>
        public bool xHasDefaultTrgOpt = false;
        /// <summary>
        /// Zero, with no common data class, gives a node without properties; 2 limits SetProperties
        /// to the init value and two label properties. Containers built from a class or an array
        /// reset it to 0, and that value is what gets saved.
        /// </summary>
        public int nValueAccess = 0;
        public string sSCLInstanz = "";

        /// <summary>
        /// Access letters. SetProperties looks each character up in a property's condition, and a
        /// 'W' makes SetCode_PozessVar mark the value writeable.
        /// </summary>
        public string sAccess = "";

        /// <summary>
        /// Editable values of a leaf. Null means the node's data lives in its children; an empty
        /// list is a leaf with nothing to edit, which SavePropertiesToScl skips.
        /// </summary>
        public List<CiecClassProperty> lProperties = new List<CiecClassProperty>();

        /// <summary>
        /// Initial value copied into the sMonitoringInitValue property when non-empty, and handed
        /// on to generated structure and array children.
        /// </summary>
        public string sIntValue = "";
        #endregion

        #region constructor
        /// <summary>
        /// Image 4 is used for nodes with an FC; SetNewAttribute and LoadDataFromXML switch to 5
        /// when the FC is empty. The property list starts as the full set registered for the class
        /// name and is later narrowed or dropped.
        /// </summary>
        public CdataAttribute()
        {
            ImageIndex = 4;
            SelectedImageIndex = 4;
            lProperties = CGlobal.GetMyProperties(this.GetType().Name);
        }
        #endregion

        #region SetNewAttribute
        /// <summary>
        /// Initializes the node from catalog data and builds its subtree recursively. The steps run
        /// in a fixed order: type parsing, field copies, init value, label, FC trimming, then
        /// expansion. Because the label is built before sFC is cut, it shows every FC that was
        /// passed in.
        /// </summary>
        public void SetNewAttribute(string sName, string sFC, string sTypes, string sAltType, string sOption, int nValueAccess, string sTrgOpt, string sAccess, bool xAltTypeEnable, string sIntValue)
        {
            // For "INT32|ARRAY|3" the split gives three parts: part 0 is the type and the rest go
            // to aTypeAttributes. With no '|' the split gives one part, and aTypeAttributes is
            // empty.
            string[] sAttributTypes = sTypes.Split('|');
            aTypeAttributes = new string[sAttributTypes.Length - 1];
            string sFCText = "";
            string sTypeInfoText = "";
            string sTriggerText = "";
            string del = " | ";
            
            for (int i = 1; i < sAttributTypes.Length; i++)
            {
                aTypeAttributes[i - 1] = sAttributTypes[i];
            }

            // The alternative type replaces the base type only when it is enabled and non-empty;
            // aTypeAttributes still comes from sTypes.
            if (xAltTypeEnable & (sAltType != ""))
            {
                sAttributTypes[0] = sAltType;
            }

            this.sName = sName;
            this.sType = sAttributTypes[0];
            this.sAltType = sAltType;
            this.sFC = sFC;
            this.sOption = sOption;
            this.nValueAccess = nValueAccess;
            this.sTrgOpt = sTrgOpt;
            // Only the first trigger option is kept, so "dchg|qchg" stores "dchg".
            string[] sAllTrgOpt = sTrgOpt.Split('|');
            this.sTrgOpt = sAllTrgOpt[0];
            this.sAccess = sAccess;
            this.xHasDefaultTrgOpt = this.sTrgOpt != "";
            this.xAltTypeEnable = xAltTypeEnable;
            this.sIntValue = sIntValue;
            // The init value is written into the unfiltered list. SetProperties later clones the
            // entries, so the value survives the filtering.
            if (sIntValue != "")
            {
                CiecClassProperty cProperty = this.lProperties.Find(delegate(CiecClassProperty x) { return (x.gtyXMLSave.sName == "sMonitoringInitValue"); });
                if (cProperty != null)
                {
                    cProperty.gtyValue.sValue = sIntValue;
                }
            }



            
            if (this.sFC == "")
            {
                this.ImageIndex = 5;
                this.SelectedImageIndex = 5;
            }


            // A label part counts only when its option checkbox is ticked and the value is
            // non-empty. With FC "ST" and type "INT32" shown and the trigger hidden, the label is
            // "(ST | INT32)  stVal"; with nothing shown, it is just the name.
            sFCText = CGlobal.gframeOptions.chbxfrmOptions_LShowFC.Checked ? (this.sFC) : "";
            sTypeInfoText = CGlobal.gframeOptions.chbxfrmOptions_ShowTypeAttribute.Checked ? sType : "";
            sTriggerText = CGlobal.gframeOptions.chbxfrmOptions_ShowTrgOptAttribute.Checked ? this.sTrgOpt : "";
            
            if ( (sFCText.Length > 0) & (sTypeInfoText.Length > 0) & (sTriggerText.Length > 0) )
            {
                this.Text = "(" + sFCText + del + sTypeInfoText + del + sTriggerText + ")  " + this.sName;
            }
            else if( (sFCText.Length > 0) & (sTypeInfoText.Length>0) & (sTriggerText.Length==0) )
            {
                this.Text = "(" + sFCText + del + sTypeInfoText + ")  " + this.sName;
            }
            else if ((sFCText.Length > 0) & (sTypeInfoText.Length == 0) & (sTriggerText.Length > 0))
            {
                this.Text = "(" + sFCText + del + sTriggerText + ")  " + this.sName;
            }
            else if ((sFCText.Length == 0) & (sTypeInfoText.Length > 0) & (sTriggerText.Length > 0))
            {
                this.Text = "(" + sTypeInfoText + del + sTriggerText + ")  " + this.sName;
            }
            else if ((sFCText.Length > 0) & (sTypeInfoText.Length == 0) & (sTriggerText.Length == 0))
            {
                this.Text = "(" + sFCText + ")  " + this.sName;
            }
            else if ((sFCText.Length == 0) & (sTypeInfoText.Length > 0) & (sTriggerText.Length == 0))
            {
                this.Text = "(" + sTypeInfoText + ")  " + this.sName;
            }
            else if ((sFCText.Length == 0) & (sTypeInfoText.Length == 0) & (sTriggerText.Length > 0))
            {
                this.Text = "(" + sTriggerText + ")  " + this.sName;
            }
            else
            {
                this.Text = this.sName;
            }

            // The structure lookup on the bare type decides below between expanding members into
            // children and treating the node as a leaf.
            CXML61850Description.CdesCommonDataClass _cdcstruct = CXML61850Description.GetCDCStruct(sType);

            // Only the first FC is kept, so "ST|MX" becomes "ST"; children created below inherit
            // the trimmed value.
            if (this.sFC.IndexOf("|") != -1)
            {
                string[] sAllFC = sFC.Split('|');
                this.sFC = sAllFC[0];
            }

            CXML61850Description.CdesCommonDataClass myClass = CXML61850Description.GetCDC(sType);
            // The node is expanded when its type is a common data class or it has value access;
            // otherwise it keeps no properties.
            if (nValueAccess != 0 | myClass != null)
            {
                if (myClass != null)
                {
                    this.SetSubAttribute();
                }
                else if( aTypeAttributes.Length > 1)
                {
                    // An element count that does not parse stays 0, and then no elements are
                    // created. The node still becomes a container.
                    if(AttrIsArray())
                    {
                        int iArrayCount = 0;
                        try
                        {
                            iArrayCount = Convert.ToInt32(aTypeAttributes[1]);
                        }
                        catch
                        {
                        }

                        // Elements are created only when the base type is not a structure.
                        if ((_cdcstruct == null) & (iArrayCount > 0))
                        {
                            // A count of 3 creates three elements, name[0] to name[2]. Each
                            // element is given the bare type, without the "|ARRAY|n" attributes.
                            for (int i = 0; i < iArrayCount; i++)
                            {
                                CdataAttribute cAttribute = new CdataAttribute();
                                cAttribute.SetNewAttribute(this.sName + "[" + i.ToString() + "]", this.sFC, sType, this.sAltType, this.sOption, this.nValueAccess, this.sTrgOpt, this.sAccess, this.xAltTypeEnable, this.sIntValue);
                                this.Nodes.Add(cAttribute);
                            }
                        }

                        //PropertyEnable
                        this.nValueAccess = 0;
                        // Array nodes hold nothing themselves. Value access 0 and null properties
                        // make them containers for saving, code generation and SCL export.
                        this.lProperties = null;
                    }
                    else
                    {
                        // More than one extra type part whose first is not "ARRAY" is handled as a
                        // plain leaf.
                        SetProperties(this.sType);
                    }
                }
                else if (_cdcstruct == null)
                {
                    // Reached with at most one extra type part; a non-structured type becomes a
                    // leaf with filtered properties.
                    SetProperties(this.sType);
                }
                else
                {
                    // Structure members inherit this node's FC, trigger option, access and init
                    // value; only the name, types, option and value access come from the catalog.
                    foreach (CXML61850Description.CdesDataAttribute _cdattr in _cdcstruct.Attributes)
                    {
                        CdataAttribute cAttribute = new CdataAttribute();
                        cAttribute.SetNewAttribute(_cdattr.Name, this.sFC, _cdattr.AttributeType, _cdattr.AttributeAltType, _cdattr.Option, (int)_cdattr.ValueAccess, this.sTrgOpt, this.sAccess, this.xAltTypeEnable, this.sIntValue);
                        this.Nodes.Add(cAttribute);
                    }
                    // The structure node itself keeps its nValueAccess but drops its properties.
                    this.lProperties = null;
                }
            }
            else
            {
                this.lProperties = null;
            }
        }
        #endregion

        #region SetProperties
        /// <summary>
        /// Turns the full property list into the leaf's own copy. It first updates the init-value
        /// tooltip to list the enum values or name the type, then keeps clones of the properties
        /// that match the value access or the access letters. lProperties must be non-null when
        /// this is called.
        /// </summary>
        private void SetProperties(string sAttType)
        {
            string[] sATypes = sAttType.Split('|');
            CXML61850Description.CdesEnum _enum = CXML61850Description.GetEnum(sATypes[0].ToString());
            string sValues = "";


            if (_enum != null)
            {
                // An enum with entries 1=on and 2=off gives the tooltip "ENUM:\n1=on\n2=off\n".
                sValues = "ENUM:\n";
                foreach (CXML61850Description.CdesEnumEntry _enumentry in _enum.EnumList)
                {
                    sValues = sValues + _enumentry.ID.ToString() + "=" + _enumentry.Value + "\n";
                }
            }
            else
            {
                sValues = sATypes[0];
            }

            for (int i = 0; i < lProperties.Count; i ++ )
            {
                CiecClassProperty cProperty = lProperties[i];
                if (cProperty.gtyXMLSave.sName == "sMonitoringInitValue")
                {
                    // The description for the current language is read, given the new tooltip, and
                    // stored back under the same key by Remove and Add.
                    CiecClassProperty.stcDescription a;
                    a = new CiecClassProperty.stcDescription();
                    a = cProperty.gslDescription[CGlobal.gsLanguage];
                    a.sTooltip = sValues;
                    cProperty.gslDescription.Remove(CGlobal.gsLanguage);
                    cProperty.gslDescription.Add(CGlobal.gsLanguage, a);
                }
            }


            List<CiecClassProperty> lExistList;
            lExistList = new List<CiecClassProperty>();
            // With value access 2, only the three named properties are kept. Otherwise a property
            // is kept when its condition string contains a character of sAccess, so an empty
            // sAccess keeps none.
            foreach (CiecClassProperty cProperty in this.lProperties)
            {
                if (this.nValueAccess == 2)
                {
                    if ((cProperty.gtyXMLSave.sName == "sMonitoringInitValue") | (cProperty.gtyXMLSave.sName == "sMonitoringVar_Label") | (cProperty.gtyXMLSave.sName == "sTriggerOption_Label"))
                    {
                        lExistList.Add((CiecClassProperty)cProperty.Clone());
                    }
                }
                else
                {
                    foreach (char cAccess in sAccess)
                    {
                        if (cProperty.gtyCondition.sCondition.IndexOf(cAccess) != -1)
                        {
                            lExistList.Add((CiecClassProperty)cProperty.Clone());
                        }
                    }
                }
            }
            // The clones replace the list, so later edits do not reach the entries the constructor
            // loaded.
            this.lProperties = lExistList;
        }
        #endregion

        #region SetSubAttribute
        /// <summary>
        /// Expands a common data class into children grouped by functional constraint. First the
        /// FCs used by at least one mandatory ("M") attribute are collected, in first-seen order.
        /// Then every attribute with such an FC is added, optional ones included. Example:
        /// stVal(M,ST), q(M,ST), d(O,DC) gives the FC list [ST] and the children stVal and q, while
        /// d is left out. GetCDC(sType) must be non-null, which SetNewAttribute checks before
        /// calling.
        /// </summary>
        private void SetSubAttribute()
        {
            Boolean xExist;


            CXML61850Description.CdesCommonDataClass _cdclass = CXML61850Description.GetCDC(sType);
            
            ArrayList lFCList = new ArrayList();
            foreach (CXML61850Description.CdesDataAttribute _cdattr in _cdclass.Attributes)
            {
                if (_cdattr.Option == "M")
                {
                    xExist = true;
                    // The linear scan keeps the FC list free of duplicates.
                    foreach (object lFCListEntry in lFCList)
                    {
                        if ((string)lFCListEntry == _cdattr.FC)
                        {
                            xExist = false;
                            break;
                        }
                    }
                    //-------------------------------------
                    if (xExist)
                    {
                        lFCList.Add(_cdattr.FC);
                    }
                    //-------------------------------------
                }
            }


            foreach (string sFC in lFCList)
            {
                foreach (CXML61850Description.CdesDataAttribute _cdattr in _cdclass.Attributes)
                {
                    if (_cdattr.FC == sFC)
                    {
                        CdataAttribute cAttribute = new CdataAttribute();
                        // SetNewAttribute replaces this text with its own label.
                        cAttribute.Text = "(" + _cdattr.FC + ")" + _cdattr.Name;
                        // Unlike structure members, these children take their trigger option,
                        // access and init value from the catalog entry.
                        cAttribute.SetNewAttribute(_cdattr.Name, _cdattr.FC, _cdattr.AttributeType, _cdattr.AttributeAltType, _cdattr.Option, (int)_cdattr.ValueAccess, _cdattr.TriggerOption, _cdattr.AccessTypInfo, this.xAltTypeEnable, _cdattr.InitValue);
                        this.Nodes.Add(cAttribute);
                    }
                }
            }

            // Marks the node as a container. SaveDataToXML then stores value access 0, so
            // reloading does not give the node properties.
            this.lProperties = null;
            this.nValueAccess = 0;

        }
        #endregion

        /// <summary>
        /// Collects one stcAttributeValue per leaf that has a non-empty textbox value and appends
        /// it to lAttrValue in tree order. sMainName is the dotted path of the parents, and a
        /// leaf's entry name is that path plus its own name and suffix. Containers add no entry of
        /// their own and recurse instead.
        /// </summary>
        public void SetCode_PozessVar(string sMainName, List<PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.stcAttributeValue> lAttrValue)
        {
            PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.stcAttributeValue mystcMonMeter;
            mystcMonMeter = new PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.stcAttributeValue();
            mystcMonMeter.sAttributName = "";
            mystcMonMeter.sMonInitValue = "";
            mystcMonMeter.sMonVarName = "";
            mystcMonMeter.sCtlVarName = "";
            mystcMonMeter.sVarType = "";
            mystcMonMeter.sVarAltType = "";

            #region SetDataToStructcMonitor
            // Writeable when the access letters contain an upper-case 'W'.
            mystcMonMeter.xWriteable = (this.sAccess.IndexOf("W") != -1);
            // A leaf reads its own properties; a container, whose list is null, recurses into its
            // children.
            if (this.lProperties != null)
            {
                foreach (CiecClassProperty cProperty in lProperties)
                {
                    #region Read_Textboxvalues
                    if (cProperty.gsWForm == "Textbox")
                    {
                        if (cProperty.gtyValue.sValue != "")
                        {
                            // The name is set afresh for each non-empty textbox before the suffix
                            // is added, so several filled textboxes do not stack suffixes.
                            mystcMonMeter.sAttributName = this.sName;

                            // The names min, max and persistent get a trailing underscore, so
                            // "max" becomes "max_".
                            if( ((this.sName == "min") | (this.sName == "max")) | (this.sName == "persistent"))
                            {
                                mystcMonMeter.sAttributName = mystcMonMeter.sAttributName + "_";
                            }
                            else if((this.sType.IndexOf("String")!=-1) | (this.sType.IndexOf("Octet") != -1) )
                            {
                                // Needed by Veltebex
                                if (CustomizationHelper.IsVeltebexCustomizationLoaded() || this.sName != "orIdent")
                                {
                                    // String and octet types get "_REF" appended. The only
                                    // exception is "orIdent", which keeps its plain name unless
                                    // the Veltebex customization is loaded.
                                    mystcMonMeter.sAttributName = mystcMonMeter.sAttributName + "_REF";
                                }
                            }

                            // Only these three properties are copied. Any other non-empty textbox
                            // still causes the entry to be emitted under this attribute's name.
                            switch (cProperty.gtyXMLSave.sName)
                            {
                                case "sMonitoringVar":
                                    mystcMonMeter.sMonVarName = cProperty.gtyValue.sValue;
                                    break;
                                case "sMonitoringInitValue":
                                    // String and octet init values are wrapped in single quotes,
                                    // so abc becomes 'abc'.
                                    if ((this.sType.IndexOf("String") != -1) | (this.sType.IndexOf("Octet") != -1) )
                                    {
                                        mystcMonMeter.sMonInitValue = "'" +  cProperty.gtyValue.sValue + "'";
                                    }
                                    else
                                    {
                                        mystcMonMeter.sMonInitValue = cProperty.gtyValue.sValue;
                                    }
                                    break;
                                case "sControlVar":
                                    mystcMonMeter.sCtlVarName = cProperty.gtyValue.sValue;
                                    break;
                            }
                        }
                    }
                    #endregion

                    #region ReadCheckboxValues
                    else if (cProperty.gsWForm == "Checkbox")
                    {
                        // Convert.ToBoolean accepts "True" or "False" in any case, and other text
                        // throws. A ticked box also records the type and alternative type used to
                        // declare the variable.
                        if (cProperty.gtyXMLSave.sName == "sMonitoringAutoDeclare")
                        {
                            if (Convert.ToBoolean(cProperty.gtyValue.sValue) == true)
                            {
                                mystcMonMeter.xMonCreateVar = true;
                                mystcMonMeter.sVarType = this.sType;
                                mystcMonMeter.sVarAltType = this.sAltType;
                            }
                        }
                        else if (cProperty.gtyXMLSave.sName == "sControlAutoDeclare")
                        {
                            if (Convert.ToBoolean(cProperty.gtyValue.sValue) == true)
                            {
                                mystcMonMeter.xCtlCreateVar = true;
                                mystcMonMeter.sVarType = this.sType;
                                mystcMonMeter.sVarAltType = this.sAltType;
                            }
                        }
                    }
                    #endregion
                }
            }
            else
            {
                if (this.Nodes.Count != 0)
                {
                    foreach (TreeNode myNode in Nodes)
                    {
                        if (myNode.GetType().Name == "CdataAttribute")
                        {
                            CdataAttribute myClass = (CdataAttribute)myNode;
                            // Array elements already carry "name[i]" in sName, so they get the
                            // parent path unchanged; other children get this node's name and a
                            // dot. With sMainName "X.", child stVal of Mod yields "X.Mod.stVal",
                            // and element val[0] of val yields "X.val[0]".
                            if (AttrIsArray())
                            {
                                myClass.SetCode_PozessVar(sMainName, lAttrValue);
                            }
                            else
                            {
                                myClass.SetCode_PozessVar(sMainName + this.sName + ".", lAttrValue);
                            }
                        }
                    }
                }
            }
            #endregion

            #region Write_An_otherStructure
            // An entry is added only if some textbox had a value; leaves with only checkbox values
            // and containers add nothing.
            if (mystcMonMeter.sAttributName.Length > 0)
            {
                mystcMonMeter.sAttributName = sMainName + mystcMonMeter.sAttributName;
                lAttrValue.Add(mystcMonMeter);
            }
            #endregion
        }
        
        /// <summary>
        /// Maps string and octet type names to fixed array names; any other type gives an empty
        /// string.
        /// </summary>
        private string GetStringName()
        {
            string sStrName = "";
            switch( this.sType)
            {
                case "VisString32":
                    sStrName = "gaVisSTRING32";
                    break;
                case "VisString64":
                    sStrName = "gaVisSTRING64";
                    break;
                case "VisString65":
                    sStrName = "gaVisSTRING65";
                    break;
                case "VisString129":
                    sStrName = "gaVisSTRING129";
                    break;
                case "VisString255":
                    sStrName = "gaVisSTRING255";
                    break;
                case "Octet64":
                    sStrName = "gaOCTED64";
                    break;
                case "Octet255":
                    sStrName = "gaOCTED255";
                    break;
                case "Unicode255":
                    sStrName = "gaUCSTRING255";
                    break;
            }
            return sStrName;

        }

        /// <summary>
        /// Rebuilds this node's label from the display options, appends the subtree's variable
        /// names in braces, and returns those names to the parent. A leaf returns its VARNAME
        /// values joined by commas and ended with ';'. A node with children returns the children's
        /// texts separated and ended by ';'. A node whose type is a common data class labels itself
        /// only and returns an empty string.
        /// </summary>
        public string GetZusatzText()
        {
            string sCopyText = "";



            string sFCText = "";
            string sTypeInfoText = "";
            string sTriggerText = "";
            string del = " | ";


            sFCText = CGlobal.gframeOptions.chbxfrmOptions_LShowFC.Checked ? (this.sFC) : "";
            sTypeInfoText = CGlobal.gframeOptions.chbxfrmOptions_ShowTypeAttribute.Checked ? sType : "";
            sTriggerText = CGlobal.gframeOptions.chbxfrmOptions_ShowTrgOptAttribute.Checked ? this.sTrgOpt : "";
            
            // The label choice is the same as in SetNewAttribute; resetting Text also removes
            // braces appended by an earlier call.
            if ( (sFCText.Length > 0) & (sTypeInfoText.Length > 0) & (sTriggerText.Length > 0) )
            {
                this.Text = "(" + sFCText + del + sTypeInfoText + del + sTriggerText + ")  " + this.sName;
            }
            else if( (sFCText.Length > 0) & (sTypeInfoText.Length>0) & (sTriggerText.Length==0) )
            {
                this.Text = "(" + sFCText + del + sTypeInfoText + ")  " + this.sName;
            }
            else if ((sFCText.Length > 0) & (sTypeInfoText.Length == 0) & (sTriggerText.Length > 0))
            {
                this.Text = "(" + sFCText + del + sTriggerText + ")  " + this.sName;
            }
            else if ((sFCText.Length == 0) & (sTypeInfoText.Length > 0) & (sTriggerText.Length > 0))
            {
                this.Text = "(" + sTypeInfoText + del + sTriggerText + ")  " + this.sName;
            }
            else if ((sFCText.Length > 0) & (sTypeInfoText.Length == 0) & (sTriggerText.Length == 0))
            {
                this.Text = "(" + sFCText + ")  " + this.sName;
            }
            else if ((sFCText.Length == 0) & (sTypeInfoText.Length > 0) & (sTriggerText.Length == 0))
            {
                this.Text = "(" + sTypeInfoText + ")  " + this.sName;
            }
            else if ((sFCText.Length == 0) & (sTypeInfoText.Length == 0) & (sTriggerText.Length > 0))
            {
                this.Text = "(" + sTriggerText + ")  " + this.sName;
            }
            else
            {
                this.Text = this.sName;
            }


            // The children's texts go only into this node's label, and sCopyText stays empty, so a
            // common data class node passes nothing upward.
            if( CXML61850Description.GetCDC(this.sType) != null)
            {
                string sSubText = "";
                foreach( TreeNode myNode in Nodes)
                {
                    if( myNode.GetType().Name == "CdataAttribute")
                    {
                        CdataAttribute myAttr = (CdataAttribute)myNode;
                        sSubText += myAttr.GetZusatzText();
                    }
                }
                if(sSubText.Length > 0)
                {
                    string sSpace = "";
                    // Adds one space for each i from 0 to 19 that exceeds the label length, which
                    // is 19 minus the length when positive. A 15-character label gets 4 spaces,
                    // and one of 19 or more gets none.
                    for(int i = 0; i != 20; i++)
                    {
                        if(this.Text.Length < i)
                        {
                            sSpace += " ";
                        }
                    }

                    // Drops the ';' that ends the last child text.
                    sSubText = sSubText.Remove(sSubText.Length - 1);

                    this.Text += sSpace + "{" + sSubText + "}";
                }

            }
            else if (this.Nodes.Count != 0)
            {
                // Each child's text ends with ';', so joining them gives "a;b,c;" before the last
                // ';' is removed.
                foreach (TreeNode myNode in Nodes)
                {
                    CdataAttribute myClass = (CdataAttribute)myNode;
                    sCopyText += myClass.GetZusatzText();
                }
                if (sCopyText.Length > 0)
                {
                    sCopyText = sCopyText.Remove(sCopyText.Length - 1);
                }
            }
            else if (lProperties != null)
            {
                // A leaf joins the values of its VARNAME-typed properties with commas, e.g. "a,b".
                foreach (CiecClassProperty myPro in lProperties)
                {
                    if (myPro.gtyValue.sType == "VARNAME")
                    {
                        if (sCopyText.Length > 0)
                        {
                            sCopyText += ",";
                        }
                        sCopyText += myPro.gtyValue.sValue;
                    }
                }
            }
            if (sCopyText.Length > 0)
            {
                // This padding starts with one space and is measured on sName, so a 5-character
                // name gives 1 + 14 = 15 spaces.
                string sSpace = " ";
                for (int i = 0; i != 20; i++)
                {
                    if (this.sName.Length < i)
                    {
                        sSpace += " ";
                    }
                }

                this.Text += sSpace + "{" + sCopyText + "}";

                // The parent strips this trailing ';' after joining the children's texts.
                sCopyText += ";";
            }
            
            return sCopyText;
        }


        #region AttrIsArray
        /// <summary>
        /// True when the first extra type part is "ARRAY"; a null or empty aTypeAttributes counts
        /// as not an array.
        /// </summary>
        private bool AttrIsArray()
        {
            return ((this.aTypeAttributes != null) && (this.aTypeAttributes.Length != 0) && (this.aTypeAttributes[0] == "ARRAY"));
        }
        #endregion

        /// <summary>
        /// Deep-copies the node and its subtree: properties are cloned, children are rebuilt by
        /// recursive CloneMe, and only CdataAttribute children are copied.
        /// </summary>
        public object CloneMe()
        {
            CdataAttribute cAttribute = new CdataAttribute();
            // Clone() already copies the TreeNode; the fields are then copied explicitly.
            // aTypeAttributes is shared with the original; the property objects are cloned.
            cAttribute = (CdataAttribute)this.Clone();

            cAttribute.sName = this.sName;
            cAttribute.sFC = this.sFC;
            cAttribute.sType = this.sType;
            cAttribute.sAltType = this.sAltType;
            cAttribute.aTypeAttributes = this.aTypeAttributes;
            cAttribute.sOption = this.sOption;
            cAttribute.sTrgOpt = this.sTrgOpt;
            cAttribute.xHasDefaultTrgOpt = this.xHasDefaultTrgOpt;
            cAttribute.nValueAccess = this.nValueAccess;
            cAttribute.sAccess = this.sAccess;

            if (this.lProperties != null)
            {
                cAttribute.lProperties.Clear();
                foreach (CiecClassProperty myCProperty in this.lProperties)
                {
                    cAttribute.lProperties.Add((CiecClassProperty)myCProperty.Clone());
                }
            }


            // The children copied by Clone() are replaced by CloneMe copies, so the fields of
            // every descendant are copied too.
            cAttribute.Nodes.Clear();
            foreach (TreeNode myNode in this.Nodes)
            {
                if (myNode.GetType().Name == "CdataAttribute")
                {
                    object tmpNode = ((CdataAttribute)myNode).CloneMe();
                    CdataAttribute cAtrribute2 = (CdataAttribute)tmpNode;
                    cAttribute.Nodes.Add(cAtrribute2);
                }
            }

            return cAttribute;
        }



        #region SaveDataToXML
        /// <summary>
        /// Writes the node as a DataAttributes element: its fields first, then its property values,
        /// then each child as a nested DataAttributes element. LoadDataFromXML depends on this
        /// order, with AttributeWriteable and AttributeType before AttributeValAccess and the
        /// property elements after it.
        /// </summary>
        public void SaveDataToXML(System.Xml.XmlWriter DeviceDataWriter)
        {
            string sAttrString = "";

            DeviceDataWriter.WriteStartElement("DataAttributes");
            DeviceDataWriter.WriteElementString("AttributeText", this.Text);
            DeviceDataWriter.WriteElementString("AttributeName", this.sName);
            DeviceDataWriter.WriteElementString("AttributeFC", this.sFC);
            DeviceDataWriter.WriteElementString("AttributeWriteable", this.sAccess);
            DeviceDataWriter.WriteElementString("AttributeType", this.sType);
            DeviceDataWriter.WriteElementString("AttributeEnableAltType", this.xAltTypeEnable.ToString());
            DeviceDataWriter.WriteElementString("AttributeAltType", this.sAltType);
            DeviceDataWriter.WriteElementString("AttributeOption", this.sOption);
            DeviceDataWriter.WriteElementString("AttributeValAccess", this.nValueAccess.ToString());
            DeviceDataWriter.WriteElementString("AttributeTrgOpt", this.sTrgOpt);
            DeviceDataWriter.WriteElementString("AttributeHasDefaultTrgOpt", this.xHasDefaultTrgOpt.ToString());

            // Type parts are joined with '|', so ["ARRAY","3"] becomes "ARRAY|3" and an empty
            // array becomes "".
            foreach (string myString in this.aTypeAttributes)
            {
                sAttrString = sAttrString + myString + "|";
            }
            if (sAttrString.Length > 0)
            {
                sAttrString = sAttrString.Remove(sAttrString.Length - 1);
            }
            DeviceDataWriter.WriteElementString("TypeAttributes", sAttrString);

            if (this.lProperties != null)
            {
                foreach (CiecClassProperty cProperty in this.lProperties)
                {
                    // Each property with an XML name becomes an element named after it that holds
                    // its value.
                    if ((cProperty.gtyXMLSave.sName != null) && (cProperty.gtyXMLSave.sName != ""))
                    {
                        DeviceDataWriter.WriteElementString(cProperty.gtyXMLSave.sName, cProperty.gtyValue.sValue);
                    }
                }
            }

            // Children are cast unchecked and written recursively inside this element.
            foreach (TreeNode myNode in this.Nodes)
            {
                CdataAttribute cAttribute = (CdataAttribute)myNode;
                cAttribute.SaveDataToXML(DeviceDataWriter);
            }
            DeviceDataWriter.WriteEndElement();
        }
        #endregion SaveDataToXML


        #region LoadDataFromXML
        /// <summary>
        /// Rebuilds a node from the element written by SaveDataToXML without calling
        /// SetNewAttribute, and the label comes from AttributeText. Elements are handled in
        /// document order, so the filter built at AttributeValAccess sees sType and sAccess already
        /// loaded. The property elements that follow then fill the filtered list.
        /// </summary>
        public void LoadDataFromXML(System.Xml.XmlNode MainNode)
        {
            // Stays empty unless a TypeAttributes value contains '|'; "ARRAY|3" gives two parts.
            this.aTypeAttributes = new string[0];
            foreach (System.Xml.XmlNode myNode in MainNode.ChildNodes)
            {
                string sName = myNode.Name;
                switch (sName)
                {
                    case "DataAttributes":      //Wenn der Knoten Attribute beinhaltet
                        // Nested DataAttributes elements become child nodes, loaded recursively.
                        CdataAttribute cAttribute = new CdataAttribute();
                        cAttribute.LoadDataFromXML(myNode);
                        this.Nodes.Add(cAttribute);
                        break;
                    case "AttributeName":
                        this.sName = myNode.InnerText;
                        break;
                    case "AttributeTrgOpt":
                        this.sTrgOpt = myNode.InnerText;
                        break;
                    case "AttributeHasDefaultTrgOpt":
                        this.xHasDefaultTrgOpt = Convert.ToBoolean(myNode.InnerText);
                        break;
                    case "AttributeText":
                        this.Text = myNode.InnerText;
                        break;
                    case "AttributeFC":
                        this.sFC = myNode.InnerText;
                        break;
                    case "AttributeType":
                        this.sType = myNode.InnerText;
                        break;
                    case "AttributeAltType":
                        this.sAltType = myNode.InnerText;
                        break;
                    case "AttributeEnableAltType":
                        this.xAltTypeEnable = Convert.ToBoolean(myNode.InnerText);
                        break;
                    case "AttributeOption":
                        this.sOption = myNode.InnerText;
                        break;
                    case "TypeAttributes":
                        if (myNode.InnerText.IndexOf("|") != -1)
                        {
                            this.aTypeAttributes = myNode.InnerText.Split('|');
                        }
                        break;
                    case "AttributeWriteable":
                        this.sAccess = myNode.InnerText;
                        break;
                    case "AttributeValAccess":
                        // Rebuilds the property list as SetNewAttribute does for a leaf: nonzero
                        // access without a structure type gives filtered properties, and anything
                        // else gives null. Containers were saved with access 0 or a structure
                        // type, so they come back with null.
                        this.nValueAccess = Convert.ToInt32(myNode.InnerText);

                        CXML61850Description.CdesCommonDataClass _cdclass = CXML61850Description.GetCDCStruct(this.sType);

                        if (this.nValueAccess != 0)
                        {
                            if (_cdclass == null)
                            {
                                SetProperties(this.sType);
                            }
                            else
                            {
                                this.lProperties = null;
                            }
                        }
                        else
                        {
                            this.lProperties = null;
                        }
                        break;
                    default:
                        // Any other element is taken as a property value and matched by XML name
                        // against the current list. Unknown names are ignored, and nothing is set
                        // while the list is null.
                        if (this.lProperties != null)
                        {
                            foreach (CiecClassProperty cProperty in this.lProperties)
                            {
                                if (myNode.Name == cProperty.gtyXMLSave.sName)
                                {
                                    cProperty.gtyValue.sValue = myNode.InnerText;
                                    break;
                                }
                            }
                        }
                        break;
                }
            }
            // Same icon rule as in SetNewAttribute.
            if (this.sFC == "")
            {
                this.ImageIndex = 5;
                this.SelectedImageIndex = 5;
            }
        }
        #endregion LoadDataFromXML

        #region SavePropertiesToScl
        /// <summary>
        /// Writes the values as SCL Private elements. A leaf writes Private name=sName with one
        /// Property Name/Value per property. A container writes Private name=sName around its
        /// children's output. A leaf with an empty list writes nothing.
        /// </summary>
        public void SavePropertiesToScl(System.Xml.XmlWriter DeviceDataWriter)
        {
            if (this.lProperties != null)
            {
                if(this.lProperties.Count > 0)
                {
                    DeviceDataWriter.WriteStartElement("Private");
                    // Each attribute opened with WriteStartAttribute is closed by the XmlWriter
                    // when the next attribute or element call follows.
                    DeviceDataWriter.WriteStartAttribute("name");
                    DeviceDataWriter.WriteValue(this.sName);

                    foreach (CiecClassProperty cProperty in this.lProperties)
                    {
                        DeviceDataWriter.WriteStartElement("Property");
                        DeviceDataWriter.WriteStartAttribute("Name");
                        DeviceDataWriter.WriteValue(cProperty.gtyXMLSave.sName);
                        // Name is written before Value because the readers take Attributes[0] as
                        // the name and Attributes[1] as the value.
                        DeviceDataWriter.WriteStartAttribute("Value");
                        DeviceDataWriter.WriteValue(cProperty.gtyValue.sValue);
                        DeviceDataWriter.WriteEndElement();
                    }

                    DeviceDataWriter.WriteEndElement();
                }
            }
            else
            {
                DeviceDataWriter.WriteStartElement("Private");
                DeviceDataWriter.WriteStartAttribute("name");
                DeviceDataWriter.WriteValue(this.sName);
                foreach (CdataAttribute myAttr in this.Nodes)
                {
                    myAttr.SavePropertiesToScl(DeviceDataWriter);
                }
                DeviceDataWriter.WriteEndElement();
            }
        }
        #endregion SavePropertiesToScl

        #region ReadPropertiesFromScl
        /// <summary>
        /// Reads back what SavePropertiesToScl wrote by looking at the Private children of
        /// MainNode. A Property with at least two attributes sets the leaf's property with the
        /// matching name. A nested Private goes, for a container, to each direct child whose sName
        /// equals its first attribute.
        /// </summary>
        public void ReadPropertiesFromScl(System.Xml.XmlNode MainNode)
        {
            foreach (System.Xml.XmlNode myNode in MainNode.ChildNodes)
            {
                if (myNode.Name == "Private")
                {
                    foreach (System.Xml.XmlNode myInsideNode in myNode.ChildNodes)
                    {
                        if (myInsideNode.Name == "Property")
                        {
                            if ((this.lProperties != null) & (myInsideNode.Attributes.Count >= 2))
                            {
                                foreach (CiecClassProperty myProp in this.lProperties)
                                {
                                    // The first property with a matching name takes the value;
                                    // later ones with the same name are not examined.
                                    if (myInsideNode.Attributes[0].InnerText == myProp.gtyXMLSave.sName)
                                    {
                                        myProp.gtyValue.sValue = myInsideNode.Attributes[1].InnerText;
                                        break;
                                    }
                                }
                            }
                        }
                        else if ((myInsideNode.Name == "Private") && ((this.lProperties == null) & (myInsideNode.Attributes.Count > 0)))
                        {
                            foreach (CdataAttribute myAttr in this.Nodes)
                            {
                                if (myInsideNode.Attributes[0].Value == myAttr.sName)
                                {
                                    myAttr.ReadSubPropertiesFromScl(myInsideNode);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Works like the inner loop of ReadPropertiesFromScl but is given the Private element
        /// itself, so each nested Private moves the recursion one level down.
        /// </summary>
        public void ReadSubPropertiesFromScl(System.Xml.XmlNode MainNode)
        {
            foreach (System.Xml.XmlNode myNode in MainNode.ChildNodes)
            {
                if (myNode.Name == "Property")
                {
                    if ((this.lProperties != null) & (myNode.Attributes.Count >= 2))
                    {
                        foreach (CiecClassProperty myProp in this.lProperties)
                        {
                            if (myNode.Attributes[0].InnerText == myProp.gtyXMLSave.sName)
                            {
                                myProp.gtyValue.sValue = myNode.Attributes[1].InnerText;
                                break;
                            }
                        }
                    }
                }
                else if ((myNode.Name == "Private") && ((this.lProperties == null) & (myNode.Attributes.Count > 0)))
                {
                    foreach (CdataAttribute myAttr in this.Nodes)
                    {
                        if (myNode.Attributes[0].Value == myAttr.sName)
                        {
                            myAttr.ReadSubPropertiesFromScl(myNode);
                        }
                    }
                }
            }

        }
        #endregion ReadPropertiesFromScl

        #region ReadDataFormSCL

        /// <summary>
        /// Takes initial values from SCL instance data. A DAI sets this leaf's init value, and an
        /// SDI hands each of its DAI children to the direct child attribute with that name. Only
        /// DAI children of an SDI are followed.
        /// </summary>
        public void ReadDataFormSCL(System.Xml.XmlNode MainNode)
        {
            if (MainNode.Name == "DAI")
            {
                if (this.lProperties != null)
                {
                    foreach (CiecClassProperty cProperty in this.lProperties)
                    {
                        if (cProperty.gtyXMLSave.sName == "sMonitoringInitValue")
                        {
                            // For enum types, the ID of the entry whose value equals the text,
                            // ignoring case, is stored: "ON" matches an entry "on". With no match,
                            // the value is left unchanged.
                            CXML61850Description.CdesEnum myEnum = CXML61850Description.GetEnum(this.sType);
                            if (myEnum == null)
                            {
                                cProperty.gtyValue.sValue = MainNode.InnerText;
                            }
                            else
                            {
                                foreach (CXML61850Description.CdesEnumEntry enumentry in myEnum.EnumList)
                                {
                                    if (enumentry.Value.ToLower() == MainNode.InnerText.ToLower())
                                    {
                                        cProperty.gtyValue.sValue = enumentry.ID.ToString();
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else if (MainNode.Name == "SDI")
            {
                foreach (System.Xml.XmlNode myNode in MainNode)
                {
                    if (myNode.Name == "DAI")
                    {
                        // Each DAI here needs a name attribute; without one GetNamedItem returns
                        // null and reading InnerText throws.
                        System.Xml.XmlNode myNode2 = myNode.Attributes.GetNamedItem("name");
                        CdataAttribute myAttr = this.GetDataAttribute(myNode2.InnerText);
                        // A DAI that names no child is skipped.
                        if (myAttr != null)
                        {
                            myAttr.ReadDataFormSCL(myNode);
                        }
                    }
                }
            }
        }

        #endregion ReadDataFormSCL


        #region GetDataAttribute
        /// <summary>
        /// Returns the first direct child with the given sName, or null; grandchildren are not
        /// searched.
        /// </summary>
        private CdataAttribute GetDataAttribute(string sName)
        {
            foreach (CdataAttribute myAttr in this.Nodes)
            {
                if (myAttr.sName == sName)
                {
                    return myAttr;
                }
            }
            return null;
        }
        #endregion 

    }
}
