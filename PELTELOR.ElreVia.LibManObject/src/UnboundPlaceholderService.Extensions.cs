// Missing code of part 146 (not shipped): the call of the unbound-placeholder service with a filter list that its library loader makes,
// written for this build (the service takes the list through its interface).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.LibManObject
{
    internal static class UnboundPlaceholderServiceExtensions
    {
        internal static void ResolveUnboundPlaceholdersRecursively(this UnboundPlaceholderService service, int projectHandle, Guid objectGuid, ILibManItem lmi, IList<string> filter)
        {
            ((IUnboundPlaceholderService)service).ResolveUnboundPlaceholdersRecursively(projectHandle, objectGuid, lmi, filter);
        }
    }
}
