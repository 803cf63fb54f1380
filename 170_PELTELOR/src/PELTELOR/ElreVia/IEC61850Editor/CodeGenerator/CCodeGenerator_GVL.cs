/*
 * Builds IEC 61131-3 structured-text declarations for a global variable list from the
 * configurator's shared static state, returning them as one string. GenerateGlobalVars reads
 * dataset, attribute-mapping and GOOSE subscriber lists held in static fields elsewhere, and wraps
 * the declarations in a VAR_GLOBAL ... END_VAR block. The two private builders each scan the
 * server's property list by property name and return declaration lines for clock synchronisation
 * and for accepted IP addresses. DSEntryCount recursively walks tree nodes to count them.
 */
using System;

namespace PELTELOR.ElreVia.IEC61850Editor.CodeGenerator
{
    class CCodeGenerator_GVL
    {
        private const string C_GVL_NAME = "IEC61850_GeneratedGVL";
        private const string C_TAB = "\t";
        private const string C_CR = "\n";

        /// <summary>
        /// Output is built by plain string concatenation in a fixed order: header comments, the
        /// logical-device instance, monitor/control variables, then GOOSE subscriber variables. The
        /// cServer argument is not read here.
        /// </summary>
        public string GenerateGlobalVars(IEC60870_Stack.IEC61850Class.CServer cServer)
        {
            string s = "";
            int count = 50;
            int cTemp = 0;
            int nTemp = 0;

            #region Calculate Size for GVLs
            // For each dataset, cTemp starts at its entry count and grows by every node under each
            // entry's source node. Example: 3 entries, each source node with 2 childless children,
            // gives cTemp = 3 + 6 = 9.
            foreach (IEC60870_Stack.IEC61850Class.DataSet.CdataSet actDataSet in IEC60870_Stack.Misc.CGlobal.glDataSet)
            {
                cTemp = actDataSet.gaDataSetEntries.Count;
                for (int i = 0; i < actDataSet.gaDataSetEntries.Count; i++)
                {
                    foreach (System.Windows.Forms.TreeNode temp in actDataSet.gaDataSetEntries[i].tnSourceNodeRef.Nodes)
                    {
                        DSEntryCount(temp, ref cTemp);
                    }
                }
                // count is never reset between datasets, so it never drops below 50 or below any
                // earlier dataset's size. With cTemp = 9 it stays 50, and nTemp grows by 50.
                count = Math.Max(count, cTemp);
                nTemp = nTemp + count;
            }
            #endregion
            // Adds 50 per dynamic dataset. The setting is parsed with Convert.ToInt32, so a
            // non-numeric value throws a FormatException.
            nTemp = nTemp + Convert.ToInt32(IEC60870_Stack.Misc.CGlobal.gsDynamicDSSize) * 50;
            s = s + "(* Generated on: " + System.DateTime.Now.ToString() + " *)\n";
            s = s + "(* IEC61850 Configurator version: V2.0.0 - 2013-10-14 *)\n";
            s = s + "\n";
            s = s + "VAR_GLOBAL\n";
            s = s + "\tgfbIEC61850_LogicalDevice: IEC61850_LogicalDeviceFB;\n";

            #region Attribute Monitoring/Control
            foreach (IEC60870_Stack.Misc.CGlobal.stcAttributeValue attributeValue in CCodeGenerator_LNode._lAttrValueList)
            {
                // The length test must come before Substring(0, 1), which would throw on an empty
                // name. Names starting with "%" are skipped, since in IEC 61131-3 that prefix
                // marks directly addressed variables that need no declaration.
                if (attributeValue.xMonCreateVar && (attributeValue.sMonVarName.Length != 0) && (attributeValue.sMonVarName.Substring(0, 1) != "%"))
                {
                    // Types known as enumerations map to an upper-cased name with hyphens turned
                    // into underscores, so "abc-def" becomes IEC61850_ENUM_DA_ABC_DEF. Any other
                    // type gets the tyIEC61850_AT_ prefix with its case unchanged.
                    if (IEC60870_Stack.SpeichernLaden.CXML61850Description.GetEnum(attributeValue.sVarType) != null)
                        s = s + "\t" + attributeValue.sMonVarName + "\t\t\t: IEC61850_ENUM_DA_" + attributeValue.sVarType.ToUpper().Replace("-", "_") + ";\n";
                    else
                        s = s + "\t" + attributeValue.sMonVarName + "\t\t\t: tyIEC61850_AT_" + attributeValue.sVarType + ";\n";
                }
                if (attributeValue.xCtlCreateVar && (attributeValue.sCtlVarName.Length != 0) && (attributeValue.sCtlVarName.Substring(0, 1) != "%"))
                {
                    if (IEC60870_Stack.SpeichernLaden.CXML61850Description.GetEnum(attributeValue.sVarType) != null)
                        s = s + "\t" + attributeValue.sCtlVarName + "\t\t\t: IEC61850_ENUM_DA_" + attributeValue.sVarType.ToUpper().Replace("-", "_") + ";\n";
                    else
                        s = s + "\t" + attributeValue.sCtlVarName + "\t\t\t: tyIEC61850_AT_" + attributeValue.sVarType + ";\n";
                }
            }
            #endregion

            foreach (IEC61850Editor.IEC60870_Stack.IEC61850Class.GOOSE.CgooseBlock CGooseElem in IEC60870_Stack.Misc.CGlobal.glGooseBlock)
            {
                foreach (IEC61850Editor.IEC60870_Stack.IEC61850Class.GOOSE.CgooseBlock.CGooseSubsciberMappingAttr gooseSubscriberElement in CGooseElem.glSubsMappingList)
                {
                    // Only mappings of kind ATTRIBUTE with a non-empty name are declared. VarType
                    // is emitted verbatim as the structured-text type.
                    if (gooseSubscriberElement.VarName != string.Empty && gooseSubscriberElement.VarName != null && gooseSubscriberElement.Enum_Type == IEC61850Editor.IEC60870_Stack.IEC61850Class.GOOSE.CgooseBlock.ENUM_GOOSE_STRUCT_TYPE.ATTRIBUTE)
                    {
                        s = s + "\t" + gooseSubscriberElement.VarName + "\t\t\t: " + gooseSubscriberElement.VarType + ";\n";
                    }
                }
            }

            s = s + "END_VAR\n";
            return s;
        }

