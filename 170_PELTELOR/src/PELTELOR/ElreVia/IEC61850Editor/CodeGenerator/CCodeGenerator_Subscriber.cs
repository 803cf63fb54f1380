/*
 * Generates the IEC 61131-3 source text for a subscriber program and its Init method from the
 * GOOSE blocks flagged as subscribers, then creates both objects in the project. Declaration sizes
 * the subscriber and data-point arrays and embeds one initialiser per subscriber, built by
 * Get_SubscriberInit. Code emits a first-cycle block that registers MAC adapters and the
 * subscriber array with the GOOSE manager and then calls Init. Init_Code points each subscriber at
 * its own slice of the shared data-point array, using Get_InitDataPoint and GetMMSType. Every
 * builder filters the list with the same predicate and walks it in list order, so array index k
 * refers to the same block in all of them.
 */
namespace PELTELOR.ElreVia.IEC61850Editor.CodeGenerator
{
    using System.Collections.Generic;
    using System.Linq;
    using PELTELOR.ElreVia.IEC61850Editor.ElreVia;
    using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class.GOOSE;

    /// <summary>   A ccode generator subscriber. </summary>
    class CCodeGenerator_Subscriber
    {
        #region Auto generation        
        /// <summary>	Generate code. </summary>
        public void GenerateCode(int hProjectHandle, System.Guid guidAppl, System.Guid guidToolsFolder, List<CgooseBlock> lGooseBlock)
        {
            System.Guid guidPOU;
            // The POU must exist first, because the GUID it returns is the parent under which the
            // Init method is created.
            guidPOU = CObjHelper.CreatePOU(hProjectHandle, guidAppl, guidToolsFolder, "prgIEC61850Subscriber", Declaration(lGooseBlock), Code(lGooseBlock));
            CObjHelper.CreatePOUMethod(hProjectHandle, guidPOU, "Init", Init_Declaration(lGooseBlock), Init_Code(lGooseBlock));
        }

        /// <summary>	Declarations. </summary>
        /// <returns>	A string. </returns>
        private string Declaration(List<CgooseBlock> lGooseBlock)
        {
            string sDecl = string.Empty;
            int nObjCnt = 0;
            // Every mapping entry takes one data-point slot, structure start and stop markers
            // included, so this sum equals the number of aDataPoints entries that Init_Code
            // writes; for example, subscribers with 3 and 2 mappings give C_MAX_DATAPOINTS = 5.
            foreach (CgooseBlock o in lGooseBlock.FindAll(x => x.xSubscriber == true))
            {
                nObjCnt += o.glSubsMappingList.Count;
            }

            sDecl += "PROGRAM prgIEC61850Subscriber\n";
            sDecl += "VAR CONSTANT\n";
            sDecl += "    C_MAX_DATAPOINTS                   \t\t: DWORD := " + nObjCnt.ToString() + ";\n";
            // The subscriber count must match the number of initialisers from Get_SubscriberInit;
            // every subscriber yields one initialiser, so the two agree.
            sDecl += "    C_MAX_SUBSCRIBER\t\t\t\t\t\t: WORD := " + (lGooseBlock.Count(x => x.xSubscriber == true))  + "; \n";
            sDecl += "END_VAR\n";
            sDecl += "VAR\n";
            // xInit starts TRUE, so the generated initialisation block in Code runs on the first
            // cycle only.
            sDecl += "    xInit\t\t\t\t\t\t\t\t\t: BOOL := TRUE;\n";
            sDecl += "    wIx\t\t\t\t\t\t\t\t\t    : WORD;\n";
            // The initialiser list is placed inside the array literal as one parenthesised element
            // per subscriber, in list order.
            sDecl += "    afbSubscriber\t\t\t\t\t\t\t: ARRAY [1..C_MAX_SUBSCRIBER] OF fbIEC61850_Subscriber := [" + Get_SubscriberInit(lGooseBlock) + "];\n";
            sDecl += "    aDataPoints\t\t\t\t\t\t\t  \t: ARRAY [1..C_MAX_DATAPOINTS] OF tyIEC61850_SubsDataPoint;\n";
            sDecl += "END_VAR\n";

            return sDecl;
        }

