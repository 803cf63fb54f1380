using System;
using System.Collections.Generic;
using ALDARIO.Combivis.Base.ParameterList.ImExport.LegacyFormats.Base;
using System.IO;
using System.Text;
using ALDARIO.Combivis.Utilities;
using ALDARIO.ParameterModel.ViewModel.Parameter;
using ALDARIO.Combivis.ParameterModel.Utilities;
using System.Linq;
using ALDARIO.Combivis.Base.ParameterList.Objects;

namespace ALDARIO.Combivis.Base.ParameterList.ImExport.LegacyFormats.WR5
{
	/// <summary>
	/// Present a XML5 (=newer version of the WR5) file
	/// </summary>
	public class WR5File : CV5File<WR5Line>
	{
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="lines"></param>
		public WR5File(IEnumerable<string> lines)
			: base(lines)
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="lines"></param>
		public WR5File(IEnumerable<WR5Line> lines)
			: base(lines)
		{
		}

        /// <summary>
        /// Static constructor (from file)
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static WR5File FromFile(string filePath)
        {
            // The using block owns the stream, so FromStream must not dispose it a second time.
            using (FileStream fileStream = System.IO.File.OpenRead(filePath))
            {
                return WR5File.FromStream(fileStream, false);
            }
        }

        /// <summary>
        /// Static constructor (from stream)
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="disposeStream"></param>
        /// <returns></returns>
        public static WR5File FromStream(Stream stream, bool disposeStream)
        {
            try
            {
                return new WR5File(
                    ALDARIOAlgorithms.ReadLinesFromStream(stream, Encoding.Default)
                );
            }
            finally
            {
                // Runs whether or not reading throws, so a caller passing true always loses the
                // stream.
                if (disposeStream)
                {
                    stream.Dispose();
                }
            }
        }

        /// <summary>
        /// Static constructor (from parameterlist view model)
        /// </summary>
        /// <param name="parameterListViewModel"></param>
        /// <param name="mappingInfo"></param>
        /// <returns></returns>
        public static WR5File FromParameterlistObject(IParameterList parameterListViewModel, Dictionary<int, ImExportMappingInformation> mappingInfo)
        {
            List<WR5Line> lines = new List<WR5Line>();
            lines.AddRange(WR5Line.CreateDefaultColumnWidthLines());
            lines.AddRange(WR5Line.FromComment(parameterListViewModel.Comment));
            // Keeps empty lines and only those parameter entries whose device reference is both
            // present in the mapping and handled; delay entries are always dropped.
            Func<IParameterListEntry, bool> lambda = (p) =>
            {
                IDefaultParameterListEntry defaultEntry = p as IDefaultParameterListEntry;
                return (p is IEmptyLineParameterListEntry)
                        || (defaultEntry != null && mappingInfo.ContainsKey(p.DeviceReference) && mappingInfo[p.DeviceReference].IsHandled);
            };
            // Order is preserved; column width lines come first, then the comment lines, then the
            // entries.
            lines.AddRange(parameterListViewModel.Entries.Where(lambda).ToList().ConvertAll<WR5Line>(
                    p => WR5Line.FromParameter(p, mappingInfo)));
            return new WR5File(lines);
        }

        /// <summary>
        /// Converts the file back into entites of the provided ParamterList bl object
        /// </summary>
        /// <param name="parameterListObject">Destination param list object</param>
        /// <param name="mapping">Defines mapping for node-addresses to actual devices</param>
        /// <param name="replaceExistingContents">If false, the new parameters will be appended to the existing contents</param>
        public void ApplyContentsToListObject(
            IPelteVia parameterListObject, 
            Dictionary<int, ImExportMappingInformation> mapping,
            bool replaceExistingContents)
        {
            IParameterList viewModel = parameterListObject.GetViewModel();
            if (replaceExistingContents)
            {
                // Only when replacing is the old comment cleared; otherwise the file comment is
                // appended directly with no separator.
                viewModel.Comment = string.Empty;
                viewModel.Entries.Clear();
            }

            viewModel.Comment += GetGlobalComment();
            foreach (IParameterListEntry parameter in GetParameters(mapping))
            {
                viewModel.Entries.Add(parameter);
            }
        }

		/// <summary>
		/// Gets the entries of all blank lines and of all parameter lines whose node-address is handled
		/// </summary>
		/// <param name="mapping">Defines mapping for node-addresses to actual devices</param>
		public IEnumerable<IParameterListEntry> GetParameters(Dictionary<int, ImExportMappingInformation> mapping)
		{
			// Parameter lines whose node address is missing from the mapping or not handled are
			// skipped silently, but comment, width and invalid lines are skipped too.
			IEnumerable<WR5Line> lines = _lines.Where(
                l => l.GetLineType() == WR5LineType.BlankLine || (l.GetLineType() == WR5LineType.ParameterEntry && mapping.ContainsKey(l.GetNodeAddress()) && mapping[l.GetNodeAddress()].IsHandled));
			foreach (WR5Line wr5Line in lines)
			{
				// Lazy; GetParameter runs only when the caller enumerates, so its exceptions
				// surface during enumeration.
				yield return wr5Line.GetParameter(mapping);
			}
		}

        /// <summary>
        /// Collects all different node-addresses in the file
        /// </summary>
        /// <returns></returns>
        public List<int> GetAllNodeAddresses()
        {
            List<int> connectedNodeAdresses = new List<int>();
            var lineList = _lines.Where(l => l.GetLineType() == WR5LineType.ParameterEntry);
            foreach (WR5Line wr5Line in lineList)
            {
                int nodeAddress = wr5Line.GetNodeAddress();
                // Keeps first-seen order with no duplicates; List.Contains makes this quadratic in
                // the number of entries.
                if (!connectedNodeAdresses.Contains(nodeAddress))
                {
                    connectedNodeAdresses.Add(nodeAddress);
                }
            }
            // An empty file, or one with only comments and blank lines, throws here rather than
            // returning an empty list.
            if (connectedNodeAdresses.Count == 0)
            {
                throw new InvalidOperationException("File does not contain valid parameters!");
            }
            return connectedNodeAdresses;
        }

		protected override IEnumerable<WR5Line> getGlobalCommentLines()
		{
			return _lines.Where(l => l.GetLineType() == WR5LineType.GlobalComment);
		}
	}
}
