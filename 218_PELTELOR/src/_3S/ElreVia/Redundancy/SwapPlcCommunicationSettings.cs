/*
 * Swaps the communication settings between the two devices of a redundant PLC pair and saves the
 * result. Execute first works out which objects are involved from the given device. It logs out
 * each logged-in application whose online device reports that PLC, then swaps the settings on the
 * device objects and inside the redundancy object's settings. All three objects are written back
 * through the object manager together with the open redundancy editor, if any, which is then
 * reloaded. Applications that were logged out are logged in again with download, boot application
 * creation and StartInBkp, and a finally block passes any object still held for modification back
 * to SetObject.
 */
using System;
using PELTELOR.ElreVia.RedundancyObject;
using System.Linq;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.OnlineCommands;
using PELTELOR.ElreVia.Redundancy.Properties;
namespace PELTELOR.ElreVia.Redundancy
{
    /// <summary>
    /// This command swaps the communication settings of the left and the right DeviceObject.
    /// </summary>
    [TypeGuid("{73BAA0A0-13BF-4C1D-A22C-2D6729011122}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_using_redundancy.htm")]
    public partial class SwapPlcCommunicationSettings : AbstractRedundancyCommand
    {
        /// <summary>
        /// Holds the same value as the TypeGuid attribute on this class.
        /// </summary>
        public static readonly Guid COMMAND_GUID = new Guid("{73BAA0A0-13BF-4C1D-A22C-2D6729011122}");


        /// <summary>
        /// Invoked in batch as "redundancy swapcomsettings".
        /// </summary>
        private static readonly string[] BATCH_CMD = new string[] { "redundancy", "swapcomsettings" };

        public override string Name
        {
            get { return Resources.SwapPLCCommunicationSettingsCommand; }
        }

        public override string Description
        {
            get { return (Resources.SwapPLCCommunicationSettingsCommandDescription); }
        }

        public override string[] BatchCommand
        {
            get { return BATCH_CMD; }
        }

        /// <summary>
        /// guidObject is either a plain PLC device or a device whose name is "RedundancyDevice_"
        /// followed by a GUID; the name prefix decides which branch resolves the objects.
        /// </summary>
        public override void Execute(Guid guidObject)
        {
            IMetaObject editRedundancyObject = null;//device object of the PLC (both interlink-properties are written to this one PLC)
            IMetaObject editRedundancyDevice = null;//device object, which is currently edited

            IRedundancyObject rowRedundancyObject = null;//redundancy object, which is saved in the project (may be not this what is currently edited)

            Guid plcGuid = Guid.Empty;

            try
            {
                int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

                editRedundancyDevice = APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, guidObject);
                IDeviceObject editRedObj = editRedundancyDevice.Object as IDeviceObject;

                Guid deviceGuid;
                // Plain PLC device: the PLC is the object itself, and its redundancy object is
                // searched for below it.
                if (!editRedundancyDevice.Name.StartsWith("RedundancyDevice_"))
                {

                    plcGuid = editRedundancyDevice.ObjectGuid;
                    Stack<IMetaObjectStub> contentToBeChecked = new Stack<IMetaObjectStub>();//RedundancyObj is below data stored in this node (maybe placeholder)
                    contentToBeChecked.Push(APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, editRedundancyDevice.ObjectGuid));
                    // Depth-first search over the sub-object tree using a stack. The first stub
                    // whose type is a redundancy object ends the search, and a tree without one
                    // leaves rowRedundancyObject null. The match is found with Peek, so it is
                    // never popped before the break.
                    while (contentToBeChecked.Count > 0)
                    {
                        if (typeof(IRedundancyObject).IsAssignableFrom(contentToBeChecked.Peek().ObjectType))
                        {
                            //Does it contain an redundancy object?
                            rowRedundancyObject = APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, contentToBeChecked.Peek().ObjectGuid).Object as IRedundancyObject;
                            break;//we found an redundancy object!!
                        }
                        foreach (Guid childGuid in contentToBeChecked.Pop().SubObjectGuids)
                        {
                            contentToBeChecked.Push(APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, childGuid));
                        }
                    }

