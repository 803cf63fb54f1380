/*
 * Hosts a syntax-highlighting text control that edits a text document reached through an editor
 * and a document provider. Depending on the online state and monitoring mode, it shows that text
 * editable, replaces it with a read-only watch list, or keeps it read-only with inline monitoring
 * values. Initialize must run first, because Editor, the icons and GetTextDocument throw until it
 * has. Content handlers attached in Reload copy every buffer edit into the document.
 * OnHandleCreated installs the margin and text-area extensions, applies options and starts a timer
 * that drives hover tooltips and visible-line updates. Positions cross the interface as combined
 * line-id/offset values that PositionHelper splits and joins.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using _3SCCC = PELTELOR.ElreVia.Controls.Controls;
using _3SCLM = PELTELOR.ElreVia.Core.LanguageModel;
using _3SCO = PELTELOR.ElreVia.Core.Objects;
using _3SCON = PELTELOR.ElreVia.Core.Online;
using _3SCOP = PELTELOR.ElreVia.Core.Options;
using _3SO = PELTELOR.ElreVia.OnlineUI;
using _3STD = PELTELOR.ElreVia.TextDocument;
using _3SWL = PELTELOR.ElreVia.WatchList;
using _3SBM = PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Bookmarks;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.AutoDeclare;
using PELTELOR.ElreVia.PInvoke;

namespace PELTELOR.ElreVia.IECTextEditor
{
	[TypeGuid( "{92EABB95-1C9A-4b26-9012-3D9E8A470BE5}" )]
	public partial class IECTextEditor
		: AbstractIECTextEditorBase, IIECTextEditor7, IIECTextEditor6, IIECTextEditor5, IIECTextEditor4, IIECTextEditor3, IIECTextEditor2, IIECTextEditor,
		  IEditorView, IView, _3SCO.IEditor, _3SO.IHasOnlineMode3, _3SO.IHasOnlineMode2, _3SO.IHasOnlineMode,
		  IHasBookmarks, IPrintable, IGenericInterfaceExtensionProvider, IEditorBasedFindReplace, INotifyOnVisibilityChanged
	{

		#region " Standard File Commands "

		/// <summary>
		/// Command identifiers that CanExecuteStandardCommand and ExecuteStandardCommand compare
		/// against to route undo, redo, clipboard, delete and select-all to the text control. Any
		/// other Guid is reported as not executable and is ignored when executed, unless a watch
		/// list is shown.
		/// </summary>
		private static readonly Guid GUID_EDITUNDO = new Guid( "{9ECCAF22-3293-4165-943E-88C2C40B4A58}" );
		private static readonly Guid GUID_EDITREDO = new Guid( "{871B29A1-9E9F-47f9-A5CE-D56C40976743}" );
		private static readonly Guid GUID_EDITCUT = new Guid( "{586FB001-60CA-4dd1-A2F9-F9319EE13C95}" );
		private static readonly Guid GUID_EDITCOPY = new Guid( "{E76B8E0B-9247-41e7-93D5-80FE36AF9449}" );
		private static readonly Guid GUID_EDITPASTE = new Guid( "{73A7678B-2707-44f6-963B-8A4B3C05A331}" );
		private static readonly Guid GUID_EDITDELETE = new Guid( "{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}" );
		private static readonly Guid GUID_EDITSELECTALL = new Guid( "{1C36CA5E-E26D-4edc-9AB7-C7D87690C328}" );
		/// <summary>
		/// Assigned as PersistenceGuid2 when the debug-mode watch list supports IWatchListView5,
		/// while its plain PersistenceGuid is set to Guid.Empty at the same time.
		/// </summary>
		private static readonly Guid GUID_WATCHLISTPERSISTENCEGUID2 = new Guid( "{9B9B157E-14F1-47E2-9E75-0948F6C3A70B}" );
		#endregion

		#region " Member "

		/// <summary>
		/// Created in the constructor with this editor and initialized in OnHandleCreated. Hover
		/// tooltips ask it for an indication at an offset, and ExecuteStandardCommand resets its
		/// timeout before each command.
		/// </summary>
		public MessageIndicationController MessageIndicationController { get;private set; }

		/// <summary>
		/// Set only by Initialize. Together with _bInitialized, it guards Editor, the icons and
		/// GetTextDocument, which throw ApplicationException until Initialize has run.
		/// </summary>
		private IEditor _editor;
		private Icon _smallIcon;
		private Icon _largeIcon;
		private ITextDocumentProvider _textDocumentProvider;
		private bool _bInitialized;

		/// <summary>
		/// Maps each MarkRange returned by the buffer in Mark to the caller's tag, so UnmarkAll can
		/// find the buffer marks that belong to a tag.
		/// </summary>
		private Hashtable _marks = new Hashtable();

		/// <summary>
		/// Non-null only while online in debug mode. While set, it replaces the text control on
		/// screen and receives every standard command in place of the text control.
		/// </summary>
		private _3SWL.IWatchListView _watchListView;

		/// <summary>
		/// Exists only while online in monitoring mode. AdaptOnlineMode creates it, and both going
		/// offline and destroying the handle unsubscribe and dispose it.
		/// </summary>
		private InlineMonitoring _inlineMonitoring;
		private MonitoringMode _monitoringMode;
		/// <summary>
		/// Reused list of physical line numbers that OnVisiblePartChanged fills and hands to the
		/// inline monitoring as the lines to watch.
		/// </summary>
		private ArrayList _tempLineList = new ArrayList();
		private _3SO.OnlineState _onlineState;

		/// <summary>
		/// These initial instances are replaced with fresh ones in OnHandleCreated before anything
		/// is attached, so each handle lifetime registers and initializes its own extension
		/// objects.
		/// </summary>
		private BookmarkExtension _bookmarkExtension = new BookmarkExtension();
		private BreakpointMarginExtension _breakpointMarginExtension = new BreakpointMarginExtension();
		private BreakpointTextAreaExtension _breakpointTextAreaExtension = new BreakpointTextAreaExtension();
		private CurrentStatementMarginExtension _currentStatementMarginExtension = new CurrentStatementMarginExtension();
		private CurrentStatementTextAreaExtension _currentStatementTextAreaExtension = new CurrentStatementTextAreaExtension();
		private ImplicitReturnExtension _implicitReturnExtension = new ImplicitReturnExtension();
		private MessageIndicationTextAreaExtension _messageIndicationTextAreaExtension = new MessageIndicationTextAreaExtension();

		/// <summary>
		/// _bDuringAutoFormat is set while OnLineChangeCommitted rewrites tokens. A nested call of
		/// that handler during the rewrite therefore skips both the auto-declare step and the
		/// auto-format step.
		/// </summary>
		private bool _bFlowControl;
		private bool _bAutoDeclare;
		private bool _bDuringAutoFormat;

		/// <summary>
		/// Client rectangle of the tooltip currently shown: one line high and as wide as the
		/// hovered item, or empty when none is shown. Mouse moves outside it hide the tooltip, and
		/// hovers inside it leave the tooltip unchanged.
		/// </summary>
		private Rectangle _toolTipRectangle = Rectangle.Empty;

		/// <summary>
		/// Hover state polled by the timer. It holds the last mouse position, the position being
		/// timed, the tick count when that timing began, whether this hover has been handled, and
		/// the last control size seen.
		/// </summary>
		private Point _currentMousePosition = Point.Empty;
		private Point _currentHoverPosition = Point.Empty;
		private long _hoverStartTicks = 0;
		private bool _bHovered = false;
		private Size _currentSize = Size.Empty;
		/// <summary>
		/// Set by every mouse move over the text area and cleared when the mouse leaves it. The
		/// timer handles a hover only while it is true.
		/// </summary>
		private bool _bWindowInFront;

		/// <summary>
		/// Once visibility notification is enabled, visible lines are reported to inline monitoring
		/// only while _bVisible is true. Without notification, lines are always reported.
		/// </summary>
		private bool _bVisible;
		private bool _bVisibilityChangeNotificationEnabled;

		/// <summary>
		/// Created in the constructor. RaiseEvent, AttachToEvent and DetachFromEvent delegate to
		/// it, and throw NotImplementedException when it is null.
		/// </summary>
		private IGenericInterfaceExtensionProvider _baseGenericInterfaceExtensionProvider;

		/// <summary>
		/// Read-only state requested by callers. AdaptOnlineMode writes it back to the buffer when
		/// offline, while every online mode sets the buffer read-only regardless of it.
		/// </summary>
		private bool _readOnly;

		/// <summary>
		/// _bInputAssistant feeds IsEnabled. _bShowProcompileErrors is only stored and returned
		/// through ShowPrecompileErrors in this class.
		/// </summary>
		private bool _bInputAssistant = true;
		private bool _bShowProcompileErrors = true;

		/// <summary>
		/// Hides the control's TextChanged event. It is raised after each insertion into or removal
		/// from the text control, passing the content-change arguments.
		/// </summary>
		public new event EventHandler<System.EventArgs> TextChanged;

		[DllImport( "user32.dll", EntryPoint = "WindowFromPoint" )]
		private static extern IntPtr WindowFromPoint( POINT point );

		#endregion


		#region " Initialization / Constructor "

		/// <summary>
		/// Wires the text area's mouse, key and drop events to this editor, and creates the generic
		/// extension provider and the message indication controller. The editor and document arrive
		/// later through Initialize. Key handlers are detached in Dispose, and the mouse and drag
		/// handlers in OnHandleDestroyed.
		/// </summary>
		public IECTextEditor()
		{
			InitializeComponent();

			_synEdControl.TextArea.MouseMove += OnMouseMove;
			_synEdControl.TextArea.MouseLeave += OnMouseLeave;
			_synEdControl.TextArea.MouseDoubleClick += OnMouseDoubleClick;
			_synEdControl.TextAreaBeginDragDrop += OnTextAreaBeginDragDrop;

			_synEdControl.TextArea.KeyDown += OnTextAreaKeyDown;
			_synEdControl.TextArea.KeyUp += OnTextAreaKeyUp;
			_synEdControl.TextAreaQueryTextToDrop += OnTextAreaQueryTextToDrop;

			// InitializeComponent set PaintReadOnlyState to true; it is switched off here, after
			// the designer code has run.
			_synEdControl.PaintReadOnlyState = false;


			_baseGenericInterfaceExtensionProvider = APEnvironment.TryCreateGenericInterfaceExtensionProviderImpl();

			MessageIndicationController = new MessageIndicationController( this );
		}

		/// <summary>
		/// Re-raises text-area key events through this editor's own KeyDown and KeyUp events, with
		/// this editor as sender, so subscribers never need the inner control.
		/// </summary>
		private void OnTextAreaKeyDown( object sender, KeyEventArgs e )
		{
			if( KeyDown != null )
				KeyDown( this, e );
		}

		private void OnTextAreaKeyUp( object sender, KeyEventArgs e )
		{
			if( KeyUp != null )
				KeyUp( this, e );
		}

		/// <summary>
		/// Copies the drop request into this editor's argument type and lets QueryTextToDrop
		/// subscribers change the text. The possibly replaced text is then written back, and the
		/// control drops that text instead.
		/// </summary>
		private void OnTextAreaQueryTextToDrop( object sender, _3SCCC.QueryTextToDropEventArgs e )
		{
			QueryTextToDropEventArgs qe = new QueryTextToDropEventArgs( e.TextToDrop, e.Offset );
			this.OnQueryTextToDrop( qe );
			e.TextToDrop = qe.TextToDrop;
		}

		/// <summary>
		/// Invokes a change force value service.
		/// </summary>
		/// <param name="cfs">The change force value service to be invoked.</param>
		/// <param name="stExpression">The expression that determines the new value.</param>
		/// <param name="cType">The datatype of the value.</param>
		/// <param name="stCurrentValue">A string containing the current value.</param>
		/// <param name="oPreparedValue">A variable where to put the returned prepared value.</param>
		/// <param name="bForced">Indicates wether the new value should be forced.</param>
		/// <returns>Returns true if the operation has been completed successfully.</returns>
		private static bool ChangeForceValueServiceInvoke( _3SO.IChangeForceValueService cfs, string stExpression, _3SCLM.ICompiledType cType, string stCurrentValue, ref object oPreparedValue, bool bForced, Guid application )
		{
			// Prefers the IChangeForceValueService2 overload, which receives the compiled type
			// object and the application Guid. The older interface gets the type only as its
			// string form and no application.
			if( cfs is _3SO.IChangeForceValueService2 )
				return ((_3SO.IChangeForceValueService2)cfs).Invoke( stExpression, cType, stCurrentValue, ref oPreparedValue, bForced, application );
			else
				return cfs.Invoke( stExpression, cType.ToString(), stCurrentValue, ref oPreparedValue, bForced );
		}

		/// <summary>
		/// Returns the watch box at a certain position.
		/// </summary>
		/// <param name="x">The X-coordinate of the desired position.</param>
		/// <param name="y">The Y-coordinate of the desired position.</param>
		/// <returns>The watch box at the specified position or null if no watch box could be found.</returns>
		private WatchBox GetWatchBox( int x, int y )
		{
			// Hit-tests the watch boxes drawn inline on the line under the point. Offsets outside
			// the document return null. Otherwise the line's tokens are walked from the first one,
			// and only chunks that carry a WatchBox are measured.
			_3STD.ITextDocument document = GetTextDocument( false );
			if( document == null )
				return null;
			int nOffset = _synEdControl.XYToOffset( x, y );
			if( nOffset < 0 || nOffset >= document.Length )
				return null;
			int nLine = document.FindLineByOffset( nOffset );
			if( nLine < 0 )
				return null;

			int nLineOffset = document.GetLineStartOffset( nLine );
			int nLineEnd = document.GetLineEndOffset( nLine );

			Token token = _synEdControl.GetToken( nLine, 0 );
			using( Graphics g = _synEdControl.TextArea.CreateGraphics() )
			{
				while( token != null && nLineOffset + token.Offset <= nLineEnd )
				{
					WatchBox wb = token is Chunk ? ((Chunk)token).InlineTextBox as WatchBox : null;
					if( wb == null )
					{
						token = token.Next;
						continue;
					}

					// A watch box ends where its token ends, so the screen position of that end is
					// the box's right edge. The box covers pos.X minus its width up to pos.X; for
					// example, a right edge at 300 with width 60 accepts x from 240 to 300.
					object objXY = _synEdControl.OffsetToXY( nLine, token.Offset + token.Length );
					if( objXY == null || !( objXY is Point ) )
					{
						token = token.Next;
						continue;
					}
					Point pos = (Point)objXY;
					if( x < pos.X - wb.CalculateWidth( g ) || x > pos.X )
					{
						token = token.Next;
						continue;
					}
					return wb;
				}
			}

			return null;
		}

		#endregion

		#region " Inline Monitoring "

		/// <summary>
		/// Gets the inline monitoring.
		/// </summary>
		public override InlineMonitoring InlineMonitoring { get { return _inlineMonitoring; } }

		#endregion

		#region " IIECTextEditor2 "

		/// <summary>
		/// Stores the editor, icons, document provider, monitoring mode and auto-declare flag, then
		/// marks the instance initialized. A null editor or provider throws before any field
		/// changes. Nothing here touches the control, so it can run before the handle exists.
		/// </summary>
		public void Initialize( _3SCO.IEditor editor, Icon smallIcon, Icon largeIcon, ITextDocumentProvider textDocumentProvider, MonitoringMode monitoringMode, bool bAutoDeclare )
		{
			if( editor == null )
				throw new ArgumentNullException( "editor" );
			if( textDocumentProvider == null )
				throw new ArgumentNullException( "textDocumentProvider" );

			_editor = editor;
			_smallIcon = smallIcon;
			_largeIcon = largeIcon;
			_textDocumentProvider = textDocumentProvider;
			_monitoringMode = monitoringMode;
			_bAutoDeclare = bAutoDeclare;

			_bInitialized = true;
		}

		/// <summary>
		/// Indicates wether this is a declaration editor.
		/// </summary>
		/// <returns>True if this is a declaration editor, otherwise false.</returns>
		public override bool IsDeclarationEditor()
		{
            // Only Monitoring mode answers false. Debug, Inactive and any other mode count as a
            // declaration editor, which selects the declaration categories in
            // GetInputAssistantCategories and named parameters in FunctionBlockArgumentsFormatter.
            return !(_monitoringMode == MonitoringMode.Monitoring);

		}

		#endregion

		#region " Equals, GetHashCode "

		/// <summary>
		/// Checks for equality.
		/// </summary>
		/// <param name="obj">Object to compare.</param>
		/// <returns>True if the objects are considered as being equal, otherwise false.</returns>
		public override bool Equals( object obj )
		{
			// Two editors are equal when they show the same object of the same project in an equal
			// online state, so the same object opened offline and online compares unequal.
			// GetHashCode XORs the same three values to stay consistent with this.
			IECTextEditor iece = obj as IECTextEditor;
			return iece != null && _editor.ProjectHandle == iece._editor.ProjectHandle && _editor.ObjectGuid == iece._editor.ObjectGuid && _onlineState.Equals( iece._onlineState );
		}

		/// <summary>
		/// Generates a uniqe hash code based on unerlying data.
		/// </summary>
		/// <returns>Uniqe hash code based on unerlying data.</returns>
		public override int GetHashCode()
		{
			return _editor.ProjectHandle.GetHashCode() ^ _editor.ObjectGuid.GetHashCode() ^ _onlineState.GetHashCode();
		}

		#endregion

		#region " SynEdControl "

		internal _3SCCC.SynEdControl SynEdControl { get { return _synEdControl; } }

		#endregion

		#region " Disposal "

		/// <summary>
		/// Disposes this instance.
		/// </summary>
		/// <param name="disposing">Should really be disposed.</param>
		protected override void Dispose( bool disposing )
		{
			// Stops and disposes the timer and tooltip and detaches the key handlers. The fields
			// are nulled so that later null checks, such as those in OnHandleDestroyed, see them
			// as gone.
			if( disposing )
			{
				if( components != null )
					components.Dispose();
				if( _timer != null )
				{
					_timer.Stop();
					_timer.Dispose();
					_timer = null;
				}
				if( _toolTip != null )
				{
					_toolTip.Dispose();
					_toolTip = null;
				}
				if( _synEdControl != null && _synEdControl.TextArea != null )
				{
					_synEdControl.TextArea.KeyDown -= OnTextAreaKeyDown;
					_synEdControl.TextArea.KeyUp -= OnTextAreaKeyUp;
				}
			}
			base.Dispose( disposing );
		}

		#endregion

		#region " Helpers "

		/// <summary>
		/// Refills all data related to the colours of the text editor's component and causes repaints if necessary.
		/// </summary>
		private void UpdateProperties()
		{
			// Copies each editor option into the text control's properties and rebuilds the
			// fold-line style and one style per token kind. It does nothing before the handle
			// exists; OnHandleCreated calls it once, and OnOptionChanged calls it again when
			// editor options change.
			if( !IsHandleCreated )
				return;

			_synEdControl.Properties.TabSize = OptionsHelper.TabSize;
			_synEdControl.Properties.IndentSize = OptionsHelper.IndentSize;
			_synEdControl.Properties.NoTabs = OptionsHelper.NoTabs;
			_synEdControl.Properties.UndoCount = OptionsHelper.UndoCount;
			_synEdControl.Properties.Wrap = OptionsHelper.Wrap;
			_synEdControl.Properties.MaxLineLength = OptionsHelper.MaxLineLength;
			_synEdControl.Properties.Folding = OptionsHelper.Folding;
			_synEdControl.Properties.Font = OptionsHelper.Font;
			_synEdControl.Properties.FontSize = OptionsHelper.FontSize;
			_synEdControl.Properties.LineHighlight = OptionsHelper.LineHighlight;
			_synEdControl.Properties.LineHighlightColor = OptionsHelper.LineHighlightColor;
			_synEdControl.Properties.BracketHighlight = OptionsHelper.BracketHighlight;
			_synEdControl.Properties.BracketHighlightColor = OptionsHelper.BracketHighlightColor;
			_synEdControl.Properties.EolMarkers = OptionsHelper.EolMarkers;
			_synEdControl.Properties.EolMarkerColor = OptionsHelper.EolMarkerColor;
			_synEdControl.Properties.WrapGuide = OptionsHelper.WrapGuide;
			_synEdControl.Properties.WrapGuideColor = OptionsHelper.WrapGuideColor;
			_synEdControl.Properties.CaretColor = OptionsHelper.CaretColor;
			_synEdControl.Properties.SelectionColor = OptionsHelper.SelectionColor;
			_synEdControl.Properties.MarginBackgroundColor = OptionsHelper.MarginBackgroundColor;
			_synEdControl.Properties.MarginForegroundColor = OptionsHelper.MarginForegroundColor;
			_synEdControl.Properties.MarginHighlightColor = OptionsHelper.MarginHighlightColor;
			_synEdControl.Properties.MarginBracketHighlight = OptionsHelper.MarginBracketHighlight;
			_synEdControl.Properties.MarginBracketHighlightColor = OptionsHelper.MarginBracketHighlightColor;
			_synEdControl.Properties.MarginFocusBorderColor = OptionsHelper.MarginFocusBorderColor;
			_synEdControl.Properties.MarginNoFocusBorderColor = OptionsHelper.MarginNoFocusBorderColor;
			_synEdControl.Properties.MarginFont = OptionsHelper.MarginFont;
			_synEdControl.Properties.MarginFontSize = OptionsHelper.MarginFontSize;
			_synEdControl.Properties.MarginFontStyle = OptionsHelper.MarginFontStyle;
			_synEdControl.Properties.MarginLineNumbers = OptionsHelper.MarginLineNumbers;
			_synEdControl.Properties.MarginHighlightCurrentLine = OptionsHelper.MarginHighlightCurrentLine;
			_synEdControl.Properties.MarginClickAction = OptionsHelper.MarginClickAction;
			_synEdControl.Properties.MarginShiftClickAction = OptionsHelper.MarginShiftClickAction;
			_synEdControl.Properties.MarginControlClickAction = OptionsHelper.MarginControlClickAction;
			_synEdControl.Properties.MarginAltClickAction = OptionsHelper.MarginAltClickAction;

			// Each style is a new SyntaxStyle built from three options: foreground colour,
			// background colour and font style. The styles are keyed by the same
			// AbstractTokenMarker ids that OnLineChangeCommitted checks when it uppercases tokens.
			_synEdControl.Properties.FoldLineStyle = new SyntaxStyle( _synEdControl.Properties, OptionsHelper.FoldLineForegroundColor, OptionsHelper.FoldLineBackgroundColor, OptionsHelper.FoldLineFontStyle );
			_synEdControl.Properties.SyntaxStyles[ AbstractTokenMarker.BOOLEAN ] = new SyntaxStyle( _synEdControl.Properties, OptionsHelper.BooleanForegroundColor, OptionsHelper.BooleanBackgroundColor, OptionsHelper.BooleanFontStyle );
			_synEdControl.Properties.SyntaxStyles[ AbstractTokenMarker.DATE ] = new SyntaxStyle( _synEdControl.Properties, OptionsHelper.DateForegroundColor, OptionsHelper.DateBackgroundColor, OptionsHelper.DateFontStyle );
			_synEdControl.Properties.SyntaxStyles[ AbstractTokenMarker.DATE_AND_TIME ] = new SyntaxStyle( _synEdControl.Properties, OptionsHelper.DateAndTimeForegroundColor, OptionsHelper.DateAndTimeBackgroundColor, OptionsHelper.DateAndTimeFontStyle );
			_synEdControl.Properties.SyntaxStyles[ AbstractTokenMarker.DURATION ] = new SyntaxStyle( _synEdControl.Properties, OptionsHelper.DurationForegroundColor, OptionsHelper.DurationBackgroundColor, OptionsHelper.DurationFontStyle );
			_synEdControl.Properties.SyntaxStyles[ AbstractTokenMarker.TIME_OF_DAY ] = new SyntaxStyle( _synEdControl.Properties, OptionsHelper.TimeOfDayForegroundColor, OptionsHelper.TimeOfDayBackgroundColor, OptionsHelper.TimeOfDayFontStyle );
			_synEdControl.Properties.SyntaxStyles[ AbstractTokenMarker.DOUBLE_BYTE_STRING ] = new SyntaxStyle( _synEdControl.Properties, OptionsHelper.DoubleByteStringForegroundColor, OptionsHelper.DoubleByteStringBackgroundColor, OptionsHelper.DoubleByteStringFontStyle );
			_synEdControl.Properties.SyntaxStyles[ AbstractTokenMarker.SINGLE_BYTE_STRING ] = new SyntaxStyle( _synEdControl.Properties, OptionsHelper.SingleByteStringForegroundColor, OptionsHelper.SingleByteStringBackgroundColor, OptionsHelper.SingleByteStringFontStyle );
			_synEdControl.Properties.SyntaxStyles[ AbstractTokenMarker.INTEGER ] = new SyntaxStyle( _synEdControl.Properties, OptionsHelper.IntegerForegroundColor, OptionsHelper.IntegerBackgroundColor, OptionsHelper.IntegerFontStyle );
			_synEdControl.Properties.SyntaxStyles[ AbstractTokenMarker.REAL ] = new SyntaxStyle( _synEdControl.Properties, OptionsHelper.RealForegroundColor, OptionsHelper.RealBackgroundColor, OptionsHelper.RealFontStyle );
			_synEdControl.Properties.SyntaxStyles[ AbstractTokenMarker.COMMENT ] = new SyntaxStyle( _synEdControl.Properties, OptionsHelper.CommentForegroundColor, OptionsHelper.CommentBackgroundColor, OptionsHelper.CommentFontStyle );
			_synEdControl.Properties.SyntaxStyles[ AbstractTokenMarker.DOC_COMMENT ] = new SyntaxStyle( _synEdControl.Properties, OptionsHelper.DocCommentForegroundColor, OptionsHelper.DocCommentBackgroundColor, OptionsHelper.DocCommentFontStyle );
			_synEdControl.Properties.SyntaxStyles[ AbstractTokenMarker.PRAGMA ] = new SyntaxStyle( _synEdControl.Properties, OptionsHelper.PragmaForegroundColor, OptionsHelper.PragmaBackgroundColor, OptionsHelper.PragmaFontStyle );
			_synEdControl.Properties.SyntaxStyles[ AbstractTokenMarker.DIRECT_VARIABLE ] = new SyntaxStyle( _synEdControl.Properties, OptionsHelper.DirectVariableForegroundColor, OptionsHelper.DirectVariableBackgroundColor, OptionsHelper.DirectVariableFontStyle );
			_synEdControl.Properties.SyntaxStyles[ AbstractTokenMarker.IDENTIFIER ] = new SyntaxStyle( _synEdControl.Properties, OptionsHelper.IdentifierForegroundColor, OptionsHelper.IdentifierBackgroundColor, OptionsHelper.IdentifierFontStyle );
			_synEdControl.Properties.SyntaxStyles[ AbstractTokenMarker.OPERATOR ] = new SyntaxStyle( _synEdControl.Properties, OptionsHelper.OperatorForegroundColor, OptionsHelper.OperatorBackgroundColor, OptionsHelper.OperatorFontStyle );
			_synEdControl.Properties.SyntaxStyles[ AbstractTokenMarker.KEYWORD ] = new SyntaxStyle( _synEdControl.Properties, OptionsHelper.KeywordForegroundColor, OptionsHelper.KeywordBackgroundColor, OptionsHelper.KeywordFontStyle );
			_synEdControl.Properties.SyntaxStyles[ AbstractTokenMarker.ERROR ] = new SyntaxStyle( _synEdControl.Properties, OptionsHelper.ErrorForegroundColor, OptionsHelper.ErrorBackgroundColor, OptionsHelper.ErrorFontStyle );

			// Whitespace and indentation-guide visibility are applied last, after the styles they
			// are drawn with.
			_synEdControl.Properties.ViewWhitespace = OptionsHelper.ViewWhitespace;
			_synEdControl.Properties.ViewIndentationGuides = OptionsHelper.ViewIndentationGuides;
		}

		/// <summary>
		/// Causes the inline monitoring to be refilled and equally the needed repaints
		/// to be carried out; it might be necessary to do that in case of a change to
		/// the global display mode.
		/// </summary>
		private void AdaptGlobalDisplayMode()
		{
			// Refills existing inline monitoring from the current document and online state, then
			// invalidates tokens and reports the visible lines again so watch boxes are redrawn.
			// Without a handle or inline monitoring it does nothing.
			if( !IsHandleCreated )
				return;

			if( _inlineMonitoring != null )
			{
				_inlineMonitoring.Refill( ObjectGuid, _onlineState, GetTextDocument( false ), true );
				_synEdControl.InvalidateTokens();
				OnVisiblePartChanged( this, new EventArgs() );
			}
		}

		#endregion

		#region " SynEdControl Events "

		protected override void OnHandleCreated( EventArgs e )
		{
			base.OnHandleCreated( e );

			// A token marker bound to this editor is installed on the buffer here, and from now on
			// visible-part changes feed the inline monitoring.
			_synEdControl.Buffer.TokenMarker = new TokenMarker( this );
			_synEdControl.VisiblePartChanged += OnVisiblePartChanged;

			UpdateProperties();
			APEnvironment.OptionStorage.OptionChanged += OnOptionChanged;

			MessageIndicationController.Initialize();


			// Fresh extension objects are created on every handle creation, because
			// OnHandleDestroyed uninitializes the previous ones. Each is attached to its area
			// before Initialize(this) is called on it.
			_bookmarkExtension = new BookmarkExtension();
			_breakpointMarginExtension = new BreakpointMarginExtension();
			_breakpointTextAreaExtension = new BreakpointTextAreaExtension();
			_currentStatementMarginExtension = new CurrentStatementMarginExtension();
			_currentStatementTextAreaExtension = new CurrentStatementTextAreaExtension();
			_implicitReturnExtension = new ImplicitReturnExtension();
			_messageIndicationTextAreaExtension = new MessageIndicationTextAreaExtension();

			_synEdControl.MarginArea.AddExtension( _bookmarkExtension );
			_synEdControl.MarginArea.AddExtension( _breakpointMarginExtension );
			_synEdControl.MarginArea.AddExtension( _currentStatementMarginExtension );

			// Text-area extensions take an ordering number. Breakpoints, current statement and
			// implicit return get -40, -39 and -38, and message indication gets the largest
			// possible int.
			_synEdControl.TextArea.AddExtension( -40, _breakpointTextAreaExtension );
			_synEdControl.TextArea.AddExtension( -39, _currentStatementTextAreaExtension );
			_synEdControl.TextArea.AddExtension( -38, _implicitReturnExtension );
			_synEdControl.TextArea.AddExtension( int.MaxValue, _messageIndicationTextAreaExtension );


			_bookmarkExtension.Initialize( this );
			_breakpointMarginExtension.Initialize( this );
			_breakpointTextAreaExtension.Initialize( this );
			_currentStatementMarginExtension.Initialize( this );
			_currentStatementTextAreaExtension.Initialize( this );
			_implicitReturnExtension.Initialize( this );
			_messageIndicationTextAreaExtension.Initialize( this );

			// The timer starts here and stops in OnHandleDestroyed, so hover and size polling run
			// only while a handle exists. AdaptOnlineMode comes last because it returns early
			// without a handle; this call applies any online state set before the handle was
			// created.
			_timer.Start();

			AdaptOnlineMode();
		}

		protected override void OnHandleDestroyed( EventArgs e )
		{
			// Undoes OnHandleCreated. It unsubscribes option changes and control events, disposes
			// inline monitoring, and uninitializes each extension and the message indication
			// controller, so a recreated handle starts from a fresh set.
			base.OnHandleDestroyed( e );
			APEnvironment.OptionStorage.OptionChanged -= OnOptionChanged;

			if( _synEdControl != null )
			{
				_synEdControl.TextAreaBeginDragDrop -= OnTextAreaBeginDragDrop;
				_synEdControl.TextAreaQueryTextToDrop -= OnTextAreaQueryTextToDrop;

				_synEdControl.VisiblePartChanged -= OnVisiblePartChanged;
				if( _synEdControl.TextArea != null )
				{
					_synEdControl.TextArea.MouseMove -= OnMouseMove;
					_synEdControl.TextArea.MouseLeave -= OnMouseLeave;
					_synEdControl.TextArea.MouseDoubleClick -= OnMouseDoubleClick;
				}
			}

			if( _inlineMonitoring != null )
			{
				_inlineMonitoring.Changed -= OnInlineMonitoringChanged;
				_inlineMonitoring.Dispose();
				_inlineMonitoring = null;
			}

			if( _bookmarkExtension != null )
				_bookmarkExtension.Uninitialize();
			if( _breakpointMarginExtension != null )
				_breakpointMarginExtension.Uninitialize();
			if( _breakpointTextAreaExtension != null )
				_breakpointTextAreaExtension.Uninitialize();
			if( _currentStatementMarginExtension != null )
				_currentStatementMarginExtension.Uninitialize();
			if( _currentStatementTextAreaExtension != null )
				_currentStatementTextAreaExtension.Uninitialize();
			if( _implicitReturnExtension != null )
				_implicitReturnExtension.Uninitialize();
			if( _messageIndicationTextAreaExtension != null )
				_messageIndicationTextAreaExtension.Uninitialize();

			if( MessageIndicationController != null )
				MessageIndicationController.Uninitialize();

			// The timer and tooltip are only stopped and cleared here, because the handle can be
			// recreated and OnHandleCreated starts the timer again. They are disposed in Dispose.
			if( _timer != null )
				_timer.Stop();
			if( _toolTip != null )
				_toolTip.RemoveAll();
			_toolTipRectangle = Rectangle.Empty;
		}

		#endregion
		
		#region " Debugging Support "

		/// <summary>
		/// Adds a selection to the text field.
		/// </summary>
		/// <param name="nPosition">The position.</param>
		/// <param name="nLength">The length of the selection.</param>
		public void Select( long nPosition, int nLength )
		{
			// Turns a combined position into a buffer offset and selects nLength characters from
			// it. A positive length extends right; a negative length extends left with the caret
			// kept at the start position; zero clears the selection and only moves the caret. For
			// example, nStart 10 and nLength -3 select offsets 7 to 10 and leave the caret at 10.
			long id;
			short offset;
			PositionHelper.SplitPosition( nPosition, out id, out offset );

			_3STD.ITextDocument textDocument = this.GetTextDocument( false );
			Debug.Assert( textDocument != null );

			int nLine = textDocument.FindLineById( id );
			if( nLine >= 0 )
			{
				// Any exception while converting offsets or selecting is caught and ignored, so a
				// stale position never reaches the caller as an error.
				try
				{
					int nStart = textDocument.GetLineStartOffset( nLine ) + offset;
					Selection selection = null;
					if( nLength > 0 )
						selection = new RangeSelection( LimitOffset( nStart, textDocument ), LimitOffset( nStart + nLength, textDocument ) );
					else if( nLength < 0 )
						selection = new RangeSelection( LimitOffset( nStart + nLength, textDocument ), LimitOffset( nStart, textDocument ) );
					_synEdControl.SetSelection( selection );
					_synEdControl.MoveCaretPosition( LimitOffset( nStart, textDocument ) );

					// With a watch list that can select expressions, the first identifier on the
					// line after leading whitespace is selected there too; in "  foo := 1" that is
					// "foo". A line starting with a non-identifier character, or an identifier
					// running to the line's end, gives an empty string.
					if( _watchListView is _3SWL.IWatchListView4 )
					{
						string stLine = textDocument.GetLineText( nLine );
						int i;
						for( i = 0; i < stLine.Length; i++ )
							if( !char.IsWhiteSpace( stLine[i] ) )
								break;
						int nWhiteSpace = i;
						for( ; i < stLine.Length; i++ )
							if( !char.IsLetterOrDigit( stLine[i] ) && stLine[i] != '_' )
								break;
						int nToken = i - nWhiteSpace;
						string stToken = nToken > 0 && i < stLine.Length ? stLine.Substring( nWhiteSpace, nToken ) : string.Empty;

						((_3SWL.IWatchListView4)_watchListView).SelectExpression( stToken );
					}

					this.Focus();
				}
				catch
				{
				}
			}
			else
			{
				// When the line id is not found and the editor is online, a position equal to the
				// implicit return position puts the caret at the document end. GetSelection maps
				// that same spot back to this position. Any other unknown position clears the
				// selection.
				if( OnlineState.OnlineApplication != Guid.Empty )
				{
					long posReturn;
					int cchReturn;

					_3SBM.IBPManager bpMgr = (_3SBM.IBPManager)APEnvironment.BPMgr;
					if( bpMgr.GetImplicitReturnPosition( ProjectHandle, ObjectGuid, out posReturn, out cchReturn ) && nPosition == posReturn )
					{
						_synEdControl.SetSelection( new RangeSelection( textDocument.Length, textDocument.Length ) );
						_synEdControl.MoveCaretPosition( textDocument.Length );
						this.Focus();

						return;
					}
				}
				_synEdControl.Selection = null;
			}
		}

		/// <summary>
		/// Limits the specified offset to the length of the document the offset is
		/// for. The calculations for this are solely based on the 'Length'-proprety
		/// of the document.
		/// </summary>
		/// <param name="nOffset">The offset.</param>
		/// <param name="textDocument">The document.</param>
		/// <returns>The inspected offset.</returns>
		private static int LimitOffset( int nOffset, _3STD.ITextDocument textDocument )
		{
			// Clamps into 0 through the document length inclusive. With a length of 50, an offset
			// of 57 becomes 50 and an offset of -2 becomes 0, so a selection never reaches past
			// the text.
			Debug.Assert( textDocument != null );

			if( nOffset < 0 )
				nOffset = 0;
			if( nOffset > textDocument.Length )
				nOffset = textDocument.Length;

			return nOffset;
		}

		/// <summary>
		/// Unmarks all marks marked by a specfied marker.
		/// </summary>
		/// <param name="tag">The marker.</param>
		public void UnmarkAll( object tag )
		{

			// Removes from the buffer each stored mark whose tag equals tag by object.Equals, so a
			// null tag matches marks that were stored with null.
			foreach( DictionaryEntry de in _marks )
			{
				MarkRange markRange = (MarkRange)de.Key;
				object markTag = de.Value;
				if( object.Equals( markTag, tag ) )
					_synEdControl.Buffer.RemoveMark( markRange.Offset, markRange.Length );
			}
		}

		#endregion

		#region " IIECTextEditor Memebers "

		/// <summary>
		/// Gets the underlying editor.
		/// </summary>
		public _3SCO.IEditor Editor
		{
			get
			{
				if( !_bInitialized )
					throw new ApplicationException( "This instance has not been initialized yet." );
				return _editor;
			}
		}

		/// <summary>
		/// Marks a certain range of a document with a specific tag.
		/// </summary>
		/// <param name="nPosition">position of range begin</param>
		/// <param name="nLength">length of range</param>
		/// <param name="tag">tag</param>
		public void Mark( long nPosition, int nLength, object tag )
		{
			// Converts the position to a buffer offset and adds a buffer mark at least one
			// character long, so a zero or negative length still marks the character at the
			// position. The returned range is remembered with its tag for UnmarkAll, and failures
			// are swallowed.
			long id;
			short offset;
			PositionHelper.SplitPosition( nPosition, out id, out offset );

			_3STD.ITextDocument textDocument = this.GetTextDocument( false );
			Debug.Assert( textDocument != null );

			int line = textDocument.FindLineById( id );
			try
			{
				int pos = textDocument.GetLineStartOffset( line ) + offset;
				nLength = Math.Max( nLength, 1 );

				MarkRange mr = _synEdControl.Buffer.AddMark( pos, nLength );
				if( mr != null )
					_marks[mr] = tag;
			}
			catch
			{
			}
		}

		/// <summary>
		/// Gets the current selection.
		/// </summary>
		/// <param name="nPosition">Variable for the position of the current selection.</param>
		/// <param name="nLength">Variable for the length of the current selection.</param>
		public void GetSelection( out long nPosition, out int nLength )
		{
			// First adopts the selection from the watch list if one is shown, then reports the
			// caret as a combined position. When online with the caret at or past the buffer end,
			// the implicit return position and length are returned instead.
			TakeSelectionFromWatchList();

			_3STD.ITextDocument document = this.GetTextDocument( false );
			Debug.Assert( document != null );

			int nLine = _synEdControl.CaretLine;
			int nOffset = _synEdControl.CaretPosition - _synEdControl.Buffer.GetLineStartOffset( nLine );

			if( OnlineState.OnlineApplication != Guid.Empty && _synEdControl.CaretPosition >= _synEdControl.Buffer.Length )
			{
				_3SBM.IBPManager bpMgr = (_3SBM.IBPManager)APEnvironment.BPMgr;

				long posReturn;
				int cchReturn;
				if( bpMgr.GetImplicitReturnPosition( ProjectHandle, ObjectGuid, out posReturn, out cchReturn ) )
				{
					nPosition = posReturn;
					nLength = cchReturn;

					return;
				}
			}

			// With exactly one selection, the sign of the length follows the caret. A caret at the
			// start gives a positive length counted from the start; a caret at the end gives a
			// negative length counted from the end. For a selection from 5 to 9 with the caret at
			// 9, the result is offset 9 on its line with length -4, the same convention Select
			// reads.
			if( _synEdControl.CaretPosition <= _synEdControl.Buffer.Length && _synEdControl.SelectionCount == 1 )
			{
				Selection selection = _synEdControl.Selection[0];
				int nStartLine = selection.StartLine;
				int nStartOffset = selection.Start - _synEdControl.Buffer.GetLineStartOffset( nStartLine );
				int nEndLine = selection.EndLine;
				int nEndOffset = selection.End - _synEdControl.Buffer.GetLineStartOffset( nEndLine );
				if( nStartLine == nLine && nStartOffset == nOffset )
				{
					nPosition = PositionHelper.CombinePosition( document.GetLineId( nStartLine ), (short)nStartOffset );
					nLength = selection.End - selection.Start;
					return;
				}
				if( nEndLine == nLine && nEndOffset == nOffset )
				{
					nPosition = PositionHelper.CombinePosition( document.GetLineId( nEndLine ), (short)nEndOffset );
					nLength = selection.Start - selection.End;
					return;
				}
			}

			// In every other case, including several selections, only the caret is reported, with
			// length 0.
			nPosition = PositionHelper.CombinePosition( document.GetLineId( nLine ), (short)nOffset );
			nLength = 0;
		}

		/// <summary>
		/// Takes an active slection from the watchlist if available.
		/// </summary>
		private void TakeSelectionFromWatchList()
		{
			// Selects, in the text, the first identifier token whose text matches the watch list's
			// selected expression, ignoring case. If there is no expression or no match, the
			// selection and caret are reset to offset 0. Any failure is swallowed.
			if( !( _watchListView is _3SWL.IWatchListView4 ) )
				return;

			try
			{
				bool bUserDefined;
				string stExpr = ((_3SWL.IWatchListView4)_watchListView).GetSelectedExpression( true, out bUserDefined );
				if( !string.IsNullOrEmpty( stExpr ) )
				{
					_3SCLM.IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner( this.SynEdControl.Text, false, false, false, false );
					_3SCLM.IToken token = default( _3SCLM.IToken );
					while( scanner.GetNext( ref token ) != _3SCLM.TokenType.Eof )
					{
						if( token.Type == _3SCLM.TokenType.Id && string.Equals( scanner.GetTokenText( token ), stExpr, StringComparison.OrdinalIgnoreCase ) )
						{
							_3STD.ITextDocument document = this.GetTextDocument( false );
							Debug.Assert( document != null );
							_synEdControl.SetSelection( new RangeSelection( LimitOffset( token.SourceOffset, document ), LimitOffset( token.SourceOffset + token.Length, document ) ) );
							_synEdControl.MoveCaretPosition( LimitOffset( token.SourceOffset, document ) );
							return;
						}
					}
				}
				_synEdControl.SetSelection( new RangeSelection( 0, 0 ) );
				_synEdControl.MoveCaretPosition( 0 );
			}
			catch
			{
			}
		}

		/// <summary>
		/// Compares two positions.
		/// </summary>
		/// <param name="nPosition1">1st position</param>
		/// <param name="nPosition2">2nd position</param>
		/// <returns>
		/// A 32-bit integer that indicates the relationship between the two data
		/// values in the Offset parameter.
		/// Value Condition
		/// Less than zero nPosition1 precedes nPosition2.
		/// Zero nPosition1 is the same as nPosition2.
		/// Greater than zero nPosition1 follows nPosition2.
		/// </returns>
		public int ComparePositions( long nPosition1, long nPosition2 )
		{
			long id1, id2;
			short offset1, offset2;
			PositionHelper.SplitPosition( nPosition1, out id1, out offset1 );
			PositionHelper.SplitPosition( nPosition2, out id2, out offset2 );

			_3STD.ITextDocument document = this.GetTextDocument( false );
			Debug.Assert( document != null );

			int line1 = document.FindLineById( id1 );
			int line2 = document.FindLineById( id2 );
			if( line1 != line2 )
				return line1 - line2;

			return offset1 - offset2;
		}

		/// <summary>
		/// Indicates wether a standard command is enabled.
		/// </summary>
		/// <param name="commandGuid">The Guid of the command.</param>
		/// <returns>True if the command is able to execute.</returns>
		public bool CanExecuteStandardCommand( Guid commandGuid )
		{
			// While a watch list is shown it decides every command. Otherwise the Guid selects the
			// matching capability of the text control, and unknown Guids give false.
			if( _watchListView != null )
				return _watchListView.CanExecuteStandardCommand( commandGuid );
			else if( commandGuid == GUID_EDITUNDO )
				return _synEdControl.CanUndo;
			else if( commandGuid == GUID_EDITREDO )
				return _synEdControl.CanRedo;
			else if( commandGuid == GUID_EDITCUT )
				return _synEdControl.CanCut;
			else if( commandGuid == GUID_EDITCOPY )
				return _synEdControl.CanCopy;
			else if( commandGuid == GUID_EDITPASTE )
				return _synEdControl.CanPaste;
			else if( commandGuid == GUID_EDITDELETE )
				return _synEdControl.CanDelete;
			else if( commandGuid == GUID_EDITSELECTALL )
				return _synEdControl.CanSelectAll;
			return false;
		}

		#endregion

		#region " IView Members "

		/// <summary>
		/// Retrieves a control which is used as the visual representation of the
		/// control.
		/// </summary>
		public Control Control { get { return this; } }

		/// <summary>
		/// Retrieves all panes which are displayed in the Control.
		/// </summary>
		public Control[] Panes { get { return new Control[] { _synEdControl }; } }
		
		/// <summary>
		/// The large icon for the object.
		/// </summary>
		public Icon LargeIcon
		{
			get
			{
				if( !_bInitialized )
					throw new ApplicationException( "This instance has not been initialized yet." );
				return _largeIcon;
			}
		}

		/// <summary>
		/// User-defined object caption.
		/// </summary>
		public string Caption { get { return string.Empty; } }

		/// <summary>
		/// Contains the description of the object.
		/// </summary>
		public string Description { get { return string.Format( "{0}\r\n{1}", Caption, StringHelper.GetOnlineStateString( _onlineState.OnlineApplication, _onlineState.InstancePath ) ); } }

		/// <summary>
		/// The default docking position of the view.
		/// </summary>
		public DockingPosition DefaultDockingPosition { get { return DockingPosition.Floating; } }

		/// <summary>
		/// Executes a standard command.
		/// </summary>
		/// <param name="commandGuid">The Guid of the command to execute.</param>
		public void ExecuteStandardCommand( Guid commandGuid )
		{
			// The message indication timeout is reset before every command, whether the watch list
			// or the text control carries it out.
			this.MessageIndicationController.ResetTimeout();

			if( _watchListView != null )
				_watchListView.ExecuteStandardCommand( commandGuid );
			else if( commandGuid == GUID_EDITUNDO )
				_synEdControl.Undo();
			else if( commandGuid == GUID_EDITREDO )
				_synEdControl.Redo();
			else if( commandGuid == GUID_EDITCUT )
				_synEdControl.Cut();
			else if( commandGuid == GUID_EDITCOPY )
				_synEdControl.Copy();
			else if( commandGuid == GUID_EDITPASTE )
				_synEdControl.Paste();
			else if( commandGuid == GUID_EDITDELETE )
				_synEdControl.Delete();
			else if( commandGuid == GUID_EDITSELECTALL )
				_synEdControl.SelectAll();
		}

		/// <summary>
		/// The small icon for the object.
		/// </summary>
		public Icon SmallIcon
		{
			get
			{
				if( !_bInitialized )
					throw new ApplicationException( "This instance has not been initialized yet." );
				return _smallIcon;
			}
		}

		/// <summary>
		/// The possible docking positions of the view.
		/// </summary>
		public DockingPosition PossibleDockingPositions { get { return DockingPosition.Floating |
																	   DockingPosition.Left |
																	   DockingPosition.Right |
																	   DockingPosition.Top |
																	   DockingPosition.Bottom |
																	   DockingPosition.Center; } }

		#endregion

		#region " IEditor Members "

		/// <summary>
		/// Gets the object which will be saved by the Save call.
		/// </summary>
		/// <returns>
		/// Metaobject if method is supported by object. If the method is not
		/// supported null is returned.
		/// </returns>
		public IMetaObject GetObjectToRead()
		{
			// Goes through Editor, so it throws ApplicationException before Initialize has run.
			return Editor.GetObjectToRead();
		}

		/// <summary>
		/// Method for reloading the complete Editor. This method is not necessarily
		/// supported. For example there is no sense in reloading a browser or other
		/// editors containing information only (and for read only).
		/// </summary>
		public void Reload()
		{
			// Reloads the control's text from the document. The buffer's read-only state is saved
			// first and cleared so the text can be set, then restored in finally whatever happens.
			Debug.Assert( _synEdControl != null );

			// fixate read only state
			bool bInternalReadOnly = _synEdControl.Buffer.ReadOnly;

			try
			{
				_synEdControl.Buffer.ReadOnly = false;

				// The content handlers are detached before the text is replaced; otherwise they
				// would copy the reload back into the document as an edit. Detaching first also
				// keeps the re-adding in finally from subscribing a handler twice across repeated
				// reloads.
				_synEdControl.ContentInserted -= OnContentInserted;
				_synEdControl.ContentRemoved -= OnContentRemoved;
				_synEdControl.ContentModifying -= OnContentModifying;
				_synEdControl.LineChangeCommitted -= OnLineChangeCommitted;

				_3STD.ITextDocument textDocument = GetTextDocument( false );
				// Without a readable document, the control is emptied. The finally block still
				// restores the handlers and read-only state, but on this path AdaptOnlineMode is
				// not called.
				if( textDocument == null )
				{
					ClearContent();
					return;
				}

				// The text is replaced only when it differs, so an unchanged reload keeps the
				// caret, dirty flag and undo history. A replaced text starts clean, with no undo
				// steps.
				if( _synEdControl.Text != textDocument.Text )
				{
					_synEdControl.Text = textDocument.Text;
					_synEdControl.Buffer.Dirty = false;
					_synEdControl.Buffer.ClearUndoHistory();
				}
			}
			finally
			{
				_synEdControl.ContentInserted += OnContentInserted;
				_synEdControl.ContentRemoved += OnContentRemoved;
				_synEdControl.ContentModifying += OnContentModifying;
				_synEdControl.LineChangeCommitted += OnLineChangeCommitted;

				_synEdControl.Buffer.ReadOnly = bInternalReadOnly;
			}

			// Runs after the handlers are back, so changes to the online view happen with the
			// document mirroring active.
			AdaptOnlineMode();
		}

		/// <summary>
		/// Gets the GUID of the current editor.
		/// </summary>
		public Guid ObjectGuid { get { return this.Editor.ObjectGuid; } }

		/// <summary>
		/// Changes the current editor to a specific object meta data object loaded by the
		/// object manager. This method is reserved to the object manager and should not
		/// be called by other components.
		/// </summary>
		/// <param name="nProjectHandle">The project of the object.</param>
		/// <param name="objectGuid">The object guid.</param>
		public void SetObject( int nProjectHandle, Guid objectGuid )
		{
		}

		/// <summary>
		/// Gets the object handle of the current editor.
		/// </summary>
		public int ProjectHandle { get { return this.Editor.ProjectHandle; } }

		/// <summary>
		/// Saves the contents which are currently represented. When doing this the
		/// contents inside the text field is used to perform the save instead of using
		/// the value stored inside the document field.
		/// </summary>
		/// <param name="bCommit">True if the editor is supporting this parameter, otherwise false.</param>
		public void Save( bool bCommit )
		{
			// return without doing anything since the saving works completely different
		}

		/// <summary>
		/// Gets the object which will be saved by the Save call.
		/// </summary>
		/// <returns>
		/// Metaobject if method is supported by object. If the method is not
		/// supported null is returned.
		/// </returns>
		public IMetaObject GetObjectToModify()
		{
			return Editor.GetObjectToModify();
		}

		#endregion
		
		#region " AbstractIECTextEditorBase Overrides "

		private void SetControl( Control control )
		{
			// avoid adding and removing the same control all the time
			// since the spurious repaint can be quite badly on the nerves with fixed splitter size
			if( this.Controls.Count == 1 && object.ReferenceEquals( this.Controls[0], control ) )
				return;

			this.Controls.Clear();
			this.Controls.Add( control );
		}

		/// <summary>
		/// Chooses what the editor shows from the online state. Offline, meaning no application or
		/// no instance path, shows the editable text control and tears down the watch list and
		/// inline monitoring. Online, the monitoring mode decides. It needs a handle and is called
		/// again from OnHandleCreated, Reload, option changes, and the OnlineState and
		/// FlowControlEnabled setters.
		/// </summary>
		private void AdaptOnlineMode()
		{
			if( !IsHandleCreated )
				return;

			Debug.Assert( _synEdControl != null );

			if( _onlineState.OnlineApplication == Guid.Empty || _onlineState.InstancePath == null )
			{
				this.SetControl( _synEdControl );
				_synEdControl.Buffer.ReadOnly = _readOnly;
				if( _watchListView != null )
				{
					_watchListView.Dispose();
					_watchListView = null;
				}
				if( _inlineMonitoring != null )
				{
                    // Inline monitoring is first refilled with an empty online state and no
                    // document, then unsubscribed and disposed, so no change events from it reach
                    // this editor afterwards.
                    _3SO.OnlineState onlineStateClear = new _3SO.OnlineState();
                    onlineStateClear.InstancePath = null;
                    onlineStateClear.OnlineApplication = Guid.Empty;
					_inlineMonitoring.Refill( ObjectGuid, onlineStateClear, null, true );
					_inlineMonitoring.Changed -= OnInlineMonitoringChanged;
					_inlineMonitoring.Dispose();
					_inlineMonitoring = null;
				}
			}
			else
			{
                switch (_monitoringMode)
                {
                    // Debug mode swaps in a read-only watch list bound to the instance path and to
                    // this object, and passes on the visibility notification state this editor
                    // already has. The watch list then fills the editor in place of the text
                    // control.
                    case MonitoringMode.Debug:
                        if (_watchListView == null)
                            _watchListView = APEnvironment.CreateWatchListView();
                        Debug.Assert(_watchListView != null);
                        Debug.Assert(_watchListView.Control != null);

                        _watchListView.PersistenceGuid = Guid.Empty;
                        if (_watchListView is _3SWL.IWatchListView5)
                            ((_3SWL.IWatchListView5)_watchListView).PersistenceGuid2 = GUID_WATCHLISTPERSISTENCEGUID2;

                        _watchListView.ReadOnly = true;
                        _watchListView.Control.Dock = DockStyle.Fill;

                        _watchListView.InstancePath = _onlineState.InstancePath;

                        if (_watchListView is _3SWL.IWatchListView6)
                            ((_3SWL.IWatchListView6)_watchListView).SetObject(this.ProjectHandle, this.ObjectGuid);

                        if (_watchListView is INotifyOnVisibilityChanged)
                        {
                            if (_bVisibilityChangeNotificationEnabled)
                            {
                                ((INotifyOnVisibilityChanged)_watchListView).EnableVisibilityChangeNotification();
                                ((INotifyOnVisibilityChanged)_watchListView).OnVisibilityChanged(true);
                            }
                        }

                        _watchListView.Refill();
                        this.SetControl(_watchListView.Control);
                        _synEdControl.Buffer.ReadOnly = true;
                        break;

                    // Monitoring keeps the text visible but read-only. Inline monitoring is
                    // created once, then refilled for the current state, and the visible lines are
                    // reported so watch boxes appear.
                    case MonitoringMode.Monitoring:
                        _synEdControl.Buffer.ReadOnly = true;

                        if (_inlineMonitoring == null)
                        {
                            _inlineMonitoring = new InlineMonitoring();
                            _inlineMonitoring.Changed += OnInlineMonitoringChanged;
                        }
                        _inlineMonitoring.Refill(ObjectGuid, _onlineState, GetTextDocument(false), true);
                        _synEdControl.InvalidateTokens();
                        OnVisiblePartChanged(this, new EventArgs());

                        break;

                    case MonitoringMode.Inactive:
                    default:
                        _synEdControl.Buffer.ReadOnly = true;
                        break;
                }
			}

			// Breakpoint, current statement and implicit return displays are invalidated in every
			// case, so they redraw for the state just applied.
			if( _breakpointMarginExtension != null )
				_breakpointMarginExtension.Invalidate( true, true );
			if( _breakpointTextAreaExtension != null )
				_breakpointTextAreaExtension.Invalidate( true, true );
			if( _currentStatementMarginExtension != null )
				_currentStatementMarginExtension.Invalidate();
			if( _currentStatementTextAreaExtension != null )
				_currentStatementTextAreaExtension.Invalidate();
			if( _implicitReturnExtension != null )
				_implicitReturnExtension.Invalidate();
		}

		/// <summary>
		/// Picks the object to modify or the object to read from the editor, then asks the provider
		/// for its text document. A null meta object gives a null document, and every caller here
		/// checks or asserts against that.
		/// </summary>
		public override _3STD.ITextDocument GetTextDocument( bool bToModify )
		{
			if( !_bInitialized )
				throw new ApplicationException( "This instance has not been initialized yet." );

			IMetaObject metaObject = null;
			if( bToModify )
				metaObject = _editor.GetObjectToModify();
			else
				metaObject = _editor.GetObjectToRead();

			if( metaObject == null )
				return null;
			return _textDocumentProvider.GetTextDocument( metaObject.Object );
		}

		#endregion

		#region " IECTextEditorIntelliSenseSupport "

		/// <summary>
		/// Builds display items from input assistant items, prefixing a namespace when the option
		/// is on or the item is a prefixed global variable list entry. For example, namespace
		/// "Lib", prefix "GVL" and name "x" give the namespace "Lib.GVL" and the display
		/// "Lib.GVL.x", while the plain name stays "x".
		/// </summary>
		internal IntelliSenseItem[] BuildIntellisenseItems( IInputAssistantItem[] items )
		{
			bool bNamespacePrefix = SmartCodingOptionsHelper.EnableIntelliSenseWithNamespace;
			List<IntelliSenseItem> lstISI = new List<IntelliSenseItem>();
			for( int i = 0; i < items.Length; i++ )
			{
				IInputAssistantItem2 item2 = items[i] as IInputAssistantItem2;
				
				string sNamespace = null;
				bool isGVL = false;

				if( item2 is IInputAssistantItem5 )
				{
					IInputAssistantItem5 item5 = item2 as IInputAssistantItem5;
					if( !string.IsNullOrEmpty( item5.Namespace ) )
						sNamespace = item5.Namespace;

					if( item5.GetFlag(PELTELOR.ElreVia.InputAssistant.ItemFlags.GVLName) 
						&& item5.GetFlag(PELTELOR.ElreVia.InputAssistant.ItemFlags.GVLPrefix) )
					{
						isGVL = true;
						if( !string.IsNullOrEmpty(sNamespace) )
							sNamespace = sNamespace + "." + item5.GVLPrefix;
						else
							sNamespace = item5.GVLPrefix;
					}
				}

				string sDisplayValue = item2.Name;

				if( bNamespacePrefix || isGVL)
				{
					if( !string.IsNullOrEmpty(sNamespace) )
						sDisplayValue = sNamespace + "." + sDisplayValue;
				}

				lstISI.Add( new IntelliSenseItem( (Icon)item2.Icon,
					item2.Name,
					sNamespace,
					sDisplayValue,
					item2.Comment ) );
			}
			return lstISI.ToArray();
		}

		/// <summary>
		/// An empty, blank or "." access path outside a parameter list lists everything from the
		/// IntelliSense categories. Any other path lists the sub-elements of that path, restricted
		/// to interface members and matched case-sensitively when a parameter is being entered. A
		/// null lookup result gives null rather than an empty array.
		/// </summary>
		public override IntelliSenseItem[] GetIntelliSenseItems( string stAccessPath, bool bParameter, out bool bIncludeKeywordsIfAppropriate )
		{
			bIncludeKeywordsIfAppropriate = false;
			if( bParameter == false )
			{
				if( stAccessPath == null || stAccessPath.Trim().Length == 0 || stAccessPath == "." )
				{
					IInputAssistantCategory[] categories = this.GetInputAssistantCategories( true );
					IIntelliSenseBuilder isb = APEnvironment.CreateIntelliSenseBuilder();
					isb.Categories = categories;
					IInputAssistantItem[] items = isb.GetItems( "", this.ProjectHandle, this.ObjectGuid );
					return BuildIntellisenseItems( items );
				}
			}
			_3SCLM.IPreCompileContext pcc = APEnvironment.LanguageModelMgr.GetPrecompileContext( Guid.Empty );

			bool bSuccessfulFinally;

			_3SCLM.FindSubelementsFlags fsubFlags = 0;
			if( bParameter )
				fsubFlags = _3SCLM.FindSubelementsFlags.InterfaceOnly
						| _3SCLM.FindSubelementsFlags.CaseSensitive;
			IIdentifierInfo[] iis = pcc.FindSubelements( ObjectGuid, stAccessPath, fsubFlags, out bSuccessfulFinally  );
			
            if( iis == null )
				return null;
			IntelliSenseItem[] rii = new IntelliSenseItem[iis.Length];

			for( int i = 0; i < iis.Length; i++ )
			{
				rii[i] = new IntelliSenseItem( Common.GetIcon( iis[i] ), iis[i].Name, iis[i].Comment );
			}
			return rii;
		}

		/// <summary>
		/// Builds a quick tip for the signature containing the first identifier found at the access
		/// path. The header holds the declaration, library path and cleaned doc comment; after it
		/// come one line per input, output or in-out parameter and a return line. It returns null
		/// when no signature is found.
		/// </summary>
		public override QuickTipData GetQuickTipData( string accessPath )
		{
			_3SCLM.IPreCompileContext pcc = APEnvironment.LanguageModelMgr.GetPrecompileContext( Guid.Empty );

			_3SCLM.FindSubelementsFlags fsubFlags = _3SCLM.FindSubelementsFlags.CaseSensitive | _3SCLM.FindSubelementsFlags.InterfaceOnly;
			bool bSuccessfulFinally;
			IIdentifierInfo[] iiis = pcc.FindSubelements( ObjectGuid, accessPath, fsubFlags, out bSuccessfulFinally );

			_3SCLM.ISignature signature = null;
			if( iiis != null && iiis.Length > 0 )
			{
				IIdentifierInfo2 iii = iiis[0] as IIdentifierInfo2;
				if( iii != null )
					signature = iii.ContainingSignature;
			}

			if( signature != null )
			{
				QuickTipData qtd = new QuickTipData();
				LStringBuilder sb = new LStringBuilder();
				// The keyword follows this class's mapping, where KProgramDecl shows as FUNCTION
				// and KModuleDecl as PROGRAM. Unlisted kinds add no keyword but still show the
				// name.
				switch( signature.POUType )
				{
					case _3SCLM.Operator.KDoAction:
						sb.Append( "ACTION " );
						break;
					case _3SCLM.Operator.KProgramDecl:
						sb.Append( "FUNCTION " );
						break;
					case _3SCLM.Operator.KFunctionBlockDecl:
						sb.Append( "FUNCTION_BLOCK " );
						break;
					case _3SCLM.Operator.KModuleDecl:
						sb.Append( "PROGRAM " );
						break;
					case _3SCLM.Operator.KGlobalVar:
						sb.Append( "VAR_GLOBAL " );
						break;
					case _3SCLM.Operator.KVarAccess:
						sb.Append( "VAR_ACCESS " );
						break;
					case _3SCLM.Operator.KVarConfig:
						sb.Append( "VAR_CONFIG " );
						break;
					case _3SCLM.Operator.KMethod:
						sb.Append( "METHOD " );
						break;
					case _3SCLM.Operator.KTypeDecl:
						sb.Append( "TYPE " );
						break;
					case _3SCLM.Operator.KProperty:
						sb.Append( "PROPERTY " );
						break;
				}
				if( signature.ParentObjectGuid != Guid.Empty )
				{
					_3SCLM.ISignature sigGVL = ((_3SCLM.ICompileContextCommon)pcc).GetSignature( signature.ParentObjectGuid );
					if( sigGVL != null )
						sb.Append( sigGVL.OrgName + "." );
				}
				sb.Append( signature.OrgName );

				_3SCLM.IType retType = null;
				// The return type is the type of the signature's variable whose name equals the
				// signature's own name, compared ignoring case.
				foreach( _3SCLM.IVariable vari in signature.All )
				{
					if( string.Equals( vari.Name, signature.Name, StringComparison.OrdinalIgnoreCase ) )
					{
						retType = vari.Type;
						break;
					}
				}
				if( retType != null )
				{
					sb.Append( ": " );
					sb.Append( retType.ToString() );
				}

				QuickTipHeaderLine qthl = new QuickTipHeaderLine( sb.ToString(), FontStyle.Regular );
				qtd.AddHeaderLine( qthl );

				if( !string.IsNullOrEmpty( signature.LibraryPath ) )
				{
					QuickTipHeaderLine qthl2 = new QuickTipHeaderLine( signature.LibraryPath, FontStyle.Regular );
					qtd.AddHeaderLine( qthl2 );
				}

				if( signature.HasAttribute( "''DOCU__COMMENT" ) )
				{
					string stDocComment = signature.GetAttributeValue( "''DOCU__COMMENT" );
					if( !string.IsNullOrEmpty( stDocComment ) )
					{
						// Doc comments are flattened for one line. For example, "<summary>\r\n
						// Adds\ttwo </summary>" loses its tags, turns line breaks and tabs into
						// spaces, collapses repeated spaces and is trimmed to "Adds two".
						stDocComment = stDocComment.Replace( "<summary>", string.Empty ).Replace( "</summary>", string.Empty ).Replace( '\r', ' ' ).Replace( '\n', ' ' ).Replace( '\t', ' ' );
						while( stDocComment.IndexOf( "  " ) >= 0 )
							stDocComment = stDocComment.Replace( "  ", " " );
						stDocComment = stDocComment.Trim();

						QuickTipHeaderLine qthlDocComment = new QuickTipHeaderLine( stDocComment, FontStyle.Italic );
						qtd.AddHeaderLine( qthlDocComment );
					}
				}

				// Each found variable flagged as input, output or in-out becomes one row of kind,
				// bold name, type and comment, with in-out taking precedence over input and
				// output. The variable that holds the return value is excluded here.
				foreach( _3SCLM.IVariable vari in iiis.Select( delegate ( IIdentifierInfo ii ) { return ii.Variable; } ) )
				{
					if( vari != null && !string.Equals( vari.Name, signature.Name, StringComparison.OrdinalIgnoreCase ) )
					{
						bool isInput = vari.GetFlag( _3SCLM.VarFlag.InputOnly );
						bool isOutput = vari.GetFlag( _3SCLM.VarFlag.OutputOnly );
						bool isInOut = vari.GetFlag( _3SCLM.VarFlag.InOut );

						if( isInput || isOutput || isInOut )
						{
							QuickTipParameterLine qtpl = new QuickTipParameterLine();
							qtd.AddParameterLine( qtpl );

							string inOutPre;
							if( isInOut )
								inOutPre = "VAR_IN_OUT";
							else if( isInput )
								inOutPre = "VAR_INPUT";
							else
								inOutPre = "VAR_OUTPUT";

							string var_comment = string.Empty;
							if( vari.Comment != null )
							{
								var_comment = vari.Comment;
								var_comment = var_comment.Replace( "<summary>", string.Empty ).Replace( "</summary>", string.Empty ).Replace( '\r', ' ' ).Replace( '\n', ' ' ).Replace( '\t', ' ' );
								while( var_comment.IndexOf( "  " ) >= 0 )
									var_comment = var_comment.Replace( "  ", " " );
								var_comment = var_comment.Trim();
							}

							qtpl.AddParameterCell( new QuickTipParameterCell( inOutPre, FontStyle.Regular ) );
							qtpl.AddParameterCell( new QuickTipParameterCell( vari.OrgName, FontStyle.Bold ) );
							qtpl.AddParameterCell( new QuickTipParameterCell( vari.Type != null ? vari.Type.ToString() : string.Empty, FontStyle.Regular ) );
							qtpl.AddParameterCell( new QuickTipParameterCell( var_comment, FontStyle.Italic ) );
						}
					}
				}

				// The return value gets its own row, marked "[return]" with an empty name, only
				// when it carries a non-blank comment.
				foreach( _3SCLM.IVariable vari in signature.All )
				{
					if( vari != null && string.Equals( vari.Name, signature.Name, StringComparison.OrdinalIgnoreCase ) )
					{
						string var_comment = string.Empty;
						if( vari.Comment != null )
						{
							var_comment = vari.Comment;
							var_comment = var_comment.Replace( "<summary>", string.Empty ).Replace( "</summary>", string.Empty ).Replace( '\r', ' ' ).Replace( '\n', ' ' ).Replace( '\t', ' ' );
							while( var_comment.IndexOf( "  " ) >= 0 )
								var_comment = var_comment.Replace( "  ", " " );
							var_comment = var_comment.Trim();
						}

						if( !string.IsNullOrWhiteSpace( var_comment ) )
						{
							QuickTipParameterLine qtpl = new QuickTipParameterLine();
							qtd.AddParameterLine( qtpl );

							qtpl.AddParameterCell( new QuickTipParameterCell( "[return]", FontStyle.Regular ) );
							qtpl.AddParameterCell( new QuickTipParameterCell( "", FontStyle.Bold ) );
							qtpl.AddParameterCell( new QuickTipParameterCell( vari.Type != null ? vari.Type.ToString() : string.Empty, FontStyle.Regular ) );
							qtpl.AddParameterCell( new QuickTipParameterCell( var_comment, FontStyle.Italic ) );
						}
					}
				}

				return qtd;
			}
			return null;
		}

		public override AutoIndent AutoIndent
		{
			get { return OptionsHelper.AutoIndent; }
		}

		public override int IndentSize
		{
			get { return OptionsHelper.IndentSize; }
		}

		public override bool EnableIntelliSense
		{
			get
			{
				return SmartCodingOptionsHelper.EnableIntelliSense;
			}
		}

		public override bool EnableCoolIntelliSense
		{
			get { return SmartCodingOptionsHelper.EnableCoolIntelliSense; }
		}

		/// <summary>
		/// Declaration lines are transformed automatically in every mode except Monitoring, the
		/// same split IsDeclarationEditor uses.
		/// </summary>
		public override bool EnableAutoTransformDeclLine
		{
            get { return !(_monitoringMode == MonitoringMode.Monitoring); }
		}

		#endregion

		#region " IECTextEditorInputAssistantSupport "

		/// <summary>
		/// True when the caret sits after the ":=" on the current line. In "x := 5" the ":=" starts
		/// at index 2, so caret offset 4 gives true, while offset 3, between ':' and '=', gives
		/// false.
		/// </summary>
		internal bool IsRValuePos()
		{
			int nLine = _synEdControl.CaretLine;
			int nOffset = _synEdControl.CaretPosition - _synEdControl.Buffer.GetLineStartOffset( nLine );
			_3STD.ITextDocument doc = this.GetTextDocument( false );
			string stLine = doc.GetLineText( nLine );
			int nAssignmentPos = stLine.IndexOf( ":=" );
			if( nAssignmentPos >= 0 && nOffset > nAssignmentPos + 1 )
				return true;
			return false;
		}

		/// <summary>
		/// Function calls offered on the right-hand side of a declaration are limited to signatures
		/// of kind KProgramDecl.
		/// </summary>
		internal bool OnDeclarationInputAssistantFunctionCallsAccept( _3SCLM.IPreCompileContext pcc, _3SCLM.ISignature sign, _3SCLM.ISignature signParent, _3SCLM.ISignature signCurrent )
		{
			if( sign.POUType == _3SCLM.Operator.KProgramDecl )
				return true;
			return false;
		}

		/// <summary>
		/// Instance calls in declarations skip actions and anything carrying the property
		/// attribute.
		/// </summary>
		internal bool OnDeclarationInputAssistantInstanceCallsAcceptSubSignature( _3SCLM.IPreCompileContext pcc, _3SCLM.ISignature signature, _3SCLM.ISignature signSub )
		{
			if( signSub.POUType == _3SCLM.Operator.KDoAction )
				return false;
			if( signSub.HasAttribute( _3SCLM.CompileAttributes.ATTRIBUTE_PROPERTY ) )
				return false;
			return true;
		}

		/// <summary>
		/// Builds up a list of input assistant categories.
		/// </summary>
		public override IInputAssistantCategory[] GetInputAssistantCategories()
		{
			return GetInputAssistantCategories( false );
		}

		/// <summary>
		/// Declaration editors get types, structured types and declaration keywords, plus
		/// variables, functions, instance calls and conversions when the caret is after ":=".
		/// Otherwise the categories are variables, POUs, instance calls, implementation keywords
		/// and conversions. When not building for IntelliSense, a function-block category is added,
		/// listing undeclared items when auto-declare is on.
		/// </summary>
		private IInputAssistantCategory[] GetInputAssistantCategories( bool bIntellisense )
		{
			List<IInputAssistantCategory> gics = new List<IInputAssistantCategory>();
			if( IsDeclarationEditor() )
			{
				if( IsRValuePos() )
				{
					gics.Add( APEnvironment.CreateVariablesInputAssistantCategory() );
					IPOUsInputAssistantCategory gicFunctionCalls = APEnvironment.CreatePOUsInputAssistantCategory();
					gicFunctionCalls.Name = APEnvironment.Engine.ResourceManager.GetString( typeof( Strings ), "FunctionsInputAssistantCategorieName" );
					gicFunctionCalls.CallbackSignature = OnDeclarationInputAssistantFunctionCallsAccept;
					gics.Add( gicFunctionCalls );
					IInstanceCallsInputAssistantCategory gicInstanceCalls = APEnvironment.CreateInstanceCallsInputAssistantCategory();
					gicInstanceCalls.Name = APEnvironment.Engine.ResourceManager.GetString( typeof( Strings ), "MethodsInputAssistantCategorieName" );
					gicInstanceCalls.SetFlag( CategoryFlags.Variables, true );
					gicInstanceCalls.CallbackSubSignature = OnDeclarationInputAssistantInstanceCallsAcceptSubSignature;
					gics.Add( gicInstanceCalls );
					gics.Add( APEnvironment.CreateConversionOperatorsInputAssistantCategory() );
				}

				gics.Add( APEnvironment.CreateStandardTypesInputAssistantCategory() );

				IStructuredTypesInputAssistantCategory gicStructuredTypes = APEnvironment.CreateStructuredTypesInputAssistantCategory();
				gicStructuredTypes.SetFlag( CategoryFlags.New, true );
				gics.Add( gicStructuredTypes );
				gics.Add( APEnvironment.CreateDeclarationKeywordsInputAssistantCategory() );
			}
			else
			{
				gics.Add( APEnvironment.CreateVariablesInputAssistantCategory() );
				gics.Add( APEnvironment.CreatePOUsInputAssistantCategory() );
				gics.Add( APEnvironment.CreateInstanceCallsInputAssistantCategory() );

				if( bIntellisense == false )
				{
					IStructuredTypesInputAssistantCategory gicFunctionBlocks = APEnvironment.CreateStructuredTypesInputAssistantCategory();
					gicFunctionBlocks.Name = APEnvironment.Engine.ResourceManager.GetString( typeof( Strings ), "FunctionBlocksInputAssistantCategorieName" );
					gicFunctionBlocks.SetFlag( CategoryFlags.New, true );
					gicFunctionBlocks.SetFlag( CategoryFlags.ConfigurationOnly, false );
					if( _bAutoDeclare && SmartCodingOptionsHelper.EnableAutoDeclare )
						gicFunctionBlocks.SetFlag( CategoryFlags.NotDeclared, true );
					gicFunctionBlocks.POUTypes = new _3SCLM.Operator[] { _3SCLM.Operator.KFunctionBlockDecl, _3SCLM.Operator.KInterfaceDecl, _3SCLM.Operator.KMethod, _3SCLM.Operator.KDoAction };
					gics.Add( gicFunctionBlocks );
				}

				gics.Add( APEnvironment.CreateSTImplementationKeywordsInputAssistantCategory() );
				gics.Add( APEnvironment.CreateConversionOperatorsInputAssistantCategory() );
			}

			IInputAssistantCategory[] ginameparts = new IInputAssistantCategory[gics.Count];
			gics.CopyTo( ginameparts );

			return ginameparts;
		}

		/// <summary>
		/// These callbacks filter signatures by kind and parent. Programs, and actions whose parent
		/// is a program, are accepted here; the following ones accept only top-level signatures of
		/// their kind.
		/// </summary>
		public bool OnProgramsAccept( _3SCLM.IPreCompileContext pcc, _3SCLM.ISignature sign, _3SCLM.ISignature signParent )
		{
			if( signParent != null && signParent.POUType == _3SCLM.Operator.KModuleDecl && sign.POUType == _3SCLM.Operator.KDoAction )
				return true;
			if( sign.POUType == _3SCLM.Operator.KModuleDecl )
				return true;
			return false;
		}

		public bool OnFunctionBlocksAccept( _3SCLM.IPreCompileContext pcc, _3SCLM.ISignature sign, _3SCLM.ISignature signParent )
		{
			if( signParent == null && sign.POUType == _3SCLM.Operator.KFunctionBlockDecl )
				return true;
			return false;
		}

		public bool OnFunctionsAccept( _3SCLM.IPreCompileContext pcc, _3SCLM.ISignature sign, _3SCLM.ISignature signParent )
		{
			if( signParent == null && sign.POUType == _3SCLM.Operator.KProgramDecl )
				return true;
			return false;
		}

		public bool OnStructuresAccept( _3SCLM.IPreCompileContext pcc, _3SCLM.ISignature sign, _3SCLM.ISignature signParent )
		{
			if( signParent == null && sign.POUType == _3SCLM.Operator.KTypeDecl )
				return true;
			return false;
		}

		public bool OnInterfacesAccept( _3SCLM.IPreCompileContext pcc, _3SCLM.ISignature sign, _3SCLM.ISignature signParent )
		{
			if( signParent == null && sign.POUType == _3SCLM.Operator.KInterfaceDecl )
				return true;
			return false;
		}

		public bool OnLocalActionsAccept( _3SCLM.IPreCompileContext pcc, _3SCLM.ISignature sign, _3SCLM.ISignature signParent )
		{
			// only actions of the enclosing POU are accepted, so a parent is required
			if( signParent == null )
				return false;

			// Compares with the object currently read, so this needs an initialized editor.
			if( sign.POUType == _3SCLM.Operator.KDoAction && signParent.ObjectGuid == GetObjectToRead().ObjectGuid )
				return true;
			return false;
		}

		public bool OnLocalTransitionsAccept( _3SCLM.IPreCompileContext pcc, _3SCLM.ISignature sign, _3SCLM.ISignature signParent )
		{
			// only transitions of the enclosing POU are accepted, so a parent is required
			if( signParent == null )
				return false;

			// Transitions are methods of the enclosing object that carry the transition attribute.
			if( sign.POUType == _3SCLM.Operator.KMethod && signParent.ObjectGuid == GetObjectToRead().ObjectGuid &&
				sign.HasAttribute( _3SCLM.CompileAttributes.ATTRIBUTE_TRANSITION ) )
				return true;
			return false;
		}

		/// <summary>
		/// ST and graphic module calls accept the same set: programs and functions at any level,
		/// and actions or methods whose parent is a program.
		/// </summary>
		public bool OnModuleCallsSTAccept( _3SCLM.IPreCompileContext pcc, _3SCLM.ISignature sign, _3SCLM.ISignature signParent )
		{
			if( signParent != null && signParent.POUType == _3SCLM.Operator.KModuleDecl )
			{
				if( sign.POUType == _3SCLM.Operator.KDoAction || sign.POUType == _3SCLM.Operator.KMethod )
					return true;
			}
			if( sign.POUType == _3SCLM.Operator.KModuleDecl || sign.POUType == _3SCLM.Operator.KProgramDecl )
				return true;
			return false;
		}

		public bool OnModuleCallsGraphicAccept( _3SCLM.IPreCompileContext pcc, _3SCLM.ISignature sign, _3SCLM.ISignature signParent )
		{
			if( signParent != null && signParent.POUType == _3SCLM.Operator.KModuleDecl )
			{
				if( sign.POUType == _3SCLM.Operator.KDoAction || sign.POUType == _3SCLM.Operator.KMethod )
					return true;
			}
			if( sign.POUType == _3SCLM.Operator.KModuleDecl || sign.POUType == _3SCLM.Operator.KProgramDecl )
				return true;
			return false;
		}

		/// <summary>
		/// Data type calls accept top-level types and function blocks.
		/// </summary>
		public bool OnDataTypeCallsAccept( _3SCLM.IPreCompileContext pcc, _3SCLM.ISignature sign, _3SCLM.ISignature signParent )
		{
			if( signParent == null && ( sign.POUType == _3SCLM.Operator.KTypeDecl || sign.POUType == _3SCLM.Operator.KFunctionBlockDecl ) )
				return true;
			return false;
		}

		public bool OnNewStandardDataTypesAccept( _3SCLM.Operator op, string stOperator )
		{
			return true;
		}

		/// <summary>
		/// The remaining callbacks accept everything, except the Bool variable filter, which keeps
		/// only variables whose type is of class Bool.
		/// </summary>
		public bool OnVariableInputAssistantCategorySignatureAccept( _3SCLM.IPreCompileContext pcc, _3SCLM.ISignature sign, _3SCLM.ISignature signParent )
		{
			return true;
		}

		public bool OnVariableInputAssistantCategoryVariableAccept( _3SCLM.IPreCompileContext pcc, _3SCLM.ISignature signature, _3SCLM.IVariable variable, _3SCLM.ISignature signTopLevel )
		{
			return true;
		}

		public bool OnBoolVariableInputAssistantCategorySignatureAccept( _3SCLM.IPreCompileContext pcc, _3SCLM.ISignature sign, _3SCLM.ISignature signParent )
		{
			return true;
		}

		public bool OnBoolVariableInputAssistantCategoryVariableAccept( _3SCLM.IPreCompileContext pcc, _3SCLM.ISignature signature, _3SCLM.IVariable variable, _3SCLM.ISignature signTopLevel )
		{
			if( variable.Type != null && variable.Type.Class == _3SCLM.TypeClass.Bool )
				return true;
			return false;
		}

		public bool OnWatchVariableInputAssistantCategorySignatureAccept( _3SCLM.IPreCompileContext pcc, _3SCLM.ISignature sign, _3SCLM.ISignature signParent )
		{
			return true;
		}

		public bool OnWatchVariableInputAssistantCategoryVariableAccept( _3SCLM.IPreCompileContext pcc, _3SCLM.ISignature signature, _3SCLM.IVariable variable, _3SCLM.ISignature signTopLevel )
		{
			return true;
		}

		public bool OnInstanceCallsInputAssistantCategorySignatureAccept( _3SCLM.IPreCompileContext pcc, _3SCLM.ISignature sign, _3SCLM.ISignature signParent )
		{
			return true;
		}

		public bool OnInstanceCallsInputAssistantCategoryVariableAccept( _3SCLM.IPreCompileContext pcc, _3SCLM.ISignature signature, _3SCLM.IVariable variable, _3SCLM.ISignature signTopLevel )
		{
			return true;
		}

		public bool OnDeclarationKeywordsInputAssistantCategoryAccept( _3SCLM.Operator op, string stOperator )
		{
			return true;
		}

		public bool OnSTImplementationKeywordsInputAssistantCategoryAccept( _3SCLM.Operator op, string stOperator )
		{
			return true;
		}

		public bool OnFBDImplementationKeywordsInputAssistantCategoryAccept( _3SCLM.Operator op, string stOperator )
		{
			return true;
		}

		public bool OnILImplementationKeywordsInputAssistantCategoryAccept( _3SCLM.Operator op, string stOperator )
		{
			return true;
		}

		public bool OnConversionsAssistantCategoryAccept( string stConversionOperator )
		{
			return true;
		}

		public bool OnLabelsAssistantCategoryAccept( _3SCLM.ILabelStatement labelStmt )
		{
			return true;
		}

		/// <summary>
		/// Informs the text editor that the input assistant is finished.
		/// </summary>
		/// <param name="stText"></param>
		public override void InputAssistantCompleted( string stText )
		{
			// The chosen text is written as the control's selected text. The other completion
			// overloads all end in this one.
			_synEdControl.SelectedText = stText;
		}

		/// <summary>
		/// Informs the text editor that input assistant is finished.
		/// </summary>
		/// <param name="stItem">The main item.</param>
		/// <param name="stArguments">The arguments.</param>
		/// <param name="category">The input assistant category the item was selected from.</param>
		public override void InputAssistantCompleted( string stItem, string stArguments, IInputAssistantCategory2 category )
		{
			// For items from a category of undeclared names, the auto-declare service runs first,
			// and the name it returns replaces the typed item. If it returns null, the item is
			// inserted as typed.
			if( category.GetFlag( CategoryFlags.NotDeclared ) )
			{
				_3STD.ITextDocument textDocument = this.GetTextDocument( false );
				Debug.Assert( textDocument != null );

				IAutoDeclareService3 ads = APEnvironment.CreateAutoDeclareService();
				Debug.Assert( ads != null );

				IAutoDeclare adec = ads.Invoke( this, stItem, "" );
				if( adec != null )
					InputAssistantCompleted( adec.Name + stArguments );
				else
					InputAssistantCompleted( stItem + stArguments );
				return;
			}

			InputAssistantCompleted( stItem + stArguments );
		}

		public override void InputAssistantCompleted( string stItem, string stArguments, IInputAssistantCategory2 category, IInputAssistantItem item )
		{
			// A dotted signature item that is not a function block has its own name moved from the
			// item into the arguments. For example, "fb.Method" with "()" becomes "fb" with
			// ".Method()", so auto-declare only sees "fb", and the inserted text is still
			// "fb.Method()".
			if( item is ISignatureInputAssistantItem && stItem.Contains( "." ) )
			{
				ISignatureInputAssistantItem itemSig = item as ISignatureInputAssistantItem;
				if( itemSig.Signature != null )
				{
					if( itemSig.Signature.POUType != Operator.KFunctionBlockDecl )
					{
						stItem = stItem.Replace( "." + itemSig.Signature.OrgName, "" );
						stArguments = stArguments.Insert( 0, "." + itemSig.Signature.OrgName );
						InputAssistantCompleted( stItem, stArguments, category );
						return;
					}
					else
					{
                        InputAssistantCompleted( stItem, stArguments, category );
						return;
					}
				}
			}
			else
			{
				InputAssistantCompleted( stItem, stArguments, category );
				return;
			}
		}

		/// <summary>
		/// The input assistant is active only when enabled by the caller and the buffer is
		/// writable, so every online mode switches it off.
		/// </summary>
		public override bool IsEnabled { get { return _bInputAssistant && !_synEdControl.Buffer.ReadOnly; } }

		public override IInputAssistantArgumentsFormatter FunctionBlockArgumentsFormatter
		{
			get
			{
				IInputAssistantArgumentsFormatter2 f = APEnvironment.CreateSTFunctionBlockArgumentsFormatter();
				// Declaration editors format function block arguments with named parameters.
				f.SetFlag( FormatterFlags.NamedParameters, this.IsDeclarationEditor() );
				return f;
			}
		}

		#endregion

		#region " Content Changes "

		/// <summary>
		/// Empties the text field and resets its undo history.
		/// </summary>
		private void ClearContent()
		{
			// Used by Reload while the content handlers are detached, so emptying the control does
			// not empty the document.
			_synEdControl.Text = string.Empty;
			_synEdControl.Buffer.Dirty = false;
			_synEdControl.Buffer.ClearUndoHistory();
		}

		/// <summary>
		/// Copies the inserted text from the buffer into the document obtained for modification, at
		/// the same offset. TextChanged is raised even when the sender is not a text control.
		/// </summary>
		private void OnContentInserted( object sender, _3SCCC.ContentChangedEventArgs e )
		{
			_3SCCC.SynEdControl control = sender as _3SCCC.SynEdControl;
			if( control != null && e != null )
			{
				_3STD.ITextDocument textDocument = GetTextDocument( true );
				Debug.Assert( textDocument != null );
				textDocument.Insert( e.Offset, control.Buffer.GetText( e.Offset, e.Length ) );
			}
			if( TextChanged != null )
				TextChanged( this, e );
		}

		/// <summary>
		/// Removes the same range from the document. The offsets match because the control's text
		/// was loaded from this document.
		/// </summary>
		private void OnContentRemoved( object sender, _3SCCC.ContentChangedEventArgs e )
		{
			_3SCCC.SynEdControl control = sender as _3SCCC.SynEdControl;
			if( control != null && e != null )
			{
				_3STD.ITextDocument textDocument = GetTextDocument( true );
				Debug.Assert( textDocument != null );
				textDocument.Remove( e.Offset, e.Length );
			}
			if( TextChanged != null )
				TextChanged( this, e );
		}

		/// <summary>
		/// Cancels the edit when no modifiable document is available, so the control never diverges
		/// from the document. Otherwise it hides any tooltip, whose rectangle would no longer fit
		/// the changed text.
		/// </summary>
		private void OnContentModifying( _3SCCC.Buffer buffer, ref bool bCancel )
		{
			_3STD.ITextDocument textDocument = GetTextDocument( true );
			if( textDocument == null )
			{
				bCancel = true;
				return;
			}
			_toolTip.Hide( _synEdControl.TextArea );
			_toolTipRectangle = Rectangle.Empty;
		}

		/// <summary>
		/// Same rule for the event-argument form; a sender that is not a text control, or null
		/// arguments, leave the edit alone.
		/// </summary>
		private void OnContentModifying( object sender, CancelEventArgs e )
		{
			_3SCCC.SynEdControl control = sender as _3SCCC.SynEdControl;
			if( control == null || e == null )
				return;

			_3STD.ITextDocument textDocument = GetTextDocument( true );
			if( textDocument == null )
			{
				e.Cancel = true;
				return;
			}
			_toolTip.Hide( _synEdControl.TextArea );
			_toolTipRectangle = Rectangle.Empty;
		}

		/// <summary>
		/// When a line is committed, this runs auto-declare on the line's trimmed text and then
		/// uppercases keywords, operators and literals on that line, each step gated by its option.
		/// </summary>
		private void OnLineChangeCommitted( object sender, _3SCCC.LineChangeCommittedEventArgs e )
		{
			_3SCCC.SynEdControl control = sender as _3SCCC.SynEdControl;

			if( _bAutoDeclare && control != null && e != null && SmartCodingOptionsHelper.EnableAutoDeclare && !_bDuringAutoFormat )
			{
				_3STD.ITextDocument textDocument = GetTextDocument( false );
				Debug.Assert( textDocument != null );

				// The auto-declare range excludes leading and trailing whitespace. For the line "
				// foo  " of length 8, the leading 3 and trailing 2 give the position (line id, 3)
				// with length 3.
				long nLineId = textDocument.GetLineId( e.Line );
				int nLineLength = textDocument.GetLineLength( e.Line );
				string stLine = textDocument.GetLineText( e.Line );
				int nLeading = TextUtilities.GetLeadingWhitespace( stLine );
				int nTrailing = TextUtilities.GetTrailingWhitespace( stLine );
				long nPosition = PositionHelper.CombinePosition( nLineId, (short)nLeading );

				IAutoDeclareService ads = APEnvironment.CreateAutoDeclareService();
				Debug.Assert( ads != null );
				ads.Invoke( this, nPosition, nLineLength - nLeading - nTrailing, false, null );
			}

			// Tokens of the listed kinds whose text differs from its upper-case form are rewritten
			// in place, so "true" becomes "TRUE". Exceptions are swallowed, and the flag is
			// cleared in finally.
			if( control != null && e != null && SmartCodingOptionsHelper.EnableAutoFormat && !_bDuringAutoFormat )
			{
				try
				{
					_bDuringAutoFormat = true;
					int nLineStart = control.Buffer.GetLineStartOffset( e.Line );
					for( Token token = control.GetToken( e.Line, 0 ); token != null; token = token.Next )
					{
						if( token.Id == AbstractTokenMarker.OPERATOR || token.Id == AbstractTokenMarker.KEYWORD || token.Id == AbstractTokenMarker.DIRECT_VARIABLE ||
							token.Id == AbstractTokenMarker.BOOLEAN || token.Id == AbstractTokenMarker.DATE || token.Id == AbstractTokenMarker.DATE_AND_TIME ||
							token.Id == AbstractTokenMarker.DURATION || token.Id == AbstractTokenMarker.TIME_OF_DAY || token.Id == AbstractTokenMarker.INTEGER ||
							token.Id == AbstractTokenMarker.REAL )
						{
							string stText = control.Buffer.GetText( nLineStart + token.Offset, token.Length );
							string stUpper = stText.ToUpperInvariant();
							if( stText != stUpper )
							{
								try
								{
									// Removal and insertion form one compound action, so each
									// token rewrite is a single undo step. The edit passes through
									// the content handlers, so the document receives it too.
									control.Buffer.BeginCompoundAction();
									control.Buffer.Remove( nLineStart + token.Offset, token.Length );
									control.Buffer.Insert( nLineStart + token.Offset, stUpper );
								}
								finally
								{
									control.Buffer.EndCompoundAction();
								}
							}
						}
					}
				}
				catch
				{
				}
				finally
				{
					_bDuringAutoFormat = false;
				}
			}
		}

		/// <summary>
		/// Editor options reapply control properties and the online view; online options only
		/// refill the inline monitoring. Events without an option key are ignored.
		/// </summary>
		private void OnOptionChanged( object sender, _3SCOP.OptionEventArgs e )
		{
			if( e.OptionKey == null )
				return;

			if( e.OptionKey.Name == OptionsHelper.SUB_KEY )
			{
				UpdateProperties();
				AdaptOnlineMode();
			}
			if( e.OptionKey.Name == OnlineOptionsHelper.SUB_KEY )
				AdaptGlobalDisplayMode();
		}

		/// <summary>
		/// A size change of a watch box invalidates every token's layout; otherwise only the
		/// reported line is redrawn.
		/// </summary>
		private void OnInlineMonitoringChanged( object sender, InlineMonitoringEventArgs e )
		{
			if( e.NeedWatchBoxSizeChange )
				_synEdControl.InvalidateTokens();
			else
				_synEdControl.InvalidateLine( e.InvalidLine );
		}

		/// <summary>
		/// Reports the physical lines currently on screen to the inline monitoring. When visibility
		/// notification is enabled and the editor is hidden, the list stays empty, so nothing is
		/// monitored.
		/// </summary>
		private void OnVisiblePartChanged( object sender, EventArgs e )
		{
			if( _inlineMonitoring == null )
				return;

			_tempLineList.Clear();
			if( _bVisible || !_bVisibilityChangeNotificationEnabled )
			{
				for( int nScreenLine = 0; nScreenLine <= _synEdControl.VisibleLineCount; nScreenLine++ )
				{
					try
					{
						_tempLineList.Add( _synEdControl.FindPhysicalLineByScreenLine( nScreenLine ) );
					}
					catch
					{
					}
				}
			}
			_inlineMonitoring.SetMonitoringLines( _tempLineList );
		}

		#endregion

		#region " IHasOnlineMode "

		/// <summary>
		/// Starts from a new online state and lets the UI services fill it for this object; their
		/// boolean result is returned unchanged.
		/// </summary>
		public bool SelectOnlineState( _3SO.IOnlineUIServices uiServices, out _3SO.OnlineState onlineState )
		{
			if( uiServices == null )
				throw new ArgumentNullException( "uiServices" );

			onlineState = new _3SO.OnlineState();
			return uiServices.SelectOnlineState( Editor.ProjectHandle, Editor.ObjectGuid, ref onlineState );
		}

		/// <summary>
		/// Gets or sets the online state the editor is displaying.
		/// </summary>
		public _3SO.OnlineState OnlineState
		{
			get { return _onlineState; }
			// Each assignment reapplies the online view, even when the value is equal to the
			// current one.
			set
			{
				_onlineState = value;
				AdaptOnlineMode();
			}
		}

		#endregion

		#region " Context Menus "

		/// <summary>
		/// A menu opened from the keyboard appears at the middle of the text area instead of at the
		/// mouse.
		/// </summary>
		private void OnTextAreaContextMenu( object sender, EventArgs e )
		{
			Debug.Assert( APEnvironment.Engine.Frame != null );

			Point pt = _synEdControl.TextArea.PointToClient( MousePosition );
			_3SCCC.ContextMenuEventArgs cme = e as _3SCCC.ContextMenuEventArgs;
			if( cme != null && cme.InvokedByKeyboard )
				pt = new Point( _synEdControl.TextArea.Width / 2, _synEdControl.TextArea.Height / 2 );

			APEnvironment.Engine.Frame.DisplayContextMenu( Guid.Empty, null, null, _synEdControl.TextArea, pt );
		}

		/// <summary>
		/// From the keyboard, the margin's menu is shown at the middle of the text area; from the
		/// mouse, it is shown at the mouse position within the margin.
		/// </summary>
		private void OnMarginContextMenu( object sender, EventArgs e )
		{
			Debug.Assert( APEnvironment.Engine.Frame != null );

			_3SCCC.ContextMenuEventArgs cme = e as _3SCCC.ContextMenuEventArgs;
			if( cme != null && cme.InvokedByKeyboard )
			{
				Point ptCenter = new Point( _synEdControl.TextArea.Width / 2, _synEdControl.TextArea.Height / 2 );
				APEnvironment.Engine.Frame.DisplayContextMenu( Guid.Empty, null, null, _synEdControl.TextArea, ptCenter );
				return;
			}

			Point pt = _synEdControl.MarginArea.PointToClient( MousePosition );
			APEnvironment.Engine.Frame.DisplayContextMenu( Guid.Empty, null, null, _synEdControl.MarginArea, pt );
		}

		#endregion

		#region " IHasBookmarks, IPrintable "

		/// <summary>
		/// Drops the offset and keeps the line id, so a bookmark always points to the start of its
		/// line.
		/// </summary>
		public long ModifyPositionForBookmark( long nPosition )
		{
			long id;
			short offset;
			PositionHelper.SplitPosition( nPosition, out id, out offset );
			return PositionHelper.CombinePosition( id, 0 );
		}

		/// <summary>
		/// Printing uses the document read from the editor and the given combined position and
		/// length.
		/// </summary>
		public IPrintPainter CreatePrintPainter( long nPosition, int nLength )
		{
			return new TextPrintPainter( GetTextDocument( false ), nPosition, nLength );
		}

		#endregion

		#region " Tool Tips "

		/// <summary>
		/// Shows at most one tooltip per hover, choosing in priority order: watch box first, then
		/// message indication, then symbol information. A hover inside the tooltip already shown
		/// changes nothing, and any exception hides the tooltip.
		/// </summary>
		private void HandleMouseHover()
		{
			bool bShow = false;
			bool bInsideToolTip = false;
			int nStartX = 0;
			int nEndX = 0;
			int nY = 0;
			string stText = string.Empty;

			try
			{
				_3STD.ITextDocument document = GetTextDocument( false );
				if( document == null )
					return;

				Point pt = _synEdControl.TextArea.PointToClient( MousePosition );
				if( !_toolTipRectangle.IsEmpty && _toolTipRectangle.Contains( pt ) )
				{
					bInsideToolTip = true;
					return;
				}

				_3SCCC.IInlineTextBox inlineTextBox;
				int nBoxLeft, nBoxWidth;
				int nOffset = _synEdControl.XYToOffset( pt.X, pt.Y, true, out inlineTextBox, out nBoxLeft, out nBoxWidth );
				if( nOffset < 0 || nOffset > document.Length )
					return;

				bShow = ShowWatchBoxToolTip( document, nOffset, inlineTextBox, nBoxLeft, nBoxWidth, out nStartX, out nEndX, out nY, out stText );
				if( !bShow )
					bShow = ShowMessageIndicationToolTip( document, nOffset, out nStartX, out nEndX, out nY, out stText );
				if( !bShow )
					bShow = ShowSymbolInfoToolTip( document, nOffset, out nStartX, out nEndX, out nY, out stText );
			}
			catch
			{
				bShow = false;
			}
			finally
			{
				// The tooltip is placed one line below the hovered item, and its rectangle covers
				// the item's line so later moves can tell whether the mouse has left it.
				if( !bInsideToolTip )
				{
					if( bShow )
					{
						_toolTipRectangle = new Rectangle( nStartX, nY, nEndX - nStartX, _synEdControl.TextArea.LineHeight );
						_toolTip.Show( stText, _synEdControl.TextArea, nStartX, nY + _synEdControl.TextArea.LineHeight );
					}
					else
					{
						_toolTip.Hide( _synEdControl.TextArea );
						_toolTipRectangle = Rectangle.Empty;
					}
				}
			}
		}

		/// <summary>
		/// Applies only when the hovered spot is a watch box. The text holds the full value when
		/// the box is shortened, and the raw value when the box shows an enum. It returns true even
		/// with empty text, which still claims the hover and blocks the other tooltips.
		/// </summary>
		private bool ShowWatchBoxToolTip( _3STD.ITextDocument document, int offset, _3SCCC.IInlineTextBox watchBox, int watchBoxLeft, int watchBoxWidth, out int startX, out int endX, out int y, out string text )
		{
			startX = 0;
			endX = 0;
			y = 0;
			text = string.Empty;

			WatchBox wb = watchBox as WatchBox;
			if( wb == null )
				return false;

			StringBuilder sb = new StringBuilder();
			if( wb.IsShortened() )
				sb.Append( wb.GetValueString() );

			try
			{
				// The raw value is added only for a good online value of enum type with a base
				// type, when the raw bytes convert to that base type.
				if( wb.OnlineVarRef != null && wb.OnlineVarRef.State == _3SCON.VarRefState.Good &&
					wb.VarRef != null && wb.VarRef.WatchExpression != null && wb.VarRef.WatchExpression.Type != null &&
					wb.VarRef.WatchExpression.Type.Class == _3SCLM.TypeClass.Enum && wb.VarRef.WatchExpression.Type.BaseType != null )
				{
					long nSigned = 0;
					ulong nUnsigned = 0;
					if( wb.OnlineVarRef.Value is string && APEnvironment.LanguageModelMgr.CanConvertRaw( wb.OnlineVarRef.RawValue, wb.VarRef.WatchExpression.Type.BaseType, wb.VarRef.ApplicationGuid, _3SCLM.ByteOrder.IntelOrder ) )
					{
						object rawValue = APEnvironment.LanguageModelMgr.ConvertRaw( wb.OnlineVarRef.RawValue, wb.VarRef.WatchExpression.Type.BaseType, wb.VarRef.ApplicationGuid, _3SCLM.ByteOrder.IntelOrder );
						if( rawValue != null )
						{
							string stRawValue = rawValue.ToString();
							// A raw text with a minus sign must parse as a signed long; other raw
							// texts must parse as an unsigned long. The formatted line then shows
							// the enum value and its raw number.
							if( ( stRawValue.Contains( "-" ) && long.TryParse( stRawValue, out nSigned ) ) || ulong.TryParse( stRawValue, out nUnsigned ) )
							{
								if( sb.Length > 0 )
									sb.Append( Environment.NewLine );
								sb.Append( string.Format( Strings.EnumValueRepresentsRawValue, wb.OnlineVarRef.Value, stRawValue ) );
							}
						}
					}
				}
			}
			catch
			{
			}

			int nLine = document.FindLineByOffset( offset );
			if( nLine < 0 )
				return false;

			int nLineStart = document.GetLineStartOffset( nLine );
			object objXY = _synEdControl.OffsetToXY( nLineStart );
			if( objXY == null )
				return false;

			// The horizontal extent comes from the box itself, and the line start supplies only
			// the vertical position.
			startX = watchBoxLeft;
			endX = startX + watchBoxWidth;
			y = ((Point)objXY).Y;
			text = sb.ToString();
			return true;
		}

		/// <summary>
		/// Describes the outermost expression at the offset in declaration style. A variable gives
		/// its section keyword, qualifiers, owner, name, address and type, for example "VAR_GLOBAL
		/// CONSTANT GVL.nMax : INT". A signature gives its kind, parent and name with the library
		/// path in brackets.
		/// </summary>
		private bool ShowSymbolInfoToolTip( _3STD.ITextDocument document, int offset, out int startX, out int endX, out int y, out string text )
		{
			startX = 0;
			endX = 0;
			y = 0;
			text = string.Empty;

			int nLine = document.FindLineByOffset( offset );
			if( nLine < 0 )
				return false;

			long id = document.GetLineId( nLine );
			short nLineOffset = (short)( offset - document.GetLineStartOffset( nLine ) );
			long nPosition = PositionHelper.CombinePosition( id, nLineOffset );

			_3SCLM.ISourcePosition sp = new MySourcePosition( ProjectHandle, ObjectGuid, nPosition, 0 );
			_3SCLM.IPreCompileContext pcc;
			_3SCLM.IExprement expr = APEnvironment.LanguageModelMgr.FindExpressionAtSourcePosition( sp, LanguageModelUtilities.WhatToFind.Outermost, out pcc );
			if( expr == null || pcc == null )
				return false;

			IIdentifierInfo[] iis = pcc.GetIdentifierInfo( ObjectGuid, expr.ToString() );
			if( iis == null || iis.Length == 0 )
				return false;

			StringBuilder sb = new StringBuilder();
			string stComment = null;

			if( iis[0].Variable != null )
			{
				_3SCLM.IVariable variable = iis[0].Variable;
				// Only the first matching section keyword is used, in the order global, in-out,
				// input, output, static, temp, with VAR as the fallback.
				if( variable.GetFlag( _3SCLM.VarFlag.Global ) )
					sb.Append( "VAR_GLOBAL " );
				else if( variable.GetFlag( _3SCLM.VarFlag.InOut ) )
					sb.Append( "VAR_IN_OUT " );
				else if( variable.GetFlag( _3SCLM.VarFlag.InputOnly ) )
					sb.Append( "VAR_INPUT " );
				else if( variable.GetFlag( _3SCLM.VarFlag.OutputOnly ) )
					sb.Append( "VAR_OUTPUT " );
				else if( variable.GetFlag( _3SCLM.VarFlag.Static ) )
					sb.Append( "VAR_STAT " );
				else if( variable.GetFlag( _3SCLM.VarFlag.Temp ) )
					sb.Append( "VAR_TEMP " );
				else
					sb.Append( "VAR " );

				if( variable.GetFlag( _3SCLM.VarFlag.Constant ) )
					sb.Append( "CONSTANT " );
				if( variable.GetFlag( _3SCLM.VarFlag.Retain ) )
					sb.Append( "RETAIN " );
				if( variable.GetFlag( _3SCLM.VarFlag.Persistent ) )
					sb.Append( "PERSISTENT " );

				if( iis[0].Signature != null )
					sb.Append( iis[0].Signature.OrgName + "." );
				sb.Append( variable.OrgName + " " );
				if( variable.Address != null )
					sb.Append( "AT " + variable.Address.ToString() + " " );
				if( iis[0].Type != null )
					sb.Append( ": " + iis[0].Type.ToString() );
				else
					sb.Append( ": ?" );

				stComment = iis[0].Comment;
			}
			else if( iis[0].Signature != null )
			{
				_3SCLM.ISignature signature = iis[0].Signature;
				switch( signature.POUType )
				{
					case _3SCLM.Operator.KDoAction:
						sb.Append( "ACTION " );
						break;
					case _3SCLM.Operator.KProgramDecl:
						sb.Append( "FUNCTION " );
						break;
					case _3SCLM.Operator.KFunctionBlockDecl:
						sb.Append( "FUNCTION_BLOCK " );
						break;
					case _3SCLM.Operator.KModuleDecl:
						sb.Append( "PROGRAM " );
						break;
					case _3SCLM.Operator.KTypeDecl:
						sb.Append( "TYPE " );
						break;
					case _3SCLM.Operator.KGlobalVar:
						sb.Append( "VAR_GLOBAL " );
						break;
					case _3SCLM.Operator.KVarAccess:
						sb.Append( "VAR_ACCESS " );
						break;
					case _3SCLM.Operator.KVarConfig:
						sb.Append( "VAR_CONFIG " );
						break;
					case _3SCLM.Operator.KMethod:
						sb.Append( "METHOD " );
						break;
					case _3SCLM.Operator.KProperty:
						sb.Append( "PROPERTY " );
						break;
					// Signature kinds outside this list produce no tooltip at all.
					default:
						return false;
				}

				if( signature.ParentObjectGuid != Guid.Empty )
				{
					_3SCLM.ISignature parent = ((_3SCLM.ICompileContextCommon)pcc).GetSignature( signature.ParentObjectGuid );
					if( parent != null )
						sb.Append( parent.OrgName + "." );
				}
				sb.Append( signature.OrgName );
				if( !string.IsNullOrEmpty( signature.LibraryPath ) )
					sb.Append( " [" + signature.LibraryPath + "]" );
				if( signature.HasAttribute( "''DOCU__COMMENT" ) )
					stComment = signature.GetAttributeValue( "''DOCU__COMMENT" );
			}

			// The comment is cleaned like the quick tip text and cut to its first 80 characters
			// before being added on a second line.
			if( !string.IsNullOrEmpty( stComment ) )
			{
				stComment = stComment.Replace( "<summary>", string.Empty ).Replace( "</summary>", string.Empty ).Replace( '\r', ' ' ).Replace( '\n', ' ' ).Replace( '\t', ' ' );
				while( stComment.IndexOf( "  " ) >= 0 )
					stComment = stComment.Replace( "  ", " " );
				stComment = stComment.Trim();
				if( stComment.Length > 80 )
					stComment = stComment.Substring( 0, 80 );
				if( !string.IsNullOrEmpty( stComment ) )
					sb.Append( Environment.NewLine + stComment );
			}

			// The tooltip area spans the expression's screen extent on its line.
			int nStart = document.GetLineStartOffset( nLine ) + expr.Position.PositionOffset;
			int nEnd = nStart + expr.Position.Length;
			object objStart = _synEdControl.OffsetToXY( nStart );
			object objEnd = _synEdControl.OffsetToXY( nEnd );
			if( objStart == null || objEnd == null )
				return false;

			startX = ((Point)objStart).X;
			endX = ((Point)objEnd).X;
			y = ((Point)objStart).Y;
			text = sb.ToString();
			return true;
		}

		/// <summary>
		/// Clips the indication to the hovered line and widens very short ranges to at least one
		/// line height. For example, an indication from offset 40 of length 30 on a line spanning
		/// 50 to 60 becomes 50 to 60.
		/// </summary>
		private bool ShowMessageIndicationToolTip( _3STD.ITextDocument document, int offset, out int startX, out int endX, out int y, out string text )
		{
			startX = 0;
			endX = 0;
			y = 0;
			text = string.Empty;

			MessageIndication indication = MessageIndicationController.GetMessageIndication( offset );
			if( indication == null )
				return false;

			int nLine = document.FindLineByOffset( offset );
			if( nLine < 0 )
				return false;

			int nLineStart = document.GetLineStartOffset( nLine );
			int nLineEnd = nLineStart + document.GetLineLength( nLine );
			int nStart = Math.Max( indication.Offset, nLineStart );
			int nEnd = Math.Min( indication.Offset + indication.Length, nLineEnd );

			object objStart = _synEdControl.OffsetToXY( nStart );
			object objEnd = _synEdControl.OffsetToXY( nEnd );
			if( objStart == null || objEnd == null )
				return false;

			startX = ((Point)objStart).X;
			endX = ((Point)objEnd).X;
			if( endX - startX < _synEdControl.TextArea.LineHeight )
				endX = startX + _synEdControl.TextArea.LineHeight;
			y = ((Point)objStart).Y;
			text = indication.Text;
			return true;
		}

		/// <summary>
		/// Appends the declaration keyword and name of a type, function block, program, function or
		/// global variable kind, followed by the library path in parentheses. Other kinds append
		/// nothing.
		/// </summary>
		private static void PutSignatureString( StringBuilder sb, _3SCLM.ISignature signature )
		{
			Debug.Assert( sb != null );
			Debug.Assert( signature != null );

			switch( signature.POUType )
			{
				case _3SCLM.Operator.KTypeDecl:
					sb.Append( "TYPE " );
					break;
				case _3SCLM.Operator.KFunctionBlockDecl:
					sb.Append( "FUNCTION_BLOCK " );
					break;
				case _3SCLM.Operator.KModuleDecl:
					sb.Append( "PROGRAM " );
					break;
				case _3SCLM.Operator.KProgramDecl:
					sb.Append( "FUNCTION " );
					break;
				case _3SCLM.Operator.KGlobalVar:
					sb.Append( "VAR_GLOBAL " );
					break;
				case _3SCLM.Operator.KVarAccess:
					sb.Append( "VAR_ACCESS " );
					break;
				case _3SCLM.Operator.KVarConfig:
					sb.Append( "VAR_CONFIG " );
					break;
				default:
					return;
			}

			sb.Append( signature.OrgName );
			if( signature.LibraryPath != null )
			{
				sb.Append( " (" );
				sb.Append( signature.LibraryPath );
				sb.Append( ")" );
			}
		}

		#endregion

		#region " Mouse Handling "

		/// <summary>
		/// Leaving the text area hides the tooltip and stops hover timing until the mouse moves
		/// over the area again.
		/// </summary>
		private void OnMouseLeave( object sender, EventArgs e )
		{
			_toolTip.Hide( _synEdControl.TextArea );
			_toolTipRectangle = Rectangle.Empty;
			_currentMousePosition = Point.Empty;
			_bWindowInFront = false;
		}

		/// <summary>
		/// Moving out of the tooltip's rectangle hides it. Over a watch box, the cursor is set to
		/// an arrow.
		/// </summary>
		private void OnMouseMove( object sender, MouseEventArgs e )
		{
			if( !_toolTipRectangle.IsEmpty && !_toolTipRectangle.Contains( e.X, e.Y ) )
			{
				_toolTip.Hide( _synEdControl.TextArea );
				_toolTipRectangle = Rectangle.Empty;
			}

			_currentMousePosition = new Point( e.X, e.Y );
			_bWindowInFront = true;

			WatchBox wb = GetWatchBox( e.X, e.Y );
			if( wb != null )
				this.Cursor = Cursors.Arrow;
		}

		/// <summary>
		/// A hover fires once the mouse has rested for at least 2,500,000 ticks (250 ms) on
		/// successive timer ticks, which are 200 ms apart. A stop is first recorded on one tick, is
		/// still short at the next (200 ms), and fires at the tick after that (400 ms). Any move
		/// restarts timing and allows the next hover.
		/// </summary>
		private void _timer_Tick( object sender, EventArgs e )
		{
			if( _currentHoverPosition == _currentMousePosition )
			{
				if( !_bHovered && _bWindowInFront && DateTime.Now.Ticks - _hoverStartTicks >= 2500000 )
				{
					HandleMouseHover();
					_bHovered = true;
				}
			}
			else
			{
				_currentHoverPosition = _currentMousePosition;
				_hoverStartTicks = DateTime.Now.Ticks;
				_bHovered = false;
			}

			// Polls the control size, since a resize changes which lines are visible, and reports
			// the visible lines again.
			if( this.Size != _currentSize )
			{
				OnVisiblePartChanged( this, EventArgs.Empty );
				_currentSize = this.Size;
			}
		}

		#endregion

		#region " IECTextEditorGenericInterfaceExtensionSupport "

		/// <summary>
		/// Can be used for raising an event on a generic interface extension
		/// for generic event handling.
		/// </summary>
		/// <param name="stEvent">The event to raise.</param>
		/// <param name="eventData">The event data to pass.</param>
		public void RaiseEvent( string stEvent, XmlDocument eventData )
		{
			if( _baseGenericInterfaceExtensionProvider != null )
				_baseGenericInterfaceExtensionProvider.RaiseEvent( stEvent, eventData );
			else
				throw new NotImplementedException();
		}

		/// <summary>
		/// Can be used for registering callbacks for an generic interface extension
		/// for generic event handling.
		/// </summary>
		/// <param name="stEvent">The event to attach to.</param>
		/// <param name="callback">The callback that is called when the event is raised.</param>
		public void AttachToEvent( string stEvent, GenericEventDelegate callback )
		{
			if( _baseGenericInterfaceExtensionProvider != null )
				_baseGenericInterfaceExtensionProvider.AttachToEvent( stEvent, callback );
			else
				throw new NotImplementedException();
		}

		/// <summary>
		/// Can be used for removing callbacks for an generic interface extension
		/// for generic event handling.
		/// </summary>
		/// <param name="stEvent">The event to detach from.</param>
		/// <param name="callback">The callback to unregister.</param>
		public void DetachFromEvent( string stEvent, GenericEventDelegate callback )
		{
			if( _baseGenericInterfaceExtensionProvider != null )
				_baseGenericInterfaceExtensionProvider.DetachFromEvent( stEvent, callback );
			else
				throw new NotImplementedException();
		}

		/// <summary>
		/// Determines if a function is implemented and can be called.
		/// </summary>
		/// <param name="stFunction">The function of interest.</param>
		/// <returns>If the function is implemented and can be called true is returned, otherwise false.</returns>
		public bool IsFunctionAvailable( string stFunction )
		{
			// Only "UndoableReplace" is reported as available; any other name gives false, and
			// null throws.
			if( stFunction == null )
				throw new ArgumentNullException( "stFunction" );

			switch( stFunction )
			{
				case "UndoableReplace":
					return true;
			}

			return false;
		}

		/// <summary>
		/// Calls a function on an generic interface extension.
		/// </summary>
		/// <param name="stFunction">The name of the function.</param>
		/// <param name="functionData">The input parameters for the function call.</param>
		/// <returns>The output parameters of the function call.</returns>
		[SuppressMessage( "Microsoft.Reliability", "CA2001:AvoidCallingProblematicMethods", MessageId = "System.Xml.XmlConvert.ToString(System.Int32)", Justification = "Internal communication without using XPath expressions, no globalization necessary." )]
		public XmlDocument CallFunction( string stFunction, XmlDocument functionData )
		{
			// Reads the child elements nPosition, nLength and stReplacement of the input's root
			// element and returns an "Output" element whose text is the result as "true" or
			// "false". An unknown function name returns an empty Output element.
			if( stFunction == null )
				throw new ArgumentNullException( "stFunction" );
			if( functionData == null )
				throw new ArgumentNullException( "functionData" );

			XmlDocument outputData = new XmlDocument();
			outputData.AppendChild( outputData.CreateElement( "Output" ) );

			switch( stFunction )
			{
				case "UndoableReplace":
					{
						long nPosition = long.Parse( functionData.DocumentElement["nPosition"].InnerText );
						int nLength = int.Parse( functionData.DocumentElement["nLength"].InnerText );
						string stReplacement = functionData.DocumentElement["stReplacement"].InnerText;
						outputData.DocumentElement.InnerText = XmlConvert.ToString( UndoableReplace( nPosition, nLength, stReplacement ) );
					}
					break;
			}

			return outputData;
		}

		/// <summary>
		/// Replaces a substring within the document.
		/// </summary>
		/// <param name="nPosition">The position of the range to be replaced.</param>
		/// <param name="nLength">The length of this range.</param>
		/// <param name="stReplacement">The new string.</param>
		/// <returns>If the replacement was successfull true is returned, otherwise false.</returns>
		public bool UndoableReplace( long nPosition, int nLength, string stReplacement )
		{
			// Replaces a range as one compound action in the buffer, so it is one undo step and
			// reaches the document through the content handlers. It returns false only when no
			// document exists or the line id is not found.
			long id;
			short offset;
			PositionHelper.SplitPosition( nPosition, out id, out offset );

			_3STD.ITextDocument textDocument = this.GetTextDocument( false );
			if( textDocument == null )
				return false;

			int line = textDocument.FindLineById( id );
			if( line < 0 )
				return false;

			int pos = textDocument.GetLineStartOffset( line ) + offset;

			try
			{
				_synEdControl.Buffer.BeginCompoundAction();
				_synEdControl.Buffer.Remove( pos, nLength );
				_synEdControl.Buffer.Insert( pos, stReplacement );
			}
			finally
			{
				_synEdControl.Buffer.EndCompoundAction();
			}
			return true;
		}

		/// <summary>
		/// Determine the code's position that is currently selected or, if no
		/// selection is present, the current insertion point.
		/// </summary>
		/// <param name="nOffset">
		/// Found the beginning of the selection or the insertion point if no selection is present.
		/// </param>
		/// <param name="nLength">
		/// If zero no text is selected (i.e. the insertion point is returned in the 1st parameter),
		/// otherwise the length of the selection.
		/// </param>
		public override void GetSelection( out int nOffset, out int nLength )
		{
			// Returns raw buffer offsets rather than combined positions. A first selection that is
			// a range gives its start and length; otherwise the caret is returned with length 0.
			nOffset = -1;
			nLength = 0;
			Selection[] sels = _synEdControl.Selection;
			if( sels != null && sels.Length > 0 && sels[0] is RangeSelection )
			{
				nOffset = sels[0].Start;
				nLength = sels[0].End - sels[0].Start;
			}
			else
			{
				nOffset = _synEdControl.CaretPosition;
				nLength = 0;
			}
		}

		#endregion

		#region " IVisibilityStateNotifiable "

		/// <summary>
		/// Informs the object that it's visibility has changed.
		/// </summary>
		/// <param name="bVisible">
		/// The new visibility state of the object.
		/// </param>
		public void OnVisibilityChanged( bool bVisible )
		{
			// The watch list hears the change first, then this editor records it and reports its
			// visible lines again.
			if( _watchListView is INotifyOnVisibilityChanged )
				((INotifyOnVisibilityChanged)_watchListView).OnVisibilityChanged( bVisible );

			_bVisible = bVisible;
			OnVisiblePartChanged( this, new EventArgs() );
		}

		/// <summary>
		/// Enables notification of visibility changes.
		/// </summary>
		public void EnableVisibilityChangeNotification()
		{
			// Turns on visibility-gated monitoring and passes the switch on to a watch list that
			// supports it; AdaptOnlineMode does the same for a watch list created later.
			_bVisibilityChangeNotificationEnabled = true;
			if( _watchListView is INotifyOnVisibilityChanged )
				((INotifyOnVisibilityChanged)_watchListView).EnableVisibilityChangeNotification();
		}

		#endregion

		#region " IIECTextEditor3 "

		/// <summary>
		/// Gets or sets whether a text editor's text is readonly or if it can be modified.
		/// If the editor is in monitoring mode then this property has no effect.
		/// </summary>
		public bool ReadOnly
		{
			get { return _readOnly; }
			set
			{
				// Writes the buffer immediately. While online, the next AdaptOnlineMode forces the
				// buffer read-only again.
				_readOnly = value;
				_synEdControl.Buffer.ReadOnly = value;
			}
		}

		/// <summary>
		/// Gets or sets whether flow control should be displayed.
		/// </summary>
        public bool FlowControlEnabled
        {
            get { return _bFlowControl; }
            set
            {
                // Reapplies the online view only when the value actually changes.
                if (_bFlowControl != value)
                {
                    _bFlowControl = value;
                    AdaptOnlineMode();
                }
            }
        }

		/// <summary>
		/// Gets whether certain information should be notified even if in monitoring mode.
		/// </summary>
		public bool NotifyOnly()
		{
			// Always false in this class.
			return false;
		}

		/// <summary>
		/// Gets or sets whether the input assistant is enabled.
		/// </summary>
		public bool EnableInputAssistant
		{
			get { return _bInputAssistant; }
			set { _bInputAssistant = value; }
		}

		/// <summary>
		/// Gets or sets whether the CONTROL key is required to be pressed to invoke a newline.
		/// </summary>
		public bool ControlReturnForNewline
		{
			get { return _synEdControl.ControlReturnForNewline; }
			set { _synEdControl.ControlReturnForNewline = value; }
		}

		#endregion

		#region " IECTextEditor4 "

		/// <summary>
		/// Finds the variable at the selection start and returns the name of its innermost type for
		/// online help. Arrays, pointers, references and subranges are unwrapped to their base, and
		/// strings give "STRING". Any failed lookup falls back to the base class keyword.
		/// </summary>
		public override string GetOnlineHelpKeyword()
		{
			int nOffset, nLength;
			GetSelection( out nOffset, out nLength );
			if( nOffset < 0 )
				return base.GetOnlineHelpKeyword();

			_3STD.ITextDocument document = GetTextDocument( false );
			if( document == null )
				return base.GetOnlineHelpKeyword();

			int nLine = document.FindLineByOffset( nOffset );
			if( nLine < 0 )
				return base.GetOnlineHelpKeyword();

			long id = document.GetLineId( nLine );
			short offset = (short)( nOffset - document.GetLineStartOffset( nLine ) );
			long nPosition = PositionHelper.CombinePosition( id, offset );

			_3SCLM.ISourcePosition sp = new MySourcePosition( ProjectHandle, ObjectGuid, nPosition, 0 );
			_3SCLM.IPreCompileContext pcc;
			_3SCLM.IExprement expr = APEnvironment.LanguageModelMgr.FindExpressionAtSourcePosition( sp, LanguageModelUtilities.WhatToFind.Outermost, out pcc );
			if( expr == null || pcc == null )
				return base.GetOnlineHelpKeyword();

			string stExpr = expr.ToString();
			IIdentifierInfo[] iis = pcc.GetIdentifierInfo( ObjectGuid, stExpr );
			if( iis == null || iis.Length == 0 )
				return base.GetOnlineHelpKeyword();

			if( iis[0].Variable == null || iis[0].Type == null )
				return base.GetOnlineHelpKeyword();

			_3SCLM.IType type = iis[0].Type;
			// Each unwrap step breaks out of the switch and loops again with the base type; a
			// wrapper without a base type returns its own name.
			while( type != null )
			{
				switch( type.Class )
				{
					case _3SCLM.TypeClass.Array:
						_3SCLM.IArrayType arrayType = type as _3SCLM.IArrayType;
						if( arrayType != null && arrayType.Base != null )
						{
							type = arrayType.Base;
							break;
						}
						return GetUnqualifiedTypeName( type );

					case _3SCLM.TypeClass.Pointer:
						_3SCLM.IPointerType pointerType = type as _3SCLM.IPointerType;
						if( pointerType != null && pointerType.Base != null )
						{
							type = pointerType.Base;
							break;
						}
						return GetUnqualifiedTypeName( type );

					case _3SCLM.TypeClass.Reference:
						_3SCLM.IReferenceType referenceType = type as _3SCLM.IReferenceType;
						if( referenceType != null && referenceType.Base != null )
						{
							type = referenceType.Base;
							break;
						}
						return GetUnqualifiedTypeName( type );

					case _3SCLM.TypeClass.String:
						return "STRING";

					case _3SCLM.TypeClass.Subrange:
						_3SCLM.ISubrangeType2 subrangeType = type as _3SCLM.ISubrangeType2;
						if( subrangeType != null && subrangeType.BaseType != null )
						{
							type = subrangeType.BaseType;
							break;
						}
						return GetUnqualifiedTypeName( type );

					default:
						return GetUnqualifiedTypeName( type );
				}
			}
			return base.GetOnlineHelpKeyword();
		}

		/// <summary>
		/// Keeps the text after the last dot of the type's printed name, so "Lib.MyStruct" gives
		/// "MyStruct" and a name without dots comes back whole.
		/// </summary>
		private static string GetUnqualifiedTypeName( _3SCLM.IType type )
		{
			string typeName = type.ToString();
			string[] names = typeName.Split( new char[] {'.'} );
			return names[names.Length - 1];
		}

		#endregion

		#region " Drag'n'Drop Support "

		/// <summary>
		/// Packs project handle, object Guid, combined position, signed length, application Guid
		/// and instance path into one semicolon-separated string, with "(null)" for a missing
		/// instance path. The position comes from GetSelection, which first adopts any watch-list
		/// selection.
		/// </summary>
		private void OnTextAreaBeginDragDrop( object sender, BeginDragDropEventArgs e )
		{
			long nOffset;
			int nLength;
			GetSelection( out nOffset, out nLength );

			string stData = string.Format( "{0};{1};{2};{3};{4};{5}", _editor.ProjectHandle, _editor.ObjectGuid, nOffset, nLength, _onlineState.OnlineApplication, _onlineState.InstancePath != null ? _onlineState.InstancePath : "(null)" );
			e.DataObject.SetData( "AP_EditorSelectionData", stData );
		}

		#endregion


		#region IECTextEditor5 Members

		/// <summary>
		/// These events are raised by OnQueryTextToDrop and by the text-area key handlers wired in
		/// the constructor.
		/// </summary>
		public event EventHandler<QueryTextToDropEventArgs> QueryTextToDrop;

		public new event EventHandler<KeyEventArgs> KeyUp;

		public new event EventHandler<KeyEventArgs> KeyDown;

		protected virtual void OnQueryTextToDrop( QueryTextToDropEventArgs e )
		{
			if( QueryTextToDrop != null )
				QueryTextToDrop( this, e );
		}

		#endregion


		#region IECTextEditor6 Members

		/// <summary>
		/// Stored only; this class does not read it elsewhere.
		/// </summary>
		public bool ShowPrecompileErrors
		{
			get { return _bShowProcompileErrors; }
			set { _bShowProcompileErrors = value; }
		}

		#endregion


		#region IECTextEditor7 Members

		/// <summary>
		/// Removes the implicit return extension from the text area and records that it is hidden.
		/// AdaptOnlineMode still invalidates the field, which keeps the object even after removal.
		/// </summary>
		public void DisableImplicitReturn()
		{
			_synEdControl.TextArea.RemoveExtension( _implicitReturnExtension );
			IsImplictReturnHiddden = true;
		}

		/// <summary>
		/// Set only by DisableImplicitReturn and never cleared in this class.
		/// </summary>
		internal bool IsImplictReturnHiddden { get; private set; }
		#endregion
	}
}
