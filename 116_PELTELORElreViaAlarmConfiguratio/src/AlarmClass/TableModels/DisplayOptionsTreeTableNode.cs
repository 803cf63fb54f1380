using System;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.Controls.Controls;
using System.Drawing;
#pragma warning disable 1587
/// <summary>
/// Represents the PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels namespace and contains all related types.
/// </summary>
#pragma warning restore 1587
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels
{
	/// <summary>
	/// Represents a tree table node representing one display option.
	/// </summary>
	internal sealed class DisplayOptionsTreeTableNode : AlarmObjectTreeTableNode, ITreeTableNode
	{
		#region Fields

		/// <summary>
		/// Holds the value of the property <see cref="State"/>.
		/// </summary>
		private AlarmState _state;
		/// <summary>
		/// Holds the display options represented by this node.
		/// </summary>
		private IDisplayOptions _displayOptions;
		
		/// <summary>
		/// Holds the model that this node is associated with.
		/// <seealso cref="DisplayOptionsTreeTableModel"/>
		/// </summary>
		private DisplayOptionsTreeTableModel _owningModel;

		#endregion

		#region Construction and destruction

		/// <summary>
		/// Initializes a new instance of the <see cref="DisplayOptionsTreeTableNode"/> class.
		/// </summary>
		/// <param name="displayOptions">The display options.</param>
		/// <param name="state">The state.</param>
		/// <param name="owningModel">The owning model.</param>
		internal DisplayOptionsTreeTableNode(IDisplayOptions displayOptions, AlarmState state, DisplayOptionsTreeTableModel owningModel)
		{
			_displayOptions = displayOptions;
			_state = state;
			_owningModel = owningModel;
		}

		#endregion

		#region Properties for DisplayOptionTreeTabelNode
		/// <summary>
		/// Gets the state of this display options node.
		/// </summary>
		internal AlarmState State
		{
			get { return _state; }
		}

		/// <summary>
		/// Gets or sets the display options represented by this node.
		/// </summary>
		internal IDisplayOptions DisplayOptions
		{
			get { return _displayOptions; }
			set { _displayOptions = value; }
		}
		#endregion

		#region Private methods to convert FontStyleFlags
		/// <summary>
		/// Convert a set of FontStyleFlags to a System.Drawing.FontStyle value.
		/// </summary>
		/// <param name="eFontStyleFlags">A <see cref="FontStyleFlags"/> enumeration value.</param>
		/// <returns>Returns the correpsonding <see cref="FontStyle"/>.</returns>
		private FontStyle ConvertFontStyleFlags(
			FontStyleFlags eFontStyleFlags)
		{
			FontStyle eFontStyle = FontStyle.Regular;
			// Each flag is tested separately so that combinations map to combined styles; bold and
			// italic give Bold | Italic.
			if (0 != (FontStyleFlags.Bold & eFontStyleFlags))
			{
				eFontStyle |= FontStyle.Bold;
			}
			if (0 != (FontStyleFlags.Italic & eFontStyleFlags))
			{
				eFontStyle |= FontStyle.Italic;
			}
			if (0 != (FontStyleFlags.Underlined & eFontStyleFlags))
			{
				eFontStyle |= FontStyle.Underline;
			}
			if (0 != (FontStyleFlags.Strikeout & eFontStyleFlags))
			{
				eFontStyle |= FontStyle.Strikeout;
			}
			return eFontStyle;
		}
		#endregion

		#region ITreeTableNode implementation
		/// <summary>
		/// Gets the 0-based index of the specified node.
		/// </summary>
		/// <param name="node">The node to get the index of.</param>
		/// <returns>Returns the indext in a <see cref="ITreeTableNode"/> table.</returns>
		public int GetIndex(ITreeTableNode node)
		{
			return _owningModel.Sentinel.GetIndex(node);
		}

		/// <summary>
		/// Gets the value for the specified column.
		/// </summary>
		/// <param name="nColumnIndex">Index of the column to retrieve the value for.</param>
		/// <returns>Returns the value of the specified column.</returns>
		public object GetValue(int nColumnIndex)
		{
			// Columns without a value, or with null display options, show an empty string.
			object wrapper = string.Empty;
			switch (nColumnIndex)
			{
				case 0:
					{
						// State
						wrapper = Utils.GetAlarmStateName(_state);
					}
					break;
				case 1:
					{
						// Font
						Font font = null;
						// With no display options, or no font name, the font cell shows black with
						// a null font.
						Color color = Color.Black;
						if (null != _displayOptions)
						{
							string fontName = _displayOptions.FontName;
							if (null != fontName)
							{
								// The stored size is in pixels and is converted to points for the
								// Font constructor.
								float fSize = Utils.FontSizePx2Pt(_displayOptions.FontSize);
								FontStyle eStyle = ConvertFontStyleFlags(_displayOptions.Style);
								font = new Font(fontName, fSize, eStyle);
							}
							color = _displayOptions.FontColor;
						}
						wrapper = new ColorFont(color, font);
					}
					break;
				case 2:
					{
						if (null != _displayOptions)
						{
							INullableColor nullcolor = _displayOptions.BackgroundColor;
							if (null != nullcolor)
							{
								wrapper = nullcolor.Color;
							}
						}
					}
					break;
				case 3:
					{
						if (null != _displayOptions)
						{
							if (null != _displayOptions.BitmapID)
							{
								wrapper = _displayOptions.BitmapID;
							}
						}
					}
					break;
				case 4:
					{
						if (null != _displayOptions)
						{
							wrapper = _displayOptions.Transparent;
						}
					}
					break;
				case 5:
					{
						if (null != _displayOptions)
						{
							INullableColor nullcolor = _displayOptions.TransparentColor;
							if (null != nullcolor)
							{
								wrapper = nullcolor.Color;
							}
						}
					}
					break;
			}
			return wrapper;
		}

		/// <summary>
		/// Gets value indicating whether the specified column is editable.
		/// </summary>
		/// <param name="nColumnIndex">Index of the column.</param>
		/// <returns>Returns <c>true</c> if the specified column is editable; otherwise, <c>false</c>.</returns>
		public bool IsEditable(int nColumnIndex)
		{
			bool editable = false;
			switch (nColumnIndex)
			{
				case 0:
					editable = false;
					break;
				case 1:
					editable = true;
					break;
				case 2:
					editable = true;
					break;
				case 3:
					editable = true;
					break;
				case 4:
					// Transparency can only be edited once an image is chosen.
					if (null != _displayOptions)
					{
						editable = !string.IsNullOrEmpty(_displayOptions.BitmapID);
					}
					break;
				case 5:
					if (null != _displayOptions)
					{
						// The transparent colour additionally requires transparency to be switched
						// on.
						editable = !string.IsNullOrEmpty(_displayOptions.BitmapID)
						   && _displayOptions.Transparent;
					}
					break;
			}
			return editable;
		}

		/// <summary>
		/// Sets the value of the specified column.
		/// </summary>
		/// <param name="nColumnIndex">Index of the column to set.</param>
		/// <param name="value">The value to set.</param>
		public void SetValue(int nColumnIndex, object value)
		{
			int iIndex = GetIndex(this);
			// Has to be done in the model
			_owningModel.RaiseDisplayOptionsChanged(this, iIndex, nColumnIndex, value);
		}
		#endregion
	}
}