        /// <summary>	Codes. </summary>
        /// <returns>	A string. </returns>
        private string Code(List<CgooseBlock> lGooseBlock)
        {
            // nIx counts from 1 to match the 1-based afbSubscriber array and advances once per
            // subscriber, so each InitAdapter call reads the MAC that Get_SubscriberInit assigned
            // to the same element.
            int nIx = 1;
            string sCode = string.Empty;

            sCode += "(* ####################### Initialize ####################### *)\n";
            sCode += "IF (xInit) THEN\n";
            sCode += "    xInit := FALSE;\n";

            foreach (CgooseBlock o in lGooseBlock.FindAll(x => x.xSubscriber == true))
            {
                sCode += "    IEC61850_GooseManager.InitAdapter(aSrcMac := afbSubscriber[" + (nIx++).ToString() + "].aSrcMac, nSrcMasterIx := " + o.nSrcMasterIx + ");\n";
            }

            // The manager receives the array address and count only after the adapters are set up,
            // and Init() then attaches the data points before the cyclic loop below calls each
            // subscriber.
            sCode += "    IEC61850_GooseManager.pafbSubscriber := ADR(afbSubscriber);\n";
            sCode += "    IEC61850_GooseManager.wSubscriberCnt := C_MAX_SUBSCRIBER;\n";
            sCode += "    Init();\n";
            sCode += "END_IF\n";
            sCode += "\n";
            sCode += "(* Call all Subscriber *)\n";
            // This loop runs on every cycle, including the first one, right after initialisation.
            sCode += "FOR wIx := 1 TO C_MAX_SUBSCRIBER DO\n";
            sCode += "    afbSubscriber[wIx]();\n";
            sCode += "END_FOR\n";
            return sCode;
        }

        /// <summary>	Gets a subscriber initialize. </summary>
        ///
        /// <returns>	The subscriber initialize. </returns>
        private string Get_SubscriberInit(List<CgooseBlock> lGooseBlock)
        {
            string sInit = string.Empty;
            foreach (CgooseBlock o in lGooseBlock.FindAll(x => x.xSubscriber == true))
            {
                // The MAC is taken as 12 hex characters without separators; each pair becomes one
                // byte literal, e.g. "0123456789AB" gives 16#01,16#23,16#45,16#67,16#89,16#AB.
                // Shorter or missing values leave the MAC uninitialised but still produce an entry.
                string sMacInit = string.Empty;
                if (o.sSrcMAC != null && o.sSrcMAC.Length >= 12)
                {
                    string sMacAdr = "16#UU,16#VV,16#WW,16#XX,16#YY,16#ZZ";
                    sMacAdr = sMacAdr.Replace("UU", o.sSrcMAC.Substring(0, 2));
                    sMacAdr = sMacAdr.Replace("VV", o.sSrcMAC.Substring(2, 2));
                    sMacAdr = sMacAdr.Replace("WW", o.sSrcMAC.Substring(4, 2));
                    sMacAdr = sMacAdr.Replace("XX", o.sSrcMAC.Substring(6, 2));
                    sMacAdr = sMacAdr.Replace("YY", o.sSrcMAC.Substring(8, 2));
                    sMacAdr = sMacAdr.Replace("ZZ", o.sSrcMAC.Substring(10, 2));
                    sMacInit = ", aSrcMac := [" + sMacAdr + "]";
                }
                // The comma is prepended only when something was already appended, so a single
                // subscriber yields one element with no leading separator. sAppl_ID is emitted
                // after 16#, so it is read as a hexadecimal literal. sGooseID is wrapped in single
                // quotes as a string literal.
                sInit += (string.IsNullOrEmpty(sInit) ? "" : ",") + "(wAPPID := 16#" + o.sAppl_ID + ", sGoID := '" + o.sGooseID + "'" + sMacInit + ")";
            }

            return sInit;
        }

