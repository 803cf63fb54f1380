/*
 * Adds IDataErrorInfo validation to an MvvmLight observable object. Public methods marked with
 * PropertyValidateAttribute are found by reflection once and grouped by property name. Every Set
 * overload passes the incoming value to ValidateProperty before calling the base Set, and
 * ValidateProperty records or clears a message in _errorMaps. Bindings read those messages back
 * through the indexer and Error.
 */
using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace PelreLin.FenlaRex.ControlLib
{
    public class ValidatableObservableObject : ObservableObject, IDataErrorInfo
    {
        /// <summary>
        /// Maps a property name to the latest error message written by ValidateProperty.
        /// </summary>
        protected Dictionary<string, string> _errorMaps = new Dictionary<string, string>();
        protected Dictionary<string, IEnumerable<MethodInfo>> _propertyValidators;
        /// <summary>
        /// A property with no stored error reads as an empty string rather than null.
        /// </summary>
        public virtual string this[string columnName]
        {
            get
            {
                var result = String.Empty;

                if (_errorMaps.ContainsKey(columnName))
                    result = _errorMaps[columnName];
                
                return result;
            }
        }

        public string Error
        {
            // Joins every stored message with newlines, giving an empty string when there are
            // none.
            get { return String.Join("\n", _errorMaps.Values); }
        }

        protected virtual Dictionary<string, IEnumerable<MethodInfo>> ProptertyValidtors
        {
            get
            {
                // If have all validator rule, return immediately
                if (_propertyValidators != null)
                    return _propertyValidators;


                // Built on first access and cached, so later calls reuse the same map. Only public
                // methods are scanned, and each one is filed under the PropertyName of its first
                // PropertyValidateAttribute.
                _propertyValidators = new Dictionary<string, IEnumerable<MethodInfo>>();

                var validatorPairs = from method in GetType().GetMethods()
                                     let attrs = method.GetCustomAttributes(typeof(PropertyValidateAttribute), false)
                                     where attrs != null && attrs.Any()
                                     select new
                                     {
                                         PropertyName = ((PropertyValidateAttribute)attrs.First()).PropertyName,
                                         method
                                     };

                if (validatorPairs.Any())
                {
                    foreach (var grps in from obj in validatorPairs
                                         group obj by obj.PropertyName)
                    {
                        // Validators sharing a PropertyName go under one key; for example, two
                        // methods marked for Name give one entry holding both.
                        _propertyValidators.Add(grps.Key,
                                                from obj in grps
                                                select obj.method);
                    }
                }


                return _propertyValidators;

            }
        }

        protected virtual Dictionary<object, IEnumerable<MethodInfo>> GetPropertyValidateRules(string propertyName)
        {
            // Keys are the objects the validators are invoked on, only this here. When the
            // property has no validators the dictionary is empty, and ValidateProperty then
            // changes nothing.
            var result = new Dictionary<object, IEnumerable<MethodInfo>>();

            if (ProptertyValidtors.Any() && ProptertyValidtors.ContainsKey(propertyName))
                result.Add(this, ProptertyValidtors[propertyName]);

            return result;
        }

        protected bool Set<T>(ref T field, T newValue, [CallerMemberName]string propertyName = null)
        {
            // Validation runs before the base Set, so the error is recorded even when the value
            // equals the field and nothing is stored.
            ValidateProperty(propertyName, newValue);

            return base.Set(ref field, newValue, propertyName);
        }

        protected bool Set<T>(string propertyName, ref T field, T newValue)
        {
            ValidateProperty(propertyName, newValue);

            return base.Set(propertyName, ref field, newValue);
        }

        protected bool Set<T>(Expression<Func<T>> propertyExpression, ref T field, T newValue)
        {
            ValidateProperty(GetPropertyName(propertyExpression), newValue);

            return base.Set(propertyExpression, ref field, newValue);
        }

        protected bool SetPropertyUpdate<T>(ref T property, T value, string propertyName)
        {
            // Goes through the validating Set above, then raises PropertyChanged once more
            // unconditionally, so listeners are notified even when the value did not change.
            var result = Set(ref property, value, propertyName);

            RaisePropertyChanged(propertyName);
            return result;
        }

        /// <summary>
        /// Perform property value validation.  If property set failed, its error massage will be saved.  
        /// Otherwise, the saved error massage is removed.  Error massage can be accessed via indexor.
        /// </summary>
        /// <param name="propertyName">name of property being validated.</param>
        /// <param name="newValue">value of property being set.</param>
        protected void ValidateProperty<T>(string propertyName, T newValue)
        {
            var validatorMethods = GetPropertyValidateRules(propertyName);
            foreach (var instanceMethodPair in validatorMethods)
            {
                foreach (var method in instanceMethodPair.Value)
                {
                    // A validator is called only if it returns string and takes exactly one
                    // parameter of type T. T is the compile-time type, so with T as object a
                    // validator taking string is skipped.
                    if (method.ReturnType == typeof(String) &&
                        method.GetParameters().Count() == 1 &&
                        method.GetParameters()[0].ParameterType == typeof(T) )
                    {
                        var errorMassage = (string)method.Invoke(instanceMethodPair.Key, new object[] { newValue });
                        // The first non-empty message is stored, and the break skips this
                        // instance's remaining validators. An empty or null result removes any
                        // stored error. With validators A then B: if A passes and B returns "Too
                        // long", the error is "Too long"; if A fails, B never runs.
                        if (!String.IsNullOrEmpty(errorMassage))
                        {
                            if (_errorMaps.ContainsKey(propertyName))
                            {
                                _errorMaps[propertyName] = errorMassage;
                                break;
                            }
                            else
                            {
                                _errorMaps.Add(propertyName, errorMassage);
                                break;
                            }
                        }
                        else
                        {
                            if (_errorMaps.ContainsKey(propertyName))
                                _errorMaps.Remove(propertyName);
                        }
                    }
                }
            }
        }





    }
}
