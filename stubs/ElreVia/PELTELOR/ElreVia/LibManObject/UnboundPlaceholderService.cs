// Stand-in of the host (IDE core) type UnboundPlaceholderService: a plain replacement so the parts compile and run; not the real host.
// Part 146 holds the real class (not in the build yet); runtime patches (221) target this one by name.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>
    /// Resolves unbound placeholders of a library manager object: walks the reference and the libraries it
    /// depends on, depth first. The stand-in has no library repository, so no installed library is a candidate.
    /// </summary>
    [SystemInterface("PELTELOR.ElreVia.LibManObject.IUnboundPlaceholderService")]
    [TypeGuid("{984D56BD-B49C-4930-962E-F6A9415B19B2}")]
    public class UnboundPlaceholderService : IUnboundPlaceholderService
    {
        void IUnboundPlaceholderService.ResolveUnboundPlaceholdersRecursively(int projectHandle, Guid objectGuid, ILibManItem lmi, IList<string> filter)
        {
            if (lmi == null)
                return;
            IMetaObject moToRead = SystemInstances.ObjectMgr.GetObjectToRead(projectHandle, objectGuid);
            ResolveUnboundPlaceholdersRecursively(moToRead, lmi.Id, new HashSet<string>(), filter == null ? null : new HashSet<string>(filter));
        }

        private void ResolveUnboundPlaceholdersRecursively(IMetaObject moToRead, long itemId, HashSet<string> processedLibraryNames, HashSet<string> filterForAutoResolveUnbound)
        {
            ILibManObject5 lmo = moToRead.Object as ILibManObject5;
            ILibManItem item = lmo == null ? null : lmo.Find(itemId);
            if (item == null || processedLibraryNames.Contains(item.Name))
                return;
            processedLibraryNames.Add(item.Name);

            if (item is IPlaceholderLibManItem5 placeholder && IsUnresolvedPlaceholderWithoutRedirection(lmo, placeholder))
            {
                string candidate = FindCandidateForPlaceholder(placeholder, filterForAutoResolveUnbound);
                if (!string.IsNullOrEmpty(candidate))
                {
                    IMetaObject moToModify = SystemInstances.ObjectMgr.GetObjectToModify(moToRead.ProjectHandle, moToRead.ObjectGuid);
                    try
                    {
                        ((ILibManObject5)moToModify.Object).PlaceholderRedirection.SetRedirectedPlaceholderResolution(placeholder.PlaceholderName, candidate);
                    }
                    finally
                    {
                        SystemInstances.ObjectMgr.SetObject(moToModify, true, null);
                    }
                }
            }

            moToRead = SystemInstances.ObjectMgr.GetObjectToRead(moToRead.ProjectHandle, moToRead.ObjectGuid);
            try
            {
                item.Load();
            }
            catch
            {
            }
            foreach (ILibManItem child in item.GetDependencies())
                ResolveUnboundPlaceholdersRecursively(moToRead, child.Id, processedLibraryNames, filterForAutoResolveUnbound);
        }

        /// <summary>The library to resolve the placeholder to: the stand-in has no library repository, so none.</summary>
        private string FindCandidateForPlaceholder(IPlaceholderLibManItem4 lmi4, HashSet<string> filterForAutoResolveUnbound)
        {
            return null;
        }

        /// <summary>A placeholder that resolves to no library file and is not redirected.</summary>
        private static bool IsUnresolvedPlaceholderWithoutRedirection(ILibManObject5 lmo, IPlaceholderLibManItem4 child5)
        {
            return string.IsNullOrEmpty(child5.Path) && lmo.PlaceholderRedirection.GetRedirectedPlaceholderResolution(child5.PlaceholderName) == null;
        }
    }
}
