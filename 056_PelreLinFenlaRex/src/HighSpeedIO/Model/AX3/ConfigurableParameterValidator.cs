/*
 * Runs every validation target that the editor configuration lists for a device through a
 * parameter validator built for that target. Each failure is reported as an error on the built-in
 * IO node. Subclasses supply the match rule and the feature name. They may also supply the object
 * name and display level used to format and place messages.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface.Validator;
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Messages;
using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.HighSpeedIO.Model.AX3
{
    abstract class ConfigurableParameterValidator : DeviceValidator
    {
        #region Member Functions
        /// <summary>
        /// Supplies the middle part of each error message, between the object name and the
        /// validator's own text.
        /// </summary>
        protected abstract string GetFeatureName(IDeviceObject deviceObj, IValidationTarget target);

        /// <summary>
        /// The context carries the device's work index (parameter 1 of connector 0) when it reads
        /// as an integer, and is untyped otherwise. The editor configuration selects targets
        /// against this context.
        /// </summary>
        protected virtual object PrepareDataBindingContext(IDeviceObject deviceObj)
        {
            int workIdx;
            if (!Utilities.GetObjectId(deviceObj, 0, 1, out workIdx))
            {
                return new EditorPageViewModel();
            }
            return new EditorPageViewModel<int>(workIdx);
        }

        /// <summary>
        /// Always returns true, so failures appear only as messages in result, formatted as "object
        /// - feature: text". A target for which no validator is created is skipped.
        /// </summary>
        public override bool ValidateAfterCompile(IDeviceObject deviceObj, IValidationResult result)
        {
            object context = PrepareDataBindingContext(deviceObj);
            IList<IValidationTarget> lstTargets;
            if (!EditorConfigData.Instance.GetValidationTargets(deviceObj, context, out lstTargets))
            {
                return true;
            }

            IPSNode psNode = GetHsioNode(deviceObj);
            foreach (IValidationTarget target in lstTargets)
            {
                IParameterValidator validator = APEnvironment.ParameterValidatorCreator.Create(target);
                string strMessage;
                if (validator != null && !validator.Validate(deviceObj, out strMessage))
                {
                    strMessage = string.Format("{0} - {1}: {2}", GetObjectName(deviceObj, target.ObjectName),
                        GetFeatureName(deviceObj, target), strMessage);
                    // When a display level is given it is passed with the message; otherwise the
                    // overload without it is used.
                    long? displayLevel = GetDisplayLevel(deviceObj, target);
                    if (displayLevel.HasValue)
                    {
                        APEnvironment.ValidationHelper.AddMessage(result, Severity.Error, strMessage,
                            psNode.ObjectGuid,
                            displayLevel.Value);
                    }
                    else
                    {
                        APEnvironment.ValidationHelper.AddMessage(result, Severity.Error, strMessage,
                            psNode.ObjectGuid);
                    }
                }
            }

            return true;
        }

        protected virtual string GetObjectName(IDeviceObject devObj, string defaultName)
        {
            return defaultName;
        }

        /// <summary>
        /// Resolves through GetHsioNode, so the guid belongs to the built-in IO ancestor, not to
        /// the device itself.
        /// </summary>
        protected virtual Guid GetTargetObjectGuid(IDeviceObject deviceObj, IValidationTarget target)
        {
            return GetHsioNode(deviceObj).ObjectGuid;
        }

        /// <summary>
        /// The base gives no display level, so messages are added without one.
        /// </summary>
        protected virtual long? GetDisplayLevel(IDeviceObject deviceObj, IValidationTarget target)
        {
            return null;
        }
        #endregion
    }
}
