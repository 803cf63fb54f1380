using ALDARIO.Combivis.Base.ParameterList.ImExport.LegacyFormats.Base;
using ALDARIO.Combivis.Utilities;
using static ALDARIO.Combivis.Utilities.ALDARIOUtilities;
using ALDARIO.Combivis.ParameterModel.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace ALDARIO.Combivis.Base.ParameterList.ImExport.LegacyFormats.DW5
{
	/// <summary>
	/// Represents a DW5 file as it is used in older versions of Combivis
	/// </summary>
	public class DW5File : CV5File<DW5Line>
	{
        /// <summary>
        /// Create a DW5 File with the given lines as content
        /// </summary>
        /// <param name="lines"></param>
		public DW5File(IEnumerable<DW5Line> lines) : base(lines)
		{
		}

        /// <summary>
        /// Create a DW5 File with the given lines as content
        /// </summary>
        /// <param name="lines"></param>
        public DW5File(IEnumerable<string> lines)
            : base(lines)
        {
        }

        /// <summary>
        /// Static constructor (from file)
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static DW5File FromFile(string filePath)
        {
            using (FileStream fileStream = File.OpenRead(filePath))
            {
                return DW5File.FromStream(fileStream, false);
            }
        }

        /// <summary>
        /// Static constructor (from stream)
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="disposeStream"></param>
        /// <returns></returns>
        public static DW5File FromStream(Stream stream, bool disposeStream)
        {
            try
            {
                return new DW5File(
                    ALDARIOAlgorithms.ReadLinesFromStream(stream, Encoding.Default)
                );
            }
            finally
            {
                if (disposeStream)
                {
                    stream.Dispose();
                }
            }
        }

		/// <summary>
		/// Static constructor (from parameterlist view model)
		/// </summary>
		/// <param name="listViewModel"></param>
        /// <param name="deviceReference">The device reference to export (other devices are filtered out)</param>
		/// <returns></returns>
		public static DW5File FromParameterlistObject(IParameterList listViewModel, ushort deviceReference)
		{
			List<DW5Line> lines = new List<DW5Line>();
			lines.AddRange(DW5Line.FromComment(listViewModel.Comment));

            // Exported only when positive; on import a missing id line reads back as -1.
            int deviceConfigId = ObjectAndDeviceTreeHelper.GetCfgIdForDeviceReference(deviceReference);
            int operatorConfigId = ObjectAndDeviceTreeHelper.GetOperatorCfgIdForDeviceReference(deviceReference);           

            if (deviceConfigId > 0)
            {
                lines.Add(DW5Line.FromDeviceConfigId(deviceConfigId));
            }

            if (operatorConfigId > 0)
            {
                lines.Add(DW5Line.FromOperatorConfigId(operatorConfigId));
            }

            // Non-parameter entries such as blank lines and delays are always kept; parameters are
            // kept only for this device.
            lines.AddRange(
                listViewModel.Entries.Where(p => p.Type != SpecialListParameterType.Parameter || p.DeviceReference == deviceReference).ToList().
                ConvertAll<DW5Line>(p => DW5Line.FromParameterListEntry(p))
            );
			return new DW5File(lines);
		}

         /// <summary>
        /// Get the inverter config-id
        /// </summary>
        /// <returns></returns>
        public int GetInverterConfigId()
        {
            // Only the first matching line counts; any later id lines are ignored.
            DW5Line line = _lines.Find(l => l.GetLineType() == DW5LineType.InverterSoftwareId);
            if (line == null)
            {
                return -1;
            }
            return line.GetValue();
        }

        /// <summary>
        /// Get the operator config-id
        /// </summary>
        /// <returns></returns>
        public int GetOperatorConfigId()
        {
            DW5Line line = _lines.Find(l => l.GetLineType() == DW5LineType.OperatorSoftwareId);
            if (line == null)
            {
                return -1;
            }
            return line.GetValue();
        }

		/// <summary>
		/// Gets all columns found in the file
		/// </summary>
		/// <returns></returns>
		public List<int> GetColumnWidths()
		{
			// Sorted by column index; duplicate indexes keep the first width, so the returned list
			// is in column order.
			SortedDictionary<int, int> dictionary = new SortedDictionary<int, int>();
			IEnumerable<DW5Line> lines = _lines.Where(
                l => l.GetLineType() == DW5LineType.ColumnFormat);
			foreach (DW5Line line in lines)
			{
				// For column format lines, column 0, which is normally the parameter address,
				// holds the column index.
				int index = line.GetParameterAddress();
				int width = line.GetValue();
				if (!dictionary.ContainsKey(index))
				{
					dictionary.Add(index, width);
				}
			}
			return dictionary.Values.ToList<int>();
		}

        /// <summary>
        /// Gets all relevant entries in the file
        /// </summary>
        /// <param name="deviceReference"></param>
        /// <returns></returns>
        public List<IParameterListEntry> GetParameters(ushort deviceReference)
        {
            int deviceConfigId = ObjectAndDeviceTreeHelper.GetCfgIdForDeviceReference(deviceReference);
            int operatorConfigId = ObjectAndDeviceTreeHelper.GetOperatorCfgIdForDeviceReference(deviceReference);
            // Every kept line is converted, so an address that no configuration knows fails here.
            return _lines
                .Where(l =>
                {
                    DW5LineType lineType = l.GetLineType();
                    return lineType == DW5LineType.ParameterEntry || lineType == DW5LineType.BlankLine || lineType == DW5LineType.PauseUserInput;
                })
                .ToList()
                .ConvertAll<IParameterListEntry>(l =>l.GetParameterListEntry(deviceReference, deviceConfigId, operatorConfigId)
            );
        }

        /// <summary>
        /// Converts the file back into entites of the provided ParamterList bl object
        /// </summary>
        /// <param name="parameterListObject">Destination param list object</param>
        /// <param name="deviceReference">The device reference we should use for the parameter list (other devices contained in the file will be ignored)</param>
        /// <param name="replaceExistingContents">If false, the new parameters will be appended to the existing contents</param>
        public void ApplyContentsToListObject(IPelteVia parameterListObject, ushort deviceReference, bool replaceExistingContents)
        {
            IParameterList viewModel = parameterListObject.GetViewModel();
            if (replaceExistingContents)
            {
                viewModel.Comment = string.Empty;
                viewModel.Entries.Clear();
                // Only when replacing are the destination ids reset; when appending the new ids
                // are added if they are missing.
                viewModel.ValidDestinationConfigIDs.Clear();
            }

            viewModel.Comment += GetGlobalComment();
            foreach (IParameterListEntry parameter in GetParameters(deviceReference))
            {
                viewModel.Entries.Add(parameter);
            }

            int inverterConfigId = GetInverterConfigId();
            int operatorConfigId = GetOperatorConfigId();

            if (inverterConfigId > 0 && !viewModel.ValidDestinationConfigIDs.Contains(inverterConfigId))
            {
                viewModel.ValidDestinationConfigIDs.Add(inverterConfigId);
            }
            if (operatorConfigId > 0 && !viewModel.ValidDestinationConfigIDs.Contains(operatorConfigId))
            {
                viewModel.ValidDestinationConfigIDs.Add(operatorConfigId);
            }
        
        }

		protected override IEnumerable<DW5Line> getGlobalCommentLines()
		{
			return _lines.Where(l => l.GetLineType() == DW5LineType.GlobalComment);
		}
	}
}
