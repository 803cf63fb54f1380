#region using

using System.Collections.Generic;

#endregion

namespace PelreLin.FenlaRex.AxisGroup.AXKinematics
{
    /// <summary>
    /// Shared names, parameter IDs and default limits for kinematic axis groups. The list, array
    /// and dictionary getters return new copies, so callers cannot change the shared tables.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// 目前支援的控制器為AX-308、AX-364、AX-316、AX-304、AX-8、AX-332、AX-C、AX-5
        /// </summary>
        private static readonly string[] _supportControllerIds = {
                                                                    "AX-308", "AX-364", "AX-316",
                                                                    "AX-304", "AX-8",
                                                                    "AX-332", "AX-C", "AX-5"
                                                                 };

        /// <summary>
        /// 取得目前支援的控制器 ID 列表
        /// </summary>
        public static string[] SUPPORT_CONTROLLER_ID_LIST
        {
            get
            {
                return (string[])_supportControllerIds.Clone();
            }
        }
        
        /// <summary>
        /// Variable types in this list are hidden from the axis input assistant. The match is exact
        /// and case-sensitive (List.Contains).
        /// </summary>
        private static readonly List<string> _axisTypeFilters = new List<string>()
        {
            "DL_BuiltInIO_AX3.DMC_ENCODER_AXIS_REF",
            "SM3_Basic.FREE_ENCODER_REF",
            "DFB_COUNTER_REF",
            "DFB_SSI_ENCODER_REF",
            "DL_MotionControl.ECAT_FREE_ENCODER_REF",
            "DL_BuiltInIO.DMC_ENCODER_AXIS_REF"
        };


        /// <summary>
        /// Input Assistant Axis Type 過濾陣列
        /// </summary>
        public static IList<string> AXIS_TYPE_FILTER_LIST => new List<string>(_axisTypeFilters.ToArray());

        /// <summary>
        /// Axis 節點陣列
        /// </summary>
        public static IList<string> AXIS_LIST => new List<string>(_axisList.ToArray());

        // Axis Mapping 的 Parameter ID
        public static readonly uint AXIS_X_PARA_ID = 0x00000001;
        /// <summary>
        /// Mapping IDs 1 to 6 follow the AXIS_LIST order X, Y, Z, A, B, C. The printer sorts
        /// parameters by Id, so this order sets the order of the mapping lines.
        /// </summary>
        public static readonly uint AXIS_Y_PARA_ID = 0x00000002;
        public static readonly uint AXIS_Z_PARA_ID = 0x00000003;
        public static readonly uint AXIS_A_PARA_ID = 0x00000004;
        public static readonly uint AXIS_B_PARA_ID = 0x00000005;
        public static readonly uint AXIS_C_PARA_ID = 0x00000006;

        // Axis Landing zone 的 Parameter ID 
        public static readonly uint RAMP_TYPE_PARA_ID = 0x00000007;
        /// <summary>
        /// Limit IDs 8 to 11 follow RAMP_TYPE_PARA_ID 7 and must stay distinct from the mapping
        /// IDs, since parameters are sorted by Id.
        /// </summary>
        public static readonly uint MAX_VELOCITY_LIMIT_PARA_ID = 0x00000008;
        public static readonly uint MAX_ACCELERATION_LIMIT_PARA_ID = 0x00000009;
        public static readonly uint MAX_DECELERATION_LIMIT_PARA_ID = 0x0000000A;
        public static readonly uint MAX_JERK_LIMIT_PARA_ID = 0x0000000B;

        /// <summary>
        /// AXIS_ID_DICT 的 Parameter ID
        /// </summary>
        public static Dictionary<string, uint> AXIS_ID_DICT => new Dictionary<string, uint>(_axisIdDict);

        /// <summary>
        /// 基本參數和 PLC Symbol 的 Parameter ID 計算時的引數
        /// </summary>
        public static readonly uint TEMP_ID = 10000000;

        /// <summary>
        /// Ramp Type Parameter 的內定值 
        /// </summary>
        public static readonly RampType RAMP_TYPE_PARAMETER_DEFAULT_VALUE = RampType.S_Curve;

