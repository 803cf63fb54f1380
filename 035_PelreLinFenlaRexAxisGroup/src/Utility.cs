/*
 * Static checks used by the axis group code: whether the primary project and its libraries have
 * finished loading, whether an application is logged in or is a hidden online-config application,
 * and whether an object is or contains an axis group object. All of them reach the environment
 * through APEnvironment's engine, object manager, option storage and project-structure helper. A
 * plugin option under a fixed sub key decides whether the pre-compile check is on, and Indent
 * builds runs of dashes, four per level.
 */
namespace PelreLin.FenlaRex.AxisGroup
{
    using System;
    using System.Text;
    using PELTELOR.ElreVia.ApplicationObject;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.Core.Options;
    using System.Collections.Generic;
    using PelreLin.FenlaRex.AxisGroup.Itf;
    using System.Linq;

    public static class Utility
    {
        private static readonly string ENABLE_PRECOMCHECK = "EnablePrecomCheck";
        /// <summary>
        /// Sub key under the plugin option root that holds the EnablePrecomCheck value.
        /// </summary>
        private static readonly string SUB_KEY = "{24F0D403-55B9-41af-A07F-8C46BDAEEF8E}";

        /// <summary>
        /// Returns false while any of three conditions holds: no primary project, a language-model
        /// project whose load the object manager reports unfinished, or libraries still queued in
        /// the language model manager.
        /// </summary>
        public static bool IsProjectLoaded()
        {
            if (APEnvironment.Engine.Projects.PrimaryProject == null) { return false; }

            foreach (var project in APEnvironment.Engine.Projects.Projects)
            {
                int errors;

                // Projects without ProvidesLanguageModel are skipped, and the errors count from
                // IsLoadProjectFinished is not looked at.
                if (project.HasAttribute(ProjectAttributes.ProvidesLanguageModel))
                {
                    if (!APEnvironment.ObjectMgr.IsLoadProjectFinished(project.Handle, out errors))
                    {
                        return false;
                    }
                }
            }

            if (APEnvironment.LanguageModelMgr.PendingLibrariesInLoadQueue > 0)
            {
                return false;
            }
            return true;
        }

        public static bool IsAppLoggedIn(Guid gdApp, IOnlineManager om)
        {
            var app = om.GetApplication(gdApp);

            // When GetApplication returns null the result is false rather than an exception.
            return app != null && app.IsLoggedIn;
        }

        public static bool EnablePreCompileCheck
        {
            get
            {
                // True when no bool value is stored, so the check defaults to on; only a stored
                // false turns it off.
                return (!OptionKey.HasValue(ENABLE_PRECOMCHECK, typeof(bool)) || (bool)OptionKey[ENABLE_PRECOMCHECK]);
            }
        }

        public static string Indent(int nNum)
        {
            // Four dashes per level: Indent(2) gives eight dashes and Indent(0) an empty string; a
            // negative level makes the StringBuilder capacity negative, which throws
            // ArgumentOutOfRangeException.
            return RepN("-", nNum * 4);
        }

        private static string RepN(string st, int n)
        {
            var sb = new System.Text.StringBuilder(n * st.Length);
            for (int i = 0; i < n; i++) { sb.Append(st); }
            return sb.ToString();
        }

        private static IOptionKey OptionKey
        {
            // CreateSubKey runs on every read of EnablePreCompileCheck; the key is not cached.
            get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.Plugin).CreateSubKey(SUB_KEY); }
        }

        /// <summary>
        /// 判斷當前是否處於線上組態模式。
        /// </summary>
        public static bool IsInOnlineConfigMode(Guid controllerGuid)
        {
            // Scans every application object under the controller and returns true at the first
            // one IsHiddenApplication accepts.
            var app = APEnvironment.PSHelper.GetAllChildren<IApplicationObject>(-1, controllerGuid);
            foreach (var item in app)
            {
                if (IsHiddenApplication(item.ObjectGuid))
                    return true;
            }
            return false;
        }

        public static bool IsHiddenApplication(Guid appGuid)
        {
            var prj = APEnvironment.Engine.Projects.PrimaryProject;
            // Only the primary project is searched, and ExistsObject is checked first so
            // GetMetaObjectStub is asked only for objects that exist.
            if (prj != null && APEnvironment.ObjectMgr.ExistsObject(prj.Handle, appGuid))
            {
                var appMeta = APEnvironment.ObjectMgr.GetMetaObjectStub(prj.Handle, appGuid);
                if (appMeta == null) return false;
                if (appMeta.ObjectType == null) return false;
                // Both tests must pass: the type name must equal HiddenApplicationObject exactly,
                // while the object name only needs to contain the marker text.
                if (!appMeta.ObjectType.Name.Equals("HiddenApplicationObject")) return false;
                if (!appMeta.Name.Contains("HiddenOnlineConfigModeApp")) return false;
                return true;
            }
            return false;
        }

        public static bool IsDeltaAxisGroup(int projectHandle, Guid objectGuid)
        {
            IMetaObjectStub s = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
            if (s == null) 
                return false;

            // IsAssignableFrom also accepts types derived from IDiaAxisGroupObject, and a null
            // ObjectType gives false.
            return typeof(IDiaAxisGroupObject).IsAssignableFrom(s.ObjectType);
        }

        /// <summary>
        /// 对象本身或其子节点中是否包含轴组对象。
        /// </summary>
        public static bool ContainsDeltaAxisGroup(int projectHandle, Guid objectGuid, out Guid deltaAxisGroupGuid)
        {
            // Guid.Empty is the out value whenever the method returns false.
            deltaAxisGroupGuid = Guid.Empty;
            if (IsDeltaAxisGroup(projectHandle, objectGuid))
            {
                deltaAxisGroupGuid = objectGuid;
                return true;
            }

            // 用基类型查找，子类型的节点也会一并找到。
            IList<IPSNode> hiddenObj = APEnvironment.PSHelper.GetAllChildren<IDiaAxisGroupObject>(projectHandle, objectGuid);
            // When several axis groups lie below the object, only the first node in the returned
            // list is reported.
            if (hiddenObj.Any())
            {
                deltaAxisGroupGuid = hiddenObj[0].ObjectGuid;
                return true;
            }

            return false;
        }
    }
}
