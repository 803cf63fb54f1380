/*
 * Counts SoftMotion function block instances in one application's compile context. The constructor
 * collects instance paths for each block type from three SoftMotion libraries, merging the results
 * for two vendor names. From these it derives real axes, virtual axes, CNC interpolators and axis
 * groups by set difference and concatenation. The count properties enumerate these sequences on
 * each call and fall back to int.MaxValue when no compile context existed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.LanguageModelUtilities;
using LME=PELTELOR.ElreVia.LanguageModelUtilities.LanguageModelElementExtensions;

namespace PELTELOR.ElreVia.DeviceEditorSoftMotion.Metrics
{
    public class SoftMotionMetrics : ISoftMotionMetrics
    { 
        #region SoftMotion libraries

        const string SM3_BASIC = @"SM3_Basic";
        const string SM3_CNC = @"SM3_CNC";
        const string SM3_ROBOTICS = @"SM3_Robotics";

        #endregion

        // Language version of vendor ... no need for version configuration
        const string LIB_VENDOR_OLD = @"PELTELOR - Smart Software Solutions GmbH"; 
        const string LIB_VENDOR = @"ELREVIA";

        #region FB names

        const string AXIS_REF_MAPPING_SM3 = @"AXIS_REF_MAPPING_SM3"; // count real axes
        const string AXIS_REF_VIRTUAL_SM3 = @"AXIS_REF_VIRTUAL_SM3"; // count virtual axes
        const string ENCODER_REF_SM3 = @"ENCODER_REF_SM3"; // excluded from real axes

        const string AXIS_GROUP_REF_SM3 = "AXIS_GROUP_REF_SM3"; // count AXIS_GROUP_REF_SM3 instances
        const string SMC_INTERPOLATOR = @"SMC_INTERPOLATOR"; // count SMC_INTERPOLATOR instances
        const string SMC_XINTERPOLATOR = @"SMC_XInterpolator"; // count SMC_XINTERPOLATOR instances

        #endregion

        #region Construction

        public SoftMotionMetrics(Guid gdApp)
        { 
            var cc = (Core.LanguageModel.ICompileContext17)APEnvironment.LanguageModelMgr.GetCompileContext(gdApp);

            // Leaving the sequences null makes every Num property report int.MaxValue.
            if (cc == null) return; // if no cc, all fields are null

            // Union merges hits under both vendor names and drops paths found twice.
            var axes_sm3_basic = cc.InstancePaths(AXIS_REF_MAPPING_SM3, SM3_BASIC, LIB_VENDOR)
                                   .Union(cc.InstancePaths(AXIS_REF_MAPPING_SM3, SM3_BASIC, LIB_VENDOR_OLD));
            var enc_sm3_basic = cc.InstancePaths(ENCODER_REF_SM3, SM3_BASIC, LIB_VENDOR)
                                  .Union(cc.InstancePaths(ENCODER_REF_SM3, SM3_BASIC, LIB_VENDOR_OLD));
            var vaxes_sm3_basic = cc.InstancePaths(AXIS_REF_VIRTUAL_SM3, SM3_BASIC, LIB_VENDOR)
                                    .Union(cc.InstancePaths(AXIS_REF_VIRTUAL_SM3, SM3_BASIC, LIB_VENDOR_OLD));

            // Paths that are also encoder instances are removed from the real axes, e.g. mapping
            // paths {A, B, E} and encoders {E} give {A, B}.
            RealAxes = axes_sm3_basic.Except(enc_sm3_basic);
            // Virtual paths that also appear as mapping axes are removed, so such an instance is
            // not counted as virtual.
            VirtualAxes = vaxes_sm3_basic.Except(axes_sm3_basic);

            var ipol_sm3_cnc = cc.InstancePaths(SMC_INTERPOLATOR, SM3_CNC, LIB_VENDOR)
                                 .Union(cc.InstancePaths(SMC_INTERPOLATOR, SM3_CNC, LIB_VENDOR_OLD));
            var xipol_sm3_cnc = cc.InstancePaths(SMC_XINTERPOLATOR, SM3_CNC, LIB_VENDOR)
                                  .Union(cc.InstancePaths(SMC_XINTERPOLATOR, SM3_CNC, LIB_VENDOR_OLD));
            var groups_sm3_robotics = cc.InstancePaths(AXIS_GROUP_REF_SM3, SM3_ROBOTICS, LIB_VENDOR)
                                        .Union(cc.InstancePaths(AXIS_GROUP_REF_SM3, SM3_ROBOTICS, LIB_VENDOR_OLD));

            // Concat keeps duplicates, so a path present in both interpolator sets counts twice.
            CNCInterpolators = ipol_sm3_cnc.Concat(xipol_sm3_cnc);
            AxisGroups = groups_sm3_robotics;
        }

        #endregion    

        #region ISoftMotionMetrics

        public IEnumerable<string> RealAxes { get; }
        public IEnumerable<string> VirtualAxes { get; }
        public IEnumerable<string> CNCInterpolators { get; }
        public IEnumerable<string> AxisGroups { get; }  

        /// <summary>
        /// Each access re-runs the deferred Union and Except over the collected paths.
        /// </summary>
        public int NumRealAxes => RealAxes?.Count() ?? int.MaxValue;
        public int NumVirtualAxes => VirtualAxes?.Count() ?? int.MaxValue;
        public int NumCNCInterpolators => CNCInterpolators?.Count() ?? int.MaxValue;
        public int NumAxisGroups => AxisGroups?.Count() ?? int.MaxValue;

        /// <summary>
        /// The larger of the two counts, e.g. 4 real and 6 virtual give 6.
        /// </summary>
        public int NumAxes => Math.Max(NumRealAxes, NumVirtualAxes); 

        /// <summary>
        /// Adds in long to avoid overflow, e.g. int.MaxValue plus 1 clamps back to int.MaxValue.
        /// </summary>
        public int NumAxisGroupsAndCNCInterpolators => (int)Math.Min(int.MaxValue, (long)NumAxisGroups + NumCNCInterpolators); 

        #endregion
    }
}
