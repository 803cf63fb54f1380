/*
 * Generates IEC 61131-3 Structured Text source for one logical device, returning each piece
 * (declarations, cyclic action, MMS service actions, data set and GOOSE function blocks) as a
 * string. The constructor fixes the list of logical node instances, and every generator walks that
 * list in the same order, so CASE labels and IF/ELSIF chains line up across actions. Data sets,
 * report blocks and GOOSE blocks come from the shared CGlobal lists. Create_DS_FunctionBlock_Dec
 * must run before Create_DS_FunctionBlock_Code for the same data set, because the first fills the
 * last-value list that the second reads.
 */
using System;
using System.Collections.Generic;
using System.Text;

using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class;
using System.Windows.Forms;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class.DataSet;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.SpeichernLaden;
using PELTELOR.ElreVia.IEC61850Editor.Customization;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class.GOOSE;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class.Reporting;

namespace PELTELOR.ElreVia.IEC61850Editor.CodeGenerator
{
	class CCodeGenerator_LDevice
	{
		#region private const
		/// <summary>
		/// Indent unit for the emitted code.
		/// </summary>
		private const string C_TAB = "\t";
		/// <summary>
		/// Line break for the emitted code; it is a bare line feed, with no carriage return.
		/// </summary>
		private const string C_CR = "\n";
		#endregion

		#region private member
		/// <summary>
		/// One entry per logical node of the device, filled once in the constructor. Its order sets
		/// the CASE labels in Create_Action_GetDefinition and the branch order of every IF/ELSIF
		/// dispatch chain.
		/// </summary>
		private List<stcLogicalNodeDesciption> _lLNInstanzen = new List<stcLogicalNodeDesciption>();
		/// <summary>
		/// Last-value variables found by GetLastVal. Entries pile up over every data set declared,
		/// and each one records its data set so the code generator can pick out its own entries.
		/// </summary>
		private List<CDSLastVal> _lLastValList = new List<CDSLastVal>();
		#endregion

