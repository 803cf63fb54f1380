// Stand-in of the host (IDE core) type TextVarDeclObject: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The textual declaration of a POU (or of a global variable list) of the stand-in host, also created by the host's
    /// type guid of the text declaration object (part 177's lists ask for it so). Positions in it are the packed line id
    /// and offset of the text document.
    /// </summary>
    [TypeGuid("{a9ed5b7e-75c5-4651-af16-d2c27e98cb94}")]
    public class TextVarDeclObject : IObject, ITextVarDeclObject, IVarDeclObject, IVarDeclObject2, ILanguageModelSnippetProvider, IFindReplace2
    {
        [DefaultSerialization("TextDocument")]
        readonly TextDocument _textDocument = new TextDocument();

        public IMetaObject MetaObject { get; set; }

        public ITextDocument TextDocument
        {
            get { return _textDocument; }
        }

        /// <summary>The object the declaration is part of (its POU or list).</summary>
        public IObject OwnerObject { get; set; }

        /// <summary>The declaration text.</summary>
        public string GetDeclarationSnippet()
        {
            return _textDocument.Text ?? string.Empty;
        }

        /// <summary>A declaration has no implementation: null.</summary>
        public string GetImplementationSnippet()
        {
            return null;
        }

        public string GetPositionText(long nPosition)
        {
            return GetPositionText(_textDocument, nPosition);
        }

        public void Declare(IVarDeclaration declaration)
        {
            Declare(_textDocument, declaration);
        }

        public void ReplaceDeclaration(string stName, IVarDeclaration declaration)
        {
            RemoveDeclaration(stName);
            Declare(_textDocument, declaration);
        }

        public void RemoveDeclaration(string stName)
        {
            string stText = _textDocument.Text ?? string.Empty;
            Match line = Regex.Match(stText, @"^[ \t]*" + Regex.Escape(stName ?? string.Empty) + @"[ \t]*(AT[ \t]+\S+[ \t]*)?:[^\n]*\n?", RegexOptions.Multiline | RegexOptions.IgnoreCase);
            if (line.Success)
                _textDocument.Text = stText.Remove(line.Index, line.Length);
        }

        /// <summary>
        /// The plain checks of a declaration's property: a name is an identifier and no key word, a type is given, an address
        /// is a direct address (%I, %Q, %M); the error text, null when it is right.
        /// </summary>
        public static string CheckVarDeclarationProperty(IVarDeclaration declaration, string stProperty)
        {
            switch (stProperty)
            {
                case "Name":
                    if (string.IsNullOrEmpty(declaration.Name) || !Regex.IsMatch(declaration.Name, @"^[A-Za-z_][A-Za-z0-9_]*$"))
                        return "'" + declaration.Name + "' is no valid identifier.";
                    if (StLexer.IsKeyword(declaration.Name))
                        return "'" + declaration.Name + "' is a key word.";
                    return null;
                case "Type":
                    return string.IsNullOrWhiteSpace(declaration.Type) ? "A type is expected." : null;
                case "Address":
                    return string.IsNullOrEmpty(declaration.Address) || Regex.IsMatch(declaration.Address, @"^%[IQM][XBWDL]?\*?[0-9.]*$", RegexOptions.IgnoreCase)
                        ? null : "'" + declaration.Address + "' is no direct address.";
                default:
                    return null;
            }
        }

        public SearchableTextBlock[] GetSearchableTextBlocks()
        {
            return GetSearchableTextBlocks(_textDocument);
        }

        public SearchableTextBlock[] GetSearchableTextBlocks(long nPosition, int nLength)
        {
            return GetSearchableTextBlocks(_textDocument, nPosition, nLength);
        }

        public void Replace(long nPosition, int nLength, string stReplacement)
        {
            Replace(_textDocument, nPosition, nLength, stReplacement);
        }

        /// <summary>"Line n" for the line id the position starts with; null when the text has no such line.</summary>
        public static string GetPositionText(ITextDocument document, long nPosition)
        {
            long nLineId;
            short nOffset;
            PositionHelper.SplitPosition(nPosition, out nLineId, out nOffset);
            int nLine = document.FindLineById(nLineId);
            return nLine < 0 ? null : "Line " + (nLine + 1).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>One block per line, at the line's position (its id, offset 0).</summary>
        public static SearchableTextBlock[] GetSearchableTextBlocks(ITextDocument document)
        {
            var blocks = new List<SearchableTextBlock>();
            for (int nLine = 0; nLine < document.LineCount; nLine++)
                blocks.Add(new SearchableTextBlock(document.GetLineText(nLine), PositionHelper.CombinePosition(document.GetLineId(nLine), 0)));
            return blocks.ToArray();
        }

        /// <summary>The block of the line the position is in (none when there is no such line).</summary>
        public static SearchableTextBlock[] GetSearchableTextBlocks(ITextDocument document, long nPosition, int nLength)
        {
            long nLineId;
            short nOffset;
            PositionHelper.SplitPosition(nPosition, out nLineId, out nOffset);
            int nLine = document.FindLineById(nLineId);
            if (nLine < 0)
                return new SearchableTextBlock[0];
            return new[] { new SearchableTextBlock(document.GetLineText(nLine), PositionHelper.CombinePosition(nLineId, 0)) };
        }

        /// <summary>Replaces the text at the position (line id and offset in the line); a position of no line changes nothing.</summary>
        public static void Replace(ITextDocument document, long nPosition, int nLength, string stReplacement)
        {
            long nLineId;
            short nOffset;
            PositionHelper.SplitPosition(nPosition, out nLineId, out nOffset);
            int nLine = document.FindLineById(nLineId);
            if (nLine < 0)
                return;
            int nStart = document.GetLineStartOffset(nLine) + nOffset;
            document.Remove(nStart, nLength);
            document.Insert(nStart, stReplacement ?? string.Empty);
        }

        /// <summary>
        /// Writes <c>name [AT address] : type [:= init];</c> before the END_VAR of the first section of the declaration's
        /// scope (VAR_GLOBAL, VAR_INPUT, ...); without such a section, a new one at the end of the text.
        /// </summary>
        public static void Declare(ITextDocument document, IVarDeclaration declaration)
        {
            if (declaration == null)
                throw new ArgumentNullException("declaration");
            string stLine = "\t" + declaration.Name
                + (string.IsNullOrEmpty(declaration.Address) ? "" : " AT " + declaration.Address)
                + " : " + declaration.Type
                + (string.IsNullOrEmpty(declaration.InitValue) ? "" : " := " + declaration.InitValue) + ";";
            string stKeyword = SectionKeyword(declaration.Scope);
            string stText = document.Text ?? string.Empty;
            Match section = Regex.Match(stText, @"\b" + stKeyword + @"\b(?:(?!\bEND_VAR\b).)*?\bEND_VAR\b", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            if (section.Success)
            {
                int nEnd = section.Index + section.Length - "END_VAR".Length;
                document.Text = stText.Substring(0, nEnd) + stLine + "\n" + stText.Substring(nEnd);
            }
            else
            {
                string stSeparator = stText.Length == 0 || stText.EndsWith("\n") ? "" : "\n";
                document.Text = stText + stSeparator + stKeyword + "\n" + stLine + "\nEND_VAR\n";
            }
        }

        static string SectionKeyword(VarDeclarationScope scope)
        {
            switch (scope)
            {
                case VarDeclarationScope.Global: return "VAR_GLOBAL";
                case VarDeclarationScope.Input: return "VAR_INPUT";
                case VarDeclarationScope.Output: return "VAR_OUTPUT";
                case VarDeclarationScope.InOut: return "VAR_IN_OUT";
                case VarDeclarationScope.Static: return "VAR_STAT";
                case VarDeclarationScope.Temp: return "VAR_TEMP";
                case VarDeclarationScope.External: return "VAR_EXTERNAL";
                default: return "VAR";
            }
        }
    }
}
