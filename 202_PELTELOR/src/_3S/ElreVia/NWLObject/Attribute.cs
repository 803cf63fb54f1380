using PELTELOR.ElreVia.NWLObject;
using System;

namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// Immutable name/value pair; the constructor does not validate either argument.
	/// </summary>
	public class Attribute : IAttribute
	{
		public string Name { get; private set; }
		public string Value { get; private set; }

		/// <param name="stName">
		/// <paramref name="stName"/> is the name of the attribute. A valid name must be specified.
		/// </param>
		/// <param name="stValue">
		/// <paramref name="stValue"/> is the value of the attribute. A valid name must be specified.
		/// </param>
		public Attribute(string stName, string stValue)
		{
			Name = stName;
			Value = stValue;
		}
	}
}
