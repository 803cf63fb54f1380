/*
 * Reads and writes single lines of the WR5 parameter-list format: node address, set code and
 * parameter address separated by commas, then ';' and a comment. A line carries no parameter
 * value, so GetParameter fills the offline value from the parameter's default. One mapping
 * dictionary serves both directions. FromParameter looks up the entry's device reference and
 * writes MappedToAddress as the node address. GetParameter looks up the node address read from the
 * file and uses MappedToAddress as the device reference.
 */
using System;
using ALDARIO.Combivis.Base.ParameterList.ImExport.LegacyFormats.Base;
using System.Collections.Generic;
using System.Linq;
using ALDARIO.ParameterModel;
using ALDARIO.Combivis.ParameterModel.Utilities;
using ALDARIO.ParameterModel.ViewModel.Parameter;
using static ALDARIO.Combivis.Utilities.ALDARIOUtilities;
using ALDARIO.Combivis.Base.ParameterList.Utilities;

namespace ALDARIO.Combivis.Base.ParameterList.ImExport.LegacyFormats.WR5
{
	/// <summary>
	/// Represents 1 line (1 entry in parameterlist) in a wr5 file
	/// </summary>
	public class WR5Line : CV5Line
	{
        /// <summary>
        /// Field positions, in the order of the format string in FromParameter; that string does
        /// not use these constants, so the two must be kept in step.
        /// </summary>
        public const int COLUMN_INDEX_NODEADDRESS = 0;
        public const int COLUMN_INDEX_SETCODE = 1;
        public const int COLUMN_INDEX_ADDRESS = 2;

        /// <summary>
        /// Maximum number of columns a wr5 file can have (actually its 6, but that is the OLD version)
        /// </summary>
        public const int COLUMN_COUNT_MAX = 3;

		/// <summary>
		/// Constructor
		/// </summary>
		public WR5Line()
		{
		}

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="content"></param>
		public WR5Line(string content)
			: base(content)
		{
		}

		/// <summary>
		/// Create the defailt lines
		/// </summary>
		/// <returns></returns>
		public static IEnumerable<WR5Line> CreateDefaultColumnWidthLines()
		{
			// GetLineType recognises the ";#COLWIDTH_" prefix, which keeps these six fixed lines
			// out of the global comment.
			yield return new WR5Line(";#COLWIDTH_0=40");
			yield return new WR5Line(";#COLWIDTH_1=50");
			yield return new WR5Line(";#COLWIDTH_2=70");
			yield return new WR5Line(";#COLWIDTH_3=40");
			yield return new WR5Line(";#COLWIDTH_4=170");
			yield return new WR5Line(";#COLWIDTH_5=100");
		}

        /// <summary>
        /// Static Constructor (from parameterlist view model)
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="mapping"></param>
        /// <returns></returns>
        public static WR5Line FromParameter(IParameterListEntry parameter, Dictionary<int, ImExportMappingInformation> mapping)
        {
            // Entries other than parameters get -1 as both node and parameter address, which
            // GetLineType reads back as BlankLine.
            int nodeAddress = getNodeAddressForEntry(parameter, mapping);
            int setCode = getSetCodeForEntry(parameter, -1);
            int parameterAddress = getParameterAddressForEntry(parameter);
            string comment = getCommentForEntry(parameter);
            return new WR5Line(string.Format(
                "{0},{1},{2};{3}",
                nodeAddress,
                setCode,
                parameterAddress,
                comment
            ));
        }

        private static int getNodeAddressForEntry(IParameterListEntry parameter, Dictionary<int, ImExportMappingInformation> mapping)
        {
            if (!(parameter is IDefaultParameterListEntry))
            {
                return -1;
            }

            // A device reference that is absent or not handled throws, so callers must first
            // filter entries with the same mapping, as WR5File.FromParameterlistObject does.
            if (!mapping.ContainsKey(parameter.DeviceReference) || !mapping[parameter.DeviceReference].IsHandled)
            {
                throw new ArgumentException("Device-Reference was not selected: " + parameter.DeviceReference);
            }
            return mapping[parameter.DeviceReference].MappedToAddress;
        }

        private static int getParameterAddressForEntry(IParameterListEntry entry)
        {
            IDefaultParameterListEntry dEntry = entry as IDefaultParameterListEntry;
            if (dEntry != null)
            {
                // The address comes from the XML parameter description, not from the entry itself.
                return dEntry.ListParameter.XML_Parameter.Address;
            }            
            if (entry is IEmptyLineParameterListEntry || entry is IDelayParameterListEntry)
            {
                return -1;
            }
            throw new ArgumentException("Invalid type: " + entry.GetType());
        }

        /// <summary>
        /// Convert the comment into lines
        /// </summary>
        /// <param name="comment"></param>
        /// <returns></returns>
        public static IEnumerable<WR5Line> FromComment(string comment)
        {
            int count = 0;
            // Each comment part becomes a ';' line, which GetLineType classifies as GlobalComment.
            foreach (string commentPart in comment.Split(new string[] { "\n\r", "\r\n", "\r", "\n" }, StringSplitOptions.None))
            {
                count++;
                yield return new WR5Line(";" + commentPart);
            }

            if (count == 0)
            {
                yield return new WR5Line(";");
            }
        }

