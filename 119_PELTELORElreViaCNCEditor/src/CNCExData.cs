using System;
using System.Collections.Generic;

using CAA;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.CNCEditor;
using System.Diagnostics;


#pragma warning disable 649 // Disable "field not used" warning since ElreVia calls these as public fields
#region CNCPosition
namespace PELTELOR.ElreVia.CNCEditor
{
    [TypeGuid("{5E04A9AB-6E68-4a99-9FE1-F1075C9AC877}")]
    [StorageVersion("3.3.2.0")]
    [DebuggerDisplay("({X},{Y},{Z}), A={A}, B={B}, C={C}, A1={A1}, A2={A2}, A3={A3}, A4={A4}, A5={A5}, A6={A6}")]
    public class CNCPosition : GenericObject2
    {
        #region fields
        [DefaultSerialization("X")]
        [DefaultDuplication(DuplicationMethod.Standard)]
        [StorageVersion("3.3.2.0")]
        public double X;

        [DefaultSerialization("Y")]
        [DefaultDuplication(DuplicationMethod.Standard)]
        [StorageVersion("3.3.2.0")]
        public double Y;

        [DefaultSerialization("Z")]
        [DefaultDuplication(DuplicationMethod.Standard)]
        [StorageVersion("3.3.2.0")]
        public double Z;

        [DefaultSerialization("A")]
        [DefaultDuplication(DuplicationMethod.Standard)]
        [StorageVersion("3.4.0.0")]
        [StorageDefaultValue(0.0)]
        public double A;

        [DefaultSerialization("B")]
        [DefaultDuplication(DuplicationMethod.Standard)]
        [StorageVersion("3.4.0.0")]
        [StorageDefaultValue(0.0)]
        public double B;

        [DefaultSerialization("C")]
        [DefaultDuplication(DuplicationMethod.Standard)]
        [StorageVersion("3.4.0.0")]
        [StorageDefaultValue(0.0)]
        public double C;

        [DefaultSerialization("A1")]
        [DefaultDuplication(DuplicationMethod.Standard)]
        [StorageVersion("3.3.2.0")]
        public double A1;

        [DefaultSerialization("A2")]
        [DefaultDuplication(DuplicationMethod.Standard)]
        [StorageVersion("3.3.2.0")]
        public double A2;

        [DefaultSerialization("A3")]
        [DefaultDuplication(DuplicationMethod.Standard)]
        [StorageVersion("3.3.2.0")]
        public double A3;

        [DefaultSerialization("A4")]
        [DefaultDuplication(DuplicationMethod.Standard)]
        [StorageVersion("3.3.2.0")]
        public double A4;

        [DefaultSerialization("A5")]
        [DefaultDuplication(DuplicationMethod.Standard)]
        [StorageVersion("3.3.2.0")]
        public double A5;

        [DefaultSerialization("A6")]
        [DefaultDuplication(DuplicationMethod.Standard)]
        [StorageVersion("3.3.2.0")]
        public double A6;
        #endregion
        #region ctor
        public CNCPosition()
        {
            // Nop
        }

        public CNCPosition(double x, double y, double z, double a, double b, double c, double a1, double a2, double a3, double a4, double a5, double a6)
        {
            X = x; Y = y; Z = z;
            A = a; B = b; C = c;
            A1 = a1; A2 = a2; A3 = a3; A4 = a4; A5 = a5; A6 = a6;
        }

        public CNCPosition(CNCPosition pos)
            : this(pos.X, pos.Y, pos.Z, pos.A, pos.B, pos.C, pos.A1, pos.A2, pos.A3, pos.A4, pos.A5, pos.A6)
        {
            // Nop
        }

        #endregion
        #region Norm, +, -
        public static double Norm(CNCPosition p)
        {
            // This is the Euclidean norm over all twelve components, so linear and rotary axes are
            // mixed into a single value without any unit scaling. For example, X=3 and A1=4 give
            // 5.
            return Math.Sqrt(p.X * p.X + p.Y * p.Y + p.Z * p.Z + p.A * p.A + p.B * p.B + p.C * p.C
                + p.A1 * p.A1 + p.A2 * p.A2 + p.A3 * p.A3 + p.A4 * p.A4 + p.A5 * p.A5 + p.A6 * p.A6);
        }

