using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.InputAssistant
{
	/// <summary>
	/// The input assistant item, which represents a signature
	/// </summary>
	class SignatureInputAssistantItem : InputAssistantItemBase, ISignatureInputAssistantItem
	{
		private AcceptSignatureEventHandler _callbackSignature = null;

		/// <summary>
		/// The signature
		/// </summary>
		private ISignature _signature;

		/// <summary>
		/// The signature on top level
		/// </summary>
		private ISignature _signTopLevel;

		/// <summary>
		/// The type as string
		/// </summary>
		private string _stType;

		/// <summary>
		/// The icon
		/// </summary>
		private Icon _icon;

		/// <summary>
		/// The selectable flag
		/// </summary>
		private bool _bSelectable = false;

		/// <summary>
		/// Constructs a new SignatureInputAssistantItem
		/// </summary>
		/// <param name="assistantScope">          The input assistant scope</param>
		/// <param name="iapcc">                   The input assistant precompile context</param>
		/// <param name="signature">               The signature</param>
		/// <param name="signTopLevel">            The signature on top level</param>
		/// <param name="stName">                  The name of the item</param>
		/// <param name="stQualifiedName"> The qualified name of the item</param>
		/// <param name="bSelectable">             The selectable flag</param>
		public SignatureInputAssistantItem(InputAssistantScope assistantScope, IAPreCompileContext iapcc, ISignature signature, ISignature signTopLevel,
			string stName, string stQualifiedName, bool bSelectable)
			: base(iapcc, stName, stQualifiedName, false)
		{
			// The base constructor allows a null context, but this item needs it for Origin and
			// GetFlag, so it is rejected here.
			if (iapcc == null)
				throw new ArgumentNullException("pcc");
			if (signature == null)
				throw new ArgumentNullException("signature");
			_signature = signature;
			_signTopLevel = signTopLevel;
			_stType = Common.GetPOUTypeString(signature);
			_bSelectable = bSelectable;
			AssignIcon(signature, assistantScope);
		}

		/// <summary>
		/// Constructs a new SignatureInputAssistantItem
		/// </summary>
		/// <param name="assistantScope">          The input assistant scope</param>
		/// <param name="iapcc">                   The input assistant precompile context</param>
		/// <param name="signature">               The signature</param>
		/// <param name="signTopLevel">            The signature on top level</param>
		/// <param name="stName">                  The name of the item</param>
		/// <param name="stQualifiedName"> The qualified name of the item</param>
		/// <param name="bSelectable">             The selectable flag</param>
		/// <param name="bDynamic">                True to show plus mark in the tree view; false if no children will be added</param>
		/// <param name="callbackSignature">       The callback function for signatures</param>
		public SignatureInputAssistantItem(InputAssistantScope assistantScope, IAPreCompileContext iapcc, ISignature signature, ISignature signTopLevel,
			string stName, string stQualifiedName, bool bSelectable, bool bDynamic, AcceptSignatureEventHandler callbackSignature)
			: base(iapcc, stName, stQualifiedName, bDynamic)
		{
			if (iapcc == null)
				throw new ArgumentNullException("pcc");
			if (signature == null)
				throw new ArgumentNullException("signature");
			_signature = signature;
			_signTopLevel = signTopLevel;
			_stType = Common.GetPOUTypeString(signature);
			_bSelectable = bSelectable;
			_callbackSignature = callbackSignature;
			AssignIcon(signature, assistantScope);
		}

		/// <summary>
		/// Assigns the matching icon
		/// </summary>
		/// <param name="signature">      The signature</param>
		/// <param name="assistantScope"> The input assistant scope</param>
		private void AssignIcon(ISignature signature, InputAssistantScope assistantScope)
		{
			// Items shown with the GVL icon take it from resources; all others get their icon from
			// the scope.
			if (Common.UseGVLIcon(signature))
			{
				_icon = APEnvironment.Engine.ResourceManager
					 .GetIcon(this.GetType(), "PELTELOR.ElreVia.InputAssistant.Resources.GVLSmall.ico");
			}
			else
			{
				_icon = assistantScope.GetIcon(signature);
			}
		}

		#region Implementation of abstract members

		/// <summary>
		/// Retrieves and sets the flag, if the item is selectable
		/// </summary>
		public override bool Selectable
		{
			get
			{
				return _bSelectable;
			}
			set
			{
				_bSelectable = value;
			}
		}

		/// <summary>
		/// Retrieves the Comment
		/// </summary>
		public override string Comment
		{
			get
			{
				ISignature2 signature = _signature as ISignature2;
				if (signature == null)
					return string.Empty;
				if (signature.HasAttribute("''NORMAL__COMMENT"))
					return signature.GetAttributeValue("''NORMAL__COMMENT");
				return string.Empty;
			}
		}

		/// <summary>
		/// Set HTML documentation (from the actual body)
		/// </summary>
		internal void SetHtmlDocumentation(string stHtmlDocumentation)
		{
			_stHtmlDocumentation = stHtmlDocumentation;
		}
		private string _stHtmlDocumentation;

		/// <summary>
		/// Retrieves the HTML formatted documentation
		/// </summary>
		public override string HtmlDocumentation
		{
			get
			{
				// Documentation set from the actual body wins; the generated HTML is only a
				// fallback when none was set or it is empty.
				if (!string.IsNullOrEmpty(_stHtmlDocumentation))
					return _stHtmlDocumentation;
				ISignature2 signature = _signature as ISignature2;
				if (signature == null)
					return string.Empty;
				IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(string.Empty, false, false, false, false);
				System.Diagnostics.Debug.Assert(scanner != null);
				// The scanner turns the POU type into its keyword text, which opens the header
				// line, e.g. "FUNCTION_BLOCK FB_X EXTENDS FB_Base".
				string stType = scanner.GetOperatorText(signature.POUType, true);

				LStringBuilder sb = new LStringBuilder();
				sb.AppendLine("<html>");
				sb.AppendLine("<body>");
				sb.AppendLine("<font face='Tahoma, Arial' size='-1'>");
				sb.AppendLine(stType + " " + signature.OrgName);
				if (signature.BaseExpression != null)
				{
					sb.Append(" EXTENDS ");
					sb.Append(signature.BaseExpression.ToString());
				}
				if (signature.InterfaceExpressions != null
					 && signature.InterfaceExpressions.Length > 0)
				{
					sb.Append(" IMPLEMENTS ");
					bool bFirst = true;
					foreach (IExpression ix in signature.InterfaceExpressions)
					{
						if (bFirst)
							bFirst = false;
						else
							sb.Append(", ");
						sb.Append(ix.ToString());
					}
				}
				sb.AppendLine();

				// The documentation comment is preferred; the normal comment is shown only when no
				// documentation comment exists.
				if (signature.HasAttribute("''DOCU__COMMENT"))
				{
					sb.AppendLine("<p>" + signature.GetAttributeValue("''DOCU__COMMENT"));
				}
				else
				{
					if (signature.HasAttribute("''NORMAL__COMMENT"))
					{
						sb.AppendLine("<p>" + signature.GetAttributeValue("''NORMAL__COMMENT"));
					}
				}
				LList<VariableInfo> listGlobalVars;
				LList<VariableInfo> listInOutVars;
				LList<VariableInfo> listInputVars;
				LList<VariableInfo> listLocalVars;
				Common.GetAllVariables(signature, out listGlobalVars,
					out listInOutVars, out listInputVars, out listLocalVars);

				sb.AppendLine("&nbsp;<p>");
				sb.AppendLine("<table border='1'>");
				foreach (VariableInfo vi in listLocalVars)
				{
					if (vi.Variable == null)
						continue;
					// Variables rejected by Common.Check are left out of the table.
					if (!Common.Check(signature as ISignature6,
						vi.Variable, null))
						continue;
					// Plain local variables are hidden unless the signature is a declared property
					// or a container; all other sections are always listed.
					if (!vi.Variable.GetFlag(VarFlag.VAR_GLOBAL)
						 && !vi.Variable.GetFlag(VarFlag.VAR_IN_OUT)
						 && !vi.Variable.GetFlag(VarFlag.VAR_INPUT)
						 && !vi.Variable.GetFlag(VarFlag.VAR_OUTPUT)
						 && !vi.Variable.GetFlag(VarFlag.VAR_STATIC)
						 && signature.POUType != Operator.PropertyDeclared
						 && !signature.GetFlag(SignatureFlag.Container))
						continue;
					sb.AppendLine("<tr>");
					sb.AppendLine("<td>");
					string stName = vi.Variable.OrgName;
					if (!string.IsNullOrEmpty(vi.InheritedFrom))
					{
						// Inherited variables are shown with their source, e.g. "bDone (FB_Base)".
						stName += " (" + vi.InheritedFrom + ")";
					}
					sb.AppendLine("<font size='-1'>" + stName + "</font>");
					sb.AppendLine("</td>");
					sb.AppendLine("<td>");
					sb.AppendLine("<font size='-1'>" + Common.GetTypeString(vi.Variable) + "</font>");
					sb.AppendLine("</td>");
					string stVarSection = "";
					// The order of these tests decides the section shown when several flags are
					// set: global wins over in/out, input, output and static.
					if (vi.Variable.GetFlag(VarFlag.VAR_GLOBAL))
					{
						stVarSection = "VAR_GLOBAL";
					}
					else if (vi.Variable.GetFlag(VarFlag.VAR_IN_OUT))
					{
						stVarSection = "VAR_IN_OUT";
					}
					else if (vi.Variable.GetFlag(VarFlag.VAR_INPUT))
					{
						stVarSection = "VAR_INPUT";
					}
					else if (vi.Variable.GetFlag(VarFlag.VAR_OUTPUT))
					{
						stVarSection = "VAR_OUTPUT";
					}
					else if (vi.Variable.GetFlag(VarFlag.VAR_STATIC))
					{
						stVarSection = "VAR_STAT";
					}
					else
					{
						stVarSection = "VAR";
					}
					sb.AppendLine("<td>");
					sb.AppendLine("<font size='-1'>" + stVarSection + "</font>");
					sb.AppendLine("</td>");
					sb.AppendLine("<td>");
					if (vi.Variable.Comment != null)
						sb.AppendLine("<font size='-1'>" + vi.Variable.Comment + "</font>");
					sb.AppendLine("</td>");
					sb.AppendLine("</tr>");
				}
				sb.AppendLine("</table>");

				sb.AppendLine("</font>");
				sb.AppendLine("</body>");
				sb.AppendLine("</html>");
				return sb.ToString();
			}
		}

		/// <summary>
		/// Retrieves the type
		/// </summary>
		public override string Type
		{
			get
			{
				return _stType;
			}
		}

		/// <summary>
		/// Retrieves the icon
		/// </summary>
		public override Icon Icon
		{
			get { return _icon; }
		}

		/// <summary>
		/// Sets the icon.
		/// </summary>
		/// <param name="icon">The icon to set.</param>
		internal void SetIcon(Icon icon)
		{
			_icon = icon;
		}

		#endregion

		#region For IntelliSense

		/// <summary>
		/// Retrieves the signature
		/// </summary>
		public ISignature Signature
		{
			get
			{
				return _signature;
			}
		}

		/// <summary>
		/// Gets and sets the origin
		/// </summary>
		public override string Origin
		{
			get
			{
				if (!string.IsNullOrEmpty(_stOrigin))
					return _stOrigin;
				// Without an explicit origin, the library path of the compile context is used;
				// null means neither is known.
				if (_iapcc.PCC != null && _iapcc.PCC.LibraryPath != null)
					return _iapcc.PCC.LibraryPath;
				return null;
			}
			set
			{
				_stOrigin = value;
			}
		}

		/// <summary>
		/// Adds the matching items to the intelliSense items.
		/// </summary>
		/// <param name="stAccessPath">The access path, e.g. GVL.myFlag.State</param>
		/// <param name="items">Items, which match the access path</param>
		public override void AddIntelliSenseItems(string stAccessPath, Dictionary<string, IInputAssistantItem> items)
		{
			if (stAccessPath == null)
				return;
			string[] rgst = stAccessPath.Split(new Char[] { '.' });
			string stTail = stAccessPath;
			// For a variable list the item itself is offered only on an empty path; a path
			// starting with the list name is stripped of that name and handed on to the children.
			if (_signature.POUType == Operator.VarDeclarationBlock)
			{
				if (stAccessPath == string.Empty || stAccessPath == ".")
				{
					if (!items.ContainsKey(this.Name))
					{
						items[this.Name] = this;
					}
				}
				else
				{
					if (rgst[0].ToUpper() == this.Name.ToUpper())
					{
						if (rgst.Length > 1)
						{
							// Removing the first segment plus its dot, e.g. "GVL.myFlag.State"
							// leaves "myFlag.State".
							stTail = stAccessPath.Remove(0, rgst[0].Length + 1);
						}
						else
						{
							stTail = stAccessPath.Remove(0, rgst[0].Length);
						}
					}
				}
			}
			else
			{
				if (stAccessPath == string.Empty || stAccessPath == ".")
				{
					// On name collision with another item, the namespace-qualified name is used as
					// the key instead, e.g. "Lib.FB_X".
					if (!items.ContainsKey(this.Name))
					{
						items[this.Name] = this;
						return;
					}
					if (!string.IsNullOrEmpty(this.Namespace))
					{
						string stFBNamespace = this.Namespace + "." + this.Name;
						if (!items.ContainsKey(stFBNamespace))
						{
							items[stFBNamespace] = this;
						}
					}
					return;
				}
				else
				{
					// The name is compared case-insensitively by upper-casing both sides.
					if (rgst[0].ToUpper() != this.Name.ToUpper())
						return;
					// A path of just the name becomes ".", which the children treat like an empty
					// path and so list themselves.
					stTail = ".";
					if (rgst.Length > 1)
					{
						stTail = stAccessPath.Remove(0, rgst[0].Length + 1);
					}
				}
			}
			IInputAssistantItem[] children = this.GetItems();
			foreach (IInputAssistantItem child in children)
			{
				IInputAssistantItem2 child2 = child as IInputAssistantItem2;
				if (child2 != null)
					child2.AddIntelliSenseItems(stTail, items);
			}
		}

		/// <summary>
		/// Fills the children array.
		/// </summary>
		public override void FillChildren()
		{
		}

		/// <summary>
		/// Retrieves the specified flag.
		/// </summary>
		/// <param name="itemFlag">The item flag.</param>
		public override bool GetFlag(ItemFlags itemFlag)
		{
			if (itemFlag == ItemFlags.Qualified
			 && _iapcc.QualifiedOnly)
			{
				return true;
			}
			// An item counts as global only when its top-level signature is a variable declaration
			// block; GVLPrefix then returns that block's name.
			if (itemFlag == ItemFlags.Global
			 && _signTopLevel != null
			 && _signTopLevel.POUType == Operator.VarDeclarationBlock)
			{
				return true;
			}
			return false;
		}

		private static Icon s_gvlIcon
			  = APEnvironment.Engine.ResourceManager.GetIcon(typeof(SignatureInputAssistantItem),
				"PELTELOR.ElreVia.InputAssistant.Resources.GVLSmall.ico");

		/// <summary>
		/// The GVL prefix
		/// </summary>
		public override string GVLPrefix
		{
			get
			{
				if (GetFlag(ItemFlags.Global))
					return _signTopLevel.OrgName;
				return null;
			}
		}
		#endregion
	}
}
