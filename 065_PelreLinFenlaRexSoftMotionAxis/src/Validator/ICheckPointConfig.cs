/*
 * Groups the check cases for one SDO entry into common cases and SDO-specific cases.
 */
using System;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.SoftMotionAxis.Validator
{
    public interface ICheckPointConfig
    {
        string KeyName { get; set; }
        /// <summary>
        /// Index and subindex are strings here, while ISDOData holds them as ushort and byte.
        /// </summary>
        string Index { get; set; }
        string SubIndex { get; set; }
        string SDOName { get; set; }
        IEnumerable<ICheckPoint> CommonCases { get; }
        IEnumerable<ICheckPoint> SDOCases { get; }
    }
}
