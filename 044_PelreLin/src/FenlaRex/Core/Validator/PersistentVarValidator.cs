/*
 * Keeps persistent variable lists out of drag-and-drop moves while the persistent GVL "new mode"
 * is active. The validator takes part only for object types implementing IPersistentGVLObject4,
 * and device identifications never match. Before a move, two checks can each add an error and stop
 * the move. The first applies when the moved object is itself a persistent GVL in new mode. The
 * second applies when the target is a PLC logic object with an application child that the
 * persistent GVL service reports in new mode.
 */
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.PlcLogicObject;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Resources;
using PelreLin.FenlaRex.Core.Utilities;
using System;

namespace PelreLin.FenlaRex.Core.Validator
{
    [TypeGuid("{B9AA898B-AC58-4C39-94CB-B841649A43D0}")]
    internal class PersistentVarValidator : IBeforeMoveValidator, INodeValidator
    {
        protected IDiaDeviceManager DeviceMgr
        {
            get { return APEnvironment.DeviceMgr; }
        }

        /// <summary>
        /// Device identifications never select this validator.
        /// </summary>
        public virtual MatchCode GetMatch(IDeviceIdentification id)
        {
            return MatchCode.Unknown;
        }


        public virtual MatchCode GetMatch(Type objectType)
        {
            if(typeof(IPersistentGVLObject4).IsAssignableFrom(objectType))
            {
                return MatchCode.Common;
            }
            return MatchCode.Unknown;
        }

        public virtual bool ValidateBeforeMove(IPSNode node, IPSNode newParentNode, IValidationResult result)
        {
            // A missing node or missing new parent is not rejected.
            if (node == null || newParentNode == null)
            {
                return true;
            }

            // The object is fetched through GetObject(false), and only persistent GVLs are tested
            // for their own new mode.
            if (node.GetObject(false) is IPersistentGVLObject4 gvlObj)
            {
                if (gvlObj.IsNewMode())
                {
                    APEnvironment.ValidationHelper.AddMessage(result, PELTELOR.ElreVia.Core.Messages.Severity.Error,
                        Resource.ERROR_CANNOT_DRAG_DROP_PERSISTENT_NODE);
                    return false;
                }
            }

            // This check runs for any moved object, not only for GVLs. It rejects the move as soon
            // as one application under the target PLC logic object is in new mode.
            if (typeof(IPlcLogicObject).IsAssignableFrom(newParentNode.ObjectType))
            {
                foreach (var node2 in newParentNode.GetNodes())
                {
                    if (typeof(IApplicationObject).IsAssignableFrom(node2.ObjectType))
                    {
                        // A new persistent GVL service is created for each application child that
                        // is checked.
                        if (APEnvironment.CreatePersistentGVLService().IsNewMode(node2.ObjectGuid))
                        {
                            APEnvironment.ValidationHelper.AddMessage(result, PELTELOR.ElreVia.Core.Messages.Severity.Error,
                            Resource.ERROR_CANNOT_DRAG_DROP_PERSISTENT_NODE);
                            return false;
                        }
                    }
                }
            }
            return true;
        }
    }
}
