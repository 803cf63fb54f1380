// Written for this build: the missing piece of 034's partial CustomizedCrossReferenceCommand (its name and its run): the
// cross references of the selected action, transition or method, searched as "<device>.<application>.<POU>.<name>".
using System;
using System.Reflection;
using PelreLin.FenlaRex.AXDeviceConfig.Resources;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PelreLin.FenlaRex.AXDeviceConfig.SFCCrossRef
{
    internal partial class CustomizedCrossReferenceCommand
    {
        public string Name => Resource.CROSS_REFERENCE;

        /// <summary>
        /// Opens the cross-reference view and searches the selected sub-object by its qualified name. Nothing happens
        /// without a window or without an action, transition or method selected.
        /// </summary>
        public void ExecuteBatch(params string[] arguments)
        {
            IFrame frame = APEnvironment.Engine.Frame;
            if (frame == null)
            {
                return;
            }

            APEnvironment.BrowserCommandHelper.GetCurrentSelection(WhatToFind.POU, out string expression, out Guid objectGuid, out _);
            string search = GetSearchText(objectGuid);
            if (string.IsNullOrEmpty(search))
            {
                return;
            }

            IView view = frame.OpenView(Utility.CrossReferenceViewFactoryGuid, null);
            if (view != null)
            {
                ReflectionUtility.InvokeMethod("ShowCrossReferences", view, view.GetType(), BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, new object[] { search, false });
            }
        }

        /// <summary>"&lt;device&gt;.&lt;application&gt;.&lt;POU&gt;.&lt;sub-object&gt;" of an action, transition or method; null for anything else.</summary>
        internal string GetSearchText(Guid objectGuid)
        {
            if (objectGuid == Guid.Empty)
            {
                return null;
            }

            int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, objectGuid);
            if (!IsSubObject(metaObject))
            {
                return null;
            }

            IMetaObjectStub pou = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, metaObject.ParentObjectGuid);
            return Utility.GetAppPath(projectHandle, pou.ParentObjectGuid) + pou.Name + "." + metaObject.Name;
        }
    }
}
