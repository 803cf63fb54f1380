/*
 * Describes a reflected method. Processing stores the id of the return type and wraps the return
 * parameter for non-void methods. It then adds one ParameterInfoImpl per declared parameter, in
 * declaration order, and copies each default value that reflection reports.
 */
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;

namespace PELTELOR.ElreVia.ScriptEngine.DocuDumper
{
    public class MethodInfoImpl : MemberInfoImpl<MethodInfo>
    {
        public List<ParameterInfoImpl> Parameters { get; } = new List<ParameterInfoImpl>();

        public MethodInfoImpl(MethodInfo memberInfo, TypeInfoImpl parentType) : base(memberInfo, parentType)
        {

        }

        public override string Attributes => _memberInfo.Attributes.ToString();

        internal override void ProcessMemberInfo()
        {
            // the return value:
            Type = Root.CheckTypeAndGetId(_memberInfo.ReturnType);
            // Void methods leave ReturnValue null.
            if (_memberInfo.ReturnParameter != null && _memberInfo.ReturnType != typeof(void))
            {
                ReturnValue = new ParameterInfoImpl(Root, _memberInfo.ReturnParameter);
            }

            // the actual parameters
            foreach (var parameterInfo in _memberInfo.GetParameters())
            {
                var newParam = new ParameterInfoImpl(Root, parameterInfo);

                // Reflection reports DBNull.Value when a parameter has no default. In that case
                // DefaultValue keeps its initial value, which the serializer omits.
                if (parameterInfo.DefaultValue != System.DBNull.Value)
                {
                    newParam.DefaultValue = parameterInfo.DefaultValue;
                }
                else if (parameterInfo.RawDefaultValue != System.DBNull.Value) {
                    newParam.DefaultValue = parameterInfo.DefaultValue;
                }
                Parameters.Add(newParam);
            }
        }

        public ParameterInfoImpl ReturnValue { get; private set; }
    }
}
