using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Components;
#pragma warning disable 1587
/// <summary>
/// Represents the PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels namespace and contains all related types.
/// </summary>
#pragma warning restore 1587
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels
{
	/// <summary>
	/// Represents column lookup with respect to indexes for table <see cref="DisplayOptionsProperty"/> for <see cref="DisplayOptionsTreeTableModel"/>.
	/// </summary>
	[TypeGuid("{78FEDBF2-B42F-4351-BB23-FA13E6FDB3A5}")]
	internal sealed class DisplayOptionsTableColumns : IDisplayOptionsColumnLookup
	{
		#region Constants: Columns of the table
		/// <summary>
		/// Column index for the state, which defines single states of the alarms.
		/// </summary>
		internal const int COLIDX_STATE = 0;
		/// <summary>
		/// Column index for the coloured font of the alarm state.
		/// </summary>
		internal const int COLIDX_FONT = 1;
		/// <summary>
		/// Column index for background colour.
		/// </summary>
		internal const int COLIDX_BACKGROUND_COLOR = 2;
		/// <summary>
		/// Column index for image pool items (bitmaps).
		/// </summary>
		internal const int COLIDX_BITMAP = 3;
		/// <summary>
		/// Column index for transparant representation of images.
		/// </summary>
		internal const int COLIDX_TRANSPARENT = 4;
		/// <summary>
		/// Column index for transparant colour.
		/// </summary>
		internal const int COLIDX_TRANSPARENT_COLOR = 5;
		#endregion

		#region IDisplayOptionsColumnLookup Members
		/// <summary>
		/// Gets the column index matching the given <see cref="DisplayOptionsProperty"/>.
		/// </summary>
		/// <param name="prop"></param>
		/// <returns>Returns the corresponding column indext for a given <see cref="DisplayOptionsProperty"/>.</returns>
		public int GetColumnIndex(DisplayOptionsProperty prop)
		{
			// Maps a property to its column; properties without a column give -1, so callers must
			// check before using the result as an index.
			int idx;
			switch(prop)
			{
				case DisplayOptionsProperty.State:
					idx = COLIDX_STATE;
					break;
				case DisplayOptionsProperty.Font:
					idx = COLIDX_FONT;
					break;
				case DisplayOptionsProperty.BackgroundColor:
					idx = COLIDX_BACKGROUND_COLOR;
					break;
				case DisplayOptionsProperty.BitmapID:
					idx = COLIDX_BITMAP;
					break;
				case DisplayOptionsProperty.Transparent:
					idx = COLIDX_TRANSPARENT;
					break;
				case DisplayOptionsProperty.TransparentColor:
					idx = COLIDX_TRANSPARENT_COLOR;
					break;
				default:
					idx = -1;
					break;
			}
			return idx;
		}

		/// <summary>
		/// Gets the <see cref="DisplayOptionsProperty"/> matching the given column index.
		/// </summary>
		/// <param name="iColumnIndex"></param>
		/// <returns>Returns the corresponding <see cref="DisplayOptionsProperty"/> for the given <paramref name="iColumnIndex"/>.</returns>
		public DisplayOptionsProperty GetProperty(int iColumnIndex)
		{
			// Inverse of GetColumnIndex; any index outside 0 to 5 gives NullProperty instead of
			// throwing.
			DisplayOptionsProperty property;
			switch (iColumnIndex)
			{
				case COLIDX_STATE:
					property = DisplayOptionsProperty.State;
					break;
				case COLIDX_FONT:
					property = DisplayOptionsProperty.Font;
					break;
				case COLIDX_BACKGROUND_COLOR:
					property = DisplayOptionsProperty.BackgroundColor;
					break;
				case COLIDX_BITMAP:
					property = DisplayOptionsProperty.BitmapID;
					break;
				case COLIDX_TRANSPARENT:
					property = DisplayOptionsProperty.Transparent;
					break;
				case COLIDX_TRANSPARENT_COLOR:
					property = DisplayOptionsProperty.TransparentColor;
					break;
				default:
					property = DisplayOptionsProperty.NullProperty;
					break;
			}
			return property;
		}
		#endregion
	}
}
