/*
 * Holds a cell's background fill setting: a draw flag plus a fill colour. The parameterless
 * constructor yields a white colour with drawing off, because the flag defaults to false. The
 * colour goes through a SerializableColor wrapper whose setter ignores null and keeps the current
 * value.
 */
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Printing;

namespace PELTELOR.ElreVia.PrintEngine
{
	[TypeGuid("{1E2F8D43-F271-4fef-A61C-B2021BB0B341}")]
	[StorageVersion("3.3.0.0")]
	public class CellInterior : GenericObject2, ICellInterior
	{
		public CellInterior()
		{
		}

		public CellInterior(bool bDraw, Color color)
		{
			_bDraw = bDraw;
			_color = color;
		}

		public bool Draw
		{
			get { return _bDraw; }
		}

		public Color Color
		{
			get { return _color; }
		}

		[DefaultSerialization("Draw")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		private bool _bDraw;

		[DefaultSerialization("Color")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private SerializableColor _Color
		{
			get { return new SerializableColor( Color ); }
			set { if ( value != null ) _color = value.Color; }
		}

		private Color _color = Color.White;
	}
}
