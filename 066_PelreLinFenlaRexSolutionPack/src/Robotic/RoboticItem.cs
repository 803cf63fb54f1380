/*
 * Tree node for robot catalogue entries, holding a name, axis count, image, description and child
 * items; Add links a child in both directions.
 */
using System.Collections.Generic;

namespace PelreLin.FenlaRex.SolutionPack.Robotic
{
    class RoboticItem : IRoboticItem
    {
        private readonly List<IRoboticItem> _subCategories;

        public RoboticItem()
        {
            _subCategories = new List<IRoboticItem>();
        }

        public string Name
        {
            get;
            set;
        }

        public IRoboticItem Parent
        {
            get;
            set;
        }

        public IList<IRoboticItem> SubCategories
        {
            get { return _subCategories; }
        }

        public string AxisCount
        {
            get;
            set;
        }

        public string Image
        {
            get;
            set;
        }

        public RoboticDescription Description
        {
            get;
            set;
        }

        /// <summary>
        /// Appends the item and points its Parent here. It neither detaches the item from an
        /// earlier parent nor checks for duplicates, so adding one item twice lists it twice.
        /// </summary>
        public void Add(IRoboticItem item)
        {
            SubCategories.Add(item);
            item.Parent = this;
        }
    }
}