        public static CNCPosition Diff(CNCPosition lhs, CNCPosition rhs)
        {
            return new CNCPosition(lhs.X - rhs.X, lhs.Y - rhs.Y, lhs.Z - rhs.Z,
                                    lhs.A - rhs.A, lhs.B - rhs.B, lhs.C - rhs.C,
                                    lhs.A1 - rhs.A1, lhs.A2 - rhs.A2, lhs.A3 - rhs.A3,
                                    lhs.A4 - rhs.A4, lhs.A5 - rhs.A5, lhs.A6 - rhs.A6);
        }

        public static CNCPosition Sum(CNCPosition lhs, CNCPosition rhs)
        {
            return new CNCPosition(lhs.X + rhs.X, lhs.Y + rhs.Y, lhs.Z + rhs.Z,
                                    lhs.A + rhs.A, lhs.B + rhs.B, lhs.C + rhs.C,
                                    lhs.A1 + rhs.A1, lhs.A2 + rhs.A2, lhs.A3 + rhs.A3,
                                    lhs.A4 + rhs.A4, lhs.A5 + rhs.A5, lhs.A6 + rhs.A6);
        }

        public static CNCPosition operator+(CNCPosition lhs, CNCPosition rhs)
        {
            return Sum(lhs, rhs);
        }

        public static CNCPosition operator-(CNCPosition lhs, CNCPosition rhs)
        {
            return Diff(lhs, rhs);
        }

        #endregion

    }
}
#endregion

#region OfflineVarVal
namespace PELTELOR.ElreVia.CNCEditor
{
    /// <summary>
    /// Persistent connection in simulation.
    /// </summary>
    [StorageVersion("3.4.0.0")]
    [TypeGuid("{59AB902B-41AF-4d94-AB47-FDBE14A61F8D}")] 
    public class OfflineVarVal : GenericObject2
    {
        [StorageVersion("3.4.0.0")]
        [DefaultSerialization("Name")]
        [DefaultDuplication(DuplicationMethod.Unique)]
        string m_stName;

        [StorageVersion("3.4.0.0")]
        [DefaultSerialization("Val")]
        [DefaultDuplication(DuplicationMethod.Standard)]
        double m_dVal;

        /// <summary>
        /// Needed for persistence.
        /// </summary>
        public OfflineVarVal()
            : base()
        {
            // The parameterless constructor skips upper-casing and sets empty defaults, which
            // deserialization then overwrites.
            m_stName = "";
            m_dVal = 0.0;
        }

        public OfflineVarVal(string stName, double dVal)
            : base()
        {
            // Convention of (old) VA 4.09 for I/O variables.
            m_stName = stName.ToUpperInvariant();
            m_dVal = dVal;
        }

        public string Name
        {
            get { return m_stName; }
        }

        public double Value
        {
            get { return m_dVal; }
        }

        public static Dictionary<string, double> ToDict(IEnumerable<OfflineVarVal> ovvs)
        {
            var d = new Dictionary<string, double>();
            foreach (OfflineVarVal ovv in ovvs)
            {
                // Add throws on a duplicate name, so two values whose names differ only in case,
                // and so end up with the same upper-cased name, make ToDict fail.
                d.Add(ovv.Name, ovv.Value);
            }
            return d;
        }
    }

}

#endregion

