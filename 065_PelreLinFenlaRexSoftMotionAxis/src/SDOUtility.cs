using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.SoftMotionAxis {
	public static partial class SDOUtility {
		/// <summary>
		/// Gets the SDO value.
		/// </summary>
		/// <param name="connector">The connector.</param>
		/// <param name="index">The index.</param>
		/// <param name="subIndex">The sub-index.</param>
		/// <returns>SDO value</returns>
		public static string GetSDOValue(IConnector connector, ushort index, byte subIndex) {
			// An empty string means no matching entry was found; an entry with an empty value
			// reads as "0".
			var strRetVal = string.Empty;
			var sdoParam = FindSDOValueElement(connector, index, subIndex);

			if (sdoParam != null) {
				var conv = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

				if (string.IsNullOrEmpty(sdoParam.Value)) {
					strRetVal = "0";
				} else {
					conv.GetInteger(sdoParam.Value, out var value, out _);
					strRetVal = value.ToString();
				}
			}

			return strRetVal;
		}

		/// <summary>
		/// Sets the SDO value.
		/// </summary>
		/// <param name="connector">The connector.</param>
		/// <param name="index">The index.</param>
		/// <param name="subIndex">The sub-index.</param>
		/// <param name="value">The value.</param>
		public static void SetSDOValue(IConnector connector, ushort index, byte subIndex, string value) {
			var sdoParam = FindSDOValueElement(connector, index, subIndex);
			if (sdoParam != null) {
				sdoParam.Value = value;
			}
		}

		/// <summary>
		/// Gets the parameter ids.
		/// </summary>
		/// <param name="connector">The connector.</param>
		/// <param name="index">The index.</param>
		/// <param name="subIndex">The sub-index.</param>
		/// <returns>IList{System.Int64}</returns>
		public static IList<long> GetParameterIds(IConnector connector, ushort index, byte subIndex) {
			var parameterList = new List<long>();
			// Every parameter in the set is checked, not only those in the SDO id range.
			if (connector == null || connector.HostParameterSet == null) {
				return parameterList;
			}

			foreach (var obj in connector.HostParameterSet) {
				var parameter = obj as IParameter;
				if (parameter == null) {
					continue;
				}
				var indexElement = parameter.SubElements["Index"];
				var subIndexElement = parameter.SubElements["Subindex"];

				if (IsTargetSDOParam(indexElement, subIndexElement, index, subIndex) && !parameterList.Contains(parameter.Id)) {
					parameterList.Add(parameter.Id);
				}
			}

			return parameterList;
		}

		/// <summary>
		/// Finds the SDO value data element.
		/// </summary>
		/// <param name="connector">The connector.</param>
		/// <param name="index">The index.</param>
		/// <param name="subIndex">The sub-index.</param>
		/// <returns>IDataElement</returns>
		public static IDataElement FindSDOValueElement(IConnector connector, ushort index, byte subIndex) {
			// Null when there is no matching entry or it has no Value sub-element.
			return FindSDOParameter(connector, index, subIndex)?.SubElements["Value"];
		}

		/// <summary>
		/// Finds the SDO parameter.
		/// </summary>
		/// <param name="connector">The connector.</param>
		/// <param name="index">The index.</param>
		/// <param name="subIndex">The sub-index.</param>
		/// <returns>IParameter</returns>
		public static IDataElement FindSDOParameter(IConnector connector, ushort index, byte subIndex) {

			// When several entries share an index and sub-index, the highest id is used.
			var param = GetParameterIds(connector, index, subIndex)
				.OrderByDescending(item => item);
			if (!param.Any()) {
				return null;
			}

			var paramId = param.First();
			var parameter = connector?.HostParameterSet.GetParameter(paramId);

			return parameter;
		}

		/// <summary>
		/// Determines whether ID already defined in list.
		/// </summary>
		/// <param name="connector">The connector.</param>
		/// <param name="id">The ID.</param>
		/// <param name="index">The index.</param>
		/// <param name="subIndex">The sub-index.</param>
		/// <returns>IDataElement</returns>
		public static bool SdoDefined(IConnector connector, long id, ushort index, byte subIndex) {
			if (connector == null) {
				return false;
			}

			// Throws if id is not in the set; only a null connector gives false.
			var indexElement = connector.HostParameterSet.GetParameter(id).SubElements["Index"];
			var subIndexElement = connector.HostParameterSet.GetParameter(id).SubElements["Subindex"];

			return IsTargetSDOParam(indexElement, subIndexElement, index, subIndex);
		}

		private static bool IsTargetSDOParam(IDataElement indexElement, IDataElement subIndexElement, ushort index, byte subIndex) {
			if (indexElement == null || subIndexElement == null) {
				return false;
			}

			var conv = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

			string strIndex, strSubIndex;

			// Unreadable literals count as no match, but a value outside the ushort or byte range
			// still throws in the parses below.
			try {
				conv.GetInteger(indexElement.Value, out var obj, out _);
				strIndex = obj.ToString();
				conv.GetInteger(subIndexElement.Value, out obj, out _);
				strSubIndex = obj.ToString();
			} catch (Exception) {
				return false;
			}

			if (ushort.Parse(strIndex, CultureInfo.InvariantCulture).Equals(index)) {
				return (byte.Parse(strSubIndex, CultureInfo.InvariantCulture).Equals(subIndex));
			}

			return false;
		}
	}
}
