// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type MDeclAnalyser: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>
    /// Analyses a module declaration against the sections of the loaded composer extensions: a top section
    /// <c>prefix.Name</c> is the section Name of the extension of that prefix. Each definition's value is read by the
    /// type of its specification; unknown entries, missing required ones and repeats of single ones are errors. Then the
    /// checks of the sections (inner ones first) and those of the extensions' declaration specs run.
    /// </summary>
    public static class MDeclAnalyser
    {
        public static void Analyse(MDecl decl, int nProj, Guid objectGuid, IList<IMsg> messages)
        {
            var ci = new ComposerCompileInfo();
            var args = new AnalyzerArgs(messages, ci);
            if (decl.ImplementedByName != null)
            {
                decl.ImplementedBy = ci.FindDeclaration(nProj, objectGuid, decl.ImplementedByName);
                if (decl.ImplementedBy == null)
                    messages.Add(new Msg(ELogSeverity.Error, string.Format("The function block '{0}' that implements the module is not found.", decl.ImplementedByName), decl.DeclSyn.Pos));
            }
            var usedSpecs = new List<IDeclSpec>();
            var counts = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            foreach (Sec sec in decl.SectionList)
            {
                string stName = sec.SecSyn.Name;
                int nDot = stName.IndexOf('.');
                IComposerExtension2 extension = nDot < 0 ? null : ComposerExtensions.All.OfType<IComposerExtension2>()
                    .FirstOrDefault(e => string.Equals(e.ExtensionPrefix, stName.Substring(0, nDot), StringComparison.OrdinalIgnoreCase));
                IDeclSpec declSpec = extension == null ? null : extension.DeclSpec;
                SecSpec spec = declSpec == null || declSpec.SecSpecs == null ? null : declSpec.SecSpecs.OfType<SecSpec>()
                    .FirstOrDefault(s => string.Equals(s.Name, stName.Substring(nDot + 1), StringComparison.OrdinalIgnoreCase));
                if (spec == null)
                {
                    messages.Add(new Msg(ELogSeverity.Error, string.Format("Unknown section '{0}'.", stName), sec.SecSyn.Pos));
                    continue;
                }
                if (!usedSpecs.Contains(declSpec))
                    usedSpecs.Add(declSpec);
                counts[stName] = counts.ContainsKey(stName) ? counts[stName] + 1 : 1;
                if (counts[stName] == 2 && !spec.Multiple)
                    messages.Add(new Msg(ELogSeverity.Error, string.Format("The section '{0}' is written more than once.", stName), sec.SecSyn.Pos));
                AnalyseSec(args, decl, sec, spec, nProj, objectGuid);
            }
            foreach (IDeclSpec declSpec in usedSpecs)
                declSpec.Check(args, decl, decl);
        }

        static void AnalyseSec(AnalyzerArgs args, MDecl decl, Sec sec, SecSpec spec, int nProj, Guid objectGuid)
        {
            IList<IMsg> messages = args.Messages;
            int nErrors = messages.Count(m => m.Severity == ELogSeverity.Error);
            var counts = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            foreach (IEntry entry in sec.EntryList)
            {
                var def = entry as Def;
                var sub = entry as Sec;
                string stName = def != null ? def.DefSyn.Name : sub.SecSyn.Name;
                ISourcePos pos = def != null ? def.DefSyn.Pos : sub.SecSyn.Pos;
                IEntrySpec entrySpec = spec.Entries.FirstOrDefault(e => string.Equals(e.Name, stName, StringComparison.OrdinalIgnoreCase)
                    && (def != null ? e is IDefSpec : e is SecSpec));
                if (entrySpec == null)
                {
                    messages.Add(new Msg(ELogSeverity.Error, string.Format("Unknown {0} '{1}' in section '{2}'.", def != null ? "definition" : "section", stName, sec.SecSyn.Name), pos));
                    continue;
                }
                counts[stName] = counts.ContainsKey(stName) ? counts[stName] + 1 : 1;
                if (counts[stName] == 2 && !(entrySpec is SecSpec && ((SecSpec)entrySpec).Multiple))
                    messages.Add(new Msg(ELogSeverity.Error, string.Format("'{0}' is written more than once in section '{1}'.", stName, sec.SecSyn.Name), pos));
                if (def != null)
                {
                    var defSyn = (DefSyn)def.DefSyn;
                    var tokens = new List<MToken>(defSyn.Tokens);
                    ITokPos end = tokens.Count > 0 ? tokens[tokens.Count - 1].Pos : new TokPos((int)pos.PositionId, pos.Offset, 0);
                    tokens.Add(new MToken(EMTokenType.EOI, string.Empty, new TokPos(end.Line, end.Column + end.Length, 0)));
                    object value;
                    IDefType type = ((IDefSpec)entrySpec).Type;
                    if (type.Parse(new ParserArgs(tokens, messages, nProj, objectGuid), out value))
                        def.Value = value;
                }
                else
                {
                    // the sub-section's own errors (and its check's) are not the errors of this section's entries
                    int nBefore = messages.Count(m => m.Severity == ELogSeverity.Error);
                    AnalyseSec(args, decl, sub, (SecSpec)entrySpec, nProj, objectGuid);
                    nErrors += messages.Count(m => m.Severity == ELogSeverity.Error) - nBefore;
                }
            }
            foreach (IEntrySpec required in spec.Entries.Where(e => e.IsMandatory))
                if (!counts.ContainsKey(required.Name))
                    messages.Add(new Msg(ELogSeverity.Error, string.Format("'{0}' is missing in section '{1}'.", required.Name, sec.SecSyn.Name), sec.SecSyn.Pos));
            // the check reads the values: it runs when the section's own entries were read without errors
            if (spec.Check != null && messages.Count(m => m.Severity == ELogSeverity.Error) == nErrors)
                spec.Check(args, decl, decl, sec, sec);
        }
    }
}