#region BBox
namespace PELTELOR.ElreVia.CNCEditor
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    /// <summary>
    /// Bounding box of 3D scene. 
    /// </summary>
    /// <remarks>Note represented as identity boudning box when instantiated with default constructor.
    /// </remarks>
    
    public class BBox
    {
        private Vector3 m_vMin;

        private Vector3 m_vMax;

        public BBox(Vector3 vMin, Vector3 vMax)
        {
            m_vMin = vMin;
            m_vMax = vMax;
        }

        /// <summary>
        /// Make identity bounding box that when combined with another
        /// produces a bounding box for that object.
        /// <see cref="Combine"/>, <see cref="IsIdentity"/>
        /// </summary>
        public BBox()
            : this(new Vector3(Double.PositiveInfinity, Double.PositiveInfinity, Double.PositiveInfinity), new Vector3(Double.NegativeInfinity, Double.NegativeInfinity, Double.NegativeInfinity))
        {
            // Nop
        }

        public bool IsIdentity()
        {
            // All six components must be at their starting infinities. A box that has been
            // combined along only one axis no longer counts as identity.
            return (Double.IsPositiveInfinity(Min.x)
                && Double.IsPositiveInfinity(Min.y)
                && Double.IsPositiveInfinity(Min.z)
                && Double.IsNegativeInfinity(Max.x)
                && Double.IsNegativeInfinity(Max.y)
                && Double.IsNegativeInfinity(Max.z));
        }

        public Vector3 Min
        {
            get { return m_vMin; }
        }

        public Vector3 Max
        {
            get { return m_vMax; }
        }

        /// <summary>
        /// A bounding box encompassing b1 and b2.
        /// </summary>
        /// <param name="b1">Should not be null.</param>
        /// <param name="b2">Could be null.</param>
        /// <returns>A bounding box encompassing b1 and b2.</returns>
        public static BBox Combine(BBox b1, BBox b2)
        {
            // Both arguments are dereferenced here, so a null b2 throws even though the parameter
            // comment allows null.
            return new BBox(GeoHelpers.Min(b1.Min,b2.Min), 
                            GeoHelpers.Max(b1.Max,b2.Max));
        }

        public static BBox operator+ (BBox lhs, BBox rhs)
        {
            return Combine(lhs, rhs);
        }
    }
}
#endregion

#region PosInfo
namespace PELTELOR.ElreVia.CNCEditor
{
    using CAA;
    using PELTELOR.ElreVia.CNCFBInstance;
    using System.Text;
    using System.Globalization;
    using System;
    using System.Diagnostics;


    /// <summary>
    /// Storage for additional ElreVia-CNC information.
    /// </summary>
    [DebuggerDisplay("({X},{Y},{Z}), A=({A1}, {A2}, {A3}, {A4}, {A5}, {A6}")]
    public partial class PosInfo : IPosData, IVector3 // this build: partial (its constants PosInfoAuxData in PELTELOR.ElreVia.CNCEditor/src)
    {
        #region fields, ctors
        private ushort _AUXDATA;
        private ushort _SPROFILE;

        private double _X;
        private double _Y;
        private double _Z;

        private double _AA;
        private double _BB;
        private double _CC;

        private double[] _A;

        /// <summary>
        /// The default aux data value is 7 here and in the (x, y, z) and CNCPosition constructors.
        /// The full constructors take it from the caller instead.
        /// </summary>
        public PosInfo()
        {
            _A = new double[6];
            _AUXDATA = 7;
        }
        
        public PosInfo(double x, double y, double z)
        {
            _A = new double[6];
            _X = x;
            _Y = y;
            _Z = z;
            _AUXDATA = 7;
        }

        public PosInfo(double x, double y, double z, double a, double b, double c,
            double a1, double a2, double a3, double a4, double a5, double a6, ushort usAuxData)
        {
            _X = x;
            _Y = y;
            _Z = z;
            _AA = a;
            _BB = b;
            _CC = c;
            // Copies the values into a new array, so this object never shares its axis storage
            // with the caller.
            _A = new[] { a1, a2, a3, a4, a5, a6 };
            _AUXDATA = usAuxData;
        }

        /// <summary>
        /// The element reads in the chained constructor run before this assert. An array shorter
        /// than 6 throws IndexOutOfRangeException first, so the assert only catches arrays that are
        /// too long.
        /// </summary>
        public PosInfo(double x, double y, double z, double aa, double bb, double cc, double[] a, ushort usAuxData)
            : this(x, y, z, aa, bb, cc, a[0],a[1],a[2],a[3],a[4],a[5], usAuxData)
        {
            Trace.Assert(a.Length == 6);
        }

        public PosInfo(CNCPosition pos)
            : this(pos.X, pos.Y, pos.Z, pos.A, pos.B, pos.C, 
            pos.A1, pos.A2, pos.A3, pos.A4, pos.A5, pos.A6, (ushort)7)
        {

        }

        public PosInfo(IPosData pos)
            : this(pos.X, pos.Y, pos.Z, pos.AA, pos.BB, pos.CC, 
            pos.A, pos.AUXDATA)
        {
            // SPROFILE has no constructor parameter, so it is copied here after the chained
            // constructor has run.
            _SPROFILE = pos.SPROFILE;
        }
        #endregion

