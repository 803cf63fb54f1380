/*
 * View models that attach the collections of a digital IO configuration model to WPF
 * ItemsControls. DIOConfigVMBase holds the model, and a derived constructor must supply it.
 * DIOConfigVM creates a DIOConfigModel by default and replaces it with an AX8BasicDIOConfigModel
 * when the device's root controller belongs to the AX8Basic series. The DO select and DI function
 * type lists are bound only for that AX8Basic model. BindingInterrupt binds the interrupt items
 * and, for the current project only, matches each item's access rights to its CanEnabled flag.
 */
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.Core.Interface.Constants;
using PelreLin.FenlaRex.HighSpeedIO.Model;
using PelreLin.FenlaRex.HighSpeedIO.Model.AX3;
using PelreLin.FenlaRex.ControlLib.ViewModel;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using GalaSoft.MvvmLight;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using System;
using System.Text;
using System.Windows.Controls;

namespace PelreLin.FenlaRex.HighSpeedIO.ViewModel.AX3
{
    /// <summary>
    /// AX3 IO 配置ViewModel基类
    /// </summary>
    public class DIOConfigVMBase : ViewModelBase
    {
        protected static readonly string IN_PORT = "IN";
        protected static readonly string PULSE_ENCODER_PORT = "Pulse Encoder";

        /// <summary>
        /// DIO 配置 Model
        /// </summary>
        protected DIOConfigModelBase _dioConfigModel;
        /// <summary>
        /// DIO 配置 Model
        /// </summary>
        public DIOConfigModelBase DIOConfigModel
        {
            get
            {
                return _dioConfigModel;
            }
        }

        /// <summary>
        /// 重新加载配置
        /// </summary>
        public void Reinitialize()
        {
            // Calls into the model that a derived constructor set. The base constructor leaves
            // _dioConfigModel null.
            _dioConfigModel.Reinitialize();
        }

        #region Data Binding
        /// <summary>
        /// 数字端口
        /// </summary>
        /// <param name="listItemsPort">数字端口 UI 控件</param>
        internal virtual void BindingPort(ItemsControl listItemsPort)
        {
            // The port list is bound to the same FilterCollec as the filter list. The method is
            // virtual, so a derived view model can supply another collection.
            listItemsPort.ItemsSource = DIOConfigModel.FilterCollec;
        }

        /// <summary>
        /// Does not create a model. Subclasses such as DIOConfigVM must assign _dioConfigModel
        /// before any binding method or Reinitialize runs.
        /// </summary>
        public DIOConfigVMBase()
        {
        }

        /// <summary>
        /// 滤波功能
        /// </summary>
        /// <param name="listItemsFilterFunc">滤波功能 UI 控件</param>
        internal virtual void BindingFilter(ItemsControl listItemsFilterFunc)
        {
            listItemsFilterFunc.ItemsSource = DIOConfigModel.FilterCollec;
        }

        /// <summary>
        /// 输入极性
        /// </summary>
        /// <param name="listItemsPolarityFunc">输入板极性 UI 控件</param>
        internal void BindingPolarity(ItemsControl listItemsPolarityFunc)
        {
            listItemsPolarityFunc.ItemsSource = DIOConfigModel.PolarityCollec;
        }

        /// <summary>
        /// 输出板选通功能
        /// </summary>
        /// <param name="listItemsDOSelectFunc">输出板选通控件</param>
        internal void BindingDOSelect(ItemsControl listItemsDOSelectFunc)
        {
            // The `as` cast gives null for models that are not AX8Basic. In that case the
            // control's ItemsSource is left as it was.
            AX8BasicDIOConfigModel ax8DIOModel = DIOConfigModel as AX8BasicDIOConfigModel;
            if (ax8DIOModel != null)
            {
                listItemsDOSelectFunc.ItemsSource = ax8DIOModel.DOSelectCollec;
            }
        }