                    // The partner device to write to is the one the redundancy object points at.
                    deviceGuid = rowRedundancyObject != null ? rowRedundancyObject.DeviceObjectGuid : Guid.Empty;

                }
                else
                {
                    // The name suffix is parsed as the redundancy object's GUID:
                    // "RedundancyDevice_" plus a GUID string gives Substring(17) equal to that
                    // GUID string, and a suffix that is not a GUID makes the Guid constructor
                    // throw FormatException.
                    string prefix = "RedundancyDevice_";
                    string idName = editRedObj.MetaObject.Name.Substring(prefix.Length);
                    Guid objId = new Guid(idName);

                    rowRedundancyObject = APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, objId).Object as IRedundancyObject;

                    IMetaObjectStub curStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objId);
                    // Walks up parent links to the stub that has no parent; that top-level object
                    // serves as both the device to edit and the PLC whose online applications are
                    // affected.
                    while (curStub.ParentObjectGuid != Guid.Empty)
                    {
                        curStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, curStub.ParentObjectGuid);
                    }
                    deviceGuid = curStub.ObjectGuid;
                    plcGuid = curStub.ObjectGuid;
                }

                // Returning here still runs the outer finally, which handles editRedundancyDevice,
                // already opened for modification.
                if (rowRedundancyObject == null)
                {
                    //either there is no redundancy defined or something went wrong
                    return;
                }

                editRedundancyObject = APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, deviceGuid);
                var editObj = editRedundancyObject.Object as IDeviceObject;

                //logout active instances
                var onlineInstances = APEnvironment.OnlineMgr.GetLoggedInApplications(false).Where(app =>
                {
                    IOnlineDevice10 dev = app.OnlineDevice as IOnlineDevice10;
                    if (dev == null)
                        return false;
                    return dev.DeviceObjectGuid == plcGuid;
                }).ToList();
                // A failing Logout is swallowed, but because the try wraps the whole loop, the
                // applications after the failing one are not logged out.
                try
                {
                    foreach (var app in onlineInstances)
                    {
                        app.Logout();
                    }
                }
                catch { }

                // editObj is the device at deviceGuid and editRedObj is the device from
                // guidObject; in the prefixed case the first is the top-level object.
                SwapCommunicationSettings(editObj, editRedObj);//settings stored at parent object of redundancyobject / placeholderdata

                IRedundancySettings5 rrr = (rowRedundancyObject.Settings as IRedundancySettings5);
                if(rrr!=null)
                    rrr.SwapCommunicationSettings();//settings stored in redundancy object

                // Only the first open editor that is a redundancy editor frame is used; with none
                // open, redEdit stays null and is passed as null below.
                IEditor[] allEdits = APEnvironment.Engine.EditorManager.GetEditors(rowRedundancyObject.MetaObject.ProjectHandle, rowRedundancyObject.MetaObject.ObjectGuid);
                IRedundancyEditorFrame redEdit = null;
                foreach (var iEdit in allEdits)
                {
                    if (iEdit is IRedundancyEditorFrame)
                    {
                        redEdit = iEdit as IRedundancyEditorFrame;
                        break;
                    }
                }
                // The redundancy object, the device from guidObject and the partner device are
                // saved in that order, each with the same editor reference.
                APEnvironment.ObjectMgr.SetObject(rowRedundancyObject.MetaObject, true, redEdit);
                APEnvironment.ObjectMgr.SetObject(editRedundancyDevice, true, redEdit);
                APEnvironment.ObjectMgr.SetObject(editRedundancyObject, true, redEdit);

                if (redEdit != null)//if redundancy editor of the redundancy object is open, we have to reload it here else it may save old state buffered in the object
                {
                    redEdit.Reload();
                }

                //we may have to login the instances again
                if (onlineInstances.Any())
                {
                    ILoginService2 login = APEnvironment.CreateLoginServiceWrapper();
                    try
                    {
                        // Applications are passed by GUID, and the flags request a download, boot
                        // application creation and StartInBkp. Only if BeginLogin returns true is
                        // each application logged in through the online UI manager.
                        login.ConfigureLogin(this, onlineInstances.Select(app => app.ApplicationGuid).ToList(), LoginServiceFlags.LoginDownload | LoginServiceFlags.CreateBootApplication | LoginServiceFlags.StartInBkp, null, null);
                        if(login.BeginLogin(this))
                        {
                            foreach (var app in onlineInstances)
                            {
                                APEnvironment.OnlineUIMgr.Login(app.ApplicationGuid);
                            }
                        }
                    }
                    catch
                    {

                    }
                    finally
                    {
                        // EndLogin runs even when configuration or login threw, and exceptions
                        // from EndLogin are also swallowed.
                        if (login != null)
                        {
                            try
                            {
                                login.EndLogin(this);
                            }
                            catch
                            {

                            }
                        }
                    }
                    
                }
            }
            finally
            {
                // Each object still marked IsToModify is passed to SetObject with false and no
                // editor, whether Execute finished, returned early or threw.
                if (editRedundancyObject != null && editRedundancyObject.IsToModify)
                    APEnvironment.ObjectMgr.SetObject(editRedundancyObject, false, null);
                if (editRedundancyDevice != null && editRedundancyDevice.IsToModify)
                    APEnvironment.ObjectMgr.SetObject(editRedundancyDevice, false, null);
                if (rowRedundancyObject?.MetaObject != null && rowRedundancyObject.MetaObject.IsToModify)
                    APEnvironment.ObjectMgr.SetObject(rowRedundancyObject.MetaObject, false, null);
            }
        }
    }
}
