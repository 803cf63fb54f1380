using PELTELOR.ElreVia.CodeMeter;

namespace PELTELOR.ElreVia.Store
{
	/// <summary>A licence container in the dongle box of the install dialog.</summary>
	internal class DongleItem
	{
		public DongleItem(CodeMeterDongleInfo dongleInfo)
		{
			DongleInfo = dongleInfo;
		}

		public CodeMeterDongleInfo DongleInfo { get; private set; }

		public override string ToString()
		{
			return DongleInfo.DisplayName + " (" + DongleInfo.SerialNumber + ")";
		}
	}
}
