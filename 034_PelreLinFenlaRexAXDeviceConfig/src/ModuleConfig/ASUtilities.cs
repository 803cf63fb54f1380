using System;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.AXDeviceConfig.ModuleConfig
{
	/// <summary>
	/// Parameter ids and type names for the AS module's connector, and the helpers that rebuild its
	/// I/O parameters in a different data type.
	/// </summary>
	internal static class ASUtilities
	{
		internal static readonly int FORMATID = 1;
		internal static readonly int INPUTPARAID = 1000;
		internal static readonly int OUTPUTPARAID = 2000;
		internal static readonly int SCALERANGESTRUCT = 2;
		internal static readonly int CONNECTORID = 2;
		private static readonly string ERRORCODE = "ErrorCodeValue";
		private static readonly string SCALERANGE = "local:ScaleRangeStruct";
		private static readonly string INPUTDATAEXCHANGE = "local:InputDataExchange";
		private static readonly string FLOATINPUTDATAEXCHANGE = "local:FloatInputDataExchange";
		private static readonly string OUTPUTDATAEXCHANGE = "local:OutputDataExchange";
		private static readonly string FLOATOUTPUTDATAEXCHANGE = "local:FloatOutputDataExchange";
		/// <summary>
		/// Only the exact value "0" selects the integer types; any other format value selects the
		/// float types.
		/// </summary>
		private static readonly string Integer = "0";
		/// <summary>
		/// Range searched for a temporary id while a parameter is being replaced: 10000 up to, but
		/// not including, 11000.
		/// </summary>
		private static readonly int FREE_PARA_ID = 10000;
		private static readonly int MAX_FREE_PARA_ID = 11000;

		/// <summary>
		/// The function will change the AS input/output variables between float and integer.
		/// If the variable type is float, the IOMapping type will be changed and range will be disabled. 
		/// </summary>
		/// <param name="value">The format.</param>
		/// <param name="deviceObject">The device object.</param>
		/// <returns>True if update device successfully</returns>
		internal static bool ConvertByFormat(string value, IDeviceObject deviceObject)
		{
			foreach (var subObj in deviceObject.Connectors)
			{
				if (subObj is IConnector con && con.ConnectorId == CONNECTORID)
				{
					var paraSet = con.HostParameterSet;
					// The input parameter is rebuilt only when it has elements besides the error
					// code, while the output parameter is always rebuilt.
					if (NeedUpdateInputIOMapping(paraSet))
					{
						var inputDataExchange = value == Integer ? INPUTDATAEXCHANGE : FLOATINPUTDATAEXCHANGE;
						if (!UpdateIOMapping(paraSet, INPUTPARAID, inputDataExchange))
						{
							return false;
						}
					}

					var outputDataExchange = value == Integer ? OUTPUTDATAEXCHANGE : FLOATOUTPUTDATAEXCHANGE;
					if (!UpdateIOMapping(paraSet, OUTPUTPARAID, outputDataExchange))
					{
						return false;
					}

					// In integer format the scale range gets no access right and so is disabled;
					// in float format it becomes read/write.
					AccessRight disableAccessRight = value == Integer ? AccessRight.None : AccessRight.ReadWrite;
					UpdateScaleRange(paraSet, disableAccessRight);
				}
			}

			return true;
		}

		/// <summary>
		/// Checks whether the input parameter holds sub elements other than the error code.
		/// </summary>
		/// <param name="paraSet">The parameter set.</param>
		/// <returns>True if the AS input parameter has a sub element other than the error code</returns>
		private static bool NeedUpdateInputIOMapping(IParameterSet paraSet)
		{
			var paraInput = paraSet.GetParameter(INPUTPARAID);
			if (paraInput == null)
			{
				return false;
			}

			foreach (var obj in paraInput.SubElements)
			{
				if(obj is IDataElement12 ele
					&& !ele.Identifier.Equals(ERRORCODE, StringComparison.OrdinalIgnoreCase))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// To convert the parameter, the current parameter should be moved to a free parameter id,
		/// then a parameter with target type is created and paramter value will be copied.
		/// </summary>
		/// <param name="paraSet">The parameter set.</param>
		/// <param name="paraId">The parameter identifier.</param>
		/// <param name="stType">Type of the st.</param>
		/// <returns>True if successfully updated the device object</returns>
		private static bool UpdateIOMapping(IParameterSet paraSet, long paraId, string stType)
		{
			// A missing parameter, or a lack of free ids, is not treated as a failure, so the
			// remaining conversion still runs.
			var paraInput = paraSet.GetParameter(paraId) as IParameter10;
			if (paraInput == null)
			{
				return true;
			}

			if (!GetFreeParameterId(paraSet, out int freeParaId))
			{
				return true;
			}

			// The old parameter is moved aside first so that the new one can take over its id.
			paraInput.SetParameterId(freeParaId);
			IParameter newParaInput = null;
			try
			{
				newParaInput = paraSet.AddParameter(paraId, paraInput.VisibleName, paraInput.GetAccessRight(true),
							paraInput.GetAccessRight(false), paraInput.ChannelType, stType);
			}
			catch(ArgumentException ex)
			{
				System.Diagnostics.Trace.WriteLine(ex.Message);
				// If AddParameter throws, the old parameter gets its id back and the set stays as
				// it was.
				paraInput.SetParameterId(paraId);
				return false;
			}

			if (newParaInput == null || paraInput.SubElements == null)
			{
				paraInput.SetParameterId(paraId);
				return true;
			}

			// Removing the old parameter from the set still leaves its sub-elements readable, so
			// their mappings can be copied afterwards.
			paraSet.RemoveParameter(freeParaId);
			// Mappings are copied by index, which assumes the new type has at least as many
			// sub-elements as the old one.
			for (int mainindex = 0; mainindex < paraInput.SubElements.Count; mainindex++)
			{
				for (int subindex = 0; subindex < paraInput.SubElements[mainindex].IoMapping.VariableMappings.Count; subindex++)
				{
					string varName = paraInput.SubElements[mainindex].IoMapping.VariableMappings[subindex].Variable;
					bool createVar = paraInput.SubElements[mainindex].IoMapping.VariableMappings[subindex].CreateVariable;
					newParaInput.SubElements[mainindex].IoMapping.VariableMappings.AddMapping(varName, createVar);
				}
			}

			return true;
		}

		/// <summary>
		/// Gets the free parameter identifier.
		/// </summary>
		/// <param name="paraSet">The parameter set.</param>
		/// <param name="paraId">Output - The parameter identifier.</param>
		private static bool GetFreeParameterId(IParameterSet paraSet, out int paraId)
		{
			paraId = FREE_PARA_ID;
			// Steps upward from 10000 until an id is unused; if ids 10000 to 10999 are all taken,
			// the search fails.
			for (var param = paraSet.GetParameter(paraId) as IParameter10;
			     param != null && paraId < MAX_FREE_PARA_ID;
			     param = paraSet.GetParameter(paraId) as IParameter10)
			{
				paraId++;
			}

			return paraId < MAX_FREE_PARA_ID;
		}

		/// <summary>
		/// Updates the access right of the scale range parameter for offline and online mode.
		/// </summary>
		/// <param name="paraSet">The parameter set.</param>
		/// <param name="right">Access right - AccessRight.None or AccessRight.ReadWrite</param>
		private static void UpdateScaleRange(IParameterSet paraSet, AccessRight right)
		{
			if (paraSet == null)
			{
				return;
			}

			foreach (var obj in paraSet)
			{
				if (obj is IParameter20 param && param.ParamType.Equals(SCALERANGE, StringComparison.OrdinalIgnoreCase))
				{
					// Both the offline and online access rights are set, and only the first
					// scale-range parameter is changed.
					param.SetAccessRight(false, right);
					param.SetAccessRight(true, right);
					break;
				}
			}
		}
	}
}