        #region IPosData members

        public ushort AUXDATA
        {
            get { return _AUXDATA; }
            set { _AUXDATA = value; }
        }

        public ushort SPROFILE
        {
            get { return _SPROFILE; }
            set { _SPROFILE = value; }
        }

        public double X
        {
            get { return _X; }
            set { _X = value; }
        }

        public double Y
        {
            get { return _Y; }
            set { _Y = value; }
        }

        public double Z
        {
            get { return _Z; }
            set { _Z = value; }
        }

        public double AA
        {
            get { return _AA; }
            set { _AA = value; }
        }


        public double BB
        {
            get { return _BB; }
            set { _BB = value; }
        }

        public double CC
        {
            get { return _CC; }
            set { _CC = value; }
        }


        /// <summary>
        /// A-vector
        /// </summary>
        public double[] A
        {
            // Returns the internal array itself. Writing to it changes A1 through A6 of this
            // object.
            get { return _A; }
        }

        public double A1
        {
            get { return _A[0]; }
            set { _A[0] = value; }
        }

        public double A2
        {
            get { return _A[1]; }
            set { _A[1] = value; }
        }

        public double A3
        {
            get { return _A[2]; }
            set { _A[2] = value; }
        }

        public double A4
        {
            get { return _A[3]; }
            set { _A[3] = value; }
        }

        public double A5
        {
            get { return _A[4]; }
            set { _A[4] = value; }
        }

        public double A6
        {
            get { return _A[5]; }
            set { _A[5] = value; }
        }

        public void GetInitializationCode(StringBuilder sb)
        {
            // The frame number is always written as 0, whatever this object holds.
            sb.Append("(iFrameNo:=0");
            sb.Append(", wAuxData:="); sb.Append(AUXDATA);
            sb.Append(", wSProfile:="); sb.Append(SPROFILE);
            // The "R" round-trip format with invariant culture keeps the digits exact and always
            // uses '.' as the decimal separator in the generated code, whatever the UI culture.
            sb.Append(", dX:="); sb.Append(X.ToString("R",NumberFormatInfo.InvariantInfo));
            sb.Append(", dY:="); sb.Append(Y.ToString("R", NumberFormatInfo.InvariantInfo));
            sb.Append(", dZ:="); sb.Append(Z.ToString("R", NumberFormatInfo.InvariantInfo));

            sb.Append(", dA:="); sb.Append(AA.ToString("R", NumberFormatInfo.InvariantInfo));
            sb.Append(", dB:="); sb.Append(BB.ToString("R", NumberFormatInfo.InvariantInfo));
            sb.Append(", dC:="); sb.Append(CC.ToString("R", NumberFormatInfo.InvariantInfo));

            sb.Append(", dA1:="); sb.Append(A1.ToString("R", NumberFormatInfo.InvariantInfo));
            sb.Append(", dA2:="); sb.Append(A2.ToString("R", NumberFormatInfo.InvariantInfo));
            sb.Append(", dA3:="); sb.Append(A3.ToString("R", NumberFormatInfo.InvariantInfo));
            sb.Append(", dA4:="); sb.Append(A4.ToString("R", NumberFormatInfo.InvariantInfo));
            sb.Append(", dA5:="); sb.Append(A5.ToString("R", NumberFormatInfo.InvariantInfo));
            sb.Append(", dA6:="); sb.Append(A6.ToString("R", NumberFormatInfo.InvariantInfo));
            sb.Append(")");
        }
        #endregion

        #region Operations

        public static PosInfo operator+(PosInfo lhs, PosInfo rhs)
        {
            return Sum(lhs, rhs);
        }

        public static PosInfo operator-(PosInfo lhs, PosInfo rhs)
        {
            return Diff(lhs, rhs);
        }

        public static PosInfo operator*(double d, PosInfo p)
        {
            return Mul(p, d);
        }

        public static PosInfo operator*(PosInfo p, double d)
        {
            return Mul(p, d);
        }

        public static PosInfo operator-(PosInfo pi)
        {
            // Unlike Sum, Diff and Mul, negation copies both AUXDATA and SPROFILE from the
            // operand.
            return new PosInfo(-pi._X, -pi._Y, -pi._Z, -pi._AA, -pi._BB, -pi._CC, 
                -pi._A[0], -pi._A[1], -pi._A[2], -pi._A[3], -pi._A[4], -pi._A[5],
                pi.AUXDATA)
                { _SPROFILE = pi._SPROFILE,
                    _AUXDATA = pi._AUXDATA};
        }

