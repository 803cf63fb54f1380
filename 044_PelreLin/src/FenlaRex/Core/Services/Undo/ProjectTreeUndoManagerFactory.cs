// Written for this build: the family's undo manager factory (not shipped), with only what its callers use.
using System;
using PELTELOR.ElreVia.Core.Components;
using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.Core.Services.Undo
{
    /// <summary>
    /// The undo manager factory of the family (a plug-in under its type guid): every plug-in of the family shares the
    /// one project tree undo manager, so their actions are undone in the order they were done.
    /// </summary>
    [TypeGuid("{277A6484-C14F-48FF-A993-34C80700E3BE}")]
    public class ProjectTreeUndoManagerFactory : IConfigUndoManagerFactory
    {
        private static readonly Lazy<ProjectTreeUndoManager> s_undoManager =
            new Lazy<ProjectTreeUndoManager>(() => new ProjectTreeUndoManager());

        /// <summary>The shared project tree undo manager.</summary>
        public static IConfigUndoManager GetUndoMgrInstance()
        {
            return s_undoManager.Value;
        }

        public IConfigUndoManager CreateUndoManager()
        {
            return GetUndoMgrInstance();
        }
    }
}
