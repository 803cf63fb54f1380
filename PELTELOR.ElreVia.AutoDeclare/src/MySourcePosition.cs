// Written for this build: 173's own source position (the plug-in's copy was not shipped): project, object, combined position and length.
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.AutoDeclare
{
    internal class MySourcePosition : ISourcePosition
    {
        private readonly int _nProjectHandle;
        private readonly Guid _objectGuid;
        private readonly long _nPosition;
        private readonly short _nLength;

        public MySourcePosition(int nProjectHandle, Guid objectGuid, long nPosition, short nLength)
        {
            _nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;
            _nPosition = nPosition;
            _nLength = nLength;
        }

        public int ProjectHandle => _nProjectHandle;

        public Guid ObjectGuid => _objectGuid;

        public short Length => _nLength;

        public long Position
        {
            get
            {
                PositionHelper.SplitPosition(_nPosition, out long lPos, out short _);
                return lPos;
            }
        }

        public long PositionCombination => _nPosition;

        public short PositionOffset
        {
            get
            {
                PositionHelper.SplitPosition(_nPosition, out long _, out short sOffs);
                return sOffs;
            }
        }
    }
}
