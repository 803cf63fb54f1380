using System;
using System.Collections.Generic;
using System.Drawing;

namespace PELTELOR.ElreVia.InputAssistant
{
	/// <summary>
	/// Input assistant item class for reserved symbols.
	/// </summary>
	internal class ReservedSymbolInputAssistantItem : IInputAssistantItem2
	{
		#region Initialization

		/// <summary>
		/// Initializes a new instance of the <see cref="ReservedSymbolInputAssistantItem"/> class.
		/// </summary>
		/// <param name="stSymbol"></param>
		/// <param name="stType"></param>
		public ReservedSymbolInputAssistantItem( string stSymbol, string stType )
		{
			// The symbol is both the name and the dictionary key, so it must not be null.
			if( stSymbol == null )
			{
				throw new System.ArgumentNullException("stSymbol");
			}

			_stSymbol = stSymbol;
			_stType = stType;
		}

		#endregion // #region Initialization

		#region Members

		private static Icon s_icon = APEnvironment.Engine.ResourceManager.GetIcon( typeof(ReservedSymbolInputAssistantItem), "PELTELOR.ElreVia.InputAssistant.Resources.KeywordSmall.ico" );
		private string _stType;
		private string _stSymbol;

		#endregion // #region Members

		#region Properties

		public bool Selectable
		{
			get { return true; }
            set { }
		}

        public string HtmlDocumentation
        {
            get { return null; }
        }

		/// <summary>
		/// Reserved symbols have no children. A fresh empty array is returned each time.
		/// </summary>
		public IInputAssistantItem[] GetItems()
		{
			return new IInputAssistantItem[0];
		}

		/// <summary>
		/// Returns the name of the symbol.
		/// </summary>
		public string Name
		{
			get			   { return _stSymbol; }
		}

		public string QualifiedName
		{
			get { return _stSymbol; }
		}

		/// <summary>
		/// Returns the type of the object as a string.
		/// </summary>
		public string Type
		{
			get 
			{
				// A null type is reported as an empty string, never as null.
				if (_stType!=null)
					return _stType;
				return string.Empty;
			}
		}
		
		/// <summary>
		/// Returns the <see cref="Icon"></see> for reserved symbols.
		/// </summary>
		public Icon Icon
		{
			get { return s_icon; }
		}

		#endregion // #region Properties

		#region Methods

		/// <summary>
		/// Compares the 'user-accesspath' (<see cref="stAccessPath"/>) with the name of this <see cref="ReservedSymbolInputAssistantItem"/>.
		/// </summary>
		/// <param name="stAccessPath">The string of the 'user-accesspath'.</param>
		/// <param name="items">The <see cref="Dictionary"/> of <see cref="IInputAssistantItem"/>s to be filled with the appropiate items.</param>
		public void AddIntelliSenseItems(string stAccessPath, Dictionary<string, IInputAssistantItem> items)
		{
            if (stAccessPath == null)
                return;

			// A reserved symbol is only offered at the top level, meaning an empty path or ".". If
			// the key already exists, the first item registered keeps it.
			if (stAccessPath == string.Empty || stAccessPath == ".")
			{
				if (!items.ContainsKey(this.Name))
				{
					items[Name] = this;
				}
			}
		}

		/// <summary>
		/// Returns the comment of the <see cref="ISymbol"></see>.
		/// </summary>
		public string Comment
		{
			get { return String.Empty; }
		}

		/// <summary>
		/// Returns the name of the symbol as a string.
		/// </summary>
		/// <returns>Returns the name of the symbol as a string.</returns>
		public override string ToString()
		{
			return Name;
		}
		#endregion // #region Methods
	}
}
