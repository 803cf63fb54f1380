/*
 * Wraps a right-settings page control and a device editor in a base class, and subclasses supply
 * the actual file writing and reading. Saving shows a file dialog and stores the chosen folder
 * back on a shared helper singleton. It then calls the abstract Save(path) while the page shows a
 * wait cursor. Loading checks that the file exists and runs PreconditionCheck, which covers user
 * and group presence, optional creation of the user table, and an overwrite confirmation when the
 * page already holds data; only then does it call the abstract LoadConfiguration. Most access to
 * the page goes through reflection on field and method names, so those names must match members of
 * the control.
 */
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.Core.DiaException;

namespace PelreLin.FenlaRex.AXDeviceConfig.RightSettings
{
    /// <summary>
    /// 右侧设置页面控件的代理类。
    /// 用于控制右侧设置页面的显示与隐藏，及用户与组的加载与保存操作。
    /// 子类可根据个性化需求进行扩展。
    /// </summary>
    public abstract class RightSettingsControlDelegate : IDisposable
    {

        #region Members
        /// <summary>
        /// 右侧设置页面控件 
        /// </summary>
        protected Control _control;
        /// <summary>
        /// 编辑器
        /// </summary>
        protected PELTELOR.ElreVia.DeviceEditor.IDeviceEditor _editor;
        /// <summary>
        /// 导出右侧设置xml文件
        /// </summary>
        protected SaveFileDialog _saveToDiskDialog;
        /// <summary>
        /// 控件的成员域名称,用于获取用户与组的存储对象
        /// </summary>
        protected string _userMgmtFieldName;
        #endregion


        #region Methods

        /// <summary>
        /// The dialog is created here, owned by this object and released in Dispose(true); control
        /// and editor are stored as given without a null check.
        /// </summary>
        protected RightSettingsControlDelegate(Control control, PELTELOR.ElreVia.DeviceEditor.IDeviceEditor editor)
        {
            _control = control;
            _editor = editor;
            _saveToDiskDialog = new SaveFileDialog();
            _saveToDiskDialog.Title = Resources.Resource.SAVE_DIALOG_CAPTION;
        }

