using System;
using System.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;

namespace PelreLin.FenlaRex.Sdk.ConfigurableComponent
{
    /// <summary>
    /// Typed parameter built on a string-based provider. LoadValue parses the stored text into
    /// _value, and CommitChange writes ConvertValueToString back.
    /// </summary>
    public class ConfigurableComponent<T> : ConfigurableComponent, IConfigurableComponent<T>
    {
        protected T _value = default(T);
        protected T[] _range = null;
        protected string _description = null;

        private readonly IConverterFromIEC _IECConverter;

        #region interface methods
        public T Value
        {
            get { return _value; }
            set { SetValue(value); }
        }

        public virtual void SetValue(T newValue)
        {
            SetValue(newValue, true);
        }
        public virtual void SetValue(T newValue, bool isToCommit)
        {
            // A null current value is compared without calling an instance method on it. A value
            // equal to the current one raises no events and commits nothing.
            if (object.Equals(_value, newValue))
                return;
            ForceSetValue(newValue, isToCommit);
        }

        protected void ForceSetValue(T newValue)
        {
            ForceSetValue(newValue, true);
        }

        protected void ForceSetValue(T newValue, bool isToCommit)
        {
            // The order is OnChanging with the old value still in place, then assignment, optional
            // commit, then OnChanged.
            T oldValue = _value;
            OnChanging(newValue, oldValue);
            _value = newValue;
            if (isToCommit)
                CommitChange();
            OnChanged(_value, oldValue, isToCommit);
        }

        /// <summary>
        /// Read Only
        /// </summary>
        public virtual T[] Range { get { return _range; } }
        /// <summary>
        /// Read Only
        /// </summary>
        public virtual string Description { get { return _description; } }

        #endregion

        public ConfigurableComponent(IParameterProvider parameterProvider) : base(parameterProvider) { }

        public ConfigurableComponent(IParameterProvider parameterProvider, IConverterFromIEC converter) : base(parameterProvider)
        {
            _IECConverter = converter;
        }


        protected bool LoadValue()
        {
            string tempValue;
            // implemented by derived classes to get the component object value from _parameterProvider
                if (LoadValue(out tempValue))
                {                                // CAUTION: _paremeterProvider has processed tempValue (such as Encrypt, ...)
                    //get driveValue and try to parse it
                    //then parse it.
                    try
                    {
                        T v;
                        // When the text does not parse, _value keeps its previous value and the
                        // status records a parse failure.
                        if (!TryParseValue(tempValue, out v))
                        {
                            _status = ConfigurableComponentStatus.InternalError | ConfigurableComponentStatus.ParseValueFailed;
                            return false;
                        }
                        // Loaded values are not committed back, because they came from the
                        // provider.
                        ForceSetValue(v, false);
                    }
                    catch
                    {
                        _status = ConfigurableComponentStatus.InternalError | ConfigurableComponentStatus.ParseValueFailed;
                        return false;
                    }
                }
                else 
                {
                    return false;
                }
 
            return true;
        }


        public override bool LoadConfigData()
        {
            // Both loads run even when the value load fails, so sub-components are always loaded.
            bool bLoadValue = LoadValue();
            bool bLoadSubComponent = LoadSubComponentsConfigData();
            // Range and description are refreshed only after a successful value load.
            if (bLoadValue)
            {
                string[] range = base.Range;
                if(range!=null)
                   _range = ParseRange(range);
                _description = base.Description;
            }
            //Dirty Code!
            if ((int)_status < (int)ConfigurableComponentStatus.InternalError && !bLoadSubComponent)
            {
                _status = ConfigurableComponentStatus.ParsingFailed | ConfigurableComponentStatus.InternalError;
            }
            return bLoadValue;
        }

        public override bool CommitChange()
        {
            return CommitChange(ConvertValueToString());
        }

        public override bool Update(IConfigurableComponent src, bool bCommit)
        {
            // A source of a different T is rejected and nothing is copied, including base state.
            if (!(src is ConfigurableComponent<T> csrc))
                return (false);
            SetValue(csrc.Value, bCommit);
            base.Update(src, bCommit);
            return (true);
        }


        #region	virtual methods

        /// <summary>
        /// Parse string value and return a value which matches with the displaying value. 
        /// </summary>
        /// <param name="value">As an input paramater.
        /// Usually, The string value may be in a special format depending on the current display settings(such as hex, bin, oct, dec, float, fix)!
        /// </param>
        protected virtual T ParseValue(string value)
        {
            return default(T);
        }

        protected virtual bool TryParseValue(string value, out T result)
        {
            result = default(T);
            return false;
        }

        public virtual void OnChanging(T newValue, T oriValue) { }

        public virtual void OnChanged(T newValue, T oriValue, bool isCommitted) { }

        /// <returns>null value means infinity.</returns>
        protected virtual T[] ParseRange(string[] range)
        {
            return null;
        }

        #endregion
        /// <summary>
        /// Default conversion from IEC integer text to plain decimal text, e.g. an IEC hex literal
        /// becomes its decimal digits.
        /// </summary>
        protected virtual string ConvertFromIECValue(string value)
        {
            IECConverter.GetInteger(value, out var val, out _);
            return val.ToString();
        }

        /// <summary>
        /// Uses the converter given to the constructor, otherwise the platform's default converter.
        /// </summary>
        protected virtual IConverterFromIEC IECConverter => _IECConverter ?? SystemInstances.LanguageModelMgr.GetConverterFromIEC();

        protected virtual string ConvertValueToString()
        {
            return _value.ToString();
        }

    }
}
