/*
 * Supports clone detection over the primary project in four parts. Extension methods map clone
 * results to project objects, display names and text offsets. A batch and UI command runs the scan
 * and shows the results. Parse-tree visitors reduce statements to CRC-32 values so that equal or
 * similar code gets equal hashes. The hashers write a tagged binary serialization through a
 * BinaryWriter into ChecksumStream, which discards the bytes and keeps only a checksum that Close
 * finalizes. All environment services are reached through APEnvironment, whose DependencyBag is
 * injected lazily on first use.
 */
using PELTELOR.ElreVia.CloneDetection.ResultView;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.StaticAnalysis;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Components;
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.CloneDetection.Properties;

namespace PELTELOR.ElreVia.CloneDetection
{
    /// <summary>
    /// Extension helpers resolve clone results against the primary project through
    /// APEnvironment.ObjectMgr. Most check that the object still exists and return an empty string,
    /// null or -1 instead of reading a missing object.
    /// </summary>
    public static class ExtensionMethods
    {
        /// <summary>
        /// Returns the name of the object that contains the first clone in the list, or an empty
        /// string when that object is no longer in the primary project.
        /// </summary>
        public static string GetCloneMaster(this Clonelist cloneList)
        {
            Clone cl = cloneList.ClonedCodeSequences.FirstOrDefault();
            string stResult = String.Empty;
            if (APEnvironment.ObjectMgr.ExistsObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, cl.ContainingPOU.ObjectGuid))
            {
                stResult = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, cl.ContainingPOU.ObjectGuid).Name;
            }
            return stResult;
        }

        /// <summary>
        /// Counts the top-level rows as the children of the model's sentinel node. -1 signals a
        /// null model, so 0 still means an existing but empty tree.
        /// </summary>
        public static int GetNumberOfRootNodes(this AbstractTreeTableModel tableModel)
        {
            int iNumberOfRootNodes = -1;
            if (null != tableModel)
            {
                iNumberOfRootNodes = tableModel.Sentinel.ChildCount;
            }
            return iNumberOfRootNodes;
        }

        /// <summary>
        /// Builds a display label of the form "Name [ParentName]": a POU named Calc below an object
        /// named Lib gives "Calc [Lib]". The bracket part is left out when the object has no parent
        /// or the parent can't be found, and a null clone or missing object yields an empty string.
        /// </summary>
        public static string GetObjectNameIncludingParent(this Clone clone)
        {
            if (null == clone)
            {
                return String.Empty;
            }
            String stResult = String.Empty;
            IMetaObject mo = GetMetaObject(clone.ContainingPOU.ObjectGuid);
            if (null != mo)
            {
                stResult = mo.Name;
                if (Guid.Empty != mo.ParentObjectGuid)
                {
                    IMetaObject parentMo = GetMetaObject(mo.ParentObjectGuid);
                    if (null != parentMo)
                    {
                        stResult = String.Format("{0} [{1}]", stResult, parentMo.Name);
                    }
                }
            }
            return stResult;
        }

        /// <summary>
        /// Checks, whether or not the given textual filter is partially mactched by the ObjectNameIncludingParent
        /// property of this clone object. If so, true is returned. Otherwise false. Character casing is
        /// ignored when performing the textual comparison.
        /// </summary>
        public static bool ObjectNameMatchesTextualFilter(this Clone clone, string stFilter)
        {
            // IndexOf returns 0 for an empty filter, so every clone matches it. A clone whose
            // object is gone has an empty label and matches only an empty filter.
            return GetObjectNameIncludingParent(clone).IndexOf(
                stFilter, StringComparison.InvariantCultureIgnoreCase) >= 0;
        }

        /// <summary>
        /// Stops at the first matching clone; an empty list of cloned sequences yields false.
        /// </summary>
        public static bool AtLeastOneCloneMatchesTextualFilter(this Clonelist clonelist, string stFilter)
        {
            foreach (Clone cl in clonelist.ClonedCodeSequences)
            {
                if (cl.ObjectNameMatchesTextualFilter(stFilter))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns null when the clone has no containing POU or its object is gone. Otherwise the
        /// document is obtained from CloneScanReporter for the object fetched with GetObjectToRead.
        /// </summary>
        public static ITextDocument GetTextDocucment(this Clone clone)
        {
            ITextDocument textDoc = null;
            if(null != clone.ContainingPOU)
            {
                Guid gdObject = clone.ContainingPOU.ObjectGuid;
                if (APEnvironment.ObjectMgr.ExistsObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, gdObject))
                {
                    textDoc = CloneScanReporter.GetTextDocumentOfObject(APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, gdObject).Object);                                                   
                }
            }
            return textDoc;
        }

        /// <summary>
        /// The out values are reset first, so a false result leaves mos and position null and
        /// nLength at -1. The length comes from CloneScanReporter.CalculateSelectionLength, and the
        /// combined position it also outputs is discarded.
        /// </summary>
        public static bool GetSelectionOfClonedCode (
            this Clone clone, out ISourcePosition position, out int nLength, out IMetaObjectStub mos)
        {
            mos = null;
            position = null;
            nLength = -1;
            bool bResult = false;
            if (APEnvironment.ObjectMgr.ExistsObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, clone.ContainingPOU.ObjectGuid))
            {
                mos = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, clone.ContainingPOU.ObjectGuid);
                position = clone.GetStartPosition();
                long ldwPositionCombi;
                nLength = CloneScanReporter.CalculateSelectionLength(clone.ContainingPOU.ObjectGuid, clone, out ldwPositionCombi);
                bResult = true;
            }
            return bResult;
        }

        /// <summary>
        /// A true result depends only on finding the text document. The result of
        /// GetSelectionOfClonedCode is not checked, so if its object lookup fails, position stays
        /// null and sLength stays -1.
        /// </summary>
        public static bool GetClonedText (this Clone clone, out ITextDocument textDocument, out ISourcePosition position, out int sLength)
        {
            textDocument = null;
            position = null;
            sLength = -1;
            bool bResult = false;

            if(clone != null)
            {
                textDocument = clone.GetTextDocucment();

                if(null != textDocument)
                {
                    IMetaObjectStub mos;
                    GetSelectionOfClonedCode(clone, out position, out sLength, out mos);
                    bResult = true;
                }
            }
            return bResult;
        }

        /// <summary>
        /// Converts a source position given as line id plus column into a character offset within
        /// the clone's document; -1 means a null clone or no document.
        /// </summary>
        public static int GetOffsetWithintTextDocument(this Clone clone, ISourcePosition pos)
        {
            int offsetWithinTextDocument = -1;
            if(clone != null)
            {
                ITextDocument textDoc = clone.GetTextDocucment();
                if (null != textDoc)
                {
                    // convert 2-length positioning model of clone n-th module of the project to 
                    // 1-length textual representation from beginning of text document
                    // [IMPORTANT] Caution: FindLineById only works reliable, if lines are ordered 
                    // by their identifiers. As we are working on clone scan result, we know that
                    // code sequences are commited sorted by their positions.
                    int nLineNumber = textDoc.FindLineById(pos.Position);
                    // Adds the column to the start of the found line: a line starting at offset
                    // 120 with PositionOffset 5 gives offset 125.
                    offsetWithinTextDocument = textDoc.GetLineStartOffset(nLineNumber) + pos.PositionOffset; 
                }
            }
            return offsetWithinTextDocument;
        }

        /// <summary>
        /// Works in the reverse direction of GetOffsetWithintTextDocument: it finds the line
        /// holding the offset, takes that line's id and packs it with the column through
        /// CombinePosition. -1 is returned for a null clone or a missing document.
        /// </summary>
        public static long CalculatePositionCombination(this Clone clone, int iOffsetWithinTextDocument)
        {
            long ldWPositionCombination = -1;
            if(null != clone)
            {
                ITextDocument textDoc = GetTextDocucment(clone);
                if(null != textDoc)
                {
                    int iLine = textDoc.FindLineByOffset(iOffsetWithinTextDocument);
                    Int64 lPos = textDoc.GetLineId(iLine);
                    int lineStart = textDoc.GetLineStartOffset(iLine);
                    // The column is the distance from the line start, e.g. offset 125 on a line
                    // starting at 120 gives 5.
                    int sPosOffset = iOffsetWithinTextDocument - lineStart;
                    // The column is cast to short below, so it must fit into 15 bits. The assert
                    // checks this only in debug builds.
                    Debug.Assert(sPosOffset <= 0x7fff);
                    ldWPositionCombination = lPos.CombinePosition((short)sPosOffset);
                }
            }
            return ldWPositionCombination;
        }
        /// <summary>
        /// Shared lookup that returns null instead of reading an object missing from the primary
        /// project.
        /// </summary>
        private static IMetaObject GetMetaObject(Guid gdObject)
        {
            IMetaObject mo = null;
            if (APEnvironment.ObjectMgr.ExistsObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, gdObject))
            {
                mo = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, gdObject);
            }
            return mo;
        }
    }
}

