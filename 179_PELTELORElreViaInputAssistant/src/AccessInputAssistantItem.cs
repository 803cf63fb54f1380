using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.InputAssistant
{
	/// <summary>
	/// Inputassistent-Item to visualize variables.
	/// </summary>
	/// <remarks>
	/// Vartree provides the Tree of Varkeywords:
	///				Variables
	///				|-Local
	///					|-VAR_INPUT
	///					|-VAR_OUTPUT
	///					|-VAR_IN_OUT
	///					|-VAR
	///					|-VAR_TEMP
	///				|-Global
	///					|-aktFolder
	///						|-law
	///					|-VAR_GLOBAL
	///	
	/// </remarks>
	internal class AccessInputAssistantItem : InputAssistantItemBase
	{
		#region Initialization

		/// <summary>
		/// baseType is dereferenced in this constructor and must not be null.
		/// </summary>
		public AccessInputAssistantItem(IAPreCompileContext iapcc, IType baseType, string stName, string stQualifiedName,
				bool bSelectable, bool bDynamic, ISignature signTopLevel, Icon icon, ISelector selector, InputAssistantScope assistantScope)
			: base(iapcc, stName, stQualifiedName, bDynamic)
		{
			_baseType = baseType;
			_bSelectable = bSelectable;
			_signTopLevel = signTopLevel;
			_selector = selector;

            // Alias and primitive types use the supplied icon or the plain variable icon. User
            // types take the icon of the signature they resolve to.
            if (_baseType.Class == TypeClass.Alias || _baseType.Class == TypeClass.Prim)
		    {
                if (icon != null)
                    _icon = icon;
                else
                    _icon = APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.InputAssistant.Resources.VarSmall.ico");
		    }
            else if (_baseType.Class == TypeClass.User)
            {
                IPreCompileContext pcc;
                ISignature signature = assistantScope.FindSignature(iapcc.PCC, _baseType, out pcc);
                if (signature != null)
                    _icon = assistantScope.GetIcon(signature);
            }
		    
            // Any other type class, or a user type whose signature is not found, falls back to the
            // plain variable icon, so Icon is never null after construction.
            if (_icon == null)
                _icon = VariableInputAssistantItem.s_iconVar;
		}

		#endregion // #region Initialization

		#region Members

		private ISignature _signTopLevel;
		private bool _bSelectable;
		private IType _baseType;
		private Icon _icon;
		private ISelector _selector;

		#endregion // #region Members

		#region Properties

		private ISelector Selector
		{
			get { return _selector; }
		}

		/// <summary>
		/// The base type for this object.
		/// </summary>
		public IType BaseType
		{
			get { return _baseType; }
		}

		/// <summary>
		/// Returns the type of the <see cref="IVariable">variable</see> as a string.
		/// </summary>
		public override string Type
		{
			// The type text is whatever the base type's ToString yields.
			get { return _baseType.ToString(); }
		}

		/// <summary>
		/// Returns whether the variable is selectable or not.
		/// </summary>
		public override bool Selectable
		{
			get { return _bSelectable; }
			set { _bSelectable = value; }
		}
		/// <summary>
		/// Returns the comment of the <see cref="IVariable"></see>.
		/// </summary>
		public override string Comment
		{
			get { return String.Empty; }
		}

		public override string HtmlDocumentation
		{
			get { return string.Empty; }
		}

		/// <summary>
		/// Returns the <see cref="Icon"></see> for the <see cref="IVariable">variable</see>
		/// depending on the flags.
		/// </summary>
		public override Icon Icon
		{
			get
			{
				return _icon;
			}
		}

		#endregion // #region Properties

		#region Methods

		/// <summary>
		/// Gets the next strings from the user-accesspath and compare it with the name of this <see cref="VariableInputAssistantItem"/>.
		/// While they are the same, the method uses the AddIntelliSenseItems method of the children.
		/// </summary>
		/// <param name="stAccessPath">The string of the user-accesspath.</param>
		/// <param name="items">The <see cref="Dictionary"/> if <see cref="IInputAssistantItem"/>s to be filled with the appropiate items.</param>
		public override void AddIntelliSenseItems(string stAccessPath, Dictionary<string, IInputAssistantItem> items)
		{
            if (stAccessPath == null)
                return;

			// Both this segment and Name are trimmed of '[', ']' and '^' before comparing, and the
			// comparison ignores case. Any other first segment ends the search here.
			string[] stPath = stAccessPath.Split(new char[] { '.' });
			string stName = stPath[0].TrimEnd( new char[]{'[',']','^'} );
			
			string stCompareName = this.Name.TrimEnd( new char[]{'[',']','^'} );
			
			if (stName.ToUpper() != stCompareName.ToUpper())
				return;
			
			string stRemainingAccessPath = stAccessPath;
			// Only an exact untrimmed match consumes the segment: "a.b" gives "b" and "a" gives
			// ".". A match like "a[" passes the whole path on.
			if (stPath[0].ToUpper() == this.Name.ToUpper())
			{
				if (stPath.Length > 1)
				{
					stRemainingAccessPath = stAccessPath.Remove(0, stPath[0].Length + 1);
				}
				else
				{
					stRemainingAccessPath = ".";
				}
			}

			// Only children that implement IInputAssistantItem2 are asked.
			IInputAssistantItem[] iaItems = GetItems();
			foreach( IInputAssistantItem item in iaItems )
			{
				var iaItem = item as IInputAssistantItem2;
				if( iaItem != null )
				{
					iaItem.AddIntelliSenseItems( stRemainingAccessPath, items );
				}
			}
		}

		public override void FillChildren()
		{
			if (_baseType == null)
				return;

		    // Children come from the walker for the base type. A null base type gives no children.
		    Selector.Walker.FillVariableComponents(this, _baseType, _iapcc, _bDynamic, _signTopLevel, Selector);
		}

		/// <summary>
		/// Returns if the assistant item has a given item flag.
		/// </summary>
		/// <param name="itemFlag">The item flag to test.</param>
		/// <returns>True, if the assitant item has the given flag.</returns>
		public override bool GetFlag(ItemFlags itemFlag)
		{
			// Only GVLVisibility is supported here. The mandatory variant always returns false for
			// this item.
			if (itemFlag == ItemFlags.GVLVisibility)
			{
				if (_signTopLevel.POUType == Operator.GVL)
					return true;
			}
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
				if (GetFlag(ItemFlags.GVLVisibility))
					return _signTopLevel.OrgName;
				return null;
			}
		}
		#endregion // #region Methods
	}
}
