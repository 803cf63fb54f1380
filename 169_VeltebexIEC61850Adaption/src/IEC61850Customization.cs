/*
 * Supplies fixed settings for the IEC 61850 editor: which node properties to hide, a code
 * generator id and a default Ethernet port string.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceEditorIEC61850;

namespace Veltebex.IEC61850Adaption
{
	public class IEC61850Customization : IIEC61850Customization
	{
		#region IIEC61850Customization Members

		public bool HideNodeProperty(string stPropertyName, object tnCurrentAuswahlNodeR)
		{
			// Only server nodes are filtered: on one, every property is hidden unless its name
			// contains "sServerName"; any other node shows all properties.
			if (typeof(PELTELOR.ElreVia.DeviceEditorIEC61850.IServer).IsAssignableFrom(tnCurrentAuswahlNodeR.GetType()))
			{
				if (stPropertyName.Contains("sServerName"))
				{
					return false;
				}
				else
				{
					return true;
				}
			}
			return false;
		}

		public Guid CodeGenerator
		{
			get
			{
				return new Guid("{3B3A54BC-322C-4700-BB0B-19862C411C89}");
			}
		}

		public string DefaultEthernetPort
		{
			get
			{
				return "01-0C-CD-01-01-01";
			}
		}

		#endregion

	}

}
