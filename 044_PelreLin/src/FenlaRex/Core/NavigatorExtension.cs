/*
 * Hides objects whose type implements IDeltaArchiveObject from the navigator, but only in the
 * structured view whose GUID is fixed in the filter. A filter delegate is handed out for every
 * control, and no extra rendering callback is supplied.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.NavigatorControl;
using PelreLin.FenlaRex.Core.Interface;
using System;

namespace PelreLin.FenlaRex.Core
{
    [TypeGuid("{AC6C106C-EAD5-42B5-B42B-9FBA7145C16F}")]
    public class NavigatorExtension : INavigatorControlExtension
    {
        /// <summary>
        /// A new delegate is built on each call, and the control argument is not used. The control
        /// is passed to the callback again later.
        /// </summary>
        public NavigatorControlFilterCallback GetAdditionalFilterCallback(INavigatorControl control)
        {
            return new NavigatorControlFilterCallback(DeltaNavCtrllFilterCallback);
        }

        public NavigatorRenderingCallback GetAdditionalRenderingCallback(INavigatorControl control)
        {
            // Returning null adds no rendering callback of its own.
            return null;
        }

        private bool DeltaNavCtrllFilterCallback(INavigatorControl control, IMetaObjectStub metaObject, object data)
        {
            // Any view other than the one with this GUID gets true for every object. A null
            // control skips this check, so it falls through to the type test.
            if (control != null && control.StructuredViewGuid != new Guid("{21AF5390-2942-461a-BF89-951AAF6999F1}"))
            {
                return true;
            }
            // metaObject is dereferenced without a null check. Types that are, or derive from,
            // IDeltaArchiveObject get false, and all others get true.
            if (typeof(IDeltaArchiveObject).IsAssignableFrom(metaObject.ObjectType))
            {
                return false;
            }
            return true;
        }
    }
}
