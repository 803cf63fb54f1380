using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.BuildMessage;
using PELTELOR.ElreVia.Core.Devices;
using PELTELOR.ElreVia.Core.Undo;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.InputAssistant
{
	/// <summary>
	/// The input assistant item, which represents a property
	/// </summary>
	class PropertyInputAssistantItem : InputAssistantItemBase
	{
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
		/// Constructs a new PropertyInputAssistantItem
		/// </summary>
		/// <param name="assistantScope"> The input assistant scope</param>
		/// <param name="iapcc">          The input assistant precompile context</param>
		/// <param name="signTopLevel">    The signature on top level</param>
		/// <param name="svNode">         The associated property node</param>
		/// <param name="stName">                  The name</param>
		/// <param name="stQualifiedName">         The qualified name</param>
		/// <param name="bSelectable">             The selectable flag</param>
		/// <param name="bTransition">             True, when the item is a transition</param>
		public PropertyInputAssistantItem(InputAssistantScope assistantScope, IAPreCompileContext iapcc, ISignature signTopLevel, ISVNode svNode,
			string stName, string stQualifiedName, bool bSelectable, bool bTransition)
			: base(iapcc, stName, stQualifiedName, false)
		{
			_signTopLevel = signTopLevel;
			// A non-selectable property or transition has a null type string.
			if (bTransition)
				_stType = bSelectable ? APEnvironment.Engine.ResourceManager
					 .GetString(typeof(Strings), "Transition") : null;
			else
				_stType = bSelectable ? Common.GetOperatorText(Operator.Property) : null;
			_icon = assistantScope.GetIcon(svNode);
			_bSelectable = bSelectable;
		}

		#region implementation of abstract members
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
		/// Retrieves the comment
		/// </summary>
		public override string Comment
		{
			get
			{
				return string.Empty;
			}
		}


		/// <summary>
		/// Retrieves the HTML formatted documentation
		/// </summary>
		public override string HtmlDocumentation
		{
			get
			{
				LStringBuilder sb = new LStringBuilder();
				sb.Append("<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.0 Transitional//EN\">");
				sb.Append("<HTML>");
				sb.Append("<BODY FONT=\"Tahoma\">");
				sb.Append(this.QualifiedName);
				sb.Append("</BODY>");
				sb.Append("</HTML>");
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

		#endregion

		#region For IntelliSense
		/// <summary>
		/// Adds the matching items to the intelliSense items.
		/// </summary>
		/// <param name="stAccessPath">The access path, e.g. GVL.myFlag.State</param>
		/// <param name="items">Items, which match the access path</param>
		public override void AddIntelliSenseItems(string stAccessPath, Dictionary<string, IInputAssistantItem> items)
		{
			if (stAccessPath == null)
				return;
			if (stAccessPath == string.Empty
			 || stAccessPath == ".")
			{
				if (!items.ContainsKey(this.Name))
				{
					items[this.Name] = this;
				}
				else if (!string.IsNullOrEmpty(this.Namespace))
				{
					string stWithNS = this.Namespace + "." + this.Name;
					if (!items.ContainsKey(stWithNS))
					{
						items[stWithNS] = this;
					}
				}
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
			// Unlike the signature item, this assumes a non-null top-level signature.
			if (itemFlag == ItemFlags.Global
			 && _signTopLevel.POUType == Operator.VarDeclarationBlock)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// The GVL prefix
		/// </summary>
		/// <returns>The GVL prefix; empty string within the current form source</returns>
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
