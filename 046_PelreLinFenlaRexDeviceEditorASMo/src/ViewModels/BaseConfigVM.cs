/*
 * Abstract base for configuration view models that pair a configuration model W, built on parser
 * type T, with a connector context, editability state and a range-check helper. Derived classes
 * supply ConfigModel and implement Initialize and InitializeData. Reload re-reads the model and
 * then rebuilds the view model's data from it. Editability is driven by online status, and
 * disposal is guarded so repeated calls do nothing.
 */
using PelreLin.FenlaRex.DeviceEditor.ASModules.AS00FENLARIA_A.Interface;
using PelreLin.FenlaRex.DeviceEditor.ASModules.Models;
using PelreLin.FenlaRex.ControlLib;
using System;

namespace PelreLin.FenlaRex.DeviceEditor.ASModules.ViewModels
{
    /// <summary>
    /// 欄位設定的基底類別
    /// </summary>
    /// <typeparam name="W"></typeparam>
    /// <typeparam name="T"></typeparam>
    internal abstract class BaseConfigVM<W, T> : ValidatableViewModelBase, IDisposable where W : BaseConfigModel<T> where T : BaseConfigParser
    {
        #region Fields
        /// <summary>
        /// Set on the first Dispose call so later calls return early.
        /// </summary>
        private bool _disposed;
        #endregion
          
        /// <summary>
        /// Public entry point that views call right after constructing the view model.
        /// </summary>
        public abstract void Initialize();

        protected abstract void InitializeData();

        #region Constructors
        /// <summary>
        /// Only the context is stored here; ConfigModel stays null until a derived class assigns
        /// it.
        /// </summary>
        protected BaseConfigVM(IConnectorContext connectorContext)
        {
            this.ConnectorContext = connectorContext;
        }
        #endregion

        #region Properties

        public IConnectorContext ConnectorContext
        {
            get;
            set;
        }

        public void Reload()
        { 
            // The model is reloaded before InitializeData so derived classes read fresh values;
            // ConfigModel must already be assigned or this throws.
            ConfigModel.Reload();
            InitializeData();
        }
        /// <summary>
        /// 參數設定的模型
        /// </summary>
        protected W ConfigModel { get; set; }

        /// <summary>
        /// 設定頁面是否可以編輯
        /// </summary>
        private bool _isEditable = true;
        /// <summary>
        /// Setting this goes through Set, which raises change notification so bound controls
        /// update.
        /// </summary>
        public bool IsEditable
        {
            get
            {
                return _isEditable;
            }
            set
            {
                Set(ref _isEditable, value);
            }
        }
        #endregion

        internal void SetOnlineStatus(bool isOnline)
        {
            // While the device is online the page is read-only; going offline makes it editable
            // again.
            IsEditable = !isOnline;
        }

        /// <summary>
        /// 數值驗證
        /// </summary>
        /// <typeparam name="P"></typeparam>
        /// <param name="value"></param>
        /// <param name="minValue"></param>
        /// <param name="maxValue"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        protected string Validate<P>(P value, P minValue, P maxValue, string errMsg) where P : struct, IComparable<P>
        {
            // Both bounds are inclusive: with min 1 and max 10, value 10 returns an empty string
            // (valid) and 11 returns errMsg; if min exceeds max every value fails.
            if (value.CompareTo(minValue) >= 0 && value.CompareTo(maxValue) <= 0)
            {
                return string.Empty;
            }

            return errMsg;
        }

        #region IDisposable
        /// <summary>
        /// The base only records disposal; overrides should release their own resources and then
        /// call this.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            _disposed = true;
        }
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