        public static PosInfo Sum(PosInfo p1, PosInfo p2)
        {
            // The aux data of the two operands is combined with bitwise OR, so any flag set in
            // either input stays set in the result. SPROFILE is not carried over, and the result
            // gets the constructor default of 0.
            return new PosInfo(
                p1.X + p2.X, p1.Y + p2.Y, p1.Z + p2.Z,
                p1.AA + p2.AA, p1.BB + p2.BB, p1.CC + p2.CC,
                p1.A1 + p2.A1, p1.A2 + p2.A2, p1.A3 + p2.A3,
                p1.A4 + p2.A4, p1.A5 + p2.A5, p1.A6 + p2.A6,
                (ushort)(p1.AUXDATA | p2.AUXDATA)
                );
        }

        public static PosInfo Mul(PosInfo p,double d)
        {
            // Scaling keeps the input's aux data but drops SPROFILE to 0.
            return new PosInfo(
                d * p.X, d * p.Y, d*p.Z,
                d * p.AA, d * p.BB, d*p.CC,
                d * p.A1, d * p.A2, d*p.A3,
                d * p.A4, d * p.A5, d*p.A6,
                p.AUXDATA
                );

        }

        public static PosInfo Diff(PosInfo p1, PosInfo p2)
        {
            // Combines the aux data with OR, the same way Sum does, not by subtraction. SPROFILE
            // is reset to 0 here too.
            return new PosInfo(
                p1.X - p2.X, p1.Y - p2.Y, p1.Z - p2.Z,
                p1.AA - p2.AA, p1.BB - p2.BB, p1.CC - p2.CC,
                p1.A1 - p2.A1, p1.A2 - p2.A2, p1.A3 - p2.A3,
                p1.A4 - p2.A4, p1.A5 - p2.A5, p1.A6 - p2.A6,
                (ushort)(p1.AUXDATA | p2.AUXDATA)
                );
        }

        public static double Norm(PosInfo pi)
        {
            return Math.Sqrt(
                Sq(pi.X) + Sq(pi.Y) + Sq(pi.Z) +
                Sq(pi.AA) + Sq(pi.BB) + Sq(pi.CC) +
                Sq(pi.A1) + Sq(pi.A2) + Sq(pi.A3) +
                Sq(pi.A4) + Sq(pi.A5) + Sq(pi.A6)
                );
        }

        private static double Sq(double d) { return d * d; }

        #endregion
    }

}
#endregion

