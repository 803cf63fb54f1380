/*
 * Describes a reflected event for export. Processing records the id of its handler delegate type,
 * and the two accessor properties name its public add and remove methods.
 */
using System.Reflection;

namespace PELTELOR.ElreVia.ScriptEngine.DocuDumper
{
    public class EventInfoImpl : MemberInfoImpl<EventInfo>
    {
        public EventInfoImpl(EventInfo memberInfo, TypeInfoImpl parentType) : base(memberInfo, parentType)
        {

        }

        public override string Attributes => _memberInfo.Attributes.ToString();

        internal override void ProcessMemberInfo()
        {
            Type = Root.CheckTypeAndGetId(_memberInfo.EventHandlerType);
        }

        /// <summary>
        /// GetAddMethod without arguments returns only a public accessor.
        /// </summary>
        public string Adder => _memberInfo.GetAddMethod().Name;
        public string Remover => _memberInfo.GetRemoveMethod().Name;
    }
}
