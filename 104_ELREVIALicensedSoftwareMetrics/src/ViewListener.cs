/*
 * Interface through which the page forwards view events to the controller, plus the license kinds
 * the device can report.
 */
using System;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.DeviceCommunicationEditor;

namespace ELREVIA.LicensedSoftwareMetrics
{
	public interface ILicensedSoftwareMetricsViewListener
	{
		void Initialize(int iProjectHandle, Guid gdDevice, IDeviceCommunicationEditor devCommEd);
		void ReadLicensesFromDevice();
		void PresentationLayerDestroyed();
	}

	internal enum EKindOfLicense
	{
		/// <summary>
		/// Used when nothing has been read or the display is reset.
		/// </summary>
		Undefined,
		Full,
		Basic,
	}
}
