/*
 * Holds the settings for one cell edge line: whether it is drawn, its thickness and its colour.
 * The parameterless constructor gives a drawn 0.5 black line, and the values can only be set
 * through the three-argument constructor or restored into the attribute-marked members. The colour
 * goes through a SerializableColor wrapper property whose setter ignores null and keeps the
 * current colour.
 */
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Printing;

namespace PELTELOR.ElreVia.PrintEngine
{
	[TypeGuid("{FEE79B34-3627-412f-8E9E-E95A3C44A6C4}")]
	[StorageVersion("3.3.0.0")]
	public class CellBorder : GenericObject2, ICellBorder
	{
		public CellBorder()
		{
		}

		public CellBorder(bool bDraw, float fThickness, Color color)
		{
			_bDraw = bDraw;
			_fThickness = fThickness;
			_color = color;
		}

		public bool Draw
		{
			get { return _bDraw; }
		}

		public float Thickness
		{
			get { return _fThickness; }
		}

		public Color Color
		{
			get
			{
				return _color;
			}
		}

		[DefaultSerialization("Draw")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		private bool _bDraw = true;

		[DefaultSerialization("Thickness")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		private float _fThickness = 0.5f;

		[DefaultSerialization("Color")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private SerializableColor _Color
		{
			get { return new SerializableColor( Color ); }
			set { if ( value != null ) _color = value.Color; }
		}

		private Color _color = Color.Black;
	}
}
