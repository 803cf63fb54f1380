/*
 * Marks axis group nodes in the navigator with an online state icon. Only the additional rendering
 * callback is supplied; the other extension callbacks return null. For each rendered stub,
 * RenderingCallback checks that it is an axis group whose parent application is logged in. It then
 * asks GetIconFromState, which reads the application's online variable collection and the group's
 * state text.
 */
namespace PelreLin.FenlaRex.AxisGroup.AxisGroupOnline
{
    using System;
    using System.Drawing;
    using System.Linq;
    using PELTELOR.ElreVia.Core.Command;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.NavigatorControl;
    using PelreLin.FenlaRex.AxisGroup.AxisGroupOnline;
    using PelreLin.FenlaRex.AxisGroup.Itf;
    using PelreLin.FenlaRex.AxisGroup.Resources;

    using ObjectHelper = PelreLin.FenlaRex.AxisGroup.Itf.IDiaObjectHelperProvider;
    /// <summary>
    /// Adds a state icon to axis group objects in the navigator while their application is logged in.
    /// </summary>
    [TypeGuid("{4F29F112-C00D-4663-BA3E-A4F1A6E54B25}")]
    public class AxisGroupNavigatorControlExtension : INavigatorControlExtension
    {
        public NavigatorProjectRenderingCallback GetProjectRenderingCallback(INavigatorControl control)
        {
            return null;
        }

        public NavigatorIconCallback GetAdditionalIconCallback(INavigatorControl control)
        {
            return null;
        }

        public NavigatorControlFilterCallback GetAdditionalFilterCallback(INavigatorControl control)
        {
            return null;
        }

        public void RenderingCallback(INavigatorControl control, IMetaObjectStub metaObject, object data, ref string stText, ref Color foreColor, ref Color backColor, ref System.Drawing.FontStyle fontStyle, ref System.Drawing.Icon[] decoratingIcons)
        {
            // The stub's parent guid serves as the application guid, both for the login test and
            // for the online lookup.
            if (ObjectHelper.HasObjType<IDiaAxisGroupObject>(metaObject) && Utility.IsAppLoggedIn(metaObject.ParentObjectGuid, APEnvironment.OnlineMgr))
            {
                if (decoratingIcons == null)
                {
                    decoratingIcons = new Icon[1];
                }
                else
                {
                    // Icons added by other extensions are kept: the array grows by one, and this
                    // icon takes the last slot.
                    Array.Resize<Icon>(ref decoratingIcons, decoratingIcons.Length + 1);
                }

                decoratingIcons[decoratingIcons.Length - 1] = GetIconFromState(metaObject.ParentObjectGuid, metaObject.ObjectGuid);
            }
        }
        private Icon GetIconFromState(Guid gdApp, Guid objectGuid)
        {
            var _sxisGroupOnlineVarRefs = AxisGroupOnlineAccess.GetAxisGroupOnlineVarRefCollection(gdApp);
            if (_sxisGroupOnlineVarRefs == null)
                return Resource.Module_Error;
            var axisGroupOnlineVarRef = _sxisGroupOnlineVarRefs.GetAxisGroupOnlineVarRef(objectGuid);
            if (axisGroupOnlineVarRef == null)
                return Resource.Module_Error;
            // Case-insensitive substring test: a state such as "GroupErrorStop" becomes
            // "GROUPERRORSTOP" and shows the error icon, while any other state shows ok.
            if(axisGroupOnlineVarRef.AxisGroupGeneralVM.GroupState.ToUpper().Contains("GROUPERRORSTOP"))
                return Resource.Module_Error;
            return Resource.Module_Ok;
        }

        public NavigatorRenderingCallback GetAdditionalRenderingCallback(INavigatorControl control)
        {
            // RenderingCallback is handed to the navigator as a delegate and is the only hook this
            // extension installs.
            return new NavigatorRenderingCallback(RenderingCallback);
        }

        #region Properties

        protected ObjectHelper ObjectHelper => APEnvironment.AxisGroupObjectHelper;
        private IAxisGroupOnlineAccess AxisGroupOnlineAccess => APEnvironment.AxisGroupOnlineAccess;

        #endregion Properties

    }
}