        /// <summary>
        /// Max Velocity Parameter 的內定值
        /// </summary>
        public static readonly double MAX_VELOCITY_PARAMETER_DEFAULT_VALUE = 1e6;

        /// <summary>
        /// Max Acceleration Parameter 的內定值
        /// </summary>
        public static readonly double MAX_ACCELERATION_PARAMETER_DEFAULT_VALUE = 2e6;

        /// <summary>
        /// Max Deceleration Parameter 的內定值
        /// </summary>
        public static readonly double MAX_DECELERATION_PARAMETER_DEFAULT_VALUE = 2e6;

        /// <summary>
        /// Max Jerk Parameter 的內定值
        /// </summary>
        public static readonly double MAX_JERK_PARAMETER_DEFAULT_VALUE = 0;

        /// <summary>
        /// 座標軸群組字串
        /// </summary>
        public static readonly string COORDINATE_AXIS = "CoordinateAxis";

        /// <summary>
        /// FollowingAxis
        /// </summary>
        public static readonly string FOLLOWING_AXIS = "FollowingAxis";

        /// <summary>
        /// 說明 (Note)
        /// </summary>
        public static readonly string AXIS_GROUP_NOTE = "Note";

        /// <summary>
        /// AxisX 字串
        /// </summary>
        public static readonly string AXIS_X = "AxisX";

        /// <summary>
        /// AxisY 字串
        /// </summary>
        public static readonly string AXIS_Y = "AxisY";

        /// <summary>
        /// AxisZ 字串
        /// </summary>
        public static readonly string AXIS_Z = "AxisZ";

        /// <summary>
        /// AxisA 字串
        /// </summary>
        public static readonly string AXIS_A = "AxisA";

        /// <summary>
        /// AxisB 字串
        /// </summary>
        public static readonly string AXIS_B = "AxisB";

        /// <summary>
        /// AxisC 字串
        /// </summary>
        public static readonly string AXIS_C = "AxisC";

        /// <summary>
        /// RampType_INPUT 字串
        /// </summary>
        public static readonly string RAMP_TYPE_LIMIT = "RampType_INPUT";

        /// <summary>
        /// lrMaxVelocityLimit_INPUT 字串
        /// </summary>
        public static readonly string MAX_VELOCITY_LIMIT = "lrMaxVelocityLimit_INPUT";

        /// <summary>
        /// lrMaxAccelerationLimit_INPUT 字串
        /// </summary>
        public static readonly string MAX_ACCELERATION_LIMIT = "lrMaxAccelerationLimit_INPUT";

        /// <summary>
        /// lrMaxDecelerationLimit_INPUT 字串
        /// </summary>
        public static readonly string MAX_DECELERATION_LIMIT = "lrMaxDecelerationLimit_INPUT";

        /// <summary>
        /// lrMaxJerkLimit_INPUT 字串
        /// </summary>
        public static readonly string MAX_JERK_LIMIT = "lrMaxJerkLimit_INPUT";

        /// <summary>
        /// Ramp Type 的字串
        /// </summary>
        public static readonly string RAMP_TYPE_PREFIX = "DMC_GROUP_RAMP_TYPE.";

        /// <summary>
        /// This must stay below AXIS_X to AXIS_C. Static initializers run in textual order, and
        /// moving it up would fill the list with nulls.
        /// </summary>
        private static readonly List<string> _axisList = new List<string>()
        {
            AXIS_X,
            AXIS_Y,
            AXIS_Z,
            AXIS_A,
            AXIS_B,
            AXIS_C
        };

        /// <summary>
        /// This also depends on textual order. Declared above the axis names, it would get null
        /// keys and throw during type initialization.
        /// </summary>
        private static readonly Dictionary<string, uint> _axisIdDict = new Dictionary<string, uint>()
        {
            { AXIS_X, AXIS_X_PARA_ID },
            { AXIS_Y, AXIS_Y_PARA_ID },
            { AXIS_Z, AXIS_Z_PARA_ID },
            { AXIS_A, AXIS_A_PARA_ID },
            { AXIS_B, AXIS_B_PARA_ID },
            { AXIS_C, AXIS_C_PARA_ID }
        };
    }
}
