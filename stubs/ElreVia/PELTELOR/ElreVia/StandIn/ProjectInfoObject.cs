// Stand-in of the host (IDE core) type ProjectInfoObject: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectInfoObject;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The host's project information object (a project's title, version, company, ... and other properties by
    /// name), created by its type guid; a project holds it under the object guid <see cref="ObjectGuid"/>.
    /// Its properties are stored with it.
    /// </summary>
    [TypeGuid("{085AFE48-C5D8-4ea5-AB0D-B35701FA6009}")]
    public class ProjectInfoObject : GenericObject2, IProjectInfoObject4
    {
        /// <summary>The object guid of the project information object in every project.</summary>
        public static readonly Guid ObjectGuid = new Guid("{11C0FC3A-9BCF-4dd8-AC38-EFB93363E521}");

        [DefaultSerialization("Values")]
        Dictionary<string, object> _values = new Dictionary<string, object>();

        [DefaultSerialization("GeneratePropertyAccessorFunctions")]
        bool _bGeneratePropertyAccessorFunctions;

        public IMetaObject MetaObject { get; set; }

        /// <summary>The value of the property; null when it is not set.</summary>
        public object GetValue(string stKey)
        {
            object value;
            return stKey != null && _values.TryGetValue(stKey, out value) ? value : null;
        }

        /// <summary>Sets the property; null removes it.</summary>
        public void PutValue(string stKey, object value)
        {
            if (stKey == null)
                throw new ArgumentNullException("stKey");
            if (value == null)
                _values.Remove(stKey);
            else
                _values[stKey] = value;
        }

        public bool ContainsValue(string stKey)
        {
            return stKey != null && _values.ContainsKey(stKey);
        }

        public bool GeneratePropertyAccessorFunctions
        {
            get { return _bGeneratePropertyAccessorFunctions; }
            set { _bGeneratePropertyAccessorFunctions = value; }
        }

        /// <summary>A copy with its own property table.</summary>
        public override object Clone()
        {
            var clone = (ProjectInfoObject)base.Clone();
            clone._values = new Dictionary<string, object>(_values);
            clone.MetaObject = null;
            return clone;
        }
    }
}