namespace PELTELOR.ElreVia.CloneDetection
{
    /// <summary>
    /// Write-only sink that stores no data: every Write feeds the CRC register, and Close finalizes
    /// it into Checksum. It reports length and position 0, reads nothing, and throws
    /// NotSupportedException for seeking or resizing.
    /// </summary>
    public class ChecksumStream : Stream
    {
        /// <summary>
        /// One register per stream, so separate streams, such as the per-statement frames of the
        /// similarity hasher, never share state.
        /// </summary>
        readonly CRCSum _crc;
        uint _uiCRC;
        int _nLength;

        public ChecksumStream()
        {
            _crc = new CRCSum();
        }

        /// <summary>
        /// Table-driven CRC-32 register: it starts at all ones, folds in each byte with one table
        /// lookup, and XORs all ones back in at the finish.
        /// </summary>
        private class CRCSum
        {
            uint uiCRCSum = 0xffffffffu;
            /// <summary>
            /// Static, so the lookup table is built once and used by all registers.
            /// </summary>
            static readonly CRCTable _crcTable = new CRCTable();

            public CRCSum()
            {
            }

            /// <summary>
            /// Close calls this with (null, 0). A zero size skips the update loop, so the buffer is
            /// never touched and only the final XOR is applied.
            /// </summary>
            public uint CRC32Finish(byte[] bBuffer, int iSize)
            {
                CRC32Update(bBuffer, iSize);
                uiCRCSum ^= 0xffffffffu;
                return uiCRCSum;
            }

