using PelreLin.FenlaRex.Sdk.Online;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.FenlaRex.AXDeviceConfig.VariableExtension
{
    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Views;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.GVLObject;
    using PELTELOR.ElreVia.POUObject;
    using PELTELOR.ElreVia.Utilities;
    using PELTELOR.ElreVia.VarDeclObject;
    public static partial class Utilities
    {
        /// <summary>
        /// Determine if device is online
        /// </summary>
        public static bool IsDeviceOnline()
        {
            // Any active view that is not an editor counts as offline.
            var currentView = SystemInstances.Engine.Frame.ActiveView as IEditor;

            if (null == currentView)
            {
                return false;
            }

            IDeviceObject rootController = APEnvironment.PSHelper.GetRootController(currentView.ObjectGuid, currentView.ProjectHandle);
            if (rootController == null)
            {
                return false;
            }

            // The watcher is disposed right after the login state is read, so it does not outlive
            // this query.
            using (AppStateWatcher watcher = new AppStateWatcher(rootController))
            {
                return watcher.IsLoggedIn();
            }
        }

        public static Guid AppGuid
        {
            get
            {

                IEditorView editor = APEnvironment.Engine.Frame.ActiveView as IEditorView;
                // Resolves the application above the active editor's object, so every lookup that
                // uses AppGuid is scoped to that application.
                return OnlineCommandHelper.GetAncestorApplicationGuid(APEnvironment.ObjectMgr.GetMetaObjectStub(editor.Editor.ProjectHandle, editor.Editor.ObjectGuid));
            }
        }

        public static IMetaObjectStub FindPouObject(string name)
        {
            IEditorView activeView = APEnvironment.Engine.Frame.ActiveView as IEditorView;
            if (null == activeView)
            {
                return null;
            }

            int projectHandle = activeView.Editor.ProjectHandle;
            Guid appGuid = AppGuid;
            // Starts from the direct children of the application; children of each visited stub
            // are appended below, so the list grows as the loop runs.
            var subObjs = GetSubObjects(APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, appGuid)).ToLList();
            // Count is re-read on every pass, so appended stubs are visited too, giving a
            // breadth-first walk of the whole tree under the application.
            for (int i = 0; i < subObjs.Count; ++i)
            {
                IMetaObjectStub next = subObjs[i];
                if (typeof(IGVLObject).IsAssignableFrom(next.ObjectType) || typeof(IPOUObject).IsAssignableFrom(next.ObjectType))
                {
                    // Names are compared case-insensitively: "Main" matches "MAIN". Only GVL and
                    // POU stubs can match, but every stub's children are still searched.
                    if (next.Name.ToUpper() == name.ToUpper())
                    {
                        return next;
                    }
                }
                subObjs.AddRange(GetSubObjects(next));
            }

            return null;
        }

        internal static bool ExistParseError(VarDeclareObjectParser parser, out bool needCompile)
        {
            // For persistent lists, an out-of-date application returns true with needCompile set.
            needCompile = CheckAppNeedCompile();
            if (needCompile)
            {
                return true;
            }

            bool bRet = HaveMoreSyntaxError(parser.CompiledMessage.Count);
            // Parser errors are ignored for persistent lists; the syntax-error check applies to
            // every list. needCompile is cleared so callers can tell a real error from a pending
            // compile.
            if ((parser.HasError() && !IsPersistentVars()) || bRet)
            {
                needCompile = false;
                return true;
            }

            return false;
        }

        private static bool CheckAppNeedCompile()
        {
            return IsPersistentVars() &&
                !APEnvironment.LMService.CompileService.IsUpToDate(AppGuid);
        }

        public static IEnumerable<IMetaObjectStub> GetSubObjects(IMetaObjectStub parent)
        {
            if (null != parent)
            {
                // Each child GUID is resolved in the parent's project.
                return Fun.Map<Guid, IMetaObjectStub>(guid => APEnvironment.ObjectMgr.GetMetaObjectStub(parent.ProjectHandle, guid),
                    parent.SubObjectGuids);
            }

            // A null parent yields an empty sequence, not null, so callers can enumerate without a
            // check.
            IEnumerable<IMetaObjectStub> retEnumerable = new List<IMetaObjectStub>();

            return retEnumerable;
        }

        public static bool IsPersistentVars()
        {
            IEditorView activeView = APEnvironment.Engine.Frame.ActiveView as IEditorView;
            if (null == activeView)
            {
                return false;
            }

            int projectHandle = activeView.Editor.ProjectHandle;
            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, activeView.Editor.ObjectGuid);
            return typeof(IPersistentGVLObject).IsAssignableFrom(mos.ObjectType);
        }

        public static VarDeclaration CopyVarDeclaration(VarDeclaration currentVar)
        {
            if(currentVar == null)
            {
                return null;
            }

            VarDeclaration varDeclaration = new VarDeclaration();
            varDeclaration.Name = currentVar.Name;
            varDeclaration.Scope = currentVar.Scope;
            varDeclaration.Type = currentVar.Type;
            varDeclaration.InitValue = currentVar.InitValue;
            varDeclaration.Flags = currentVar.Flags;

            // Address has a private setter, so SetAddress is the only way to copy it.
            varDeclaration.SetAddress(currentVar.Address);

            // Lines go through AddComment and AddPragma, so the copy gets the same trimming as the
            // original.
            foreach (var str in currentVar.CommentList)
            {
                varDeclaration.AddComment(str);
            }

            foreach (var str in currentVar.PragmaList)
            {
                varDeclaration.AddPragma(str);
            }

            return varDeclaration;
        }
    }
}
