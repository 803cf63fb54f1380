/*
 * Wraps a project handle, an object GUID and an already combined position value as an
 * ISourcePosition, so breakpoint lists can be searched by the raw combination. Position and
 * PositionOffset are split from that value on every read.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.TestDrvDebugging
{
    // rulebased code gens don't always produce breakpoints on real text positions
    class MySourcePosition : ISourcePosition
    {
        private int _nProjectHandle;
        private Guid _objectGuid;
        private long _nPosition;

        public MySourcePosition(int nProjectHandle, Guid objectGuid, long nPosition)
        {
            _nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;
            _nPosition = nPosition;
        }

        /// <summary>
        /// Always 0; FindBreakpoint takes the real length from the breakpoint it finds, not from
        /// this wrapper.
        /// </summary>
        public short Length
        {
            get { return 0; }
        }

        public long Position
        {
            get
            {
                long lPos; short nOffset;
                PositionHelper.SplitPosition(_nPosition, out lPos, out nOffset);
                return lPos;
            }
        }

        public Guid ObjectGuid
        {
            get { return _objectGuid; }
        }

        public short PositionOffset
        {
            get
            {
                long lPos; short nOffset;
                PositionHelper.SplitPosition(_nPosition, out lPos, out nOffset);
                return nOffset;
            }
        }

        public int ProjectHandle
        {
            get { return _nProjectHandle; }
        }

        /// <summary>
        /// Returns the constructor value unchanged, so a lookup uses exactly the combination that
        /// was configured or stored.
        /// </summary>
        public long PositionCombination
        {
            get { return _nPosition; }
        }
    }
}
