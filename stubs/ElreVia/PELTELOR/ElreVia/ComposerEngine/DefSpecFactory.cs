// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type DefSpecFactory: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>Creates the specifications of sections and definitions.</summary>
    public class DefSpecFactory : IDefSpecFactory3
    {
        readonly DefTypeFactory _types = new DefTypeFactory();

        public ISecSpec CreateSecSpec(string stName, bool bRequired, IEnumerable<string> flags, bool bMultiple, IEnumerable<IEntrySpec> entries, SecCheck check)
        {
            return new SecSpec(stName, bRequired, flags, bMultiple, entries, check);
        }

        /// <summary>The section of <see cref="CreateSecSpec(string, bool, IEnumerable{string}, bool, IEnumerable{IEntrySpec}, SecCheck)"/>; the stand-in shows no help.</summary>
        public ISecSpec CreateSecSpec(string stName, bool bRequired, IEnumerable<string> flags, bool bMultiple, string stHelpUrl, IEnumerable<IEntrySpec> entries, SecCheck check)
        {
            return new SecSpec(stName, bRequired, flags, bMultiple, entries, check);
        }

        public IDefSpec CreateDefSpec(string stName, bool bRequired, IList<string> flags, IDefType type)
        {
            return new DefSpec(stName, bRequired, flags, type);
        }

        public IDefSpec CreateDefSpecFBVar(string stName, bool bRequired, IList<string> flags)
        {
            return new DefSpec(stName, bRequired, flags, _types.GetDefTypeInstancePath());
        }

        public IDefSpec CreateDefSpecText(string stName, bool bRequired, IList<string> flags)
        {
            return new DefSpec(stName, bRequired, flags, _types.GetDefTypeTextListEntry());
        }

        /// <summary>The tokens of the text (positions in no project), ended by the end of input.</summary>
        public IParserArgs CreateParserArgs(string stText)
        {
            var errors = new List<string>();
            List<MToken> tokens = MTokenizer.Read(stText, errors);
            var messages = new List<IMsg>();
            foreach (string stError in errors)
                messages.Add(new Msg(ELogSeverity.Error, stError, null));
            return new ParserArgs(tokens, messages, -1, System.Guid.Empty);
        }
    }
}
