/*
 * Describes one fieldbus instance identified by InstanceId, which alone drives equality and
 * hashing. The copy constructor keeps the source's Guid, so a copy equals its source. The bus
 * number is parsed on each read from UniqueName, which takes the form letters, underscore, digits.
 */
using System;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PelreLin.FenlaRex.Devices.Interface;

namespace PelreLin.FenlaRex.Core.Devices
{
    [TypeGuid("{E6B58580-2F78-4B0C-8B02-EF9F3D69C940}"), StorageVersion("1.0.0.1")]
    public class Fieldbus : GenericObject2, IFieldbus
    {
        #region Properties

        [DefaultSerialization("FieldbusGuid"), DefaultDuplication(DuplicationMethod.Shallow),
         StorageVersion("1.0.0.1")
        ]
        public Guid InstanceId { get; set; }

        [DefaultSerialization("DisplayName"), DefaultDuplication(DuplicationMethod.Shallow),
         StorageVersion("1.0.0.1")
        ]
        public string DisplayName { get; set; }

        [DefaultSerialization("FieldbusType"), DefaultDuplication(DuplicationMethod.Shallow),
         StorageVersion("1.0.0.1")
        ]
        public FBusType Type { get; set; }
        
        [DefaultSerialization("UniqueName"), DefaultDuplication(DuplicationMethod.Shallow),
         StorageVersion("1.0.0.1")
        ]
        public string UniqueName { get; set; }

        /// <summary>
        /// Group 1 matches the letters and group 2 the digits; the pattern is not anchored, so the
        /// first such run anywhere in the name is used.
        /// </summary>
        private readonly string REGEX_MATCH = "([a-zA-Z]+)_([0-9]+)";

        /// <summary>
        /// 获取总线的序号，比如Fieldbus_11, 获取的到的值为11
        /// </summary>
        public int FieldbusNumber
        {
            get
            {
                // -1 is returned for an empty name or when nothing matches; e.g. "Net_07" gives 7.
                // If the digits overflow int, TryParse writes 0 into index, so such names give 0
                // rather than -1.
                int index = -1;

                if (string.IsNullOrEmpty(UniqueName))
                {
                    return index;
                }

                var m = Regex.Match(UniqueName, REGEX_MATCH);
                if (m.Success && m.Groups.Count == 3)
                {
                    int.TryParse(m.Groups[2].Value, out index);
                }

                return index;
            }
        }

        #endregion

        #region Constructors

        public Fieldbus():base() { }

        public Fieldbus(string uniqueName, FBusType type, Guid fieldbusGuid)
        {
            UniqueName = uniqueName;
            Type = type;
            // An empty Guid means none was given, so a new one is generated; DisplayName is left
            // null.
            InstanceId = (fieldbusGuid != Guid.Empty) ? fieldbusGuid : Guid.NewGuid();
        }

        public Fieldbus(Fieldbus src)
        {
            if (src == null)
            {
                throw new ArgumentNullException("src");
            }

            InstanceId = src.InstanceId;
            DisplayName = src.DisplayName;
            Type = src.Type;
            UniqueName = src.UniqueName;
        }

        #endregion

        #region Overrided Methods

        public override bool Equals(object obj)
        {
            var src = obj as Fieldbus;

            if (src == null)
            {
                return false;
            }

            return (InstanceId == src.InstanceId) ? true : false;
        }

        public override int GetHashCode()
        {
            return InstanceId.GetHashCode();
        }

        #endregion
    }
}