#region CNCASettings
namespace PELTELOR.ElreVia.CNCEditor
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using PELTELOR.ElreVia.ApplicationObject;
    using PELTELOR.ElreVia.CNCFBInstance;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.StandardObjects;

    /// <summary>
    /// Storage for CNC Editor settings on a per-application basis.
    /// Settings are checked and potentially updated and saved once per session.
    /// </summary>
    [StorageVersion("3.4.0.0")]
    [TypeGuid("{2E9FCEEC-3D94-4d80-AC3F-7622E790E799}")]

    public class CNCASettings : GenericObject2, ICNCSettings
    {
        #region fields, ctors

        /// <summary>
        /// 20ms
        /// </summary>
        public const long DEFAULT_IPO_TIME_MIKROS = 20000;

        public const int DEFAULT_IPO_VEL_MODE = 0;

        /// <summary>
        /// 4 m/s^3
        /// </summary>
        public const double DEFAULT_IPO_JERK_MAX = 4000.0;

        IMetaObject m_metaObject;

        /// <summary>
        /// Created once, when the type is first used, so the removal handler below is registered
        /// once per process and not once per settings object.
        /// </summary>
        static readonly DelPrev s_nodel = new DelPrev();

        static readonly AccessCache s_accessCache = new AccessCache();

        [StorageVersion("3.4.0.0")]
        [DefaultSerialization("PathPreprocessors")]
        [DefaultDuplication(DuplicationMethod.Unique)]
        string m_stPathPreprocessors;

        [StorageVersion("3.4.0.0")]
        [DefaultSerialization("IPOTimeMikros")]
        [DefaultDuplication(DuplicationMethod.Standard)]
        long m_IPOTimeMikros;

        [StorageVersion("3.5.1.0")]
        [DefaultSerialization("IPOVelMode")]
        [DefaultDuplication(DuplicationMethod.Standard)]
        [StorageDefaultValue(0)]
        int m_IPOVelMode;

        [StorageVersion("3.5.1.0")]
        [DefaultSerialization("IPOJerkMax")]
        [DefaultDuplication(DuplicationMethod.Standard)]
        [StorageDefaultValue(DEFAULT_IPO_JERK_MAX)]
        double m_dIPOJerkMax;

        [StorageVersion("3.4.0.0")]
        [DefaultSerialization("TableColumns")]
        [DefaultDuplication(DuplicationMethod.Unique)]
        int[] m_tableColumns;

        public CNCASettings()
            : base()
        {
            m_stPathPreprocessors = "";
            m_IPOTimeMikros = DEFAULT_IPO_TIME_MIKROS;
            m_IPOVelMode = DEFAULT_IPO_VEL_MODE;
            m_dIPOJerkMax = DEFAULT_IPO_JERK_MAX;
            // Clones the default array, so that editing this instance's columns can't change the
            // shared defaults.
            m_tableColumns = (int[])ColumnConfig.s_defColIndices.Clone();
        }

        #endregion

        #region ICNCA_Settings members

        /// <summary>
        /// Path Preprocessors to be initialized by a newly-created C ElreVia-CNC instance.
        /// </summary>
        /// <remarks>Persistence helper: keeps an unparsed version of the list of fb config data. </remarks>
        /// <value>Null if <see cref="List{T}"/> it<see cref="IFBConfigData"/> version is invalid.</value>
        public IEnumerable<IFBConfigData> PathPreprocessors
        {
            get
            {
                IFBAccess a = Access;
                IFBConfigPersistor ppm = a.CreatePersistor();
                // An empty string means nothing was ever stored, and the defaults are returned. A
                // stored list in a format this parser cannot read gives null instead of the
                // defaults, so callers must be ready for null.
                if (m_stPathPreprocessors != "")
                {
                    try
                    {
                        return ppm.ParseList(m_stPathPreprocessors, a.Factory);
                    }
                    catch (FBUnsupportedFormatVersion)
                    {
                        return null;
                    }
                }
                else
                {
                    return GetDefPathPreprocessors();
                }
            }
            set
            {
                // When the stored text has a newer format, the set is silently dropped so that
                // data isn't overwritten. The string is only assigned when the serialized form
                // actually differs.
                if (IsPreProcsFormatSupported())
                {
                    IFBAccess pIFBAccess = Access;
                    IFBConfigPersistor ppm = pIFBAccess.CreatePersistor();
                    string sNewVal = ppm.SerializeList(value);
                    if (sNewVal != m_stPathPreprocessors)
                    {
                        m_stPathPreprocessors = sNewVal;
                    }
                }
            }
        }

        /// <summary>
        /// IPO cycle time in Microseconds.
        /// <see cref="DEFAULT_IPO_TIME_MIKROS"/>
        /// </summary>
        public long IPOTimeMikros
        {
            get
            {
                return m_IPOTimeMikros;
            }
            set
            {
                // Zero or a negative cycle time is rejected, and the stored value stays unchanged.
                if (value <= 0)
                {
                    throw new ArgumentException("IPOTimeMikros");
                }
                if (value != IPOTimeMikros)
                {
                    m_IPOTimeMikros = value;
                }
            }
        }

        /// <summary>
        /// Velocity mode of the interpolator.
        /// </summary>
        public IpoVelocityMode IPOVelMode
        {
            get
            {
                return (IpoVelocityMode)this.m_IPOVelMode;
            }
            set
            {
                // The enum is stored as an int, so any numeric value converts both ways without a
                // range check.
                m_IPOVelMode = (int)value;
            }
        }

        /// <summary>
        /// XYZ jerk limit, in [m/s^3]
        /// </summary>
        public double IPOJerkMax
        {
            get { return m_dIPOJerkMax; }
            set { m_dIPOJerkMax = value; }
        }

        /// <summary>
        /// Ensure that we don't clobber a newer version of stored path preprocessors.
        /// </summary>
        /// <returns>False if newer than CNC Editor cares about.</returns>
        public bool IsPreProcsFormatSupported()
        {
            // An empty stored string counts as supported, so a fresh object can always be written.
            // This does a full parse just to probe the format, and the parsed result is thrown
            // away.
            if (m_stPathPreprocessors != "")
            {
                try
                {
                    IFBAccess a = Access;
                    IFBConfigPersistor ppm = a.CreatePersistor();
                    ppm.ParseList(m_stPathPreprocessors, a.Factory);
                }
                catch (FBUnsupportedFormatVersion)
                {
                    return false;
                }
            }
            return true;
        }

        List<IFBConfigData> GetDefPathPreprocessors()
        {
            IFBAccess pIFBAccess = Access;
            return new List<IFBConfigData>()
            {
                pIFBAccess.Factory.GetDefVals("SMC_CheckVelocities")
             };
        }

        /// <summary>
        /// A list from 0 to (number of known columns - 1),
        /// where sign indicates visibility and magnitude indicates column index,
        /// and order indicates column display order.
        /// </summary>
        /// <value>invalid <see cref="ArgumentException"/></value>
        public List<int> TableColumns
        {
            get
            {
                // Works on a copy, so the get accessor never changes the stored array. The stored
                // data is only replaced through the setter, after validation.
                var colIndices = new List<int>((IEnumerable<Int32>)m_tableColumns);

                IColDesc[] cds = ColumnConfig.AllDescs;

                // 1. Remove any invalid ColIndexes
                for (int i = 0; i != colIndices.Count; ++i)
                {
                    int nColIdx = Math.Abs(colIndices[i]);
                    if (nColIdx > cds.Length)
                    {
                        colIndices.RemoveAt(i);
                        --i;
                    }
                }
                
                // A. Append visible
                int nMinVal = colIndices.Count + 1;
                // Pads the list so every known column appears once; each added index is negative,
                // so the new columns start hidden. With 10 descriptors and 7 stored entries, -8,
                // -9 and -10 are appended. This relies on step 1 leaving no duplicates and no
                // indices past the descriptor count.
                for (int i = cds.Length - colIndices.Count; 0 < i; --i)
                {
                    colIndices.Add(-nMinVal++);
                }

                // 2. Ensure that all non-user-removable columns are visible
                for (int i = 0; i != colIndices.Count; ++i)
                {
                    // Converts the 1-based magnitude back to a 0-based descriptor index. A stored
                    // zero would give -1 here and throw on the array access.
                    int colIdx = Math.Abs(colIndices[i]) - 1;
                    IColDesc cd = cds[colIdx];
                    if (colIndices[i] < 0 && cd.IsAlwaysVisible())
                    {
                        colIndices[i] *= -1;
                    }
                }

                return colIndices;
            }
            set
            {
                // Validation runs before anything is assigned, so a rejected list leaves the
                // stored columns as they were. The setter copies the list, so later changes to the
                // caller's list don't reach this object.
                if (!ColumnConfig.AreValid(value))
                {
                    throw new ArgumentException("ICNCSettings.TableColumns");
                }
                m_tableColumns = new int[value.Count];
                value.CopyTo(m_tableColumns);
            }
        }
        #endregion

        #region Data access helpers
        public IFBAccess Access
        {
            get
            {
                // Returns null while no meta object is attached. Every member that dereferences
                // Access, including the PathPreprocessors accessors and IsPreProcsFormatSupported,
                // therefore needs MetaObject set first.
                return (MetaObject == null ? null : s_accessCache.GetAccess(MetaObject.ProjectHandle, MetaObject.ParentObjectGuid));
            }
        }
        #endregion
        #region IObject members


        public IMetaObject MetaObject { 
            get{
                return m_metaObject;
            } 
            set {
                m_metaObject = value;
            } }

        public Guid Namespace
        {
            get { return Guid.Empty; }
        }

        /// <remarks><see cref="IMetaObject.Name"/></remarks>
        public bool CheckName(string stName)
        {
            // Only the fixed settings object name is accepted, which goes together with CanRename
            // being false.
            return stName == Strings.SettingsObjName;
        }

        public bool CanRename
        {
            get { return false; }
        }

        /// <summary>
        /// Notifies this IObject that the object got renamed, so the object can update its
        /// name in the name attribute if the object keeps its name there.  
        /// This event is only called if the object state is Transient or Good.
        /// </summary>
        public void HandleRenamed()
        {
            // Nop
        }

        /// <summary>
        /// Gets the position in the object content that contains the given number of characters. 
        /// Used for linking compiler messages to source code.
        /// </summary>
        /// <param name="nPosition">The position after the given number of characters.</param>
        /// <returns>The text to be displayed for the position.</returns>
        public string GetPositionText(long nPosition)
        {
            return null;
        }

        /// <summary>
        /// Gets a part of the object content as a string.
        /// </summary>
        /// <param name="nPosition">The position of the first character in the content.</param>
        /// <param name="nLength">The number of characters in the content or -1 for all how left.</param>
        /// <param name="bWord"><c>true</c> if the <paramref name="nPosition"/> is a word index 
        /// and <paramref name="nLength"/> is a word count. If this parameter is <paramref name="true"/>
        /// only the default language is returned and the actual length of the content (with spaces)
        /// is returned through the parameter <paramref name="nLength"/></param>
        /// <returns>The content as a string. <paramref name="nLength"/> characters are returned in the
        /// string.</returns>
        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            return null;
        }

        public IEmbeddedObject[] EmbeddedObjects
        {
            // Returns a new empty array on every call, never null.
            get { return new IEmbeddedObject[0]; }
        }

        /// <summary>
        /// Getting an IUniqueIdGenerator, if the object has embedded 
        /// objects, that can generate a unique identifier for each of these.
        /// </summary>
        /// <value>The UniqueIdGenerator is optional, return <b>null</b> if
        /// the object does not implement this interface.</value>
        public IUniqueIdGenerator UniqueIdGenerator
        {
            get { return null; }
        }

        #endregion

        #region IGenericObject members

        public bool AcceptsParentObject(IObject parentObject)
        {
            return CNCSettingsFactory.AcceptsParentObject(parentObject, true);
        }

        public bool AcceptsChildObject(Type childObjectType)
        {
            return false;
        }

        /// <summary>
        /// Deletes are disallowed.
        /// </summary>
        public int CheckRelationships(IObject parent, IObject[] childObjects)
        {
            string stApplicationType = typeof (IApplicationObject).FullName;

            // A settings object with children is rejected with 1, and one with a parent that isn't
            // accepted gets -1. The child check runs first, so it wins when both conditions fail.
            if (childObjects.Length != 0)
            {
                return 1;
            }
            if (!CNCSettingsFactory.AcceptsParentObject(parent,false))
            {
                return -1;
            }

            return 0;
        }
        #endregion
    }
}
#endregion

