using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.Utilities;
using IPreCompileContext=PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext;

namespace PELTELOR.ElreVia.InputAssistant
{
	/// <summary>
	/// Input assistant item class for declared variables of a POU building the Tree structure.
	/// <see cref="Vartree"/> provides the tree of Varkeywords, example:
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
	/// </summary>
	internal class VariableInputAssistantItem : InputAssistantItemBase, IVariableInputAssistantItem
	{
		#region Initialization

		/// <summary>
		/// Initializes a new instance of the <see cref="VariableInputAssistantItem"/> class.
		/// This object stores the name and symbol values for the corresponding <see cref="IVariable"></see>
		/// and gives access to its value, attributes and type.
		/// </summary>
		/// <param name="iapcc">The <see cref="IAPreCompileContext"/>.</param>
		/// <param name="variable">The <see cref="IVariable"/>.</param>
		/// <param name="stName">Name of the symbol.</param>
		/// <param name="stQualifiedName">Name of the variable.</param>
		/// <param name="bSelectable">Determines whether the variable is selectable or not.</param>
		/// <param name="signTopLevel">The <see cref="ISignature"/>.</param>
		/// <param name="bDynamic">Determines whether the variable is dynamic or not</param>
		public VariableInputAssistantItem(IAPreCompileContext iapcc, IVariable variable, string stName, string stQualifiedName, bool bSelectable, ISignature signTopLevel, ISelector selector, bool bDynamic): base (iapcc, stName, stQualifiedName, bDynamic)
		{
			// The type string is read from the variable in this constructor, and later members use
			// _variable without checking it, so both arguments are required.
			if( iapcc == null )
			{
				throw new System.ArgumentNullException("pcc");
			}

			if( variable == null )
			{
				throw new System.ArgumentNullException("variable");
			}

			_selector = selector;

			_bSelectable = bSelectable;
			_signTopLevel = signTopLevel;
			_variable = variable;
			// _stType is computed once. Type and the declaration line in HtmlDocumentation both
			// return this value.
			_stType = Common.GetTypeString( variable );

			// A constant gets a prefix, so "INT" becomes "CONSTANT INT".
			if( _variable.GetFlag( VarFlag.Constant ) )
				_stType = _stType.Insert( 0, "CONSTANT " );
		}
		
		#endregion
		// #region Initialization

		#region Members

		private static Icon s_iconVarInput = APEnvironment.Engine.ResourceManager.GetIcon( typeof(VariableInputAssistantItem), "PELTELOR.ElreVia.InputAssistant.Resources.VarInputSmall.ico" );
		private static Icon s_iconVarOutput = APEnvironment.Engine.ResourceManager.GetIcon( typeof(VariableInputAssistantItem), "PELTELOR.ElreVia.InputAssistant.Resources.VarOutputSmall.ico" );
		private static Icon s_iconInOut = APEnvironment.Engine.ResourceManager.GetIcon( typeof(VariableInputAssistantItem), "PELTELOR.ElreVia.InputAssistant.Resources.VarInOutSmall.ico" );
		private static Icon s_iconStatic = APEnvironment.Engine.ResourceManager.GetIcon( typeof(VariableInputAssistantItem), "PELTELOR.ElreVia.InputAssistant.Resources.VarStatSmall.ico" );
		private static Icon s_iconTemp = APEnvironment.Engine.ResourceManager.GetIcon( typeof(VariableInputAssistantItem), "PELTELOR.ElreVia.InputAssistant.Resources.VarTempSmall.ico" );
		private static Icon s_iconEnum = APEnvironment.Engine.ResourceManager.GetIcon( typeof(VariableInputAssistantItem), "PELTELOR.ElreVia.InputAssistant.Resources.EnumSmall.ico" ); //same icon as EnumInputAssistantItem
		private static Icon s_iconTransition = APEnvironment.Engine.ResourceManager.GetIcon( typeof(VariableInputAssistantItem), "PELTELOR.ElreVia.InputAssistant.Resources.TransitionSmall.ico" );
		private static Icon s_iconProperty = APEnvironment.Engine.ResourceManager.GetIcon( typeof(VariableInputAssistantItem), "PELTELOR.ElreVia.InputAssistant.Resources.PropertySmall.ico" );
		public static Icon s_iconVar = APEnvironment.Engine.ResourceManager.GetIcon( typeof(VariableInputAssistantItem), "PELTELOR.ElreVia.InputAssistant.Resources.VarSmall.ico" );

		private Icon _icon;
		private ISignature _signTopLevel;
		private IVariable _variable;
		private string _stType;
		private ISelector _selector;
		private string _stHtmlDocumentation;
		private bool _bSelectable = true;

		#endregion
		// #region Members

		#region Properties

		private ISelector Selector
		{
			get { return _selector; }
		}
		
		/// <summary>
		/// Returns the comment of the <see cref="IVariable"></see>.
		/// </summary>
		public override string Comment
		{
			get{ return _variable.Comment; }
		}

