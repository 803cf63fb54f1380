/*
 * Describes a reflected property for export. Processing stores the id of the property type. For
 * the public getter and setter it also stores the id of each return type and the ids of their
 * parameter types. The parameter lists stay null, and so out of the JSON, when an accessor is
 * missing or has no parameters.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;

namespace PELTELOR.ElreVia.ScriptEngine.DocuDumper
{
    public class PropertyInfoImpl : MemberInfoImpl<PropertyInfo>
    {
        public PropertyInfoImpl(PropertyInfo memberInfo, TypeInfoImpl parentType) : base(memberInfo, parentType)
        {
        }

        public override string Attributes => _memberInfo.Attributes.ToString();

        internal override void ProcessMemberInfo()
        {
            Type = Root.CheckTypeAndGetId(_memberInfo.PropertyType);
            // GetGetMethod() returns only a public getter; when there is none, null is passed as
            // the return type.
            GetterReturnType = Root.CheckTypeAndGetId(_memberInfo.GetGetMethod()?.ReturnType);
            var getterParameters = _memberInfo.GetGetMethod()?.GetParameters().Select(p => Root.CheckTypeAndGetId(p.ParameterType)).ToList();
            // Only indexers give the getter any parameters; for example, this[int] yields one
            // entry for Int32.
            if (getterParameters != null && getterParameters.Count > 0)
            {
                GetterParameters = getterParameters;
            }

            // A setter's return type is normally void, so this usually holds void's id.
            SetterReturnType = Root.CheckTypeAndGetId(_memberInfo.GetSetMethod()?.ReturnType);
            var setterParameters = _memberInfo.GetSetMethod()?.GetParameters().Select(p => Root.CheckTypeAndGetId(p.ParameterType)).ToList();
            // A setter takes the value as its last parameter. An ordinary property's setter
            // therefore lists one entry, and an indexer's setter lists the index types followed by
            // the value type.
            if (setterParameters != null && setterParameters.Count > 0)
            {
                SetterParameters = setterParameters;
            }
        }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Getter => _memberInfo.GetGetMethod()?.Name;

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string GetterReturnType { get; private set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public IEnumerable<string> GetterParameters { get; private set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Setter => _memberInfo.GetSetMethod()?.Name;

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string SetterReturnType { get; private set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public IEnumerable<string> SetterParameters { get; private set; }
    }
}