        private string CreateGlobalVarForTimeSync(IEC60870_Stack.IEC61850Class.CServer Server)
        {
            string s = "";
            string NTP_UtcOffset = "0";
            string NTP_DST_MODE = "0";
            string NTP_RequestResponseTime = "t#50ms";

            // Only the first property named sClockSync is used. The loop breaks after it, and
            // values other than SNTP or NTP keep the defaults.
            foreach (IEC60870_Stack.IEC61850Class.CiecClassProperty property in Server.lProperties)
            {
                if (property.gtyXMLSave.sName == "sClockSync")
                {
                    string timeSync = property.gtyValue.sValue;
                    if (timeSync == "SNTP")
                    {
                        // The property list is scanned again from the start, so the related
                        // settings may appear anywhere in it. Later duplicates overwrite earlier
                        // ones.
                        foreach (IEC60870_Stack.IEC61850Class.CiecClassProperty prop in Server.lProperties)
                        {
                            if (prop.gtyXMLSave.sName == "sClockSync_Property_01")
                            {
                                NTP_UtcOffset = prop.gtyValue.sValue;
                            }
                            else if (prop.gtyXMLSave.sName == "sClockSync_Property_02")
                            {
                                NTP_DST_MODE = prop.gtyValue.sValue;
                            }
                        }
                    }
                    else if (timeSync == "NTP")
                    {
                        foreach (IEC60870_Stack.IEC61850Class.CiecClassProperty prop in Server.lProperties)
                        {
                            if (prop.gtyXMLSave.sName == "sClockSync_Property_01")
                            {
                                NTP_UtcOffset = prop.gtyValue.sValue;
                            }
                            else if (prop.gtyXMLSave.sName == "sClockSync_Property_02")
                            {
                                NTP_DST_MODE = prop.gtyValue.sValue;
                            }
                            else if (prop.gtyXMLSave.sName == "sClockSync_Property_04")
                            {
                                // The stored value is taken as milliseconds, so "200" becomes the
                                // TIME literal t#200ms.
                                NTP_RequestResponseTime = "t#" + prop.gtyValue.sValue + "ms";
                            }
                        }
                    }
                    break;
                }
            }

            #region SNTP/NTP
            s = s + "\tgtIEC61850_NTP_RequestResponseTime\t: TIME := " + NTP_RequestResponseTime + ";\n";
            s = s + "\tgtIEC61850_NTP_UpdateIntervall\t\t: TIME := t#60s;\n";
            s = s + "\tgtIEC61850_NTP_WatchdogTime\t\t\t: TIME := t#10m;\n";
            // UtcOffset and DST mode are inserted as raw text, so their stored strings must
            // already be valid SINT and INT literals.
            s = s + "\tgsiIEC61850_CLOCK_TimeZone\t\t\t: SINT := " + NTP_UtcOffset + ";\n";
            s = s + "\tgnIEC61850_CLOCK_DST_Mode\t\t\t    : INT := " + NTP_DST_MODE + ";\n";
            s = s + "\tgxIEC61850_ClockBy_SNTP\t\t\t\t: BOOL;\n";
            s = s + "\tgxIEC61850_Clock_SyncOk\t\t\t\t: BOOL; (* TRUE, wenn die Synchronistaion der IEC-Clock erfolgreich war *)\n";
            s = s + "\tgdtIEC61850_Clock_DT\t\t\t\t    : DT; (* die zuletzt aus dem RTC-Modul ausgelesene Zeit als IEC61131 Datentyp DT *)\n";
            s = s + "\tgIEC61850SyncTime\t\t\t\t\t    : TIME;\n";
            // The flag is TRUE exactly when GOOSE support is off.
            s = s + "\tgxIEC61850_ControllerHardware872\t    : BOOL := " + (IEC60870_Stack.Misc.CGlobal.gxSupportGOOSE ? "FALSE" : "TRUE") + ";\n";
            #endregion
            return s;
        }