		internal void SetHtmlDocumentation(string stHtmlDocumentation)
		{
			_stHtmlDocumentation = stHtmlDocumentation;
		}
		
		/// <summary>
		/// Returns the type of the <see cref="IVariable">variable</see> as well as 
		/// comment, address and assignment on the formatted HTML page.
		/// </summary>
		public override string HtmlDocumentation
		{
			get
			{
			    // A page set through SetHtmlDocumentation takes precedence. A null or empty value
			    // falls back to the page generated below.
			    if (!string.IsNullOrEmpty(_stHtmlDocumentation))
			        return _stHtmlDocumentation;

			    string stType = string.Empty;
				// Only one storage class is chosen, and the first matching flag wins in this
				// order: Global, InOut, Input, Output, Static. Temp has no branch here and is
				// shown as "VAR".
				if( _variable.GetFlag( VarFlag.Global ) )
				{
					stType="VAR_GLOBAL";
				}
				else if( _variable.GetFlag( VarFlag.InOut ) )
				{
					stType="VAR_IN_OUT";
				}
				else if( _variable.GetFlag( VarFlag.Input ) )
				{
					stType="VAR_INPUT";
				}
				else if( _variable.GetFlag( VarFlag.Output ) )
				{
					stType="VAR_OUTPUT";
				}
				else if( _variable.GetFlag( VarFlag.Static ) )
				{
					stType="VAR_STAT";
				}
				else
				{
					stType="VAR";
				}

				// Qualifiers are appended in a fixed order, for example "VAR_GLOBAL CONSTANT
				// RETAIN PERSISTENT".
				if( _variable.GetFlag( VarFlag.Constant ) )
				{
					stType += " CONSTANT";
				}
				if( _variable.GetFlag( VarFlag.Retain ) )
				{
					stType += " RETAIN";
				}
				if( _variable.GetFlag( VarFlag.Persistent ) )
				{
					stType += " PERSISTENT";
				}
		
				LStringBuilder sbHTML = new LStringBuilder();
				sbHTML.AppendLine("<html>");
				sbHTML.AppendLine("<body>");
				sbHTML.AppendLine("<font face='Tahoma, Arial' size='-1'>");

				// This builds the declaration line, for example "x AT %IX0.0: CONSTANT INT := 5;".
				// The address and the initial value appear only when present.
				sbHTML.Append(_variable.OrgName);
				if( _variable.Address != null )
				{
					sbHTML.Append(" AT "+_variable.Address);
				}
				sbHTML.Append(": "+_stType);
				if( _variable.Initial != null )
				{
					sbHTML.Append(" := "+_variable.Initial);
				}
				sbHTML.Append(";");
				sbHTML.AppendLine("<br>"); 
				// This uses the local storage class string, not the _stType field.
				sbHTML.AppendLine("("+stType+")");
				sbHTML.AppendLine("<p>"); 
				sbHTML.AppendLine(_variable.Comment);
				
				sbHTML.AppendLine("</font>");
				sbHTML.AppendLine("</body>");
				sbHTML.AppendLine("</html>");
				
				return sbHTML.ToString();
			}
		}

		/// <summary>
		/// Returns the <see cref="Icon"></see> for the <see cref="IVariable">variable</see>
		/// depending on the flags.
		/// </summary>
		public override Icon Icon
		{
			get
			{
				// An icon set through SetIcon overrides the flag-based choice.
				if( _icon!=null )
					return _icon;

				if( _variable==null )
					return null;

				// The first matching flag decides, so a variable with both Input and Output flags
				// shows the input icon.
				if( _variable.GetFlag( VarFlag.Input ) )
				{
					return s_iconVarInput;
				}
				if( _variable.GetFlag( VarFlag.Output ) )
				{
					return s_iconVarOutput;
				}
				if( _variable.GetFlag( VarFlag.InOut ) )
				{
					return s_iconInOut;
				}
				if( _variable.GetFlag( VarFlag.Static ) )
				{
					return s_iconStatic;
				}
				if( _variable.GetFlag( VarFlag.Temp ) )
				{
					return s_iconTemp;
				}
				if( _variable.GetFlag( VarFlag.Enum ) )
				{
					return s_iconEnum;
				}
				// The transition icon is only considered for items that also carry the property
				// attribute.
				if ( _variable.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY) )
				{
                    if (_variable.HasAttribute(CompileAttributes.ATTRIBUTE_TRANSITION))
                    {
                        return s_iconTransition;
                    }
                    else
                    {
                        return s_iconProperty;
                    }
				}

				//icon for VarGlobal is the default icon for VariableInputAssistantItems
				return VariableInputAssistantItem.s_iconVar;
			}
		}

        /// <summary>
        /// Once set to a non-null icon, this replaces every flag-based icon from the Icon getter.
        /// </summary>
        internal void SetIcon(Icon icon)
        {
            _icon = icon;
        }
		