            public void CRC32Update(byte[] bBuffer, int iSize)
            {
                int i = 0;
                while (iSize-- > 0)
                {
                    // Reflected update: the low byte of the register XORed with the input byte
                    // selects the table entry, and the register shifts right by 8.
                    uiCRCSum = (uiCRCSum >> 8) ^ _crcTable[(uiCRCSum & 0xff) ^ bBuffer[i]];
                    ++i;
                }
            }

            /// <summary>
            /// Until CRC32Finish runs, this is the raw register without the final XOR; afterwards
            /// it holds the finished value.
            /// </summary>
            public uint CurrentSum
            {
                get
                {
                    return uiCRCSum;
                }
            }

            /// <summary>
            /// Calculates Ethernet CRC for 32bit
            /// </summary>
            private class CRCTable
            {
                internal CRCTable()
                {
                    CRC32Init();
                }

                /// <summary>
                /// Builds the reflected table. Each index is bit-reversed into the top byte,
                /// shifted left eight times with the polynomial XORed in whenever the top bit falls
                /// out, and the 32-bit result is reversed back.
                /// </summary>
                void CRC32Init()
                {
                    uint uiPoly = 0x04c11db7;
                    uint i;
                    {
                        for (i = 0; i < 256; i++)
                        {
                            // Moves the reversed byte to bits 24 to 31 so that the loop processes
                            // it from its most significant bit first.
                            uint index = Reverse(i, 8) << 24;
                            for(int j = 0;j < 8;j++)
                            {
                                // When the top bit is set, the shift drops it and the polynomial
                                // is applied.
                                if ((index & 0x80000000) != 0)
                                    index = (index << 1) ^ uiPoly;
                                else
                                    index = (index << 1);
                            }
                            CRCTab[i] = Reverse(index, 32);
                        }
                    }
                }
                /// <summary>
                /// Mirrors the lowest iBits bits and ignores the higher ones. For example,
                /// Reverse(1, 8) takes bit 0 first and shifts it up seven times, giving 0x80.
                /// </summary>
                static uint Reverse(uint uiValue, int iBits)
                {
                    uint uiResult = 0;
                    for (int i = 0; i < iBits; i++)
                    {
                        uiResult = (uiResult << 1) | ((uiValue >> i) & 1);
                    }
                    return uiResult;
                }
                /// <summary>
                /// Static field initializers run before the first CRCTable constructor, so this
                /// array exists when CRC32Init fills it.
                /// </summary>
                static uint[] CRCTab = new uint[256];

                /// <summary>
                /// The index must be below 256; the update passes a byte-sized value.
                /// </summary>
                public uint this[uint i]
                {
                    get
                    {
                        return CRCTab[i];
                    }
                }
            }
        }

