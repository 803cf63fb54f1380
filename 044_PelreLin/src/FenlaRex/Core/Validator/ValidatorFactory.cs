/*
 * Finds every plug-in type registered under the IValidator interface, creates one instance of each
 * and keeps them in a static map that all factory instances share. Creating a factory triggers the
 * one-time load, and every query afterwards only reads the map. Validators can be picked by how
 * well they match a device identification, ranked by that match, or filtered by type. The
 * node-aware lookup falls back to the slave validator when nothing matches and the node's parent
 * is a master node.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using System.Collections.Generic;
using PelreLin.FenlaRex.Core.Interface;
using PELTELOR.ElreVia.Core.Application;
using static PelreLin.FenlaRex.Core.APEnvironment;

namespace PelreLin.FenlaRex.Core.Validator
{
    [TypeGuid("{ADD2F3F1-E90E-478D-98A3-ED5679186353}")]
    public class ValidatorFactory : IValidatorFactory
    {
        /// <summary>
        /// Static, so the plug-in scan runs once per process however many factories are built. It
        /// is set before loading, so a load that fails part way is never retried.
        /// </summary>
        private static bool _initialized = false;
        private static Dictionary<Guid, IValidator> _validatorMap = new Dictionary<Guid, IValidator>();

        public ValidatorFactory()
        {
            Initialize();
        }

        public IList<IValidator> GetValidators(IDeviceIdentification id)
        {
            var list = new List<IValidator>();
            foreach (var validator in _validatorMap)
            {
                // Keeps only validators reporting a match above Unknown, in map enumeration order.
                if (validator.Value.GetMatch(id) > MatchCode.Unknown)
                {
                    list.Add(validator.Value);
                }
            }
            return list;
        }

        public IList<IValidator> GetValidators(IDeviceIdentification id, IPSNode node)
        {
            if (node == null)
                throw new ArgumentNullException("node");

            var list = GetValidators(id);
            if (list.Count == 0 && FieldbusHelper.IsMasterNode(node.ParentNode))
            {
                // The key check avoids a KeyNotFoundException when the slave validator plug-in did
                // not load.
                if (_validatorMap.ContainsKey(SlaveValidator.TYPE_GUID))
                {
                    list.Add(_validatorMap[SlaveValidator.TYPE_GUID]);
                }
            }
            return list;
        }

        public IList<T> GetDescendValidators<T>(IDeviceIdentification id) where T : class, IValidator
        {
            List<T> validators = new List<T>();
            foreach (var validator in _validatorMap)
            {
                var tValidator = validator.Value as T;
                if (tValidator != null)
                {
                    MatchCode matchCode = tValidator.GetMatch(id);
                    if (matchCode > MatchCode.Unknown)
                    {
                        // Keeps the list sorted by descending match: a new validator goes before
                        // the first one with a lower code, so equal codes stay in discovery order.
                        // For codes 3 and 1, a new 2 is inserted at index 1.
                        int index = validators.FindIndex(item => item.GetMatch(id) < matchCode);
                        if (index == -1)
                        {
                            validators.Add(tValidator);
                        }
                        else
                        {
                            validators.Insert(index, tValidator);
                        }
                    }
                }
            }
            return validators;
        }

        public IList<T> GetValidators<T>() where T : class, IValidator
        {
            var list = new List<T>();
            foreach (var validator in _validatorMap)
            {
                // No match filtering happens here, so every loaded validator of type T is
                // returned.
                if (validator.Value is T)
                {
                    list.Add((validator.Value) as T);
                }
            }
            return list;
        }

        private void Initialize()
        {
            if (_initialized == true)
            {
                return;
            }

            _initialized = true;

            // Each type guid becomes the map key. A failing CreateInstance, or a duplicate key
            // from Add, is caught so later plug-ins still load. Null instances are skipped.
            foreach (var validatorGuid in ComponentManager.Singleton.PlugInCache.GetTypes(typeof(IValidator).FullName, null))
            {
                try
                {
                    var validator = ComponentManager.Singleton.CreateInstance<IValidator>(validatorGuid);
                    if (validator != null)
                    {
                        _validatorMap.Add(validatorGuid, validator);
                    }
                }
                catch { }
            }
        }
    }
}