		/// <summary>
		/// Get the type of the entry
		/// </summary>
		/// <returns>Type of the entry</returns>
		public WR5LineType GetLineType()
		{
			if (string.IsNullOrEmpty(_content))
			{
				return WR5LineType.None;
			}
			// This prefix must be tested before the plain ';' check, because these lines also
			// start with ';' and would otherwise be merged into the global comment.
			if (_content.StartsWith(";#COLWIDTH_"))
			{
				return WR5LineType.ColumnWidth;
			}
			if (_content.StartsWith(";"))
			{
				return WR5LineType.GlobalComment;
			}

			int nodeAddress = -1;
            int parameterAddress = -1;
            // Both address fields must parse; a failure makes the line Invalid instead of
            // throwing.
            try
			{
				nodeAddress = GetNodeAddress();
				parameterAddress = GetParameterAddress();
			}
			catch (FormatException)
			{
				return WR5LineType.Invalid;
			}
			catch (ArgumentNullException)
			{
				return WR5LineType.Invalid;
			}
			catch (OverflowException)
			{
				return WR5LineType.Invalid;
			}

			// A node address of -1 or any negative parameter address marks a blank line, matching
			// what FromParameter writes. Other negative node addresses, such as -2, still count as
			// parameter entries.
			if (nodeAddress == -1 || parameterAddress < 0)
			{
				return WR5LineType.BlankLine;
			}

			return WR5LineType.ParameterEntry;
		}

		/// <summary>
		/// Get the node-address
		/// </summary>
		/// <returns></returns>
		public int GetNodeAddress()
		{
			string content = getNodeAddressString();
			return int.Parse(content);
		}

		
		/// <summary>
		/// Get the IParameterListEntry for this line
		/// </summary>
        /// <param name="mapping">Defines mapping for reference to actual device</param>
		/// <returns>IParameterListEntry if this line contains a parameter</returns>
		public IParameterListEntry GetParameter(Dictionary<int, ImExportMappingInformation> mapping)
		{
			WR5LineType lineType = GetLineType();
			switch (lineType)
			{
				case WR5LineType.ParameterEntry:
					int nodeAddress = GetNodeAddress();
					if (!mapping.ContainsKey(nodeAddress) || !mapping[nodeAddress].IsHandled)
					{
						throw new InvalidOperationException("This node-address was not selected!");
					}

					// DeviceReference is the node-address mapped by the caller of this function
					ushort deviceReference = (ushort)mapping[nodeAddress].MappedToAddress;
					// Config ids are resolved for the mapped device. For example, node address 3
					// mapped to 7 looks up the configs of device reference 7.
					int devCfgId = ObjectAndDeviceTreeHelper.GetCfgIdForDeviceReference(deviceReference);
					int opCfgId = ObjectAndDeviceTreeHelper.GetOperatorCfgIdForDeviceReference(deviceReference);

					int parameterAddress = this.GetParameterAddress();
					IXML_ParameterViewModel parameter;
					// The operator config is used when its id is above 0 and it defines the
					// address; otherwise the device config is used.
					if (opCfgId > 0 && ParameterModelUtilities.GetDeviceInfo(opCfgId).Parameters.Any(p => p.Address == parameterAddress))
					{
						parameter = ParameterModelUtilities.GetDeviceInfo(opCfgId).GetParameter(parameterAddress);
					}
					else
					{
						parameter = ParameterModelUtilities.GetDeviceInfo(devCfgId).GetParameter(parameterAddress);
					}

					IDefaultParameterListEntry entry = ParameterListUtilities.CreateParameterEntry(
						parameter,
						deviceReference,
						this.GetComment()
					);
					// An indirect set gives 512, an active set gives 256, and otherwise the direct
					// set code is used. CANopen mode is switched off because WR5 has no mode
					// field.
					entry.SetCode = (IsIndirectSet()) ? 512 : ((IsActiveSet()) ? 256 : GetDirectSetCode());
					entry.UseCANopenMode = false;
					// The format holds no value, so the entry starts from the parameter's default
					// value, cast to int.
					entry.OfflineValue = (int)parameter.DefaultValue;
					return entry;
					
				case WR5LineType.BlankLine:
					return ParameterListUtilities.CreateEmptyLineEntry(GetComment());

				default:
					throw new InvalidOperationException(
						"Conversion to 'IKEBListParameter' not possible for line of type " + GetLineType());
			}
		}

		private string getNodeAddressString()
		{
			return getContentPart(COLUMN_INDEX_NODEADDRESS);
		}

        protected override string getSetCodeString()
        {
            return getContentPart(COLUMN_INDEX_SETCODE);
        }

		/// <summary>
		/// These overrides give the base class the WR5 positions of the set-code and
		/// parameter-address fields.
		/// </summary>
		protected override string getParameterAddressString()
		{
			return getContentPart(COLUMN_INDEX_ADDRESS);
		}
	}
}