        /// <summary>
        /// The finished CRC, which stays 0 until Close has run.
        /// </summary>
        public uint Checksum
        {
            get
            {
                return _uiCRC;
            }
        }

        /// <summary>
        /// The running register without the final XOR, used for incremental hashes that are read
        /// while the stream is still open.
        /// </summary>
        public uint CurrentSum
        {
            get
            {
                return _crc.CurrentSum;
            }
        }

        #region Stream Members

        public override bool CanRead
        {
            get { return false; }
        }

        public override bool CanSeek
        {
            get { return false; }
        }

        public override bool CanWrite
        {
            get { return true; }
        }

        public override void Flush()
        {
        }

        /// <summary>
        /// Length and Position report 0 because no data is stored.
        /// </summary>
        public override long Length
        {
            get { return 0; }
        }

        public override long Position
        {
            get
            {
                return 0;
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Always reads 0 bytes, matching CanRead being false.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int count)
        {
            return 0;
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Feeds count bytes into the register and adds count to the written length in _nLength.
        /// </summary>
        public override void Write(byte[] buffer, int offset, int count)
        {
            _crc.CRC32Update(buffer, count);
            _nLength += count;
        }

        /// <summary>
        /// The base Close runs first and then the register is finalized, so Checksum is valid only
        /// after Close. Closing a BinaryWriter that wraps this stream also ends up here.
        /// </summary>
        public override void Close()
        {
            base.Close();
            _uiCRC = _crc.CRC32Finish(null, 0);
        }
        #endregion
    }
}

namespace PELTELOR.ElreVia.CloneDetection
{
    /// <summary>
    /// Menu and batch command that prepares the primary project, runs the clone scan and shows its
    /// result in the clone detection results view.
    /// </summary>
    [ExcludeFromCodeCoverage]
	[TypeGuid("{37CAA97C-59FA-4B63-92F7-BFF335FB545E}")]
	[AssociatedOnlineHelpTopic("elrevia_static_analysis.chm::/_san_cmd_find_clones.htm")]
    public class DetectClonesCommand : IStandardCommand
    {
        /// <summary>
        /// The words returned through BatchCommand.
        /// </summary>
        static readonly string[] BATCH_COMMAND = new string[] { "staticanalysis", "detectclones" };
        /// <summary>
        /// The command takes no arguments, so an empty array is returned.
        /// </summary>
        public string[] CreateBatchArguments()
		{
			return new string[] { };
		}

		/// <summary>
		/// Opens and activates the results view before scanning. After the progress operation has
		/// ended, the result is shown only if that view is a ResultView.
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			IView view = APEnvironment.Engine.Frame.OpenView(ResultViewFactory.TypeGuid, "Clone Detection Results");
			APEnvironment.Engine.Frame.ActiveView = view;
			IProgressCallback progress = APEnvironment.Engine.StartLengthyOperation();
			CloneScanResult result;
			try
			{
				int pNReadyFlags;
				// The scan needs a fully loaded project, so loading is completed first and
				// reported as its own progress task.
				if (APEnvironment.ObjectMgr.IsLoadProjectFinished(APEnvironment.Engine.Projects.PrimaryProject.Handle, out pNReadyFlags) == false)
				{
					progress.NextTask(Resources.Progress_FinishLoadProject, 1, "");
					APEnvironment.ObjectMgr.FinishLoadProject(APEnvironment.Engine.Projects.PrimaryProject.Handle);
				}

				// Precompile information must be current here because the hashers resolve variable
				// types through precompile signature ids.
				if (APEnvironment.LanguageModelMgr.PrecompileInformationUpToDate == false)
				{
					progress.NextTask(Resources.Progress_FinishPrecompileChecks, 1, "");
					APEnvironment.LanguageModelMgr.FinishPrecompileChecks();
				}

				// The scan reports its progress to the same callback.
				result = CloneDetector.ScanForClones(20, progress);
			}
			finally
			{
				// Ends the lengthy operation even if loading or the scan throws. In that case the
				// exception propagates and no result is shown.
				progress.Finish();
			}
			(view as ResultView.ResultView)?.ShowCloneScanResult(result);
		}

		public void AddedToUI()
		{
		}

		public void RemovedFromUI()
		{
		}

		/// <summary>
		/// Hidden in context menus; in other menus it is visible only while a primary project
		/// exists.
		/// </summary>
		public bool IsVisible(bool bContextMenu)
		{
			if (bContextMenu)
				return false;

			return Enabled;
		}

