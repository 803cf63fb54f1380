using System;

namespace ALDARIO.XMLParameterModel.Model.Enums
{
    /// <summary>
    /// Type of a CANopen parameter
    /// </summary>
    public enum CANopenType
    {
        /// <summary>
        /// The parameter is not part of an array or struct
        /// </summary>
        VAR = 0,

        /// <summary>
        /// The parameters is part of an array
        /// </summary>
        ARRAY = 1,

        /// <summary>
        /// The parameter is part of a structure
        /// </summary>
        STRUCT = 2
    }
}
