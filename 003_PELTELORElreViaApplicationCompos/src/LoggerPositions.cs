using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ApplicationComposerDeviceDiagnosis
{
    /// <summary>Implementation of ILoggerPosSubeditor, which is a position in a module instance subeditor</summary>
    public class LoggerMIPos : ILoggerPosSubeditor
    {
        private Guid m_gdObj;
        private Guid m_gdEditor;
        private uint m_Position;

        /// <summary>Instantiate a new logger position</summary>
        /// <param name="gdInstance">guid of the module instance</param>
        /// <param name="gdSubeditor">guid of the subeditor</param>
        /// <param name="Position">position in the subeditor</param>
        public LoggerMIPos(Guid gdInstance, Guid gdSubeditor, uint Position)
        {
            m_gdObj = gdInstance;
            m_gdEditor = gdSubeditor;
            m_Position = Position;
        }

        /// <summary>Guid of the Module instance</summary>
        public Guid ModuleInstanceGuid => m_gdObj;

        /// <summary>Guid of the subeditor in the module instance</summary>
        public Guid SubeditorGuid => m_gdEditor;

        /// <summary>
        /// Explicit implementation, so Position is only reachable through an ILoggerPosSubeditor
        /// reference, not on LoggerMIPos itself.
        /// </summary>
        uint ILoggerPosSubeditor.Position => m_Position;
    }


    /// <summary>A logger objectposition, which is a position in an object</summary>
    public class LoggerObjPos : ILoggerPosObject
    {
        private int m_nProj;
        private Guid m_gdObj;
        private long m_Position;
        private short m_Length;

        /// <summary>Create a new object logger position</summary>
        /// <param name="nProj">project handle</param>
        /// <param name="gdObj">object guid</param>
        /// <param name="Position">position in the object</param>
        /// <param name="Length">length of the position</param>
        public LoggerObjPos(int nProj, Guid gdObj, long Position, short Length)
        {
            m_nProj = nProj;
            m_gdObj = gdObj;
            m_Position = Position;
            m_Length = Length;
        }

        /// <summary>project handle of the logged object</summary>
        public int Project => m_nProj;

        /// <summary>guid of the logged object</summary>
        public Guid ObjectGuid => m_gdObj;

        /// <summary>position in the logged object</summary>
        public long Position => m_Position;

        /// <summary>length of the logged object position</summary>
        public short Length => m_Length;
    }


    /// <summary>An empty object position</summary>
    public class LoggerEmptyPos : LoggerObjPos
    {
        /// <summary>
        /// -1 for both project handle and position and an empty guid mark "no location"; length 0
        /// means nothing is highlighted.
        /// </summary>
        public LoggerEmptyPos() : base(-1, Guid.Empty, -1L, 0) { }
    }
}
