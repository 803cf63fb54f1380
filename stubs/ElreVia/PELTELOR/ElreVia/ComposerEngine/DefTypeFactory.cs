// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type DefTypeFactory: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>The composer's types of definition values.</summary>
    public class DefTypeFactory : IDefTypeFactory3
    {
        static readonly IDefType s_qid = new QIdDefType();
        static readonly IDefType s_textListEntry = new TextListEntryDefType();
        static readonly IDefType s_time = new TimeLiteralDefType();
        static readonly IDefType s_id = new IdDefType();
        static readonly IDefType s_literal = new LiteralDefType();
        static readonly IDefType s_string = new StringLiteralDefType();
        static readonly IDefType s_bool = new BoolFlagDefType();
        static readonly IDefType s_instancePath = new InstancePathDefType();

        public IDefType DefTypeQId { get { return s_qid; } }

        public IDefType GetDefTypeTextListEntry() { return s_textListEntry; }

        public IDefType GetDefTypeTimeLiteral() { return s_time; }

        public IDefType GetDefTypeId() { return s_id; }

        public IDefType GetDefTypeLiteral() { return s_literal; }

        public IDefType GetDefTypeStringLiteral() { return s_string; }

        public IDefType GetDefTypeBoolFlag() { return s_bool; }

        public IDefType GetDefTypeInstancePath() { return s_instancePath; }
    }
}
