/*
 * Builds IEC 61131-3 Structured Text for a server program as plain strings: Create_Declaration
 * emits the program header and its local variables, and Create_MainPRG emits the body. The body is
 * put together from up to four optional sections in a fixed order: a pointer guard, the one-time
 * initialisation from SetInitValue, the cyclic variable mapping from SetProcessValue, and the
 * calls to every function block instance. SetInitValue and SetProcessValue both read the shared
 * static list CCodeGenerator_LNode._lAttrValueList, so that list must be filled before
 * Create_MainPRG is called with those flags set. The instance calls read the report, GOOSE and
 * data set lists and the option flags held in CGlobal. GetInitStrings supplies the global array
 * prefix that turns string-typed attributes into indexed array accesses.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.IEC61850Editor.Customization;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class.GOOSE;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class.Reporting;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class.DataSet;
using PELTELOR.ElreVia.IEC61850Editor.UI.Editors;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc;

namespace PELTELOR.ElreVia.IEC61850Editor.CodeGenerator
{
    /// <summary>
    /// Holds no state apart from constants, so every call builds a new string that depends only on
    /// its arguments and the global lists it reads.
    /// </summary>
    class CCodeGenerator_Server
    {
        const string C_TAB = "\t";
        /// <summary>
        /// A bare line feed, so the generated text uses "\n" line endings throughout.
        /// </summary>
        const string C_CR = "\n";

        /// <summary>
        /// The variable n declared here is the FOR counter in the buffered-report loop of
        /// Create_MainPRG. xInitDone is the latch that SetInitValue's code tests and sets, so the
        /// declaration and the body only compile together.
        /// </summary>
        public string Create_Declaration()
        {
            string returnString = "";

            returnString += "PROGRAM IEC61850_ServerPRG" + C_CR;
            returnString += "VAR" + C_CR;
            returnString += C_TAB + "n" + C_TAB + C_TAB + C_TAB + C_TAB + ": INT;" + C_CR;
            returnString += C_TAB + "xInitDone" + C_TAB + C_TAB + C_TAB + ": BOOL;" + C_CR;
            returnString += "END_VAR" + C_CR;

            return returnString;
        }

        /// <summary>
        /// The flags can be combined freely; with all four false the result is just a single
        /// newline. cDevice is read only when callAllInstances is set.
        /// </summary>
        public string Create_MainPRG(ClogicalDevice cDevice, Boolean copyLogicalDevice, Boolean initLogicalDevice, Boolean setMappingVar, Boolean callAllInstances)
        {
            bool buffReport = false;
            int dataSetCounter = 1;
            string returnStr = "";

            // The generated RETURN leaves the program while either SPDU pointer is still 0.
            // Everything emitted after this block (init, mapping, instance calls) therefore does
            // not run until both pointers are set.
            if (copyLogicalDevice)
            {
                returnStr += "(* called in own task to check each value of the common data classes *)" + C_CR;
                returnStr += "giLogicalDevice := gfbIEC61850_LogicalDevice;" + C_CR;
                returnStr += "IF ((gfbIEC61850_MMSInterpreter.fbDataInterpreter.tyMMS_DataExchange.pRxSPDU = 0) OR (gfbIEC61850_MMSInterpreter.fbDataInterpreter.tyMMS_DataExchange.pTxSPDU = 0)) THEN" + C_CR;
                returnStr += "	RETURN;" + C_CR;
                returnStr += "END_IF" + C_CR;
                returnStr += C_CR;
            }

            if (initLogicalDevice)
            {
                // The init block comes before the mapping code, so on the first cycle the mapped
                // variables already hold their initial values when the mapping runs.
                returnStr += SetInitValue() + C_CR;
            }

            if (setMappingVar)
            {
                returnStr += C_CR;
                returnStr += SetProcessValue() + C_CR;
            }

            if (callAllInstances)
            {
                // The scan stops at the first buffered report. buffReport only decides whether the
                // FOR loop is emitted for LLN0.
                foreach (CreportBlock report in CGlobal.glReportBlock)
                {
                    if (report.xBuffered)
                    {
                        buffReport = true;
                        break;
                    }
                }

                returnStr += C_CR;
                returnStr += "(*###################################################################################################*)" + C_CR;
                returnStr += "(* call all common data classes *)" + C_CR;
                // Each data object gets one call per node, with the path built from lnode.Text,
                // while the report and GOOSE calls below build it from lnode.sName.
                foreach (ClogicalNode lnode in cDevice.Nodes)
                {
                    foreach (CdataObject cdataObj in lnode.Nodes)
                    {
                        returnStr += "gfbIEC61850_LogicalDevice." + lnode.Text + ".fb" + cdataObj.sFullName + "(tyMMS_DataExchange := gfbIEC61850_MMSInterpreter.fbDataInterpreter.tyMMS_DataExchange);" + C_CR;
                    }

                    // Only a node whose sName is exactly "LLN0" gets the report and GOOSE calls,
                    // placed after its own data object calls.
                    if (lnode.sName == "LLN0")
                    {
                        if (buffReport)
                        {
                            // Each buffered report block is called as an array element indexed by
                            // client, from 1 up to C_IEC61850_MAX_CLIENTS.
                            returnStr += "FOR n := 1 TO C_IEC61850_MAX_CLIENTS DO" + C_CR;
                            foreach (CreportBlock report in CGlobal.glReportBlock)
                            {
                                if (report.xBuffered)
                                {
                                    returnStr += "	gfbIEC61850_LogicalDevice." + lnode.sName + ".fb" + report.sName + "[n](nClientIx := n, tyMMS_DataExchange := gfbIEC61850_MMSInterpreter.fbDataInterpreter.tyMMS_DataExchange);" + C_CR;

                                    // When the option is checked, RptEna is written inside the
                                    // loop, so it is forced TRUE again on every cycle for every
                                    // client.
                                    if (CGlobal.gframeOptions.chbxfrmOptions_PermanentEnableReports.Checked)
                                        returnStr += "	gfbIEC61850_LogicalDevice." + lnode.sName + ".fb" + report.sName + "[n].RptEna := TRUE;" + C_CR;
                                }
                            }
                            returnStr += "END_FOR" + C_CR;
                        }

                        //call gooseBlocks
                        if (CGlobal.gxSupportGOOSE)
                        {
                            // A GOOSE block is called only if it is enabled and GOOSE support is
                            // switched on globally.
                            foreach (CgooseBlock goosePu in CGlobal.glGooseBlock)
                            {
                                if (goosePu.xEnabled)
                                {
                                    returnStr += "gfbIEC61850_LogicalDevice." + lnode.sName + ".fb" + goosePu.sName + "(tyMMS_DataExchange := gfbIEC61850_MMSInterpreter.fbDataInterpreter.tyMMS_DataExchange);" + C_CR;
                                }
                            }
                        }
                    }
                    returnStr += C_CR;
                }

                returnStr += C_CR;
                returnStr += "(* call each dataset *)" + C_CR;
                // dataSetCounter starts at 1 and follows the order of glDataSet: the first data
                // set points at fbDataSet[1], the second at fbDataSet[2], and so on. Reordering
                // the list changes which array slot each data set uses.
                foreach (CdataSet dataSet in CGlobal.glDataSet)
                {
                    returnStr += "gfbIEC61850_LogicalDevice.fb" + dataSet.sName + "(pDataSet := ADR(gfbIEC61850_LogicalDevice.fbDataSet[" + dataSetCounter.ToString() + "]));" + C_CR;
                    dataSetCounter++;
                }

                // The subscriber program is called whenever any GOOSE block is a subscriber,
                // whether or not gxSupportGOOSE is set.
                if (CGlobal.glGooseBlock.Where(x => x.xSubscriber).Count() > 0)
                {
                    returnStr += "prgIEC61850Subscriber();" + C_CR;
                }

                returnStr += C_CR;

                // The manager call needs the support flag and at least one GOOSE block, enabled or
                // not.
                if (CGlobal.gxSupportGOOSE & CGlobal.glGooseBlock.Count > 0)
                {
                    returnStr += "(* call GOOSE manager *)" + C_CR;
                    returnStr += "IEC61850_GooseManager();" + C_CR;
                }
            }
            returnStr += C_CR;

            return returnStr;
        }

        /// <summary>
        /// This function create the init code of the mapped variables.
        /// </summary>
        /// <returns></returns>
        string SetInitValue()
        {
            // The emitted block runs only while xInitDone is FALSE. Each entry writes its initial
            // value into the attribute and any mapped variables in one chained assignment.
            string returnStr = "";

            returnStr += "IF NOT (xInitDone) THEN" + C_CR;
            returnStr += C_TAB + "(* Initialize variables *)" + C_CR;

            foreach (CGlobal.stcAttributeValue attrValue in CCodeGenerator_LNode._lAttrValueList)
            {
                // Entries with an empty init value produce no line at all.
                if (attrValue.sMonInitValue.Length != 0)
                {
                    // String types always, and octet types only when the Veltebex customization is
                    // loaded, are accessed through the array prefix from GetInitStrings. The "]"
                    // written after the attribute path closes that prefix. For example, type
                    // "VisString64", attribute A, monitor variable M and init value V give
                    // "gaVisSTRING64[gfbIEC61850_LogicalDevice.A] := M := V;".
                    if (attrValue.sVarType.IndexOf("String") != -1 || (attrValue.sVarType.IndexOf("Octet") != -1 && CustomizationHelper.IsVeltebexCustomizationLoaded())) //StringX
                    {
                        // Four cases: only a monitor variable, only a control variable, both, or
                        // neither. The chain contains exactly the names that are set.
                        if (attrValue.sMonVarName.Length != 0 & attrValue.sCtlVarName.Length == 0)
                            returnStr += C_TAB + GetInitStrings(attrValue.sVarType) + "gfbIEC61850_LogicalDevice." + attrValue.sAttributName + "] := " + attrValue.sMonVarName + " := " + attrValue.sMonInitValue + ";" + C_CR;
                        else if (attrValue.sMonVarName.Length == 0 & attrValue.sCtlVarName.Length != 0)
                            returnStr += C_TAB + GetInitStrings(attrValue.sVarType) + "gfbIEC61850_LogicalDevice." + attrValue.sAttributName + "] := " + attrValue.sCtlVarName + " := " + attrValue.sMonInitValue + ";" + C_CR;
                        else if (attrValue.sMonVarName.Length != 0 & attrValue.sCtlVarName.Length != 0)
                            returnStr += C_TAB + GetInitStrings(attrValue.sVarType) + "gfbIEC61850_LogicalDevice." + attrValue.sAttributName + "] := " + attrValue.sMonVarName + " := " + attrValue.sCtlVarName + " := " + attrValue.sMonInitValue + ";" + C_CR;
                        else
                            returnStr += C_TAB + GetInitStrings(attrValue.sVarType) + "gfbIEC61850_LogicalDevice." + attrValue.sAttributName + "] := " + attrValue.sMonInitValue + ";" + C_CR;
                    }
                    else if (attrValue.sVarType == "INT128")
                    {
                        // For INT128 only element [0] receives the init value. With only a monitor
                        // variable set, its [0] is initialised too and the whole monitor array is
                        // then copied into the attribute. In every other case only the attribute's
                        // [0] is set.
                        if (attrValue.sMonVarName.Length != 0 & attrValue.sCtlVarName.Length == 0)
                        {
                            returnStr += C_TAB + "gfbIEC61850_LogicalDevice." + attrValue.sAttributName + "[0] := " + attrValue.sMonInitValue + ";" + C_CR;
                            returnStr += C_TAB + attrValue.sMonVarName + "[0] := " + attrValue.sMonInitValue + ";" + C_CR;
                            returnStr += C_TAB + "gfbIEC61850_LogicalDevice." + attrValue.sAttributName + " := " + attrValue.sMonVarName + ";" + C_CR;
                        }
                        else
                            returnStr += C_TAB + "gfbIEC61850_LogicalDevice." + attrValue.sAttributName + "[0] := " + attrValue.sMonInitValue + ";" + C_CR;
                    }
                    else
                    {
                        // Other types use the same four-way chain, without an array prefix.
                        if (attrValue.sMonVarName.Length != 0 & attrValue.sCtlVarName.Length == 0)
                            returnStr += C_TAB + "gfbIEC61850_LogicalDevice." + attrValue.sAttributName + " := " + attrValue.sMonVarName + " := " + attrValue.sMonInitValue + ";" + C_CR;
                        else if (attrValue.sMonVarName.Length == 0 & attrValue.sCtlVarName.Length != 0)
                            returnStr += C_TAB + "gfbIEC61850_LogicalDevice." + attrValue.sAttributName + " := " + attrValue.sCtlVarName + " := " + attrValue.sMonInitValue + ";" + C_CR;
                        else if (attrValue.sMonVarName.Length != 0 & attrValue.sCtlVarName.Length != 0)
                            returnStr += C_TAB + "gfbIEC61850_LogicalDevice." + attrValue.sAttributName + " := " + attrValue.sMonVarName + " := " + attrValue.sCtlVarName + " := " + attrValue.sMonInitValue + ";" + C_CR;
                        else
                            returnStr += C_TAB + "gfbIEC61850_LogicalDevice." + attrValue.sAttributName + " := " + attrValue.sMonInitValue + ";" + C_CR;
                    }
                }
            }
            // The latch is set after all assignments, so the block runs on exactly one cycle.
            returnStr += C_TAB + "xInitDone := TRUE;" + C_CR;
            returnStr += "END_IF" + C_CR;

            return returnStr;
        }

        /// <summary>
        /// This function create the process of the mapped variables.
        /// </summary>
        /// <returns></returns>
        string SetProcessValue()
        {
            // Emits cyclic code that moves values between each attribute and its mapped variables.
            // The direction depends on which of the monitor and control variables are set.
            bool isReferenceType = false;
            string returnStr = "";

            foreach (CGlobal.stcAttributeValue attrValue in CCodeGenerator_LNode._lAttrValueList)
            {
                // Entries with neither variable mapped produce nothing.
                if (attrValue.sMonVarName.Length > 0 | attrValue.sCtlVarName.Length > 0)
                {
                    // An attribute counts as a reference when its name ends in "_REF"; for
                    // example, "X_REF" has the last four characters "_REF".
                    if (attrValue.sAttributName.Length >= 4)
                        isReferenceType = attrValue.sAttributName.Substring(attrValue.sAttributName.Length - 4, 4) == "_REF";

                    // Reference attributes are read and written through the global array element
                    // given by GetInitStrings, not directly.
                    if (isReferenceType)
                    {
                        // With only a control variable, the attribute is copied into that variable
                        // every cycle.
                        if (attrValue.sCtlVarName.Length > 0 & attrValue.sMonVarName.Length == 0)
                        {
                            returnStr += attrValue.sCtlVarName + " := " + GetInitStrings(attrValue.sVarType) + "gfbIEC61850_LogicalDevice." + attrValue.sAttributName + "];" + C_CR;
                        }
                        else if (attrValue.sCtlVarName.Length > 0 & attrValue.sMonVarName.Length > 0)
                        {
                            returnStr += "(*###########################################################################################*)" + C_CR;
                            // With both variables set, a difference between the attribute and the
                            // control variable is taken as a change from the network and copied
                            // into the monitor variable. All three are then set equal. For
                            // example, control 5, attribute 7 and monitor 5 make monitor 7, then
                            // the attribute and control become 7. Doing the writeback before the
                            // comparison would overwrite the 7 with the old 5.
                            returnStr += "IF (" + attrValue.sCtlVarName + " <> " + GetInitStrings(attrValue.sVarType) + "gfbIEC61850_LogicalDevice." + attrValue.sAttributName + "]) THEN" + C_CR;
                            returnStr += "	" + attrValue.sMonVarName + " := " + GetInitStrings(attrValue.sVarType) + "gfbIEC61850_LogicalDevice." + attrValue.sAttributName + "];" + C_CR;
                            returnStr += "END_IF" + C_CR;
                            returnStr += GetInitStrings(attrValue.sVarType) + "gfbIEC61850_LogicalDevice." + attrValue.sAttributName + "] := " + attrValue.sCtlVarName + " := " + attrValue.sMonVarName + ";" + C_CR;
                        }
                        else if (attrValue.sCtlVarName.Length == 0 & attrValue.sMonVarName.Length > 0)
                        {
                            // With only a monitor variable, the attribute follows it every cycle.
                            returnStr += GetInitStrings(attrValue.sVarType) + "gfbIEC61850_LogicalDevice." + attrValue.sAttributName + "] := " + attrValue.sMonVarName + ";" + C_CR;
                        }
                    }
                    else
                    {
                        if (attrValue.sCtlVarName.Length > 0 & attrValue.sMonVarName.Length == 0)
                        {
                            // When sVarAltType equals sVarType, the read is wrapped in
                            // DINT_TO_SINT; otherwise the attribute is assigned directly.
                            if (attrValue.sVarAltType == attrValue.sVarType)
                                returnStr += attrValue.sCtlVarName + " := DINT_TO_SINT(gfbIEC61850_LogicalDevice." + attrValue.sAttributName + ");" + C_CR;
                            else
                                returnStr += attrValue.sCtlVarName + " := gfbIEC61850_LogicalDevice." + attrValue.sAttributName + ";" + C_CR;
                        }
                        else if (attrValue.sCtlVarName.Length > 0 & attrValue.sMonVarName.Length > 0)
                        {
                            returnStr += "(*###########################################################################################*)" + C_CR;
                            // Timestamp and EntryTime values are compared byte by byte with
                            // SysMemCmp over SIZEOF of the attribute, not with <>.
                            if (attrValue.sVarType == "Timestamp" | attrValue.sVarType == "EntryTime")
                                returnStr += "IF (SysMemCmp(ADR(" + attrValue.sCtlVarName + "), ADR(gfbIEC61850_LogicalDevice." + attrValue.sAttributName + "), SIZEOF(gfbIEC61850_LogicalDevice." + attrValue.sAttributName + ")) <> 0) THEN" + C_CR;
                            else
                                returnStr += "IF (" + attrValue.sCtlVarName + " <> gfbIEC61850_LogicalDevice." + attrValue.sAttributName + ") THEN" + C_CR;
                            if (attrValue.sVarAltType == attrValue.sVarType)
                                returnStr += C_TAB + attrValue.sMonVarName + " := DINT_TO_SINT(gfbIEC61850_LogicalDevice." + attrValue.sAttributName + ");" + C_CR;
                            else
                                returnStr += C_TAB + attrValue.sMonVarName + " := gfbIEC61850_LogicalDevice." + attrValue.sAttributName + ";" + C_CR;
                            returnStr += "END_IF" + C_CR;
                            // Same writeback as the reference branch: attribute, control and
                            // monitor end up equal after each cycle.
                            returnStr += "gfbIEC61850_LogicalDevice." + attrValue.sAttributName + " := " + attrValue.sCtlVarName + " := " + attrValue.sMonVarName + ";" + C_CR;
                        }
                        else if (attrValue.sCtlVarName.Length == 0 & attrValue.sMonVarName.Length > 0)
                        {
                            returnStr += "gfbIEC61850_LogicalDevice." + attrValue.sAttributName + " := " + attrValue.sMonVarName + ";" + C_CR;
                        }
                    }
                }
            }

            return returnStr;
        }

        /// <summary>
        /// Gets the init strings.
        /// </summary>
        /// <param name="sType">Type of the s.</param>
        /// <returns></returns>
        private string GetInitStrings(string sType)
        {
            // Returns a global array name followed by "[", and the caller appends the attribute
            // path and "]". For example, "Octet64" gives "gaOCTED64[". Any other type gives an
            // empty string, so the attribute is used as it stands.
            switch (sType)
            {
                case "VisString32":
                    return "gaVisSTRING32[";

                case "VisString64":
                    return "gaVisSTRING64[";

                case "VisString65":
                    return "gaVisSTRING65[";

                case "VisString129":
                    return "gaVisSTRING129[";

                case "VisString255":
                    return "gaVisSTRING255[";

                case "Octet64":
                    return "gaOCTED64[";

                case "Octet255":
                    return "gaOCTED255[";

                case "Unicode255":
                    return "gaUCSTRING255[";

                default:
                    return "";
            }
        }
    }
}
