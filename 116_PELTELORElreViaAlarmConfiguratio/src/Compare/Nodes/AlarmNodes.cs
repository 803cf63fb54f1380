/*
 * Defines specialised leaf nodes for the alarm compare tree and a helper that finds an ancestor
 * able to decide whether a single difference may be accepted. Each node subclass overrides
 * GetString from EditableDiffNode. For a null value it returns fixed text. For a value of an
 * unexpected type it returns "???" after a debug assertion. The object node also replaces value
 * equality with name matching. NodeUtilities walks parent pairs through the viewer and is used by
 * FileLimitRootDiffNode.CanAcceptSingle.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.AlarmConfigurationEditors;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.AssignmentDescription;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.RuntimeStorage;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes
{
    /// <summary>
    /// Leaf node whose value is an Operator enum, rendered as a comparison symbol rather than the
    /// enum name.
    /// </summary>
    internal sealed class OperatorEditableDiffNode : EditableDiffNode
    {
        #region Constructors...

        internal OperatorEditableDiffNode(object value, ConfigurationEntry eConfigurationEntry, IAssignmentDescription assignmentDescription)
            : base(value, eConfigurationEntry, assignmentDescription)
        {
        }
        #endregion
        #region overrides...

        public override string GetString()
        {
            if (this._value == null)
            {
                return Strings.CompareNone_Text;
            }

            if (_value is Operator)
            {
                Operator op = (Operator)_value;
                string strOperator = null;
                switch (op)
                {
                    case Operator.Greater:
                        strOperator = ">";
                        break;

                    case Operator.GreaterEqual:
                        strOperator = ">=";
                        break;

                    case Operator.Less:
                        strOperator = "<";
                        break;

                    case Operator.LessEqual:
                        strOperator = "<=";
                        break;

                    case Operator.Equal:
                        strOperator = "=";
                        break;

                    case Operator.NotEqual:
                        strOperator = "<>";
                        break;

                    // Operators not listed above fall back to the enum member name from ToString.
                    default:
                        strOperator = op.ToString();
                        break;
                }

                return strOperator;
            }

            Debug.Assert(false, "OperatorEditableDiffNode with wrong value used");
            return "???";
        }
        #endregion
    }

    /// <summary>
    /// Leaf node holding a higher-priority IAlarm, shown as the alarm ID and its observation
    /// details joined by a bar, e.g. ID "A7" gives "A7|" followed by the Details text.
    /// </summary>
    internal sealed class HigherPrioAlarmEditableDiffNode : EditableDiffNode
    {
        #region Constructors...

        internal HigherPrioAlarmEditableDiffNode(object value, ConfigurationEntry eConfigurationEntry, IAssignmentDescription assignmentDescription, Icon icon)
            : base(value, eConfigurationEntry, assignmentDescription, icon)
        {
        }
        #endregion

        #region overrides...

        public override string GetString()
        {
            if (this._value == null)
            {
                // Unlike the other nodes here, a missing alarm shows as an empty string rather
                // than the none text.
                return String.Empty;
            }

            if (_value is IAlarm)
            {
                IAlarm alarm = (IAlarm)_value;
                // The alarm's observation type must be castable to IConfigurable for Details to be
                // read.
                return String.Format("{0}|{1}", alarm.ID, ((IConfigurable)alarm.ObservationType).Details);
            }

            Debug.Assert(false, "HigherPrioAlarmEditableDiffNode with wrong value used");
            return "???";
        }

        #endregion
    }

    /// <summary>
    /// Leaf node for a referenced IObject, displayed and compared by its meta-object name.
    /// </summary>
    internal sealed class ObjectEditableDiffNode : EditableDiffNode
    {
        #region Constructors...

        internal ObjectEditableDiffNode(object value, ConfigurationEntry eConfigurationEntry)
            : base(value, eConfigurationEntry)
        {
        }

        internal ObjectEditableDiffNode(object value, ConfigurationEntry eConfigurationEntry, IAssignmentDescription assignmentDescription)
            : base(value, eConfigurationEntry, assignmentDescription)
        {
        }
        #endregion
        #region overrides...

        public override string GetString()
        {
            if (this._value == null)
            {
                return Strings.CompareNone_Text;
            }

            if (_value is IObject)
            {
                return ((IObject)_value).MetaObject.Name;
            }

            Debug.Assert(false, "ObjectEditableDiffNode with wrong value used");
            return "???";
        }

        /// <summary>
        /// Matches sides by name, not identity: two different objects with the same meta-object
        /// name count as equal, and so do two nulls or two values that are not IObject. A node of
        /// any other type never matches.
        /// </summary>
        public override bool EqualsFlat(IDiffGenericNode other)
        {
            ObjectEditableDiffNode other2 = other as ObjectEditableDiffNode;
            if (other2 == null)
                return false;

            IObject thisObject = _value as IObject;
            IObject otherObject = other2._value as IObject;

            if (thisObject == null && otherObject == null)
                return true;
            else if (thisObject != null && otherObject != null)
            {
                return thisObject.MetaObject.Name.Equals(otherObject.MetaObject.Name);
            }

            return false;
        }
        #endregion
    }

    /// <summary>
    /// Shared attribute names for compare nodes, plus the ancestor lookup used by accept-single
    /// checks.
    /// </summary>
    internal static class NodeUtilities
    {
        internal static readonly string ATTRIBUTE_ACKNOWLEDGE_METHOD = "AcknowledgeMethod";
        internal static readonly string ATTRIBUTE_RELEVANT_TRANSITION = "RelevantTransition";
        internal static readonly string ATTRIBUTE_SUPPORTS_INSERT_OR_DELETE = "SupportsInsertOrDelete";
        internal static readonly string ATTRIBUTE_FILE_LIMIT_ROOT_NODE = "FileLimitRootNode";

        /// <summary>
        /// Searches upward for the nearest ancestor pair whose chosen side implements
        /// IAcceptSingleChecker, and returns null when the root is reached without one. Ancestors
        /// are always found through the Left node of each pair, while bLeftNode picks which side of
        /// a found pair is tested.
        /// </summary>
        internal static IAcceptSingleChecker GetAcceptSingleCheckerParent(IDiffGenericNode nodeLeft, IDiffGenericViewer viewer, bool bLeftNode)
        {
            IAcceptSingleChecker fileLimit = null;
            bool bStop = false;

            IDiffGenericNodePair nodepair = viewer.GetParentNode(nodeLeft);
            while (nodepair != null && !bStop)
            {
                // The first pair found is stepped past before any test, so the immediate parent is
                // never checked; the first pair tested is the grandparent.
                nodepair = viewer.GetParentNode(nodepair.Left);

                if (nodepair != null)
                {
                    if (bLeftNode)
                    {
                        fileLimit = nodepair.Left as IAcceptSingleChecker;
                    }
                    else
                    {
                        fileLimit = nodepair.Right as IAcceptSingleChecker;
                    }
                    
                    // Stops at the first match, so the nearest qualifying ancestor wins.
                    bStop = fileLimit != null;
                }
            }

            return fileLimit;
        }
    }
}