		#region constructor
		/// <summary>
		/// Captures every logical node of the device as an instance name plus a function block type
		/// name. For example, a node with text "LLN0" gives instance LLN0 of type IEC61850_LLN0.
		/// </summary>
		public CCodeGenerator_LDevice(ClogicalDevice cDevice)
		{
			foreach (ClogicalNode Node in cDevice.Nodes)
			{
				stcLogicalNodeDesciption stcLNDesc = new stcLogicalNodeDesciption();
				stcLNDesc.sInstanzName = Node.Text;
				stcLNDesc.sTyp = "IEC61850_" + Node.Text;
				_lLNInstanzen.Add(stcLNDesc);
			}
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Builds the VAR sections of the logical device function block: one input per logical node
		/// instance, the dataset array, and the working variables that the generated actions below
		/// depend on (n, i, nIx, nGDState, eCurrentFC, byReadError and so on).
		/// </summary>
		public string Create_Declaration(ClogicalDevice Device)
		{
			string sCode = "FUNCTION_BLOCK IEC61850_LogicalDeviceFB IMPLEMENTS iIEC61850_LogicalDevice" + C_CR;

			// Under the customization checked here, the block header drops the IMPLEMENTS clause,
			// and further down the per data set instances are left out.
			if (CustomizationHelper.IsVeltebexCustomizationLoaded())
			{
				sCode = "FUNCTION_BLOCK IEC61850_LogicalDeviceFB" + C_CR;
			}
			sCode+= "VAR_IN_OUT" + C_CR;
			sCode+= C_TAB + "tyMMS_DataExchange\t\t: tyIEC61850_MMS_DataExchange;" + C_CR;
			sCode+= "END_VAR" + C_CR;
			sCode+= "VAR_INPUT" + C_CR;
			sCode+= C_TAB + "fbDataSet\t\t\t\t: ARRAY[1..C_IEC61850_MAX_DATASETS] OF IEC61850_DatasetFB;" + C_CR;

			foreach (stcLogicalNodeDesciption stcLNDesc in _lLNInstanzen)
			{
				sCode += C_TAB + stcLNDesc.sInstanzName + "\t\t\t\t\t\t\t: " + stcLNDesc.sTyp + ";" + C_CR;
			}
			sCode+= "END_VAR" + C_CR;
			sCode+= "VAR" + C_CR;
			// The device name the MMS actions compare requests against is the parent node text
			// directly followed by the device text, with no separator.
			sCode+= C_TAB + "sDeviceName\t\t\t\t: STRING := '" + Device.Parent.Text + Device.Text + "';" + C_CR;
			// wMaxNodes is fixed at generation time to the number of logical nodes captured by the
			// constructor.
			sCode+= C_TAB + "wMaxNodes\t\t\t\t: WORD := " + _lLNInstanzen.Count + ";" + C_CR;
			sCode+= C_TAB + "nGDState\t\t\t\t: ARRAY[1..C_IEC61850_MAX_CLIENTS] OF INT;" + C_CR;
			sCode+= C_TAB + "n,i\t\t\t\t\t\t: INT;" + C_CR;
			sCode+= C_TAB + "xInitDone\t\t\t\t: BOOL;" + C_CR;
			sCode+= C_TAB + "sDS_LDName\t\t\t\t: STRING;" + C_CR;
			sCode+= C_TAB + "sDSAttributName\t\t\t: STRING;" + C_CR;
			sCode+= C_TAB + "sDSName\t\t\t\t\t: STRING;" + C_CR;
			sCode+= C_TAB + "eCurrentFC\t\t\t\t: ARRAY[1..C_IEC61850_MAX_CLIENTS] OF IEC61850_ENUM_FC;" + C_CR;
			sCode+= C_TAB + "xMoreFollows\t\t\t: BOOL;" + C_CR;
			sCode+= C_TAB + "nIx\t\t\t\t\t\t: INT;" + C_CR;
			sCode+= C_TAB + "byWriteResponse\t\t: BYTE;" + C_CR;
			// 16#0A is the byte encoded as the error payload whenever a read or write fails in the
			// generated actions.
			sCode+= C_TAB + "byReadError\t\t: BYTE := 16#0A;" + C_TAB;
			sCode+= C_CR;

			if (!CustomizationHelper.IsVeltebexCustomizationLoaded())
			{
				sCode+= C_TAB + "(* Datasets *)" + C_CR;
				foreach (CdataSet cDataSet in CGlobal.glDataSet)
				{
					sCode+= C_TAB + "fb" + cDataSet.sName + "\t\t\t\t: IEC61850_" + cDataSet.sName + ";" + C_CR;
				}
			}

			sCode+= "END_VAR" + C_CR;
			sCode+= C_CR;
			return sCode;
		}

		/// <summary>
		/// The main program body is a single empty Structured Text statement.
		/// </summary>
		public string Create_MainPRG(ClogicalDevice Device)
		{
			return ";";
		}

		/// <summary>
		/// Builds the cyclic action: every logical node instance runs each cycle, and the data
		/// sets, report blocks and GOOSE blocks are initialised once, guarded by xInitDone.
		/// </summary>
		public string Create_Action_CycleCall(ClogicalDevice Device)
		{
			string sCode = "";

			foreach (stcLogicalNodeDesciption stcLNDesc in _lLNInstanzen)
			{
				sCode += stcLNDesc.sInstanzName + "(tyMMS_DataExchange := tyMMS_DataExchange);" + C_CR;
			}
			sCode+= C_CR;
			sCode+= "IF NOT (xInitDone) THEN" + C_CR;
			sCode+= C_TAB + "(* Init datasets *)" + C_CR;
			
			foreach (CdataSet cDataSet in CGlobal.glDataSet)
			{
				// Each data set supplies its own initialisation code, in glDataSet order.
				sCode+= cDataSet.Create_CodeForElreViaV3() + C_CR;
			}
			sCode+= C_CR;

			//- RCBs --------------------------------
			if (CGlobal.glReportBlock.Count > 0)
			{
				// Report block init code is placed inside a loop over all clients, so the
				// generated loop variable n is available to each block's init code.
				sCode+= C_TAB + "FOR n := 1 TO C_IEC61850_MAX_CLIENTS DO" + C_CR;
				foreach(CreportBlock cRB in CGlobal.glReportBlock)
				{
					sCode+= cRB.Create_InitCodeForElreVia() + C_CR;
				}
				sCode+= C_TAB + "END_FOR" + C_CR;
			}
			//---------------------------------------

			//- GCBs --------------------------------
			if (CGlobal.gxSupportGOOSE)
			{
				foreach (CgooseBlock cGCB in CGlobal.glGooseBlock)
				{
					// GOOSE blocks are initialised only when GOOSE support is on and the block is
					// enabled.
					if (cGCB.xEnabled)
					{
						sCode+= cGCB.Create_InitCodeForElreVia() + C_CR;
					}
				}
			}
			//---------------------------------------

			sCode+= C_CR;
			sCode+= C_TAB + "xInitDone := TRUE;" + C_CR;
			sCode+= "END_IF" + C_CR;
			sCode+= C_CR;
			return sCode;
		}

		/// <summary>
		/// Emits one call that deletes a data set from the fbDataSet array.
		/// </summary>
		public string Create_Action_DS_Delete_DataSet(ClogicalDevice Device)
		{
			string sCode = "";

			sCode+= "IEC61850_DeleteDataSet(ADR(fbDataSet), tyMMS_DataExchange);" + C_CR;
			return sCode;
		}

		/// <summary>
		/// Emits code that reads up to 50 name pairs from the received PDU. The first decode of
		/// each pair lands in sDS_LDName and the second is the attribute name. Each attribute is
		/// registered into the data set named by sParameter. The loop stops early once the decode
		/// index reaches the PDU length.
		/// </summary>
		public string Create_Action_DS_Create_DataSet(ClogicalDevice Device)
		{
			string sCode = "";

			sCode+= "sDSName := tyMMS_DataExchange.sParameter;" + C_CR;
			sCode+= "FOR n := 1 TO 50 DO" + C_CR;
			sCode+= C_TAB + "IF (tyMMS_DataExchange.pRxSPDU^.diIx  < tyMMS_DataExchange.pRxSPDU^.diLen) THEN" + C_CR;
			sCode+= C_TAB + C_TAB + "IEC61850_ASN1_DECODING(FALSE, ADR(sDS_LDName), tyMMS_DataExchange.pRxSPDU^);" + C_CR;
			sCode+= C_TAB + C_TAB + "IEC61850_ASN1_DECODING(FALSE, ADR(sDSAttributName), tyMMS_DataExchange.pRxSPDU^);" + C_CR;
			sCode+= C_TAB + C_TAB + "IEC61850_Init_DataSet(tyMMS_DataExchange, ADR(fbDataSet), sDSName, sDSAttributName);" + C_CR;
			sCode+= C_TAB + "ELSE" + C_CR;
			sCode+= C_TAB + C_TAB + "EXIT;" + C_CR;
			sCode+= C_TAB + "END_IF" + C_CR;
			sCode+= "END_FOR" + C_CR;
			return sCode;
		}

		/// <summary>
		/// Emits code that answers a data set definition request. It rejects foreign device names,
		/// then hands the request to the first enabled fbDataSet slot whose name matches
		/// sParameter.
		/// </summary>
		public string Create_Action_DS_GetDefinition(ClogicalDevice Device)
		{
			string sCode = "";

			sCode+= "IF (tyMMS_DataExchange.sDeviceName <> sDeviceName) THEN" + C_CR;
			sCode+= C_TAB + "RETURN;	(* Error, send Error Confirmed PDU => object-not-exists *)" + C_CR;
			sCode+= "END_IF" + C_CR;
			sCode+= "tyMMS_DataExchange.pTxSPDU^.diBlockLen := 0;" + C_CR;
			sCode+= "(* Datasets durchsuchen *)" + C_CR;
			sCode+= "FOR n := 1 TO C_IEC61850_MAX_DATASETS DO" + C_CR;
			sCode+= C_TAB + "(* Abgefragtes Dateset suchen *)" + C_CR;
			sCode+= C_TAB + "IF ((fbDataSet[n].sDataSetName = tyMMS_DataExchange.sParameter) AND (fbDataSet[n].xEnable)) THEN" + C_CR;
			sCode+= C_TAB + C_TAB + "fbDataSet[n].GetDefinition(tyMMS_DataExchange := tyMMS_DataExchange);" + C_CR;
			sCode+= C_TAB + C_TAB + "EXIT;" + C_CR;
			sCode+= C_TAB + "END_IF" + C_CR;
			sCode+= "END_FOR" + C_CR;
			return sCode;
		}

		/// <summary>
		/// Emits code that lists every enabled data set name, adding the encoded length of each
		/// name to diBlockLen. Tag 16#1A is the ASN.1 VisibleString tag.
		/// </summary>
		public string Create_Action_DS_GetDirectory(ClogicalDevice Device)
		{
			string sCode = "";

			sCode+= "(*  Directory Names zurück geben *)" + C_CR;
			sCode+= "tyMMS_DataExchange.pTxSPDU^.diBlockLen := 0;" + C_CR;
			sCode+= C_CR;
			sCode+= "(* Alle Datasets durchsuchen *)" + C_CR;
			sCode+= "FOR n := 1 TO C_IEC61850_MAX_DATASETS DO" + C_CR;
			sCode+= C_TAB + "IF (fbDataSet[n].xEnable) THEN" + C_CR;
			sCode+= C_TAB + C_TAB + "(* DataSet gefunden *)" + C_CR;
			sCode+= C_TAB + C_TAB + "tyMMS_DataExchange.pTxSPDU^.diBlockLen := tyMMS_DataExchange.pTxSPDU^.diBlockLen + IEC61850_ASN1_EncodingSpecific(ADR(fbDataSet[n].sDataSetName), INT_TO_WORD(LEN(fbDataSet[n].sDataSetName)) , 16#1A, tyMMS_DataExchange.pTxSPDU^);" + C_CR;
			sCode+= C_TAB + "END_IF" + C_CR;
			sCode+= "END_FOR" + C_CR;
			return sCode;
		}

		/// <summary>
		/// Builds the read action. A wrong device gets an error PDU unless xSpeciWithResult is set.
		/// Otherwise each entry of the write string table, from gnWriteStringTableIx-1 down to 0,
		/// is split and sent either to a data set (matched by full name) or to a logical node
		/// (matched by node name). Unmatched entries get the error byte.
		/// </summary>
		public string Create_Action_GetDataValues(ClogicalDevice Device)
		{
			// True until the first branch is written, so exactly one IF opens the chain and all
			// later branches become ELSIF.
			bool xIfElse = true;
			//- Get Code
			string sCode = "";
			// A 1-based data set counter that follows glDataSet order. The third data set in the
			// list is dispatched to fbDataSet[3].
			int iDSIx = 0;

			sCode+= "IF (tyMMS_DataExchange.sDeviceName <> sDeviceName) THEN" + C_CR;
			sCode+= C_TAB + "IF (tyMMS_DataExchange.xSpeciWithResult = FALSE) THEN" + C_CR;
			sCode+= C_TAB + C_TAB + "IEC61850_ASN1_EncodingSpecific(ADR(byReadError), 1, 16#80, tyMMS_DataExchange.pTxSPDU^);" + C_CR;
			sCode+= C_TAB + "END_IF" + C_CR;
			sCode+= C_TAB + "RETURN;	(* Error, send Error Confirmed PDU => object-not-exists *)" + C_CR;
			sCode+= "END_IF" + C_CR;
			sCode+= C_CR;
			sCode+= "IF (gnWriteStringTableIx > 0) THEN" + C_CR;
			sCode+= C_TAB + "FOR nIx := gnWriteStringTableIx - 1 TO 0 BY -1 DO" + C_CR;
			sCode+= C_TAB + C_TAB + "tyMMS_DataExchange.sParameter := gaWriteStringTable[nIx];" + C_CR;
			sCode+= C_CR;
			sCode+= C_TAB + C_TAB + "(* Split the strings *)" + C_CR;
			sCode+= C_TAB + C_TAB + "tyMMS_DataExchange.sCallDataAttrName_01 := '';" + C_CR;
			sCode+= C_TAB + C_TAB + "IEC61850_String_Split(tyMMS_DataExchange);" + C_CR;
			sCode+= C_CR;
			foreach (CdataSet cDataSet in CGlobal.glDataSet)
			{
				iDSIx++;
				if (xIfElse)
				{
					xIfElse = false;
					// Dots become "$$", which is the Structured Text escape for a literal dollar
					// sign. So full name LD0.LLN0.DS1 is emitted as 'LD0$$LLN0$$DS1', and the PLC
					// compares it to LD0$LLN0$DS1.
					sCode+= C_TAB + C_TAB + "IF (tyMMS_DataExchange.sParameter = '" + cDataSet.sFullName.Replace(".", "$$") + "') THEN" + C_CR;
				}
				else
				{
					sCode+= C_TAB + C_TAB + "ELSIF (tyMMS_DataExchange.sParameter = '" + cDataSet.sFullName.Replace(".", "$$") + "') THEN" + C_CR;
				}
				sCode+= C_TAB + C_TAB + C_TAB + "fbDataSet[" + iDSIx + "].GetValues(tyMMS_DataExchange := tyMMS_DataExchange);" + C_CR;
			}

			// Logical node branches continue the same chain after the data set branches; they open
			// it only when no data set exists.
			foreach (stcLogicalNodeDesciption stcLNDesc in _lLNInstanzen)
			{
				if (xIfElse)
				{
					xIfElse = false;
					sCode+= C_TAB + C_TAB + "IF (tyMMS_DataExchange.sCallLogicalNodeName = " + stcLNDesc.sInstanzName + ".sNodeName) THEN" + C_CR;
				}
				else
				{
					sCode+= C_TAB + C_TAB + "ELSIF (tyMMS_DataExchange.sCallLogicalNodeName = " + stcLNDesc.sInstanzName + ".sNodeName) THEN" + C_CR;
				}
				sCode+= C_TAB + C_TAB + C_TAB + stcLNDesc.sInstanzName + ".GetValues(tyMMS_DataExchange := tyMMS_DataExchange);" + C_CR;
			}
			sCode+= C_TAB + C_TAB + "ELSE" + C_CR;
			sCode+= C_TAB + C_TAB + C_TAB + "IF (tyMMS_DataExchange.xSpeciWithResult = FALSE) THEN" + C_CR;
			sCode+= C_TAB + C_TAB + C_TAB + C_TAB + "IEC61850_ASN1_EncodingSpecific(ADR(byReadError), 1, 16#80, tyMMS_DataExchange.pTxSPDU^);" + C_CR;
			sCode+= C_TAB + C_TAB + C_TAB + "END_IF" + C_CR;
			sCode+= C_TAB + C_TAB + C_TAB + "(* DS Error = Service error. DataRead Error = Read error => object-not-exists *)" + C_CR;
			sCode+= C_TAB + C_TAB + "END_IF" + C_CR;
			sCode+= C_TAB + "END_FOR" + C_CR;
			sCode+= "END_IF" + C_CR;
			return sCode;
		}

		/// <summary>
		/// Builds the definition action as a per client state machine. nGDState[client] selects the
		/// logical node, used as the CASE label, and eCurrentFC[client] remembers how far through
		/// the functional constraints that node has got. So one response is produced per call and
		/// the next call resumes where this one stopped.
		/// </summary>
		public string Create_Action_GetDefinition(ClogicalDevice Device)
		{
			//- Get Code
			string sCode = "";
			int i = 0;

			sCode+= "IF (tyMMS_DataExchange.sDeviceName <> sDeviceName) THEN" + C_CR;
			sCode+= C_TAB + "nGDState[tyMMS_DataExchange.nClientIx] := 0;" + C_CR;
			sCode+= C_TAB + "RETURN;	(* Error, send Error Confirmed PDU => object-not-exists *)" + C_CR;
			sCode+= "END_IF" + C_CR;
			sCode+= C_CR;
			sCode+= "IF (tyMMS_DataExchange.sParameter = '') THEN" + C_CR;
			sCode+= C_TAB + "nGDState[tyMMS_DataExchange.nClientIx] := 0;" + C_CR;
			sCode+= "END_IF" + C_CR;
			sCode+= C_CR;
			// The outer two-pass loop lets the state machine move on to the next logical node in
			// the same call when the current one yields no data.
			sCode+= "FOR i := 0 TO 1 DO" + C_CR;
			sCode+= C_TAB + "CASE (nGDState[tyMMS_DataExchange.nClientIx]) OF" + C_CR;

			// The C# index i becomes the CASE label. With three nodes, the labels are 0, 1 and 2.
			for (i = 0; i < _lLNInstanzen.Count; i++)
			{
				stcLogicalNodeDesciption stcLNDesc = _lLNInstanzen[i];
				sCode+= C_TAB + C_TAB + i.ToString() + ": (*" + stcLNDesc.sInstanzName + "*)" + C_CR;
				sCode+= C_TAB + C_TAB + C_TAB + "GetDefinition := TRUE;" + C_CR;
				sCode+= C_TAB + C_TAB + C_TAB + "FOR n :=eCurrentFC[tyMMS_DataExchange.nClientIx] TO IEC61850_MMS_FC_END DO" + C_CR;
				sCode+= C_TAB + C_TAB + C_TAB + C_TAB + "tyMMS_DataExchange.eCurrentFC := eCurrentFC[tyMMS_DataExchange.nClientIx];" + C_CR;
				sCode+= C_TAB + C_TAB + C_TAB + C_TAB + "tyMMS_DataExchange.pTxSPDU^.diBlockLen := 0;" + C_CR;
				sCode+= C_TAB + C_TAB + C_TAB + C_TAB + stcLNDesc.sInstanzName + ".GetDefinition(tyMMS_DataExchange := tyMMS_DataExchange);" + C_CR;
				sCode+= C_TAB + C_TAB + C_TAB + C_TAB + "IF (tyMMS_DataExchange.eCurrentFC = IEC61850_MMS_FC_START) THEN" + C_CR;
				// At the start of a node's FC walk, the node name itself is encoded as a
				// VisibleString, and this replaces the block length.
				sCode+= C_TAB + C_TAB + C_TAB + C_TAB + C_TAB + "tyMMS_DataExchange.pTxSPDU^.diBlockLen := IEC61850_ASN1_EncodingSpecific(ADR(" + stcLNDesc.sInstanzName + ".sNodeName), INT_TO_BYTE(LEN(" + stcLNDesc.sInstanzName + ".sNodeName)), 16#1A, tyMMS_DataExchange.pTxSPDU^);" + C_CR;
				sCode+= C_TAB + C_TAB + C_TAB + C_TAB + "END_IF" + C_CR;
				sCode+= C_TAB + C_TAB + C_TAB + C_TAB + "IF (" + stcLNDesc.sInstanzName + ".eLastFC = n) THEN" + C_CR;
				sCode+= C_TAB + C_TAB + C_TAB + C_TAB + C_TAB + "eCurrentFC[tyMMS_DataExchange.nClientIx] := IEC61850_MMS_FC_START;" + C_CR;
				// Every node but the last moves the state on to the next label. The last node
				// resets the state to 0 and clears GetDefinition to signal the end. With three
				// nodes, labels 0 and 1 increment and label 2 resets.
				if (i < (_lLNInstanzen.Count - 1))
				{
					sCode+= C_TAB + C_TAB + C_TAB + C_TAB + C_TAB + "nGDState[tyMMS_DataExchange.nClientIx] := nGDState[tyMMS_DataExchange.nClientIx] + 1;" + C_CR;
				}
				else
				{
					sCode+= C_TAB + C_TAB + C_TAB + C_TAB + C_TAB + "nGDState[tyMMS_DataExchange.nClientIx] := 0;" + C_CR;
					sCode+= C_TAB + C_TAB + C_TAB + C_TAB + C_TAB + "GetDefinition := FALSE;" + C_CR;
				}

				sCode+= C_TAB + C_TAB + C_TAB + C_TAB + C_TAB + "EXIT;" + C_CR;
				sCode+= C_TAB + C_TAB + C_TAB + C_TAB + "END_IF" + C_CR;
				// The FC walk advances one step per pass and stops as soon as that step produced
				// encoded data, so each response carries one block.
				sCode+= C_TAB + C_TAB + C_TAB + C_TAB + "eCurrentFC[tyMMS_DataExchange.nClientIx] := eCurrentFC[tyMMS_DataExchange.nClientIx] + 1;" + C_CR;
				sCode+= C_TAB + C_TAB + C_TAB + C_TAB + "IF (tyMMS_DataExchange.pTxSPDU^.diBlockLen <> 0) THEN" + C_CR;
				sCode+= C_TAB + C_TAB + C_TAB + C_TAB + C_TAB + "EXIT;" + C_CR;
				sCode+= C_TAB + C_TAB + C_TAB + C_TAB + "END_IF" + C_CR;
				sCode+= C_TAB + C_TAB + C_TAB + "END_FOR" + C_CR;
			}
			sCode+= C_TAB + "END_CASE" + C_CR;
			// The outer pass ends once data is ready or the last node has finished.
			sCode+= C_TAB + "IF ((tyMMS_DataExchange.pTxSPDU^.diBlockLen <> 0) OR (GetDefinition = FALSE)) THEN" + C_CR;
			sCode+= C_TAB + C_TAB + "EXIT;" + C_CR;
			sCode+= C_TAB + "END_IF" + C_CR;
			sCode+= "END_FOR" + C_CR;
			return sCode;
		}

		/// <summary>
		/// Builds the directory action. Data set slots are tried first by name, then logical nodes
		/// by node name. A miss writes an error text naming the device.
		/// </summary>
		public string Create_Action_GetDirectoryLN(ClogicalDevice Device)
		{
			bool xIfElse = true;
			//- Get Code
			string sCode = "";

			sCode+= "IF (tyMMS_DataExchange.sDeviceName <> sDeviceName) THEN" + C_CR;
			sCode+= C_TAB + "RETURN;" + C_TAB + "(* Error, send Error Confirmed PDU => object-not-exists *)" + C_CR;
			sCode+= "END_IF" + C_CR;
			sCode+= C_CR;
			sCode+= "(* Split the strings *)" + C_CR;
			sCode+= "tyMMS_DataExchange.sCallDataAttrName_01 := '';" + C_CR;
			sCode+= "IEC61850_String_Split(tyMMS_DataExchange);" + C_CR;
			// The slot count is the configured data sets plus the dynamic data set size taken as
			// an integer. For example, 3 data sets with a dynamic size of 2 give branches for
			// fbDataSet[1] to fbDataSet[5].
			for (int i = 1; i <= (CGlobal.glDataSet.Count + System.Convert.ToInt32(CGlobal.gsDynamicDSSize)); i++)
			{
				if (xIfElse)
				{
					xIfElse = false;
					sCode+= "IF (tyMMS_DataExchange.sParameter = fbDataSet[" + i.ToString() + "].sDataSetName) THEN" + C_CR;
				}
				else
				{
					sCode+= "ELSIF (tyMMS_DataExchange.sParameter = fbDataSet[" + i.ToString() + "].sDataSetName) THEN" + C_CR;
				}
				sCode+= C_TAB + "fbDataSet[" + i.ToString() + "].GetDirectory(tyMMS_DataExchange := tyMMS_DataExchange);" + C_CR;
			}
			foreach (stcLogicalNodeDesciption stcLNDesc in _lLNInstanzen)
			{
				// The first logical node branch opens the IF only when there is no data set
				// branch above.
				if (xIfElse)
				{
					xIfElse = false;
					sCode+= "IF (tyMMS_DataExchange.sCallLogicalNodeName = " + stcLNDesc.sInstanzName + ".sNodeName) THEN" + C_CR;
				}
				else
				{
					sCode+= "ELSIF (tyMMS_DataExchange.sCallLogicalNodeName = " + stcLNDesc.sInstanzName + ".sNodeName) THEN" + C_CR;
				}
				sCode+= C_TAB + stcLNDesc.sInstanzName + ".GetDirectory(tyMMS_DataExchange := tyMMS_DataExchange);" + C_CR;
			}
			sCode+= "ELSE" + C_CR;
			sCode+= C_TAB + "gsIEC61850_ErrorMsg := CONCAT(sDeviceName, ' GetDirectoryLN');" + C_CR;
			sCode+= "END_IF" + C_CR;
			sCode+= C_CR;

			sCode+= "(* With an single attribute, the header shuld not be sent. *)" + C_CR;
			// The three structure wrappers (16#A1, then 16#A2 twice) are added only when something
			// was encoded.
			sCode+= "IF (tyMMS_DataExchange.pTxSPDU^.diBlockLen <> 0) THEN" + C_CR;
			sCode+= C_TAB + "IEC61850_ASN1_EncodingStruct(16#A1, tyMMS_DataExchange.pTxSPDU^);" + C_CR;
			sCode+= C_TAB + "IEC61850_ASN1_EncodingStruct(16#A2, tyMMS_DataExchange.pTxSPDU^);" + C_CR;
			sCode+= C_TAB + "IEC61850_ASN1_EncodingStruct(16#A2, tyMMS_DataExchange.pTxSPDU^);" + C_CR;
			sCode+= "END_IF" + C_CR;
			return sCode;
		}

		/// <summary>
		/// Only an instance named exactly LLN0 gets a Report call. Without such a node the action
		/// is empty.
		/// </summary>
		public string Create_Action_Report(ClogicalDevice Device)
		{
			string sCode = "";

			foreach (stcLogicalNodeDesciption stcLNDesc in _lLNInstanzen)
			{
				if (stcLNDesc.sInstanzName == "LLN0")
				{
					sCode+= stcLNDesc.sInstanzName + ".Report(tyMMS_DataExchange := tyMMS_DataExchange);"+ C_CR;
				}
			}
			return sCode;
		}

		/// <summary>
		/// Builds the write action in three passes. The first decodes each request item, starting
		/// with tag 16#30, the BER SEQUENCE tag, into the device name and a slot of
		/// gaWriteStringTable. The second dispatches each slot to its logical node. The third
		/// encodes the results in reverse order.
		/// </summary>
		public string Create_Action_SetDataValues(ClogicalDevice Device)
		{
			bool xIfElse = true;
			string sCode = "";

			sCode+= "nIx := 0;" + C_CR;
			sCode+= "(* Multi-parameter check *)" + C_CR;
			// The loop runs from 0 to IEC61850_MAX_WRITETABLE inclusive, so at most that many plus
			// one items are decoded. nIx counts how many were decoded.
			sCode+= "FOR n := 0 TO IEC61850_MAX_WRITETABLE DO" + C_CR;
			sCode+= C_TAB + "IF (tyMMS_DataExchange.pRxSPDU^.aData[tyMMS_DataExchange.pRxSPDU^.diIx] = 16#30) THEN" + C_CR;
			// Both targets are zeroed before decoding, so a shorter string does not keep leftover
			// characters from the previous item.
			sCode+= C_TAB + C_TAB + "SysMemSet(ADR(tyMMS_DataExchange.sDeviceName), 0, SIZEOF(tyMMS_DataExchange.sDeviceName));" + C_CR;
			sCode+= C_TAB + C_TAB + "SysMemSet(ADR(gaWriteStringTable[n]), 0, SIZEOF(gaWriteStringTable[n]));" + C_CR;
			sCode+= C_TAB + C_TAB + "IEC61850_ASN1_DECODING(FALSE, ADR(tyMMS_DataExchange.sDeviceName),tyMMS_DataExchange.pRxSPDU^);	(* domainID *)" + C_CR;
			sCode+= C_TAB + C_TAB + "IEC61850_ASN1_DECODING(FALSE, ADR(gaWriteStringTable[n]),tyMMS_DataExchange.pRxSPDU^);" + C_CR;
			sCode+= C_TAB + C_TAB + "nIx := nIx + 1;" + C_CR;
			sCode+= C_TAB + "ELSE" + C_CR;
			sCode+= C_TAB + C_TAB + "EXIT;" + C_CR;
			sCode+= C_TAB + "END_IF" + C_CR;
			sCode+= "END_FOR" + C_CR;
			sCode+= C_CR;
			sCode+= "(* Set each parameter *)" + C_CR;
			sCode+= "FOR n := 0 TO nIx-1 DO" + C_CR;
			sCode+= C_TAB + "tyMMS_DataExchange.sParameter := gaWriteStringTable[n];" + C_CR;
			// The current slot index is published in the global before dispatch.
			sCode+= C_TAB + "gnWriteStringTableIx := n;" + C_CR;
			sCode+= C_TAB + "(* Split strings *)" + C_CR;
			sCode+= C_TAB + "IEC61850_String_Split(tyMMS_DataExchange);" + C_CR;
			sCode+= C_TAB + "IF (tyMMS_DataExchange.sDeviceName = sDeviceName) THEN" + C_CR;
			foreach (stcLogicalNodeDesciption stcLNDesc in _lLNInstanzen)
			{
				if (xIfElse)
				{
					xIfElse = false;
					sCode+= C_TAB + C_TAB + "IF (tyMMS_DataExchange.sCallLogicalNodeName = " + stcLNDesc.sInstanzName + ".sNodeName) THEN" + C_CR;
				}
				else
				{
					sCode+= C_TAB + C_TAB + "ELSIF (tyMMS_DataExchange.sCallLogicalNodeName = " + stcLNDesc.sInstanzName + ".sNodeName) THEN" + C_CR;
				}
				sCode+= C_TAB + C_TAB + C_TAB + stcLNDesc.sInstanzName + ".SetValues(tyMMS_DataExchange := tyMMS_DataExchange);" + C_CR;
			}
			sCode+= C_TAB + C_TAB + "ELSE" + C_CR;
			// An unknown node, or a foreign device, replaces the slot text with the error byte as
			// a string. The result pass converts it back.
			sCode+= C_TAB + C_TAB + C_TAB + "gaWriteStringTable[n] := BYTE_TO_STRING(byReadError); (* Error LN not found *)" + C_CR;
			sCode+= C_TAB + C_TAB + "END_IF" + C_CR;
			sCode+= C_TAB + "ELSE" + C_CR;
			sCode+= C_TAB + C_TAB + "gaWriteStringTable[n] := BYTE_TO_STRING(byReadError); (* Error LN not found *)" + C_CR;
			sCode+= C_TAB + "END_IF" + C_CR;
			sCode+= "END_FOR" + C_CR;
			sCode+= C_CR;
			sCode+= "(* Response with result. Encoding reverse *)" + C_CR;
			sCode+= "FOR n :=  nIx-1 TO 0 BY -1 DO" + C_CR;
			sCode+= C_TAB + "byWriteResponse := STRING_TO_BYTE(gaWriteStringTable[n]);" + C_CR;
			// A slot that converts to 0 is answered with the success tag 16#81 and no payload.
			// Anything else is answered with the failure tag 16#80 and one payload byte.
			sCode+= C_TAB + "IF (byWriteResponse = 0) THEN	(* Result ok *)" + C_CR;
			sCode+= C_TAB + C_TAB + "IEC61850_ASN1_EncodingSpecific(ADR(byWriteResponse), 0, 16#81, tyMMS_DataExchange.pTxSPDU^);" + C_CR;
			sCode+= C_TAB + "ELSE							(* Result error *)" + C_CR;
			sCode+= C_TAB + C_TAB + "IEC61850_ASN1_EncodingSpecific(ADR(byWriteResponse), 1, 16#80, tyMMS_DataExchange.pTxSPDU^);" + C_CR;
			sCode+= C_TAB + "END_IF" + C_CR;
			sCode+= "END_FOR" + C_CR;
			return sCode;
		}

		/// <summary>
		/// Declares the free function that registers one attribute in a data set. nDataSetIx starts
		/// at -1 so the code can tell when no slot has been chosen.
		/// </summary>
		public string Create_DS_InitFunction_Decl(ClogicalDevice Device)
		{
			string sCode = "";

			sCode+= "FUNCTION IEC61850_Init_DataSet : BOOL"  + C_CR;
			sCode+= "VAR_IN_OUT"  + C_CR;
			sCode+= C_TAB + "tyMMS_DataExchange			: tyIEC61850_MMS_DataExchange;"  + C_CR;
			sCode+= "END_VAR"  + C_CR;
			sCode+= "VAR_INPUT"  + C_CR;
			sCode+= C_TAB + "pDataSets					: POINTER TO ARRAY[1..C_IEC61850_MAX_DATASETS] OF IEC61850_DatasetFB;"  + C_CR;
			sCode+= C_TAB + "sDataSetName				: STRING; 	(* Name of dataSet *)"  + C_CR;
			sCode+= C_TAB + "sAttrName					: STRING;	(* Attribut name *)"  + C_CR;
			sCode+= "END_VAR"  + C_CR;
			sCode+= "VAR"  + C_CR;
			sCode+= C_TAB + "n							: INT;"  + C_CR;
			sCode+= C_TAB + "nDataSetIx					: INT := -1;"  + C_CR;
			sCode+= "END_VAR"  + C_CR;

			return sCode;
		}

		/// <summary>
		/// Builds the body of that function. It looks for an existing data set by name and counts
		/// one more entry. Failing that, it claims the first disabled slot, assigning its mask and
		/// pointing its reference list at the current end of the global reference table. Then it
		/// splits the attribute name and passes registration to the matching logical node.
		/// </summary>
		public string Create_DS_InitFunction_Code(ClogicalDevice Device)
		{
			string sCode = "";
			bool xIfElse = true;

			sCode+= "IF (pDataSets = 0) THEN"  + C_CR;
			sCode+= C_TAB + "RETURN;"  + C_CR;
			sCode+= "END_IF"  + C_CR;
			sCode+= ""  + C_CR;
			sCode+= "(* Search the dataset *)"  + C_CR;
			sCode+= "FOR n := 1 TO C_IEC61850_MAX_DATASETS DO"  + C_CR;
			sCode+= C_TAB + "IF (pDataSets^[n].sDataSetName = sDataSetName) THEN"  + C_CR;
			sCode+= C_TAB + C_TAB + "nDataSetIx := n;"  + C_CR;
			sCode+= C_TAB + C_TAB + "pDataSets^[n].nNumsOfDataSetEntries := pDataSets^[n].nNumsOfDataSetEntries + 1;"  + C_CR;
			sCode+= C_TAB + C_TAB + "EXIT;"  + C_CR;
			sCode+= C_TAB + "END_IF"  + C_CR;
			sCode+= "END_FOR"  + C_CR;
			sCode+= ""  + C_CR;
			sCode+= "(* Create a new dataset *)"  + C_CR;
			sCode+= "IF (nDataSetIx = -1) THEN"  + C_CR;
			sCode+= C_TAB + "FOR n := 1 TO C_IEC61850_MAX_DATASETS DO"  + C_CR;
			sCode+= C_TAB + C_TAB + "IF NOT (pDataSets^[n].xEnable) THEN"  + C_CR;
			sCode+= C_TAB + C_TAB + C_TAB + "pDataSets^[n].xEnable := TRUE;"  + C_CR;
			sCode+= C_TAB + C_TAB + C_TAB + "pDataSets^[n].sDataSetName := sDataSetName;"  + C_CR;
			sCode+= C_TAB + C_TAB + C_TAB + "pDataSets^[n].dwDataSetMask := C_IEC61850_DATSETMASKE[n];"  + C_CR;
			sCode+= C_TAB + C_TAB + C_TAB + "pDataSets^[n].apDataSetRef := ADR(gaIEC61850_DataSetRef[gnIEC61850_NumsOfDataSetEntries]);"  + C_CR;
			sCode+= C_TAB + C_TAB + C_TAB + "pDataSets^[n].nNumsOfDataSetEntries := 1;"  + C_CR;
			sCode+= C_TAB + C_TAB + C_TAB + "tyMMS_DataExchange.wDataSetEntryIx := 0;"  + C_CR;
			sCode+= C_TAB + C_TAB + C_TAB + "nDataSetIx := n;"  + C_CR;
			sCode+= C_TAB + C_TAB + C_TAB + "EXIT;"  + C_CR;
			sCode+= C_TAB + C_TAB + "END_IF"  + C_CR;
			sCode+= C_TAB + "END_FOR"  + C_CR;
			sCode+= "END_IF"  + C_CR;
			sCode+= ""  + C_CR;
			sCode+= "(* Search the datapoint *)"  + C_CR;
			sCode+= "tyMMS_DataExchange.nDataSetIx := nDataSetIx;"  + C_CR;
			sCode+= "tyMMS_DataExchange.pRegisterInDataset := ADR(pDataSets^[nDataSetIx]);"  + C_CR;
			sCode+= "tyMMS_DataExchange.sParameter := sAttrName;"  + C_CR;
			sCode+= "IEC61850_String_Split(tyMMS_DataExchange);"  + C_CR;
			sCode+= ""  + C_CR;
			sCode+= "(* Call POU action *)" + C_CR;
			foreach (stcLogicalNodeDesciption stcLNDesc in _lLNInstanzen)
			{
				if (xIfElse)
				{
					xIfElse = false;
					// A FUNCTION has no access to the instance variables of the function block, so
					// the logical nodes are reached through the global device instance.
					sCode+= "IF (tyMMS_DataExchange.sCallLogicalNodeName = gfbIEC61850_LogicalDevice." + stcLNDesc.sInstanzName + ".sNodeName) THEN"  + C_CR;
				}
				else
				{
					sCode+= "ELSIF (tyMMS_DataExchange.sCallLogicalNodeName = gfbIEC61850_LogicalDevice." + stcLNDesc.sInstanzName + ".sNodeName) THEN"  + C_CR;
				}
				sCode+= C_TAB + "gfbIEC61850_LogicalDevice."  + stcLNDesc.sInstanzName + "._RegisterDataSet(tyMMS_DataExchange := tyMMS_DataExchange);"  + C_CR;
			}

			sCode+= "END_IF"  + C_CR;

			// The entry index is reset to 0 when a new data set is created and grows by one with
			// each registered attribute.
			sCode+= "tyMMS_DataExchange.wDataSetEntryIx := tyMMS_DataExchange.wDataSetEntryIx + 1;	(* Entry index in dataset*)"  + C_CR;

			return sCode;
		}

		/// <summary>
		/// Declares a data set function block: one last-value variable per triggering leaf
		/// attribute of each entry, plus xInitDone and the variables for received GOOSE attributes.
		/// As a side effect it fills _lLastValList, which Create_DS_FunctionBlock_Code reads.
		/// </summary>
		public string Create_DS_FunctionBlock_Dec(CdataSet cDataSet, ClogicalDevice Device)
		{
			string sCode = "";

			sCode+= "FUNCTION_BLOCK IEC61850_" + cDataSet.sName + C_CR;
			sCode+= "VAR_INPUT" + C_CR;
			sCode+= C_TAB + "pDataSet\t\t\t\t    : POINTER TO IEC61850_DatasetFB;" + C_CR;
			sCode+= "END_VAR" + C_CR;
			sCode+= "VAR" + C_CR;

			foreach (CdataSetEntry cDSEntry in cDataSet.gaDataSetEntries)
			{
				if (cDSEntry.tnSourceNodeRef != null)
				{
					// The entry is resolved against this device first. If that fails, the stored
					// source node is used instead.
					TreeNode tnNode = cDSEntry.GetRefObject(Device);
					if (tnNode == null)
					{
						tnNode = cDSEntry.tnSourceNodeRef;
					}
					GetLastVal(ref sCode, tnNode, cDSEntry, cDataSet, string.Empty);
				}
			}
			sCode+= C_TAB + "xInitDone					: BOOL;" + C_CR;

			// GOOSE receive variables are declared only when GOOSE is supported and at least one
			// GOOSE block exists, and only for mappings of the ATTRIBUTE kind.
			if ((CGlobal.gxSupportGOOSE) && (CGlobal.glGooseBlock.Count > 0))
			{
				sCode+= C_CR;
				sCode+= C_TAB + "(* GOOSE receive values *)" + C_CR;
				foreach (CgooseBlock.CGooseSubsciberMappingAttr MapAttr in cDataSet.glGooseRxNameList)
				{
					if (MapAttr.Enum_Type == CgooseBlock.ENUM_GOOSE_STRUCT_TYPE.ATTRIBUTE)
					{
						sCode+= C_TAB + MapAttr.Name + "			: " + MapAttr.VarType + ";" + C_CR;
					}
				}
			}

			sCode+= "END_VAR" + C_CR;
			return sCode;
		}

		/// <summary>
		/// Builds the data set function block body. On the first cycle it sets the trigger options
		/// and binds every last-value variable of this data set. On every cycle it checks each
		/// attribute that has a non-default trigger option against its last value.
		/// </summary>
		public string Create_DS_FunctionBlock_Code(CdataSet cDataSet, ClogicalDevice Device)
		{
			string sCode = "";
			List<CDSExtendedDA> lExtedDAList = new List<CDSExtendedDA>();
			int i = 0;

			sCode+= "IF NOT (xInitDone) THEN" + C_CR;
			sCode+= C_TAB + "(* Set Trigger-options *)" + C_CR;
			i = 0;
			foreach (CdataSetEntry cDSEntry in cDataSet.gaDataSetEntries)
			{
				if (cDSEntry.tnSourceNodeRef != null)
				{
					TreeNode tnNode = cDSEntry.GetRefObject(Device);
					if (tnNode == null)
					{
						tnNode = cDSEntry.tnSourceNodeRef;
					}
					GetTrgOpt(ref sCode, tnNode, cDSEntry, lExtedDAList, ref i);
				}
			}
			foreach (CDSLastVal cLastVal in _lLastValList)
			{
				if (cLastVal.DataSet == cDataSet)
				{
					// Every variable name starts with "_LastVal_", so taking the last two
					// characters is always possible. A name ending in "_f" binds to the f
					// attribute constant.
					if (cLastVal.VarName.Substring((cLastVal.VarName.Length - 2)) == "_f")
					{
						sCode+= C_TAB + "IEC61850_InitDSLastValPtr(pDataSet, ADR(" + cLastVal.VarName + "), '" + cLastVal.DataSetEntry.sMMSText + "', IEC61850_ATTR_NAME_f);" + C_CR;
					}
					else
					{
						sCode+= C_TAB + "IEC61850_InitDSLastValPtr(pDataSet, ADR(" + cLastVal.VarName + "), '" + cLastVal.DataSetEntry.sMMSText + "', IEC61850_ATTR_NAME_" + cLastVal.DataAttrRef.sName + ");" + C_CR;
					}
				}
			}
			sCode+= C_TAB + "xInitDone := TRUE;" + C_CR;
			sCode+= "END_IF" + C_CR;
			sCode+= C_CR;

			foreach (CDSExtendedDA cExDA in lExtedDAList)
			{
				// Links a trigger entry to its last-value variable by attribute object identity,
				// taking the first match over all data sets declared so far.
				CDSLastVal cLastVal = _lLastValList.Find(delegate (CDSLastVal x) { return x.DataAttrRef == cExDA.DataAttr; });
				if (!string.IsNullOrEmpty(cExDA.DataAttr.sTrgOpt))
				{
					if (!cExDA.DataAttr.xHasDefaultTrgOpt)
					{
						if (cLastVal != null)
						{
							sCode+= "IEC61850_CheckDataPoint(pDataSet, " + cExDA.Index + ", ADR(" + cLastVal.VarName + "));" + C_CR;
						}
					}
				}
			}
			sCode+= C_CR;

			return sCode;
		}

		/// <summary>
		/// Declares a GOOSE receive block named after the block and iIx. The source MAC must have
		/// at least 12 characters, split into six byte pairs. For example, 0A1B2C3D4E5F becomes
		/// [16#0A,16#1B,16#2C,16#3D,16#4E,16#5F]. A shorter MAC gives an empty string and no block.
		/// </summary>
		public string Create_GCB_FunctionBlock_Dec(CgooseBlock cGCB, int iIx)
		{
			string sCode = "16#UU,16#VV,16#WW,16#XX,16#YY,16#ZZ";
			string sHeader = "";

			if (cGCB.sSrcMAC.Length >= 12)
			{
				// As long as the MAC holds hex digits, an inserted pair can never contain one of
				// the placeholder letters U to Z, so later Replace calls cannot touch earlier
				// pairs.
				sCode = sCode.Replace("UU", cGCB.sSrcMAC.Substring(0, 2));
				sCode = sCode.Replace("VV", cGCB.sSrcMAC.Substring(2, 2));
				sCode = sCode.Replace("WW", cGCB.sSrcMAC.Substring(4, 2));
				sCode = sCode.Replace("XX", cGCB.sSrcMAC.Substring(6, 2));
				sCode = sCode.Replace("YY", cGCB.sSrcMAC.Substring(8, 2));
				sCode = sCode.Replace("ZZ", cGCB.sSrcMAC.Substring(10, 2));

				sHeader += "FUNCTION_BLOCK IEC61850_RxGCB_" + cGCB.sName + "_" + iIx.ToString() + C_CR;
				sHeader += "VAR" + C_CR;
				sHeader += C_TAB + "xInitDone					: BOOL;" + C_CR;
				sHeader += C_TAB + "aSrcMac					: ARRAY[0..5] OF BYTE :=[" + sCode + "];" + C_CR;
				// The application ID text is inserted unchanged as the WORD initialiser.
				sHeader += C_TAB + "wAPPID					: WORD :=" + cGCB.sAppl_ID + ";" + C_CR;
				sHeader += C_TAB + "sGoID					: STRING := '" + cGCB.sGooseID + "';" + C_CR;
				sHeader += C_TAB + "byTemp					: BYTE;" + C_CR;
				sHeader += "END_VAR" + C_CR;
			}
			return sHeader;
		}

		/// <summary>
		/// Builds the receive body. The adapter is initialised once. Each new message whose APPID
		/// and GoID both match is decoded attribute by attribute, following subscriber mapping list
		/// order.
		/// </summary>
		public string Create_GCB_FunctionBlock_Code(CgooseBlock cGCB)
		{
			string sCode = "";

			sCode+= "IF NOT (xInitDone) THEN" + C_CR;
			sCode+= C_TAB + "IEC61850_GooseManager.InitAdapter(aSrcMac := aSrcMac, nSrcMasterIx := " + cGCB.nSrcMasterIx + ");" + C_CR;
			sCode+= C_TAB + "xInitDone := TRUE;" + C_CR;
			sCode+= "END_IF" + C_CR;
			sCode+= "" + C_CR;
			sCode+= "IF (IEC61850_GooseManager.tyGOOSEMsg.xNewData) THEN" + C_CR;
			sCode+= C_TAB + "(* Check new GOOSE message *)" + C_CR;
			sCode+= C_TAB + "IF ((IEC61850_GooseManager.tyGOOSEMsg.wAPPID = wAPPID) AND (IEC61850_GooseManager.tyGOOSEMsg.sGoID = sGoID)) THEN" + C_CR;
			sCode+= C_TAB + C_TAB + "(* Get new data *)" + C_CR;
			if (cGCB.xSubscriber)
			{
				foreach (CgooseBlock.CGooseSubsciberMappingAttr MapAttr in cGCB.glSubsMappingList)
				{
					if (MapAttr.Enum_Type == CgooseBlock.ENUM_GOOSE_STRUCT_TYPE.ATTRIBUTE)
					{
						// An attribute with no mapped variable is still decoded, into byTemp with
						// size 0, so the decode sequence keeps one call per ATTRIBUTE mapping.
						if (string.IsNullOrEmpty(MapAttr.VarName))
						{
							sCode+= C_TAB + C_TAB + "IEC61850_GooseDecodeData(ADR(byTemp), 0, ADR(IEC61850_GooseManager.tyGOOSEMsg));				//" + MapAttr.Name.Replace("_", ".") + C_CR;
						}
						else
						{
							sCode+= C_TAB + C_TAB + "IEC61850_GooseDecodeData(ADR(" + MapAttr.VarName + "), SizeOf(" + MapAttr.VarName + "), ADR(IEC61850_GooseManager.tyGOOSEMsg));		//" + MapAttr.Name.Replace("_", ".") + C_CR;
						}
					}
				}
			}
			sCode+= C_TAB + "END_IF" + C_CR;
			sCode+= "END_IF" + C_CR;

			return sCode;
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Returns enough spaces to pad the text to 30 characters. "xInitDone" (9 characters) gets
		/// 21 spaces, and text of 30 or more characters gets none.
		/// </summary>
		private string GetTab(string sText)
		{
			string sVarTab = "";

			for (int i = sText.Length; i < 30; i++)
			{
				sVarTab += " ";
			}
			return sVarTab;
		}

		/// <summary>
		/// Recursively walks an entry's attribute tree. Each leaf that is a data attribute with the
		/// entry's functional constraint and a non-empty trigger option gets one last-value
		/// variable. Enumerated types use the generic enumerated type.
		/// </summary>
		private void GetLastVal(ref string sCode, TreeNode tnNode, CdataSetEntry clsEntry, CdataSet cDataSet, string sSubName)
		{
			if (tnNode.Nodes.Count == 0)
			{
				if (tnNode is CdataAttribute)
				{
					if ((tnNode as CdataAttribute).sFC == clsEntry.sFunctionalConstraint)
					{
						CdataAttribute clsDA = tnNode as CdataAttribute;
						if (!string.IsNullOrEmpty(clsDA.sTrgOpt))
						{
							// The name joins the MMS text with "$$" turned into "_", the names of
							// the enclosing attribute nodes, and the leaf name unless the MMS text
							// already ends with it. Entry MMXU1$$MX$$TotW with leaf f under mag
							// gives _LastVal_MMXU1_MX_TotW_mag_f.
							string sVarName = "_LastVal_" + clsEntry.sMMSText.Replace("$$", "_") + sSubName + (clsEntry.sMMSText.EndsWith(clsDA.sName) ? "" : "_" + clsDA.sName);
							_lLastValList.Add(new CDSLastVal(cDataSet, clsEntry, clsDA, sVarName));
							if (CXML61850Description.GetEnum(clsDA.sType) != null)
							{
								sCode+= C_TAB + sVarName + "			: tyIEC61850_AT_ENUMERATED;"  + C_CR;
							}
							else
							{
								sCode+= C_TAB + sVarName + "			: tyIEC61850_AT_" + clsDA.sType + ";" + C_CR;
							}
						}
					}
				}
			}
			else
			{
				// Only inner nodes that are data attributes add to the name path. Every child is
				// then cast to CdataAttribute, so a child of another type throws
				// InvalidCastException.
				if (tnNode is CdataAttribute)
				{
					sSubName = sSubName + "_" + (tnNode as CdataAttribute).sName;
				}

				foreach (CdataAttribute cClLnObject in tnNode.Nodes)
				{
					GetLastVal(ref sCode, cClLnObject, clsEntry, cDataSet, sSubName);
				}
			}
		}

		/// <summary>
		/// Recursively assigns trigger indexes to leaf attributes that match the entry's functional
		/// constraint. Children are visited from last to first, and nIx counts every matching leaf,
		/// including those with no trigger option. Only leaves with a trigger option emit a
		/// SetTrgOpt call and are recorded.
		/// </summary>
		private void GetTrgOpt(ref string sCode, TreeNode tnNode, CdataSetEntry clsEntry, List<CDSExtendedDA> lExtendedDAList, ref int nIx)
		{
			string sTrgOpt = string.Empty;

			if (tnNode.Nodes.Count == 0)
			{
				if (tnNode is CdataAttribute)
				{
					if ((tnNode as CdataAttribute).sFC == clsEntry.sFunctionalConstraint)
					{
						CdataAttribute clsDA = tnNode as CdataAttribute;
						if (!string.IsNullOrEmpty(clsDA.sTrgOpt))
						{
							// A leading NUL character counts as no trigger option. Only the texts
							// dchg, qchg and dupd map to the named constants.
							if (clsDA.sTrgOpt[0] == '\0')
							{
								sTrgOpt = "IEC61850_TRGOPT_NONE";
							}
							else if (clsDA.sTrgOpt == "dchg")
							{
								sTrgOpt = "IEC61850_TRGOPT_DCHG";
							}
							else if (clsDA.sTrgOpt == "qchg")
							{
								sTrgOpt = "IEC61850_TRGOPT_QCHG";
							}
							else if (clsDA.sTrgOpt == "dupd")
							{
								sTrgOpt = "IEC61850_TRGOPT_DUPD";
							}
							sCode+= C_TAB + "IEC61850_SetTrgOpt(pDataSet, " + nIx + ", " + sTrgOpt + ");	(* " + clsEntry.sMMSText + "$$" + clsDA.sName + " *)" + C_CR;
							lExtendedDAList.Add(new CDSExtendedDA(clsEntry, clsDA, nIx));
						}
						// Counting every matching leaf keeps the indexes aligned with leaf
						// positions. Leaves a, b, c under one node get 2, 1 and 0, because they
						// are visited c, b, a.
						nIx++;
					}
				}
			}
			else
			{
				for (int i = (tnNode.Nodes.Count - 1); i >= 0; i--)
				{
					GetTrgOpt(ref sCode, tnNode.Nodes[i], clsEntry, lExtendedDAList, ref nIx);
				}
			}
		}
		#endregion

		#region Nested Classes
		/// <summary>
		/// Pairs a generated last-value variable with its data set, entry and attribute, so the
		/// code generator can bind it at init and find it again when checking data points.
		/// </summary>
		private class CDSLastVal
		{
			public CdataSet DataSet { get; set; }
			public CdataSetEntry DataSetEntry { get; set; }
			public CdataAttribute DataAttrRef { get; set; }
			public string VarName { get; set; }

			public CDSLastVal(CdataSet cDataSet, CdataSetEntry cDataSetEntry, CdataAttribute cDataAttrRef, string sVarName)
			{
				DataSet = cDataSet;
				DataSetEntry = cDataSetEntry;
				DataAttrRef = cDataAttrRef;
				VarName = sVarName;
			}
		}

		/// <summary>
		/// Records the data set index given to an attribute that has a trigger option, used to emit
		/// its per cycle data point check.
		/// </summary>
		private class CDSExtendedDA
		{
			public CdataSetEntry DataSetEntry { get; set; }
			public CdataAttribute DataAttr { get; set; }
			public int Index { get; set; }

			public CDSExtendedDA(CdataSetEntry cDataSetEntry, CdataAttribute cDataAttr, int iIndex)
			{
				DataSetEntry = cDataSetEntry;
				DataAttr = cDataAttr;
				Index = iIndex;
			}
		}
		#endregion

		#region Nested Structs
		/// <summary>
		/// Holds the instance name and the function block type name of one logical node, as set by
		/// the constructor.
		/// </summary>
		private struct stcLogicalNodeDesciption
		{
			public string sInstanzName;
			public string sTyp;
		}
		#endregion
	}
}
