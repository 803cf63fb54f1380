using System;

namespace Hadron
{	
	/// <summary>
	/// Definition of double points parameters.
	/// </summary>
	public static class DoublePointCommon
	{
		/// <summary>
		/// Digital Inputs Value.
		/// </summary>
		public const Int64 DoublePointParameterId = 1627394047;

		/// <summary>
		/// Digital Inputs subelement .
		/// </summary>
		public const String DoublePointSubelementName = "Value";
	}
}
