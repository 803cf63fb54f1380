using System;
using System.Linq;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Composer; // IComposerHelper
using PELTELOR.ElreVia.Core.Objects; // IStructuredView, ISVNode
using PELTELOR.ElreVia.ApplicationObject; // IAutoGenProperty
using PELTELOR.ElreVia.DeviceObject; // IDeviceObject
using PELTELOR.ElreVia.Utilities; // DPath, ToplevelEditorHelper


namespace PELTELOR.ElreVia.ApplicationComposerDeviceDiagnosis
{
    /// <summary>
    /// Global helpers involving the composer helper
    /// </summary>
    public static class CH
    {
        private static IComposerHelper s_Helper;
        private static IModuleHelpers3 s_MH;

        /// <summary>Set the composer helper, done in the appomposer plugin</summary>
        public static IComposerHelper Helper
        {
            get { return s_Helper; }
            // Throws if set to null; MH becomes null when the module helpers lack IModuleHelpers3.
            set { s_Helper = value; s_MH = s_Helper.ModuleHelpers as IModuleHelpers3; }
        }

        /// <summary>Readonly access to module helpers</summary>
        public static IModuleHelpers3 MH { get { return s_MH; } }


        /// <summary>Add an auto generated property to an object</summary>
        /// <typeparam name="T">return type</typeparam>
        /// <param name="o">object that gets the property</param>
        /// <returns>the object o itself, but from a ResolveObject</returns>
        public static T AddAutoGenProperty<T>(IObject o)
        {
            int nProj = o.MetaObject.ProjectHandle;
            Guid gdObj = o.MetaObject.ObjectGuid;
            
            IObjectProperty ipAutogen = APEnvironment.CreateAutoGenProperty();

            // The property is added on a writable copy and committed when the using block ends.
            using(ModifyObjectWrapper<IObject> mod = new ModifyObjectWrapper<IObject>(o))
            {
                mod.Obj.MetaObject.AddProperty(ipAutogen);
            }
            // Resolved again after the commit so the caller gets a read copy that includes the new
            // property; null if it is not a T.
            return GH.Resolve<T>(nProj, gdObj);
        }
    }
}
