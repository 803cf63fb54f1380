/*
 * Builds and keeps an in-memory tree of the open project for tag sharing: controllers, each
 * holding applications, each application holding one symbol configuration with its named symbol
 * sets. InitProjectData fills the tree by walking controller nodes, creating controllers, then
 * attaching applications, then symbol configs, an order each step depends on. The event handlers
 * and Remove then patch the tree in place and report affected application GUIDs through their
 * guids lists. Lookups are linear scans over Controllers and their Applications, and most
 * environment access goes through virtual wrappers that a subclass can replace.
 */
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.SymbolConfigObject;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PelreLin.FenlaRex.Core.TagSharing
{
    public class ProjectMetaInfo : IProjectMetaInfo, IEqualityComparer<IProjectMetaInfo>
    {
        public ProjectMetaInfo()
        {
            Controllers                     = new List<IController>();
            TagSharingFileVersion           = new Version(1, 0, 0, 0).ToString();
        }

        public string Name { get; set; }

        public string TagSharingFileVersion { get; set; }

        public ProjectInfo Information { get; set; }

        /// <summary>
        /// Only the list's contents can change from outside; the protected setter keeps the list
        /// instance fixed for callers.
        /// </summary>
        public List<IController> Controllers { get; protected set; }

        #region Provider

        /// <summary>
        /// 取得當前開啟的專案檔名稱（不含副檔名）
        /// </summary>
        [JsonIgnore]
        public string ProjectName
        {
            get
            {
                IProject project = GetCurrentProject();
                // project.Id is handled as a file path, so an Id of "Line1.project" gives "Line1";
                // with no open project the name is empty.
                return project != null ? Path.GetFileNameWithoutExtension(project.Id) : string.Empty;
            }
        }

        #endregion Provider

        #region function

        /// <summary>
        /// 初始化
        /// 讀取專案中的 device 及 application 資料
        /// </summary>
        public void InitProjectData()
        {
            // 1. init project info
            Information                 = GetProjectInfo();

            // 2. project 名稱
            Name                        = ProjectName;

            // 3. init device/application from project
            foreach (IPSNode controllerNode in GetAllControllerNodes())
            {
                // 3-1. get device from controller node
                if (GetController(controllerNode, out IController device))
                {
                    // Add rejects a controller already present by ObjectGuid. When GetController
                    // fails, device stays null, and the application loop below then falls back to
                    // each application's DeviceGuid.
                    Add(device);
                }

                // 3-2. get applications from controller node
                foreach (IPSNode appNode in GetAllChildren<IApplicationObject>(controllerNode))
                {
                    // The out controller is set only when the application is already in the tree,
                    // so ignored == null means it was just created and still needs attaching; an
                    // existing application is not added twice.
                    if (GetApplication(appNode, out Application app, out IController ignored) && ignored == null)
                    {
                        Add(app, device);
                    }
                }

                // 3-3. get symbol configs from controller node
                foreach (IPSNode symbolNode in GetAllChildren<ISymbolConfigObject14>(controllerNode))
                {
                    // This runs after 3-2 because the config is attached to the application named
                    // by its ParentObjectGuid, which must already be in the tree; a config whose
                    // parent is missing is dropped.
                    if (GetSymbolConfig(symbolNode.ObjectGuid, out SymbolConfig symbol) == true && 
                        GetApplication(symbol.ParentObjectGuid, out Application app)       == true)
                    {
                        // Replaces the empty SymbolConfig that every Application gets in its
                        // constructor.
                        app.SymbolConfiguration = symbol;
                    }
                }
            }
        }

        /// <summary>
        /// 取得controller(device)物件
        /// </summary>
        /// <param name="node">controller node</param>
        /// <param name="controller">controller</param>
        /// <returns>成功時回傳True，反之為False</returns>
        public bool GetController(IPSNode node, out IController controller)
        {
            // The root controller GUID is looked up first, so any node below an already known
            // controller resolves to that controller.
            controller                  = null;

            // 先找看看是不是已經存在
            Guid rootGuid               = GetRootControllerGuid(node.ProjectHandle, node.ObjectGuid);
            if (GetController(rootGuid, out controller) == true)
            {
                return true;
            }

            // A new controller is built only for a node that is its own root and has no parent
            // node; a nested node whose root is not yet known fails.
            if (rootGuid.Equals(node.ObjectGuid) == false ||
                node.ParentNode             != null)
            {
                return false;
            }

            // The new controller is returned but not added to Controllers; the caller must call
            // Add.
            controller                  = Create(node);

            return true;
        }

        /// <summary>
        /// 取得controller(device)物件
        /// </summary>
        /// <param name="deviceGuid">controller guid</param>
        /// <param name="controller">controller</param>
        /// <returns>成功時回傳True，反之為False</returns>
        public bool GetController(Guid deviceGuid, out IController controller)
        {
            // Linear search by ObjectGuid; with duplicates the first match wins, and a miss leaves
            // controller null.
            controller                  = Controllers.FirstOrDefault(c => c.ObjectGuid.Equals(deviceGuid));

            return controller           != null;
        }

        /// <summary>
        /// 取得应用程序对象
        /// </summary>
        /// <param name="applicationNode">应用程序节点</param>
        /// <param name="app">应用程序对象</param>
        /// <param name="controller">控制器对象</param>
        /// <returns>成功时返回True，反之为False</returns>
        public bool GetApplication(IPSNode applicationNode, out Application app, out IController controller)
        {
            // An application already in the tree is returned with its controller. Otherwise a new
            // Application is built from the project, but controller stays null, which lets callers
            // tell the two cases apart.
            controller                      = null;

            // 先找看看是不是已經存在
            if (GetApplication(applicationNode.ObjectGuid, out app, out controller) == true)
            {
                return true;
            }

            // Objects implementing IHiddenObject are not turned into applications.
            if (typeof(IHiddenObject).IsAssignableFrom(applicationNode.ObjectType) == true)
            {
                return false;
            }

            // 取得 source
            if (GetTarget(applicationNode.ObjectGuid, out IApplicationObject9 application) == false)
            {
                return false;
            }

            // The new Application is not attached to any controller here.
            app                             = Create(application);

            return true;
        }

        /// <summary>
        /// 取得應用程式
        /// </summary>
        /// <param name="guid">應用程式 專案物件編號</param>
        /// <param name="application">應用程式</param>
        /// <returns>成功時回傳 true ，反之為 false</returns>
        public bool GetApplication(Guid guid, out Application application)
        {
            IController controller          = null;
            // Delegates to the three-argument overload and discards the owning controller.
            return GetApplication(guid, out application, out controller);
        }

        /// <summary>
        /// 取得應用程式
        /// </summary>
        /// <param name="guid">應用程式 專案物件編號</param>
        /// <param name="application">應用程式</param>
        /// <param name="controller">控制器</param>
        /// <returns>成功時回傳 true ，反之或未找到應用程式及控制器時都回傳為 false</returns>
        public bool GetApplication(Guid guid, out Application application, out IController controller)
        {
            controller                      = null;
            application                     = null;

            // find parent controller
            foreach (IController item in Controllers)
            {
                // Returns the first controller, in list order, whose applications contain the
                // GUID, together with that application.
                if (item.Applications.Any(a => a.ObjectGuid.Equals(guid)))
                {
                    application             = item.Applications.FirstOrDefault(a => a.ObjectGuid.Equals(guid));
                    if (application != null)
                    {
                        controller          = item;
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 取得symbol configuration
        /// </summary>
        /// <param name="objectGuid">物件專案編號</param>
        /// <param name="symbol">symbol</param>
        /// <returns>成功時回傳 true ，反之為 false</returns>
        public bool GetSymbolConfig(Guid objectGuid, out SymbolConfig symbol)
        {
            // 先找看看是不是已經存在
            symbol                          = GetSymbolConfig(objectGuid);

            // A config already in the tree is preferred; otherwise Create reads it from the
            // project. Create assigns a fresh SymbolConfig before its checks, so symbol is
            // non-null even when false is returned.
            return symbol != null || Create(objectGuid, out symbol);
        }

        /// <summary>
        /// 取得symbol set
        /// </summary>
        /// <param name="objectGuid">物件專案編號</param>
        /// <param name="symbolSets">symbol set</param>
        /// <returns>成功時回傳 true ，反之為 false</returns>
        public bool GetSymbolSets(Guid objectGuid, out List<SymbolSet> symbolSets)
        {
            // Unlike GetSymbolConfig, this reads straight from the project and ignores the tree;
            // on failure the caller gets an empty list, not null.
            symbolSets                      = new List<SymbolSet>();

            if (Create(objectGuid, out SymbolConfig symbol) == true)
            {
                symbolSets                  = symbol.SymbolSets;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Scans every application of every controller without stopping, so if several share the
        /// GUID, the last one found is returned.
        /// </summary>
        private SymbolConfig GetSymbolConfig(Guid objectGuid)
        {
            SymbolConfig symbolConfiguration    = null;
            Controllers.ForEach(c =>
            {
                c.Applications.ForEach(a =>
                {
                    if (a.SymbolConfiguration != null && 
                        a.SymbolConfiguration.ObjectGuid.Equals(objectGuid) == true)
                    {
                        symbolConfiguration     = a.SymbolConfiguration;
                    }
                });
            });

            return symbolConfiguration;
        }

        /// <summary>
        /// 取得專案物件
        /// </summary>
        /// <typeparam name="T">專案物件型態</typeparam>
        /// <param name="guid">物件Guid</param>
        /// <param name="target">專案物件</param>
        /// <returns>成功時回傳true，反之為false</returns>
        private bool GetTarget<T>(Guid guid, out T target)
        {
            // An empty GUID, a missing stub or an object type that is not T all return false, with
            // target left at default(T).
            target                          = default(T);

            if (guid.Equals(Guid.Empty) == true)
            {
                return false;
            }

            IMetaObjectStub stub            = GetMetaObjectStub(guid);
            if (stub == null)
            {
                return false;
            }

            if (IsAssignableFrom<T>(stub.ObjectType) == true)
            {
                // The stub is read as IMetaObject to reach the project object itself.
                target                      = (T)(stub as IMetaObject).Object;
                return true;
            }

            return false;
        }

        /// <summary>
        /// 類別是否實作或是巢狀繼承特定型態
        /// </summary>
        /// <typeparam name="T">欲比對的類別型態</typeparam>
        /// <param name="type">實體類別型態</param>
        /// <returns></returns>
        public virtual bool IsAssignableFrom<T>(Type type)
        {
            // Virtual, so a subclass can change the type test used by GetTarget.
            return typeof(T).IsAssignableFrom(type);
        }

        private IEnumerable<Application> GetChildrenApplication(IController controller, Guid appGuid)
        {
            // Children are found only inside the given controller, by ParentApplication equal to
            // appGuid.
            return controller.Applications.Where(app => app.ParentApplication.Equals(appGuid));
        }

        public string GetApplicationName(Application app)
        {
            // Builds a dotted path from the topmost known ancestor down; an application "Sub"
            // whose parent is "Main" gives "Main.Sub".
            List<string> names              = new List<string>();
            GetApplicationNames(app, ref names);
            return string.Join(".", names);
        }

        private void GetApplicationNames(Application app, ref List<string> names)
        {
            // Inserting at the front lets each recursive call toward the root prepend its
            // ancestor's name.
            names.Insert(0, app.Name);

            // The walk stops at an empty parent GUID or at a parent that is not in the tree.
            if (app.ParentApplication.Equals(Guid.Empty) == false &&
                GetApplication(app.ParentApplication, out Application parent) == true)
            {
                GetApplicationNames(parent, ref names);
            }
        }

        #endregion function

        #region interface wapper

        /// <summary>
        /// These virtual wrappers let a subclass replace the environment queries they cover.
        /// </summary>
        public virtual IList<IPSNode> GetAllControllerNodes()
        {
            return APEnvironment.PSHelper.GetAllControllerNodes();
        }

        public virtual IProject GetCurrentProject()
        {
            return APEnvironment.Engine.Projects.PrimaryProject;
        }

        public virtual IList<IPSNode> GetAllChildren<T>(IPSNode node)
        {
            return APEnvironment.PSHelper.GetAllChildren<T>(node);
        }

        public virtual Guid GetRootControllerGuid(int projectHandle, Guid objectGuid)
        {
            // PSHelper takes the object GUID before the project handle, the reverse of this
            // wrapper's parameter order.
            return APEnvironment.PSHelper.GetRootControllerGuid(objectGuid, projectHandle);
        }

        public virtual int GetCurrentProjectHandle()
        {
            return APEnvironment.PSHelper.GetCurrentProjectHandle();
        }

        public virtual IMetaObjectStub GetMetaObjectStub(Guid guid)
        {
            // The current project handle is fetched again on each call.
            return APEnvironment.ObjectMgr.GetMetaObjectStub(GetCurrentProjectHandle(), guid);
        }

        public virtual ProjectInfo GetProjectInfo()
        {
            // Builds a fresh snapshot each time; UpdateInfo relies on this to refresh Information.
            var info = new ProjectInfo();
            info.Initialize();
            return info;
        }

        #endregion interface wapper

        /// <summary>
        /// 建立application物件
        /// </summary>
        /// <param name="application">application</param>
        /// <returns>Application</returns>
        private Application Create(IApplicationObject9 application)
        {
            // Copies identity, name, parent application and owning device from the project object;
            // SymbolConfiguration stays the constructor's empty default.
            return new Application()
            {
                ObjectGuid              = application.ApplicationGuid,
                Name                    = application.MetaObject.Name,
                ParentApplication       = application.ParentApplicationGuid,
                DeviceGuid              = application.DeviceGuid
            };
        }

        /// <summary>
        /// 建立device物件
        /// </summary>
        /// <param name="node">device node</param>
        /// <returns>Device</returns>
        private IController Create(IPSNode node)
        {
            // Reads the device identification that excludes simulation; the name is the node's
            // full name, and Type is the identification type rendered with ToString.
            IDeviceIdentification identification    = (node.GetObject(false) as IDeviceObject5).DeviceIdentificationNoSimulation;
            return new Controller()
            {
                ObjectGuid          = node.ObjectGuid,
                Name                = node.GetFullName(),
                Type                = identification.Type.ToString(),
                Version             = identification.Version,
                Id                  = identification.Id
            };
        }

        /// <summary>
        /// 建立symbol configuration物件
        /// </summary>
        /// <param name="objectGuid">symbol configuration專案編號</param>
        /// <param name="symbol">專案編號</param>
        /// <returns>成功時回傳true，反之為false</returns>
        private bool Create(Guid objectGuid, out SymbolConfig symbol)
        {
            // Created before any check, so the out value is non-null on every path, including
            // failure.
            symbol                          = new SymbolConfig();
            if (objectGuid.Equals(Guid.Empty) == true)
            {
                return false;
            }

            // 取得 config source
            if (GetTarget(objectGuid, out ISymbolConfigObject14 configuration) == false)
            {
                return false;
            }

            // 取得 stub
            IMetaObjectStub stub            = GetMetaObjectStub(objectGuid);
            if (stub == null)
            {
                return false;
            }

            symbol.ObjectGuid               = objectGuid;
            // The stub's parent GUID is what later links this config to its application in Add and
            // InitProjectData.
            symbol.ParentObjectGuid         = stub.ParentObjectGuid;
            symbol.Name                     = stub.Name;
            // Symbol sets get names only; FileName keeps the empty default from SymbolSet's
            // constructor.
            foreach (string name in configuration.SymbolSetNames)
            {
                symbol.SymbolSets.Add(new SymbolSet()
                {
                    SymbolSetName           = name
                });
            }

            return true;
        }

        #region add

        /// <summary>
        /// 增加device物件
        /// </summary>
        /// <param name="controller">device</param>
        /// <returns>成功時回傳true，反之為false</returns>
        public bool Add(IController controller)
        {
            // Duplicates are detected by ObjectGuid and rejected with false.
            if (Controllers.Any(c => c.ObjectGuid.Equals(controller.ObjectGuid)) == true)
            {
                return false;
            }

            Controllers.Add(controller);

            return true;
        }

        /// <summary>
        /// 增加application物件
        /// </summary>
        /// <param name="app">application</param>
        /// <param name="parentController">controller</param>
        /// <returns>成功時回傳true，反之為false</returns>
        public bool Add(Application app, IController parentController = null)
        {
            // Without an explicit parent, the controller is found through the application's
            // DeviceGuid; if that controller is not in the tree, the application is not added.
            if (parentController == null && GetController(app.DeviceGuid, out parentController) == false)
            {
                return false;
            }

            // An application already under this controller with the same ObjectGuid is rejected.
            if (parentController.Applications.Any(a => a.ObjectGuid.Equals(app.ObjectGuid)) == true)
            {
                return false;
            }

            // The application is added before the project check below, so a false return in the
            // missing-project case still leaves it attached.
            parentController.Applications.Add(app);

            IProject project = GetCurrentProject();
            if (project == null)
            {
                return false;
            }

            // Mirrors the project's active application onto the owning controller when it is this
            // application.
            if (app.ObjectGuid.Equals(project.ActiveApplication) == true)
            {
                parentController.ActiveApplication      = app.ObjectGuid;
            }

            return true;
        }

        /// <summary>
        /// 增加symbol configuration物件
        /// </summary>
        /// <param name="symbolConfiguration">symbol configuration</param>
        /// <returns>成功時回傳true，反之為false</returns>
        public bool Add(SymbolConfig symbolConfiguration)
        {
            // Requires the parent application to be in the tree; an existing config on that
            // application is replaced.
            if (GetApplication(symbolConfiguration.ParentObjectGuid, out Application app) == false)
            {
                return false;
            }

            app.SymbolConfiguration     = symbolConfiguration;

            return true;
        }

        #endregion add

        #region event change

        public void OnActiveApplicationChanged(Guid guid)
        {
            // A GUID not in the tree changes nothing, so the controller keeps its previous active
            // application.
            if (GetApplication(guid, out Application app, out IController controller) == true)
            {
                controller.ActiveApplication    = guid;
            }
        }

        public void OnApplicationModified(Guid objectGuid)
        {
            if (GetApplication(objectGuid, out Application app, out IController controller) == true)
            {
                // Marks the application's config as modified in merge mode, then repeats the same
                // for each child application, depth first.
                IEnumerable<Application> childrenApplications   = GetChildrenApplication(controller, objectGuid);
                // A default SymbolConfig has an empty ObjectGuid, so Create fails inside
                // OnSymbolConfigModified and an application without a real config is left as is.
                if (app.SymbolConfiguration != null)
                {
                    OnSymbolConfigModified(app.SymbolConfiguration.ObjectGuid, false);
                }
                foreach (var childApp in childrenApplications)
                {
                    OnApplicationModified(childApp.ObjectGuid);
                }
            }
        }

        public void OnControllerRenamed(Guid objectGuid, string newName, ref List<Guid> guids)
        {
            if (GetController(objectGuid, out IController controller) == false)
            {
                return;
            }

            // After renaming, each application is passed through OnApplicationRenamed with an
            // empty name: names stay, but their GUIDs land in guids and their configs are reset as
            // for a rename. The Contains check there stops children reached twice, directly and
            // recursively, from being listed twice.
            controller.Name                 = newName;
            foreach (Application app in controller.Applications)
            {
                OnApplicationRenamed(app.ObjectGuid, string.Empty, ref guids, controller);
            }
        }

        /// <summary>
        /// Shared by direct renames and by the cascades from OnControllerRenamed and from parent
        /// applications; guids collects each affected application once.
        /// </summary>
        public void OnApplicationRenamed(Guid objectGuid, string newName, ref List<Guid> guids, IController controller = null)
        {
            if (GetApplication(objectGuid, out Application app) == false)
            {
                return;
            }

            if (controller == null && GetController(app.DeviceGuid, out controller) == false)
            {
                return;
            }

            if (guids.Contains(objectGuid) == false)
            {
                guids.Add(objectGuid);
            }

            // An empty or whitespace name keeps the current name, which is how cascaded calls
            // touch an application without renaming it.
            if (string.IsNullOrWhiteSpace(newName) == false)
            {
                app.Name                        = newName;
            }

            if (app.SymbolConfiguration != null)
            {
                // Rename mode clears the config's file name and takes the project's symbol sets
                // wholesale.
                OnSymbolConfigModified(app.SymbolConfiguration.ObjectGuid, true);
            }

            foreach (var childApp in GetChildrenApplication(controller, objectGuid))
            {
                OnApplicationRenamed(childApp.ObjectGuid, string.Empty, ref guids, controller);
            }
        }

        public void OnSymbolConfigModified(Guid objectGuid, bool applicationRenamed)
        {
            // The config is rebuilt from the project first; if that fails, the tree is left
            // unchanged.
            if (Create(objectGuid, out SymbolConfig newsc) == false)
            {
                return;
            }

            OnSymbolConfigModified(objectGuid, newsc, applicationRenamed);
        }

        private void OnSymbolConfigModified(Guid objectGuid, SymbolConfig newsc, bool applicationRenamed)
        {
            Controllers.ForEach(c =>
            {
                c.Applications.ForEach(a =>
                {
                    if (a.SymbolConfiguration != null && 
                        a.SymbolConfiguration.ObjectGuid.Equals(objectGuid) == true)
                    {
                        // Every matching config, in any application, is flagged as not compiled,
                        // not downloaded and changed since code generation.
                        a.SymbolConfiguration.Compiled                      = false;
                        a.SymbolConfiguration.Downloaded                    = false;
                        a.SymbolConfiguration.ChangedAfterCodeGenerated     = true;

                        if (applicationRenamed == true)
                        {
                            a.SymbolConfiguration.FileName                  = string.Empty;
                            a.SymbolConfiguration.SymbolSets                = newsc.SymbolSets;
                            // This return leaves only the lambda for the current application; the
                            // scan continues with the rest.
                            return;
                        }

                        // Outside rename mode, the set lists are merged by lower-cased name so
                        // that existing sets keep their FileName. Example: old {A, B} and new {a,
                        // C} remove B, add C and keep A, giving {A, C}.
                        IEnumerable<string> oldNames                        = a.SymbolConfiguration.SymbolSets.Select(s => s.SymbolSetName.ToLower());
                        IEnumerable<string> newNames                        = newsc.SymbolSets.Select(s => s.SymbolSetName.ToLower());

                        // remove not existed
                        List<string> notExisted                             = oldNames.Except(newNames).ToList();
                        a.SymbolConfiguration.SymbolSets.RemoveAll(s => notExisted.Contains(s.SymbolSetName.ToLower()));

                        // add new
                        List<string> newNameList = newNames.Except(oldNames).ToList();
                        // Only sets whose lower-cased name was not already present are taken from
                        // the rebuilt config.
                        a.SymbolConfiguration.SymbolSets.AddRange(newsc.SymbolSets.Where(s => newNameList.Contains(s.SymbolSetName.ToLower())));
                    }
                });
            });
        }

        #endregion event change

        public void UpdateInfo()
        {
            // Re-reads the project info into a new ProjectInfo, replacing the old reference.
            Information             = GetProjectInfo();
        }

        #region remove

        private bool Remove(SymbolConfig symbolConfig, ref List<Guid> guids)
        {
            // symbol configuration 只能透過 application 清除
            if (GetApplication(symbolConfig.ParentObjectGuid, out Application app) == true)
            {
                // The config is replaced with an empty default rather than null, keeping the
                // non-null SymbolConfiguration that other methods read; the owning application's
                // GUID is reported.
                app.SymbolConfiguration     = new SymbolConfig();
                guids.Add(app.ObjectGuid);
                return true;
            }

            return false;
        }

        private bool Remove(Application application, IController parentController, ref List<Guid> guids)
        {
            // The application's GUID is recorded before its children's, so guids lists parents
            // ahead of descendants.
            guids.Add(application.ObjectGuid);

            // Clearing ActiveApplication keeps the controller from pointing at a removed
            // application.
            if (application.ObjectGuid.Equals(parentController.ActiveApplication) == true)
            {
                parentController.ActiveApplication      = Guid.Empty;
            }

            // remove children
            foreach (Application app in parentController.Applications.Where(a => a.ParentApplication.Equals(application.ObjectGuid)).ToList())
            {
                // The loop iterates a ToList copy because each recursive Remove changes
                // parentController.Applications.
                Remove(app, parentController, ref guids);
            }

            // The result reports only whether this application itself was found in the list.
            return parentController.Applications.Remove(application);
        }

        private bool Remove(IController controller, ref List<Guid> guids)
        {
            foreach (Application app in controller.Applications)
            {
                // Only the direct application GUIDs are reported; the applications leave with the
                // controller object, without per-application cleanup.
                guids.Add(app.ObjectGuid);
            }

            return Controllers.Remove(controller);
        }

        /// <summary>
        /// 刪除專案物件
        /// </summary>
        /// <param name="objectGuid">專案物件編號</param>
        /// <param name="guids">專案物件編號清單</param>
        /// <returns>成功時回傳 true ，反之為 false</returns>
        public bool Remove(Guid objectGuid, out List<Guid> guids)
        {
            // The GUID is tried as a symbol config, then as an application, then as a controller;
            // the first kind that matches decides the result, and guids starts empty on each call.
            guids                               = new List<Guid>();

            // symbol configuration
            SymbolConfig symbolConfig           = GetSymbolConfig(objectGuid);
            if (symbolConfig != null)
            {
                return Remove(symbolConfig, ref guids);
            }

            // application
            if (GetApplication(objectGuid, out Application app, out IController appController) == true)
            {
                return Remove(app, appController, ref guids);
            }

            // controller
            IController controller              = Controllers.FirstOrDefault(c => c.ObjectGuid.Equals(objectGuid));
            return controller != null && Remove(controller, ref guids);
        }

        #endregion remove

        #region IEqualityComparer

        public bool Equals(IProjectMetaInfo x, IProjectMetaInfo y)
        {
            // Information goes through ProjectInfo's comparer, and controllers are compared by
            // position, so the same controllers in a different order are unequal.
            bool result     = x != null && y != null &&
                              x.Name.Equals(y.Name) &&
                              x.Information.Equals(x.Information, y.Information) &&
                              x.Controllers.Count.Equals(y.Controllers.Count);
            if (result == false)
            {
                return result;
            }

            for (int index = 0; index < x.Controllers.Count; index++)
            {
                result      = x.Controllers[index].Equals(x.Controllers[index], y.Controllers[index]);
                if (result == false)
                {
                    return result;
                }
            }

            return result;
        }

        public int GetHashCode(IProjectMetaInfo obj)
        {
            if (obj == null)
            {
                return 0;
            }

            // Hashes on Name only; a null or blank name gives 0.
            return string.IsNullOrWhiteSpace(obj.Name) == true ? 0 : obj.Name.GetHashCode();
        }

        #endregion IEqualityComparer

        /// <summary>
        /// A device node with its identification data and the applications attached to it;
        /// ActiveApplication holds the project's active application GUID when that application
        /// belongs here.
        /// </summary>
        public class Controller : IController, ITagSharingObject, IEqualityComparer<IController>
        {
            public Controller()
            {
                Applications            = new List<Application>();
            }

            public Guid ActiveApplication { get; set; }

            public List<Application> Applications { get; protected set; }

            public string Id { get; set; }

            public string Name { get; set; }

            public Guid ObjectGuid { get; set; }

            public string Type { get; set; }

            public string Version { get; set; }

            public bool Equals(IController x, IController y)
            {
                // Name and ObjectGuid are not part of this comparison, so a renamed controller
                // still compares equal; applications are compared by position.
                bool result = x != null && y != null && 
                              x.ActiveApplication.Equals(y.ActiveApplication) &&
                              x.Id.Equals(y.Id) &&
                              x.Type.Equals(y.Type) &&
                              x.Version.Equals(y.Version) &&
                              x.Applications.Count.Equals(y.Applications.Count);
                if (result == false)
                {
                    return result;
                }

                for (int index = 0; index < x.Applications.Count; index++)
                {
                    result      = x.Applications[index].Equals(x.Applications[index], y.Applications[index]);
                    if (result == false)
                    {
                        return result;
                    }
                }

                return result;
            }

            public int GetHashCode(IController obj)
            {
                if (obj == null)
                {
                    return 0;
                }

                // Hashes on Id, which Equals also compares.
                return string.IsNullOrWhiteSpace(obj.Id) == true ? 0 : obj.Id.GetHashCode();
            }
        }

        /// <summary>
        /// An application node, linked to its device by DeviceGuid and to a parent application by
        /// ParentApplication; an empty parent GUID ends the name walk in GetApplicationNames.
        /// </summary>
        public class Application : ITagSharingObject, IEqualityComparer<Application>
        {
            public Application()
            {
                SymbolConfiguration     = new SymbolConfig();
            }

            public Guid ParentApplication { get; set; }

            public Guid DeviceGuid { get; set; }

            public virtual SymbolConfig SymbolConfiguration { get; set; }

            public string Name { get; set; }

            public Guid ObjectGuid { get; set; }

            public bool Equals(Application x, Application y)
            {
                // All identity fields and the symbol config must match; the config is compared
                // through SymbolConfig's own Equals.
                return x != null                            && 
                       y != null                            && 
                       x.ParentApplication.Equals(y.ParentApplication)  && 
                       x.DeviceGuid.Equals(y.DeviceGuid)                && 
                       x.ObjectGuid.Equals(y.ObjectGuid)                && 
                       x.Name.Equals(y.Name)                            && 
                       x.SymbolConfiguration.Equals(y.SymbolConfiguration);
            }

            public int GetHashCode(Application obj)
            {
                // Hashes on ObjectGuid, which Equals also compares.
                return obj.ObjectGuid.GetHashCode();
            }
        }

        /// <summary>
        /// The symbol configuration of one application; OnSymbolConfigModified sets the Compiled,
        /// Downloaded and ChangedAfterCodeGenerated flags when the project config changes.
        /// </summary>
        public sealed class SymbolConfig : ITagSharingObject, IEquatable<SymbolConfig>
        {
            public SymbolConfig()
            {
                FileName                = string.Empty;
                SymbolSets              = new List<SymbolSet>();
            }

            public string Name { get; set; }

            public Guid ObjectGuid { get; set; }

            public string FileName { get; set; }

            public bool Compiled { get; set; }

            public bool Downloaded { get; set; }

            public List<SymbolSet> SymbolSets { get; set; }

            public Guid ParentObjectGuid { get; set; }

            public bool ChangedAfterCodeGenerated { get; set; }

            public bool Equals(SymbolConfig other)
            {
                // Name and ObjectGuid are not compared; the sets must match in count, then
                // pairwise in order.
                bool result = other                                     != null        &&
                              FileName.Equals(other.FileName)           &&
                              Compiled.Equals(other.Compiled)           &&
                              Downloaded.Equals(other.Downloaded)       &&
                              ParentObjectGuid.Equals(other.ParentObjectGuid) &&
                              ChangedAfterCodeGenerated.Equals(other.ChangedAfterCodeGenerated) &&
                              SymbolSets.Count.Equals(other.SymbolSets.Count);
                if (result == false)
                {
                    return result;
                }

                for (int index = 0; index < SymbolSets.Count; index++)
                {
                    // Set names are compared case-sensitively here, unlike the lower-cased merge
                    // in OnSymbolConfigModified.
                    result = SymbolSets[index].FileName.Equals(other.SymbolSets[index].FileName) &&
                             SymbolSets[index].SymbolSetName.Equals(other.SymbolSets[index].SymbolSetName);
                    if (result == false)
                    {
                        return result;
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Has no equality of its own; SymbolConfig compares its FileName and SymbolSetName inline.
        /// </summary>
        public sealed class SymbolSet
        {
            public SymbolSet()
            {
                FileName                = string.Empty;
                SymbolSetName           = string.Empty;
            }

            public string FileName { get; set; }

            public string SymbolSetName { get; set; }
        }
    }
}
