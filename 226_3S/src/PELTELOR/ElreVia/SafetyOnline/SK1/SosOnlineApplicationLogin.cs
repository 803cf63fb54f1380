/*
 * Collects two device-side blobs during an application login and compares them with the project's
 * safety application, then decides which confirmation the user must give before the login goes on.
 * BeforeApplicationLogin sets a shared in-progress flag and creates fresh memory streams.
 * SetCurrentDeviceObjectListChunksCallback appends incoming chunks to one stream or the other,
 * chosen by file name. ApplicationLogin takes the buffered bytes, clears the flag, disposes the
 * streams, sorts the situation into an ApplicationLoginStatus and prompts the user.
 * EndApplicationLogin resets the state and withdraws the confirmation recorded for the device, so
 * calls must run in the order Before, chunks, ApplicationLogin.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;
using System.IO;
using PELTELOR.ElreVia.UserManagementEngine;
using PELTELOR.ElreVia.SppRenewUtil;
using PELTELOR.ElreVia.SafetyOnline.SK1.Internal;
using DecompressTool;
using Console03;
using PELTELOR.ElreVia.SafetyEditor;
using PELTELOR.ElreVia.SafetyManager.SafetyContent;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.SafetyOnline.SK1
{
    /// <summary>
    /// Contains application login specific procedures for safety plugin. Only for internal use.
    /// </summary>
    [ConditionalActivateMessages("AP.Safety")]
    static class SosOnlineApplicationLogin
    {
        #region fields
        /// <summary>
        /// Set only by BeforeApplicationLogin and cleared by ApplicationLogin and
        /// EndApplicationLogin; while false, chunks are dropped and ApplicationLogin throws.
        /// </summary>
        private static bool s_bIsLoginInProgress = false;
        /// <summary>
        /// Accumulates the "BAMeta0" chunks, which are later compared with entry 2 of the project
        /// application dictionary.
        /// </summary>
        private static System.IO.MemoryStream s_memStreamObjectList = null;
        /// <summary>
        /// Accumulates the "BAMeta1" chunks, which are later parsed for the device's application
        /// info texts.
        /// </summary>
        private static System.IO.MemoryStream s_memStreamBootApp = null;
        #endregion

        #region methods
        /// <summary>
        /// Setup some variables etc.
        /// </summary>
        internal static void BeforeApplicationLogin()
        {
            s_bIsLoginInProgress = true;

            // Disposes any streams left by an earlier login that never reached ApplicationLogin or
            // EndApplicationLogin before replacing them.
            CloseAndDisposeStreams();
            s_memStreamObjectList = new System.IO.MemoryStream();
            s_memStreamBootApp = new System.IO.MemoryStream();
        }

        internal static void SetCurrentDeviceObjectListChunksCallback(byte[] abyFileData, string stFileName)
        {
            // Null arguments throw even when no login is running, before the in-progress check.
            if (null == abyFileData || null == stFileName) { throw new ArgumentException(); }

            InternalHelper.DoNothingButRespectCodingRules();

            if (false == s_bIsLoginInProgress) { return; }

            InternalHelper.DoNothingButRespectCodingRules();

            // Chunks are appended in arrival order, so a file delivered in several calls is
            // reassembled in sequence; any other file name is ignored.
            if ("BAMeta0" == stFileName)
            {
                s_memStreamObjectList.Write(abyFileData, 0, abyFileData.Length);
            }
            else if ("BAMeta1" == stFileName)
            {
                s_memStreamBootApp.Write(abyFileData, 0, abyFileData.Length);
            }
            else
            {
                InternalHelper.DoNothingButRespectCodingRules();

            }
        }

        internal static bool ApplicationLogin(Guid guidDeviceObject, string stNodeName, 
            string stProjectApplicationName, Dictionary<int, byte[]> dictProjectApplication, 
            out bool bDoDownload)
        {
            // Node names must be 1 to 79 characters long: a 79-character name passes, an
            // 80-character name throws.
            if (false == s_bIsLoginInProgress || 
                guidDeviceObject == Guid.Empty || null == stProjectApplicationName || 
                String.Empty == stProjectApplicationName || null == stNodeName || 
                String.Empty == stNodeName || 80 <= stNodeName.Length || null == dictProjectApplication) 
            { throw new ArgumentException(); }
            
            InternalHelper.DoNothingButRespectCodingRules();

            bDoDownload = false;
            // Clearing the flag first means a second call without a new BeforeApplicationLogin
            // throws ArgumentException.
            s_bIsLoginInProgress = false;
            IAppInfo iAppInfoDevice = null;

            // Trimming capacity to length makes GetBuffer return an array of exactly the written
            // size, e.g. 300 bytes written into a 512-byte buffer yield a 300-byte array.
            s_memStreamObjectList.Capacity = (int)s_memStreamObjectList.Length;
            s_memStreamBootApp.Capacity = (int)s_memStreamBootApp.Length;

            byte[] abyObjectListDevice = s_memStreamObjectList.GetBuffer();
            byte[] abyBootApplicationDevice = s_memStreamBootApp.GetBuffer();

            // The local arrays keep the bytes after disposal, because GetBuffer handed out the
            // stream's own array.
            CloseAndDisposeStreams();

            string stAppNameDevice = String.Empty;
            try
            {
                SosHelper.PinUtil.GetAppInfoTexts(abyBootApplicationDevice, out iAppInfoDevice);
            }
            catch
            {
                // If the boot application bytes cannot be parsed, the info is read from an empty
                // input instead; an exception from this second call leaves the method.
                SosHelper.PinUtil.GetAppInfoTexts(new byte[0], out iAppInfoDevice);
            }

            stAppNameDevice = iAppInfoDevice.ValueAppName;

            ApplicationLoginStatus appLoginStatus = ApplicationLoginStatus.LOG_INTO_NEW;

            // An empty device application name or an empty object list counts as no safety
            // application on the device.
            if (stAppNameDevice == String.Empty || stAppNameDevice == "" || abyObjectListDevice.Length == 0) //There is no safety application stored on the device
            {
                appLoginStatus = ApplicationLoginStatus.LOG_INTO_NEW;
            }
            else if (stProjectApplicationName != stAppNameDevice)  //There is a different safety application stored on the device
            {
                appLoginStatus = ApplicationLoginStatus.OTHER_APP_ON_TARGET;
            }
            else //(stProjectApplicationName == stAppNameDevice) The same safety project is stored on the device
            {
                bool bAppObjectListSame = false;

                try
                {
                    Dictionary<Int32, byte[]> dictAppProjectApplication = dictProjectApplication;

                    // A missing key 2 in the project dictionary or a failing comparison lands in
                    // the catch below, which returns false with bDoDownload still false and shows
                    // no dialog.
                    bAppObjectListSame = SosHelper.PinUtil.CompareObjectLists(dictAppProjectApplication[2], abyObjectListDevice);
                }
                catch 
                {
                    return false;
                }

                if (true == bAppObjectListSame)
                {
                    // A non-empty PIN CRC in the device info selects the PIN dialog; no boot
                    // application bytes or an empty CRC lets the login pass without a prompt.
                    bool bIsPinCrcEmpty = (null == abyBootApplicationDevice || 0 >= abyBootApplicationDevice.Length 
                        || null == iAppInfoDevice 
                        || String.Empty == iAppInfoDevice.ValuePinCrc);
                    
                    if (false == bIsPinCrcEmpty)
                    {
                        appLoginStatus = ApplicationLoginStatus.LOG_INTO_UNCHANGED_WITH_PIN;
                    }
                    else
                    {
                        appLoginStatus = ApplicationLoginStatus.LOG_INTO_UNCHANGED_COMPLETE;
                    }
                }
                else
                {
                    appLoginStatus = ApplicationLoginStatus.LOG_INTO_MODIFIED;
                }
            }

            bool bReturn = false;
            bDoDownload = false;

            // The other-app, new and modified cases all set bDoDownload; the two unchanged cases
            // leave it false, and any unknown status falls through to the new-login prompt.
            switch(appLoginStatus)
            {
                case ApplicationLoginStatus.OTHER_APP_ON_TARGET:
                    {
                        bReturn = InternalDialogHelper.PromptLogIntoOther(stNodeName);
                        bDoDownload = true;
                        break;
                    }
                case ApplicationLoginStatus.LOG_INTO_NEW:
                default:
                    {
                        bReturn = InternalDialogHelper.PromptLogIntoNew(stNodeName);
                        bDoDownload = true;
                        break;
                    }
                case ApplicationLoginStatus.LOG_INTO_MODIFIED:
                    {
                        bReturn = InternalDialogHelper.PromptLogIntoModifed(stNodeName);
                        bDoDownload = true;
                        break;
                    }
                case ApplicationLoginStatus.LOG_INTO_UNCHANGED_WITH_PIN:
                    {
                        DialogResult dlgResult = DialogResult.Cancel;

                        // A module-test object on the data manipulation manager marks the dialog
                        // as running under test.
                        bool isModulTest = false;
                        if ((null != SrtsTestHelper.DataManipulationManager) && (null != SrtsTestHelper.DataManipulationManager.ModulTestObject))
                        {
                            isModulTest = true;
                        }
                        
                        DialogPinInfo dlgPinInfo = new DialogPinInfo();
                        dlgPinInfo.Initialize(stNodeName, String.Empty, iAppInfoDevice, null, true, true, isModulTest);
                        dlgResult = dlgPinInfo.ShowDialog(SosHelper.FrameForm);

                        
                        // Under test, a DialogResult stored as the module-test object replaces the
                        // user's answer from the dialog.
                        if ((null != SrtsTestHelper.DataManipulationManager) && (null != SrtsTestHelper.DataManipulationManager.ModulTestObject) &&
                             (SrtsTestHelper.DataManipulationManager.ModulTestObject is DialogResult))
                        {
                            dlgResult = (DialogResult)SrtsTestHelper.DataManipulationManager.ModulTestObject;
                        }

                        bReturn = (DialogResult.OK == dlgResult);
                        break;
                    }
                case ApplicationLoginStatus.LOG_INTO_UNCHANGED_COMPLETE:
                    {
                        // Project and device match and no PIN is needed, so the login is accepted
                        // without a prompt.
                        bReturn = true;
                        break;
                    }
            }

            if (true == bReturn)
            {
                // The confirmation is recorded under code 6 for this device, and
                // EndApplicationLogin removes the same code.
                SosOnlineController.AddDialogConfirmation(guidDeviceObject, 6);
            }
            else
            {
                InternalHelper.DoNothingButRespectCodingRules();
            }

            return bReturn;
        }

        /// <summary>
        /// Usable at any time for a non-empty device GUID; it stops chunk collection, releases the
        /// streams and withdraws the confirmation even if none was added.
        /// </summary>
        internal static void EndApplicationLogin(Guid guidDeviceObject)
        {
            if (guidDeviceObject == Guid.Empty) { throw new ArgumentException(); }

            InternalHelper.DoNothingButRespectCodingRules();

            s_bIsLoginInProgress = false;

            CloseAndDisposeStreams();

            SosOnlineController.RemoveDialogConfirmation(guidDeviceObject, 6);
        }

        /// <summary>
        /// Close and dispose all streams if it is necessary - otherwise do nothing.
        /// </summary>
        private static void CloseAndDisposeStreams()
        {
            // The fields still point at the disposed streams afterwards; BeforeApplicationLogin
            // replaces them, and the cleared flag keeps later chunk callbacks from writing to
            // them.
            if (null != s_memStreamObjectList)
            {
                s_memStreamObjectList.Close();
                s_memStreamObjectList.Dispose();
            }
            else
            {
                InternalHelper.DoNothingButRespectCodingRules();

            }

            if (null != s_memStreamBootApp)
            {
                s_memStreamBootApp.Close();
                s_memStreamBootApp.Dispose();
            }
            else
            {
                InternalHelper.DoNothingButRespectCodingRules();

            }
        }
        #endregion

        /// <summary>
        /// Specifies the relation between the safety application which is stored 
        /// in the project and the one which is stored on the target device.
        /// </summary>
        [ConditionalActivateMessages("AP.Safety")]
        internal enum ApplicationLoginStatus
        {
            /// <summary>
            /// On the device there is a different safety application.
            /// </summary>
            OTHER_APP_ON_TARGET,

            /// <summary>
            /// The safety project is downloaded for the first time.
            /// </summary>
            LOG_INTO_NEW,

            /// <summary>
            /// The safety project and the device are equal.
            /// </summary>
            LOG_INTO_UNCHANGED_COMPLETE,

            /// <summary>
            /// The safety project and the device have the same name. But they are not equal.
            /// </summary>
            LOG_INTO_MODIFIED,

            /// <summary>
            /// The safety project and the device are equal. One PIN entry is necessary.
            /// </summary>
            LOG_INTO_UNCHANGED_WITH_PIN
        }
    }
}