        /// <summary>
        /// 输入功能类型
        /// </summary>
        /// <param name="listItemsDIFuncType">输入功能类型控件</param>
        internal void BindingDIFuncType(ItemsControl listItemsDIFuncType)
        {
            AX8BasicDIOConfigModel ax8DIOModel = DIOConfigModel as AX8BasicDIOConfigModel;
            if (ax8DIOModel != null)
            {
                listItemsDIFuncType.ItemsSource = ax8DIOModel.DIFuncTypeCollec;
            }
        }
        #endregion

        /// <summary>
        /// The IN control list is also bound to FilterCollec unless a derived view model overrides
        /// this.
        /// </summary>
        internal virtual void BindingINControl(ItemsControl listItemsINControl)
        {
            listItemsINControl.ItemsSource = DIOConfigModel.FilterCollec;
        }

        /// <summary>
        /// Makes both access-right variants of the item's interrupt configuration match its
        /// CanEnabled flag. A null item throws ArgumentNullException.
        /// </summary>
        protected static void UpdateAccessRight(InterruptModel item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            // For example, CanEnabled false gives Read, so an interrupt that cannot be enabled
            // shows its parameters read-only.
            var targetAccessRight = item.CanEnabled ? AccessRight.ReadWrite : AccessRight.Read;
            var inParamsConfigurableComponent = item.InterruptConfig as ConfigurableComponent;

            AccessRight tmpAccess;
            // Each variant, first true and then false, is written only when its current right
            // could be read and differs from the target. This avoids redundant SetAccessRight
            // calls.
            if (inParamsConfigurableComponent.GetAccessRight(true, out tmpAccess) && tmpAccess != targetAccessRight)
            {
                inParamsConfigurableComponent.SetAccessRight(true, targetAccessRight);
            }

            if (inParamsConfigurableComponent.GetAccessRight(false, out tmpAccess) && tmpAccess != targetAccessRight)
            {
                inParamsConfigurableComponent.SetAccessRight(false, targetAccessRight);
            }
        }

    }

    /// <summary>
    /// AX3 或旧工程 IO 配置ViewModel
    /// </summary>
    public class DIOConfigVM : DIOConfigVMBase
    {
        /// <summary>
        /// Always builds a DIOConfigModel first. That model stays in place when highSpeedIOConfig
        /// is null or the root controller cannot be resolved.
        /// </summary>
        public DIOConfigVM(IHighSpeedIOConfig highSpeedIOConfig, IDigitalIOConfig digitalIO)
        {
            _dioConfigModel = new DIOConfigModel(highSpeedIOConfig, digitalIO);

            if (highSpeedIOConfig != null)
            {
                IDeviceObject o = highSpeedIOConfig.GetDeviceObjectToRead(null, false);
                // The root controller is looked up by the device object's guid within the config's
                // own project handle.
                IDeviceObject5 root = APEnvironment.PSHelper.GetRootController(((IObject)o).MetaObject.ObjectGuid, highSpeedIOConfig.ProjectHandle) as IDeviceObject5;
                // Only an AX8Basic-series root swaps in the AX8Basic model. That model is what
                // enables the DO select and DI function type bindings.
                if (root != null && APEnvironment.DeviceTypeHelper.IsSameDevice(root.DeviceIdentificationNoSimulation, DeviceTypeConstants.AX8Basic_DEVICE_SERIES))
                {
                    _dioConfigModel = new AX8BasicDIOConfigModel(highSpeedIOConfig, digitalIO);
                }
            }
        }

        #region Data Binding
        /// <summary>
        /// 中断输入
        /// </summary>
        /// <param name="listItemsInterruptFunc">中断输入控件</param>
        internal virtual void BindingInterrupt(ItemsControl listItemsInterruptFunc)
        {
            DIOConfigModel dioConfigModel = DIOConfigModel as DIOConfigModel;
            listItemsInterruptFunc.ItemsSource = dioConfigModel.InterruptCollec;
            // Access rights are adjusted only when the configuration belongs to the project that
            // is currently open. Items of other projects are bound but not modified.
            if (_dioConfigModel.ProjectHandle == APEnvironment.PSHelper.GetCurrentProjectHandle())
            {
                foreach (InterruptModel item in dioConfigModel.InterruptCollec)
                {
                    UpdateAccessRight(item);
                }
            }
        }
        #endregion
    }
}
