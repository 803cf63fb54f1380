using GalaSoft.MvvmLight;
using System.ComponentModel;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Linq.Expressions;
using System.Reflection;
using System.Linq;
using PelreLin.FenlaRex.ModbusEditor.Attributes;

namespace PelreLin.FenlaRex.ModbusEditor.MVVM
{
    /// <summary>
    /// Base for observable models that validate on set. A public method marked with
    /// PropertyValidateAttribute, returning string and taking one argument of the property's type,
    /// acts as a rule for the named property; a non-empty return is the error text.
    /// </summary>
    public class ValidatableObservableObject : ObservableObject, IDataErrorInfo
    {
        /// <summary>
        /// Cache properties with validation rules
        /// </summary>
        protected Dictionary<string, IEnumerable<MethodInfo>> _propertyValidators;

        /// <summary>
        /// IDataErrorInfo implementation
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public virtual string this[string columnName]
        {
            get
            {
                string errorMessage = string.Empty;

                // A property with no recorded error yields an empty string, which WPF treats as
                // valid.
                if (_errorMaps.ContainsKey(columnName))
                {
                    errorMessage = _errorMaps[columnName];
                }
                return errorMessage;
            }
        }

        /// <summary>
        ///  IDataErrorInfo implementation
        /// </summary>
        public string Error
        {
            get
            {
                // Joins every current error with newlines; empty when no property has an error.
                return string.Join("\n", _errorMaps.Values);
            }
        }

        /// <summary>
        /// Map validation rule to field ( _errorMaps )
        /// </summary>
        protected Dictionary<string, string> _errorMaps = new Dictionary<string, string>();

        /// <summary>
        /// Cache validtors withs "PropertyName" as key, "Validate *rule" as value
        /// </summary>
        protected virtual Dictionary<string, IEnumerable<MethodInfo>> ProptertyValidtors
        {
            get
            {
                // Rules are found by reflection once per instance and cached; methods added later
                // are not picked up.
                if (_propertyValidators != null)
                {
                    return _propertyValidators;
                }

                _propertyValidators = new Dictionary<string, IEnumerable<MethodInfo>>();
                //Get Attributes which has been added to method by search property name
                var selevtedQueues =
                       from entry in
                               from method in GetType().GetMethods()
                               select new
                               {
                                   // GetMethods returns public methods only, so a non-public
                                   // validator is never found.
                                   method = method,
                                   attrs = method.GetCustomAttributes(typeof(PropertyValidateAttribute), false)
                               }
                           where entry.attrs != null && entry.attrs.Any()
                           select new { PropertyName = (entry.attrs.First() as PropertyValidateAttribute).PropertyName, method = entry.method };
                //Get queue only has been added validator then add to _propertyValidators
                if (selevtedQueues.Any())
                {
                    foreach (var item in selevtedQueues.GroupBy(obj => obj.PropertyName))
                    {
                        // The grouped sequence is stored lazily and is re-enumerated on each
                        // validation.
                        _propertyValidators.Add(item.Key, item.Select(obj => obj.method));
                    }
                }
                return _propertyValidators;
            }
        }

        /// <summary>
        /// Get Property's validation rule by property name
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        protected virtual Dictionary<object, IEnumerable<MethodInfo>> GetPropertyValidateRules(string propertyName)
        {
            Dictionary<object, IEnumerable<MethodInfo>> dictionary = new Dictionary<object, IEnumerable<MethodInfo>>();
            if (ProptertyValidtors.Any() && ProptertyValidtors.ContainsKey(propertyName))
            {
                // Keyed by this instance so ValidateProperty can invoke the rules on it; overrides
                // may key by another target.
                dictionary.Add(this, ProptertyValidtors[propertyName]);
            }

            return dictionary;
        }

        /// <summary>
        /// Use for property and validate
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="field"></param>
        /// <param name="newValue"></param>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        protected bool Set<T>(ref T field, T newValue, [CallerMemberName] string propertyName = null)
        {
            // Validation runs before the change notification, and even when the base Set reports
            // no change, so an unchanged value is still re-checked.
            ValidateProperty(propertyName, newValue);
            var result = base.Set(ref field, newValue, propertyName);

            return result;
        }

        /// <summary>
        /// Use for property and validate
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="propertyName"></param>
        /// <param name="field"></param>
        /// <param name="newValue"></param>
        /// <returns></returns>
        protected bool Set<T>(string propertyName, ref T field, T newValue)
        {
            ValidateProperty(propertyName, newValue);
            var result = base.Set(propertyName, ref field, newValue);

            return result;
        }

        /// <summary>
        /// Use for property and validate
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="propertyExpression"></param>
        /// <param name="field"></param>
        /// <param name="newValue"></param>
        /// <returns></returns>
        protected bool Set<T>(Expression<Func<T>> propertyExpression, ref T field, T newValue)
        {
            // The name comes from the expression, not from the caller, so it must point at the
            // property being set.
            ValidateProperty(GetPropertyName<T>(propertyExpression), newValue);
            var result = base.Set(propertyExpression, ref field, newValue);

            return result;
        }

        protected bool SetPropertyUpdate<T>(ref T property, T value, string propertyName)
        {
            var result = Set(ref property, value, propertyName);
            // Raises PropertyChanged a second time after Set, so bindings re-read the error text
            // even when the value did not change.
            RaisePropertyChanged(propertyName);

            return result;
        }

        internal void ValidateProperty<T>(string propertyName, T newValue)
        {
            //Get attrbute's rule list from current model
            foreach (var item in GetPropertyValidateRules(propertyName))
            {
                foreach (var method in item.Value)
                {
                    // Validator must has one parameter to validate
                    if (method.ReturnType == typeof(string) && method.GetParameters().Count() == 1 && method.GetParameters()[0].ParameterType == typeof(T))
                    {
                        var invokeResult = (string)method.Invoke(item.Key, new object[] { newValue });

                        if (!string.IsNullOrEmpty(invokeResult))
                        {
                            // Only the first failing rule's message is kept; the break leaves
                            // later rules unchecked.
                            if (_errorMaps.ContainsKey(propertyName))
                                _errorMaps[propertyName] = invokeResult;
                            else
                                _errorMaps.Add(propertyName, invokeResult);

                            break;
                        }
                        else
                        {
                            // A passing rule clears the property's error, so with several rules a
                            // later pass after an earlier pass is harmless, but rule order decides
                            // which failure is shown.
                            if (_errorMaps.ContainsKey(propertyName))
                                _errorMaps.Remove(propertyName);
                        }
                    }
                }

            }
        }
    }
}
