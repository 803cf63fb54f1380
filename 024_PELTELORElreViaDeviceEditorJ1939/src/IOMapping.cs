/*
 * Takes a snapshot of an IO channel's variable mapping tree and writes it back later.
 * CreateFromIoChannel walks a data element and its sub-elements recursively, storing for each the
 * automatic-address flag, the IEC address and copies of its variable mappings. RestoreMappings
 * walks the same shape and replaces each element's mappings with the stored ones. VariableMapping
 * holds one mapping's values without keeping a reference to the source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    #region IVariableMapping implementations
    public class VariableMappingInfo
    {
        /// <summary>
        /// MemberwiseClone already copies the flag and the address string, so only the two lists
        /// are replaced, with copies of their entries, so that the copy and the original do not
        /// share mapping objects.
        /// </summary>
        public VariableMappingInfo DeepCopy()
        {
            var copy = (VariableMappingInfo)this.MemberwiseClone();
            copy.Mappings = Mappings.Select(mapping => mapping.DeepCopy()).ToList();
            copy.SubMappings = SubMappings.Select(mapping => mapping.DeepCopy()).ToList();
            return copy;
        }

        public List<VariableMapping> Mappings { get; set; } = new List<VariableMapping>();
        public List<VariableMappingInfo> SubMappings { get; set; } = new List<VariableMappingInfo>();

        private bool _automaticIecAddress;
        private string _iecAddress;

        public void RestoreMappings(IParameter IoParam)
        {
            RestoreMapping(IoParam, this);
        }

        /// <summary>
        /// Writes one stored level back and then recurses. An explicit address is set only when
        /// automatic addressing is off.
        /// </summary>
        private static void RestoreMapping(IDataElement dataelem, VariableMappingInfo mappinginfo)
        {
            dataelem.IoMapping.AutomaticIecAddress = mappinginfo._automaticIecAddress;
            if (!dataelem.IoMapping.AutomaticIecAddress)
            {
                dataelem.IoMapping.IecAddress = mappinginfo._iecAddress;
            }

            // Removes index 0 as many times as the list had entries, which empties it before the
            // stored mappings are added.
            for (int i = dataelem.IoMapping.VariableMappings.Count; i > 0; --i)
            {
                dataelem.IoMapping.VariableMappings.RemoveAt(0);
            }

            foreach (IVariableMapping3 mapping3 in mappinginfo.Mappings)
            {
                // Adds the mapping by variable name and create flag; default variable and FB
                // instance are set only when the result is an IVariableMapping3. The Id is not
                // written back.
                var newMapping = dataelem.IoMapping.VariableMappings.AddMapping(mapping3.Variable, mapping3.CreateVariable) as IVariableMapping3;
                if (newMapping != null)
                {
                    newMapping.DefaultVariable = mapping3.DefaultVariable;
                    newMapping.IoChannelFBInstance = mapping3.IoChannelFBInstance;
                }
            }

            if (dataelem.HasSubElements)
            {
                // Sub-elements are matched to stored sub-mappings by index, and the loop stops at
                // whichever list is shorter.
                for (int n = 0; n < dataelem.SubElements.Count; ++n)
                {
                    if (n >= mappinginfo.SubMappings.Count)
                    {
                        break;
                    }

                    var dataelem2 = dataelem.SubElements[n];
                    VariableMappingInfo mappinginfo2 = mappinginfo.SubMappings[n];
                    RestoreMapping(dataelem2, mappinginfo2);
                }
            }
        }

        public static VariableMappingInfo CreateFromIoChannel(IParameter IoParam)
        {
            var IoMappingInfo = new VariableMappingInfo();
            LoadFromDataElement(IoParam, IoMappingInfo);
            return IoMappingInfo;
        }

        /// <summary>
        /// Fills one level and recurses, with one child snapshot per sub-element in order. The
        /// foreach casts each live mapping to IVariableMapping3.
        /// </summary>
        private static void LoadFromDataElement(IDataElement dataelem, VariableMappingInfo mappinginfo)
        {
            mappinginfo._automaticIecAddress = dataelem.IoMapping.AutomaticIecAddress;
            mappinginfo._iecAddress = dataelem.IoMapping.IecAddress;
            foreach (IVariableMapping3 mapping3 in dataelem.IoMapping.VariableMappings)
            {
                mappinginfo.Mappings.Add(new VariableMapping(mapping3));
            }

            if (dataelem.HasSubElements)
            {
                foreach (IDataElement dataelem2 in dataelem.SubElements)
                {
                    VariableMappingInfo mappinginfo2 = new VariableMappingInfo();
                    mappinginfo.SubMappings.Add(mappinginfo2);
                    LoadFromDataElement(dataelem2, mappinginfo2);
                }
            }
        }
    }

    public class VariableMapping : IVariableMapping3
    {
        // Construction
        public VariableMapping()
        {
        }
        /// <summary>
        /// Copies all five values, including the get-only Id, which can only be set in a
        /// constructor.
        /// </summary>
        public VariableMapping(IVariableMapping3 mapping)
        {
            this.DefaultVariable = mapping.DefaultVariable;
            this.Variable = mapping.Variable;
            this.CreateVariable = mapping.CreateVariable;
            this.Id = mapping.Id;
            this.IoChannelFBInstance = mapping.IoChannelFBInstance;
        }
        public VariableMapping DeepCopy()
        {
            return new VariableMapping(this);
        }

        #region IVariableMapping

        // Properties
        public string DefaultVariable { get; set; }
        public bool CreateVariable { get; set; }
        public string Variable { get; set; }
        public long Id { get; }
        public string IoChannelFBInstance { get; set; }
        #endregion
    }
    #endregion
}
