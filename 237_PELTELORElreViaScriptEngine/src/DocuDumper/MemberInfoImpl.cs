/*
 * Base for exported type members. The non-generic level names the element with
 * Root.GetUniqueMemberName and requires an Attributes string. The generic level keeps the
 * reflected member and the owning TypeInfoImpl, and registers itself with Root. Its sealed
 * ProcessElement fills InheritedFrom and then calls ProcessMemberInfo, where each member kind sets
 * Type.
 */
using System;
using System.Reflection;
using PELTELOR.ElreVia.ScriptEngine.DocuDumper;
using Newtonsoft.Json;

namespace PELTELOR.ElreVia.ScriptEngine.DocuDumper
{
    public abstract class MemberInfoImpl : Element
    {
        protected MemberInfoImpl(Root root, MemberInfo memberInfo) : base(root, root.GetUniqueMemberName(memberInfo), memberInfo)
        {

        }

        public abstract string Attributes { get; }
    }
    public abstract class MemberInfoImpl<TMemberInfo> : MemberInfoImpl where TMemberInfo : MemberInfo
    {
        protected readonly TMemberInfo _memberInfo;
        protected readonly TypeInfoImpl _parentType;

        protected MemberInfoImpl(TMemberInfo memberInfo, TypeInfoImpl parentType) : base(parentType.Root, memberInfo)
        {
            if (memberInfo == null) throw new ArgumentNullException(nameof(memberInfo));
            if (parentType == null) throw new ArgumentNullException(nameof(parentType));

            _memberInfo = memberInfo;
            _parentType = parentType;

            Root.RegisterForProcessing(this);
        }

        public override string Name => _memberInfo.Name;
        public string MemberType => _memberInfo.MemberType.ToString();
        public string Type { get; protected set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string InheritedFrom { get; private set; }

        internal sealed override void ProcessElement()
        {
            var memberInheritedFromType = _memberInfo.DeclaringType;
            // A member declared on another class records that class's id. For example, an
            // inherited public ToString has Object as its DeclaringType. Members declared on the
            // parent type itself leave InheritedFrom null, so it is left out of the JSON.
            if (memberInheritedFromType != null && memberInheritedFromType != _parentType._type)
            {
                InheritedFrom = Root.CheckTypeAndGetId(memberInheritedFromType);
            }

            ProcessMemberInfo();
        }

        /// <summary>
        /// Subclasses add their kind-specific data here, because ProcessElement is sealed.
        /// </summary>
        internal abstract void ProcessMemberInfo();
    }
}
