/*
 * Any tag sharing object exposes a name and an object GUID, and both are settable.
 */
using System;
namespace PelreLin.FenlaRex.Core.TagSharing
{
    public interface ITagSharingObject
    {
        string Name
        {
            get;
            set;
        }

        Guid ObjectGuid
        {
            get;
            set;
        }
        
    }
}
