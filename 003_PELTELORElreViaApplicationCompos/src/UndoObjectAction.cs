using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ApplicationComposerDeviceDiagnosis
{
    /// <summary>A simple wrapper for manualy creating undoable actions for a specific object</summary>
    /// <typeparam name="T">an object type that the undo does work on</typeparam>
    public class UndoObjectAction<T> : IUndoableAction2 where T : PELTELOR.ElreVia.Core.Objects.IObject
    {
        private int m_nProj;
        private Guid m_gdObj;
        private string m_stDesc;
        private UndoDelegate<T> m_Undo;
        private UndoDelegate<T> m_Redo;

        /// <summary>Create a new undoable action</summary>
        /// <param name="nProj">project handle</param>
        /// <param name="gdObj">object guid, for which the undo delegates are going to be called</param>
        /// <param name="stDesc">description of the undoable action, displayed in the undo manager</param>
        /// <param name="redo">delegate called on a redo operation</param>
        /// <param name="undo">delegate called on an undo operation</param>
        public UndoObjectAction(int nProj, Guid gdObj, string stDesc, UndoDelegate<T> redo, UndoDelegate<T> undo)
        {
            m_nProj = nProj;
            m_gdObj = gdObj;
            m_stDesc = stDesc;
            m_Redo = redo;
            m_Undo = undo;
        }

        /// <summary>Check if we can undo this action</summary>
        public bool CheckUndo()
        {
            return true;
        }
        
        /// <summary>Check if we can redo this action</summary>
        public bool CheckRedo()
        {
            return true;
        }

        /// <summary>Readonly access to a description displayed in the undo manager</summary>
        public string Description => m_stDesc;

        /// <summary>Undo this action</summary>
        public object Undo()
        {
            T target = default(T);
            // Guards against an empty guid, an invalid handle (-1 marks no project) and an object
            // deleted since the action was recorded; in each case the undo is silently skipped.
            if (m_gdObj != Guid.Empty && m_nProj > -1 && APEnvironment.ObjectMgr.ExistsObject(m_nProj, m_gdObj))
            {
                // ResolveW returns default when the object is not of type T, which also skips the
                // delegate.
                target = GH.ResolveW<T>(m_nProj, m_gdObj);
            }
            if (target != null)
            {
                m_Undo(target);
                // The delegate only edits the writable copy; this commit writes it back so the
                // change takes effect.
                APEnvironment.ObjectMgr.SetObject(target.MetaObject, true, null);
            }
            // Returns null even when the target could not be resolved, so the undo manager sees no
            // failure.
            return null; // undo actions return nothing
        }

        /// <summary>Redo this action</summary>
        public object Redo()
        {
            T target = default(T);
            // Same guards as Undo: a missing or deleted object makes redo a silent no-op.
            if (m_gdObj != Guid.Empty && m_nProj > -1 && APEnvironment.ObjectMgr.ExistsObject(m_nProj, m_gdObj))
            {
                target = GH.ResolveW<T>(m_nProj, m_gdObj);
            }
            if (target != null)
            {
                m_Redo(target);
                // Commits the writable copy the redo delegate changed.
                APEnvironment.ObjectMgr.SetObject(target.MetaObject, true, null);
            }
            return null; // undo actions return nothing
        }

        /// <summary>Undo actions don't merge</summary>
        public bool Merge(IUndoableAction action)
        {
            return false;
        }
    }
}
