/*
 * Gives an MvvmLight view model IDataErrorInfo validation. Public methods carrying
 * PropertyValidateAttribute are collected once by reflection and grouped by property name. Each
 * Set overload first passes the incoming value to ValidateProperty, which stores or removes that
 * property's message in _errorMaps, and then calls the base Set with the broadcast flag unchanged.
 * The indexer and Error expose the stored messages to bindings.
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
    public class ValidatableViewModelBase : ViewModelBase, IDataErrorInfo
    {
        /// <summary>
        /// Maps a property name to the latest error message written by ValidateProperty.
        /// </summary>
        protected Dictionary<string, string> _errorMaps = new Dictionary<string, string>();
        protected Dictionary<string, IEnumerable<MethodInfo>> _propertyValidators;
        /// <summary>
        /// A property missing from the map reads as an empty string, not null.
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
            // All stored messages joined by newlines, or an empty string when none are stored.
            get { return String.Join("\n", _errorMaps.Values); }
        }

        protected virtual Dictionary<string, IEnumerable<MethodInfo>> ProptertyValidtors
        {
            get
            {
                // If have all validator rule, return immediately
                if (_propertyValidators != null)
                    return _propertyValidators;


                // Created on first access and reused afterwards. Only public methods are scanned,
                // and each contributes under the PropertyName of its first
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
                        _propertyValidators.Add(grps.Key,
                                                from obj in grps
                                                select obj.method);
                    }
                }


                return _propertyValidators;

            }
        }

        /// <summary>
        /// Keys are the targets the validators are invoked on, only this here. The dictionary is
        /// empty when propertyName has no validators.
        /// </summary>
        protected virtual Dictionary<object, IEnumerable<MethodInfo>> GetPropertyValidateRules(string propertyName)
        {
            var result = new Dictionary<object, IEnumerable<MethodInfo>>();

            if (ProptertyValidtors.Any() && ProptertyValidtors.ContainsKey(propertyName))
                result.Add(this, ProptertyValidtors[propertyName]);

            return result;
        }


        protected bool Set<T>(Expression<Func<T>> propertyExpression, ref T field, T newValue, bool broadcast)
        {
            // Validating before the base Set records the error even when the value equals the
            // field and nothing is stored.
            ValidateProperty(GetPropertyName(propertyExpression), newValue);

            return base.Set(propertyExpression, ref field, newValue, broadcast);
        }

        protected bool Set<T>(ref T field, T newValue = default(T), bool broadcast = false, [CallerMemberName]string propertyName = null)
        {
            // Because of the defaults, a call that omits newValue validates and stores default(T).
            ValidateProperty(propertyName, newValue);

            return base.Set(ref field, newValue, broadcast, propertyName);
        }


        protected bool Set<T>(string propertyName, ref T field, T newValue = default(T), bool broadcast = false)
        {
            ValidateProperty(propertyName, newValue);

            return base.Set(propertyName, ref field, newValue, broadcast);
        }

        protected bool SetPropertyUpdate<T>(ref T property, T value, string propertyName)
        {
            // Validation runs here, before the value is stored.
            ValidateProperty(propertyName, value);
            var result = Set(ref property, value, propertyName);

            // After Set the field normally holds a value equal to value, so this check passes and
            // PropertyChanged is raised even when Set found no change.
            if (EqualityComparer<T>.Default.Equals(property, value))
            {
                RaisePropertyChanged(propertyName);
            }
            return result;
        }

        /// <summary>
        /// Perform property value validation.  If property set failed, its error massage will be saved.  
        /// Otherwise, the saved error massage is removed.  Error massage can be accessed via indexor.
        /// </summary>
        /// <param name="propertyName">name of property being validated.</param>
        /// <param name="newValue">value of property being set.</param>
        public void ValidateProperty<T>(string propertyName, T newValue)
        {
            // Public, so callers can validate a value for a property without setting it.
            var validatorMethods = GetPropertyValidateRules(propertyName);
            foreach (var instanceMethodPair in validatorMethods)
            {
                foreach (var method in instanceMethodPair.Value)
                {
                    // A validator is called only if it returns string and has one parameter whose
                    // type is exactly T. For example, a validator taking int is skipped when T is
                    // int?.
                    if (method.ReturnType == typeof(String) &&
                        method.GetParameters().Count() == 1 &&
                        method.GetParameters()[0].ParameterType == typeof(T) )
                    {
                        var errorMassage = (string)method.Invoke(instanceMethodPair.Key, new object[] { newValue });

                        // A non-empty message is saved and ends the loop over this instance's
                        // validators, so later ones do not run. An empty or null message removes
                        // the entry. Example: if Age's validators return "" and then "Must be
                        // positive", the stored message for Age becomes "Must be positive".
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