#region DelPrev
namespace PELTELOR.ElreVia.CNCEditor
{
    using PELTELOR.ElreVia.Core.Objects;
    using System;
    using System.Diagnostics;

    /// <summary>
    /// Prevent deletion of Path Preprocessors (CNCASettings objects).
    /// </summary>
    public class DelPrev
    {
        public DelPrev()
        {
            APEnvironment.ObjectMgr.ObjectRemoving += OnObjectRemoving;
        }

        /// <remarks>We may throw a <see cref="Exception"/> but don't want any other handlers to try to satisfy the request.
        /// Typically we let exceptions "fall through" to the compiler/IDE/messagebox, but there is no opportunity to report
        /// the deletion failure after the object to be deleted is gone.
        /// We must also take care that no popups are shown during (potential) application close events.
        /// </remarks>
        void OnObjectRemoving(object sender, ObjectCancelEventArgs e)
        {
            IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            // Cancels removal only for settings objects that have a parent which still holds CNC
            // objects. Settings without a parent, or whose parent has no CNC objects, can be
            // removed.
            if (typeof(ICNCSettings).IsAssignableFrom(stub.ObjectType)
                && stub.ParentObjectGuid != Guid.Empty
                && Common.ContainsCNCObject(stub.ProjectHandle, stub.ParentObjectGuid))
            {
                // Cancelling through the event args reports the failure before the object is gone,
                // instead of throwing from the handler.
                e.Cancel(new Exception(Strings.SettingsNoDel));
            }
        }


    }
}
#endregion

#pragma warning restore 649
