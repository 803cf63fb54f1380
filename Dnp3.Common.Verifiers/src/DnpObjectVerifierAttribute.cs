// Missing vendor code (Dnp3.Common.Verifiers), written for this build from its callers (071's qualifier and static-object
// verifiers); not the vendor's own file. Compiled into 071_Dnp3Client.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CodeBase.DeviceBinding;
using PELTELOR.ElreVia.Core.Messages;

namespace Dnp3.Common.Verifiers
{
    /// <summary>
    /// A verifier of allowed values by key: <see cref="AddConstraint"/> lists the values allowed for a key; a key
    /// without a constraint allows every value. A value outside its key's list fails with an error that denies saving;
    /// the messages are the given formats with {0} the key and {1} the value.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public abstract class DnpObjectVerifierAttribute : Attribute, IDeviceVerifier
    {
        private readonly Dictionary<string, object[]> constraints = new Dictionary<string, object[]>(StringComparer.OrdinalIgnoreCase);

        public string FullMessage { get; protected set; }

        public string ShortMessage { get; protected set; }

        public Severity Severity { get; protected set; }

        public bool IsDeniedSave { get; protected set; }

        public abstract bool Verifier(IDeviceBinding deviceBinding);

        protected void AddConstraint<T>(string key, IEnumerable<T> allowedValues)
        {
            constraints[key] = allowedValues.Cast<object>().ToArray();
        }

        protected bool Verifier(string key, object value, string fullMessageFormat, string shortMessageFormat)
        {
            if (key == null || !constraints.TryGetValue(key, out object[] allowed) || allowed.Contains(value))
            {
                return true;
            }

            FullMessage = string.Format(CultureInfo.InvariantCulture, fullMessageFormat ?? string.Empty, key, value);
            ShortMessage = string.Format(CultureInfo.InvariantCulture, shortMessageFormat ?? string.Empty, key, value);
            Severity = Severity.Error;
            IsDeniedSave = true;
            return false;
        }
    }
}
