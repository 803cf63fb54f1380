/*
 * Stores a function block name and a list of named parameter values, both marked for serialization
 * and deep duplication. Parameters are matched by name with an ordinal, case-sensitive comparison.
 * AddParameterValue first removes any entry with the same name, so each name appears at most once
 * when every addition goes through it. The Params setter can still replace the whole list.
 */
namespace PelreLin.FenlaRex.AxisGroup.AxisGroupObject
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PelreLin.FenlaRex.AxisGroup.Itf;

    [TypeGuid("{E213FC23-1085-4F1D-975F-CCDBB3F76169}")]
    [StorageVersion("1.0.0.1")]
    internal class Kinematic : GenericObject2, IDiaKinematic
    {
        [DefaultSerialization("FBName")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("1.0.0.1")]
        private string _stFBName;

        [DefaultSerialization("Params")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("1.0.0.1")]
        private List<IDiaParameterValue> _params;

        /// <summary>
        /// Leaves both fields null, so Params must be assigned before the parameter methods are
        /// called, or they throw NullReferenceException.
        /// </summary>
        public Kinematic() { }

        public Kinematic(string stFBName) : this()
        {
            // A null or empty name throws ArgumentException, which receives the parameter's name
            // as its message.
            if (string.IsNullOrEmpty(stFBName))
            {
                throw new ArgumentException(nameof(stFBName));
            }

            _stFBName = stFBName;
            _params = new List<IDiaParameterValue>();
        }

        public string FBName
        {
            get { return _stFBName; }
        }

        public List<IDiaParameterValue> Params
        {
            get { return _params; }
            set { _params = value; }
        }

        /// <summary>
        /// Add parameter value.
        /// </summary>
        /// <param name="stName">Parameter name</param>
        /// <param name="id">Parameter id</param>
        /// <param name="stValue">Value</param>
        public void AddParameterValue(string stName, uint id, string stValue)
        {
            if (string.IsNullOrEmpty(stName))
            {
                throw new ArgumentException(nameof(stName));
            }

            // Removing first keeps names unique: adding Ratio with 1 and then Ratio with 2 leaves
            // one Ratio entry holding 2, now at the end of the list.
            this.RemoveParameter(stName);

            IDiaParameterValue newItem = new ParameterValue(stName, id, stValue);
            Params.Add(newItem);
        }

        /// <summary>
        /// Remove parameter value
        /// </summary>
        /// <param name="stName">Parameter name</param>
        /// <returns>True found and removed otherwise false</returns>
        public bool RemoveParameter(string stName)
        {
            // Only the first matching entry is removed.
            var item = (from a in Params where a.Name.Equals(stName,StringComparison.Ordinal) select a).FirstOrDefault();
            if (item == null)
            {
                return false;
            }

            Params.Remove(item);
            return true;
        }

        /// <summary>
        /// Check contains parameter.
        /// </summary>
        /// <param name="stName">Parameter name</param>
        public bool ContainsParameter(string stName)
        {
            // Uses the same case-sensitive match as RemoveParameter.
            var item = (from a in Params where a.Name.Equals(stName, StringComparison.Ordinal) select a).FirstOrDefault();
            return item != null;
        }
    }
}
