/*
 * Holds one AxisGroupOnlineVarRef for each axis group below an application, keyed by the group's
 * object guid, and owns their lifetime. The constructor builds every entry up front. Lookups
 * return null for unknown guids, and Dispose disposes and drops all entries.
 */
namespace PelreLin.FenlaRex.AxisGroup.AxisGroupOnline
{
    using System;
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core.Objects;
    using PelreLin.FenlaRex.AxisGroup.Itf;
    using ObjectHelper = PelreLin.FenlaRex.AxisGroup.Itf.IDiaObjectHelperProvider;

    internal class AxisGroupOnlineVarRefCollection:IDisposable
    {
        // IDisposable
        private bool _isDisposed = false;

        public AxisGroupOnlineVarRefCollection(int projectHandle,Guid appGuid)
        {
            _sxisGroupOnlineVarRefs= new Dictionary<Guid, AxisGroupOnlineVarRef>();
            var subObjects = ObjectHelper.SubObjectStubs(projectHandle, appGuid);
            // Only sub-objects whose type is IDiaAxisGroupObject get an online reference.
            var axisGroupObjs = PELTELOR.ElreVia.Utilities.Fun.Filter(ObjectHelper.HasType<IDiaAxisGroupObject>, subObjects);
            foreach (var item in axisGroupObjs)
            {
                var axisGroupOnlineVarRef = new AxisGroupOnlineVarRef(appGuid, item.ObjectGuid);
                _sxisGroupOnlineVarRefs.Add(item.ObjectGuid, axisGroupOnlineVarRef);
            }
        }

        private readonly Dictionary<Guid, AxisGroupOnlineVarRef> _sxisGroupOnlineVarRefs;
        public AxisGroupOnlineVarRef GetAxisGroupOnlineVarRef(Guid objectGuid) 
        {
            // A guid that was not found at construction returns null, since no shown method adds
            // entries later.
            if(_sxisGroupOnlineVarRefs.TryGetValue(objectGuid,out AxisGroupOnlineVarRef axisGroupOnlineVarRef))
                return axisGroupOnlineVarRef;
            return null;
        }
        private ObjectHelper ObjectHelper => APEnvironment.AxisGroupObjectHelper;

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            // A second Dispose call does nothing, because the flag is set once the first call has
            // disposed and cleared the entries.
            if (!_isDisposed)
            {
                if (disposing)
                {
                    // dispose managed state (managed objects)
                    foreach ( var item in _sxisGroupOnlineVarRefs)
                    {
                        item.Value.Dispose();
                    }
                    
                    _sxisGroupOnlineVarRefs.Clear();

                    _isDisposed = true;
                }
            }
        }

    }
}
