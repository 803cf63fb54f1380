/*
 * Wraps one axis group object, found by a project handle and object GUID, so callers can read its
 * kinematic parameters and ramp type and edit its parameters and bus task. Every method shares one
 * cached meta object. Reads fetch a read-only copy only when the cache is empty. Edits first check
 * on that copy whether anything would change, then swap the cache for a modifiable copy, apply the
 * change and broadcast the object under the "AxisGroupConfigChanged" token. After an edit, Release
 * must be called to hand the modifiable object back to the object manager, and Reload empties the
 * cache so the next read fetches again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PelreLin.FenlaRex.AxisGroup.Itf;
using PELTELOR.ElreVia.Core.Objects;
using GalaSoft.MvvmLight.Messaging;
using PELTELOR.ElreVia.Utilities;

namespace PelreLin.FenlaRex.AxisGroup.AXKinematics
{
    public class ObjectParamService : IDiaAxisGroupObjectParamService
    {
        private readonly Guid _objGuid;
        private readonly int _nProjectHandle;
        /// <summary>
        /// Holds either a read-only or a modifiable meta object, and is cleared only by Reload or
        /// ReleaseCore.
        /// </summary>
        private IMetaObject _metaObejct;

        /// <summary>
        /// Fallbacks for GetKineParaValue when a limit parameter is not stored; any other missing
        /// name makes the lookup throw KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<string, double> _paramDefaultValueDict = new Dictionary<string, double>()
        {
            {Constants.MAX_VELOCITY_LIMIT, Constants.MAX_VELOCITY_PARAMETER_DEFAULT_VALUE },
            {Constants.MAX_ACCELERATION_LIMIT, Constants.MAX_ACCELERATION_PARAMETER_DEFAULT_VALUE },
            {Constants.MAX_DECELERATION_LIMIT, Constants.MAX_DECELERATION_PARAMETER_DEFAULT_VALUE },
            {Constants.MAX_JERK_LIMIT, Constants.MAX_JERK_PARAMETER_DEFAULT_VALUE },
        };

        public ObjectParamService(Guid objGuid, int projectHandle)
        {
            _objGuid = objGuid;
            _nProjectHandle = projectHandle;
        }

        public string GetAxisParaValue(string stName)
        {
            var parameter = GetKinematics()?
                .Params
                .FirstOrDefault(item => item.Name.Equals(stName, StringComparison.Ordinal));

            if (parameter != null)
            {
                return parameter.Value;
            }

            
            // Also returned when there is no object; names match ordinally, so case must agree.
            return String.Empty;
        }

        public string GetKineParaValue(string stName)
        {
            var parameter = GetKinematics()?.Params.FirstOrDefault(item => item.Name.Equals(stName, StringComparison.Ordinal));
            if (parameter != null)
            {
                return parameter.Value;
            }

            // For example, if MAX_JERK_LIMIT is not stored, MAX_JERK_PARAMETER_DEFAULT_VALUE is
            // returned, formatted with the current culture.
            return _paramDefaultValueDict[stName].ToString();
        }

        public string GetRampTypeValue()
        {
            var rampTypeParameter = GetKinematics()?.Params.FirstOrDefault(item => item.Name.Equals(Constants.RAMP_TYPE_LIMIT, StringComparison.Ordinal));

            if (rampTypeParameter != null)
            {
                return rampTypeParameter.Value;
            }

            return string.Empty;
        }

        private IDiaKinematic GetKinematics()
        {
            var obj = GetAxisGroupObject(false);
            return obj == null ? null : obj.Kinematic;
        }

        public void UpdateTask(string stTask, Guid busTaskGuid)
        {
            // Edits are ignored unless this service belongs to the project that is currently open.
            if (_nProjectHandle != APEnvironment.PSHelper.GetCurrentProjectHandle())
            {
                return;
            }
            var obj = GetAxisGroupObject(false);
            if (obj == null)
            {
                return;
            }
            // If the same bus task GUID is already set, nothing is checked out and no notification
            // is sent.
            if (obj.Task != null && obj.Task.BusTaskGuid == busTaskGuid)
            {
                return;
            }
            // Passing true replaces the cached read-only object with a modifiable one; null means
            // the checkout threw and GetObjectToModify swallowed the exception.
            obj = GetAxisGroupObject(true);
            if (obj != null)
            {
                obj.CreateBusTask(stTask, busTaskGuid);
                 // Listeners registered for this token receive the edited object.
                 Messenger.Default.Send<IDiaAxisGroupObject>(obj, "AxisGroupConfigChanged");
            }
        }

        public void UpdateParameter(string name, uint id, string value)
        {
            var obj = GetAxisGroupObject(false);
            // there is no axis group object in project or it is locked
            if (obj == null)
            {
                return;
            }

            // An identical name, id and value already present means there is nothing to change, so
            // no checkout happens.
            var alreadyContainsParam = obj.Kinematic.Params.Any((param) => param.Name.Equals(name) && param.Id.Equals(id) && param.Value.Equals(value));
            if (alreadyContainsParam)
            {
                return;
            }

            if (!String.IsNullOrEmpty(value))
            {
                // A non-empty value is written through the modifiable object.
                obj = GetAxisGroupObject(true);
                if (obj != null)
                {
                    obj.Kinematic.AddParameterValue(name, id, value);
                    Messenger.Default.Send<IDiaAxisGroupObject>(obj, "AxisGroupConfigChanged");
                }
            }
            else
            {
                // remove the param if it already exists
                if (obj.Kinematic.ContainsParameter(name))
                {
                    obj = GetAxisGroupObject(true);
                    if (obj != null)
                    {
                        obj.Kinematic.RemoveParameter(name);

                        // restore default value ,axis limit param excluded since it should never be removed
                        if (!Constants.AXIS_LIST.Contains(name))
                        {
                            obj.Kinematic.AddParameterValue(name, id, value);
                        }

                        Messenger.Default.Send<IDiaAxisGroupObject>(obj, "AxisGroupConfigChanged");
                    }
                }
            }
        }

        public IDiaAxisGroupObject GetAxisGroupObject(bool bToModify)
        {
            var obj = bToModify ? this.GetObjectToModify() : this.GetObjectToRead();
            // Unwraps the meta object's payload; the cast throws if the payload is not an axis
            // group object.
            return obj == null ? null : (IDiaAxisGroupObject)obj.Object;
        }


        public int ProjectHandle => _nProjectHandle;


        /// <summary>
        /// Reload element from object manager
        /// </summary>
        public void Release(bool bCommit, IEditor editor) => ReleaseCore(bCommit, editor);

        public void Reload()
        {
            _metaObejct = null;
        }

        /// <summary>
        /// Save this editor data when call Save function of IEditor
        /// Do nothing except release meta object's modifying state when other settings don't change.
        /// </summary>
        private void ReleaseCore(bool bCommit, IEditor editor)
        {
            // Only a modifiable object is handed back and cleared; a cached read-only object stays
            // in place.
            if (_metaObejct != null && _metaObejct.IsToModify)
            {
                APEnvironment.ObjectMgr.SetObject(_metaObejct, bCommit, editor);
                _metaObejct = null;
            }
        }

        IMetaObject GetObjectToModify()
        {
            try
            {
                // The cached object is reused only while the object manager still reports it as
                // modifiable; otherwise the object is checked out again.
                if (_metaObejct == null || !APEnvironment.ObjectMgr.IsObjectToModify(_metaObejct))
                {
                    _metaObejct = APEnvironment.ObjectMgr.GetObjectToModify(_nProjectHandle, _objGuid);
                }
                return _metaObejct;
            }
            catch
            {
                return null;
            }
        }

        IMetaObject GetObjectToRead()
        {
            // With a handle of -1 nothing is fetched, so reads return whatever is cached, which is
            // null unless an edit filled it.
            if (_metaObejct == null && _nProjectHandle != -1)
            {
                _metaObejct = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _objGuid);
            }

            return _metaObejct;
        }
    }
}
