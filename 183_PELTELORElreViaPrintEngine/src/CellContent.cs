/*
 * Defines cell content types: an abstract base shared by every content kind, and a text variant
 * whose value is fixed once it is constructed. The string constructor rejects null, so blank text
 * is expressed as an empty string, while the parameterless constructor leaves Text null.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Printing;

namespace PELTELOR.ElreVia.PrintEngine
{
	public abstract class CellContent : GenericObject2, ICellContent
	{
		protected CellContent()
		{
		}
	}

	[TypeGuid("{A8A4CA64-3CB9-43e7-A2CA-776AF7446C5C}")]
	[StorageVersion("3.3.0.0")]
	public class TextCellContent : CellContent, ITextCellContent
	{
		public TextCellContent()
		{
		}
		
		public TextCellContent(string stText)
		{
			if ( stText == null )
			{
				throw new ArgumentNullException( "stText" );
			}
			Text = stText;
		}

		[DefaultSerialization("Text")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		public string Text
		{
			get;
			private set;
		}
	}
}