		/// <summary>
		/// Requires a primary project, which every step of ExecuteBatch uses.
		/// </summary>
		public bool Enabled
		{
			get
			{
				return APEnvironment.Engine.Projects.PrimaryProject != null;
			}
		}

		public string Name
		{
			get
			{
				return Resources.DetectClonesName;
			}
		}

		public string ToolTipText
		{
			get
			{
				return Name;
			}
		}

		public string Description
		{
			get
			{
				return Resources.DetectClonesDescription;
			}
		}

		public System.Drawing.Icon SmallIcon
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Reuses SmallIcon, which is null, so the command has no icon.
		/// </summary>
		public System.Drawing.Icon LargeIcon
		{
			get
			{
				System.Drawing.Icon ic = SmallIcon;
				return ic;
			}
		}

		/// <summary>
		/// A new Guid object is created on each access, but always with the same value.
		/// </summary>
		public Guid Category
		{
			get
			{
                return new Guid("{B8586CD8-C056-4B29-98BD-7CCC6AD80521}");
			}
		}

		public string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}
	}
}

namespace PELTELOR.ElreVia.CloneDetection
{
    /// <summary>
    /// Static access point for the environment services. The first access to any member creates the
    /// DependencyBag, whose constructor injects all providers.
    /// </summary>
    [ExcludeFromCodeCoverage]
	internal static class APEnvironment
	{
		/// <summary>
		/// Each service is read through its provider's Value on every access; nothing is cached
		/// here beyond the bag itself.
		/// </summary>
		public static IMessageServiceWithKeys MessageService
		{
			get { return s_bag.Value.MessageServiceProvider.Value; }
		}

        public static IObjectManager6 ObjectMgr 
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }

        public static IEngine3 Engine 
        {
            get { return s_bag.Value.EngineProvider.Value; }
        }

        public static ILanguageModelManager29 LanguageModelMgr 
        {
            get { return s_bag.Value.LanguageModelMgrProvider.Value; }
        }

        public static IMessageStorage2 MessageStorage 
        {
            get { return s_bag.Value.MessageStorageProvider.Value; }
        }

        /// <summary>
        /// Editors are obtained through the provider's Create rather than through a Value property.
        /// </summary>
        public static ISTSnippetEditor CreateSTSnippetEditor()
        {
            return APEnvironment.s_bag.Value.STSnippetEditorProvider.Create();
        }
        public static IIECTextEditor7 CreateIECTextEditor()
        {
            return APEnvironment.s_bag.Value.IECTextEditorProvider.Create();
        }

		/// <summary>
		/// Lazy in its default mode creates the bag only once, even when several threads make the
		/// first call at the same time.
		/// </summary>
		static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => { return new DependencyBag(); });
	}

    /// <summary>
    /// Holder filled by the component model: the constructor passes itself to InjectDependencies,
    /// which sets the attributed properties through their private setters.
    /// </summary>
    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }
        public void InjectionComplete()
        {
        }

        /// <summary>
        /// The provider properties are written only by injection; their private setters keep other
        /// code from replacing them.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager6> ObjectMgrProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine3> EngineProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager29> LanguageModelMgrProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage2> MessageStorageProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// This provider is bound to the implementation with the given GUID, not chosen by the
        /// interface alone.
        /// </summary>
        [InjectSpecificInstance("{1D94AE03-E740-4FDF-B97E-5F583E7E5AFA}")]
        public ISingleInstanceProvider<ISTSnippetEditor> STSnippetEditorProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IIECTextEditor7> IECTextEditorProvider
        {
            get;
            private set;
        }

    }

}

namespace PELTELOR.ElreVia.CloneDetection
{
    abstract class HashcodeCalculatorBase : ParseTreeSerializer
    {
        internal HashcodeCalculatorBase(BinaryWriter bw)
            : base(bw)
        {
        }

        /// <summary>
        /// Comments write nothing, so code that differs only in its comments hashes the same.
        /// </summary>
        public override void visit(LanguageModelManager.InternalInterfaces._ICommentStatement comment)
        {
        }

        public override void visit(LanguageModelManager.InternalInterfaces._IPragmaStatement pragma)
        {
            if (pragma is LanguageModelManager.InternalInterfaces._IMessageGuidPragmaStatement)
                return;

            if (pragma is LanguageModelManager.InternalInterfaces._IWarningDisableRestorePragmaStatement)
                return;

            Writer.Write(21U);
            Writer.Write(pragma.Text);
        }

