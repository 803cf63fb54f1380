// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type MDeclReader: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>
    /// Reads the text of a module declaration (the stand-in's syntax):
    /// <code>
    /// MODULE name [IMPLEMENTED_BY function_block]
    /// SEC prefix.Section [: target]
    ///     definition := value;
    ///     SEC Subsection [: target] ... END_SEC
    /// END_SEC
    /// </code>
    /// A top section is named with the prefix of its extension (alg.Alarm, std.Toplevel). The value of a definition is
    /// its tokens up to the semicolon; they are read by the definition's type when the declaration is analysed.
    /// </summary>
    public class MDeclReader
    {
        readonly List<MToken> _tokens;
        readonly IList<IMsg> _messages;
        readonly int _nProjectHandle;
        readonly Guid _objectGuid;
        int _i;

        MDeclReader(List<MToken> tokens, IList<IMsg> messages, int nProjectHandle, Guid objectGuid)
        {
            _tokens = tokens;
            _messages = messages;
            _nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;
        }

        /// <summary>The declaration read from the text of the object; null (and errors) when its header can't be read.</summary>
        public static MDecl Read(string stText, int nProjectHandle, Guid objectGuid, IList<IMsg> messages)
        {
            var errors = new List<string>();
            List<MToken> tokens = MTokenizer.Read(stText, errors);
            foreach (string stError in errors)
                messages.Add(new Msg(ELogSeverity.Error, stError, new SourcePos(nProjectHandle, objectGuid, 0, 0, 0)));
            return new MDeclReader(tokens, messages, nProjectHandle, objectGuid).ReadDecl();
        }

        MToken Next
        {
            get { return _tokens[Math.Min(_i, _tokens.Count - 1)]; }
        }

        bool IsKeyword(string stKeyword)
        {
            return Next.TokenType == EMTokenType.Id && string.Equals(((MTokenId)Next).Name, stKeyword, StringComparison.OrdinalIgnoreCase);
        }

        bool IsOp(string stOp)
        {
            return Next.TokenType == EMTokenType.Op && ((MTokenOp)Next).Operator == stOp;
        }

        ISourcePos Pos(MToken token)
        {
            return SourcePos.Of(_nProjectHandle, _objectGuid, token.Pos);
        }

        void Error(string stExpected)
        {
            _messages.Add(new Msg(ELogSeverity.Error, string.Format("{0} expected, found '{1}'", stExpected, Next), Pos(Next)));
        }

        string ReadQId()
        {
            var components = new List<string>();
            while (Next.TokenType == EMTokenType.Id)
            {
                components.Add(((MTokenId)Next).Name);
                _i++;
                if (!IsOp("."))
                    break;
                _i++;
            }
            if (components.Count == 0)
            {
                Error("identifier");
                return null;
            }
            return string.Join(".", components);
        }

        MDecl ReadDecl()
        {
            if (!IsKeyword("MODULE"))
            {
                Error("MODULE");
                return null;
            }
            MToken start = Next;
            _i++;
            string stName = ReadQId();
            if (stName == null)
                return null;
            var decl = new MDecl(new DeclSyn(stName, Pos(start)));
            if (IsKeyword("IMPLEMENTED_BY"))
            {
                _i++;
                decl.ImplementedByName = ReadQId();
            }
            while (Next.TokenType != EMTokenType.EOI)
            {
                if (!IsKeyword("SEC"))
                {
                    Error("SEC");
                    _i++;
                    continue;
                }
                Sec sec = ReadSec();
                if (sec != null)
                    decl.SectionList.Add(sec);
            }
            return decl;
        }

        Sec ReadSec()
        {
            MToken start = Next;
            _i++;
            string stName = ReadQId();
            string stTarget = null;
            if (IsOp(":"))
            {
                _i++;
                stTarget = ReadQId();
            }
            var sec = new Sec(new SecSyn(stName, stTarget, Pos(start)));
            while (!IsKeyword("END_SEC"))
            {
                if (Next.TokenType == EMTokenType.EOI)
                {
                    Error("END_SEC");
                    return stName == null ? null : sec;
                }
                if (IsKeyword("SEC"))
                {
                    Sec sub = ReadSec();
                    if (sub != null)
                        sec.EntryList.Add(sub);
                    continue;
                }
                if (Next.TokenType != EMTokenType.Id)
                {
                    Error("definition or SEC");
                    _i++;
                    continue;
                }
                MToken nameToken = Next;
                _i++;
                if (!IsOp(":="))
                {
                    Error("':='");
                    SkipToSemicolon();
                    continue;
                }
                _i++;
                var valTokens = new List<MToken>();
                while (!IsOp(";") && Next.TokenType != EMTokenType.EOI && !IsKeyword("END_SEC"))
                {
                    valTokens.Add(Next);
                    _i++;
                }
                if (!IsOp(";"))
                    Error("';'");
                else
                    _i++;
                sec.EntryList.Add(new Def(new DefSyn(((MTokenId)nameToken).Name, Pos(nameToken), valTokens)));
            }
            _i++;
            return stName == null ? null : sec;
        }

        void SkipToSemicolon()
        {
            while (!IsOp(";") && Next.TokenType != EMTokenType.EOI && !IsKeyword("END_SEC"))
                _i++;
            if (IsOp(";"))
                _i++;
        }
    }
}
