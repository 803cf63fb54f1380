namespace PELTELOR.ElreVia.Store
{
	/// <summary>
	/// A product of the licence ticket table shown after an order: its licence ticket, name and
	/// download link. The install dialog lists it by name.
	/// </summary>
	public class Product
	{
		public Product(string stLicenseTicket, string stName, string stUrl)
		{
			LicenseTicket = stLicenseTicket;
			Name = stName;
			URL = stUrl;
		}

		public string LicenseTicket { get; private set; }

		public string Name { get; private set; }

		public string URL { get; private set; }

		public override string ToString()
		{
			return Name;
		}
	}
}
