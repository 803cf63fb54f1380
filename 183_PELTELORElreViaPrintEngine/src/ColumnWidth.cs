/*
 * Defines three ways to specify a column width, which HeaderFooter.CalculateColumnWidths turns
 * into pixel widths. An absolute width is used as is, and a relative width counts thousandths of
 * the available width. A greedy width shares whatever the other columns leave. The absolute and
 * relative constructors reject negative values, so zero is the smallest accepted width, and the
 * parameterless constructors leave Width at zero.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Printing;

namespace PELTELOR.ElreVia.PrintEngine
{
	public abstract class ColumnWidth : GenericObject2, IColumnWidth
	{
		protected ColumnWidth()
		{
		}
	}

	[TypeGuid("{2175F6C9-7231-4f79-964C-37172008ED50}")]
	[StorageVersion("3.3.0.0")]
	public class AbsoluteColumnWidth : ColumnWidth, IAbsoluteColumnWidth
	{
		public AbsoluteColumnWidth()
		{
		}

		public AbsoluteColumnWidth(int nWidth)
		{
			if ( nWidth < 0 )
			{
				throw new ArgumentOutOfRangeException( "nWidth" );
			}
			Width = nWidth;
		}
			
		[DefaultSerialization("Width")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		public int Width
		{
			get;
			private set;
		}
	}

	[TypeGuid("{179EC4F0-6BC0-4d75-84AF-DA095703054B}")]
	[StorageVersion("3.3.0.0")]
	public class RelativeColumnWidth : ColumnWidth, IRelativeColumnWidth
	{
		public RelativeColumnWidth()
		{
		}

		public RelativeColumnWidth(int nWidth)
		{
			if ( nWidth < 0 )
			{
				throw new ArgumentOutOfRangeException( "nWidth" );
			}
			Width = nWidth;
		}
			
		[DefaultSerialization("Width")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		public int Width
		{
			get;
			private set;
		}
	}

	[TypeGuid("{C95FAE75-062E-4716-8811-F137B6B5DC53}")]
	[StorageVersion("3.3.0.0")]
	public class GreedyColumnWidth : ColumnWidth, IGreedyColumnWidth
	{
		public GreedyColumnWidth()
		{
		}
	}
}
