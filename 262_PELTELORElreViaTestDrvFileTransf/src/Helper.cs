/*
 * Shared constants and helpers for the file transfer driver. The verb names are what the
 * configurator switches on. GetOnlineDevice resolves a device name in the primary project to its
 * IOnlineDevice3 and throws a precondition exception at the first step that fails. GetDirEntryType
 * maps a raw directory flag to DirEntryType. CheckMaxTransferTime compares the current
 * Environment.TickCount with a start value that the caller took earlier.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Security.Certificate;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDrvFileTransfer
{
    /// <summary>
    /// Helper class.
    /// </summary>
    internal class Helper
    {
        /// <summary>
        /// Also passed as the driver name in configuration exceptions.
        /// </summary>
        public const string TESTDRIVER_NAME = "ElreVia.FileTransfer";
        public const string VERB_UPLOADFILE = "Upload";
        public const string VERB_DOWNLOADFILE = "Download";
        public const string VERB_CREATEFOLDER = "CreateDirectory";
        public const string VERB_REMOVEFOLDER = "DeleteDirectory";
        public const string VERB_REMOVEFILE = "DeleteFile";
        public const string VERB_READDIRECTORY = "ReadDirectory";
        public const string VERB_DOWNLOADDIR = "DownloadDirectory";
        public const string VERB_UPLOADDIR = "UploadDirectory";
        public const string CFG_MAX_TRANSFERTIME = "MaxTransferTime";

        /// <summary>
        /// Returns the device with specified name
        /// </summary>
        /// <param name="stDeviceName">device name</param>
        /// <param name="testAction">current test action for exception reporting</param>
        /// <returns>The online device of the specified device object</returns>
        public static IOnlineDevice3 GetOnlineDevice(string stDeviceName, ITestAction testAction)
        {
            // Get the current project
            IProject project = APEnvironment.Engine.Projects.PrimaryProject;
            // The project is checked before the name, so a missing project is reported even when
            // no name was given.
            if (project == null)
            {
                throw new TestPreconditionsException("No project loaded");
            }

            if (string.IsNullOrEmpty(stDeviceName))
            {
                throw new MissingTestActionConfigurationEntryException("No device name provided", testAction.Title, "DeviceName", TESTDRIVER_NAME);
            }

            // Search in the project for the specified Device
            Guid[] apgObjects = APEnvironment.ObjectMgr.GetAllObjects(project.Handle, stDeviceName);
            Guid guidDevice = Guid.Empty;
            // The first object with that name whose type implements IDeviceObject is used; other
            // objects with the same name are skipped.
            foreach (Guid gObject in apgObjects)
            {
                IMetaObjectStub metaObj = APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, gObject);
                if (typeof(DeviceObject.IDeviceObject).IsAssignableFrom(metaObj.ObjectType))
                {
                    guidDevice = gObject;
                    break;
                }
            }

            // Still empty when nothing matched, including when no object has the given name.
            if (guidDevice == Guid.Empty)
            {
                throw new TestPreconditionsException("No device with name " + stDeviceName + " found");
            }

            // Get the related online device
            IOnlineDevice3 device = APEnvironment.OnlineMgr.GetOnlineDevice(guidDevice) as IOnlineDevice3;
            // The "as" cast yields null for an online device that does not implement
            // IOnlineDevice3.
            if (device == null)
            {
                throw new TestPreconditionsException("Device does not support filetransfer");
            }

            return device;
        }

        internal static DirEntryType GetDirEntryType(IDirInfo info)
        {
            // Flag 0 means file and flag 2 means directory; every other flag value gives Invalid.
            switch (info.Flag)
            {
                case 0:
                    return DirEntryType.File;
                case 2:
                    return DirEntryType.Directory;
                default:
                    return DirEntryType.Invalid;
            }
        }

        internal static void CheckMaxTransferTime(string stMaxTransferTime, int iMillisStart)
        {
            // The end time is taken before parsing, so the parsing time is not counted in the
            // duration.
            int iMillisEnd = Environment.TickCount;
            // A null or empty limit means there is no time limit.
            if (!string.IsNullOrEmpty(stMaxTransferTime))
            {
                try
                {
                    int iMaxTransferTime = int.Parse(stMaxTransferTime);
                    // The int subtraction still gives the elapsed time when TickCount wraps. For
                    // example, start 1000, end 3500 and limit "2000" give 2500 > 2000, so the test
                    // fails.
                    int iTransferTime = iMillisEnd - iMillisStart;
                    if (iTransferTime > iMaxTransferTime)
                    {
                        throw new TestFailedException(String.Format("Current execution time ({0} ms) exceeds the maximum allowed execution time ({1} ms)", iTransferTime, iMaxTransferTime));
                    }
                }
                catch (FormatException)
                {
                    // Only a FormatException from int.Parse is turned into a precondition error;
                    // the TestFailedException thrown above is not a FormatException, so it passes
                    // through this catch.
                    throw new TestPreconditionsException(String.Format("Max. wait time <{0}> is no valid integer value", stMaxTransferTime));
                }
            }
        }
    }
}
