/*
 * Provides a cross-reference command that is always enabled and shows up only in context menus. It
 * appears only when the current browser selection resolves, in the primary project, to an action,
 * a transition or a method object. Utility builds a dotted prefix from the names of device and
 * application objects found by walking up the parents of an object.
 */
using System;
using PELTELOR.ElreVia.LanguageModelUtilities;
using System.Drawing;
using System.Linq;
using PelreLin.FenlaRex.AXDeviceConfig.Resources;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Browser;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.CrossReferenceView;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.Help;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.OnlineWin;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.TransitionObject;
using PELTELOR.ElreVia.Utilities;

namespace PelreLin.FenlaRex.AXDeviceConfig.SFCCrossRef
{
    [TypeGuid("{73C8B3A2-F0D4-4EE2-8DC6-4DDB2D4A672A}")]
    internal partial class CustomizedCrossReferenceCommand : IStandardCommand
    {
        #region Implementation of ICommand

        public Guid Category => new Guid("{17416da3-1630-4ab1-b220-0325594825f3}");

        public string Description => Name;

        public string ToolTipText => Name;

        public Icon SmallIcon => Resource.CrossReference;

        public Icon LargeIcon => this.SmallIcon;

        public bool Enabled => true;

        /// <summary>
        /// No batch command names. CreateBatchArguments likewise returns an empty array.
        /// </summary>
        public string[] BatchCommand => new string[0];

        public void AddedToUI()
        {
        }

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        public bool IsVisible(bool bContextMenu)
        {
            if (!bContextMenu) {
                return false;
            }

            // The selection is searched as a POU. An empty guid hides the command.
            APEnvironment.BrowserCommandHelper.GetCurrentSelection(WhatToFind.POU, out var expr, out var name, out var guid, out var preCompileCtxt);
            if (guid == Guid.Empty) {
                return false;
            }

            // The guid is always resolved in the primary project. A missing object yields null,
            // which IsSubObject treats as not visible.
            IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, guid);
            return IsSubObject(metaObject);
        }

        private bool IsSubObject(IMetaObject metaObj)
        {
            if (metaObj == null) {
                return false;
            }

            // A plain POU object is not one of these types, so the command stays hidden for it.
            return (metaObj.Object is IActionObject) || (metaObj.Object is ITransitionObject) || (metaObj.Object is IPOUMethodObject);
        }

        public void RemovedFromUI()
        {
        }
        #endregion
    }

    internal static class Utility
    {
        public static readonly Guid CrossReferenceViewFactoryGuid = new Guid("{2DB0A98A-C05D-41c7-99E6-B6D97D45AF55}");

        /// <summary>
        /// Walks from applicationGuid up through parent guids while each object exists, and keeps
        /// only the names of device and application objects. It reverses them to root-first order
        /// and joins them with dots plus a trailing dot. Example: application "App" under device
        /// "PLC" gives "PLC.App.". When no name is collected, including a start guid that does not
        /// exist, the result is empty.
        /// </summary>
        public static string GetAppPath(int nProjectHandle, Guid applicationGuid)
        {
            LList<string> list = new LList<string>();
            Guid guid = applicationGuid;
            while (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, guid)) {
                IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid);
                if (typeof(IDeviceObject).IsAssignableFrom(metaObjectStub.ObjectType) || typeof(IApplicationObject).IsAssignableFrom(metaObjectStub.ObjectType)) {
                    list.Add(metaObjectStub.Name);
                }

                guid = metaObjectStub.ParentObjectGuid;
                // An empty parent guid marks the top of the tree, and the walk stops there.
                if (guid == Guid.Empty) {
                    break;
                }
            }
            list.Reverse();
            if (list.Any()) {
                return string.Join(".", list) + ".";
            }
            return string.Empty;
        }
    }
}
