/*
 * Describes reflected fields for export, storing the id of the field's type during processing. The
 * subclass also carries a value fixed at construction, which TypeInfoImpl supplies for static
 * literal fields through GetRawConstantValue.
 */
using System.Reflection;

namespace PELTELOR.ElreVia.ScriptEngine.DocuDumper
{
    public class FieldInfoImpl : MemberInfoImpl<FieldInfo>
    {
        public FieldInfoImpl(FieldInfo memberInfo, TypeInfoImpl parentType) : base(memberInfo, parentType)
        {
        }

        public override string Attributes => _memberInfo.Attributes.ToString();

        internal override void ProcessMemberInfo()
        {
          
            Type = Root.CheckTypeAndGetId(_memberInfo.FieldType);
        }
    }

    public class FieldInfoWithValueImpl : FieldInfoImpl
    {
        public FieldInfoWithValueImpl(FieldInfo memberInfo, TypeInfoImpl parentType, object value) : base(memberInfo, parentType)
        {
            Value = value;
        }

        /// <summary>
        /// For enum constants this is the raw underlying number, for example 2, not the enum member
        /// itself.
        /// </summary>
        public object Value { get; }
    }
}