        /// <summary>	Init declaration. </summary>
        ///
        /// <returns>	A string. </returns>
        private string Init_Declaration(List<CgooseBlock> lGooseBlock)
        {
            string declaration = string.Empty;

            // The declaration is fixed and declares no inputs; Init works on the POU's own
            // afbSubscriber and aDataPoints arrays.
            declaration = "METHOD Init\n";
            declaration += "VAR_INPUT\n";
            declaration += "END_VAR\n";

            return declaration;
        }

        /// <summary>	Init code. </summary>
        ///
        /// <returns>	A string. </returns>
        private string Init_Code(List<CgooseBlock> lGooseBlock)
        {
            string code = "//Initialize of all datapoints\n\n";
            int nIx = 1;
            // sDPIx is the running 1-based position in aDataPoints, shared across all subscribers,
            // and Get_InitDataPoint advances it by one per mapping. Each subscriber's paObjList
            // therefore points at the first slot of its own contiguous run: with 3 and 2 mappings,
            // subscriber 1 starts at aDataPoints[1] and uses slots 1 to 3, and subscriber 2 starts
            // at aDataPoints[4] and uses slots 4 to 5.
            int sDPIx = 1;
            foreach (CgooseBlock tyObject in lGooseBlock.FindAll(x => x.xSubscriber == true))
            {
                code += "//######################### " + tyObject.sName + " ##########################\n";
                // paObjList is set before the mapping loop advances sDPIx, so it captures the
                // first slot of this subscriber's run.
                code += "afbSubscriber[" + nIx.ToString() + "].paObjList := ADR(aDataPoints[" + sDPIx.ToString() + "]);\n";
                code += "afbSubscriber[" + nIx.ToString() + "].wObjNums := " + tyObject.glSubsMappingList.Count + ";\n";

                foreach (CgooseBlock.CGooseSubsciberMappingAttr glMap in tyObject.glSubsMappingList)
                {
                    code += Get_InitDataPoint(glMap, ref sDPIx);
                }

                code += "\n";
                nIx++;
            }

            return code;
        }

        /// <summary>	Gets an initialize data point. </summary>
        ///
        /// <param name="sDPIx">		 	[in,out] Index of the next data point.	</param>
        /// <returns>	The initialize data point. </returns>
        private string Get_InitDataPoint(CgooseBlock.CGooseSubsciberMappingAttr tyGooseNameList, ref int sDPIx)
        {
            // The index is taken and incremented for every mapping whatever its kind, which keeps
            // the slot count aligned with the sum computed in Declaration.
            string sCode = "aDataPoints[" + (sDPIx++).ToString() + "] := funIEC61850_Subs_InitDatapoint(";

            switch (tyGooseNameList.Enum_Type)
            {

                // normal attribute
                case CgooseBlock.ENUM_GOOSE_STRUCT_TYPE.ATTRIBUTE:
                    // An attribute without a variable name is registered with a zero address and
                    // zero size, while a named one passes ADR and SIZEOF of that variable.
                    if (string.IsNullOrEmpty(tyGooseNameList.VarName))
                    {
                        // The trailing line comment shows the mapping name with underscores turned
                        // into dots; for example, "LLN0_Mod_stVal" becomes "LLN0.Mod.stVal".
                        sCode += "ENUM61850_DataPoint_Type.ATTRIBUTE, 0, 0, " + GetMMSType(tyGooseNameList.OriginalType) + ");\t\t//" + tyGooseNameList.Name.Replace("_", ".");
                    }
                    else 
                    {
                        sCode += "ENUM61850_DataPoint_Type.ATTRIBUTE, ADR(" + tyGooseNameList.VarName + "), SIZEOF(" + tyGooseNameList.VarName + "),  " + GetMMSType(tyGooseNameList.OriginalType) + ");\t\t//" + tyGooseNameList.Name.Replace("_", ".");
                    }
                    break;

                // Start Struct Element
                case CgooseBlock.ENUM_GOOSE_STRUCT_TYPE.STRUCT_START:
                    // Structure start and stop markers have no storage and use the structure MMS
                    // type; they mark where a structure opens and closes in the ordered mapping
                    // list.
                    sCode += "ENUM61850_DataPoint_Type.START, 0, 0, IEC61850_MMS_TYPE_STRUCTURE);\t\t//" + tyGooseNameList.Name.Replace("_", ".");
                    break;

                // Close Struct Element
                case CgooseBlock.ENUM_GOOSE_STRUCT_TYPE.STRUCT_STOP:
                    sCode += "ENUM61850_DataPoint_Type.STOP, 0, 0, IEC61850_MMS_TYPE_STRUCTURE);\t\t//" + tyGooseNameList.Name.Replace("_", ".");
                    break;
            }

            sCode += "\n";

            return sCode;
        }

