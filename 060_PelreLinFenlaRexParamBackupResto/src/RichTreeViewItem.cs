/*
 * Wraps a target device as a checkable tree node whose file name, directory and path stay in step
 * with the device: setting any of them rebuilds the path, validates it and writes it to the
 * device's Path. Checking a node pushes the value down through Children and then up the parent
 * chain. A node whose children disagree becomes null, the half-checked state, and the result is
 * copied to each device's IsChecked. For IECATTargetDevice nodes, the constructor also loads
 * address and catalog data and mirrors compatibility settings back to the device. Each validation
 * reports only the first message text from validators made by ValidatorFactory.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.ControlLib;

namespace PelreLin.FenlaRex.ParamBackupRestore
{
    /// <summary>
    /// 备份还原页面功能树中的项
    /// </summary>
    internal class RichTreeViewItem : ValidatableObservableObject
    {
        #region Fields
        private string _treeNodeName = string.Empty;
        private bool _isCheckable = true;
        private bool? _isChecked;
        /// <summary>
        /// 兼容性模式设置
        /// </summary>
        private CompatibilitySetting _compatibilitySetting;
        /// <summary>
        /// 兼容性检查模式
        /// </summary>
        private CompatibilityCheckMode _compatibilityCheckMode;

        private string _address;
        private string _vendorId;
        private string _productCode;
        private string _fileName;
        private string _fileDirectory;
        private bool _isEnableCompatibility;
        private bool _isDirectoryWrong;
        /// <summary>
        /// Supplied by the constructor, or created lazily on first use of ValidatorFactory.
        /// </summary>
        private IFactoryBase<IValidator> _validatorFactory;

        /// <summary>
        /// Null only when the parameterless constructor is used.
        /// </summary>
        private readonly ITargetDevice _device;
        /// <summary>
        /// Parent node that receives upward check propagation; for a root it is null and
        /// propagation stops there.
        /// </summary>
        private readonly RichTreeViewItem _parent;

        #endregion

        #region Wrap Properties

        public string TreeNodeName
        {
            get { return _treeNodeName; }
            set { Set(ref _treeNodeName, value); }
        }
        public bool IsCheckable
        {
            get { return _isCheckable; }
            set { Set(ref _isCheckable, value); }
        }

        public bool? IsChecked
        {
            get { return _isChecked; }
            // Assignment goes through SetChecked, so a change spreads to children and then to the
            // parent chain.
            set { SetChecked(value, true, true); }
        }

        public CompatibilitySetting CompatibilitySetting
        {
            get { return _compatibilitySetting; }
            set
            {
                Set(ref _compatibilitySetting, value);
                // The value is mirrored only to IECATTargetDevice devices; for other devices only
                // the node keeps it.
                if (_device is IECATTargetDevice)
                {
                    (_device as IECATTargetDevice).CompatibilitySetting = value;
                }
            }
        }
        public CompatibilityCheckMode CompatibilityCheckMode
        {
            get { return _compatibilityCheckMode; }
            set
            {
                Set(ref _compatibilityCheckMode, value);
                if (_device is IECATTargetDevice)
                {
                    (_device as IECATTargetDevice).CompatibilityCheckMode = value;
                }
            }
        }
        public string Address
        {
            get { return _address; }
            set { Set(ref _address, value); }
        }
        public string VendorId
        {
            get { return _vendorId; }
            set { Set(ref _vendorId, value); }
        }
        public string ProductCode
        {
            get { return _productCode; }
            set { Set(ref _productCode, value); }
        }
        public string FileName
        {
            get { return _fileName; }
            set
            {
                Set(ref _fileName, value);
                // FilePath has no field of its own, so its change notification is raised here by
                // hand.
                RaisePropertyChanged(nameof(FilePath));

                // The directory already ends in a backslash when set, so plain concatenation
                // works: directory C:\data\ and name a.bin give C:\data\a.bin.
                var path = _fileDirectory + FileName;
                ValidateProperty(nameof(FilePath), path);
                if (_device != null)
                {
                    _device.Path = path;
                }
            }
        }

        [PropertyValidate("FileName")]
        public string ValidateFileName(string newValue)
        {
            // Only the first validator message is shown; an empty string means the value passed.
            var messages = ValidatorFactory.CreateProduct<IFileNameValidator>()
                    .Validate(newValue, _device.InstanceId, TreeNodeName);
            return messages.Any() ? messages[0].Text : string.Empty;
        }

        public string FileDirectory
        {
            get { return _fileDirectory; }
            set
            {
                // Trimming every trailing backslash and adding exactly one normalizes both C:\data
                // and C:\data\\ to C:\data\, so concatenation with FileName yields a single
                // separator.
                if (!string.IsNullOrEmpty(value))
                {
                    value = value.TrimEnd('\\') + @"\";
                }
                Set(ref _fileDirectory, value);
                RaisePropertyChanged(nameof(FileDirectory));
                RaisePropertyChanged(nameof(FilePath));

                var path = _fileDirectory + FileName;
                ValidateProperty(nameof(FilePath), path);
                _device.Path = path;
            }
        }

        [PropertyValidate("FileDirectory")]
        public string ValidateFileDirectory(string newValue)
        {
            var messages = ValidatorFactory.CreateProduct<IDirectoryValidator>()
                    .Validate(newValue, _device.InstanceId, TreeNodeName);
            return messages.Any() ? messages[0].Text : string.Empty;
        }

        public bool IsEnableCompatibility
        {
            get { return _isEnableCompatibility; }
            set { Set(ref _isEnableCompatibility, value); }
        }

        public string FilePath
        {
            // The path is derived on each read from FileDirectory and FileName.
            get { return FileDirectory + FileName; }
            set
            {
                // The whole path is validated first and then split. Because the name is set before
                // the directory, the FileName setter briefly combines the new name with the old
                // directory, and the FileDirectory setter then writes the final path.
                ValidateProperty(nameof(FilePath), value);
                FileName = FileHelper.GetFileName(value);
                FileDirectory = FileHelper.GetDirectoryName(value);
            }
        }

        [PropertyValidate("FilePath")]
        public string ValidateFilePath(string newValue)
        {
            var messages = ValidatorFactory.CreateProduct<IPathValidator>()
                    .Validate(newValue, _device.InstanceId, TreeNodeName);
            return messages.Any() ? messages[0].Text : string.Empty;
        }

        public bool IsDirectoryWrong
        {
            get { return _isDirectoryWrong; }
            set { Set(ref _isDirectoryWrong, value); }
        }
        #endregion
        public ObservableCollection<RichTreeViewItem> Children { get; private set; } = new
                ObservableCollection<RichTreeViewItem>();

        #region Ctors

        public RichTreeViewItem()
        {
        }

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="validatorFactory"></param>
        /// <param name="device"></param>
        /// <param name="parent"></param>
        public RichTreeViewItem(IFactoryBase<IValidator> validatorFactory, ITargetDevice device,
            RichTreeViewItem parent)
        {
            _validatorFactory = validatorFactory;
            _parent = parent;
            _device = device;
            InitValues();
            // The handler is attached after InitValues, so IsDirectoryWrong is first computed on
            // the next property change after construction.
            PropertyChanged += OnPropertyChanged;
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Skipping its own change keeps the handler from re-entering itself when it sets
            // IsDirectoryWrong.
            if (e.PropertyName == nameof(IsDirectoryWrong))
            {
                return;
            }
            // The flag mirrors whether a validation error is currently recorded for FileDirectory.
            IsDirectoryWrong = _errorMaps.ContainsKey(nameof(FileDirectory));
        }

        private void InitValues()
        {
            // Children is still empty here, so the device's check state is taken as it is, with no
            // half state.
            IsChecked = _device.IsChecked;
            _fileName = FileHelper.GetFileName(_device.Path);
            _fileDirectory = FileHelper.GetDirectoryName(_device.Path);
            // The fields are filled first so that each setter builds its path from the device's
            // own directory and name; the setters then validate that path and write it back to the
            // device.
            FileName = _fileName;
            FileDirectory = _fileDirectory;
            if (_device is IECATTargetDevice)
            {
                InitECATDeviceValues(_device as IECATTargetDevice);
            }
        }

        private void InitECATDeviceValues(IECATTargetDevice ecatDevice)
        {
            Address = ecatDevice.Address;
            VendorId = ecatDevice.VendorId;
            ProductCode = ecatDevice.ProductCode;
            CompatibilityCheckMode = ecatDevice.CompatibilityCheckMode;
            CompatibilitySetting = ecatDevice.CompatibilitySetting;

            SlaveDevice slaveDevice;
            // A catalog match appends the slave's base type to the address, so address A with base
            // type T gives the name "A (T)" and also picks up the compatibility switch. Without a
            // match the name is just the address, or empty when the address is null.
            if (ConfigDataMatcher.Instance.FindSlaveDevice(VendorId, ProductCode,
                    out slaveDevice))
            {
                TreeNodeName = Address + " (" + slaveDevice.BaseType + ")";
                IsEnableCompatibility = slaveDevice.EnableCompatibility;
            }
            else
            {
                TreeNodeName = Address ?? "";
            }
        }

        #endregion

        #region Handle Path
        /// <summary>
        /// 更新备份函数中文件目录(设置目录)
        /// </summary>
        public void UpdateBackupDirectory(string directory)
        {
            FileDirectory = directory;
        }

        /// <summary>
        /// 更新还原函数中文件路径(设置文件名 + 设置文件目录)
        /// </summary>
        public void UpdateRestoreFilePath(string filePath)
        {
            FilePath = filePath;
        }

        #endregion
        /// <summary>
        /// 选中时同步操作子节点
        /// </summary>
        /// <param name="value"></param>
        /// <param name="checkChildren"></param>
        /// <param name="checkParent"></param>
        private void SetChecked(bool? value,
            bool checkChildren, bool checkParent)
        {
            // A null request is dropped, so the half-checked state can only arise inside
            // SetSelfChecked, never from outside.
            if (value == null)
            {
                return;
            }
            if (checkChildren)
            {
                foreach (var child in Children)
                {
                    // Children are updated first and told not to notify their parent, so this node
                    // recomputes its own state once, after all of them have changed.
                    child.SetChecked(value, checkChildren, false);
                }
            }
            SetSelfChecked(value);
            if (checkParent)
            {
                // A half-checked node reports true to its parent, which then rechecks all of its
                // children and may itself become half checked, and so on up to the root.
                _parent?.OnChildCheckChanged(_isChecked != false);
            }
        }
        /// <summary>
        /// - 只有当所有子节点都选中时,选中自己
        /// - 只有当所有子节点都不选中时,不选中自己
        /// - 其余情况均是 "半选" 态
        /// </summary>
        /// <param name="value"></param>
        private void SetSelfChecked(bool? value)
        {
            _isChecked = value;
            // For example, setting true while any child is not true gives null, and setting false
            // while any child is not false also gives null.
            if ((_isChecked != false
                    && Children.Any(child => child.IsChecked != true))
                || (_isChecked == false
                    && Children.Any(child => child.IsChecked != false)))
            {
                _isChecked = null;
            }
            if (_device != null)
            {
                // The device stores only a bool, so the half-checked state is written as true.
                _device.IsChecked = _isChecked != false;
            }
            RaisePropertyChanged(nameof(IsChecked));
        }

        /// <summary>
        /// 当子节点选中时操作本节点
        /// </summary>
        /// <param name="value"></param>
        private void OnChildCheckChanged(bool? value)
        {
            SetChecked(value, false, true);
        }

        /// <summary>
        /// 克隆属性
        /// </summary>
        /// <param name="item">选中的节点(按住Ctrl点击的此节点)</param>
        /// <param name="currentAction"></param>
        public void Clone(RichTreeViewItem item, ActionType currentAction)
        {
            // A source node that is null or has no device copies nothing.
            if (item == null)
            {
                return;
            }
            if (item.TargetDevice == null)
            {
                return;
            }
            // The directory is copied only when backing up to a file; compatibility values are
            // copied only when both nodes allow compatibility.
            if (currentAction == ActionType.BACKUP_TO_FILE)
            {
                FileDirectory = item.FileDirectory;
            }

            if (item.IsEnableCompatibility && IsEnableCompatibility)
            {
                CompatibilitySetting = item.CompatibilitySetting;
                CompatibilityCheckMode = item.CompatibilityCheckMode;
            }
        }

        public void SortChildren()
        {
            // The collection is rebuilt in name order by clearing and re-adding, which raises a
            // Reset followed by one Add per child.
            var list = Children.OrderBy(child => child.TreeNodeName).ToList();
            Children.Clear();
            foreach (var child in list)
            {
                Children.Add(child);
            }
        }

        #region Wrap Properties
        public ITargetDevice TargetDevice
        {
            get
            {
                return _device;
            }
        }
        #endregion

        #region Working with ITargetDevice
        public string ControlGuid { get; set; }
        #endregion
        public IFactoryBase<IValidator> ValidatorFactory
        {
            // A default factory is created when none was supplied, for example on nodes built with
            // the parameterless constructor.
            get { return _validatorFactory ?? (_validatorFactory = new FactoryBase<IValidator>()); }
            set { _validatorFactory = value; }
        }

        protected IFileHelper FileHelper
        {
            get { return APEnvironment.FileHelper; }
        }
    }
}
