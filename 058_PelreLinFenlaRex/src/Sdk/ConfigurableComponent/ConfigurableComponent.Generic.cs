using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PelreLin.FenlaRex.Sdk.ConfigurableComponent
{
    /// <summary>
    /// 配置项组件的泛型基类。
    /// </summary>
    /// <typeparam name="T">配置项目的数据类型。</typeparam>
    public class ConfigurableComponent<T> : ConfigurableComponent, IConfigurableComponent<T>
    {
        /// <summary>
        /// 当前配置项目数值。
        /// </summary>
        protected T _value;
        /// <summary>
        /// 当前配置项目的合法范围。
        /// </summary>
        protected T[] _range;
        /// <summary>
        /// 配置项目的文字描述。
        /// </summary>
        protected string _description;

        /// <summary>
        /// When null, IECConverter falls back to the platform's shared converter on each access.
        /// </summary>
        private readonly IConverterFromIEC _IECConverter = null;

        /// <summary>
        /// 泛型类的值。
        /// </summary>
        public T Value
        {
            get { return this._value; }
            set { SetValue(value); }
        }

        /// <summary>
        /// 设置配置项目数值。
        /// </summary>
        /// <param name="newValue">配置项目数值。</param>
        public virtual void SetValue(T newValue)
        {
            this.SetValue(newValue, true);
        }

        /// <summary>
        /// 设置配置项目数值。
        /// </summary>
        /// <param name="newValue">配置项目数值。</param>
        /// <param name="isToCommit">配置项目数值在修改后是否要提交至外部。</param>
        public virtual void SetValue(T newValue, bool isToCommit)
        {
            // For a reference type such as string, a null current value is compared without
            // calling an instance method on it.
            if (object.Equals(this._value, newValue))
            {
                return;
            }

            // Commits and change callbacks run only for a real change.
            this.ForceSetValue(newValue, isToCommit);
        }

        /// <summary>
        /// 强制设置数值
        /// </summary>
        /// <param name="newValue"></param>
        protected void ForceSetValue(T newValue)
        {
            this.ForceSetValue(newValue, true);
        }

        /// <summary>
        /// 强制设置数值
        /// </summary>
        /// <param name="newValue"></param>
        /// <param name="isToCommit"></param>
        protected void ForceSetValue(T newValue, bool isToCommit)
        {
            // The old value is captured first so both callbacks get the value from before the
            // change.
            T oldValue = this._value;
            // OnChanging runs before the field is assigned, so overrides still see the old value
            // in _value.
            this.OnChanging(newValue, oldValue);
            this._value = newValue;
            if (isToCommit)
            {
                // The result of the commit is ignored here; the outcome can only be read from
                // Status.
                this.CommitChange();
            }

            // OnChanged runs even when the commit failed; isToCommit only says whether a commit
            // was attempted.
            this.OnChanged(this._value, oldValue, isToCommit);
        }

        /// <summary>
        /// 当前配置项目的合法范围。
        /// </summary>
        public virtual new T[] Range 
        {
            get { return this._range; }
        }

        /// <summary>
        /// 配置项目的文字描述。只读属性。
        /// </summary>
        public virtual new string Description 
        {
            get { return this._description; }
        }

        /// <summary>
        /// 实例化一个 <see cref="ConfigurableComponent" /> 对象。
        /// </summary>
        /// <param name="parameterProvider"></param>
        public ConfigurableComponent(IParameterProvider parameterProvider) : base(parameterProvider)
        {

        }
        /// <summary>
        /// 实例化一个 <see cref="ConfigurableComponent" /> 对象。
        /// </summary>
        /// <param name="parameterProvider"></param>
        /// <param name="converter"></param>
        public ConfigurableComponent(IParameterProvider parameterProvider, IConverterFromIEC converter) : base(parameterProvider)
        {
            this._IECConverter = converter;
        }
        /// <summary>
        /// 自动加载配置数据。
        /// </summary>
        protected bool LoadValue()
        {
            // A failed provider read returns false with the provider's status kept and the value
            // left unchanged.
            string setValue;
            if (LoadValue(out setValue))
            {
                T parsedValue;
                try
                {
                    // Parsing errors, including exceptions thrown by the overrides, are turned
                    // into a warning status, never an error.
                    if (!this.TryParseValue(setValue, out parsedValue))
                    {
                        this._status = ConfigurableComponentStatus.COMPONENT_WARNING_BADCONFIGURATION;
                        return false;
                    }
                    else
                    {
                        // A loaded value is stored without a commit, so loading never writes back
                        // to the device.
                        this.ForceSetValue(parsedValue, false);
                    }
                }
                catch
                {
                    this._status = ConfigurableComponentStatus.COMPONENT_WARNING_BADCONFIGURATION;
                    return false;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// 实现接口中定义的方法，加载配置项目的数据。
        /// </summary>
        /// <returns>配置项目加载成功时返回真，否则返回假。</returns>
        public override bool LoadConfigData()
        {
            // Children load even when the own value failed, so their status is always refreshed.
            bool bRst = LoadValue();
            bool bSubRst = this.LoadSubComponentsConfigData();
            if (bRst)
            {
                // Range and description are read only after a successful value load, and a null
                // range leaves the previous _range as it was.
                string[] range = base.Range;
                if (range != null)
                    this._range = this.ParseRange(range);
                
                this._description = base.Description;
            }

            // A failing child lowers a successful or lower-ranked status to the abnormal warning;
            // an existing higher status is kept.
            if (this._status < ConfigurableComponentStatus.COMPONENT_WARNING)
            {
                if (!bSubRst)
                    this._status = ConfigurableComponentStatus.COMPONENT_WARNING_ABNORMITIES;
            }

            // The result reflects the own value only; child failures show up in Status alone.
            return bRst;
        }

        /// <summary>
        /// 实现接口中定义的方法，提交对配置组件产生的更改。
        /// </summary>
        /// <returns>配置更改成功时返回真，否则返回假。返回假时，通常表示配置内容在传输过程中出现通讯错误。</returns>
        public override bool CommitChange()
        {
            // Subclasses decide the text format by overriding ConvertValueToString.
            return this.CommitChange(this.ConvertValueToString());
        }

        /// <summary>
        /// 更新当前对象的配置内容。
        /// </summary>
        /// <param name="src">将要作为更新内容来源的配置对象。对象类型需要与当前对象类型相同。</param>
        /// <param name="bCommit">是否提交更新结果（如果更新对象与当前的配置存在不同）。</param>
        /// <returns>更新成功时返回 <c>true</c>；否则返回 <c>false</c>。</returns>
        public override bool Update(IConfigurableComponent src, bool bCommit)
        {
            // The source must be of the same generic type, or nothing is updated.
            ConfigurableComponent<T> srcCmp = src as ConfigurableComponent<T>;
            if (srcCmp == null)
            {
                return false;
            }
            // The own value is set first, then the children are updated, each with the same commit
            // flag.
            SetValue(srcCmp.Value, bCommit);
            base.Update(src, bCommit);
            return true;
        }

        /// <summary>
        /// 转换字符串为具体类型数值。转换失败时抛出异常。
        /// </summary>
        /// <param name="value">需要转换的字符串。</param>
        /// <returns>转换结果。</returns>
        /// <exception cref="FormatException">带转换的字符串代表的内容与当前类型无法进行相互转换时。</exception>
        protected virtual T ParseValue(string value)
        {
            // The base version returns the default value; a subclass must override it to parse.
            return default(T);
        }

        /// <summary>
        /// 转换字符串为具体类型数值。转换失败时返回 <c>false</c>。
        /// </summary>
        /// <param name="value">需要转换的字符串。</param>
        /// <param name="result">转换结果。</param>
        /// <returns>转换成功时返回 <c>true</c>，失败时返回 <c>false</c>。</returns>
        protected virtual bool TryParseValue(string value, out T result)
        {
            // The base version always fails, so LoadValue reports bad configuration unless a
            // subclass overrides it.
            result = default(T);
            return false;
        }

        /// <summary>
        /// 值即将发生改变时的事件
        /// </summary>
        /// <param name="newValue"></param>
        /// <param name="oriValue"></param>
        public virtual void OnChanging(T newValue, T oriValue)
        {

        }

        /// <summary>
        /// 值改变完成后的事件
        /// </summary>
        /// <param name="newValue"></param>
        /// <param name="oriValue"></param>
        /// <param name="isCommitted"></param>
        public virtual void OnChanged(T newValue, T oriValue, bool isCommitted)
        {

        }

        /// <summary>
        /// 解析范围文本为对应于具体类型的范围。（默认实现时返回 <c>null</c>。）
        /// </summary>
        /// <param name="range">文本格式的范围。</param>
        /// <returns>对应于具体类型的范围。</returns>
        protected virtual T[] ParseRange(string[] range)
        {
            return null;
        }

        /// <summary>
        /// 导出IEC类型字符串的值。
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        protected virtual string ConvertFromIECValue(string value)
        {
            // The text is read as an IEC integer literal and returned as a plain decimal string; a
            // null result from the converter throws here.
            object retValue;
            TypeClass typeClass;
            IECConverter.GetInteger(value, out retValue, out typeClass);
            return retValue.ToString();
        }

        /// <summary>
        /// IEC类型转化器
        /// </summary>
        protected virtual IConverterFromIEC IECConverter
        {
            get
            {
                // An injected converter takes precedence over the platform default.
                return _IECConverter ?? SystemInstances.LanguageModelMgr.GetConverterFromIEC();
            }
        }
        /// <summary>
        /// 转换为字符串，用于CommitChange()方法中。重写这个方法可以转换为特定的字符串。
        /// </summary>
        /// <returns></returns>
        protected virtual string ConvertValueToString()
        {
            // The current culture's default text is used; the floating-point subclasses override
            // this with the invariant culture.
            return this._value.ToString();
        }
    }
}