        /// <summary>	Gets the type of the MMS. </summary>
        ///
        /// <param name="sType">	The attribute type name. </param>
        /// <returns>	The MMS type. </returns>
        private string GetMMSType(string sType)
        {
            string mmsType = "";

            // Matching ignores case because the type name is upper-cased first, so "Int32u" maps
            // to IEC61850_MMS_TYPE_UINT.
            switch (sType.ToUpper())
            {
                case "BOOLEAN":
                    {
                        mmsType = "IEC61850_MMS_TYPE_BOOLEAN";
                        break;
                    }

                case "INT8":
                case "INT16":
                case "INT24":
                case "INT32":
                case "INT64":
                case "INT128":
                    {
                        mmsType = "IEC61850_MMS_TYPE_INT";
                        break;
                    }

                case "INT8U":
                case "INT16U":
                case "INT24U":
                case "INT32U":
                    {
                        mmsType = "IEC61850_MMS_TYPE_UINT";
                        break;
                    }

                case "FLOAT32":
                case "FLOAT64":
                    {
                        mmsType = "IEC61850_MMS_TYPE_FLOAT";
                        break;
                    }
                case "CHECK":
                case "QUALITY":
                case "OPTFLDS":
                case "TRGOPS":
                    {
                        mmsType = "IEC61850_MMS_TYPE_BITSTRING";
                        break;
                    }
                case "SPTACS":
                case "CHRPERRS":
                case "PERRS":
                case "DBPOS":
                case "TCMD":
                case "SPACSSPVENUM":
                case "CHAPERRSSPVENUM":
                case "RSPERCTEENUM":
                case "RSPERTMSENUM":
                case "STVALASSENUM":
                    {
                        mmsType = "IEC61850_MMS_TYPE_BITSTRING_";
                        break;
                    }
                case "ENTRYTIME":
                case "TIMESTAMP":
                    {
                        mmsType = "IEC61850_MMS_TYPE_UTCTIME";
                        break;
                    }
                case "OBJREF":
                case "VISSTRING32":
                case "VISSTRING64":
                case "VISSTRING65":
                case "VISSTRING129":
                case "VISSTRING255":
                    {
                        mmsType = "IEC61850_MMS_TYPE_VISSTRING";
                        break;
                    }

                case "OCTED64":
                case "OCTED255":
                case "OCTET64":
                case "OCTET255":
                    {
                        mmsType = "IEC61850_MMS_TYPE_OCTSTRING";
                        break;
                    }
                case "UNICODE255":
                    {
                        mmsType = "IEC61850_MMS_TYPE_MMSSTRING";
                        break;
                    }

                // These names, and any name not listed above, fall back to the integer MMS type.
                case "ENUM":
                case "STRUCT":
                case "CURRENCY":
                case "PHYCOMADDR":
                case "SVOPTFLDS":
                    mmsType = mmsType = "IEC61850_MMS_TYPE_INT";
                    break;

                default: mmsType = mmsType = "IEC61850_MMS_TYPE_INT";
                    break;

            }

            return mmsType;
        }
        #endregion
    }
}
