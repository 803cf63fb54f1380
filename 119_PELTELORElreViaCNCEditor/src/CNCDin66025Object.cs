/*
 * Holds a DIN-66025 G-code program as a text document and derives from it, on demand, a queue of
 * path pieces with per-piece attributes, a line-to-piece index, the set of lines that use IEC
 * variables and the decoder's final state. Reading Queue fills these caches by parsing the text
 * with GHelpers.Parse and running a decoder chosen by CNC version. Edits made through Replace,
 * ASCIIRepresentation, RenameIECVarOrSigRef or BuildFromQueue call InvalidateQueue, so the next
 * read decodes again. In the other direction, GCodeFromQueue writes a queue back as text: mode,
 * compensation and spindle sentences go around each piece, then the program is renumbered and
 * simplified. UpdateGCode and CreateGCode produce text for one existing or new piece from the
 * cached attributes, and most members that read properties or settings need MasterObject to be set
 * first.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using PELTELOR.ElreVia.CNCFBInstance;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModel;
// using PELTELOR.ElreVia.PlotLib; (this build: nothing of it is used here, and that namespace would hide the type _PlotLib.PlotLib from the editor)
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.TextDocument;

namespace PELTELOR.ElreVia.CNCEditor
{
	/// <summary>
	/// A CNC DIN-66025 program (subnode of ElreVia), normally holds an ASCII
	/// representation of the program ( property <see cref="TextDocument"/> )
	/// </summary>
	[StorageVersion( "3.3.2.0" )]
	[TypeGuid( "{5D419898-6F7D-46bb-99D2-CA1E6CDE1AEC}" )]
	public class CNCDin66025Object :
		GenericObject2, ICNCDin66025Object
	{
		/// <summary>
		/// This is the DIN-66025 program code as a text document.
		/// </summary>
		[StorageVersion( "3.3.2.0" )]
		[DefaultSerialization( "DIN66025" )]
		[DefaultDuplication( DuplicationMethod.Deep )]
		private ITextDocument m_tdDIN66025;

		/// <summary>
		/// Path queue, NULL means: invalid
		/// </summary>
		/// <seealso cref="IGeoInfo"/>
		[DefaultDuplication( DuplicationMethod.Deep )]
		private List<IGeoInfo> m_queue;

		/// <summary>
		/// The list of used variables and signals
		/// </summary>
		[DefaultDuplication( DuplicationMethod.Deep )]
		private IList<GVarRef> m_usedIECVariables;

		/// <summary>
		/// State of the decoder at the end of the program.
		/// May be <c>null</c>.
		/// </summary>
		[DefaultDuplication( DuplicationMethod.Deep )]
		private DecoderState m_decoderState;

		/// <summary>
		/// Translates line numbers into indices of path patterns.
		/// See <see cref="GetObjectsOfLine"/> etc.
		/// </summary>
		[DefaultDuplication( DuplicationMethod.Deep )]
		private List<List<int>> m_linequeue;

		/// <summary>
		/// Indices of lines that contain IEC variables
		/// </summary>
		[DefaultDuplication( DuplicationMethod.Deep )]
		private Set<int> m_varLines;

		/// <summary>
		/// Detailed informations for every GeoInfo.
		/// </summary>
		[DefaultDuplication( DuplicationMethod.Deep )]
		private List<GAttribute> m_attribs;

		/// <summary>
		/// Id generator for this object, shared with its text document; AfterClone and
		/// AfterDeserialize attach it to the document again so the document keeps drawing ids from
		/// this object's generator.
		/// </summary>
		private IUniqueIdGenerator _idGen = new LocalUniqueIdGenerator();

		/// <summary>
		/// Implements every IUniqueIdGenerator member explicitly by forwarding to the matching
		/// DefaultUniqueIdGenerator base method, without changing its behaviour.
		/// </summary>
		class LocalUniqueIdGenerator
			: DefaultUniqueIdGenerator, IUniqueIdGenerator
		{
			public LocalUniqueIdGenerator()
			{
			}

			void IUniqueIdGenerator.Reset()
			{
				base.Reset();
			}

			long IUniqueIdGenerator.GetNext( bool a )
			{
				return base.GetNext( a );
			}

			void IUniqueIdGenerator.Use( long a )
			{
				base.Use( a );
			}

			bool IUniqueIdGenerator.IsUsed( long a )
			{
				return base.IsUsed( a );
			}

			void IUniqueIdGenerator.RestoreFromString( string a )
			{
				base.RestoreFromString( a );
			}

			string IUniqueIdGenerator.StoreToString()
			{
				return base.StoreToString();
			}
		}

		/// <summary>
		/// The document is created with this object's generator; m_queue starts as null so that the
		/// first read of Queue triggers a decode.
		/// </summary>
		public CNCDin66025Object()
		{
			m_tdDIN66025 = MiscHelpers.CreateTextDocument( _idGen );
			m_queue = null;
			m_usedIECVariables = new List<GVarRef>();
			m_decoderState = null;
			m_linequeue = new List<List<int>>();
			m_varLines = new Set<int>();
			m_attribs = new List<GAttribute>();
		}

		public override void AfterClone()
		{
			this.TextDocument.SetUniqueIdGenerator( _idGen );
		}

		public override void AfterDeserialize()
		{
			this.TextDocument.SetUniqueIdGenerator( _idGen );
		}

		#region GenericObject2 interface IObject

		public int CheckRelationships( IObject parentObject, IObject[] childObjects )
		{
			return -1;
		}

		public bool CanRename
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Rejects every parent, and AcceptsChildObject rejects every child type.
		/// </summary>
		public bool AcceptsParentObject( IObject parentObject )
		{
			return false;
		}

		public bool AcceptsChildObject( Type childObjectType )
		{
			return false;
		}

		#endregion GenericObject2 interface IObject

		#region GenericObject2 interface IGenericObject

		public Guid Namespace
		{
			get
			{
				return Guid.Empty;
			}
		}

		public bool CheckName( string stName )
		{
			return false;
		}

		public IEmbeddedObject[] EmbeddedObjects
		{
			get { return null; }
		}

		#endregion GenericObject2 interface IGenericObject

		#region IGenericObject

		private static bool IsWhiteSpace( char c )
		{
			return c == ' ' || c == '\t';
		}

		/// <summary>
		/// nPosition is an encoded Din66025Pos (line, column). A nonzero nLength returns that many
		/// characters starting at the position, or for a negative length the characters ending
		/// there: column 10 with -3 gives columns 7 to 9. A zero length with bWord returns the word
		/// around the column, otherwise the whole line, and in both cases nPosition and nLength are
		/// rewritten to the returned span. An invalid position or a line outside the document
		/// yields an empty string.
		/// </summary>
		public string GetContentString( ref long nPosition, ref int nLength, bool bWord )
		{
			if ( !Din66025Pos.IsValid( nPosition ) )
				return "";
			Din66025Pos pos = new Din66025Pos( nPosition );
			if ( pos.Line < 0 || pos.Line >= this.TextDocument.LineCount )
				return "";
			int nLineStart = this.TextDocument.GetLineStartOffset( pos.Line );
			if ( nLength != 0 )
			{
				int offset = nLineStart + pos.Column;
				if ( nLength > 0 )
					return this.TextDocument.GetText( offset, nLength );
				else
					return this.TextDocument.GetText( offset + nLength, -nLength );
			}
			else
			{
				if ( bWord )
				{
					String stLine = this.TextDocument.GetLineText( pos.Line );
					// The column is clamped to the last character. On an empty line Min gives -1
					// and Max raises it to 0, which equals the length, so the check below returns
					// an empty string.
					int iCol =
						Math.Max( 0, Math.Min( stLine.Length - 1, pos.Column ) );
					if ( iCol == stLine.Length )
						return "";
					int iWordStart =
						TextUtilities.FindWordStart( stLine, iCol );
					int iWordEnd =
						TextUtilities.FindWordEnd( stLine, iCol + 1 );
					// Din66025Pos stores the column as a short, hence the cast.
					nPosition = new Din66025Pos( pos.Line, (short)iWordStart ).ToPosID();
					nLength = iWordEnd - iWordStart;
					return stLine.Substring( iWordStart, nLength );
				}
				else
				{
					nPosition = new Din66025Pos( pos.Line, 0 ).ToPosID();
					nLength = TextDocument.GetLineLength( pos.Line );
					return TextDocument.GetLineText( pos.Line );
				}
			}
		}

		/// <summary>
		/// Returns null rather than throwing for an undecodable position.
		/// </summary>
		public String GetPositionText( long lPos )
		{
			if ( Din66025Pos.IsValid( lPos ) )
				return new Din66025Pos( lPos ).ToString();
			else
				return null;
		}

		public void HandleRenamed()
		{
		}

		public IMetaObject MetaObject
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		#endregion IGenericObject

		#region GenericObject2 interface Object

		public IUniqueIdGenerator UniqueIdGenerator
		{
			get
			{
				return _idGen;
			}
		}

		#endregion GenericObject interface Object

		#region ICNCProgramSource

		/// <summary>
		/// The CNC-Object; is set automatically on various occasions.
		/// If it's <c>null</c>, some functionality doesn't work.
		/// </summary>
		public ICNCObjectI MasterObject
		{
			get
			{
				return m_cnc;
			}
			set
			{
				m_cnc = value;
			}
		}

		/// <summary>
		/// Invalides this text program object and uses the queue to recreate the
		/// text body.
		/// Does not check if the source of the queue lies on the object itself.
		/// </summary>
		/// <seealso cref="Queue"/>
		public void BuildFromQueue( List<IGeoInfo> queue )
		{
			// The caches are dropped before the text is rewritten. InvalidateQueue only lets go of
			// m_queue without clearing the list, so a queue the caller got from Queue is still
			// intact here; writing the text needs MasterObject for the property lookup.
			InvalidateQueue();
			StringBuilder sb = new StringBuilder();
			GCodeFromQueue( sb, queue );
			TextDocument.Text = sb.ToString();
		}

		public ICNCProgramSourceType SourceType
		{
			get
			{
				return CNCDin66025Type.Singleton;
			}
		}

		/// <summary>
		/// Readonly queue of path pieces. Is <c>null</c> if the queue
		/// is not updated and cannot be updated using <c>UpdateQueue()</c>
		/// </summary>
		public List<IGeoInfo> Queue
		{
			get
			{
				// Decodes lazily. An exception from UpdateQueue, for instance with no
				// MasterObject, is swallowed and the result stays null. A TranslationException is
				// already caught inside QueueFromGCode, so after a decoding error the list holds
				// whatever pieces were decoded before it, and the error messages are lost.
				if ( m_queue == null )
				{
					try
					{
						UpdateQueue();
					}
					catch ( Exception e )
					{
						// doesn't work -> queue is null
					}
				}
				return m_queue;
			}
		}

		/// <summary>
		/// Returns the list of variables and signals given in Q-Words
		/// or after '%'-characters. Re-parses the text if the queue is invalid.
		/// </summary>
		public IList<GVarRef> UsedIECVariables
		{
			get
			{
				// With an invalid queue this only parses, it does not decode, using the private
				// Parse overload that always uses SMC_CNC_REF. The result is returned without
				// being cached and the parse messages are discarded.
				if ( m_queue == null )
				{
					List<GMessage> messages = new List<GMessage>();
					int iNumLines;
					IList<GVarRef> variables;
					Set<int> varLines;
					IList<String> usedStrings;
					Parse( messages, out iNumLines,
						out variables, out varLines, out usedStrings );
					return variables;
				}
				return m_usedIECVariables;
			}
		}

		/// <summary>
		/// Computes a new position id for a subposition represented on the original
		/// position <c>nPosOrig</c> with offset <c>nOffset</c>.
		/// </summary>
		public long CreateSubPosition( long nPosOrig, short nOffset )
		{
			Din66025Pos posOrig = new Din66025Pos( nPosOrig );
			Din66025Pos newPos = new Din66025Pos( posOrig.Line, (short)( posOrig.Column + nOffset ) );
			return newPos.ToPosID();
		}

		/// <summary>
		/// Resolves the IEC-expression as a type or gets <c>null</c> if the
		/// expression could not be resolved; <c>stErrorMsg</c> is set in such cases.
		/// </summary>
		public IType GetIECVarType( string stVarExp, out string stErrorMsg )
		{
			// Any exception from the lookup, including the InvalidOperationException for a missing
			// meta object, becomes a null result with its message.
			try
			{
				stErrorMsg = "";
				return LookupExp( stVarExp );
			}
			catch ( Exception e )
			{
				stErrorMsg = e.Message;
				return null;
			}
		}

		public void RenameIECVarOrSigRef( ISourcePosition pos, String stOldName, String stNewName )
		{
			int iOffsetOfStrPositionRelativeToIECVar = 0;
			Din66025Pos.Enc kind;
			// This IsValid overload also reports the encoding kind and an offset. For REGULAR
			// positions the search range is pos.Length; for other kinds it is that reported
			// offset.
			if ( Din66025Pos.IsValid( pos.PositionCombination, out kind, out iOffsetOfStrPositionRelativeToIECVar ) )
			{
				Din66025Pos posOrig = new Din66025Pos( pos.PositionCombination );
				int length = kind == Din66025Pos.Enc.REGULAR ? pos.Length : iOffsetOfStrPositionRelativeToIECVar;
				int offset = TextDocument.GetLineStartOffset( posOrig.Line ) + posOrig.Column;
				String stExpression = TextDocument.GetText( offset, length );
				// Only the first case-insensitive match in the range is renamed, and when there is
				// none the text and caches are left as they are.
				int iPos = stExpression.IndexOf( stOldName, StringComparison.InvariantCultureIgnoreCase );
				if ( iPos == -1 )
				{
					return;
				}
				// Removal and insertion at the same offset replace the old name in place; the
				// caches are invalidated because the text changed.
				TextDocument.Remove( offset + iPos, stOldName.Length );
				TextDocument.Insert( offset + iPos, stNewName );
				InvalidateQueue();
			}
			else
			{
				throw new ArgumentException( "Rename: invalid position information" );
			}
		}

		/// <summary>
		/// Drops the queue reference without clearing the list and clears the other caches;
		/// m_decoderState is kept, so CreateGCode can still see the last decoded state until the
		/// next decode.
		/// </summary>
		public void InvalidateQueue()
		{
			m_queue = null;
			m_linequeue.Clear();
			m_attribs.Clear();
			m_usedIECVariables.Clear();
			m_varLines.Clear();
		}

		/// <summary>
		/// Re-reads the G-Code and updates both the line-based attribute mapping and
		/// the G-Code-Queue.
		/// <para>The GCodeQueue is also changed on error
		/// (lines that were handled correctly).</para>
		/// </summary>
		public IEnumerable<ICNCMessage> RebuildQueue()
		{
			// Decodes immediately, even if the cache is valid, and converts the GMessage list into
			// ICNCMessage values.
			return CNCObject.Convert( UpdateQueue() );
		}

		/// <summary>
		/// Indices of path pieces that were read from the <c>iLine</c>
		/// th line of the G-Code program
		/// </summary>
		public List<int> GetObjectsOfLine( int iLine )
		{
			// Returns the cached list itself, not a copy. The index is filled only by
			// UpdateLinenumbers, so calling this does not trigger decoding, and it gives empty
			// results after InvalidateQueue until the queue is read again.
			if ( iLine < 0 ||
				 iLine >= m_linequeue.Count )
				return new List<int>();
			return m_linequeue[ iLine ];
		}

		/// <summary>
		/// Returns <c>true</c> iff. the <c>iLine</c>th line contains IEC variables
		/// </summary>
		public bool ContainsIECVars( int iLine )
		{
			return m_varLines.Contains( iLine );
		}

		/// <summary>
		/// Subeditor for the embedded objects inside a CNC program or buffer
		/// </summary>
		/// <param name="editor">the parent CNC program- or buffer editor</param>
		/// <returns>CNCDin66025Editor instance</returns>
		public ICNCSubEditor CreateSubEditor( ICNCEditorI editor )
		{
			return new CNCDin66025Editor( editor );
		}

		/// <summary>
		/// Returns the program text unchanged, without any messages.
		/// </summary>
		public IEnumerable<ICNCMessage> ConvertToGCode( out String stGCode )
		{
			// The text needs no conversion, so the message sequence is always empty.
			stGCode = this.TextDocument.Text;
			return Fun.Tuple<ICNCMessage>( new ICNCMessage[0] );
		}

		public int NumberOfLines
		{
			get { return TextDocument.LineCount; }
		}

		/// <summary>
		/// NOTE: returns a single block for the whole text of this editor
		/// </summary>
		public PELTELOR.ElreVia.Core.Objects.SearchableTextBlock[] GetSearchableTextBlocks()
		{
			return GetSearchableTextBlocks( new Din66025Pos( 0, 0 ).ToPosID(), this.TextDocument.Length );
		}

		/// <summary>
		/// NOTE: returns a single block for a selected range of lines
		/// </summary>
		public PELTELOR.ElreVia.Core.Objects.SearchableTextBlock[] GetSearchableTextBlocks( long nPosition, int nLength )
		{
			// Works in absolute document offsets. Text is padded with NUL characters from the
			// start of the first line, so index 0 of Text is that line's start and each entry of
			// PositionOffsets can index Text directly.
			Din66025Pos pos = new Din66025Pos( nPosition );
			int iIdxOfFirstLine = pos.Line;
			int iLineStart = TextDocument.GetLineStartOffset( iIdxOfFirstLine );
			int iStart = iLineStart + pos.Column;
			int iEnd = iStart + nLength;
			// The last line is looked up from the end offset before any swap. For a negative
			// length the end lies before the start, so that line becomes the first one below.
			int iIdxOfLastLine = TextDocument.FindLineByOffset( iEnd );
			if ( iEnd < iStart )
			{
				iLineStart = TextDocument.GetLineStartOffset( iIdxOfLastLine );
				iIdxOfFirstLine = iIdxOfLastLine;
				iIdxOfLastLine = pos.Line;
				nLength = -nLength;
				iStart = iEnd;
				iEnd = iStart + nLength;
			}
			SearchableTextBlock b = new SearchableTextBlock();
			b.Text = RepN( '\0', iStart - iLineStart ) + TextDocument.GetText( iStart, nLength );
			int Ql = 1 + iIdxOfLastLine - iIdxOfFirstLine;
			b.PositionIds = new long[Ql];
			b.PositionOffsets = new int[Ql];
			for ( int i = iIdxOfFirstLine; i <= iIdxOfLastLine; ++i )
			{
				int j = i - iIdxOfFirstLine;
				// The position id of each line is the encoded start of that line, and its offset is measured
				// from the start of the first line, matching the NUL padding above.
				b.PositionIds[j] = new Din66025Pos( i, 0 ).ToPosID();
				b.PositionOffsets[j] = TextDocument.GetLineStartOffset( i ) - iLineStart;
			}
			return new SearchableTextBlock[] { b };
		}

		/// <summary>
		/// Builds N copies of c; N = 0 gives an empty string, and a negative N makes the
		/// StringBuilder capacity argument throw ArgumentOutOfRangeException.
		/// </summary>
		private static string RepN( Char c, int N )
		{
			StringBuilder sb = new StringBuilder( N );
			for ( int i = 0; i != N; ++i )
				sb.Append( c );
			return sb.ToString();
		}

		public void Replace( long nPosition, int nLength, String stReplacement )
		{
			Din66025Pos pos = new Din66025Pos( nPosition );
			// Converts the encoded position into an absolute offset, removes nLength characters
			// there, inserts the replacement at the same offset and drops the caches.
			int nLineStart = TextDocument.GetLineStartOffset( pos.Line );
			int nStart = nLineStart + pos.Column;
			TextDocument.Remove( nStart, nLength );
			TextDocument.Insert( nStart, stReplacement );
			InvalidateQueue();
		}

		public String ASCIIRepresentation
		{
			get { return TextDocument.Text; }
			set
			{
				// Setting the text invalidates the caches; writing through TextDocument directly
				// does not.
				TextDocument.Text = value;
				InvalidateQueue();
			}
		}

		public ITextDocument TextDocument
		{
			get { return m_tdDIN66025; }
		}

		/// <summary>
		/// Regenerates the text of existing piece iObj, keeping the words of its original block
		/// where possible and taking new values from the piece. T words are always dropped; arcs
		/// (MOVTYP 2 or 3) also drop R, and 2D arcs drop K. N and G words stay as written.
		/// </summary>
		public string UpdateGCode( int iObj )
		{
			List<IGeoInfo> queue = Queue;
			IGeoInfo path = queue[iObj];
			GAttribute attr = m_attribs[iObj];
			string stModes3D = path.MODE_3D ? "XYZIJK" : "XYZIJ";
			string stSupported = "NG";
			string stOmitted = "T";
			if ( path.MOVTYP == 2 ||
				 path.MOVTYP == 3 )
			{
				stOmitted += "R";
				if ( !path.MODE_3D )
					stOmitted += "K";
			}

			List<GElem> original = attr.Words;
			List<GElem> update = GHelpers.GetWords( path, attr.XYZMode, attr.IJKMode, attr.DisplacementCS );
			// Removes the omitted addresses, scanning backwards so that RemoveAt does not shift
			// entries not yet visited.
			for ( int i = original.Count - 1; i >= 0; --i )
			{
				GWord w = original[i] as GWord;
				if ( w == null )
					continue;
				if ( stOmitted.IndexOf( w.Address ) != -1 )
					original.RemoveAt( i );
			}

			int iModeHC = 0;
			int iIndexOfHelpID = 0;
			// Scans backwards, so an L or O word that follows an H in the block is seen first and
			// sets the mode for that H. L with a value of 0 or more gives mode 2, a negative L
			// gives mode 3, and O gives mode 1. HELPID entries are used from index 0 as the block
			// is read from its end.
			for ( int i = original.Count - 1; i >= 0; --i )
			{
				GWord w = original[i] as GWord;
				if ( w == null )
					continue;
				switch ( w.Address )
				{
					case 'L':
						iModeHC = ( w.Type == GVType.INT ? w.IntValue : w.DoubleValue ) >= 0 ? 2 : 3;
						break;
					case 'H':
						if ( iModeHC != 0 &&
							 iIndexOfHelpID < path.HELPID.Length &&
							 path.HELPID[iIndexOfHelpID] != 0 )
						{
							update.Add( new GWord( 'H', (int)path.HELPID[iIndexOfHelpID] ) );
							char wChar = 'O';
							double dPosition = path.HELPPOS[iIndexOfHelpID];
							switch ( iModeHC )
							{
								// Mode 2 turns the relative helper position into a distance from
								// the start: HELPPOS 0.25 with LENGTH 40 gives L10. Mode 3
								// measures from the end: 10 - 40 = L-30. Mode 1 writes the
								// relative value as an O word.
								case 2:
									wChar = 'L';
									dPosition *= path.LENGTH;
									break;
								case 3:
									wChar = 'L';
									dPosition = dPosition * path.LENGTH - path.LENGTH;
									break;
								case 1:
									wChar = 'O';
									break;
							}
							update.Add( new GWord( wChar, dPosition ) );
							iModeHC = 0;
							iIndexOfHelpID += 1;
						}
						break;
					case 'O':
						iModeHC = 1;
						break;
				}
			}

			// replaces values
			for ( int i = original.Count - 1; i >= 0; --i )
			{
				GWord w = original[i] as GWord;
				if ( w == null || stSupported.IndexOf( w.Address ) != -1 )
					continue;
				for ( int j = 0; j < update.Count; ++j )
				{
					GWord iw = update[j] as GWord;
					if ( iw != null && w.Address == iw.Address )
					{
						original.RemoveAt( i );
						original.Insert( i, iw );
						update.RemoveAt( j );
						break;
					}
				}
			}

			// Appends the update words that are still unused in the order X, Y, Z, I, J and, in 3D
			// mode, K; unused words with any other address are dropped.
			char[] a = stModes3D.ToCharArray();
			for ( int i = 0; i < a.Length; ++i )
			{
				if ( a[i] != ' ' )
				{
					for ( int j = 0; j < update.Count; ++j )
					{
						GWord w = update[j] as GWord;
						if ( w.Address == a[i] )
						{
							original.Add( w );
							update.RemoveAt( j );
						}
					}
				}
			}

			return GHelpers.TextRepresentation( original );
		}

		/// <summary>
		/// Builds a queue from the stGCode text. Does not guarantee
		/// the "same" results as <see cref="GCodeFromQueue"/>, since the text
		/// is converted into an equivalent text representation
		/// </summary>
		public static void QueueFromGCode(
			String stGCode,
			ICNCProperty prop,
			ICNCSettings settings,
			ref List<IGeoInfo> queue,
			List<GAttribute> attribs,
			List<GMessage> msgs,
			out IList<GVarRef> usedIECVariables,
			out Set<int> varLines,
			out DecoderState decoderState,
			out int iNumLines )
		{
			// Reuses the caller's queue list when one is given, otherwise creates one. Both lists
			// are cleared and the out values start as null, so after a failed parse they stay
			// null.
			PosInfo StartPos = new PosInfo( prop.StartPosition );

			iNumLines = 0;
			queue = queue ?? new List<IGeoInfo>();
			queue.Clear();
			attribs.Clear();
			decoderState = null;
			varLines = null;
			usedIECVariables = null;
			IList<String> usedStrings = null;

			try
			{
				List<GElem> words = new List<GElem>( Parse(
					stGCode, msgs, settings.PathPreprocessors, Common.CompilerVersionToUse, prop.CompileMode,
					out iNumLines, out usedIECVariables, out varLines, out usedStrings ) );
				// The step limit grows with program size but is at least 10000: 50 words give
				// 10000, 250 words give 25000.
				uint maxSteps = Math.Max( 10000, (uint)( words.Count ) * 100 );
				var args = new DecoderArgs( StartPos, prop.DefaultVelocity,
					prop.DefaultAcceleration, prop.DefaultDeceleration,
					prop.DefaultVelocityFF, prop.DefaultAccelerationFF, prop.DefaultDecelerationFF,
					prop.Use3DMode );
				decoderState = DecodeS( settings, args, queue, attribs, words, maxSteps,
					prop.StepSuppression, OfflineVarVal.ToDict( prop.OfflineValues ) );
			}
			catch ( TranslationException exc )
			{
				// Only TranslationException becomes an ERROR message at the reported line and
				// column; any other exception propagates to the caller.
				msgs.Add( new GMessage( exc.Message, "", exc.Line, exc.Column, exc.Length, CNCMessageSeverity.ERROR ) );
			}
		}

		/// <summary>
		/// Decodes the text of the code program, returns a list
		/// of messages.
		/// <para>
		/// The GCodeQueue is also changed on error
		/// (lines that were handled correctly).
		/// </para>
		/// </summary>
		public List<GMessage> UpdateQueue()
		{
			// Needs MasterObject for the property and settings. The out and ref arguments write
			// straight into the cached fields.
			ICNCProperty prop = CNCProperty.GetCNCPropertyToRead( MasterObject.MetaObject );
			var messages = new List<GMessage>();
			int iNumLines = 0;
			try
			{
				QueueFromGCode( TextDocument.Text, prop,
					MasterObject.Settings, ref m_queue, m_attribs, messages,
					out m_usedIECVariables, out m_varLines, out m_decoderState, out iNumLines );
			}
			finally
			{
				// Rebuilds the line index even when an exception escapes; if no lines were
				// counted, the index is empty.
				UpdateLinenumbers( iNumLines );
			}
			return messages;
		}

		/// <param name="n">index of new path piece</param>
		/// <param name="create">delegate to create</param>
		/// <param name="iOffset">Byte offset of the new gcode block in front of Gi</param>
		/// <param name="vDest">Destination of last move/jump in this block</param>
		/// <returns>String representation of path piece with index <c>n</c></returns>
		public string CreateGCode( int n, GeoInfoCreator create, out int iOffset, out Vector3 vDest )
		{
			// Reading Queue first makes sure the decoder state and attributes match the current
			// text.
			List<IGeoInfo> queue = Queue;
			vDest = new Vector3( 0, 0, 0 );
			iOffset = 0;

			// Without a decoder state the modes in effect at the insertion point are unknown, so
			// nothing is produced.
			if ( m_decoderState == null )
				return "";

			IMetaObject meta = MasterObject.MetaObject;
			ICNCProperty prop = CNCProperty.GetCNCPropertyToRead( meta );

			GMode xyzMode = GMode.ABSOLUTE, ijkMode = GMode.RELATIVE;
			Vector3 vLast = new Vector3( prop.StartPosition.X, prop.StartPosition.Y, prop.StartPosition.Z );
			Vector3 vN = new Vector3( 0, 0, 0 );
			Vector3 vX = new Vector3( 1, 0, 0 );
			Vector3 vY = new Vector3( 0, 1, 0 );
			Vector3 vOriginalN = new Vector3( 0, 0, 1 );
			PosInfo displacementCS = new PosInfo();
			bool bMode3D = false;

			// Appending at the end takes modes, frame and displacement from the decoder's final
			// state and places the text after the whole document. Inserting before piece n takes
			// them from that piece and its attributes and places the text at the start of that
			// piece's source line.
			if ( n == queue.Count )
			{
				xyzMode = m_decoderState.XYZMode;
				ijkMode = m_decoderState.IJKMode;
				vX = m_decoderState.vX;
				vY = m_decoderState.vY;
				vOriginalN = m_decoderState.vN;
				bMode3D = m_decoderState.MODE_3D;
				displacementCS = m_decoderState.DisplacementCS;
				iOffset = TextDocument.Text.Length;
			}
			else
			{
				IGeoInfo toBeReplaced = queue[n];
				xyzMode = m_attribs[n].XYZMode;
				ijkMode = m_attribs[n].IJKMode;
				vX = new Vector3( toBeReplaced.vX );
				vY = new Vector3( toBeReplaced.vY );
				vOriginalN = new Vector3( toBeReplaced.vN );
				bMode3D = toBeReplaced.MODE_3D;
				displacementCS = m_attribs[n].DisplacementCS;
				iOffset = TextDocument.GetLineStartOffset( toBeReplaced.SOURCELINE_NR );
			}

			// The start point and tangent come from the previous piece only when it is not
			// administrative; otherwise the program start position and a zero tangent are used.
			if ( n >= 1 &&
				 !queue[n - 1].IsAdministrative() )
			{
				IGeoInfo last = queue[n - 1];
				vLast = GeoHelpers.PI2Vec( last.DEST_POS );
				vN = last.GetTangent( 1.0 );
			}

			var piece = create( vLast, vN, vX, vY, vOriginalN, n, bMode3D );
			if ( piece == null )
				return "";
			vDest = GeoHelpers.PI2Vec( piece.DEST_POS );
			List<GElem> words = GHelpers.GetWords( piece, xyzMode, ijkMode, displacementCS );
			string updated = GHelpers.TextRepresentation( words );

			// Adds a newline before the block unless it starts the text or follows one, and omits
			// the closing newline when the text at the offset already begins with one. Appending
			// to "G1 X5" gives "\nN0 …\n".
			string prefix = "";
			if ( iOffset != 0 &&
				 TextDocument.GetText( iOffset - 1, 1 ) != "\n" )
				prefix = "\n";
			string suffix = "\n";
			if ( iOffset != TextDocument.Length &&
				 TextDocument.GetText( iOffset, 1 ) == "\n" )
				suffix = "";
			return String.Format( "{0}N0 {1}{2}", prefix, updated, suffix );
		}

		/// <summary>
		/// Prints the parsed queue <c>queue</c> and appends the string
		/// representation to <c>sb</c>
		/// </summary>
		public void GCodeFromQueue( StringBuilder sb, List<IGeoInfo> queue )
		{
			// Uses the master object's property and keeps redundant G words.
			IMetaObject meta = MasterObject.MetaObject;
			ICNCProperty prop = CNCProperty.GetCNCPropertyToRead( meta );
			GCodeFromQueue( sb, queue, prop, false );
		}

		public static void GCodeFromQueue( StringBuilder sb, List<IGeoInfo> queue,
			ICNCProperty prop, Boolean bOmitRedundantGWords )
		{
			// For each piece, mode, compensation and spindle sentences are emitted around its
			// motion sentence. The state carried between pieces is the last end point, 3D mode and
			// normal, the L4–L12 mask and the spindle mask.
			PosInfo displacementCS = new PosInfo();
			PosInfo LastEndPos = new PosInfo( prop.StartPosition );

			Boolean bIn3DMode = prop.Use3DMode;
			Vector3 zN = new Vector3( 0, 0, 1 );
			UInt16 iSpindleMaskLastAdded = 0;
			UInt16 iSpindleMaskInternal = 0;
			List<GSentence> generatedProgram = new List<GSentence>();
			foreach ( IGeoInfo path in queue )
			{
				var p = path;

				PosInfo pEndPos = p.START_POS;

				// A G0 to the piece's start is inserted when the start is more than 1e-5 away from
				// the previous end; pieces with MOVTYP 100 never get one.
				if ( p.MOVTYP != 100 )
					if ( PosInfo.Norm( pEndPos - LastEndPos ) > 1e-5 )
						generatedProgram.Add( CreateGSentence( 0, bIn3DMode,
							GHelpers.GetAxisWords( pEndPos ) ) ); // G0 to start position

				// Leaving 3D mode resets the remembered normal, so that the next 3D piece always
				// gets a fresh G16.
				if ( bIn3DMode && !p.MODE_3D )
				{
					generatedProgram.Add( CreateGSentence( 15, false ) ); // G15
					zN = new Vector3( 0, 0, 1 );
					bIn3DMode = false;
				}

				if ( p.MODE_3D )
				{
					// A G16 with the normal as I, J and K is written on entering 3D mode or when
					// the normal changes by more than 1e-5.
					if ( !bIn3DMode || ( zN - p.vN ).Length() > 1e-5 )
					{
						var words = new List<GElem>();
						words.Add( new GWord( 'I', p.vN.X ) );
						words.Add( new GWord( 'J', p.vN.Y ) );
						words.Add( new GWord( 'K', p.vN.Z ) );
						generatedProgram.Add( CreateGSentence( 16, true, words ) ); // G16
						zN = new Vector3( p.vN );
						bIn3DMode = true;
					}
				}

				// wear compensation for belt grinding
				if ( ( p.INTERN_MARK & Decoder.CNCGO_WR_LEFT ) != 0 )
					generatedProgram.Add( CreateGSentence( 41, bIn3DMode ) ); // left WR
				else if ( ( p.INTERN_MARK & Decoder.CNCGO_WR_RIGHT ) != 0 )
					generatedProgram.Add( CreateGSentence( 42, bIn3DMode ) ); // right WR

				if ( ( p.INTERN_MARK & Decoder.CNCGO_SP_ON ) != 0 )
					generatedProgram.Add( CreateGSentence( 51, bIn3DMode ) ); // SP
				if ( ( p.INTERN_MARK & Decoder.CNCGO_RP_ON ) != 0 )
					generatedProgram.Add( CreateGSentence( 52, bIn3DMode ) ); // RP

				if ( ( p.INTERN_MARK & Decoder.CNCGO_AVL_ON ) != 0 )
					generatedProgram.Add( CreateGSentence( 61, bIn3DMode ) ); // AVL

				UInt16 iGLTask = ( (IGeoData2)p ).INTERN_MARK2;
				// Bit i of INTERN_MARK2 stands for L(i+4), and only changes from the previous
				// piece are written. For example, previous mask 0b01 and current 0b10 give G70 L4
				// and then G71 L5.
				for ( int i = 0; i != 9; i++ ) // L4 to L12
				{
					if ( IsBitSet( iGLTask, i ) && !IsBitSet( iSpindleMaskLastAdded, i ) )
					{
						var words = new List<GElem>();
						words.Add( new GWord( 'L', i + 4 ) );
						generatedProgram.Add( CreateGSentence( 71, bIn3DMode, words ) ); // G71
					}
					else if ( !IsBitSet( iGLTask, i ) && IsBitSet( iSpindleMaskLastAdded, i ) )
					{
						var words = new List<GElem>();
						words.Add( new GWord( 'L', i + 4 ) );
						generatedProgram.Add( CreateGSentence( 70, bIn3DMode, words ) ); // G70
					}
				}
				iSpindleMaskLastAdded = iGLTask;

				var wordsL = new List<GElem>();
				wordsL.AddRange( GHelpers.GetWords( p, GMode.ABSOLUTE, GMode.RELATIVE, displacementCS, true ) );

				UInt16 uiSPROFILE = p.START_POS.SPROFILE;
				if ( uiSPROFILE != iSpindleMaskInternal )
				{
					// Only these spindle bits are written, as S words with the index plus one.
					// Index 2 (Z) is the first entry and is skipped in 3D mode in both branches,
					// where Z is a path axis and S3 has no effect.
					int[] spindleIndices = { 2, 6, 7, 8, 9, 10 };

					// compute sym-diff
					UInt16 uiXOR = (UInt16)( uiSPROFILE ^ iSpindleMaskInternal );
					int iAddGWords = NumberOfSetBits( uiXOR );
					int iNumSpindles = NumberOfSetBits( uiSPROFILE );

					// Counts cover all 16 bits, but only the listed indices are written. Example:
					// old bits 6 and 7, new bit 8 only: three changed bits against one active
					// spindle, so the active one is listed, S9, followed by S0. Old bit 6 and new
					// bits 6 and 7 give one change against two active, so only the difference is
					// written: S8.
					if ( iAddGWords > iNumSpindles )
					{
						// listing all active spindles needs fewer words
						for ( int i = bIn3DMode ? 1 : 0; i != spindleIndices.Length; ++i )
						{
							int spindleIndex = spindleIndices[i];
							if ( IsBitSet( uiSPROFILE, spindleIndex ) )
								wordsL.Add( new GWord( 'S', spindleIndex + 1 ) );
						}
						wordsL.Add( new GWord( 'S', 0 ) );
					}
					else
					{
						for ( int i = bIn3DMode ? 1 : 0; i != spindleIndices.Length; ++i )
						{
							int spindleIndex = spindleIndices[i];
							if ( !IsBitSet( iSpindleMaskInternal, spindleIndex ) &&
								 IsBitSet( uiSPROFILE, spindleIndex ) )
								wordsL.Add( new GWord( 'S', spindleIndex + 1 ) );
							else if ( IsBitSet( iSpindleMaskInternal, spindleIndex ) &&
								 !IsBitSet( uiSPROFILE, spindleIndex ) )
								wordsL.Add( new GWord( 'S', -( spindleIndex + 1 ) ) );
						}
					}
					// The full profile is remembered, so bits that are never written still count
					// as changes next time.
					iSpindleMaskInternal = uiSPROFILE;
				}

				generatedProgram.Add( CreateSentence( bIn3DMode, wordsL ) ); // rest

				if ( ( p.INTERN_MARK & Decoder.CNCGO_WR_OFF ) != 0 )
					generatedProgram.Add( CreateGSentence( 40, bIn3DMode ) ); // WR_off

				if ( ( p.INTERN_MARK & Decoder.CNCGO_SRP_OFF ) != 0 )
					generatedProgram.Add( CreateGSentence( 50, bIn3DMode ) ); // SRP off

				if ( ( p.INTERN_MARK & Decoder.CNCGO_AVL_OFF ) != 0 )
					generatedProgram.Add( CreateGSentence( 60, bIn3DMode ) ); // AVL off

				// The end point feeds the next piece's G0 check.
				LastEndPos = p.DEST_POS;
			}

			{
				// Messages from renumbering go to a logger that discards them.
				var z = new Trafos.LogF( ( String stMsg, int iLine, int iCol, int iLength ) => { } );
				Trafos.RenumberProgram( generatedProgram, z );

				var args = new DecoderArgs( new PosInfo( prop.StartPosition ),
					prop.DefaultVelocity, prop.DefaultAcceleration, prop.DefaultDeceleration,
					prop.DefaultVelocityFF, prop.DefaultAccelerationFF, prop.DefaultDecelerationFF,
					prop.Use3DMode );
				// Simplification runs on the renumbered sentences from the same start position and
				// defaults, with tolerance 1e-14; the flag decides whether redundant G words are
				// removed.
				Trafos.Simplify( generatedProgram, args, bOmitRedundantGWords, 1e-14 );
				GHelpers.TextRepresentation( sb, GHelpers.ToElems( generatedProgram, false, true ) );
			}
		}

		static Boolean IsBitSet( UInt16 usMask, int bit )
		{
			// Trace.Assert limits bit to 0–15, the width of the mask.
			Trace.Assert( 0 <= bit && bit < 16 );
			return ( ( usMask & ( 1 << bit ) ) != 0 );
		}

		static int NumberOfSetBits( UInt16 usMask )
		{
			int iCount = 0;
			// Each term is 0 or 1, so 0b1011 gives 3.
			for ( int i = 0; i != 16; ++i )
				iCount += ( usMask & ( 1 << i ) ) >> i;
			return iCount;
		}

		private static GSentence CreateSentence( Boolean bMode3D, List<GElem> elems )
		{
			// The category and value come from the first G or M word; a sentence with neither
			// keeps OTHER with value -1. The passed list is changed in place: a GCodeNL is
			// appended to end the sentence.
			int iVal = -1;
			GSentence.Category cat = GSentence.Category.OTHER;
			foreach ( GElem o in elems )
			{
				GWord gw = o as GWord;
				if ( gw != null && gw.Address == 'G' )
				{
					iVal = GWord.GetIValue( gw );
					cat = GSentence.Category.G;
					break;
				}
				else if (
					gw != null && gw.Address == 'M' )
				{
					iVal = GWord.GetIValue( gw );
					cat = GSentence.Category.M;
					break;
				}
			}
			Trace.Assert( cat != GSentence.Category.OTHER || iVal >= 0 );
			elems.Add( new GCodeNL() );
			return new GSentence( cat, iVal, bMode3D, elems );
		}

		private static GSentence CreateGSentence( int iVal, Boolean bMode3D, List<GElem> elems )
		{
			// Puts the G word first so it decides the sentence's category.
			elems.Insert( 0, new GWord( 'G', iVal ) );
			return CreateSentence( bMode3D, elems );
		}

		private static GSentence CreateGSentence( int iVal, Boolean bMode3D )
		{
			return CreateGSentence( iVal, bMode3D, new List<GElem>() );
		}

		public CNCDin66025ProgramInfo Info
		{
			get
			{
				// Only parses, it does not decode, and scans the words to set feature flags; it
				// needs MasterObject for the starting 3D mode.
				CNCDin66025ProgramInfo res = new CNCDin66025ProgramInfo();
				var messages = new List<GMessage>();
				int iDummyLines;
				Set<int> dummyVarLines;
				IList<String> dummyUsedStrings;
				List<GElem> words = new List<GElem>( this.Parse( messages, out iDummyLines, out res.usedIECVars, out dummyVarLines, out dummyUsedStrings ) );
				res.messages = CNCObject.Convert( messages );

				var prop = CNCProperty.GetCNCPropertyToRead( MasterObject.MetaObject );
				Boolean bIn3DMode = prop.Use3DMode;

				foreach ( GElem o in words )
				{
					GWord w = o as GWord;
					if ( w != null )
					{
						// The 3D mode is tracked through G15 and G16–G19, so G2 and G3 count as 2D
						// elements only outside 3D mode.
						if ( w.Address == 'G' && w.Type == GVType.INT )
						{
							int i = w.IntValue;
							switch ( i )
							{
								case 5:
								case 8:
								case 9:
									res.bContains2DElems = true;
									break;
								case 2:
								case 3:
									if ( !bIn3DMode )
										res.bContains2DElems = true;
									break;
								case 15:
									bIn3DMode = false;
									break;
								case 16:
								case 17:
								case 18:
								case 19:
									bIn3DMode = true;
									break;
								case 20:
								case 36:
								case 37:
									res.bContainsJumps = true;
									break;
								case 56:
									res.bContainsG56 = true;
									break;
								case 75:
									res.bContainsG75 = true;
									break;
							}
						}
						else if ( w.Address == 'N' )
						{
							// A negative N value marks a suppressible step.
							if ( GWord.GetIValue( w ) < 0 )
								res.bUsesStepSuppression = true;
						}
						else if ( "ABC".IndexOf( w.Address ) != -1 )
						{
							res.bUsesAxesABC = true;
						}

						// early out
						if ( res.bContainsJumps &&
							 res.bUsesStepSuppression &&
							 res.bContains2DElems &&
							 res.bContainsG56 &&
							 res.bContainsG75 &&
							 res.bUsesAxesABC )
							break;
					}
				}
				return res;
			}
		}

		#endregion ICNCProgramSource

		#region private methods
		private IEnumerable<GElem> Parse( List<GMessage> messages,
			out int iNumLines,
			out IList<GVarRef> usedIECVars,
			out Set<int> varLines,
			out IList<String> usedStrings )
		{
			var cnc = this.MasterObject;
			var settings = cnc.Settings;
			// Always parses with SMC_CNC_REF, while QueueFromGCode uses the property's compile
			// mode.
			return Parse( TextDocument.Text, messages,
				settings.PathPreprocessors, Common.CompilerVersionToUse,
				CNCCompileMode.SMC_CNC_REF,
				out iNumLines,
				out usedIECVars, out varLines, out usedStrings );
		}

		private static IEnumerable<GElem> Parse(
			String stProgText,
			List<GMessage> messages,
			IEnumerable<IFBConfigData> pathPreprocessors,
			Version verCompiler,
			CNCCompileMode cncCompileMode,
			out int iNumLines,
			out IList<GVarRef> usedIECVars,
			out Set<int> varLines,
			out IList<String> usedStrings )
		{
			// The preprocessor state is derived from the configured path preprocessors before
			// parsing.
			GHelpers.PreProcState iState = GHelpers.GetPreprocState( pathPreprocessors );
			return GHelpers.Parse( stProgText, iState, false, false, verCompiler,
				cncCompileMode, out usedIECVars, messages, out iNumLines, out varLines,
				out usedStrings );
		}

		private IType LookupExp( String stExpression )
		{
			return LookupExp( MasterObject, stExpression );
		}

		private static IType LookupExp( ICNCObjectI cnc, String stExpression )
		{
			// Looks the expression up in the master object's project and parent object; without a
			// master object or meta object it throws, and GetIECVarType turns that into a null
			// result.
			if ( cnc != null && cnc.MetaObject != null )
			{
				Guid guidParent = cnc.MetaObject.ParentObjectGuid;
				int iProject = cnc.MetaObject.ProjectHandle;
				return Symbol.Lookup( stExpression, iProject, guidParent );
			}

			throw new InvalidOperationException( "Meta object is null" );
		}

		private static DecoderState DecodeS( ICNCSettings settings, DecoderArgs args,
			List<IGeoInfo> queue, List<GAttribute> attribs, List<GElem> words,
			uint uiMaxSteps, bool bStepSuppression, Dictionary<string, double> offlineVars )
		{
			IDecoder d = CreateDecoderS( settings, args, queue, attribs, words,
				bStepSuppression, offlineVars );
			// try bounded N times, where N depends on program text length
			try
			{
				// Runs CyclicAction until it returns true, an error number is set or the step
				// budget is used up; the call is skipped once the budget is zero.
				for ( ; uiMaxSteps != 0 && d.ErrorNumber == 0 && !d.CyclicAction(); --uiMaxSteps )
				{
				}
			}
			catch ( Exception exc )
			{
				// Any exception thrown by the decoder is wrapped with the decoder's current line,
				// column and word length so it can be reported at a text position.
				string stExc = String.Format( Strings.Dec_GenericError, exc.Message );
				throw new TranslationException( stExc, d.CurrentLine, d.CurrentColumn, d.CurrentWordLen, exc );
			}
			// Running out of steps without an error means the program did not finish within the
			// limit; this error has no position.
			if ( uiMaxSteps == 0 && d.ErrorNumber == 0 )
				throw new TranslationException( Strings.Dec_MaxIterationsError );
			// A decoder error number is reported with the error text that the settings' factory
			// gives for it.
			if ( d.ErrorNumber != 0 )
			{
				int iRet = d.ErrorNumber;
				IFBAccess access = settings.Access;
				string stExc = String.Format( Strings.Dec_ErrorNumber, iRet, access.Factory.GetErrorText( iRet ) );
				throw new TranslationException( stExc, d.CurrentLine, d.CurrentColumn, d.CurrentWordLen );
			}
			return d.GetState();
		}

		/// <summary>
		/// Creates the decoder matching the CNC version of the settings.
		/// </summary>
		private static IDecoder CreateDecoderS( ICNCSettings settings,
			DecoderArgs args, List<IGeoInfo> queue, List<GAttribute> attribs,
			List<GElem> words, Boolean bStepSuppression,
			Dictionary<String, double> offlineVars )
		{
			IDecoder dec = null;
			var ver = Common.CNCVersionToUse( settings );
			if ( ver < new Version( 3, 4, 1, 0 ) )
				dec = new Decoder_340x( queue, attribs, words, args, bStepSuppression, offlineVars );
			else if ( ver < new Version( 3, 4, 2, 0 ) )
				dec = new Decoder_341x( queue, attribs, words, args, bStepSuppression, offlineVars );
			else if ( ver < new Version( 3, 4, 3, 0 ) )
				dec = new Decoder_342x( queue, attribs, words, args, bStepSuppression, offlineVars );
			else if ( ver < new Version( 3, 4, 4, 0 ) )
				dec = new Decoder_343x( queue, attribs, words, args, bStepSuppression, offlineVars );
			else if ( ver < new Version( 3, 5, 1, 0 ) )
				dec = new Decoder_350x( queue, attribs, words, args, bStepSuppression, offlineVars );
			else if ( ver < new Version( 3, 5, 2, 0 ) )
				dec = new Decoder_351x( queue, attribs, words, args, bStepSuppression, offlineVars );
			else if ( ver < new Version( 3, 5, 4, 0 ) )
				dec = new Decoder_352x( queue, attribs, words, args, bStepSuppression, offlineVars );
			else if ( ver < new Version( 3, 5, 5, 0 ) )
				dec = new Decoder_354x( queue, attribs, words, args, bStepSuppression, offlineVars );
			else if ( ver < new Version( 3, 5, 6, 0 ) )
				dec = new Decoder_355x( queue, attribs, words, args, bStepSuppression, offlineVars );
			else if ( ver < new Version( 3, 5, 8, 0 ) )
				dec = new Decoder_357x( queue, attribs, words, args, bStepSuppression, offlineVars );
			else if ( ver < new Version( 4, 1, 1, 0 ) )
				dec = new Decoder_410x( queue, attribs, words, args, bStepSuppression, offlineVars );
			else
				dec = new Decoder( queue, attribs, words, args, bStepSuppression, offlineVars );
			return dec;
		}

		private void UpdateLinenumbers( int iNumLines )
		{
			m_linequeue.Clear();
			for ( int i = 0; i != iNumLines; ++i )
				m_linequeue.Add( new List<int>( 1 ) );
			int iIndex = 0;
			foreach ( IGeoInfo path in Queue )
			{
				m_linequeue[path.SOURCELINE_NR].Add( iIndex++ );
			}
		}
		#endregion private methods

		#region private attributes

		/// <summary>
		/// Backing field of MasterObject; while it is null, members that read the property,
		/// settings or symbol scope throw.
		/// </summary>
		private ICNCObjectI m_cnc;
		private static Trafos.LogF dd;

		#endregion private attributes
	}
}
