using PELTELOR.ElreVia.TestManager;

namespace PELTELOR.ElreVia.TMBase
{
    /// <summary>
    /// Represents the configuration of a message handler test action for the "install" operation.
    /// </summary>
    internal class InstallMessageHandlerModel
        : MessageHandlerModel
    {
        /// <summary>
        /// Name of the configuration value of the identifier of the expectation.
        /// </summary>
        public const string CFG_IDENTIFIER = "Identifier";

        /// <inheritdoc/>
        public override void Load(ITestDataAccess data)
        {
            base.Load(data);
            // A missing identifier reads as an empty string, never null.
            _stIdentifier = data.ReadString(CFG_IDENTIFIER, "");
        }
        /// <inheritdoc/>
        public override void Save(ITestDataAccess data)
        {
            // Identifier is written before the base entries; the keys are distinct, so order does
            // not change the stored result.
            data.UpdateString(CFG_IDENTIFIER, _stIdentifier);
            base.Save(data);
        }

        /// <summary>
        /// Identifier of an expectation that is saved for later.
        /// </summary>
        public string Identifier
        {
            get => _stIdentifier;
            set => _stIdentifier = value;
        }
        private string _stIdentifier;
    }






    /// <summary>
    /// Represents the configuration of a "uninstall" message handler test action.
    /// </summary>
    internal class UninstallMessageHandlerModel
    {
        /// <summary>
        /// Name of the configuration value of the identifier of the expectation.
        /// </summary>
        public const string CFG_IDENTIFIER = "Identifier";

        /// <summary>
        /// Name of the configuration value where the timeout is stored.
        /// </summary>
        public const string CFG_TIMEOUT = "TimeoutMs";

        /// <summary>
        /// Load the values from a test configuration into this model.
        /// </summary>
        /// <param name="data"></param>
        public void Load(ITestDataAccess data)
		{
			_stIdentifier = data.ReadString(CFG_IDENTIFIER, "");
			// Unlike WaitForMessageModel, a missing timeout defaults to 10000 ms here rather than
			// zero.
			_nTimeoutMs = data.ReadInt(CFG_TIMEOUT, 10000);
		}
        /// <summary>
        /// Write the configuration data stored within the model to a test configuration.
        /// </summary>
        /// <param name="data"></param>
        public void Save(ITestDataAccess data)
		{
			data.UpdateInt(CFG_TIMEOUT, _nTimeoutMs);
			data.UpdateString(CFG_IDENTIFIER, _stIdentifier);
		}

        /// <summary>
        /// Identifier of an expectation that is saved for later.
        /// </summary>
        public string Identifier
        {
            get => _stIdentifier;
            set => _stIdentifier = value;
        }
        string _stIdentifier;


        /// <summary>
        /// Time in milliseconds after which the "uninstall" operation fails.
        /// </summary>
        public int TimeoutMs
	    {
            get => _nTimeoutMs;
		    set => _nTimeoutMs = value;
	    }
        int _nTimeoutMs;
    }
}
