namespace PELTELOR.ElreVia.NWLObject
{
	using System;
	using PELTELOR.ElreVia.Utilities;

	/// <summary>
	/// PLCOpenXml compliant impicit variable description
	/// </summary>
	public class ImplicitVariable : IImplicitVariable
	{
		/// <summary>
		/// Position of declaration
		/// </summary>
		public long Position { get; private set; }


		/// <summary>
		/// Name of variable
		/// </summary>
		public string Name { get; private set; }


		/// <summary>
		/// Type of variable
		/// </summary>
		public string Type { get; private set; }


		/// <summary>
		/// Attributes of variable
		/// </summary>
		private LList<IAttribute> _attrs;
		public IAttribute[] Attributes
		{
			get
			{
				if (_attrs != null)
				{
					return _attrs.ToArray();
				}
				// Null, not an empty array, until an attribute has been added.
				return null;
			}
		}


		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="lPos">Text position</param>
		/// <param name="stName">Implicit var name</param>
		/// <param name="stType">Type</param>
		public ImplicitVariable(long lPos, string stName, string stType)
		{
			Position = lPos;
			Name = stName;
			Type = stType;
		}


		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="stName">Implicit var name</param>
		/// <param name="stType">Type</param>
		public ImplicitVariable(string stName, string stType)
		{
			Name = stName;
			Type = stType;
		}


		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="stName">Implicit var name</param>
		public ImplicitVariable(string stName)
		{
			Name = stName;
			// Type placeholder when only the name is known.
			Type = "__LAZY";
		}


		/// <summary>
		/// Adds an attribute to implicit variables
		/// </summary>
		/// <param name="attribute"></param>
		public void AddAttribute(Attribute attribute)
		{
			// Created on first use, so Attributes stays null until then.
			if (_attrs == null)
			{
				_attrs = new LList<IAttribute>();
			}

			_attrs.Add(attribute);
		}
	}
}
