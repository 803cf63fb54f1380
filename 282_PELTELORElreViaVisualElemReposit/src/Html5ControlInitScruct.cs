/*
 * Mutable value type holding four string settings and one flag; assigning it copies all five
 * values.
 */
using System;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	public struct Html5ControlInitScruct
	{
		public string Company { get; set; }

		public string Version { get; set; }

		/// <summary>
		/// Defaults to false, and the strings to null, when left unset.
		/// </summary>
		public bool UseGenericInput { get; set; }

		public string ElementDirectory { get; set; }

		public string ElementName { get; set; }
	}
}
