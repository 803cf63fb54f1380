using System;
using System.ComponentModel;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Controls.Controls;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Renderer;
#pragma warning disable 1587
/// <summary>
/// Represents the PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels namespace and contains all related types.
/// </summary>
#pragma warning restore 1587
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels
{
	/// <summary>
	/// Represents the tree table model configure the displaying options of the alarm classes.
	/// </summary>
	public sealed class DisplayOptionsTreeTableModel : AbstractTreeTableModel
	{
		/// <summary>
		/// Represents the method that handles a display options has been changed event.
		/// </summary>
		/// <param name="node">The node of the tree which has been changed.</param>
		/// <param name="iRow">The zero based row index of the change.</param>
		/// <param name="iCol">The zero based column index of the change.</param>
		/// <param name="value">The new value.</param>
		internal delegate void DisplayOptionsEventHandler(
			DisplayOptionsTreeTableNode node,
			int iRow,
			int iCol,
			object value);

		/// <summary>
		/// Occurs when the specified values have changed.
		/// </summary>
		internal event DisplayOptionsEventHandler DisplayOptionsChanged;

		#region CellRenderer/-Editor
		/// <summary>
		/// The renderer that is used to display the first of two column header texts and ensure the minimum width.
		/// </summary>
		private sealed class MinimumWidthLabelTreeTableViewRenderer : ColumnWidthPreservingTreeTableRenderer
		{
			/// <summary>
			/// The minimum width.
			/// </summary>
			private int _iMinWidth;

			/// <summary>
			/// Initializes a new instance of the <see cref="MinimumWidthLabelTreeTableViewRenderer"/> class.
			/// </summary>
			/// <param name="iMinWidth">The minimum width.</param>
			internal MinimumWidthLabelTreeTableViewRenderer(int iMinWidth)
				: base(false)
			{
				_iMinWidth = iMinWidth;
			}

			/// <summary>
			/// Gets the preferred width.
			/// </summary>
			/// <param name="node">The node.</param>
			/// <param name="nColumnIndex">Index of the n column.</param>
			/// <param name="g">The graphics object.</param>
			/// <returns></returns>
			public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
			{
				// A column width kept from before takes precedence over the minimum width.
				if (IsStoredColumnWidthAvailable(node, nColumnIndex))
					return base.GetPreferredWidth(node, nColumnIndex, g);

				int w = base.GetPreferredWidth(node, nColumnIndex, g);
				// Returns the larger of the measured width and the minimum; with a minimum of 170
				// and a measured 120, 170 is used.
				if (_iMinWidth < w)
					return w;
				return _iMinWidth;
			}
		}

		/// <summary>
		/// The renderer that is used to display the background color of <see cref="DisplayOptionsTreeTableModel"/>.
		/// </summary>
		private sealed class MinimumWidthColorLabelTreeTableViewRenderer : ColorLabelTreeTableViewRenderer
		{
			/// <summary>
			/// The minimum width.
			/// </summary>
			private const int MIN_WIDTH = 200;

			/// <summary>
			/// Initializes a new instance of the <see cref="MinimumWidthColorLabelTreeTableViewRenderer"/> class.
			/// </summary>
			internal MinimumWidthColorLabelTreeTableViewRenderer()
				: base(false)
			{ }

			/// <summary>
			/// Gets the preferred width.
			/// </summary>
			/// <param name="node">The node.</param>
			/// <param name="nColumnIndex">Index of the n column.</param>
			/// <param name="g">The graphics object.</param>
			/// <returns></returns>
			public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
			{
				int iWidth = base.GetPreferredWidth(node, nColumnIndex, g);
				if (MIN_WIDTH < iWidth)
					return iWidth;
				return MIN_WIDTH;
			}

			/// <summary>
			/// Draws the cell.
			/// </summary>
			/// <param name="node">The node.</param>
			/// <param name="nColumnIndex">Index of the n column.</param>
			/// <param name="g">The graphics object.</param>
			public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
			{
				// Cells whose value is not a Color, such as the empty string returned when no
				// colour is set, are left blank.
				if (null != node && node.CellValues[nColumnIndex] is Color)
				{
					base.DrawCell(node, nColumnIndex, g);
				}
			}
		}
		#endregion

		private int _iRowCount;
		private AcknowledgeMethod _acknowledgeMethod;
		private AlarmState[] _states;

		#region Construction and destruction

		/// <summary>
		/// Initializes a new instance of the <see cref="DisplayOptionsTreeTableModel"/> class.
		/// </summary>
		/// <param name="acknowledgeMethod">The acknowledge method.</param>
		/// <param name="iProjectHandle">The project handle.</param>
		/// <param name="applObjectGuid">The APPL object GUID.</param>
		/// <param name="objectGuid">The object GUID.</param>
		internal DisplayOptionsTreeTableModel(
			AcknowledgeMethod acknowledgeMethod,
			int iProjectHandle,
			Guid applObjectGuid,
			Guid objectGuid)
			: this(
			acknowledgeMethod,
			null,
			iProjectHandle,
			applObjectGuid,
			objectGuid)
		{
		}/// <summary>
		 /// Initializes a new instance of the <see cref="DisplayOptionsTreeTableModel"/> class.
		 /// </summary>
		 /// <param name="acknowledgeMethod">The acknowledge method.</param>
		 /// <param name="alarmClassObject">The alarm class object.</param>
		 /// <param name="iProjectHandle">The project handle.</param>
		 /// <param name="applObjectGuid">The APPL object GUID.</param>
		 /// <param name="objectGuid">The object GUID.</param>
		internal DisplayOptionsTreeTableModel(
			AcknowledgeMethod acknowledgeMethod,
			IAlarmClassObject alarmClassObject,
			int iProjectHandle,
			Guid applObjectGuid,
			Guid objectGuid)
		{
			_acknowledgeMethod = acknowledgeMethod;

			// The columns must be added in the order of the DisplayOptionsTableColumns indexes,
			// because nodes and the column lookup address cells by those numbers.
			UnderlyingModel.AddColumn(Strings.DisplayModeTableAlarmState_Title,
										HorizontalAlignment.Left,
										new MinimumWidthLabelTreeTableViewRenderer(170),
										TextBoxTreeTableViewEditor.TextBox,
										false);

			UnderlyingModel.AddColumn(Strings.DisplayModeTableFont_Title,
										HorizontalAlignment.Left,
										new ColoredFontViewRenderer(false),
										new ColoredFontTreeTableViewEditor(),
										true);

			// One colour editor instance serves both the background colour and the transparent
			// colour column.
			ColorTreeTableViewEditor editor = new ColorTreeTableViewEditor(true, true);
			UnderlyingModel.AddColumn(Strings.DisplayModeTableBackgroundColor_Title,
										HorizontalAlignment.Left,
										new MinimumWidthColorLabelTreeTableViewRenderer(),
										editor,
										true);

			Guid applOptionsGuid = applObjectGuid;
			bool withProjStg = true;

			// Without an application object GUID, images are looked up for the object itself and
			// without project storage.
			if (Guid.Empty.Equals(applOptionsGuid))
			{
				applOptionsGuid = objectGuid;
				withProjStg = false;
			}

			// The environment may return a renderer that does not support the image pool
			// interface; it is then added without minimum width or initialization.
			ITreeTableViewRenderer bitmaprenderer = APEnvironment.CreateImagePoolItemTreeTableViewRenderer();
			ITreeTableViewRenderer tbitmaprenderer = bitmaprenderer as ITreeTableViewRenderer;
			IImagePoolItemTreeTableViewRenderer ibitmaprenderer = bitmaprenderer as IImagePoolItemTreeTableViewRenderer;
			if (null != ibitmaprenderer)
			{
				ibitmaprenderer.MinimumWidth = 120;
				ibitmaprenderer.Initialize(
					iProjectHandle,
					applOptionsGuid,
					withProjStg);
			}
			ITreeTableViewEditor bitmapeditor = APEnvironment.CreateImagePoolItemTreeTableViewEditor();
			ITreeTableViewEditor tbitmapeditor = bitmapeditor as ITreeTableViewEditor;
			IImagePoolItemTreeTableViewEditor ibitmapeditor = bitmapeditor as IImagePoolItemTreeTableViewEditor;
			if (null != ibitmapeditor)
			{
				ibitmapeditor.Initialize(
					iProjectHandle,
					applOptionsGuid,
					withProjStg);
			}

			UnderlyingModel.AddColumn(Strings.DisplayModeTableBitmap_Title,
										HorizontalAlignment.Left,
										tbitmaprenderer,
										tbitmapeditor,
										true);

			UnderlyingModel.AddColumn(Strings.DisplayModeTableTransparent_Title,
										HorizontalAlignment.Center,
										new CheckBoxTreeTableViewRenderer(),
										new CheckBoxTreeTableViewEditor(),
										true);

			UnderlyingModel.AddColumn(Strings.DisplayModeTableTransparentColor_Title,
										HorizontalAlignment.Left,
										new MinimumWidthColorLabelTreeTableViewRenderer(),
										editor,
										true);

			// create the alarm state graph for the acknowledge method
			IAlarmStateGraph graph = APEnvironment.AlarmStateGraphFactory.CreateInstance(acknowledgeMethod);
			// One row is created per state of the graph, so the row set depends only on the
			// acknowledge method.
			_states = graph.States;

			_iRowCount = 0;
			if (null != _states)
			{
				for (int i = 0; i < _states.Length; i++)
				{
					IDisplayOptions displayOptions = null;
					// Without an alarm class object, every node starts with null display options
					// and shows defaults.
					if (null != alarmClassObject)
						displayOptions = alarmClassObject.GetDisplayOptions(_states[i]);

					DisplayOptionsTreeTableNode treeNode = new DisplayOptionsTreeTableNode(
						displayOptions,
						_states[i],
						this);
					UnderlyingModel.AddRootNode(treeNode);
					_iRowCount++;
				}
			}
		}
		#endregion

		#region DisplayOptionsTreeTableNode Properties

		/// <summary>
		/// Gets the tree table nodes of this model.
		/// </summary>
		internal DisplayOptionsTreeTableNode[] Nodes
		{
			get
			{
				// Every root node is assumed to be a DisplayOptionsTreeTableNode; another node
				// type would make the cast throw.
				int count = UnderlyingModel.Sentinel.ChildCount;
				DisplayOptionsTreeTableNode[] otherNodes = new DisplayOptionsTreeTableNode[count];
				for (int i = 0; i < count; i++)
				{
					otherNodes[i] = (DisplayOptionsTreeTableNode)UnderlyingModel.Sentinel.GetChild(i);
				}
				return otherNodes;
			}
		}
		#endregion

		#region Public and internal methods for DisplayOptionsTreeTableModel
		/// <summary>
		/// Merges the data of the specified model into this model.
		/// </summary>
		/// <param name="other">The other model to merge into this one.</param>
		internal void Merge(DisplayOptionsTreeTableModel other)
		{
			// Options are matched by alarm state, not by row, so models built for different
			// acknowledge methods merge only their common states.
			Dictionary<AlarmState, IDisplayOptions>
				values = new Dictionary<AlarmState, IDisplayOptions>();
			DisplayOptionsTreeTableNode[]
				otherNodes = other.Nodes;

			if (null != otherNodes)
			{
				for (int i = 0; i < otherNodes.Length; i++)
				{
					// Dictionary.Add throws if the other model holds the same state twice.
					values.Add(otherNodes[i].State, otherNodes[i].DisplayOptions);
				}
				otherNodes = Nodes;
				if (null != otherNodes)
				{
					for (int i = 0; i < otherNodes.Length; i++)
					{
						IDisplayOptions tmp = null;
						// States of this model that the other model lacks keep their current
						// display options.
						if (values.TryGetValue(otherNodes[i].State, out tmp))
						{
							otherNodes[i].DisplayOptions = tmp;
						}
					}
				}
			}
		}

		/// <summary>
		/// Raises the changed event.
		/// </summary>
		/// <param name="node">The node.</param>
		internal void RaiseChanged(DisplayOptionsTreeTableNode node)
		{
			base.RaiseChanged(new TreeTableModelEventArgs(Sentinel,
															Sentinel.GetIndex(node),
															node));
		}

		/// <summary>
		/// Raises the changed event.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <param name="iRow">The row of the table.</param>
		/// <param name="iCol">The column of the table.</param>
		/// <param name="value">The new value.</param>
		internal void RaiseDisplayOptionsChanged(
		   DisplayOptionsTreeTableNode node,
		   int iRow,
		   int iCol,
		   object value)
		{
			// The event is only raised when a handler is attached; without one, edits from the
			// table are dropped.
			if (null != DisplayOptionsChanged)
			{
				DisplayOptionsChanged(node, iRow, iCol, value);
			}
		}
		#endregion
	}
}
