/*
 * Turns an IEC 61850 server model into generated structured-text objects in an open project:
 * folders, POUs with methods and properties, one task, a global variable list and values in a
 * parameter list. Derived classes implement GenerateCode(CServer), and the XML and TreeNode
 * overloads only convert their input and forward to it. Each protected Generate_* helper builds
 * one part of the output under a parent folder, passing _hProjectHandle and _guidAppl to every
 * CObjHelper call, so both fields must be set before any helper runs. ParameterlistChanged sizes
 * the library constants from the global data set and GOOSE lists and from server properties, using
 * GetCDCEntryCount to count how many attributes each data set entry expands to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Windows.Forms;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.GVLObject;

using PELTELOR.ElreVia.IEC61850Editor.ElreVia;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class.DataSet;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class.GOOSE;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.SpeichernLaden;

namespace PELTELOR.ElreVia.IEC61850Editor.CodeGenerator
{
    public abstract class CBaseCodeGenerator
    {
        /// <summary>
        /// Neither field is set in this class except through SetApplicationGUID; the derived
        /// GenerateCode fills them before calling the helpers.
        /// </summary>
        protected int _hProjectHandle;                          // handle to currently opened project
        protected Guid _guidAppl;                               // GUID of the application the plc configuration resides in

        public abstract void GenerateCode(CServer cServer);

        /// <summary>
        /// Builds a CServer from the XML project description and dispatches to the abstract
        /// overload.
        /// </summary>
        public void GenerateCode(XmlDocument XMLProjectFile)
        {
            CServer cServer = CXML61850Description.GetServerFromXML(XMLProjectFile);
            this.GenerateCode(cServer);
        }

        /// <summary>
        /// The "as" cast passes null to the abstract overload when the node is not a CServer.
        /// </summary>
        public void GenerateCode(TreeNode serverNode)
        {
            this.GenerateCode(serverNode as CServer);
        }

        /// <summary>
        /// Creates a "Logical Nodes" folder and, for each logical node of the device, a POU named
        /// IEC61850_ plus the node text, with six methods whose bodies come from
        /// CCodeGenerator_LNode.
        /// </summary>
        protected void Generate_LogicalNodeFolder(Guid guidParent, ClogicalDevice cDevice)
        {
            // Completes each method header that starts with "METHOD PUBLIC <name>", so every
            // generated method takes the MMS data exchange structure as its only VAR_IN_OUT
            // parameter.
            string sMethodDeclExtern = "\nVAR_IN_OUT\n\ttyMMS_DataExchange\t\t\t\t: tyIEC61850_MMS_DataExchange;\nEND_VAR";
            string sConditionalShow = "{attribute 'conditionalshow' := '3SLib_Developer'}\n";
            Guid pouLogicalNodeFolder = CObjHelper.CreateFolder(_hProjectHandle, "Logical Nodes", guidParent);
            CCodeGenerator_LNode lNodeGen = new CCodeGenerator_LNode();

            foreach (ClogicalNode ln in cDevice.Nodes)
            {
                Guid pou = CObjHelper.CreatePOU(_hProjectHandle, _guidAppl, pouLogicalNodeFolder, "IEC61850_" + ln.Text, lNodeGen.Create_Declaration(ln), lNodeGen.Create_NodePRG(ln, false));
                CObjHelper.CreatePOUMethod(_hProjectHandle, pou, "_RegisterDataSet", sConditionalShow + "METHOD PUBLIC _RegisterDataSet" + sMethodDeclExtern, lNodeGen.Create_Action_RegisterDataSet(ln));
                CObjHelper.CreatePOUMethod(_hProjectHandle, pou, "GetDefinition", sConditionalShow + "METHOD PUBLIC GetDefinition" + sMethodDeclExtern, lNodeGen.Create_Action_GetDefinition(ln));
                CObjHelper.CreatePOUMethod(_hProjectHandle, pou, "GetValues", sConditionalShow + "METHOD PUBLIC GetValues" + sMethodDeclExtern, lNodeGen.Create_Action_GetValues(ln));
                CObjHelper.CreatePOUMethod(_hProjectHandle, pou, "GetDirectory", sConditionalShow + "METHOD PUBLIC GetDirectory" + sMethodDeclExtern, lNodeGen.Create_Action_GetDirectory(ln));
                CObjHelper.CreatePOUMethod(_hProjectHandle, pou, "SetValues", sConditionalShow + "METHOD PUBLIC SetValues" + sMethodDeclExtern, lNodeGen.Create_Action_SetValues(ln));
                CObjHelper.CreatePOUMethod(_hProjectHandle, pou, "Report", sConditionalShow + "METHOD PUBLIC Report" + sMethodDeclExtern, lNodeGen.Create_Action_Report(ln));
                // Each node POU is collapsed once its methods exist, and the folder itself only
                // after the loop.
                CObjHelper.CollapseFolder(pou);
            }

            CObjHelper.CollapseFolder(pouLogicalNodeFolder);
        }

        /// <summary>
        /// Creates a "Tools" folder holding the data set init function and one POU per data set
        /// named IEC61850_ plus its sName; the data sets come from the global CGlobal.glDataSet
        /// list, not from cDevice.
        /// </summary>
        protected void Generate_ToolFolder(Guid guidParent, ClogicalDevice cDevice)
        {
            Guid pouToolFolder = CObjHelper.CreateFolder(_hProjectHandle, "Tools", guidParent);
            CCodeGenerator_LDevice lDeviceGen = new CCodeGenerator_LDevice(cDevice);
            CObjHelper.CreatePOU(_hProjectHandle, _guidAppl, pouToolFolder, "IEC61850_Init_DataSet", lDeviceGen.Create_DS_InitFunction_Decl(cDevice), lDeviceGen.Create_DS_InitFunction_Code(cDevice));

            foreach (CdataSet current in CGlobal.glDataSet)
            {
                CObjHelper.CreatePOU(_hProjectHandle, _guidAppl, pouToolFolder, "IEC61850_" + current.sName, lDeviceGen.Create_DS_FunctionBlock_Dec(current, cDevice), lDeviceGen.Create_DS_FunctionBlock_Code(current, cDevice));
            }

            // Subscriber code is generated only if at least one GOOSE block has xSubscriber set,
            // and then the whole GOOSE list is handed over, not just the subscribers.
            if (CGlobal.glGooseBlock.Count((CgooseBlock x) => x.xSubscriber) > 0)
            {
                CCodeGenerator_Subscriber subscriberGen = new CCodeGenerator_Subscriber();
                subscriberGen.GenerateCode(_hProjectHandle, _guidAppl, pouToolFolder, CGlobal.glGooseBlock);
            }

            CObjHelper.CollapseFolder(pouToolFolder);
        }

        /// <summary>
        /// Creates the IEC61850_LogicalDeviceFB function block with ten methods and two properties;
        /// declaration and bodies come from one CCodeGenerator_LDevice instance.
        /// </summary>
        protected void Generate_LogicalDevice(Guid guidParent, ClogicalDevice cDevice)
        {
            string sDeclaration = "";
            string sCode = "";
            CCodeGenerator_LDevice lDeviceGen = new CCodeGenerator_LDevice(cDevice);
            sDeclaration = lDeviceGen.Create_Declaration(cDevice);
            sCode = lDeviceGen.Create_MainPRG(cDevice);
            Guid pouLogicalDevice = CObjHelper.CreatePOU(_hProjectHandle, _guidAppl, guidParent, "IEC61850_LogicalDeviceFB", sDeclaration, sCode);
            string sConditionalShow = "{attribute 'conditionalshow' := '3SLib_Developer'}\n";
            string sMethodDeclExtern = "\nVAR_IN_OUT\n\ttyMMS_DataExchange\t\t\t\t: tyIEC61850_MMS_DataExchange;\nEND_VAR";
            // Only CycleCall and GetDefinition declare a BOOL return; GetDefinition's header text
            // also carries a trailing comment that ends up in the generated code.
            CObjHelper.CreatePOUMethod(_hProjectHandle, pouLogicalDevice, "CycleCall", sConditionalShow + "METHOD PUBLIC CycleCall : BOOL" + sMethodDeclExtern, lDeviceGen.Create_Action_CycleCall(cDevice));
            CObjHelper.CreatePOUMethod(_hProjectHandle, pouLogicalDevice, "_DS_Delete_DataSet", sConditionalShow + "METHOD PUBLIC _DS_Delete_DataSet" + sMethodDeclExtern, lDeviceGen.Create_Action_DS_Delete_DataSet(cDevice));
            CObjHelper.CreatePOUMethod(_hProjectHandle, pouLogicalDevice, "_DS_Create_DataSet", sConditionalShow + "METHOD PUBLIC _DS_Create_DataSet" + sMethodDeclExtern, lDeviceGen.Create_Action_DS_Create_DataSet(cDevice));
            CObjHelper.CreatePOUMethod(_hProjectHandle, pouLogicalDevice, "_DS_GetDefinition", sConditionalShow + "METHOD PUBLIC _DS_GetDefinition" + sMethodDeclExtern, lDeviceGen.Create_Action_DS_GetDefinition(cDevice));
            CObjHelper.CreatePOUMethod(_hProjectHandle, pouLogicalDevice, "_DS_GetDirectory", sConditionalShow + "METHOD PUBLIC _DS_GetDirectory" + sMethodDeclExtern, lDeviceGen.Create_Action_DS_GetDirectory(cDevice));
            CObjHelper.CreatePOUMethod(_hProjectHandle, pouLogicalDevice, "GetDataValues", sConditionalShow + "METHOD PUBLIC GetDataValues" + sMethodDeclExtern, lDeviceGen.Create_Action_GetDataValues(cDevice));
            CObjHelper.CreatePOUMethod(_hProjectHandle, pouLogicalDevice, "GetDefinition", sConditionalShow + "METHOD PUBLIC GetDefinition : BOOL\t//Return MoreFollows Flag" + sMethodDeclExtern, lDeviceGen.Create_Action_GetDefinition(cDevice));
            CObjHelper.CreatePOUMethod(_hProjectHandle, pouLogicalDevice, "GetDirectoryLN", sConditionalShow + "METHOD PUBLIC GetDirectoryLN" + sMethodDeclExtern, lDeviceGen.Create_Action_GetDirectoryLN(cDevice));
            CObjHelper.CreatePOUMethod(_hProjectHandle, pouLogicalDevice, "Report", sConditionalShow + "METHOD PUBLIC Report" + sMethodDeclExtern, lDeviceGen.Create_Action_Report(cDevice));
            CObjHelper.CreatePOUMethod(_hProjectHandle, pouLogicalDevice, "SetDataValues", sConditionalShow + "METHOD PUBLIC SetDataValues " + sMethodDeclExtern, lDeviceGen.Create_Action_SetDataValues(cDevice));
            // PDatasets is typed with C_IEC61850_MAX_DATASETS, the constant ParameterlistChanged
            // writes; both getters return the address of fbDataSet or sDeviceName, so the
            // generated declaration has to contain those names.
            CObjHelper.CreatePOUProperty(_hProjectHandle, pouLogicalDevice, "PDatasets", "POINTER TO ARRAY[1..C_IEC61850_MAX_DATASETS] OF IEC61850_DatasetFB;", true, false, "PDatasets := ADR(fbDataSet);", "");
            CObjHelper.CreatePOUProperty(_hProjectHandle, pouLogicalDevice, "PDeviceName", " POINTER TO STRING", true, false, "PDeviceName := ADR(sDeviceName);", "");
            CObjHelper.CollapseFolder(pouLogicalDevice);
        }

        /// <summary>
        /// Creates the single IEC61850_ServerPRG program from CCodeGenerator_Server, using the
        /// device for its main body.
        /// </summary>
        protected void Generate_Server(Guid guidParent, ClogicalDevice cDevice)
        {
            CCodeGenerator_Server serverGen = new CCodeGenerator_Server();
            CObjHelper.CreatePOU(_hProjectHandle, _guidAppl, guidParent, "IEC61850_ServerPRG", serverGen.Create_Declaration(), serverGen.Create_MainPRG(cDevice, true, true, true, true));
        }

        /// <summary>
        /// Finds or creates the task configuration, removes the four IEC61850 task names, then
        /// creates IEC61850Task1 from the sTask1_Prio and sTask1_Interval server properties.
        /// </summary>
        protected void Generate_Tasks(CServer cServer)
        {
            Guid pouTaskConfiguration = CObjHelper.FindTaskConfig(_hProjectHandle, _guidAppl);

            if (pouTaskConfiguration == Guid.Empty)
            {
                pouTaskConfiguration = CObjHelper.CreateTaskConfig(_hProjectHandle, _guidAppl);
            }

            List<CiecClassProperty> lSrvProperties = new List<CiecClassProperty>();

            foreach (CiecClassProperty currentProperty in cServer.lProperties)
            {
                lSrvProperties.Add(currentProperty);
            }

            CiecClassProperty taskPriority = lSrvProperties.Find(x => x.gtyXMLSave.sName == "sTask1_Prio");
            CiecClassProperty taskCycleTime = lSrvProperties.Find(x => x.gtyXMLSave.sName == "sTask1_Interval");
            CiecClassProperty taskIntervalUnit = lSrvProperties.Find(x => x.gtyXMLSave.sName == "sTask1_IntervalUnit");

            // Deleting first keeps regeneration from meeting an existing task of the same name.
            CObjHelper.DeleteObjectTask(_hProjectHandle, pouTaskConfiguration, "IEC61850Task1");
            CObjHelper.DeleteObjectTask(_hProjectHandle, pouTaskConfiguration, "IEC61850Task2");
            CObjHelper.DeleteObjectTask(_hProjectHandle, pouTaskConfiguration, "IEC61850Task3");
            CObjHelper.DeleteObjectTask(_hProjectHandle, pouTaskConfiguration, "IEC61850Task4");

            // The interval is read as milliseconds, so "20" becomes a 20 ms cycle; a missing
            // property gives a NullReferenceException, and a priority that is not a number from 0
            // to 255 makes Convert.ToByte throw.
            CObjHelper.CreateTask(_hProjectHandle, _guidAppl, "IEC61850Task1", Convert.ToByte(taskPriority.gtyValue.sValue), new TimeSpan(0, 0, 0, 0, Convert.ToInt32(taskCycleTime.gtyValue.sValue)), "IEC61850_ServerCom", "IEC61850_ServerPRG", "IEC61850_SyncClockOnRTC");
        }

        /// <summary>
        /// Creates the global variable list IEC61850_Generated_GVL under the parent folder from the
        /// server model.
        /// </summary>
        protected void Generate_GVL(Guid guidParent, CServer cServer)
        {
            CCodeGenerator_GVL gvlGen = new CCodeGenerator_GVL();
            CObjHelper.CreateGVL(_hProjectHandle, _guidAppl, guidParent, "IEC61850_Generated_GVL", gvlGen.GenerateGlobalVars(cServer));
        }

        protected void Imports_Libs()
        {
        }

        /// <summary>
        /// Computes sizing and connection values and writes them into parameter list "Param" of
        /// "iec61850server"; any value not found in the model keeps the default set below.
        /// </summary>
        protected void ParameterlistChanged(CServer cServer)
        {
            string sApplName = "IEC61850Server".ToLower();
            string sPOUName = "Param";
            string sKeepAliveVal = "T#10s";
            // 50 is the floor for the largest data set size; it is raised only by larger data
            // sets.
            int nMaxDataSetEntries = 50;
            int nCountDSEnties2 = 0;
            int nAllDataSetEnties = 0;
            string sTimeZoneValue = "0";
            string sAcceptedClients_01 = "'0.0.0.0'";
            string sAcceptedClients_02 = "'0.0.0.0'";
            string sAcceptedClients_03 = "'0.0.0.0'";
            string sAcceptedClients_04 = "'0.0.0.0'";
            string sAcceptedClients_05 = "'0.0.0.0'";
            CiecClassProperty sKeepAliveUnit;

            // For each data set the count starts at its number of entries and GetCDCEntryCount
            // adds each entry's expanded attributes, so an entry counts once for itself plus its
            // expansion.
            foreach (CdataSet currentDataSet in CGlobal.glDataSet)
            {
                nCountDSEnties2 = currentDataSet.gaDataSetEntries.Count;

                for (int ii = 0; ii < currentDataSet.gaDataSetEntries.Count; ++ii)
                {
                    GetCDCEntryCount(currentDataSet.gaDataSetEntries[ii], ref nCountDSEnties2);
                }

                nMaxDataSetEntries = Math.Max(nMaxDataSetEntries, nCountDSEnties2);
                // The running maximum, not this data set's own count, is added per data set:
                // counts 30 then 80 give maximum 50 then 80, and a total of 50 + 80 = 130.
                nAllDataSetEnties += nMaxDataSetEntries;
            }

            // Each dynamic data set adds 50 entries: with gsDynamicDSSize "2" the total above
            // becomes 230; a non-numeric size makes Convert.ToInt32 throw.
            nAllDataSetEnties += (Convert.ToInt32(CGlobal.gsDynamicDSSize) * 50);
            // The time zone is taken from sClockSync_Property_01 only when sClockSync is "SNTP";
            // otherwise it stays "0", and among duplicate properties the last one wins.
            foreach (CiecClassProperty currentProperty in cServer.lProperties)
            {
                if (currentProperty.gtyXMLSave.sName == "sClockSync")
                {
                    string sClockValue = currentProperty.gtyValue.sValue;

                    if (sClockValue == "SNTP")
                    {
                        foreach (CiecClassProperty currentProperty2 in cServer.lProperties)
                        {
                            if (currentProperty2.gtyXMLSave.sName == "sClockSync_Property_01")
                            {
                                sTimeZoneValue = currentProperty2.gtyValue.sValue;
                            }
                        }
                    }
                }
            }

            foreach (CiecClassProperty cProp in cServer.lProperties)
            {
                if (cProp.gtyXMLSave.sName == "sAllowedIP_01")
                {
                    sAcceptedClients_01 = "'" + cProp.gtyValue.sValue + "'";
                }
                else if (cProp.gtyXMLSave.sName == "sAllowedIP_02")
                {
                    sAcceptedClients_02 = "'" + cProp.gtyValue.sValue + "'";
                }
                else if (cProp.gtyXMLSave.sName == "sAllowedIP_03")
                {
                    sAcceptedClients_03 = "'" + cProp.gtyValue.sValue + "'";
                }
                else if (cProp.gtyXMLSave.sName == "sAllowedIP_04")
                {
                    sAcceptedClients_04 = "'" + cProp.gtyValue.sValue + "'";
                }
                else
                {
                    if (!(cProp.gtyXMLSave.sName == "sAllowedIP_05"))
                    {
                        continue;
                    }
                    sAcceptedClients_05 = "'" + cProp.gtyValue.sValue + "'";
                }
            }

            // The found value is taken as seconds, so "30" becomes T#30s; with no sKeepAlive_Val
            // property T#10s remains.
            sKeepAliveUnit = cServer.lProperties.Find(((CiecClassProperty x) => x.gtyXMLSave.sName == "sKeepAlive_Val"));
            if (sKeepAliveUnit != null)
            {
                sKeepAliveVal = "T#" + sKeepAliveUnit.gtyValue.sValue + "s";
            }

            // The string size constants are read from static counters on CCodeGenerator_LNode at
            // call time; CCodeGenerator.GenerateCode calls this method after the logical node POUs
            // have been generated.
            CObjHelper.ParameterList_ItemChange(_hProjectHandle, _guidAppl, sApplName, sPOUName, "C_IEC61850_MAX_CLIENTS", CGlobal.gnMaxClients.ToString());
            CObjHelper.ParameterList_ItemChange(_hProjectHandle, _guidAppl, sApplName, sPOUName, "C_IEC61850_MAX_REPORTBUFFER_SIZE", CGlobal.gsReportBufferSize);
            CObjHelper.ParameterList_ItemChange(_hProjectHandle, _guidAppl, sApplName, sPOUName, "C_IEC61850_MAX_DATASET_ENTRY", nMaxDataSetEntries.ToString());
            CObjHelper.ParameterList_ItemChange(_hProjectHandle, _guidAppl, sApplName, sPOUName, "C_IEC61850_ALL_DATASET_ENTRIES", nAllDataSetEnties.ToString());
            // Static plus dynamic data sets: 3 in glDataSet and gsDynamicDSSize "2" give 5.
            CObjHelper.ParameterList_ItemChange(_hProjectHandle, _guidAppl, sApplName, sPOUName, "C_IEC61850_MAX_DATASETS", (CGlobal.glDataSet.Count + Convert.ToInt32(CGlobal.gsDynamicDSSize)).ToString());
            CObjHelper.ParameterList_ItemChange(_hProjectHandle, _guidAppl, sApplName, sPOUName, "C_IEC61850_MAX_VSTRING32", CCodeGenerator_LNode._nSTRING32_Ix.ToString());
            CObjHelper.ParameterList_ItemChange(_hProjectHandle, _guidAppl, sApplName, sPOUName, "C_IEC61850_MAX_VSTRING64", CCodeGenerator_LNode._nSTRING64_Ix.ToString());
            CObjHelper.ParameterList_ItemChange(_hProjectHandle, _guidAppl, sApplName, sPOUName, "C_IEC61850_MAX_VSTRING65", CCodeGenerator_LNode._nSTRING65_Ix.ToString());
            CObjHelper.ParameterList_ItemChange(_hProjectHandle, _guidAppl, sApplName, sPOUName, "C_IEC61850_MAX_VSTRING129", CCodeGenerator_LNode._nSTRING129_Ix.ToString());
            CObjHelper.ParameterList_ItemChange(_hProjectHandle, _guidAppl, sApplName, sPOUName, "C_IEC61850_MAX_VSTRING255", CCodeGenerator_LNode._nSTRING255_Ix.ToString());
            CObjHelper.ParameterList_ItemChange(_hProjectHandle, _guidAppl, sApplName, sPOUName, "C_IEC61850_MAX_OCTED64", CCodeGenerator_LNode._nOCTED64_Ix.ToString());
            CObjHelper.ParameterList_ItemChange(_hProjectHandle, _guidAppl, sApplName, sPOUName, "C_IEC61850_MAX_OCTED255", CCodeGenerator_LNode._nOCTED255_Ix.ToString());
            CObjHelper.ParameterList_ItemChange(_hProjectHandle, _guidAppl, sApplName, sPOUName, "C_IEC61850_MAX_UCSTRING255", CCodeGenerator_LNode._nUCSTRING255_Ix.ToString());
            CObjHelper.ParameterList_ItemChange(_hProjectHandle, _guidAppl, sApplName, sPOUName, "C_IEC61850_CLOCK_TIMEZONE", sTimeZoneValue);
            CObjHelper.ParameterList_ItemChange(_hProjectHandle, _guidAppl, sApplName, sPOUName, "C_IEC61850_KEEPALIVE_TIME", sKeepAliveVal);
            CObjHelper.ParameterList_ItemChange(_hProjectHandle, _guidAppl, sApplName, sPOUName, "C_IEC61850_ACCEPTED_CLIENT_01", sAcceptedClients_01);
            CObjHelper.ParameterList_ItemChange(_hProjectHandle, _guidAppl, sApplName, sPOUName, "C_IEC61850_ACCEPTED_CLIENT_02", sAcceptedClients_02);
            CObjHelper.ParameterList_ItemChange(_hProjectHandle, _guidAppl, sApplName, sPOUName, "C_IEC61850_ACCEPTED_CLIENT_03", sAcceptedClients_03);
            CObjHelper.ParameterList_ItemChange(_hProjectHandle, _guidAppl, sApplName, sPOUName, "C_IEC61850_ACCEPTED_CLIENT_04", sAcceptedClients_04);
            CObjHelper.ParameterList_ItemChange(_hProjectHandle, _guidAppl, sApplName, sPOUName, "C_IEC61850_ACCEPTED_CLIENT_05", sAcceptedClients_05);
        }

        /// <summary>
        /// Adds to nCount the attribute count an entry expands to: attributes of its common data
        /// class whose FC matches the entry's FC, plus the members of each matched attribute whose
        /// type is a struct; a struct name adds its member count and an unknown type adds 1.
        /// Example: a class with three "ST" attributes, one a struct of two members, adds 5.
        /// </summary>
        protected static void GetCDCEntryCount(CdataSetEntry cCurrentDataSetEntry, ref int nCount)
        {
            string sCurrentCDC = cCurrentDataSetEntry.sType;

            // An empty sType falls back to the CDC of the referenced node; with no reference, or a
            // reference whose exact type is not CdataObject (subclasses included), nothing is
            // added.
            if (cCurrentDataSetEntry.sType == "")
            {
                if (cCurrentDataSetEntry.tnSourceNodeRef != null)
                {
                    if (cCurrentDataSetEntry.tnSourceNodeRef.GetType() == typeof(CdataObject))
                    {
                        sCurrentCDC = ((CdataObject)cCurrentDataSetEntry.tnSourceNodeRef).sCDC;
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    return;
                }
            }

            CXML61850Description.CdesCommonDataClass cCDC = CXML61850Description.GetCDC(sCurrentCDC);
            // The struct lookup is only used when the name is not a known common data class.
            CXML61850Description.CdesCommonDataClass cCDCStruct = CXML61850Description.GetCDCStruct(sCurrentCDC);

            if (cCDC != null)
            {
                List<CXML61850Description.CdesDataAttribute> foundAttributes = cCDC.Attributes.FindAll(((CXML61850Description.CdesDataAttribute x) => x.FC == cCurrentDataSetEntry.sFunctionalConstraint));
                nCount += foundAttributes.Count;
                foreach (CXML61850Description.CdesDataAttribute cCurrentDataAttribute in foundAttributes)
                {
                    CXML61850Description.CdesCommonDataClass cStruct = CXML61850Description.GetCDCStruct(cCurrentDataAttribute.AttributeType);

                    if (cStruct != null)
                    {
                        nCount += cStruct.Attributes.Count;
                    }
                }
            }
            else if (cCDCStruct != null)
            {
                nCount += cCDCStruct.Attributes.Count;
            }
            else
            {
                // A type found neither as class nor as struct still counts as one entry.
                nCount++;
            }
        }

        /// <summary>
        /// A non-empty GUID set here is kept by CCodeGenerator.GenerateCode instead of the active
        /// application.
        /// </summary>
        public void SetApplicationGUID(Guid appGUID)
        {
            this._guidAppl = appGUID;
        }
    }
}
