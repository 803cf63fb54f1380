using System.Collections.Generic;

namespace PelreLin.FenlaRex.SolutionPack.Robotic
{
    /// <summary>
    /// A node of the robot type tree of robotList.json: a category, or (without sub-categories) a
    /// kinematics a robot can have, with its axis count, picture and description.
    /// </summary>
    interface IRoboticItem
    {
        string Name { get; set; }

        IRoboticItem Parent { get; set; }

        IList<IRoboticItem> SubCategories { get; }

        string AxisCount { get; set; }

        string Image { get; set; }

        RoboticDescription Description { get; set; }

        void Add(IRoboticItem item);
    }
}
