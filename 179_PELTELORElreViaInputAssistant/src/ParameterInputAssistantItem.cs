using System;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using System.Collections.Generic;
using System.Drawing;

namespace PELTELOR.ElreVia.InputAssistant
{
	/// <summary>
	/// The input assistant item, which represents a parameter
	/// </summary>
	class ParameterInputAssistantItem: InputAssistantItemBase, IParameterInputAssistantItem
	{
		/// <summary>
		/// The data element
		/// </summary>
		private IDataElement4 _elem;

		/// <summary>
		/// The icon
		/// </summary>
		private Icon _icon = null;

		/// <summary>
		/// The selectable flag
		/// </summary>
		private bool _bSelectable = false;

		/// <summary>
		/// The ID
		/// </summary>
		private long _lId;

		/// <summary>
		/// The module type
		/// </summary>
		private uint _uiModuleType;

		/// <summary>
		/// The instance
		/// </summary>
		private uint _uiInstance;

		/// <summary>
		/// Constructs a new ParameterInputAssistantItem
		/// </summary>
		/// <param name="nProj">          The project handle</param>
		/// <param name="gdDevice">         The device guid</param>
		/// <param name="elemPath">       The complete data element path. First will be device and last the searched data element.</param>
		/// <param name="iConnectorId">    The connector ID (can be null)</param>
		/// <param name="lId">             The ID</param>
		/// <param name="uiModuleType">    The module type</param>
		/// <param name="uiInstance">      The module instance</param>
		public ParameterInputAssistantItem(int nProj, Guid gdDevice, IDataElement4[] elemPath,
			int? iConnectorId, long lId, uint uiModuleType, uint uiInstance)
			: base(null, elemPath[elemPath.Length-1].VisibleName,
		   GetParamName(nProj, gdDevice, iConnectorId, lId, elemPath), false)
		{
			// The base constructor call has already indexed the last element, so an empty path
			// fails there before this assert.
			System.Diagnostics.Debug.Assert(elemPath.Length > 0);
			_elem = elemPath[elemPath.Length - 1];
			// Only elements that have a base type can be selected.
			_bSelectable = _elem.HasBaseType;
			_lId = lId;
			_uiModuleType = uiModuleType;
			_uiInstance = uiInstance;
			_icon = APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(),
				"PELTELOR.ElreVia.InputAssistant.Resources.VarSmall.ico");
		}

		/// <summary>
		/// Gets the parameter name
		/// </summary>
		/// <param name="nProj">          The project handle</param>
		/// <param name="gdDevice">         The device guid</param>
		/// <param name="iConnectorId">    The connector ID (can be null)</param>
		/// <param name="lId">             The ID</param>
		/// <param name="elemPath">       The complete data element path. First will be device and last the searched data element.</param>
		/// <returns>The parameter name</returns>
		private static string GetParamName(int nProj, Guid gdDevice,
			int? iConnectorId, long lId, IDataElement4[] elemPath)
		{
			System.Diagnostics.Debug.Assert(elemPath.Length > 0);
			string stdeviceName = APEnvironment.ObjectMgr.GetDottedFullName(nProj, gdDevice);
			// The connector ID is written in hexadecimal; "/" stands for no connector.
			string stscope = iConnectorId.HasValue ? iConnectorId.Value.ToString("x") : "/";
			string stIdentifierPath = "";
			string stVisibleNamePath = elemPath[0].VisibleName;
			// Element 0 is the device: its identifier is skipped, while its visible name starts
			// the visible path.
			for (int i = 1; i < elemPath.Length; i++)
			{
				stIdentifierPath += "." + elemPath[i].Identifier;
				stVisibleNamePath += "." + elemPath[i].VisibleName;
			}
			// Resulting form "param::Dev:scope:id.ident.path:Visible.Path", with the ID in
			// hexadecimal, e.g. device "Dev", no connector, ID 26 and one child "P1"/"Par 1" give
			// "param::Dev:/:1a.P1:Dev.Par 1".
			return string.Format("param::{0}:{1}:{2:x}{3}:{4}", stdeviceName,
				stscope, lId, stIdentifierPath, stVisibleNamePath);
		}

		#region Implementation of abstract members
		/// <summary>
		/// Retrieves the comment
		/// </summary>
		public override string Comment
		{
			get
			{
				return DataElement.Description;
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
				sb.AppendLine(@"<meta http-equiv=""content-type"" content=""text/html; charset=UTF-8"">");
				sb.AppendLine("<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.0 Transitional//EN\">");
				sb.AppendLine("<html>");
				sb.AppendLine("<body>");
				sb.AppendLine("<font face='Tahoma, Arial' size='-1'>");
				sb.AppendLine(DataElement.Description);
				sb.AppendLine("</font>");
				sb.AppendLine("</body>");
				sb.AppendLine("</html>");
				return sb.ToString();
			}
		}

		/// <summary>
		/// Retrieves the icon
		/// </summary>
		public override Icon Icon
		{
			get
			{
				return _icon;
			}
		}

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
		/// Retrieves the type
		/// </summary>
		public override string Type
		{
			get
			{
				return DataElement.GetTypeString();
			}
		}
		#endregion


		/// <summary>
		/// Retrieves the data element
		/// </summary>
		public IDataElement DataElement
		{
			get
			{
				return _elem;
			}
		}

		/// <summary>
		/// The bit offset
		/// </summary>
		public int BitOffset
		{
			get
			{
				return (int)_elem.GetBitOffset();
			}
		}

		/// <summary>
		/// The id
		/// </summary>
		public long Id
		{
			get
			{
				return _lId;
			}
		}

		/// <summary>
		/// The module type
		/// </summary>
		public uint ModuleType
		{
			get
			{
				return _uiModuleType;
			}
		}

		/// <summary>
		/// The instance
		/// </summary>
		public uint Instance
		{
			get
			{
				return _uiInstance;
			}
		}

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
			}
			else
			{
				string[] rgst = stAccessPath.Split(new Char[] { '.' });
				// The comparison ignores case, so the upper-casing of the name has no effect on
				// the result.
				if (string.Equals(rgst[0], this.Name.ToUpper(),
				 StringComparison.InvariantCultureIgnoreCase))
				{
					string stTail;
					if (rgst.Length > 1)
						stTail = stAccessPath.Remove(0, rgst[0].Length + 1);
					else
						stTail = stAccessPath.Remove(0, rgst[0].Length);
					// No children are ever added, so the forwarding loop below never reaches a
					// child.
					foreach (IInputAssistantItem child in GetItems())
					{
						IInputAssistantItem2 child2 = child as IInputAssistantItem2;
						if (child2 != null)
							child2.AddIntelliSenseItems(stTail, items);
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
			return false;
		}

		/// <summary>
		/// The GVL prefix
		/// </summary>
		public override string GVLPrefix
		{
			get
			{
				return null;
			}
		}
		#endregion
	}
}
