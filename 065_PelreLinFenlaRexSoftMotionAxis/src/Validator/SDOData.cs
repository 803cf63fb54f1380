/*
 * Mutable record for one configured SDO: its shifted index, subindex, display name, configuration,
 * check outcome and the values read from the drive, starting empty.
 */
namespace PelreLin.FenlaRex.SoftMotionAxis.Validator
{
    using System.Collections.Generic;

    public class SDOData : ISDOData
    {
        public ushort Index { get; set; }

        public byte SubIndex { get; set; }

        public string SDOName { get; set; }

        public ICheckPointConfig SDOConfig { get; set; }

        public bool CommonCasePassed { get; set; }

        public IList<string> ValueList { get; set; } = new List<string>();
    }
}
