/*
 * Checks PROFINET station names. Validate reports a name that is empty, malformed, or already used
 * by the controller, by another non-excluded slave or, with PLC redundancy, by the redundant
 * controller name. The static checks split a name at dots, test each label, and refuse names that
 * parse as an IP address or whose first label is port-NNN or port-NNN-NNNNN. CheckStationName
 * wants labels already in ASCII or punycode form, while CheckVisibleStationName tests each label's
 * ASCII form, so Unicode labels pass.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Net;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
	internal class StationNameValidator : Validator<string>
    {
		private readonly PNIOConfig config;
		private Guid objectGuid;

        internal StationNameValidator(Guid objectGuid, PNIOConfig pnConfig)
        {
			this.objectGuid = objectGuid;
			this.config = pnConfig;
        }

        internal override void Validate(string stationName, List<ValidationResult> validationResults)
        {
			// When the checked object is the controller, the master-name comparison is skipped
			// since that is its own name.
			bool isController = (this.objectGuid == config.guid);
			string stationNameMsg = string.Empty;
			if (string.IsNullOrEmpty(stationName))
			{
				stationNameMsg = PELTELOR.ElreVia.ProfinetIO.Config.Strings.ErrorStationNameEmpty;
			}
			else if(!CheckStationName(stationName))
			{
				stationNameMsg = PELTELOR.ElreVia.ProfinetIO.Config.Strings.ErrorStationName;
			}
			else
			{
				if (!isController && string.Compare(config.masterConfig.StationName, stationName, true, CultureInfo.InvariantCulture) == 0)
				{
					stationNameMsg = string.Format(PELTELOR.ElreVia.ProfinetIO.Config.ValidationRes.ErrorDuplicateStationName, config.deviceName);
				}
				else
				{
					foreach (var slave in config.slaveDevices)
					{
						// All comparisons ignore case; the object's own entry and excluded slaves
						// are skipped, and the first clash found is reported.
						if (slave.guid != this.objectGuid && slave.exclude == false && string.Compare(slave.slaveCom.StationName, stationName, true, CultureInfo.InvariantCulture) == 0)
						{
							stationNameMsg = string.Format(PELTELOR.ElreVia.ProfinetIO.Config.ValidationRes.ErrorDuplicateStationName, (slave as PNDevice).deviceName);
							break;
						}
					}
				}
				// At most one message is added; the redundant name is checked only when nothing
				// else clashed.
				if (string.IsNullOrEmpty(stationNameMsg))
				{
					if (config.IsPlcRedundancyActive && string.Compare(config.masterConfig.StationNameR, stationName, true, CultureInfo.InvariantCulture) == 0)
					{
						stationNameMsg = string.Format(PELTELOR.ElreVia.ProfinetIO.Config.ValidationRes.ErrorDuplicateStationNameR, config.deviceName);
					}
				}
			}

			if (!string.IsNullOrEmpty(stationNameMsg))
			{
				ValidationResult result = new ValidationResult(this.objectGuid, stationNameMsg, ValidationPos.StationName);
				validationResults.Add(result);
			}
        }

		internal static bool CheckStationName(string stationName)
		{
			try
			{
				// Both the name and its IdnMapping ASCII form must fit in 80 characters; GetAscii
				// throws on names it cannot convert, and the catch turns that into false.
				if (!string.IsNullOrEmpty(stationName) && stationName.Length <= 80)
				{
					IdnMapping encoding = new IdnMapping();
					string unicode = encoding.GetAscii(stationName);
					if(unicode.Length <= 80)
					{
						string[] labels = stationName.Split(new char[]{'.'});
						if (labels.Length > 0)
						{
							IPAddress ip;
							foreach (var label in labels)
							{
								if(!CheckLabel(label))
									return false;
							}

							if (!IPAddress.TryParse(stationName, out ip))
							{
								// no start with "port-xyz" or "port-xyz-abcde"
								Regex rgx = new Regex("^(port-([0-9]){3})$");
								// Only the first label is tested: 'port-001.plant' fails,
								// 'port-0012' passes.
								if (!rgx.IsMatch(labels[0]))
								{
									Regex rgx1 = new Regex("^(port-([0-9]){3}-([0-9]){5})$");
									if (!rgx1.IsMatch(labels[0]))
									{
										return true;
									}
								}
							}
						}
					}	
				}
			}
			catch (Exception)
			{
				return false;
			}
			
			return false;
		}

		/// <summary>
		/// Same steps as CheckStationName except the per-label test.
		/// </summary>
		internal static bool CheckVisibleStationName(string stationName)
		{
			try
			{
				if (!string.IsNullOrEmpty(stationName) && stationName.Length <= 80)
				{
					IdnMapping encoding = new IdnMapping();
					string unicode = encoding.GetAscii(stationName);
					if(unicode.Length <= 80)
					{
						string[] labels = stationName.Split(new char[]{'.'});
						if (labels.Length > 0)
						{
							IPAddress ip;
							foreach (var label in labels)
							{
								if(!CheckVisibleLabel(label))
									return false;
							}

							if (!IPAddress.TryParse(stationName, out ip))
							{
								// no start with "port-xyz" or "port-xyz-abcde"
								Regex rgx = new Regex("^(port-([0-9]){3})$");
								if (!rgx.IsMatch(labels[0]))
								{
									Regex rgx1 = new Regex("^(port-([0-9]){3}-([0-9]){5})$");
									if (!rgx1.IsMatch(labels[0]))
									{
										return true;
									}
								}
							}
						}
					}	
				}
			}
			catch (Exception)
			{
				return false;
			}
			
			return false;
		}


		/// <summary>
		/// A label starting with 'xn--' is taken as punycode: it may hold the double hyphen, must
		/// be 5 to 59 characters, and its decoded form must not start or end with a hyphen or
		/// contain a double hyphen. Other labels need 1 to 63 letters, digits or hyphens without a
		/// double hyphen. GetUnicode may throw; the callers' catch handles it.
		/// </summary>
		private static bool CheckLabel(string label)
		{
			if (!string.IsNullOrEmpty(label) && !label.StartsWith("-") && !label.EndsWith("-"))
			{
				bool punyCode = label.StartsWith("xn--");
				if (punyCode)
				{
					if(label.Length > 4)
					{
						string punyCodeText = label.Substring(4);
						IdnMapping encoding = new IdnMapping();
						string unicode = encoding.GetUnicode(label);
						if (!unicode.StartsWith("-") && !unicode.EndsWith("-") && !unicode.Contains("--") && punyCodeText.Length >= 1 && label.Length <= 59)
						{
							Regex rgx0 = new Regex("^(?:[a-zA-Z0-9-]){1,63}$");
							if (rgx0.IsMatch(label))
							{
								return true;
							}
						}
					}
				}
				else
				{
					if (!label.Contains("--"))
					{
						if (label.Length >= 1 && label.Length <= 63)
						{
							Regex rgx = new Regex("^(?:[a-zA-Z0-9-]){1,63}$");
							if (rgx.IsMatch(label))
							{
								return true;
							}
						}
					}			
				}
			}
			return false;
		}

		private static bool CheckVisibleLabel(string label)
		{
			// Hyphen rules apply to the label as entered, length and character rules to its
			// punycode form, so a label with umlauts passes once GetAscii yields an 'xn--' label
			// of at most 63 characters.
			if (!string.IsNullOrEmpty(label) && !label.StartsWith("-") && !label.EndsWith("-") && !label.Contains("--"))
			{
				IdnMapping encoding = new IdnMapping();
				string punyCode = encoding.GetAscii(label);

				if (punyCode.Length >= 1 && punyCode.Length <= 63)
				{
					Regex rgx = new Regex("^(?:[a-zA-Z0-9-]){1,63}$");
					if (rgx.IsMatch(punyCode))
					{
						return true;
					}
				}			
			}
			return false;
		}
    }
}