        /// <summary>
        /// Writes a tag, recurses into the left side, and adds the right side only as text, so the
        /// name of the accessed component stays part of the hash.
        /// </summary>
        public override void visit(LanguageModelManager.InternalInterfaces._ICompoAccessExpression compo)
        {
            Writer.Write(43u);
            ((LanguageModelManager.InternalInterfaces._IExprement)compo._Left).Accept(this);
            Writer.Write(((IExprement)compo._Right).ToString());
        }

        /// <summary>
        /// Goes through DefaultVariableVisit so that subclasses can add or replace the name
        /// handling and still keep the type data.
        /// </summary>
        public override void visit(LanguageModelManager.InternalInterfaces._IVariableExpression varexp)
        {
            DefaultVariableVisit(varexp);
        }

        /// <summary>
        /// Lets subclasses fall back to the serializer's own literal output after visit for
        /// literals has been overridden.
        /// </summary>
        public void DefaultLiteralVisit(LanguageModelManager.InternalInterfaces._ILiteralExpression literal)
        {
            base.visit(literal);
        }

        /// <summary>
        /// Writes a tag and, when a precompile signature id is present, the variable's type text,
        /// or the signature name if no typed variable is found. With id -1 only the tag is written,
        /// and the variable name is never written here.
        /// </summary>
        public void DefaultVariableVisit(LanguageModelManager.InternalInterfaces._IVariableExpression varexp)
        {
            Writer.Write(41U);
            if (varexp.PrecompileSignatureId != -1)
            {
                ISignature6 sig = APEnvironment.LanguageModelMgr.GetSignatureForPrecompileID(varexp.PrecompileSignatureId);
                IVariable4 vari = sig != null ? sig.GetVariableForPrecompileId(varexp.PrecompileVariableId) : null;
                if (vari != null && vari.Type != null)
                {
                    Writer.Write(vari.Type.ToString());
                }
                else if (sig != null)
                {
                    Writer.Write(sig.Name);
                }
            }
        }
    }

    /// <summary>
    /// Hashes for equal structure. Variable names and literal values are replaced by the index of
    /// their first occurrence in this calculator, so code with consistently renamed variables and
    /// consistently changed values writes the same index sequence.
    /// </summary>
    class HashcodeCalculatorForEquality : HashcodeCalculatorBase
    {
        /// <summary>
        /// Tables for the first-occurrence indices. They live as long as the calculator, so indices
        /// carry over across calls on the same instance.
        /// </summary>
        LList<string> NameList { get; } = new LList<string>();
        LList<Int64> IntegerList { get; } = new LList<Int64>();
        LList<ulong> UIntegerList { get; } = new LList<ulong>();
        LList<string> StringList { get; } = new LList<string>();
        LList<double> FloatList { get; } = new LList<double>();

        internal HashcodeCalculatorForEquality(BinaryWriter bw) : base(bw)
        {
        }

        /// <summary>
        /// Each factory wraps a fresh ChecksumStream. The two others return subclasses that keep
        /// the real variable names or the literal values in the hash.
        /// </summary>
        public static HashcodeCalculatorForEquality CreateCalculator()
        {
            var stream = new ChecksumStream();
            var bw = new BinaryWriter(stream);
            return new HashcodeCalculatorForEquality(bw);
        }

        public static HashcodeCalculatorForEquality CreateCalculatorWithVariableNames()
        {
            var stream = new ChecksumStream();
            var bw = new BinaryWriter(stream);
            return new HashcodeCalculatorForEqualityConsideringVariableNames(bw);
        }

        public static HashcodeCalculatorForEquality CreateCalculatorWithLiteralValues()
        {
            var stream = new ChecksumStream();
            var bw = new BinaryWriter(stream);
            return new HashcodeCalculatorForEqualityConsideringLiteralValues(bw);
        }

        /// <summary>
        /// Linear search that ignores case: the names a, B, A get 0, 1, 0. An unknown name is
        /// appended and gets the next index.
        /// </summary>
        int GetNameIndex(string stName)
        {
            for(int i = 0;i < NameList.Count;++i)
            {
                if (String.Compare(stName, NameList[i], true) == 0)
                    return i;
            }
            NameList.Add(stName);
            return NameList.Count - 1;
        }

