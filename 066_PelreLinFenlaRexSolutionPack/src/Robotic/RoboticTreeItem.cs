/*
 * Wraps an IRoboticItem tree in a parallel tree of view nodes for data binding. The constructor
 * recursively wraps every child once, so later changes to the item's SubCategories are not
 * reflected. Properties read through to the wrapped item, except Parent, which refers to the
 * wrapping node. No property raises change notifications.
 */
using System.Collections.Generic;
using System.Globalization;
using GalaSoft.MvvmLight;

namespace PelreLin.FenlaRex.SolutionPack.Robotic
{
    class RoboticTreeItem : ObservableObject
    {
        private readonly IRoboticItem _item;
        private readonly List<RoboticTreeItem> _subCategories;

        internal RoboticTreeItem(IRoboticItem item)
        {
            _subCategories = new List<RoboticTreeItem>();
            _item = item;
            if (_item.SubCategories.Count > 0)
            {
                foreach (var subItem in _item.SubCategories)
                {
                    RoboticTreeItem roboticTreeItem = new RoboticTreeItem(subItem);
                    _subCategories.Add(roboticTreeItem);
                    // Parent is set after construction, so a child node's Parent is still null
                    // while its own constructor runs.
                    roboticTreeItem.Parent = this;
                }
            }
        }

        public string Name
        {
            get { return _item.Name; }
        }

        public RoboticTreeItem Parent
        {
            get;
            set;
        }

        public IList<RoboticTreeItem> SubCategories
        {
            get { return _subCategories; }
        }

        public string AxisCount
        {
            get
            {
                return _item.AxisCount;
            }
        }

        public string Image
        {
            get
            {
                return _item.Image;
            }
        }

        public string Description
        {
            get
            {
                // Any UI culture whose name contains "zh", such as "zh-CN" or "zh-TW", gets Chs;
                // "en-US" or "de-DE" gets Eng. Description must be non-null on the item.
                if (CultureInfo.CurrentUICulture.Name.Contains("zh"))
                {
                    return _item.Description.Chs;
                }
                else
                {
                    return _item.Description.Eng;
                }
            }
        }
    }
}
