/*
 * Generates IEC 61131-3 Structured Text for one logical node: a function block declaration, its
 * cyclic body, and action bodies that route MMS requests to per-data-object function block
 * instances by name. Every emitted name is built the same way, "fb" plus the data object's
 * sFullName, so the declaration, init calls and dispatch chains must stay in step. All state is
 * static: the constructor clears it, Create_Declaration fills _lSubDataObjects and advances the
 * string index counters, and Create_NodePRG feeds _lAttrValueList. For the node named LLN0, every
 * part also covers the global report blocks and the enabled GOOSE blocks.
 */
namespace PELTELOR.ElreVia.IEC61850Editor.CodeGenerator
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class;
    using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class.Reporting;
    using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class.GOOSE;
    using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc;
    using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.SpeichernLaden;
    using PELTELOR.ElreVia.IEC61850Editor.Customization;

    /// <summary>
    /// The methods are instance methods, but every field is static, so all instances share one set
    /// of lists and counters; constructing any new instance resets that shared state for every
    /// other user.
    /// </summary>
    class CCodeGenerator_LNode
    {
        /// <summary>
        /// Generated text uses a bare line feed as line end and real tab characters for
        /// indentation.
        /// </summary>
        private const string C_TAB = "\t";
        private const string C_CR = "\n";

        /// <summary>
        /// Filled only through SetCode_PozessVar calls in Create_NodePRG; this class passes the
        /// list on but never reads it.
        /// </summary>
        public static List<CGlobal.stcAttributeValue> _lAttrValueList = new List<CGlobal.stcAttributeValue>();

        /// <summary>
        /// Keyed by "DO_&lt;node&gt;_&lt;object&gt;"; SortedList.Add throws on a duplicate key, so
        /// declaring the same node twice without a new instance throws.
        /// </summary>
        public static SortedList<string, CdataObject> _lSubDataObjects = new SortedList<string, CdataObject>();

        /// <summary>
        /// Next free slot in each global string table; SetStringIndex hands out the current value
        /// and then increments it, and only the constructor resets it, so numbering continues
        /// across all logical nodes generated in one pass.
        /// </summary>
        public static int _nSTRING32_Ix = 0;
        public static int _nSTRING64_Ix = 0;
        public static int _nSTRING65_Ix = 0;
        public static int _nSTRING129_Ix = 0;
        public static int _nSTRING255_Ix = 0;
        public static int _nOCTED64_Ix = 0;
        public static int _nOCTED255_Ix = 0;
        public static int _nUCSTRING255_Ix = 0;

        /// <summary>
        /// Clears every static list and counter so that a new generation pass starts numbering
        /// string slots from 0 again.
        /// </summary>
        public CCodeGenerator_LNode()
        {
            _lAttrValueList = new List<CGlobal.stcAttributeValue>();
            _lSubDataObjects = new SortedList<string, CdataObject>();
            _nSTRING32_Ix = 0;
            _nSTRING64_Ix = 0;
            _nSTRING65_Ix = 0;
            _nSTRING129_Ix = 0;
            _nSTRING255_Ix = 0;
            _nOCTED64_Ix = 0;
            _nOCTED255_Ix = 0;
            _nUCSTRING255_Ix = 0;
        }

        /// <summary>
        /// Builds the FUNCTION_BLOCK header and VAR sections for the node. A data object whose
        /// first child is itself a data object gets a node-specific block type named
        /// DO_&lt;node&gt;_&lt;object&gt; and is recorded in _lSubDataObjects. Any other data
        /// object uses the generic IEC61850_CDC_&lt;cdc&gt; type with an initializer, which also
        /// advances the shared string counters.
        /// </summary>
        public string Create_Declaration(ClogicalNode cLogicalNode)
        {
            string s = "";
            s = "FUNCTION_BLOCK IEC61850_" + cLogicalNode.Text + C_CR;
            s += "VAR_IN_OUT" + C_CR;
            s += C_TAB + "tyMMS_DataExchange\t\t\t\t: tyIEC61850_MMS_DataExchange;" + C_CR;
            s += "END_VAR" + C_CR;
            s += "VAR_INPUT" + C_CR;

            string sFBName;
            foreach (CdataObject item in cLogicalNode.Nodes)
            {
                // A data object with no child nodes gets no declaration line at all.
                if (item.Nodes.Count > 0)
                {
                    // Only the runtime class name of the first child decides between the nested
                    // and the CDC form; the other children are not inspected.
                    if (item.Nodes[0].GetType().Name == "CdataObject")
                    {
                        // Example: node Text "XCBR1" and object "Pos" give "DO_XCBR1_Pos",
                        // declared as "fbPos" followed by padding and ": IEC61850_DO_XCBR1_Pos;".
                        sFBName = "DO_" + cLogicalNode.Text + "_" + item.sFullName;
                        _lSubDataObjects.Add(sFBName, item);

                        s += C_TAB + "fb" + item.sFullName + GetTab(item.sFullName) + ": IEC61850_" + sFBName + ";" + C_CR;
                    }
                    else
                    {
                        // GetDataObjectInitString supplies the terminator, either " := (...);" or
                        // ";".
                        s += C_TAB + "fb" + item.sFullName + GetTab(item.sFullName) + ": IEC61850_CDC_" + item.sCDC + GetDataObjectInitString(item) + C_CR;
                    }
                }

            }
            // The LLN0 test uses sName, while the block name above uses Text; these are two
            // separate properties.
            if (cLogicalNode.sName == "LLN0")
            {
                foreach (CreportBlock clsItem in CGlobal.glReportBlock)
                {
                    // Each report block and enabled GOOSE block writes its own declaration text;
                    // it is appended verbatim inside VAR_INPUT.
                    s = s + clsItem.Create_CodeForElreViaV3() + C_CR;
                }
                if (CGlobal.gxSupportGOOSE)
                {
                    foreach (CgooseBlock item in CGlobal.glGooseBlock)
                    {
                        if (item.xEnabled)
                        {
                            s = s + item.Create_CodeForElreViaV3() + C_CR;
                        }
                    }
                }
            }

            // The node name becomes an input default, which the generated Init code and
            // GetDefinition read back through sNodeName.
            s = s + C_TAB + "sNodeName\t\t\t\t\t\t: STRING := '" + cLogicalNode.Text + "';" + C_CR;
            s += "END_VAR" + C_CR;
            s += "VAR" + C_CR;
            s += C_TAB + "n,i\t\t\t\t\t\t\t\t: INT;" + C_CR;
            s += C_TAB + "xInitDone\t\t\t\t\t\t: BOOL;" + C_CR;
            s += C_TAB + "sFCName\t\t\t\t\t\t\t: STRING;" + C_CR;
            s += C_TAB + "eLastFC\t\t\t\t\t\t\t: IEC61850_ENUM_FC;" + C_CR;
            // byReadError is the payload that GetValues encodes for an unknown object and that
            // SetValues writes into the write string table.
            s += C_TAB + "byReadError\t\t\t\t\t\t: BYTE := 16#0A;" + C_CR;
            s += "END_VAR" + C_CR;
            s += C_CR;

            return (s);
        }

        /// <summary>
        /// Before generating any code, registers a process-variable path for each attribute, for
        /// example "XCBR1.fbPos.". This registration runs even when bReturnEmpty is true, so a
        /// caller can fill _lAttrValueList and get an empty string back. The rest of the output is
        /// a one-time init block followed by the cyclic calls for unbuffered reports.
        /// </summary>
        public string Create_NodePRG(ClogicalNode cLogicalNode, bool bReturnEmpty = false)
        {
            string s = "";
            string s2;

            foreach (CdataObject item in cLogicalNode.Nodes)
            {
                foreach (CdataAttribute item_DA in item.Nodes)
                {
                    item_DA.SetCode_PozessVar(cLogicalNode.Text + ".fb" + item.sFullName + ".", _lAttrValueList);
                }
            }

            if (bReturnEmpty)
            {
                return string.Empty;
            }

            // The generated block runs only once, because xInitDone is set to TRUE at its end.
            s += "IF NOT (xInitDone) THEN" + C_CR;
            s += C_TAB + "(* Initialize variables *)" + C_CR;
            s += C_CR;

            // sCallDataObjectName is overwritten before each Init call, so each called block sees
            // its own name together with the node name.
            s += C_TAB + "tyMMS_DataExchange.sCallLogicalNodeName := sNodeName;" + C_CR;
            s += C_TAB + "tyMMS_DataExchange.sCallMainDataObjectName := '';" + C_CR;

            foreach (CdataObject item in cLogicalNode.Nodes)
            {
                s = s + C_TAB + "tyMMS_DataExchange.sCallDataObjectName := '" + item.sFullName + "';" + C_CR;
                s = s + C_TAB + "fb" + item.sFullName + ".Init(tyMMS_DataExchange := tyMMS_DataExchange);" + C_CR;
                s += C_CR;
            }
            if (cLogicalNode.sName == "LLN0")
            {
                if (CGlobal.glReportBlock.Count != 0)
                {
                    // The report instances form arrays indexed 1..C_IEC61850_MAX_CLIENTS. SEL
                    // takes its second value when the condition is TRUE, so with more than one
                    // client each instance is named after the report block plus the index text
                    // from IEC61850_INT_TO_STRING; with a single client it gets the plain block
                    // name.
                    s += C_TAB + "FOR n := 1 TO C_IEC61850_MAX_CLIENTS DO" + C_CR;
                    foreach (CreportBlock clsItem in CGlobal.glReportBlock)
                    {
                        s = s + C_TAB + C_TAB + "tyMMS_DataExchange.sCallDataObjectName := SEL((C_IEC61850_MAX_CLIENTS > 1), '" + clsItem.sName + "', CONCAT('" + clsItem.sName + "', IEC61850_INT_TO_STRING(n)));" + C_CR;
                        s = s + C_TAB + C_TAB + "fb" + clsItem.sName + "[n].Init(tyMMS_DataExchange := tyMMS_DataExchange);" + C_CR;
                    }
                    s += C_TAB + "END_FOR" + C_CR;
                    s += C_CR;
                }
                if (CGlobal.gxSupportGOOSE)
                {
                    foreach (CgooseBlock item in CGlobal.glGooseBlock)
                    {
                        if (item.xEnabled)
                        {
                            s = s + C_TAB + "tyMMS_DataExchange.sCallDataObjectName := '" + item.sName + "';" + C_CR;
                            s = s + C_TAB + "fb" + item.sName + ".Init(tyMMS_DataExchange := tyMMS_DataExchange);" + C_CR;
                            s += C_CR;
                        }
                    }
                }
            }
            // The generated loop counts down from the last FC and stops at the first one that any
            // object still marks in aFCPara, storing it in eLastFC.
            s += C_TAB + "(* Search for last FC *)" + C_CR;
            s += C_TAB + "FOR n := IEC61850_MMS_FC_END TO IEC61850_MMS_FC_START BY - 1 DO" + C_CR;
            s2 = "";
            foreach (CdataObject item in cLogicalNode.Nodes)
            {
                s2 = s2 + "(fb" + item.sFullName + ".aFCPara[n] <> 0) OR ";
                foreach (CdataAttribute clsDataAttribute in item.Nodes)
                {
                    // Attributes without an FC are treated as structures that carry their own
                    // aFCPara array, so they take part in the search as well.
                    if (clsDataAttribute.sFC == "")
                    {
                        s2 = s2 + "(fb" + item.sFullName + "." + clsDataAttribute.sName + ".aFCPara[n] <> 0) OR ";
                    }
                }
            }
            // Drops the trailing " OR ". The node must contain at least one data object; otherwise
            // s2 is empty and Remove throws ArgumentOutOfRangeException.
            s2 = s2.Remove(s2.Length - 4, 4);
            s = s + C_TAB + C_TAB + "IF (" + s2 + ") THEN" + C_CR;
            s += C_TAB + C_TAB + C_TAB + "eLastFC := n;" + C_CR;
            s += C_TAB + C_TAB + C_TAB + "EXIT;" + C_CR;
            s += C_TAB + C_TAB + "END_IF" + C_CR;
            s += C_TAB + "END_FOR" + C_CR;
            s += C_CR;
            s += C_TAB + "xInitDone := TRUE;" + C_CR;
            s += "END_IF" + C_CR;
            s += C_CR;

            // The cyclic part runs on every call, outside the init block. Only unbuffered report
            // blocks are called here, once per client index.
            if (cLogicalNode.sName == "LLN0")
            {
                foreach (CreportBlock clsItem in CGlobal.glReportBlock)
                {
                    if (clsItem.xBuffered == false)
                    {
                        s += "FOR n := 1 TO C_IEC61850_MAX_CLIENTS DO" + C_CR;
                        s = s + "\tfb" + clsItem.sName + "[n](nClientIx := n, tyMMS_DataExchange := tyMMS_DataExchange);" + C_CR;
                        // With the permanent-enable option set, RptEna is forced to TRUE after
                        // every call, so any client change to it is overridden on the next cycle.
                        if (CGlobal.gframeOptions.chbxfrmOptions_PermanentEnableReports.Checked)
                        {
                            s = s + "fb" + clsItem.sName + "[n].RptEna := TRUE;" + C_CR;
                        }
                        s += "END_FOR" + C_CR;
                    }
                }
            }

            return (s);
        }

        /// <summary>
        /// Emits an IF/ELSIF chain that sends _RegisterDataSet to whichever instance matches
        /// sCallDataObjectName. Data objects are matched against literal names. Report instances
        /// are matched against their runtime sObjectName, so the names set during Init decide the
        /// match.
        /// </summary>
        public string Create_Action_RegisterDataSet(ClogicalNode cLogicalNode)
        {
            string s = "";
            bool bFirst = true;

            foreach (CdataObject item in cLogicalNode.Nodes)
            {
                if (bFirst)
                {
                    bFirst = false;
                    s = s + "IF (tyMMS_DataExchange.sCallDataObjectName = '" + item.sFullName + "') THEN" + C_CR;
                }
                else
                {
                    s = s + "ELSIF (tyMMS_DataExchange.sCallDataObjectName = '" + item.sFullName + "') THEN" + C_CR;
                }
                s = s + "\tfb" + item.sFullName + "._RegisterDataSet(tyMMS_DataExchange := tyMMS_DataExchange);" + C_CR;
            }

            if (cLogicalNode.sName == "LLN0")
            {
                foreach (CreportBlock clsItem in CGlobal.glReportBlock)
                {
                    // Report branches are unrolled in C# for indices 1..gnMaxClients; for example,
                    // gnMaxClients = 2 and block "rpt" give branches for fbrpt[1] and fbrpt[2].
                    // Elsewhere the generated FOR loops use the PLC constant
                    // C_IEC61850_MAX_CLIENTS.
                    for (int n = 1; n < CGlobal.gnMaxClients + 1; n++)
                    {
                        s = s + "ELSIF (tyMMS_DataExchange.sCallDataObjectName = fb" + clsItem.sName + "[" + n.ToString() + "].sObjectName) THEN" + C_CR;
                        s = s + "\tfb" + clsItem.sName + "[" + n.ToString() + "]._RegisterDataSet(tyMMS_DataExchange := tyMMS_DataExchange);" + C_CR;
                    }
                }
                if (CGlobal.gxSupportGOOSE)
                {
                    foreach (CgooseBlock item in CGlobal.glGooseBlock)
                    {
                        if (item.xEnabled)
                        {
                            s = s + "ELSIF (tyMMS_DataExchange.sCallDataObjectName = '" + item.sName + "') THEN" + C_CR;
                            s = s + "\tfb" + item.sName + "._RegisterDataSet(tyMMS_DataExchange := tyMMS_DataExchange);" + C_CR;
                        }
                    }
                }
            }

            // An unmatched name, including an empty one, reaches an empty statement.
            s += "ELSE" + C_CR;
            s += "\t; (* Fehler *)" + C_CR;
            s += "END_IF" + C_CR;
            return (s);
        }

        /// <summary>
        /// Asks every data object for its definition in reverse node order, then every report
        /// instance from the highest client index down, then every enabled GOOSE block. After that,
        /// if anything was written to the block, it appends the node's own name for the current FC.
        /// </summary>
        public string Create_Action_GetDefinition(ClogicalNode cLogicalNode)
        {
            string s = "";
            s += C_CR;

            // The index runs from Count-1 down to 0; each child is cast to CdataObject, so every
            // child of a logical node must be a data object.
            for (int i = cLogicalNode.Nodes.Count - 1; i != -1; i--)
            {
                CdataObject clsItem = (CdataObject)cLogicalNode.Nodes[i];
                s += "fb" + clsItem.sFullName + ".GetDefinition(tyMMS_DataExchange := tyMMS_DataExchange);" + C_CR;
            }

            if (cLogicalNode.sName == "LLN0")
            {
                if (CGlobal.glReportBlock.Count != 0)
                {
                    s += "FOR n := C_IEC61850_MAX_CLIENTS TO 1 BY -1  DO" + C_CR;
                    foreach (CreportBlock clsItem in CGlobal.glReportBlock)
                    {
                        s = s + "\tfb" + clsItem.sName + "[n].GetDefinition(tyMMS_DataExchange := tyMMS_DataExchange);" + C_CR;
                    }
                    s += "END_FOR" + C_CR;
                }
                if (CGlobal.gxSupportGOOSE)
                {
                    foreach (CgooseBlock item in CGlobal.glGooseBlock)
                    {
                        if (item.xEnabled)
                        {
                            s = s + "fb" + item.sName + ".GetDefinition(tyMMS_DataExchange := tyMMS_DataExchange);" + C_CR;
                        }
                    }
                }
            }

            s += C_CR;
            s += "(* Add LogicalNode name*)" + C_CR;
            s += "IF (tyMMS_DataExchange.pTxSPDU^.diBlockLen <> 0) THEN" + C_CR;
            // In ST string literals '$$' stands for one '$', so the encoded name is sNodeName, a
            // single '$', and the current FC's entry in C_IEC61850_FC_NAME.
            s += "\tsFCName := IEC61850_CONCAT3(sNodeName, '$$', C_IEC61850_FC_NAME[tyMMS_DataExchange.eCurrentFC]);" + C_CR;
            s += "\tIEC61850_ASN1_EncodingSpecific(ADR(sFCName), INT_TO_BYTE(LEN(sFCName)), 16#1A, tyMMS_DataExchange.pTxSPDU^);" + C_CR;
            s += "END_IF" + C_CR;
            return (s);
        }

        /// <summary>
        /// Dispatches a read. A known data object, report instance or GOOSE block answers through
        /// GetValue. An unknown non-empty name gets byReadError encoded under tag 16#80. An empty
        /// name starts a read by FC: either the single FC named in sCallFC, or each FC from
        /// IEC61850_MMS_FC_START to IEC61850_MMS_FC_END, with every object appending its values in
        /// reverse node order.
        /// </summary>
        public string Create_Action_GetValues(ClogicalNode cLogicalNode)
        {
            string s = "";
            bool bFirst = true;
            int i = 0;

            // The block length is cleared before dispatch, so encoding helpers start from an empty
            // block.
            s += "tyMMS_DataExchange.pTxSPDU^.diBlockLen := 0;" + C_CR;

            CdataObject clsItem;
            foreach (CdataObject item in cLogicalNode.Nodes)
            {
                if (bFirst)
                {
                    bFirst = false;
                    s = s + "IF (tyMMS_DataExchange.sCallDataObjectName = '" + item.sFullName + "') THEN" + C_CR;
                }
                else
                {
                    s = s + "ELSIF (tyMMS_DataExchange.sCallDataObjectName = '" + item.sFullName + "') THEN" + C_CR;
                }
                s = s + "\tfb" + item.sFullName + ".GetValue(tyMMS_DataExchange := tyMMS_DataExchange);" + C_CR;
            }

            if (cLogicalNode.sName == "LLN0")
            {
                foreach (CreportBlock clsItem_RB in CGlobal.glReportBlock)
                {
                    for (int n = 1; n < CGlobal.gnMaxClients + 1; n++)
                    {

                        s = s + "ELSIF (tyMMS_DataExchange.sCallDataObjectName = fb" + clsItem_RB.sName + "[" + n.ToString() + "].sObjectName) THEN" + C_CR;
                        s = s + "\tfb" + clsItem_RB.sName + "[" + n.ToString() + "].GetValue(tyMMS_DataExchange := tyMMS_DataExchange);" + C_CR;
                    }
                }
                if (CGlobal.gxSupportGOOSE)
                {
                    foreach (CgooseBlock item in CGlobal.glGooseBlock)
                    {
                        if (item.xEnabled)
                        {
                            s = s + "ELSIF (tyMMS_DataExchange.sCallDataObjectName = '" + item.sName + "') THEN" + C_CR;
                            s = s + "\tfb" + item.sName + ".GetValue(tyMMS_DataExchange := tyMMS_DataExchange);" + C_CR;
                        }
                    }
                }
            }
            s += "ELSIF (tyMMS_DataExchange.sCallDataObjectName <> '') THEN" + C_CR;
            s += "\t(* Error, called object not exists *)" + C_CR;
            s += "\tIEC61850_ASN1_EncodingSpecific(ADR(byReadError), 1, 16#80, tyMMS_DataExchange.pTxSPDU^);" + C_CR;
            s += "ELSE" + C_CR;
            s += "\t(* Check data by fc *)" + C_CR;

            s += "\tIF (tyMMS_DataExchange.sCallFC <> '') THEN" + C_CR;
            s += "\t\t(* Get by fc *)" + C_CR;
            s += "\t\ttyMMS_DataExchange.pTxSPDU^.diBlockLen := 0;" + C_CR;
            // sCallFC is converted to eCurrentFC and then cleared, so the next request without an
            // FC takes the complete-read branch.
            s += "\t\ttyMMS_DataExchange.eCurrentFC := IEC61850_GetFC(tyMMS_DataExchange.sCallFC);" + C_CR;
            s += "\t\ttyMMS_DataExchange.sCallFC := '';" + C_CR;
            s += "\t\t" + C_CR;
            // Reverse order, matching GetDefinition and GetDirectory.
            i = cLogicalNode.Nodes.Count - 1;
            for (; i != -1; i--)
            {
                clsItem = (CdataObject)cLogicalNode.Nodes[i];
                s += "\t\tfb" + clsItem.sFullName + ".GetValues_All(tyMMS_DataExchange := tyMMS_DataExchange);" + C_CR;
            }
            if (cLogicalNode.sName == "LLN0")
            {
                foreach (CreportBlock item in CGlobal.glReportBlock)
                {
                    // The generated FOR uses the i declared in the block's VAR section and counts
                    // instances down from the PLC constant.
                    s += "\t\tFOR i := C_IEC61850_MAX_CLIENTS TO 1 BY -1  DO" + C_CR;
                    s += "\t\t\tfb" + item.sName + "[i].GetValues_All(tyMMS_DataExchange := tyMMS_DataExchange);" + C_CR;
                    s += "\t\tEND_FOR" + C_CR;
                }
                if (CGlobal.gxSupportGOOSE)
                {
                    foreach (CgooseBlock item in CGlobal.glGooseBlock)
                    {
                        if (item.xEnabled)
                        {
                            s = s + "\t\tfb" + item.sName + ".GetValues_All(tyMMS_DataExchange := tyMMS_DataExchange);" + C_CR;
                        }
                    }
                }
            }
            s += "\t\tIF (tyMMS_DataExchange.pTxSPDU^.diBlockLen <> 0) THEN" + C_CR;
            s += "\t\t\tIEC61850_Encoding_ListOfData_Struct(tyMMS_DataExchange.pTxSPDU^.diBlockLen, tyMMS_DataExchange.pTxSPDU^);" + C_CR;
            s += "\t\tEND_IF" + C_CR;
            s += "\tELSE" + C_CR;
            s += "\t\t(* Get complete *)" + C_CR;
            // In the complete read, each FC's values are wrapped separately when present, and the
            // last call wraps the whole response using diLen.
            s += "\t\tFOR n := IEC61850_MMS_FC_START TO IEC61850_MMS_FC_END DO" + C_CR;
            s += "\t\t\ttyMMS_DataExchange.eCurrentFC := n;" + C_CR;
            s += "\t\t\ttyMMS_DataExchange.pTxSPDU^.diBlockLen := 0;" + C_CR;

            s += "\n";
            i = cLogicalNode.Nodes.Count - 1;
            for (; i != -1; i--)
            {
                clsItem = (CdataObject)cLogicalNode.Nodes[i];
                s = s + "\t\t\tfb" + clsItem.sFullName + ".GetValues_All(tyMMS_DataExchange := tyMMS_DataExchange);" + C_CR;
            }
            if (cLogicalNode.sName == "LLN0")
            {
                foreach (CreportBlock item in CGlobal.glReportBlock)
                {
                    s += "\t\t\tFOR i := C_IEC61850_MAX_CLIENTS TO 1 BY -1  DO" + C_CR;
                    s += "\t\t\t\tfb" + item.sName + "[i].GetValues_All(tyMMS_DataExchange := tyMMS_DataExchange);" + C_CR;
                    s += "\t\t\tEND_FOR" + C_CR;
                }
                if (CGlobal.gxSupportGOOSE)
                {
                    foreach (CgooseBlock item in CGlobal.glGooseBlock)
                    {
                        if (item.xEnabled)
                        {
                            s = s + "\t\t\tfb" + item.sName + ".GetValues_All(tyMMS_DataExchange := tyMMS_DataExchange);" + C_CR;
                        }
                    }
                }
            }

            s += "\t\t\tIF (tyMMS_DataExchange.pTxSPDU^.diBlockLen <> 0) THEN" + C_CR;
            s += "\t\t\t\tIEC61850_Encoding_ListOfData_Struct(tyMMS_DataExchange.pTxSPDU^.diBlockLen, tyMMS_DataExchange.pTxSPDU^);" + C_CR;
            s += "\t\t\tEND_IF" + C_CR;
            s += "\t\tEND_FOR" + C_CR;

            s += "\t\tIEC61850_Encoding_ListOfData_Struct(tyMMS_DataExchange.pTxSPDU^.diLen, tyMMS_DataExchange.pTxSPDU^);" + C_CR;
            s += "\tEND_IF" + C_CR;


            s += "END_IF" + C_CR;
            return (s);
        }

        /// <summary>
        /// Same dispatch shape as GetValues, but an unknown non-empty name produces only an empty
        /// statement and no error is encoded. An empty name lists the directory for the FC in
        /// sCallFC or, without one, for every FC in turn.
        /// </summary>
        public string Create_Action_GetDirectory(ClogicalNode cLogicalNode)
        {
            string s = "";
            bool bFirst = true;

            CdataObject clsItem;

            s += "tyMMS_DataExchange.pTxSPDU^.diBlockLen := 0;" + C_CR;

            foreach (CdataObject item in cLogicalNode.Nodes)
            {
                if (bFirst)
                {
                    bFirst = false;
                    s = s + "IF (tyMMS_DataExchange.sCallDataObjectName = '" + item.sFullName + "') THEN" + C_CR;
                }
                else
                {
                    s = s + "ELSIF (tyMMS_DataExchange.sCallDataObjectName = '" + item.sFullName + "') THEN" + C_CR;
                }
                s = s + "\tfb" + item.sFullName + ".GetDirectory(tyMMS_DataExchange := tyMMS_DataExchange);" + C_CR;
            }

            if (cLogicalNode.sName == "LLN0")
            {
                foreach (CreportBlock clsItem_RB in CGlobal.glReportBlock)
                {
                    for (int n = 1; n < CGlobal.gnMaxClients + 1; n++)
                    {
                        s = s + "ELSIF (tyMMS_DataExchange.sCallDataObjectName = fb" + clsItem_RB.sName + "[" + n.ToString() + "].sObjectName) THEN" + C_CR;
                        s = s + "\tfb" + clsItem_RB.sName + "[" + n.ToString() + "].GetDirectory(tyMMS_DataExchange := tyMMS_DataExchange);" + C_CR;
                    }
                }
                if (CGlobal.gxSupportGOOSE)
                {
                    foreach (CgooseBlock item in CGlobal.glGooseBlock)
                    {
                        if (item.xEnabled)
                        {
                            s = s + "ELSIF (tyMMS_DataExchange.sCallDataObjectName = '" + item.sName + "') THEN" + C_CR;
                            s = s + "\tfb" + item.sName + ".GetDirectory(tyMMS_DataExchange := tyMMS_DataExchange);" + C_CR;
                        }
                    }
                }
            }
            // The branch order matters: a named object is served first, and only an empty name
            // falls through to the FC-based listing.
            s += "ELSIF (tyMMS_DataExchange.sCallDataObjectName <> '') THEN" + C_CR;
            s += "\t;\t(* Error, called object not exists *)" + C_CR;
            s += "ELSE" + C_CR;
            s += "\t(* Check data by fc *)" + C_CR;
            s += "\tIF (tyMMS_DataExchange.sCallFC <> '') THEN" + C_CR;
            s += "\t\t(* Get the directory only by fc *)" + C_CR;
            s += "\t\ttyMMS_DataExchange.pTxSPDU^.diBlockLen := 0;" + C_CR;
            // The FC is taken from sCallFC and then cleared, as in GetValues.
            s += "\t\ttyMMS_DataExchange.eCurrentFC := IEC61850_GetFC(tyMMS_DataExchange.sCallFC);" + C_CR;
            s += "\t\ttyMMS_DataExchange.sCallFC := '';" + C_CR;
            s += "\n";
            int i = cLogicalNode.Nodes.Count - 1;
            for (; i != -1; i--)
            {
                clsItem = (CdataObject)cLogicalNode.Nodes[i];
                s += "\t\tfb" + clsItem.sFullName + ".GetDirectory(tyMMS_DataExchange := tyMMS_DataExchange);" + C_CR;
            }
            if (cLogicalNode.sName == "LLN0")
            {
                foreach (CreportBlock item in CGlobal.glReportBlock)
                {
                    s += "\t\tFOR i := C_IEC61850_MAX_CLIENTS TO 1 BY -1  DO" + C_CR;
                    s += "\t\t\tfb" + item.sName + "[i].GetDirectory(tyMMS_DataExchange := tyMMS_DataExchange);" + C_CR;
                    s += "\t\tEND_FOR" + C_CR;
                }
                if (CGlobal.gxSupportGOOSE)
                {
                    foreach (CgooseBlock item in CGlobal.glGooseBlock)
                    {
                        if (item.xEnabled)
                        {
                            s = s + "\t\tfb" + item.sName + ".GetDirectory(tyMMS_DataExchange := tyMMS_DataExchange);" + C_CR;
                        }
                    }
                }
            }
            s += "\tELSE" + C_CR;
            s += "\t\t(* Get the complete directory *)" + C_CR;
            // For each FC the block length is cleared before the objects write, so the emptiness
            // check further down refers to that FC alone.
            s += "\t\tFOR n :=IEC61850_MMS_FC_START TO IEC61850_MMS_FC_END DO" + C_CR;
            s += "\t\t\ttyMMS_DataExchange.pTxSPDU^.diBlockLen := 0;" + C_CR;
            s += "\t\t\ttyMMS_DataExchange.eCurrentFC := n;" + C_CR;
            s += "\n";
            i = cLogicalNode.Nodes.Count - 1;
            for (; i != -1; i--)
            {
                clsItem = (CdataObject)cLogicalNode.Nodes[i];
                s += "\t\t\tfb" + clsItem.sFullName + ".GetDirectory(tyMMS_DataExchange := tyMMS_DataExchange);" + C_CR;
            }
            if (cLogicalNode.sName == "LLN0")
            {
                foreach (CreportBlock item in CGlobal.glReportBlock)
                {
                    s += "\t\t\tFOR i := C_IEC61850_MAX_CLIENTS TO 1 BY -1  DO" + C_CR;
                    s += "\t\t\t\tfb" + item.sName + "[i].GetDirectory(tyMMS_DataExchange := tyMMS_DataExchange);" + C_CR;
                    s += "\t\t\tEND_FOR" + C_CR;
                }
                if (CGlobal.gxSupportGOOSE)
                {
                    foreach (CgooseBlock item in CGlobal.glGooseBlock)
                    {
                        if (item.xEnabled)
                        {
                            s = s + "\t\t\tfb" + item.sName + ".GetDirectory(tyMMS_DataExchange := tyMMS_DataExchange);" + C_CR;
                        }
                    }
                }
            }
            s += "\n";
            s += "\t\t\t(* Wenn ein Objekt Daten eingetragen hat, werden diese versendet *)" + C_CR;
            s += "\t\t\tIF (tyMMS_DataExchange.pTxSPDU^.diBlockLen <> 0) THEN" + C_CR;
            // Each FC that produced entries is wrapped as a component named by its entry in
            // C_IEC61850_FC_NAME.
            s += "\t\t\t\tIEC61850_Encoding_Component_Struct(C_IEC61850_FC_NAME[n], tyMMS_DataExchange.pTxSPDU^.diBlockLen, tyMMS_DataExchange.pTxSPDU^);" + C_CR;
            s += "\t\t\tEND_IF" + C_CR;
            s += "\t\tEND_FOR" + C_CR;

            // This runs after the loop whether or not any FC produced entries, so the caller
            // always sees a non-zero block length after a complete directory request.
            s += "\t\ttyMMS_DataExchange.pTxSPDU^.diBlockLen := 1;\t(* Set the block len *)" + C_CR;

            s += "\tEND_IF" + C_CR;
            s += "END_IF" + C_CR;
            return (s);
        }

        /// <summary>
        /// Dispatches a write to the matching instance's SetValues. There is no separate branch for
        /// an empty name, so an empty name also lands in ELSE.
        /// </summary>
        public string Create_Action_SetValues(ClogicalNode cLogicalNode)
        {
            string s = "";
            bool bFirst = true;

            foreach (CdataObject item in cLogicalNode.Nodes)
            {
                if (bFirst)
                {
                    bFirst = false;
                    s = s + "IF (tyMMS_DataExchange.sCallDataObjectName = '" + item.sFullName + "') THEN" + C_CR;
                }
                else
                {
                    s = s + "ELSIF (tyMMS_DataExchange.sCallDataObjectName = '" + item.sFullName + "') THEN" + C_CR;
                }
                s = s + "\tfb" + item.sFullName + ".SetValues(tyMMS_DataExchange := tyMMS_DataExchange);" + C_CR;
            }

            if (cLogicalNode.sName == "LLN0")
            {
                foreach (CreportBlock clsItem_RB in CGlobal.glReportBlock)
                {
                    for (int n = 1; n < CGlobal.gnMaxClients + 1; n++)
                    {
                        s = s + "ELSIF (tyMMS_DataExchange.sCallDataObjectName = fb" + clsItem_RB.sName + "[" + n.ToString() + "].sObjectName) THEN" + C_CR;
                        s = s + "\tfb" + clsItem_RB.sName + "[" + n.ToString() + "].SetValues(tyMMS_DataExchange := tyMMS_DataExchange);" + C_CR;
                    }
                }
                if (CGlobal.gxSupportGOOSE)
                {
                    foreach (CgooseBlock item in CGlobal.glGooseBlock)
                    {
                        if (item.xEnabled)
                        {
                            s = s + "ELSIF (tyMMS_DataExchange.sCallDataObjectName = '" + item.sName + "') THEN" + C_CR;
                            s = s + "\tfb" + item.sName + ".SetValues(tyMMS_DataExchange := tyMMS_DataExchange);" + C_CR;
                        }
                    }
                }
            }

            s += "ELSE" + C_CR;
            // The error byte is converted to text and stored at the current write-table index;
            // nothing in this generated line advances gnWriteStringTableIx.
            s += "\tgaWriteStringTable[gnWriteStringTableIx] := BYTE_TO_STRING(byReadError); (* Error DO not found *)" + C_CR;
            s += "END_IF" + C_CR;
            return (s);
        }

        /// <summary>
        /// Only LLN0 produces code: one Report call per report block, indexed by the requesting
        /// client's nClientIx. When there are no report blocks the body is a lone ";", and other
        /// nodes get an empty string.
        /// </summary>
        public string Create_Action_Report(ClogicalNode cLogicalNode)
        {
            string s = "";

            if (cLogicalNode.sName == "LLN0")
            {
                if (CGlobal.glReportBlock.Count > 0)
                {
                    foreach (CreportBlock clsItem_RB in CGlobal.glReportBlock)
                    {
                        s = s + "fb" + clsItem_RB.sName + "[tyMMS_DataExchange.nClientIx].Report(tyMMS_DataExchange := tyMMS_DataExchange);" + C_CR;
                    }
                }
                else
                {
                    s += ";" + C_CR;
                }
            }
            return (s);
        }

        /// <summary>
        /// Pads to 30 characters so the type columns line up; "Pos" (length 3) gets 27 spaces, and
        /// names of 30 or more characters get none.
        /// </summary>
        private string GetTab(string sText)
        {
            string s = "";

            for (int n = sText.Length; n < 30; n++) s += " ";
            return (s);
        }

        /// <summary>
        /// Builds the initializer for a CDC-typed instance. First comes one flag per attribute
        /// without an FC, then one flag per distinct FC in first-seen order. For example,
        /// stVal(ST), q(ST), ctlModel(CF) and origin(no FC) give "x_origin := TRUE, x_ST := TRUE,
        /// x_CF := TRUE". After the flags come the nested CDC struct initializers and then the
        /// string slot references.
        /// </summary>
        private string GetDataObjectInitString(CdataObject DataObject)
        {
            ArrayList xFC = new ArrayList();
            bool xNewFC = false;
            string s = "";
            string s_DA = "";
            s = " := (";
            foreach (CdataAttribute clsDataAttribute in DataObject.Nodes)
            {
                if (clsDataAttribute.sFC == "")
                {
                    s += "x_" + clsDataAttribute.sName + " := TRUE, ";
                }
                else
                {
                    xNewFC = true;
                    // A linear search over the FCs already seen keeps each FC flag unique.
                    for (int i = 0; i < xFC.Count; i++)
                    {
                        if (clsDataAttribute.sFC == xFC[i].ToString())
                        {
                            xNewFC = false;
                            break;
                        }
                    }
                    if (xNewFC) xFC.Add(clsDataAttribute.sFC);
                }
            }
            for (int i = 0; i < xFC.Count; i++)
            {
                s = s + "x_" + xFC[i] + " := TRUE, ";
            }

            // Runs before the string references below, so nested structures take their counter
            // slots first, in attribute order.
            s += InitString_SubAttribute(DataObject);

            foreach (CdataAttribute clsDataAttribute in DataObject.Nodes)
            {
                // CDC-typed attributes get their string references from InitString_SubAttribute.
                if (clsDataAttribute.sType.IndexOf("Type_") == -1 && CXML61850Description.GetCDC(clsDataAttribute.sType) != null) continue;
                // Each remaining attribute adds its own "_REF" slot, or a nested group when
                // customization applies.
                s_DA = s_DA + GetStringInit(clsDataAttribute);
            }
            s += s_DA;
            // Strips the final ", " before the closing parenthesis.
            if (s.Substring(s.Length - 2, 2) == ", ") s = s.Remove(s.Length - 2, 2);

            s += ");";
            if (s.Length < 6) s = ";";
            return (s);
        }

        /// <summary>
        /// Returns "name_REF := k, " for string-typed attributes and "" for all others. When the
        /// customization check returns true, child attributes are handled recursively. If any child
        /// yields text, the result becomes "name := (child refs), ". The slot taken by
        /// SetStringIndex for the attribute itself stays consumed even when its own text is
        /// replaced.
        /// </summary>
        private string GetStringInit(CdataAttribute cAttr)
        {
            string s = SetStringIndex(cAttr);

            string subAttr = string.Empty;
            if (CustomizationHelper.IsVeltebexCustomizationLoaded())
            {
                foreach (CdataAttribute subAttribute in cAttr.Nodes)
                {
                    subAttr += GetStringInit(subAttribute);
                }
            }
            if (!string.IsNullOrEmpty(subAttr))
            {
                //Remove last two char (", ")
                if (subAttr.Substring(subAttr.Length - 2, 2) == ", ")
                    subAttr = subAttr.Remove(subAttr.Length - 2, 2);
                s = cAttr.sName + " := (" + subAttr + "), ";
            }
            return s;
        }

        /// <summary>
        /// Builds "name := (flags, refs), " for each attribute whose type resolves to a CDC. The
        /// flags and the per-FC deduplication work as in GetDataObjectInitString, applied one level
        /// down.
        /// </summary>
        private string InitString_SubAttribute(CdataObject DataObject)
        {
            ArrayList xFC = new ArrayList();
            bool xNewFC = false;
            string s = "";
            // n is advanced once for every attribute in either branch, so it always equals the
            // current attribute's position in DataObject.Nodes.
            int n = 0;
            int nCount = 0;

            foreach (CdataAttribute clsDataAttribute in DataObject.Nodes)
            {
                // A type name containing "Type_" is never looked up as a CDC and produces no text.
                if (clsDataAttribute.sType.IndexOf("Type_") != -1)
                {
                    n++;
                }
                else
                {
                    if ((CXML61850Description.GetCDC(clsDataAttribute.sType) != null))
                    {
                        // The FC list is rebuilt for each nested attribute, so FC flags are
                        // deduplicated per structure, not across the whole data object.
                        xFC = new ArrayList();
                        int nStart = s.Length;
                        s = s + clsDataAttribute.sName + " := (";
                        // nCount counts only flags. String references do not count, yet
                        // SetStringIndex below still advances the counters even if this text is
                        // later removed.
                        nCount = 0;
                        foreach (CdataAttribute clsSubDataAttribute in DataObject.Nodes[n].Nodes)
                        {
                            if (clsSubDataAttribute.sFC == "")
                            {
                                s += "x_" + clsSubDataAttribute.sName + " := TRUE, ";
                                nCount++;
                            }
                            else
                            {
                                xNewFC = true;
                                for (int i = 0; i < xFC.Count; i++)
                                {
                                    if (clsSubDataAttribute.sFC == xFC[i].ToString())
                                    {
                                        xNewFC = false;
                                        break;
                                    }
                                }
                                if (xNewFC) xFC.Add(clsSubDataAttribute.sFC);
                            }
                        }
                        for (int i = 0; i < xFC.Count; i++)
                        {
                            s = s + "x_" + xFC[i] + " := TRUE, ";
                            nCount++;
                        }
                        foreach (CdataAttribute clsSubDataAttribute in DataObject.Nodes[n].Nodes)
                        {
                            s += SetStringIndex(clsSubDataAttribute);
                        }
                        if (s.Substring(s.Length - 2, 2) == ", ") s = s.Remove(s.Length - 2, 2);
                        s += "), ";
                        // If the nested struct has no flags, only this attribute's text is
                        // discarded; text from earlier attributes stays.
                        if (nCount == 0) s = s.Remove(nStart);
                    }
                    n++;
                }
            }

            return (s);
        }

        /// <summary>
        /// Maps one of the eight string and octet type names to the opening of its global table
        /// reference, for example "VisString32" to "gaVisSTRING32["; any other type gives "".
        /// </summary>
        private string GetInitStrings(string sType)
        {
            string s = "";
            switch (sType)
            {
                case "VisString32":
                    s = "gaVisSTRING32[";
                    break;
                case "VisString64":
                    s = "gaVisSTRING64[";
                    break;
                case "VisString65":
                    s = "gaVisSTRING65[";
                    break;
                case "VisString129":
                    s = "gaVisSTRING129[";
                    break;
                case "VisString255":
                    s = "gaVisSTRING255[";
                    break;
                case "Octet64":
                    s = "gaOCTED64[";
                    break;
                case "Octet255":
                    s = "gaOCTED255[";
                    break;
                case "Unicode255":
                    s = "gaUCSTRING255[";
                    break;
                default:
                    return ("");
            }
            return (s);
        }

        /// <summary>
        /// Each of the eight type names, matched exactly, has its own counter. The attribute
        /// receives the counter's current value and the counter is then incremented; for example,
        /// the first two VisString64 attributes get "_REF := 0" and "_REF := 1". Other types return
        /// "" and leave every counter unchanged.
        /// </summary>
        private string SetStringIndex(CdataAttribute clsDataAttribute)
        {
            string s = "";

            switch (clsDataAttribute.sType)
            {
                case "VisString32":
                    s = s + clsDataAttribute.sName + "_REF := " + _nSTRING32_Ix.ToString() + ", ";
                    _nSTRING32_Ix++;
                    break;
                case "VisString64":
                    s = s + clsDataAttribute.sName + "_REF := " + _nSTRING64_Ix.ToString() + ", ";
                    _nSTRING64_Ix++;
                    break;
                case "VisString65":
                    s = s + clsDataAttribute.sName + "_REF := " + _nSTRING65_Ix.ToString() + ", ";
                    _nSTRING65_Ix++;
                    break;
                case "VisString129":
                    s = s + clsDataAttribute.sName + "_REF := " + _nSTRING129_Ix.ToString() + ", ";
                    _nSTRING129_Ix++;
                    break;
                case "VisString255":
                    s = s + clsDataAttribute.sName + "_REF := " + _nSTRING255_Ix.ToString() + ", ";
                    _nSTRING255_Ix++;
                    break;
                case "Octet64":
                    s = s + clsDataAttribute.sName + "_REF := " + _nOCTED64_Ix.ToString() + ", ";
                    _nOCTED64_Ix++;
                    break;
                case "Octet255":
                    s = s + clsDataAttribute.sName + "_REF := " + _nOCTED255_Ix.ToString() + ", ";
                    _nOCTED255_Ix++;
                    break;
                case "Unicode255":
                    s = s + clsDataAttribute.sName + "_REF := " + _nUCSTRING255_Ix.ToString() + ", ";
                    _nUCSTRING255_Ix++;
                    break;
            }
            return (s);
        }
    }
}
