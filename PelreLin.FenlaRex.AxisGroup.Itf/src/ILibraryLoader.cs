// Written for this build: the axis group plug-in's own library loader contract (not shipped): loads what an axis group needs.
using System;

namespace PelreLin.FenlaRex.AxisGroup
{
    internal interface ILibraryLoader
    {
        void LoadLibrary(int projectHandle, Guid axisGroupObjGuid);
    }
}