        /// <summary>
        /// 保存右侧设置页面至xml文件
        /// 该方法为模板方法
        /// </summary>
        public virtual void Save()
        {
            // The dialog opens in the folder kept on the helper singleton, and after OK that
            // folder is updated so the next save starts where this one ended; Cancel changes
            // nothing.
            _saveToDiskDialog.InitialDirectory = RightSettingsPageHelper.Instance.BrowserFolder;
            if (_saveToDiskDialog.ShowDialog(Control) == DialogResult.OK)
            {
                RightSettingsPageHelper.Instance.BrowserFolder = Path.GetDirectoryName(_saveToDiskDialog.FileName);
                try
                {
                    // The wait cursor is restored in the finally block, so an exception thrown by
                    // a subclass's Save(path) does not leave the page showing a busy cursor.
                    Control.Cursor = Cursors.WaitCursor;
                    Save(_saveToDiskDialog.FileName);
                }
                finally
                {
                    Control.Cursor = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// 保存右侧设置页面至xml文件
        /// </summary>
        /// <param name="path"></param>
        public abstract void Save(string path);


        /// <summary>
        /// 从xml文件加载配置
        /// 该方法为模板方法
        /// </summary>
        /// <param name="file"></param>
        public void Load(string file)
        {
            // A missing file is reported and the method returns before PreconditionCheck or
            // LoadConfiguration run; Load returns nothing, so callers cannot tell that it stopped.
            if (!File.Exists(file))
            {
                APEnvironment.MessageService.Error(Resources.Resource.RIGHT_SETTINGS_FILE_NOT_EXIST, "{6863BCB1-3C96-4888-AC48-0B24D5720624}");
                return;
            }

            //加载xml之前的检查
            if (!PreconditionCheck(file)) return;

            //加载xml
            LoadConfiguration(file);
        }

        /// <summary>
        /// 从xml文件加载配置
        /// </summary>
        /// <param name="file"></param>
        protected abstract void LoadConfiguration(string file);

        /// <summary>
        /// 右侧设置数据同步器
        /// </summary>
        public RightSettingsSynchronizer Synchronizer { get; protected set; }

        /// <summary>
        /// 右侧设置控件
        /// </summary>
        public System.Windows.Forms.Control Control { get { return _control; } }

        /// <summary>
        /// 右侧设置控件的对象模型名称，子类可以重写该属性
        /// </summary>
        protected virtual string[] ObjectModelNames
        {
            get
            {
                // The default is a single field name; a subclass whose page keeps several models
                // overrides this to list them all.
                return new string[] { "_objectsModel"};
            }
        }

        public virtual bool IsObjectModelNullOrEmpty
        {
            get
            {
                if (Control == null) return true;

                // All is true for an empty array, so an override returning no names makes the page
                // count as empty; otherwise one non-empty model is enough for false, e.g. an empty
                // first model and a second with one child give false.
                bool result = ObjectModelNames.All(name => { return IsNullOrEmpty(name); });

                return result;
            }
        }

        protected bool IsNullOrEmpty(string objectModelName)
        {
            // An empty name throws instead of being counted as an empty model.
            if (string.IsNullOrEmpty(objectModelName)) throw new ArgumentNullException("objectModelName");

            // A field that is missing or does not hold an AbstractTreeTableModel counts as empty,
            // and so does a model whose Sentinel root has no children.
            PELTELOR.ElreVia.Controls.Controls.AbstractTreeTableModel model = Reflection.GetPrivateFieldValue(Control, objectModelName) as PELTELOR.ElreVia.Controls.Controls.AbstractTreeTableModel;
            if (model == null) return true;
            if (model.Sentinel == null) return true;
            if (model.Sentinel.ChildCount == 0) return true;
            return false;
        }

        /// <summary>
        /// 对右侧页面的控件进行初始化
        /// </summary>
        public virtual void Initialize(params object[] args)
        {
            if (_control != null)
            {
                // The args are passed unchanged to the page's Initialize by name, and the page is
                // then moved to the origin of its parent.
                Reflection.InvokePrivateMethod(_control, "Initialize", args);//反射调用右侧设置页面Initialize方法，子类可以重写该方法
                _control.Location = new Point(0, 0);//要让右侧设置页面以默认悬停的方式显示
            }
        }

        /// <summary>
        /// 对授权页面的控件初始化
        /// </summary>
        /// <param name="args"></param>
        public virtual void SymbolSetAuthorizationInitialize(params object[] args)
        {
            if (_control != null)
            {
                // This does the same as Initialize but goes through Reflection.InvokeMethod
                // instead of the private-method helper.
                Reflection.InvokeMethod(_control, "Initialize", args);
                _control.Location = new Point(0, 0);
            }
        }

        /// <summary>
        /// 隐藏右侧设置页面的导入导出工具栏
        /// </summary>
        public void HideToolStrip()
        {
            // The toolbar is hidden only when the page has a "_toolStrip" field holding a
            // ToolStrip; otherwise nothing happens.
            ToolStrip toolStrip = Reflection.GetPrivateFieldValue(Control, "_toolStrip") as ToolStrip;
            if (toolStrip != null) toolStrip.Visible = false;
        }

        /// <summary>
        /// 刷新设置页面
        /// </summary>
        public void Reload()
        {
            Control control = _control as Control;
            // The page's Reload method is called by name, and nothing happens when no control is
            // set.
            if (control != null) Reflection.InvokePrivateMethod(control, "Reload");
        }

        /// <summary>
        /// 检查文件扩展名是否符合预定义
        /// </summary>
        /// <param name="fileName">导入文件路径名</param>
        /// <param name="ext">预定义文件扩展名，例如:xml</param>
        /// <returns>true:符合预定义</returns>
        protected bool CheckFileExtension(string fileName, string ext)
        {
            // A missing file throws FileNotFoundException instead of returning false.
            FileInfo fileInfo = new FileInfo(fileName);
            if (!fileInfo.Exists)
            {
                throw new FileNotFoundException();
            }
            // Both sides are lowercased and ext is given without its dot, so "Rights.XML" with ext
            // "xml" compares ".xml" to ".xml" and passes.
            var result = string.Equals(fileInfo.Extension.ToLower(), ("." + ext.ToLower()));
            if (!result)
            {
                // On a mismatch the message is logged and shown, and false is returned; whether
                // loading stops is up to the caller.
                var messageInfo = Resources.Resource.RIGHT_SETTINGS_IMPORT_FAILED + "\r\n\r\n" + Resources.Resource.RIGHT_SETTINGS_IMPORT_FAILED_REASON +
                "\r\n\r\n" + Resources.Resource.RIGHT_SETTINGS_IMPORT_FAILED_ACTION;
                APEnvironment.LogWrapper.ErrorFormat(this.ToTypeFullName(), messageInfo);
                APEnvironment.MessageService.Error(messageInfo, "Error_LoadingFromDiskFailed");
            }

            return result;
        }

        /// <summary>
        /// 加载xml之前的检查
        /// </summary>
        /// <returns>true:检查通过，false:检查不通过</returns>
        protected virtual bool PreconditionCheck(string fileName)
        {
            // _userMgmtFieldName must be set by the subclass; it names the field holding the users
            // page whose UserManagement property is read here.
            object usersPage = Reflection.GetPrivateFieldValue(Control, _userMgmtFieldName);
            IDeviceUserManagement management = (usersPage != null ? Reflection.GetProperty(usersPage, "UserManagement") : null) as IDeviceUserManagement;

            //有 “   组管理” 值时才做 检查
            if (usersPage == null || management == null)
            {
                //无组管理页面->提示尚未添加

                APEnvironment.MessageService.Information(Resources.Resource.PROMPT_NO_USERANDGROUP, "RightsManagement_Error_LoadFromDisk_NoUsers");
                return false;
            }
           
           

            // When there are no groups the user is asked to create them; Yes runs the reader with
            // an empty string to build the group and user table, while a failed read or No stops
            // the load.
            if (management.GroupList == null || management.GroupList.Count == 0)
            {
                //如果用户未成功加载时，加载成功后能同时加载访问权限存在的组
                //1.不存在权限管理:提示准备创建,但可继续加载
                if (APEnvironment.MessageService.Prompt(Resources.Resource.PROMPT_NO_USERANDGROUP_LOAD, PromptChoice.YesNo, PromptResult.Yes,
                    "RightsManagement_Prompt_LoadFromDisk_NoUsers") == PromptResult.Yes)
                {
                    //创建组用户表
                    if (!UsersConfigReaderFactory.Create((Control)usersPage).Read(string.Empty)) return false;
                }
                else
                {
                    return false;
                }
            }

            //若object model有内容，需要用户确认完整配置覆盖
            if (IsObjectModelNullOrEmpty == false)
            {
                // When any object model has rows, loading goes on only if the user presses OK, and
                // Cancel is the default choice.
                if (APEnvironment.MessageService.Prompt(Resources.Resource.PROMPT_OVERWRIGHT_CONFIGURATION, PromptChoice.OKCancel, PromptResult.Cancel,
                        "Prompt_OverwriteConfiguration") != PromptResult.OK)
                    return false;
            }
            return true;
        }
        #endregion

        #region IDisposable Support
        /// <summary>
        /// Once this is set, later calls to Dispose return at once, so the dialog is disposed only
        /// one time.
        /// </summary>
        private bool _disposed = false;

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (disposing)
            {
                // The dialog is released only on the disposing path; this class declares no
                // finalizer, so Dispose(false) comes only from a subclass.
                _saveToDiskDialog.Dispose();
                _saveToDiskDialog = null;
            }

            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

    }

    /// <summary>
    /// Passes root cause, actions and message to the base class; the overload with an inner
    /// exception also passes null for the base's fourth parameter.
    /// </summary>
    internal class ImportException : SeltaNixException
    {

      public  ImportException(string rootCause, string actions, string message)
            : base(rootCause, actions, message)
        {
        }
      public  ImportException(string rootCause, string actions, string message, Exception innerException)
            : base(rootCause, actions, message,null,innerException)
        {
        }
    }
}
