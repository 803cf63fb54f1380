/*
 * Extends the condition check so the parameter value is read from an ancestor a fixed number of
 * levels up rather than from the given device object. It walks the parent chain through the device
 * object helper, then hands the comparison to the base matcher.
 */
namespace PelreLin.FenlaRex.AXDeviceConfig
{
    using PELTELOR.ElreVia.DeviceObject;
    using PelreLin.FenlaRex.Core.Utilities;
    using System;

    internal class ConditionExMatcher : ConditionMatcher
    {
        private readonly int _parentLevel;

        public ConditionExMatcher(ICondition condition, IDataElementHelper dataElementHelper = null)
            : base(condition, dataElementHelper)
        {
            this._parentLevel = (condition as ConditionEx).ParentLevel;
        }

        public override bool IsMatch(IDeviceObject16 devObj)
        {
            var parent = GetParentDevObj(this._parentLevel, devObj);
            if (this._condition == null)
            {
                return false;
            }

            return this.CompareValue(parent, this.Value?.Split(','));
        }

        private IDeviceObject16 GetParentDevObj(int parentLevel, IDeviceObject16 devObj)
        {
            // Level 0 keeps devObj itself. A failed parent lookup leaves null and ends the walk,
            // and CompareValue then returns false.
            for (int i = 0; i < parentLevel && devObj != null; i++) 
            {
                devObj = APEnvironment.DeviceObjectHelper.GetDeviceObject(devObj.MetaObject.ParentObjectGuid, devObj.MetaObject.ProjectHandle) as IDeviceObject16;
            }

            return devObj;
        }
    }
}