		/// <summary>
		/// Returns whether the variable is selectable or not.
		/// </summary>
		public override bool Selectable
		{
			get		  { return _bSelectable; }
			set		  { _bSelectable = value; }
		}
				
		/// <summary>
		/// Returns the <see cref="IType"></see> of the <see cref="IVariable"></see> as string.
		/// </summary>
		public override string Type
		{
			get		  { return _stType; }
		}

	    public override IDirectVariable Address
	    {
	        get
	        {
	            return _variable.Address;
	        }
	    }

	    public IVariable Variable
		{
			get		  { return _variable; }
		}

		#endregion // #region Properties

		#region Methods

		/// <summary>
		/// Gets the next strings from the 'user-accesspath' and compare it with the name of this variable input assistant item.
		/// While they are the same, the method uses the 'AddIntelliSenseItems' method of the children.
		/// </summary>
		/// <param name="stAccessPath">The string of the 'user-accesspath'.</param>
		/// <param name="items">The <see cref="Dictionary"/> if <see cref="IInputAssistantItem"/>s to be filled with the appropiate items.</param>
		public override void AddIntelliSenseItems(string stAccessPath, Dictionary<string, IInputAssistantItem> items )
		{
            if (stAccessPath == null)
                return;

			// An empty path or "." means the caller wants candidates at this level, so the item
			// offers itself.
			if( stAccessPath == string.Empty || stAccessPath == "." )
			{
				if( !items.ContainsKey( this.Name) )
				{
					items[Name] = this;
				}
				else
				{
					// duplicate name, fully qualify!
					if (!string.IsNullOrEmpty( Namespace))
					{
						string stNewName = Namespace+"."+Name;
						if (!items.ContainsKey(stNewName))
						{
							items[stNewName] = this;
						}
					}
				}
			}
			else
			{
				// The first segment is compared with Name case-insensitively.
				string[] stNames = stAccessPath.Split(new char[]{'.'});
				// Trailing '[', ']' and '^' are removed, so "arr[" or "p^" still matches this item
				// by name.
				string stName = stNames[0].TrimEnd( new char[]{'[',']','^'} );
				
				string stNextAccessPath = ".";
				// An exact match consumes the segment and its dot, so "fb.x" passes "x" to the
				// children. "fb" alone passes ".", which lists all children.
				if( stNames[0].ToUpper() == Name.ToUpper() )
				{
					if( stNames.Length > 1 )
					{
						stNextAccessPath = stAccessPath.Remove(0,stNames[0].Length+1);
					}
				}
				else if( Name.ToUpper() == stName.ToUpper() )
				{
					// A match that only works after trimming hands the whole path to the children
					// unchanged.
					stNextAccessPath = stAccessPath;
				}
				else
					return;

				// Only children that implement IInputAssistantItem2 can receive the remaining
				// path. Other children are skipped.
				IInputAssistantItem[] iaItems = GetItems();
				foreach( IInputAssistantItem item in iaItems )
				{
					var iaItem = item as IInputAssistantItem2;
					if( iaItem != null )
					{
						iaItem.AddIntelliSenseItems( stNextAccessPath, items );
					}
				}
			}
		}

		/// <summary>
		/// The original filename where the variable was declared
		/// </summary>
		public override string Origin
		{
			get
			{
				// Without a recorded origin, the library path of the precompile context is used.
				// If there is none, the result is null.
				if (string.IsNullOrEmpty(_stOrigin))
				{
					if (_iapcc.PCC != null && !string.IsNullOrEmpty(_iapcc.PCC.LibraryPath))
						return _iapcc.PCC.LibraryPath;
					return null;
				}
					
				else
					return _stOrigin;
			}
		}

		public override void FillChildren()
		{
			// A variable without a type gets no children.
			if (Variable.Type == null)
				return;

			Selector.Walker.FillVariableComponents(this, Variable.Type, _iapcc, _bDynamic, _signTopLevel, Selector);
		}

		/// <summary>
		/// Returns if the assistant item has a given item flag.
		/// </summary>
		/// <param name="itemFlag">The item flag to test.</param>
		/// <returns>True, if the assitant item has the given flag.</returns>
		public override bool GetFlag(ItemFlags itemFlag)
		{
			// GVLVisibility holds whenever the top-level signature is a GVL. The mandatory variant
			// also needs the qualified-only attribute on that signature.
			if (itemFlag == ItemFlags.GVLVisibility)
			{
				if (_signTopLevel.POUType == Operator.GVL)
					return true;
			}
			else if (itemFlag == ItemFlags.GVLVisibilityMandatory)
			{
				if (_signTopLevel.POUType == Operator.GVL && _signTopLevel.HasAttribute(CompileAttributes.ATTRIBUTE_QUALIFIED_ONLY))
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
				// The prefix is the GVL's own name, and it is only given when GVLVisibility holds.
				if (GetFlag(ItemFlags.GVLVisibility))
					return _signTopLevel.OrgName;
				return null;
			}
		}
		#endregion // #region Methods
	}
}
