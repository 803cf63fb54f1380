using System;
using System.Collections.Generic;
using System.Drawing;

namespace PELTELOR.ElreVia.InputAssistant
{
	/// <summary>
	/// Input assistant item class to visualize a namespace.
	/// </summary>
	internal class NamespaceInputAssistantItem : InputAssistantItemBase
	{
		#region Initialization

		public NamespaceInputAssistantItem(IAPreCompileContext iapcc, string stNamespace): base( iapcc, stNamespace, stNamespace, false )
		{
			if( iapcc == null )
			{
				throw new System.ArgumentNullException("pcc");
			}

			// PCC is dereferenced here. A non-empty LibraryPath marks this namespace as coming
			// from a library.
			_stPath = iapcc.PCC.LibraryPath;
			_stNamespace = stNamespace;
			// An empty namespace is replaced by the context's namespace, and the name passed to
			// the base class is kept. A given namespace becomes both the name and the qualified
			// name.
			if( _stNamespace == null || _stNamespace == string.Empty )
			{
				_stNamespace = iapcc.Namespace;
			}
			else
			{
				// library-version
				_stName = _stNamespace;
				_stQualifiedName = _stNamespace;
			}
		}
		#endregion // #region Initialization

		#region Members
		private static Icon s_icon = APEnvironment.Engine.ResourceManager.GetIcon( typeof(NamespaceInputAssistantItem), "PELTELOR.ElreVia.InputAssistant.Resources.NamespaceSmall.ico" );
		
		private string _stPath;
		private string _stNamespace;
		private static string s_stLibraryType = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Library");
		
		#endregion // #region Members

		#region Properties

		public override bool Selectable
		{
			get	{ return false; }
			set { }
		}
		
		public override string Comment
		{
			get { return string.Empty; }
		}

        public override string HtmlDocumentation
        {
            get { return null; }
        }

		public override string Type
		{
			get 
			{
				// The type text is "Library" only for items with a library path.
				if (!string.IsNullOrEmpty(_stPath))
					return s_stLibraryType;
				else return "";
			}
		}

		public override string Namespace
		{
            get { return string.Empty; }
		}

		public override string Origin
		{
			get
			{
				return _stPath;
			}
		}

		public override Icon Icon
		{
			get { return s_icon; }
		}

		#endregion // #region Properties

		#region Methods

		/// <summary>
		/// Gets the next strings from the 'user-accesspath' and compare it with the name of this namespace-variable input assistant item.
		/// While they are the same, the method uses the 'AddIntelliSenseItems' method of the children.
		/// </summary>
		/// <param name="stAccessPath">The string of the 'user-accesspath'.</param>
		/// <param name="items">The <see cref="Dictionary"/> if <see cref="IInputAssistantItem"/>s to be filled with the appropiate items.</param>
		public override void AddIntelliSenseItems(string stAccessPath, Dictionary<string, IInputAssistantItem> items)
		{
            if (stAccessPath == null)
                return;

			string stAccessPathRemainder = stAccessPath;
			// A null path also enters this branch, because null is not equal to string.Empty.
			if( _stPath != string.Empty )
			{
				// With an empty path or ".", the namespace lists itself. Its children are then
				// also asked, but only if a context exists.
				if( stAccessPath == string.Empty || stAccessPath == "." )
				{
					// add self
					if( !items.ContainsKey( Name ) )
					{
						items[Name] = this;
					}

					if( _iapcc == null )
					{
						// don't know enough here
						return;
					}
				}
				else
				{
					var stAccessPathParts = stAccessPath.Split( '.' );
					// A matching first segment is removed with its dot, so "Lib.x" gives "x".
					// "Lib" alone gives an empty remainder, which children treat as a request to
					// list themselves.
					if( stAccessPathParts[0].ToUpper() == _stName.ToUpper() )
					{
						if( stAccessPathParts.Length > 1 )
						{
							stAccessPathRemainder = stAccessPath.Remove( 0, stAccessPathParts[0].Length + 1 );
						}
						else
						{
							stAccessPathRemainder = stAccessPath.Remove( 0, stAccessPathParts[0].Length );
						}
					}
				}
			}

			// When the first segment does not match, children still receive the full path. This
			// lets unqualified names resolve through the namespace.
			IInputAssistantItem[] iaItems = GetItems();
			foreach( IInputAssistantItem item in iaItems )
			{
				var iaItem = item as IInputAssistantItem2;
				if( iaItem != null )
				{
					iaItem.AddIntelliSenseItems( stAccessPathRemainder, items );
				}
			}
		}

		public override void FillChildren()
		{
		}

		/// <summary>
		/// Returns if the assistant item has a given item flag.
		/// </summary>
		/// <param name="itemFlag">The item flag to test.</param>
		/// <returns>True, if the assitant item has the given flag.</returns>
		public override bool GetFlag(ItemFlags itemFlag)
		{
			return false;
		}

		/// <summary>
		/// Returns the inverse qualifier to use this item with GVL attrbute. It depends on <see cref="GetFlag"/> 
		/// with <see cref="ItemFlags.GVLVisibility"/>. If it returns false, this value is always null.
		/// </summary>
		public override string GVLPrefix
		{
			get
			{
				return null;
			}
		}
		#endregion // #region Methods
	}
}
