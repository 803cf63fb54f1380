// Stand-in of the host (IDE core) type ILibManObject10: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.LibManObject
{
    public interface ILibManObject10 : ILibManObject9
    {

        /// <summary>The references the devices resolve for this (POU) library manager's placeholders.</summary>
        IEnumerable<ILibManItem> GetAllDeviceResolvedItems(ILibraryResolutionContext context);
    }
}
