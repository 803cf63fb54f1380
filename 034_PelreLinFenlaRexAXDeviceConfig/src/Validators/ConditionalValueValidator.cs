/*
 * Checks device parameters marked as conditional values after compile. GetMatch claims a device
 * only when the conditional parameter configuration lists such parameters for its identification,
 * and ValidateAfterCompile passes each of them to Validate. The helpers, configuration and handler
 * are created on first access; the two helpers can be injected through the second constructor and
 * otherwise come from APEnvironment. The handler is built from the same configuration and from the
 * two matcher factories created with the instance.
 */
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ObjectsWin;
using PelreLin.FenlaRex.AXDeviceConfig.Helper;
using PelreLin.FenlaRex.AXDeviceConfig.Resources;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.Constants;
using PelreLin.FenlaRex.Core.Interface.Model.Parameter;
using PelreLin.FenlaRex.Core.Models.Parameters;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.Devices.Interface;

namespace PelreLin.FenlaRex.AXDeviceConfig.Validators
{
    [TypeGuid("{008774DE-383F-4AEB-A586-957CC5C73935}")]
    partial class ConditionalValueValidator : CompileValidatorBase
    {
        /// <summary>
        /// With the parameterless constructor these two stay null until their properties first fill
        /// them from APEnvironment.
        /// </summary>
        private IValidationHelper _vaidationHelper;
        private IDataElementHelper _dataElementHelper;
        private ConditionalParameterConfiguration _configuration;
        private ConditionalValueHandler _conditionalValueHandler;

        readonly IConditionMatcherFactory _conditionMatcherFactory = new ConditionMatcherFactory();
        readonly IParameterMatcherFactory _paramMatcherFactory = new ParameterMatcherFactory();

        public ConditionalValueValidator()
        {
            
        }
        public ConditionalValueValidator(IValidationHelper validationHelper, IDataElementHelper dataElementHelper)
        {
            this._vaidationHelper = validationHelper;
            this._dataElementHelper = dataElementHelper;
        }

        public override MatchCode GetMatch(IDeviceIdentification id)
        {
            // Any configured "ConditionalValue" parameter makes this a device-level match; none
            // gives Unknown.
            if (Configuration.GetParameters(id, "ConditionalValue").Any())
            {
                return MatchCode.Device;
            }
            return MatchCode.Unknown;
        }
        public override bool ValidateAfterCompile(IDeviceObject deviceObj, IValidationResult result)
        {
            // Devices that are not IDeviceObject16 are not checked here and pass.
            if (!(deviceObj is IDeviceObject16 candidate)) return true;
            var flag = true;
            
            var parameters = Configuration.GetParameters(candidate, "ConditionalValue");

            // Every parameter is validated even after a failure, so all messages are collected;
            // the result is false if any parameter fails.
            foreach (var parameter in parameters)
            {
                if (!Validate(candidate, parameter, result))
                {
                    flag = false;
                }
            }
            return flag;

        }
        protected virtual IValidationHelper ValidationHelper
        {
            get
            {
                if (_vaidationHelper == null)
                {
                    _vaidationHelper = APEnvironment.ValidationHelper;
                }
                return _vaidationHelper;
            }
        }

        protected virtual IDataElementHelper DataElementHelper
        {
            get
            {
                if (_dataElementHelper == null)
                {
                    _dataElementHelper = APEnvironment.DataElementHelper;
                }
                return _dataElementHelper;
            }
        }
        /// <summary>
        /// Created once from the provider; ConditionalValueHandler is built from this same
        /// instance, so both work from one configuration.
        /// </summary>
        private ConditionalParameterConfiguration Configuration
        {
            get
            {
                if (_configuration == null)
                {
                    _configuration = new ConditionalParamConfigurationProvider().Create() as ConditionalParameterConfiguration;
                }
                return _configuration;
            }
        }

        private ConditionalValueHandler ConditionalValueHandler
        {
            get
            {
                if (_conditionalValueHandler == null)
                {
                    _conditionalValueHandler = new ConditionalValueHandler(Configuration, _paramMatcherFactory, _conditionMatcherFactory);
                }
                return _conditionalValueHandler;
            }
        }
    }
}
