/*
 * Checks that a device-diagnosis generation run has what it needs: a PLC for the top-level
 * application, diagnosis support and a diagnosis library on that PLC, and the visualization
 * templates. CheckAndPrepareToplevel resolves the application to its top-level device. It records
 * that device in a dictionary the caller shares across calls, and switches diagnosis on when it is
 * off. CheckVisuTemplates builds one error text from per-template fragments made by
 * CheckVisuTemplate and CheckVisuTempObject, then checks the main visualization's elements with
 * CheckDDGVisu. Each failure is logged and makes the result false, and most checks keep going so
 * several problems show up in one pass.
 */
using System;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects.Rollback;
using PELTELOR.ElreVia.Core.PrivateDataStore;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using System.Collections.Generic;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.DeviceIdentification;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ApplicationComposerDeviceDiagnosis
{
    public class Checker
    {
        /// <summary>
        /// Sets EnableDiagnosis on the device's driver info. The change is made inside a modify
        /// wrapper, which is nested in a resolve wrapper for the same device.
        /// </summary>
        public static void EnableDeviceDiagnosis(IDeviceObject devObj)
        {
            using (ResolveObjectWrapper<IDeviceObject> ro = new ResolveObjectWrapper<IDeviceObject>(devObj))
            {
                using (ModifyObjectWrapper<IDeviceObject> mo = new ModifyObjectWrapper<IDeviceObject>(devObj))
                {
                    // Requires the device to expose IDriverInfo8, because GetDriverInfo8 returns
                    // null otherwise. CheckAndPrepareToplevel calls this only after it has found
                    // that driver info.
                    GetDriverInfo8(mo.Obj).EnableDiagnosis = true;
                }
                devObj = ro.Obj;
            }
        }
        /// <summary>
        /// Returns null when the device is not an IDeviceObject2 or its driver info is not an
        /// IDriverInfo8, so every caller must handle null.
        /// </summary>
        public static IDriverInfo8 GetDriverInfo8(IDeviceObject devObj)
        {
            IDeviceObject2 devObj2 = devObj as IDeviceObject2;
            if (devObj2 == null) return null;
            IDriverInfo8 driverInfo = devObj2.DriverInfo as IDriverInfo8;
            if (driverInfo == null) return null;
            return driverInfo;
        }

        /// <summary>
        /// Returns true only when every check passes. plcs maps device object GUIDs and is filled
        /// across calls, so a second top-level module resolving to the same PLC is reported as a
        /// duplicate.
        /// </summary>
        public bool CheckAndPrepareToplevel(PELTELOR.ElreVia.Composer.IGeneratorArgs args, PELTELOR.ElreVia.Composer.IModuleInstanceObject mio, Guid gdApp, IDictionary<Guid, Boolean> plcs)
        {
            bool success = true;

            // An empty application GUID is logged, but checking continues with the resolve below.
            if (gdApp == Guid.Empty)
            {
                args.Logger.Log(ELogSeverity.Error, new LoggerMIPos(mio.InstanceGuid, GH.GUID_TOPLEVELEDITOR, 0), Strings.Gen_Check_NoPLCApp);
                success = false;
            }

            IDeviceObject2 devObj = GH.FindToplevelDeviceOfObject(
                                        GH.Resolve<IApplicationObject>(
                                            args.ProjectHandle, gdApp
                                        ))
                                    as IDeviceObject2;

            // This is the only check that returns at once, since the checks after it all need the
            // device.
            if (devObj == null)
            {
                args.Logger.Log(ELogSeverity.Error, new LoggerMIPos(mio.InstanceGuid, GH.GUID_TOPLEVELEDITOR, 0), Strings.Gen_Check_NoPLCforApp);
                return false;
            }

            if (plcs.ContainsKey(devObj.MetaObject.ObjectGuid))
            {
                args.Logger.Log(ELogSeverity.Error, new LoggerMIPos(mio.InstanceGuid, GH.GUID_TOPLEVELEDITOR, 0), Strings.Gen_Check_OnlyOneToplevelPerPLC);
                success = false;
            }
            else
            {
                plcs[(Guid)devObj.MetaObject.ObjectGuid] = true;
            }
            IDriverInfo8 driverInfo = GetDriverInfo8(devObj);
            string stLibPath = null;
            // Assumes the device also implements IDeviceObject5 for its identification without
            // simulation.
            ITargetSettings ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById((devObj as IDeviceObject5).DeviceIdentificationNoSimulation);
            if (ts != null)
            {
                // The empty default means a missing setting is treated the same as having no
                // diagnosis library in the check below.
                stLibPath = ts.GetStringValue(@"library-management\placeholder-libraries\CAA Device Diagnosis", string.Empty);
            }
            if (driverInfo == null || String.IsNullOrEmpty(stLibPath))
            {
                args.Logger.Log(ELogSeverity.Error, new LoggerMIPos(mio.InstanceGuid, GH.GUID_TOPLEVELEDITOR, 0), Strings.Gen_Check_PLCHasNoDiag);
                success = false;
            }
            // Turning diagnosis on still returns false, so generation stops here; the user is
            // warned in the log and in an Ok-only prompt to restart.
            if (driverInfo != null && !driverInfo.EnableDiagnosis)
            {
                EnableDeviceDiagnosis(devObj);
                args.Logger.Log(ELogSeverity.Warning, new LoggerMIPos(mio.InstanceGuid, GH.GUID_TOPLEVELEDITOR, 0), Strings.Gen_Check_PleaseRestart);
                APEnvironment.MessageService.Prompt(Strings.Gen_Check_PleaseRestart, PromptChoice.Ok, PromptResult.Ok, "{53835767-C3EB-4958-9842-5B8FE3C3311F}");
                success = false;
            }

            return success;
        }

        /// <summary>
        /// Every problem found goes into the log, but the method returns only one overall result.
        /// </summary>
        public bool CheckVisuTemplates(PELTELOR.ElreVia.Composer.IGeneratorArgs args, DDGArgs ddgArgs)
        {
            IGenSettings settings = (IGenSettings)args.Settings;
            int nProj = args.ProjectHandle;
            bool success = true;

            // Each fragment ends with a space, so joining them keeps them apart and TrimEnd
            // removes only the last space. For example, "(missing: A) (missing: B) " is logged as
            // "(missing: A) (missing: B)".
            string stError = string.Empty;
            stError += CheckVisuTemplate(ddgArgs, nProj, settings.BusTemp);
            stError += CheckVisuTemplate(ddgArgs, nProj, settings.ParentDeviceTemp);
            stError += CheckVisuTemplate(ddgArgs, nProj, settings.ChildDeviceTemp);
            stError += CheckVisuTemplate(ddgArgs, nProj, settings.PLCTemp);
            stError += CheckVisuTemplate(ddgArgs, nProj, settings.StackTemp);
            if (stError != string.Empty)
            {
                args.Logger.Log(ELogSeverity.Error, new LoggerEmptyPos(), String.Format(Strings.Gen_Check_TemplatesMissing_1, stError.TrimEnd(' ')));
                success = false;
            }

            // The main visualization is checked for its required elements rather than for the ddi
            // interface variable.
            IVisualObject pVisu = VH.FindVisu(ddgArgs, nProj, Guid.Empty, settings.DDGVisuTemp);
            if (pVisu == null)
            {
                args.Logger.Log(ELogSeverity.Error, new LoggerEmptyPos(), String.Format(Strings.Gen_Check_TemplatesMissing_1, settings.DDGVisuTemp));
                success = false;
            }
            else
            {
                string stVisuError = string.Empty;
                stVisuError = CheckDDGVisu(pVisu);
                if (stVisuError != string.Empty)
                {
                    args.Logger.Log(ELogSeverity.Error, new LoggerEmptyPos(), String.Format(Strings.Gen_Check_ElementsMissing_1, stVisuError));
                    success = false;
                }
            }

            return success;
        }

        /// <summary>
        /// Starts with both required element names and removes each one when an element with that
        /// name is found, compared case-insensitively. The result lists the names still missing and
        /// is empty when both are present. If only the box element exists, the result is the line
        /// name followed by a space.
        /// </summary>
        public static string CheckDDGVisu(IVisualObject visu)
        {
            string strResult = VH.ELEM_VISULINE + " " + VH.ELEM_VISUBOX;
            foreach (IVisualElem elem in visu.VisualElemList)
            {
                if (GH.StrEqIC(elem.InstanceName, VH.ELEM_VISULINE))
                    strResult = strResult.Replace(VH.ELEM_VISULINE + " ", "");
                if (GH.StrEqIC(elem.InstanceName, VH.ELEM_VISUBOX))
                    strResult = strResult.Replace(VH.ELEM_VISUBOX, "");
                // Stops scanning once both names have been found.
                if (strResult == String.Empty)
                    break;
            }

            return strResult;
        }

        /// <summary>
        /// Returns an empty string when the template exists and has the ddi interface variable.
        /// Otherwise it returns a fragment ending in a space, which is joined with the others in
        /// CheckVisuTemplates.
        /// </summary>
        private static string CheckVisuTemplate(DDGArgs ddgArgs, int nProj, string stTemplate)
        {
            IVisualObject pVisu = VH.FindVisu(ddgArgs, nProj, Guid.Empty, stTemplate);
            if (pVisu == null)
                return "(missing: " + stTemplate + ") ";
            return CheckVisuTempObject(stTemplate, pVisu);
        }

        /// <summary>
        /// Searches the visualization's interface variables for one named VH.VISUINTERFACE_DDI,
        /// ignoring case.
        /// </summary>
        public static string CheckVisuTempObject(string stTemplate, IVisualObject visu)
        {
            if (Fun.Find<IVisualInterfaceVariable2>(v => GH.StrEqIC(VH.VISUINTERFACE_DDI, v.Name), VH.VisuInterfaceVars(visu)) == null)
            {
                return "(interface variable ddi missing: " + stTemplate + ") ";
            }
            return string.Empty;
        }

    }
}
