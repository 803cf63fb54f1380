/*
 * Keeps the parameter search settings as named options through OptionHelper. These are the search
 * flags, the serialized search strings, the search range and which search fields are switched on.
 * Every getter reads the stored option with a default and every setter writes it at once, so the
 * instance itself holds no state.
 */
using ALDARIO.Combivis.ParameterModel.Utilities;
using System;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using static ALDARIO.Combivis.Options.OptionAccess;
using ALDARIO.Combivis.Options.Base;


namespace ALDARIO.Combivis.Options.ParameterSearch
{
    [TypeGuid("{1BBD079E-0A3F-4131-8EB8-861E37B28D79}")]
    public class ParameterSearchOptions : IParameterSearchOptions
    {
        /// <summary>
        /// Reads 0 when the option has never been stored.
        /// </summary>
        public int SearchOptions
        {
            get { return OptionHelper.GetALDARIOOption<int>("ParameterSearchSearchOptions", 0); }
            set { OptionHelper.SetALDARIOOption<int>("ParameterSearchSearchOptions", value); }
        }

        public string SearchStringsXMLSerialized
        {
            get
            {
                return OptionHelper.GetALDARIOOption("ParameterSearchSearchStringsXMLSerialized", string.Empty);
            }
            set
            {
                OptionHelper.SetALDARIOOption("ParameterSearchSearchStringsXMLSerialized", value);
            }
        }

        public ParameterSearchRange SearchRange
        {
            get
            {
                // When nothing is stored, the default 0 is cast to the enum. If reading or casting
                // throws, the getter returns PROJECT_ALL instead.
                try
                {
                    return (ParameterSearchRange)OptionHelper.GetALDARIOOption("ParameterSearchSearchRange", 0);
                }
                catch (Exception)
                {
                    return ParameterSearchRange.PROJECT_ALL;
                }
            }
            set
            {
                // The range is stored as its int value, so the getter's cast turns it back into
                // the same enum member.
                OptionHelper.SetALDARIOOption("ParameterSearchSearchRange", (int)value);
            }
        }
        /// <summary>
        /// Only the name field defaults to true, so without stored settings a search looks at
        /// parameter names only.
        /// </summary>
        public bool ParameterNameSearchFieldActive
        {
            get { return OptionHelper.GetALDARIOOption("ParameterSearchParameterNameSearchFieldActive", true); }
            set { OptionHelper.SetALDARIOOption("ParameterSearchParameterNameSearchFieldActive", value); }
        }

        public bool IDTextSearchFieldActive
        {
            get { return OptionHelper.GetALDARIOOption("ParameterSearchIDTextSearchFieldActive", false); }
            set { OptionHelper.SetALDARIOOption("ParameterSearchIDTextSearchFieldActive", value); }
        }

        public bool AddressSearchFieldActive
        {
            get { return OptionHelper.GetALDARIOOption("ParameterSearchAddressSearchFieldActive", false); }
            set { OptionHelper.SetALDARIOOption("ParameterSearchAddressSearchFieldActive", value); }
        }
    }
}
