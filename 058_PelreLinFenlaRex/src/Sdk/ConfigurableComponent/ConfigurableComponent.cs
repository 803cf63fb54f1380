/*
 * Forms the non-generic base of the configuration items shown. It holds an IParameterProvider that
 * reads, writes and describes one stored value, plus a status that the value and access-right
 * calls overwrite. It also holds an optional name-keyed dictionary of sub-components. Loading goes
 * through LoadValue and LoadSubComponentsConfigData, committing goes through CommitChange(string),
 * and both record the provider's status in _status. Update, ConsistenceCheck,
 * CheckSubComponentStatus and Dispose walk the sub-component dictionary and recurse into children.
 * That dictionary is only read here, so a subclass must fill it before these walks see any
 * children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;

namespace PelreLin.FenlaRex.Sdk.ConfigurableComponent
{
    /// <summary>
    /// 配置项组件的非泛型基类。
    /// </summary>
    public abstract class ConfigurableComponent : IConfigurableComponent
    {
        /// <summary>
        /// 参数提供者。
        /// </summary>
        protected IParameterProvider _parameterProvider;
        /// <summary>
        /// 组件状态。
        /// </summary>
        protected ConfigurableComponentStatus _status;
        /// <summary>
        /// 子组件集合。
        /// </summary>
        protected Dictionary<string, IConfigurableComponent> _subComponents;

        /// <summary>
        /// Implemented by ConfigurableComponent&lt;T&gt;, which loads this item's own value and
        /// then calls LoadSubComponentsConfigData for its children.
        /// </summary>
        public abstract bool LoadConfigData();

        /// <summary>
        /// The generic subclass converts the value to text and passes it to CommitChange(string);
        /// the read-only subclasses return true without writing.
        /// </summary>
        public abstract bool CommitChange();

        /// <summary>
        /// 实例化一个 <see cref="ConfigurableComponent" /> 对象。
        /// </summary>
        /// <param name="parameterProvider"></param>
        protected ConfigurableComponent(IParameterProvider parameterProvider)
        {
            // A null provider is accepted here; most methods below test for it and return early.
            _parameterProvider = parameterProvider;
        }

        /// <summary>
        /// 参数提供者对象。只读属性，不能在配置项组件中更改参数提供者。
        /// </summary>
        public IParameterProvider ParameterProvider { get { return this._parameterProvider; } }
        /// <summary>
        /// 设备是否存在。
        /// </summary>
        protected virtual bool IsDeviceObjectPresent
        {
            get
            {
                // A missing provider is treated as an absent device instead of throwing.
                if (this._parameterProvider == null)
                    return false;
                else
                    return this._parameterProvider.IsDeviceObjectPresent;
            }
        }
        /// <summary>
        /// 组件状态只读属性。
        /// </summary>
        public ConfigurableComponentStatus Status { get { return _status; } }

        /// <summary>
        /// 获取指定名称下的子组件。
        /// </summary>
        /// <param name="componentName"></param>
        /// <returns></returns>
        public virtual IConfigurableComponent GetSubComponent(string componentName)
        {
            // Returns null when no sub-components were ever assigned, because the dictionary is
            // still null then.
            if (_subComponents == null || !_subComponents.ContainsKey(componentName))
                return null;

            return _subComponents[componentName];
        }
        /// <summary>
        /// 更新值。
        /// </summary>
        /// <param name="src"></param>
        /// <param name="bCommit"></param>
        /// <returns></returns>
        public virtual bool Update(IConfigurableComponent src, bool bCommit)
        {
            IConfigurableComponent srcCmp = src;
            // A null source fails. A component with no children succeeds without reading the
            // source further, because ConfigurableComponent<T>.Update has already copied the value
            // before calling this.
            if (srcCmp == null)
            {
                return false;
            }

            if (this._subComponents == null || !this._subComponents.Any())
            {
                return true;
            }

            // Children are matched by key. A key missing from the source is skipped, and keys
            // present only in the source are ignored. Each child's Update result is discarded, so
            // this returns true even when a child's type does not match.
            foreach (string key in this._subComponents.Keys)
            {
                IConfigurableComponent componentInThis = this.GetSubComponent(key);
                IConfigurableComponent componentInSrc = srcCmp.GetSubComponent(key);
                if (componentInThis != null && componentInSrc != null)
                {
                    componentInThis.Update(componentInSrc, bCommit);
                }
            }

            return true;
        }

        /// <summary>
        /// 获取访问权限。
        /// </summary>
        /// <param name="bOnline">在线参数请置 <c>true</c>；否则置 <c>false</c>。</param>
        /// <param name="access">输出的访问权限。</param>
        /// <returns>读取成功时返回 <c>true</c>；否则返回 <c>false</c>。</returns>
        public virtual bool GetAccessRight(bool bOnline,out AccessRight access)
        {
            // access is set to None first, so the out value is defined when there is no provider.
            access = AccessRight.None;
            if (this._parameterProvider == null)
                return false;

            // The provider's answer also becomes this component's status, replacing whatever a
            // load left there.
            this._status = this._parameterProvider.GetAccessRight(bOnline, out access);
            return this._status == ConfigurableComponentStatus.COMPONENT_OK;
        }

        /// <summary>
        /// 设置访问权限。
        /// </summary>
        /// <param name="bOnline">在线参数请置 <c>true</c>；否则置 <c>false</c>。</param>
        /// <param name="access">设置的访问权限。</param>
        public virtual void SetAccessRight(bool bOnline, AccessRight access)
        {
            if (this._parameterProvider == null)
                return;

            // Nothing is returned; callers read Status to learn whether the write succeeded.
            this._status = this._parameterProvider.SetAccessRight(bOnline, access);
        }

        /// <summary>
        /// 子组件个数。
        /// </summary>
        /// <returns>子组件个数。</returns>
        public int GetSubComponentCount()
        {
            if (_subComponents != null) 
                return _subComponents.Count;
            return 0;
        }

        /// <summary>
        /// 一致性检查。
        /// </summary>
        /// <returns>检查通过时返回 <c>true</c>；否则返回 <c>false</c>。</returns>
        public virtual bool ConsistenceCheck()
        {
            // No provider and no children fails. A provider with no children passes only if the
            // device object is present. With children, every child must pass, and the provider's
            // own device presence is not checked.
            if (this._parameterProvider == null)
            {
                if (this.GetSubComponentCount() == 0)
                {
                    return false;
                }
            }
            else
            {
                if (this.GetSubComponentCount() == 0)
                {
                    return this.IsDeviceObjectPresent;
                }
            }

            // All stops at the first child that fails, so later children are not checked.
            return this._subComponents.All(kv => kv.Value.ConsistenceCheck());
        }

        /// <summary>
        /// 自动加载配置数据。
        /// </summary>
        /// <param name="value">读取的值。</param>
        protected bool LoadValue(out string value)
        {
            // value is set to empty first, so callers get a non-null string when there is no
            // provider.
            value = string.Empty;
            if (_parameterProvider == null)
            {
                // This is an ERROR status, while parse failures in
                // ConfigurableComponent<T>.LoadValue set the WARNING variant.
                this._status = ConfigurableComponentStatus.COMPONENT_ERROR_BADCONFIGURATION;
                return false;
            }

            // Success requires the provider to report exactly COMPONENT_OK; any other status, even
            // a warning, makes the caller skip parsing.
            this._status = _parameterProvider.GetValue(out value);
            return this._status == ConfigurableComponentStatus.COMPONENT_OK;
        }

        /// <summary>
        /// 自动加载子组件配置内容。
        /// </summary>
        /// <returns>加载单一子组件配置项失败则返回 <c>false</c>；否则返回 <c>true</c>。</returns>
        protected bool LoadSubComponentsConfigData()
        {
            // The flag starts true, so a component with no children reports success.
            bool allSubItemOK = true;
            if (this.GetSubComponentCount() > 0)
            {
                foreach (IConfigurableComponent subComponent in this._subComponents.Values)
                {
                    if (!subComponent.LoadConfigData())
                    {
                        // Every child is loaded even after one fails. A failure counts only if the
                        // child is a ConfigurableComponent whose status compares greater than
                        // COMPONENT_WARNING. Failures at or below that value, and failures of
                        // other IConfigurableComponent implementations, leave the result true.
                        var tmp = subComponent as ConfigurableComponent;
                        if (tmp != null && tmp.Status > ConfigurableComponentStatus.COMPONENT_WARNING)
                        {
                            allSubItemOK = false;
                        }
                    }
                }
            }
            return allSubItemOK;
        } 

        /// <summary>
        /// 检查子组件中是否存在指定状态的组件状态。该方法只能对子组件个数大于零且组件状态为 <c>COMPONENT_WARNING_ABNORMITIES</c> 的组件使用，否则方法总是返回 <c>false</c>。
        /// </summary>
        /// <param name="status">指定需要查找的子组件状态。</param>
        /// <returns>如果组件状态为 <c>COMPONENT_WARNING_ABNORMITIES</c> 而且存在至少一个子组件状态与参数指定状态相同时返回 <c>true</c>；否则返回 <c>false</c>。</returns>
        protected bool CheckSubComponentStatus(ConfigurableComponentStatus status)
        {
            // Only a component that itself reports COMPONENT_WARNING_ABNORMITIES is searched;
            // ConfigurableComponent<T>.LoadConfigData sets that status when a child load counted
            // as failed.
            if (this._status != ConfigurableComponentStatus.COMPONENT_WARNING_ABNORMITIES || this.GetSubComponentCount() <= 0)
            {
                return false;
            }

            // Depth-first search: a direct child with the wanted status wins; otherwise a child
            // that is itself ABNORMITIES is searched recursively. Children that are not
            // ConfigurableComponent are skipped.
            foreach (IConfigurableComponent subComponent in this._subComponents.Values)
            {
                var tmp = subComponent as ConfigurableComponent;
                if (tmp != null)
                {
                    if (tmp.Status == status)
                    {
                        return true;
                    }
                    if (tmp.Status == ConfigurableComponentStatus.COMPONENT_WARNING_ABNORMITIES && tmp.CheckSubComponentStatus(status))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 提交更改。
        /// </summary>
        /// <param name="value">需要提交的值。</param>
        /// <returns></returns>
        protected virtual bool CommitChange(string value)
        {
            // With no provider there is nowhere to write, so the commit counts as successful and
            // _status is left unchanged.
            if (this._parameterProvider == null)
            {
                return true;
            }

            // The provider's status replaces _status, and only COMPONENT_OK counts as success.
            _status = _parameterProvider.SetValue(value);
            return this._status == ConfigurableComponentStatus.COMPONENT_OK;
        }

        /// <summary>
        /// 获取表述配置项的参数的文本数据。
        /// </summary>
        public string ConfigItemPath { get { return this._parameterProvider?.ConfigItemPath; } }
        /// <summary>
        /// 获取表述配置项的范围的文本数据。
        /// </summary>
        public string[] Range
        {
            get
            {
                string[] rst;
                // The provider's status result is dropped here; rst is whatever the provider left
                // in the out parameter.
                this._parameterProvider.GetRange(out rst);
                return rst;
            }
        }

        /// <summary>
        /// 获取表述配置项的参数的文本说明。
        /// </summary>
        public string Description
        {
            get
            {
                string rst;
                this._parameterProvider.GetDescription(out rst);
                return rst;
            }
        }

        /// <summary>
        /// 释放资源。
        /// </summary>
        public void Dispose()
        {
            // The protected overload does the work, then finalization is suppressed because
            // cleanup has already run.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 是否已经调用 DisPose。
        /// </summary>
        private bool disposed = false;
        /// <summary>
        /// 释放被使用的资源。重写 Dispose 时应调用基类的这个方法以释放基类占用的资源。
        /// </summary>
        /// <param name="disposing">是否从 Dispose 调用。</param>
        protected virtual void Dispose(bool disposing)
        {
            // A second Dispose does nothing, so children are not disposed twice.
            if (this.disposed)
            {
                return;
            }

            if (disposing)
            {
                // Children are disposed and the dictionary is dropped, so GetSubComponent finds
                // nothing after Dispose.
                this._parameterProvider = null;
                if (this._subComponents != null)
                {
                    foreach (KeyValuePair<string, IConfigurableComponent> subComponent in this._subComponents)
                    {
                        // Each child is disposed before the dictionary is cleared, which recurses
                        // through the whole tree.
                        subComponent.Value.Dispose();
                    }
                    this._subComponents.Clear();
                    this._subComponents = null;
                }
            }
            this.disposed = true;
        }
    }
}