        private string CreateGlobalVarForAccepedIPs(IEC60870_Stack.IEC61850Class.CServer Server)
        {
            string s = "";
            string AllowedIP_01 = "0.0.0.0";
            string AllowedIP_02 = "0.0.0.0";
            string AllowedIP_03 = "0.0.0.0";
            string AllowedIP_04 = "0.0.0.0";
            string AllowedIP_05 = "0.0.0.0";

            foreach (IEC60870_Stack.IEC61850Class.CiecClassProperty property in Server.lProperties)
            {
                if (property.gtyXMLSave.sName == "sAllowedIP_01")
                {
                    AllowedIP_01 = property.gtyValue.sValue;
                }
                else if (property.gtyXMLSave.sName == "sAllowedIP_02")
                {
                    AllowedIP_02 = property.gtyValue.sValue;
                }
                else if (property.gtyXMLSave.sName == "sAllowedIP_03")
                {
                    AllowedIP_03 = property.gtyValue.sValue;
                }
                else if (property.gtyXMLSave.sName == "sAllowedIP_04")
                {
                    AllowedIP_04 = property.gtyValue.sValue;
                }
                else if (property.gtyXMLSave.sName == "sAllowedIP_05")
                {
                    AllowedIP_05 = property.gtyValue.sValue;
                }
            }

            #region Accepted IPs
            // Values are inserted between single quotes without escaping, so a stored value
            // containing a quote would break the array literal.
            s = s + "\tgIEC61850_AcceptedIPs\t\t\t: ARRAY[1..5] OF STRING := ['" + AllowedIP_01 + "','" + AllowedIP_02 + "','" + AllowedIP_03 + "','" + AllowedIP_04 + "','" + AllowedIP_05 + "'];\n";
            #endregion
            return s;
        }

        /// <summary>
        /// Counts the node itself plus every descendant, depth-first. A node with two children, one
        /// of which has a child, adds 4 to nCount.
        /// </summary>
        private void DSEntryCount(System.Windows.Forms.TreeNode tnMainNode, ref int nCount)
        {
            nCount++;
            if (tnMainNode.GetType().Name == "CdataAttribute")
            {
                IEC60870_Stack.IEC61850Class.CdataAttribute cMainNode = (IEC60870_Stack.IEC61850Class.CdataAttribute)(object)tnMainNode;
            }

            foreach (System.Windows.Forms.TreeNode tn in tnMainNode.Nodes)
            {
                DSEntryCount(tn, ref nCount);
            }
        }
    }
}