        int GetIntegerIndex(Int64 l)
        {
            for (int i = 0; i < IntegerList.Count; ++i)
            {
                if (l == IntegerList[i])
                    return i;
            }
            IntegerList.Add(l);
            return IntegerList.Count - 1;
        }

        int GetUIntegerIndex(ulong l)
        {
            for (int i = 0; i < UIntegerList.Count; ++i)
            {
                if (l == UIntegerList[i])
                    return i;
            }
            UIntegerList.Add(l);
            return UIntegerList.Count - 1;
        }

        /// <summary>
        /// Uses exact double equality; because NaN never equals itself, each NaN literal gets a new
        /// index.
        /// </summary>
        int GetFloatIndex(double d)
        {
            for(int i = 0;i < FloatList.Count;++i)
            {
                if (d == FloatList[i])
                    return i;
            }
            FloatList.Add(d);
            return FloatList.Count - 1;
        }

        /// <summary>
        /// Compares case-sensitively, unlike names: "x" and "X" get different indices.
        /// </summary>
        int GetStringIndex(string stName)
        {
            for (int i = 0; i < StringList.Count; ++i)
            {
                if (String.Compare(stName, StringList[i], false) == 0)
                    return i;
            }
            StringList.Add(stName);
            return StringList.Count - 1;
        }

        /// <summary>
        /// One-shot hash: visits the expression with a fresh calculator, flushes the writer so
        /// buffered bytes reach the stream, then closes the stream to finalize Checksum.
        /// </summary>
        public static uint CalculateHash(LanguageModelManager.InternalInterfaces._IExprement expr)
        {
            var stream = new ChecksumStream();
            var bw = new BinaryWriter(stream);
            var ph = new HashcodeCalculatorForEquality(bw);
            expr.Accept(ph);
            bw.Flush();
            stream.Close();
            return stream.Checksum;
        }

        /// <summary>
        /// Reuses this instance's stream and index tables, so the returned register covers every
        /// statement visited so far, not just this one. It is the value before the final XOR.
        /// </summary>
        public uint CalculateHashIncremental(LanguageModelManager.InternalInterfaces._IStatement state)
        {
            state.Accept(this);
            return ((ChecksumStream)Writer.BaseStream).CurrentSum;
        }
        /// <summary>
        /// Adds the first-occurrence index after the type data written by the base visit.
        /// </summary>
        public override void visit(LanguageModelManager.InternalInterfaces._IVariableExpression varexp)
        {
            base.visit(varexp);
            Writer.Write(GetNameIndex(varexp.Name));
        }

        /// <summary>
        /// Writes the constant type and then an index for Int, UInt, Float or String, or the value
        /// itself for Bool. Any other kind adds nothing after the type.
        /// </summary>
        public override void visit(LanguageModelManager.InternalInterfaces._ILiteralExpression literal)
        {
            Writer.Write((uint)literal.ConstantType);
            switch (((ILiteralExpression)literal).LiteralValue.KindOf)
            {
                case KindOfLiteral.Int:
                    Writer.Write(GetIntegerIndex(((ILiteralExpression)literal).LiteralValue.SignedLong));
                    break;
                case KindOfLiteral.UInt:
                    Writer.Write(GetUIntegerIndex(((ILiteralExpression)literal).LiteralValue.UnsignedLong));
                    break;
                case KindOfLiteral.Float:
                    Writer.Write(GetFloatIndex(((ILiteralExpression)literal).LiteralValue.Float));
                    break;
                case KindOfLiteral.String:
                    Writer.Write(GetStringIndex(((ILiteralExpression)literal).LiteralValue.String));
                    break;
                case KindOfLiteral.Bool:
                    Writer.Write(((ILiteralExpression)literal).LiteralValue.Bool);
                    break;
            }
        }
    }

    /// <summary>
    /// Writes the variable's real name after its type data instead of an index, so renamed
    /// variables hash differently. The index-writing visit of the equality base is not called.
    /// </summary>
    class HashcodeCalculatorForEqualityConsideringVariableNames : HashcodeCalculatorForEquality
    {
        internal HashcodeCalculatorForEqualityConsideringVariableNames(BinaryWriter bw) : base(bw)
        {
        
        }
        public override void visit(LanguageModelManager.InternalInterfaces._IVariableExpression varexp)
        {
            DefaultVariableVisit(varexp);
            Writer.Write(varexp.Name);
        }
    }

