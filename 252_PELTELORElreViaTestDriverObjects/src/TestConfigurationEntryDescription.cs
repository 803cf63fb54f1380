/*
 * Holds one test configuration entry as a fixed set of values: name, description, optional flag
 * and default value, all set at construction and exposed read-only. The three- and two-argument
 * constructors always create a required entry. The two-argument form also uses an empty default
 * value.
 */
using System;
using PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TestDriverObjects
{
    class TestConfigurationEntryDescription : ITestConfigurationEntryDescription
    {
        private readonly string _name;
        private readonly string _description;
        private readonly bool _optional;
        private readonly string _defaultValue;

        /// <summary>
        /// Only this constructor can mark an entry optional. The values are stored as given, so
        /// null is passed through unchanged.
        /// </summary>
        public TestConfigurationEntryDescription(string name, string description, bool optional, string defaultValue)
        {
            _name         = name;
            _description  = description;
            _optional     = optional;
            _defaultValue = defaultValue;
        }

        public TestConfigurationEntryDescription(string name, string description, string defaultValue) :
            this(name, description, false, defaultValue)
        {
        }

        public TestConfigurationEntryDescription(string name, string description) :
            this(name, description, false, String.Empty)
        {
        }


        #region ITestConfigurationEntryDescription Members

        public string Name
        {
            get { return _name; }
        }

        public string Description
        {
            get { return _description; }
        }

        public bool Optional
        {
            get { return _optional; }
        }

        public string DefaultValue
        {
            get { return _defaultValue; }
        }

        #endregion
    }
}
