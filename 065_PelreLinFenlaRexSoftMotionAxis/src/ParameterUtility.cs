using System;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.SoftMotionAxis {
	public static class ParameterUtility {
		/// <summary>
		/// Gets the string value.
		/// </summary>
		/// <param name="connector">The connector.</param>
		/// <param name="paramId">The parameter id.</param>
		/// <returns>the string value of the parameter</returns>
		/// <exception cref="System.ArgumentNullException">connector</exception>
		public static string GetStringValue(IConnector connector, long paramId) {
			if (connector == null) {
				throw new ArgumentNullException(nameof(connector));
			}

			// A missing parameter and an empty value both give an empty string.
			var param = connector.HostParameterSet.GetParameter(paramId);
			if (param == null) {
				return string.Empty;
			}

			if (string.IsNullOrEmpty(param.Value)) {
				return string.Empty;
			}

			// A value that is not an integer literal throws from the converter.
			return Utility.ConvertFromIECValue(param.Value);
		}

		/// <summary>
		/// Determines whether the parameter exist in the connector.
		/// </summary>
		/// <param name="connector">The connector.</param>
		/// <param name="paramId">The parameter id.</param>
		/// <returns>
		///   <c>true</c> if exist; otherwise, <c>false</c>.
		/// </returns>
		/// <exception cref="System.ArgumentNullException">connector</exception>
		public static bool ContainsParameter(IConnector connector, long paramId) {
			if (connector == null) {
				throw new ArgumentNullException(nameof(connector));
			}

			return connector.HostParameterSet.GetParameter(paramId) != null;
		}

		/// <summary>
		/// Sets the parameter value.
		/// </summary>
		/// <param name="connector">The connector.</param>
		/// <param name="parameterId">The parameter id.</param>
		/// <param name="value">The value.</param>
		/// <exception cref="System.ArgumentNullException">connector</exception>
		public static void SetParameterValue(IConnector connector, long parameterId, string value) {
			if (connector == null) {
				throw new ArgumentNullException(nameof(connector));
			}

			// Throws NullReferenceException if the parameter id is not in the set.
			connector.HostParameterSet.GetParameter(parameterId).Value = value;
		}

		/// <summary>
		/// Gets the parameter value.
		/// </summary>
		/// <param name="connector">The connector.</param>
		/// <param name="parameterId">The parameter id.</param>
		/// <returns>parameter value</returns>
		/// <exception cref="System.ArgumentNullException">connector</exception>
		public static string GetParameterValue(IConnector connector, long parameterId) {
			if (connector == null) {
				throw new ArgumentNullException(nameof(connector));
			}

			// Null when the parameter is missing, unlike GetStringValue, which returns an empty
			// string.
			return connector.HostParameterSet.GetParameter(parameterId)?.Value;
		}

		/// <summary>
		/// Sets the parameter access right.
		/// </summary>
		/// <param name="connector">The connector.</param>
		/// <param name="parameterId">The parameter id.</param>
		/// <param name="access">The access.</param>
		/// <exception cref="System.ArgumentNullException">connector</exception>
		public static void SetParameterAccessRight(IConnector connector, long parameterId, AccessRight access) {
			SetParameterAccessRight(connector, parameterId, access, false);
		}


		/// <summary>
		/// Sets the parameter access right.
		/// </summary>
		/// <param name="connector">The connector.</param>
		/// <param name="parameterId">The parameter id.</param>
		/// <param name="access">The access.</param>
		/// <param name="bOnline">The bOnline.</param> 
		/// <exception cref="System.ArgumentNullException">connector</exception>
		public static void SetParameterAccessRight(IConnector connector, long parameterId, AccessRight access, bool bOnline) {
			if (connector == null) {
				throw new ArgumentNullException(nameof(connector));
			}

			// Parameters that are not IDataElement8, or are missing, are skipped silently.
			var elem = connector.HostParameterSet.GetParameter(parameterId) as IDataElement8;
			if (elem == null) {
				return;
			}

			elem.SetAccessRight(bOnline, access);
		}
	}
}