    /// <summary>
    /// Uses the serializer's default literal output instead of first-occurrence indices, so
    /// differing literal values change the hash.
    /// </summary>
    class HashcodeCalculatorForEqualityConsideringLiteralValues : HashcodeCalculatorForEquality
    {
        internal HashcodeCalculatorForEqualityConsideringLiteralValues(BinaryWriter bw) : base(bw)
        {

        }
        public override void visit(LanguageModelManager.InternalInterfaces._ILiteralExpression literal)
        {
            DefaultLiteralVisit(literal);
        }
    }

    /// <summary>
    /// Similarity hasher: each statement in a sequence is hashed into its own ChecksumStream,
    /// stored in the caller's dictionary and folded into the enclosing hash. Literal values other
    /// than Bool are left out, so code that differs only in numbers or strings hashes the same.
    /// </summary>
    class SimilarityHashcodeCalculatorForAllStatements : HashcodeCalculatorBase
    {
        /// <summary>
        /// Caller-owned map filled during the visit; an entry for a statement that is already
        /// present is overwritten.
        /// </summary>
        LDictionary<LanguageModelManager.InternalInterfaces._IStatement, uint> _hashcodeOfStatements;
        /// <summary>
        /// Stack of writers. The bottom entry is the root writer from the constructor, so after any
        /// Pop that follows a Push there is still a writer to return to.
        /// </summary>
        LStack<BinaryWriter> _currentwriter = new LStack<BinaryWriter>();

        SimilarityHashcodeCalculatorForAllStatements(BinaryWriter bw) : base(bw)
        {
            _currentwriter.Push(bw);
        }

        /// <summary>
        /// Starts a new hash frame and redirects Writer to it.
        /// </summary>
        void Push()
        {
            var stream = new ChecksumStream();
            var bw = new BinaryWriter(stream);
            _currentwriter.Push(bw);
            Writer = bw;
        }
        /// <summary>
        /// Drops the current frame and points Writer back at the enclosing one.
        /// </summary>
        void Pop()
        {
            _currentwriter.Pop();
            Writer = _currentwriter.Peek();
        }

        /// <summary>
        /// Returns the finished hash of the whole sequence and records a hash in
        /// hashcodeOfStatements for each statement of every sequence the visit reaches.
        /// </summary>
        public static uint CalculateHashCodeForAllStatements(LanguageModelManager.InternalInterfaces._ISequenceStatement seqParseTree, LDictionary<LanguageModelManager.InternalInterfaces._IStatement, uint> hashcodeOfStatements)
        {
            var stream = new ChecksumStream();
            var bw = new BinaryWriter(stream);
            var ph = new SimilarityHashcodeCalculatorForAllStatements(bw);
            {
                ph._hashcodeOfStatements = hashcodeOfStatements;
                seqParseTree.Accept(ph);
                bw.Flush();
                stream.Close();
                return stream.Checksum;
            }
        }

        /// <summary>
        /// Writes a tag and the statement count, then hashes each statement in its own frame and
        /// writes that hash, so the sequence hash depends on its statements' hashes in their order.
        /// </summary>
        public override void visit(LanguageModelManager.InternalInterfaces._ISequenceStatement seq)
        {
            Writer.Write(12u);
            Writer.Write(seq._StatementList.Count);
            for (int i = 0; i < seq._StatementList.Count; ++i)
            {
                Push();
                ((LanguageModelManager.InternalInterfaces._IExprement)seq._StatementList[i]).Accept(this);
                // Closing the BinaryWriter also closes its ChecksumStream, which finalizes
                // Checksum. Without this step the stored hash would lack the final XOR.
                _currentwriter.Peek().Close();
                uint hash = ((ChecksumStream)_currentwriter.Peek().BaseStream).Checksum;
                _hashcodeOfStatements[seq._StatementList[i]] = hash;
                // Pop must come after the hash has been read, so that the parent writer is the one
                // that receives the hash.
                Pop();
                Writer.Write(hash);
            }
        }

        /// <summary>
        /// Only the constant type is written, plus the value for Bool literals.
        /// </summary>
        public override void visit(LanguageModelManager.InternalInterfaces._ILiteralExpression literal)
        {
            Writer.Write((uint)literal.ConstantType);
            var kindOf = ((ILiteralExpression)literal).LiteralValue.KindOf;
            if (kindOf == KindOfLiteral.Bool)
            {
                Writer.Write(((ILiteralExpression)literal).LiteralValue.Bool);
            }
        }
    }
}
