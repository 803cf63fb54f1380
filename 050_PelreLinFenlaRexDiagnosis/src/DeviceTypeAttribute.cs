/*
 * Marks a class, possibly several times, with an integer device type and an optional module id,
 * and ToString renders them as text.
 */
namespace PelreLin.FenlaRex.Diagnosis
{
    using System;

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    internal class DeviceTypeAttribute : Attribute
    {
        private readonly int _type;
        private readonly string _moduleId;

        public DeviceTypeAttribute(int deviceType, string moduleId = null)
        {
            _type = deviceType;
            _moduleId = moduleId;
        }

        public int DeviceType { get { return _type; } }
        public string ModuleId { get { return _moduleId; } }

        /// <summary>
        /// Type 5 with module "A" gives "5:A", while a null or empty module gives just "5".
        /// </summary>
        public override string ToString()
        {
            if (string.IsNullOrEmpty(_moduleId))
            {
                return _type.ToString();
            }
            return $"{_type}:{_moduleId}";
        }
    }
}
