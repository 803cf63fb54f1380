// Missing vendor code (PelreLin.FenlaRex.ControlLib), written for this project: the table behind the homing mode
// assistant. It uses this part's homing enums, so it is compiled with the part. The rows follow the CiA 402
// homing methods (1-14 with the index pulse, 17-30 the same without it, 33/34 on the index pulse, 35 on the
// current position); the collision-point rows (-1..-4) are this project's reading of the vendor's own methods.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PelreLin.FenlaRex.ControlLib
{
    /// <summary>
    /// One combination of the assistant's choices; equal choices give equal conditions.
    /// </summary>
    public sealed class HomingModeCondition : IEquatable<HomingModeCondition>
    {
        public HomingModeCondition(HomingON homingOn, HomingWithZPulse homingWithZ, HomingEdge homingEdge, StartDirection startDirection)
        {
            HomingOn = homingOn;
            HomingWithZ = homingWithZ;
            HomingEdge = homingEdge;
            StartDirection = startDirection;
        }

        public HomingON HomingOn { get; }
        public HomingWithZPulse HomingWithZ { get; }
        public HomingEdge HomingEdge { get; }
        public StartDirection StartDirection { get; }

        public bool Equals(HomingModeCondition other)
        {
            return other != null && HomingOn == other.HomingOn && HomingWithZ == other.HomingWithZ
                && HomingEdge == other.HomingEdge && StartDirection == other.StartDirection;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as HomingModeCondition);
        }

        public override int GetHashCode()
        {
            return (((int)HomingOn * 8 + (int)HomingWithZ) * 8 + (int)HomingEdge) * 8 + (int)StartDirection;
        }
    }

    /// <summary>
    /// The choices offered for one homing reference: every combination of them has a mode.
    /// </summary>
    public class HomingSubCondition
    {
        public Collection<HomingWithZPulse> HomingWithZs { get; } = new Collection<HomingWithZPulse>();
        public Collection<HomingEdge> HomingEdges { get; } = new Collection<HomingEdge>();
        public Collection<StartDirection> StartDirections { get; } = new Collection<StartDirection>();
    }

    /// <summary>
    /// Which homing mode each combination of reference, index pulse, switch edge and start direction selects,
    /// and which choices each reference offers (in the order of the table, the first being the default).
    /// </summary>
    public class HomoingModeRules
    {
        public Dictionary<HomingModeCondition, ExHomingMode> HomingConditions { get; } = new Dictionary<HomingModeCondition, ExHomingMode>();
        public Dictionary<HomingON, HomingSubCondition> HomingSubConditons { get; } = new Dictionary<HomingON, HomingSubCondition>();

        public HomoingModeRules()
        {
            const HomingWithZPulse Z = HomingWithZPulse.Yes, NoZ = HomingWithZPulse.No;
            const StartDirection Pos = StartDirection.Positive, Neg = StartDirection.Negative;
            // Limit switches: the axis runs onto the switch, the direction is given by the switch.
            Add(HomingON.Negative_Limit, Z, HomingEdge.NoSet, StartDirection.NoSet, ExHomingMode.Mode1);
            Add(HomingON.Negative_Limit, NoZ, HomingEdge.NoSet, StartDirection.NoSet, ExHomingMode.Mode17);
            Add(HomingON.Positive_Limit, Z, HomingEdge.NoSet, StartDirection.NoSet, ExHomingMode.Mode2);
            Add(HomingON.Positive_Limit, NoZ, HomingEdge.NoSet, StartDirection.NoSet, ExHomingMode.Mode18);
            // A positive home switch has its edge on its negative side, a negative one on its positive side;
            // rising or falling is the change seen when the axis reaches home.
            Add(HomingON.Positive_Home_Switch, Z, HomingEdge.Falling_Negative_Side, StartDirection.NoSet, ExHomingMode.Mode3);
            Add(HomingON.Positive_Home_Switch, Z, HomingEdge.Rising_Negative_Side, StartDirection.NoSet, ExHomingMode.Mode4);
            Add(HomingON.Positive_Home_Switch, NoZ, HomingEdge.Falling_Negative_Side, StartDirection.NoSet, ExHomingMode.Mode19);
            Add(HomingON.Positive_Home_Switch, NoZ, HomingEdge.Rising_Negative_Side, StartDirection.NoSet, ExHomingMode.Mode20);
            Add(HomingON.Negative_Home_Switch, Z, HomingEdge.Falling_Positive_Side, StartDirection.NoSet, ExHomingMode.Mode5);
            Add(HomingON.Negative_Home_Switch, Z, HomingEdge.Rising_Positive_Side, StartDirection.NoSet, ExHomingMode.Mode6);
            Add(HomingON.Negative_Home_Switch, NoZ, HomingEdge.Falling_Positive_Side, StartDirection.NoSet, ExHomingMode.Mode21);
            Add(HomingON.Negative_Home_Switch, NoZ, HomingEdge.Rising_Positive_Side, StartDirection.NoSet, ExHomingMode.Mode22);
            // A home switch between the limit switches: either edge of it, reached from either side.
            AddHomeSwitch(Z, Pos, ExHomingMode.Mode7, ExHomingMode.Mode8, ExHomingMode.Mode9, ExHomingMode.Mode10);
            AddHomeSwitch(Z, Neg, ExHomingMode.Mode14, ExHomingMode.Mode13, ExHomingMode.Mode12, ExHomingMode.Mode11);
            AddHomeSwitch(NoZ, Pos, ExHomingMode.Mode23, ExHomingMode.Mode24, ExHomingMode.Mode25, ExHomingMode.Mode26);
            AddHomeSwitch(NoZ, Neg, ExHomingMode.Mode30, ExHomingMode.Mode29, ExHomingMode.Mode28, ExHomingMode.Mode27);
            // The index pulse alone, searched in the start direction.
            Add(HomingON.Index_Pulse, HomingWithZPulse.NoSet, HomingEdge.NoSet, Neg, ExHomingMode.Mode33);
            Add(HomingON.Index_Pulse, HomingWithZPulse.NoSet, HomingEdge.NoSet, Pos, ExHomingMode.Mode34);
            Add(HomingON.Current_Position, HomingWithZPulse.NoSet, HomingEdge.NoSet, StartDirection.NoSet, ExHomingMode.Mode35);
            // The collision point (a hard stop found by torque), with or without the index pulse after it.
            Add(HomingON.Collision_Point, Z, HomingEdge.NoSet, Neg, ExHomingMode.ModeNegative1);
            Add(HomingON.Collision_Point, Z, HomingEdge.NoSet, Pos, ExHomingMode.ModeNegative2);
            Add(HomingON.Collision_Point, NoZ, HomingEdge.NoSet, Neg, ExHomingMode.ModeNegative3);
            Add(HomingON.Collision_Point, NoZ, HomingEdge.NoSet, Pos, ExHomingMode.ModeNegative4);
        }

        /// <summary>
        /// The four edges of a home switch for one start direction: the negative-side edge left then right
        /// of it, the positive-side edge left then right of it.
        /// </summary>
        private void AddHomeSwitch(HomingWithZPulse z, StartDirection direction, ExHomingMode negLeft, ExHomingMode negRight, ExHomingMode posLeft, ExHomingMode posRight)
        {
            Add(HomingON.Home_Switch, z, HomingEdge.Falling_Negative_Side, direction, negLeft);
            Add(HomingON.Home_Switch, z, HomingEdge.Rising_Negative_Side, direction, negRight);
            Add(HomingON.Home_Switch, z, HomingEdge.Rising_Positive_Side, direction, posLeft);
            Add(HomingON.Home_Switch, z, HomingEdge.Falling_Positive_Side, direction, posRight);
        }

        private void Add(HomingON homingOn, HomingWithZPulse z, HomingEdge edge, StartDirection direction, ExHomingMode mode)
        {
            HomingConditions.Add(new HomingModeCondition(homingOn, z, edge, direction), mode);
            if (!HomingSubConditons.TryGetValue(homingOn, out HomingSubCondition sub))
            {
                sub = new HomingSubCondition();
                HomingSubConditons.Add(homingOn, sub);
            }
            if (!sub.HomingWithZs.Contains(z))
                sub.HomingWithZs.Add(z);
            if (!sub.HomingEdges.Contains(edge))
                sub.HomingEdges.Add(edge);
            if (!sub.StartDirections.Contains(direction))
                sub.StartDirections.Add(direction);
        }
    }
}
