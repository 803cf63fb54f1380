/*
 * DiaToolTipService wraps the original tooltip service. CreateSymbolInfoToolTip first builds the
 * standard symbol tooltip. It then tries to add a per-element comment for the word at the caret,
 * when that word resolves to a variable of a supported type. The other two tooltip methods only
 * forward to the wrapped service. On any failed check or exception, the standard tooltip is
 * returned. DiaSourcePosition is an ISourcePosition that stores a packed position value and splits
 * it with PositionHelper each time Position or PositionOffset is read.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Utilities;
using PelreLin.FenlaRex.CommonUtilities;

namespace PelreLin.FenlaRex.NWLEditorExtension.ArrayComments
{
    [TypeGuid("{ABEE3AEA-4722-4B79-BB35-D853DE906C49}")]
    public class DiaToolTipService : IToolTipService
    {
        private IToolTipService _toolTipService;
        private IECCommentUtility _utility;

        /// <summary>
        /// The variable passed in decides only how the standard text is adjusted. The comment
        /// itself is resolved from the text at the caret.
        /// </summary>
        public string CreateSymbolInfoToolTip(IPreCompileContext pcc, ISignature signature, IVariable variable)
        {
            string standardSymbolInfo = ToolTipService.CreateSymbolInfoToolTip(pcc, signature, variable);

            try
            {
                if (signature == null || variable == null || string.IsNullOrWhiteSpace(standardSymbolInfo))
                {
                    return standardSymbolInfo;
                }

                if (APEnvironment.Engine.Projects.PrimaryProject == null)
                {
                    return standardSymbolInfo;
                }

                Guid sectionId;
                // Spaces are removed before resolving, so "arr[ 1 ]" becomes "arr[1]". The section
                // id returned through the out parameter is the object guid used for the later
                // lookups.
                string wordAtCaret = Utility.GetSymbol(out sectionId)?.Replace(" ", string.Empty);

                if (string.IsNullOrEmpty(wordAtCaret))
                {
                    return standardSymbolInfo;
                }

                ISignature ownerSignature;
                IVariable ownerVariable = Utility.GetVariablefromCompoundExpression(sectionId, wordAtCaret, out ownerSignature);

                int projHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

                if (!Utility.IsSupportType(ownerVariable, ownerSignature, pcc))
                {
                    return standardSymbolInfo;
                }

                string variableName = Utility.GetRootVariableNameWithPrefix(ownerVariable.Name, wordAtCaret);

                if (string.IsNullOrEmpty(variableName))
                {
                    return standardSymbolInfo;
                }

                // The name is looked up in the section that holds the caret word, using the
                // precompile context passed in.
                IIdentifierInfo[] elementInfoList = pcc.GetIdentifierInfo(sectionId, variableName);

                if (elementInfoList == null || elementInfoList.Length == 0)
                {
                    return standardSymbolInfo;
                }

                string comment = APEnvironment.CommentService.GetVariableComment(projHandle, pcc, elementInfoList[0].Signature, ownerVariable,
                    wordAtCaret, sectionId);

                if (string.IsNullOrWhiteSpace(comment))
                {
                    return standardSymbolInfo;
                }

                // When the variable has no comment of its own, a line break is added so the
                // element comment appears on a new line.
                if (string.IsNullOrEmpty(variable.Comment))
                {
                    standardSymbolInfo += "\r\n";
                }
                else
                {
                    string variableInfoComment = Utility.TrimString(variable.Comment);

                    // If the trimmed standard text already contains the variable's comment,
                    // everything after the first line break is cut off. The element comment then
                    // replaces that text: for example, "x : INT\r\nold" becomes "x : INT\r\n"
                    // followed by the comment.
                    if (Utility.TrimString(standardSymbolInfo).Contains(variableInfoComment))
                    {
                        standardSymbolInfo =
                            standardSymbolInfo.Remove(standardSymbolInfo.IndexOf("\r\n", StringComparison.InvariantCulture) + "\r\n".Length);
                    }
                    else
                    {
                        // Kommentar wurde schon gesetzt, aber ist nicht von mir und wird somit wohl im Code existieren.
                        return standardSymbolInfo;
                    }
                }

                // The comment is appended after the standard text, which has either been trimmed
                // or had a line break added.
                return standardSymbolInfo + comment;
            }
            catch (Exception e)
            {
                // Logs only the message and falls back to the untouched standard tooltip.
                APEnvironment.LogWrapper.Error(this.ToTypeFullName(), e.Message);
                return standardSymbolInfo;
            }
        }

        public string CreateWatchBoxToolTip(IOnlineVarRef onlineVarRef, IVarRef varRef, string stShortenedValueString)
        {
            return ToolTipService.CreateWatchBoxToolTip(onlineVarRef, varRef, stShortenedValueString);
        }

        public void SetToolTipCommentSizeCallback(ToolTipCommentSizeCallback callback)
        {
            ToolTipService.SetToolTipCommentSizeCallback(callback);
        }

        /// <summary>
        /// The original service is fetched from APEnvironment on first use and cached.
        /// </summary>
        private IToolTipService ToolTipService
        {
            get
            {
                if (_toolTipService == null)
                {
                    _toolTipService = APEnvironment.OriginalToolTipService;
                }

                return _toolTipService;
            }
        }

        /// <summary>
        /// One comment utility is created lazily and reused by this service.
        /// </summary>
        private IECCommentUtility Utility
        {
            get
            {
                if (_utility == null)
                {
                    _utility = new IECCommentUtility();
                }

                return _utility;
            }
        }
    }

    /// <summary>
    /// A source position built from a project handle, an object guid, a packed position and a
    /// length.
    /// </summary>
    internal class DiaSourcePosition : ISourcePosition
    {
        /// <summary>
        /// A packed value holding both the position and its offset. PositionCombination returns it
        /// unchanged, and the other two properties unpack it on each read.
        /// </summary>
        private readonly long _position;

        public DiaSourcePosition(int projectHandle, Guid objectGuid, long position, short length)
        {
            ProjectHandle = projectHandle;
            ObjectGuid = objectGuid;
            _position = position;
            Length = length;
        }

        public short Length { get; private set; }

        public long Position
        {
            get
            {
                long position;
                short offset;
                // Unpacks the stored value and keeps only the position part.
                PositionHelper.SplitPosition(_position, out position, out offset);
                return position;
            }
        }

        public Guid ObjectGuid { get; private set; }

        public short PositionOffset
        {
            get
            {
                long position;
                short offset;
                // Unpacks the stored value and keeps only the offset part.
                PositionHelper.SplitPosition(_position, out position, out offset);
                return offset;
            }
        }

        public long PositionCombination
        {
            get { return _position; }
        }

        public int ProjectHandle { get; private set; }
    }
}
