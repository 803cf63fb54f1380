/*
 * Stores series-level data that one or more DiaDeviceProperty objects read through their shared
 * reference. The supported fieldbus types are kept as a set, so adding the same type twice leaves
 * one entry. All properties except Category are settable after construction. Category is fixed by
 * the constructor.
 */
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Devices.Interface;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.FenlaRex.Core.Services
{
    internal class DiaSharedDeviceProperty : IDiaSharedDeviceProperty
    {
        public string Series { get; set; }

        private readonly IDiaProductCategory _category;

        /// <summary>
        /// A HashSet keeps each fieldbus type at most once, and it does not preserve insertion
        /// order.
        /// </summary>
        public HashSet<FBusType> FieldbusList = new HashSet<FBusType>();
        public List<IPort> PortList { get; } = new List<IPort>();

        public ProductType ProductType { get; set; }
        public string ProdSeries { get; set; }
        public ProductConfigType ConfigType { get; set; }
        public RackPosition RackPosition { get; set; }
        public int RackType { get; set; }
        public bool DynamicFormat { get; set; }
        public IDiaDeviceAppearanceInfo AppearanceInfo { get; set; }
        public IDiaProductCategory Category
        {
            get
            {
                return this._category;
            }
        }

        /// <summary>
        /// Returns a new list each call, so changes to the returned list do not affect
        /// FieldbusList.
        /// </summary>
        public IList<FBusType> GetFieldbusTypeList()
        {
            return this.FieldbusList.ToList<FBusType>();
        }

        public bool IsSupportedFieldbus(FBusType fieldbusType)
        {
            return this.FieldbusList.Contains(fieldbusType);
        }

        /// <summary>
        /// Returns true only when the type was newly added. For example, adding Ethernet twice
        /// returns true and then false, and leaves one entry.
        /// </summary>
        public bool AddFieldbusType(FBusType type)
        {
            if (FieldbusList.Contains(type))
            {
                return false;
            }

            FieldbusList.Add(type);
            return true;
        }

        public bool SupportFunctionCards { get; set; }
        public int FunctionCardSlotsCount { get; set; }

        public IDiaValidateInfo ValidateInfo { get; set; }

        public IDiaDeviceNodeInfo NodeInfo { get; set; }

        /// <summary>
        /// Category, AppearanceInfo and ValidateInfo stay null, and the rack position is None.
        /// </summary>
        public DiaSharedDeviceProperty()
        {
            this.Series = string.Empty;
            this.RackPosition = RackPosition.None;
            this.RackType = 0;
            this.NodeInfo = new DiaDeviceNodeInfo();
        }

        /// <summary>
        /// Unlike the parameterless constructor, this sets the category and marks the rack position
        /// as Member.
        /// </summary>
        public DiaSharedDeviceProperty(string series, IDiaProductCategory productCategory)
        {
            this.Series = series;
            this._category = productCategory;
            this.RackPosition = RackPosition.Member;
            this.RackType = 0;
            this.NodeInfo = new DiaDeviceNodeInfo();
        }
    }
}
