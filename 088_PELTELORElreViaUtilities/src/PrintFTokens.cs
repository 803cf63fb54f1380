/*
 * Declares the token contract that Printf relies on, plus the modifier and flag enums; PrintFFlags
 * members are single bits combined with |.
 */
using System;

namespace PELTELOR.ElreVia.Utilities
{
	internal interface IPrintFFormatStringToken
	{
		bool RequiresArgument
		{
			get;
		}

		int ExplicitArgumentIndex
		{
			get;
		}

		string GetReplacedText(object arg);
	}

	internal enum PrintFShortLongIndicator
	{
		None,
		Short,
		Long
	}

	[Flags]
	internal enum PrintFFlags
	{
		None = 0x00,
		Left2Right = 0x01,
		Alternate = 0x02,
		PositiveSign = 0x04,
		PositiveSpace = 0x08,
		ZeroPadding = 0x10,
		GroupThousands = 0x20
	}
}
