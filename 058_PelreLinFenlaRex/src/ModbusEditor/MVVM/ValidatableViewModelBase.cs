/*
 * Adds attribute-driven validation to an MVVM Light view model and reports the results through
 * IDataErrorInfo. On first use, reflection collects the public methods of the runtime type that
 * carry PropertyValidateAttribute and groups them by the property name each attribute gives. Each
 * Set overload runs ValidateProperty on the incoming value before it calls the base Set, so
 * _errorMaps already holds the property's message, at most one per property, when change
 * notification is raised. The indexer and Error only read _errorMaps, and SetPropertyUpdate skips
 * validation.
 */
using PelreLin.FenlaRex.ModbusEditor.Attributes;
using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace PelreLin.FenlaRex.ModbusEditor.MVVM
{
    public class ValidatableViewModelBase : ViewModelBase, IDataErrorInfo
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
                // WPF reads an empty string as no error for the column; nothing is validated here,
                // only looked up.
                string errorMessage = string.Empty;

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
                // Joins the messages of all failing properties with newlines; the result is empty
                // when no property has an error.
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
                // The scan runs once per instance, on the first lookup, and the cached map is
                // reused afterwards.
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
                                   // Attributes are read with inherit set to false; if a method
                                   // carries several, only the first one's PropertyName is used.
                                   method = method,
                                   attrs = method.GetCustomAttributes(typeof(PropertyValidateAttribute), false)
                               }
                           where entry.attrs != null && entry.attrs.Any()
                           select new { PropertyName = (entry.attrs.First() as PropertyValidateAttribute).PropertyName, method = entry.method };
                //Get queue only has been added validator then add to _propertyValidators
                if (selevtedQueues.Any())
                {
                    // Grouping lets several methods validate one property: methods A and B both
                    // tagged for Address become one entry, with Address mapped to A and then B.
                    foreach (var item in selevtedQueues.GroupBy(obj => obj.PropertyName))
                    {
                        _propertyValidators.Add(item.Key, item.Select(obj => obj.method));
                    }
                }
                return _propertyValidators;
            }
        }

        protected virtual Dictionary<object, IEnumerable<MethodInfo>> GetPropertyValidateRules(string propertyName)
        {
            Dictionary<object, IEnumerable<MethodInfo>> dictionary = new Dictionary<object, IEnumerable<MethodInfo>>();
            if (ProptertyValidtors.Any() && ProptertyValidtors.ContainsKey(propertyName))
            {
                // The key is the object the validators are invoked on, here always this; with no
                // validators the result is empty and ValidateProperty does nothing.
                dictionary.Add(this, ProptertyValidtors[propertyName]);
            }

            return dictionary;
        }

        protected bool Set<T>(Expression<Func<T>> propertyExpression, ref T field, T newValue, bool broadcast)
        {
            // Broadcast goes through the base Set; validation comes first, so the change
            // notification reads the new error state, whether or not the value changed.
            ValidateProperty(GetPropertyName(propertyExpression), newValue);
            var result = base.Set(propertyExpression, ref field, newValue, broadcast);

            return result;
        }

        /// <summary>
        /// Omitting newValue validates and stores default(T); propertyName defaults to the calling
        /// member's name.
        /// </summary>
        protected bool Set<T>(ref T field, T newValue = default, bool broadcast = false, [CallerMemberName] string propertyName = null)
        {
            ValidateProperty(propertyName, newValue);
            var result = base.Set(ref field, newValue, broadcast, propertyName);

            return result;
        }

        protected bool Set<T>(string propertyName, ref T field, T newValue = default, bool broadcast = false)
        {
            ValidateProperty(propertyName, newValue);
            var result = base.Set(propertyName, ref field, newValue, broadcast);

            return result;
        }

        protected bool SetPropertyUpdate<T>(ref T property, T value, string propertyName)
        {
            // Calls base.Set directly, so no validator runs and any old error entry stays; the
            // extra notification fires even when the value is unchanged.
            var result = base.Set(ref property, value, propertyName);
            RaisePropertyChanged(propertyName);

            return result;
        }

        internal void ValidateProperty<T>(string propertyName, T newValue)
        {
            //Get attrbute's rule list from current model
            foreach (var item in GetPropertyValidateRules(propertyName))
            {
                // A validator is used only if it returns string and takes exactly one parameter
                // whose type is exactly T, the caller's static type; with an int field, a
                // validator taking long or object is skipped.
                foreach (var method in item.Value)
                {
                    // Validator must has one parameter to validate
                    if (method.ReturnType == typeof(string) && method.GetParameters().Count() == 1 && method.GetParameters()[0].ParameterType == typeof(T))
                    {
                        // Returning null or an empty string means the value passed this validator.
                        var invokeResult = (string)method.Invoke(item.Key, new object[] { newValue });

                        if (!string.IsNullOrEmpty(invokeResult))
                        {
                            if (_errorMaps.ContainsKey(propertyName))
                                _errorMaps[propertyName] = invokeResult;
                            else
                                _errorMaps.Add(propertyName, invokeResult);

                            // The first failing validator decides the message; later validators
                            // for the property do not run.
                            break;
                        }
                        else
                        {
                            // A pass removes any stored message, so the final state is the first
                            // failure's message or none; if no validator matched by type, the old
                            // entry is kept.
                            if (_errorMaps.ContainsKey(propertyName))
                                _errorMaps.Remove(propertyName);
                        }
                    }
                }

            }
        }
    }
}
