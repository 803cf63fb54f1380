/*
 * Builds and compares the entries of a geometry table. Each entry is either a positioning, linear,
 * arc, ellipse or spline move holding a GeoElemParams record, or an M-function entry holding a
 * short value and two doubles. TableElemFactory turns a preprocessed IGeoInfo plus its
 * PreProcState into the matching element by switching on MOVTYP, or creates a default-constructed
 * element from a TableElemType. Every element reports its TableElemType, dispatches itself to an
 * IElemVisitor through Accept, and offers Eq for relative-tolerance equality. The storage,
 * duplication and serialization attributes on the fields decide what is stored and copied for each
 * class.
 */
using System.Collections.Generic;
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.CNCEditor;
using 
PELTELOR.ElreVia.CNCFBInstance;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.TextDocument;
// using PELTELOR.ElreVia.PlotLib; (this build: nothing of it is used here, and that namespace would hide the type _PlotLib.PlotLib from the editor)
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR
{
  namespace ElreVia
  {
    namespace CNCEditor
    {
      #region internal static class TableElemFactory

      internal static class TableElemFactory
      {      
        /// <summary>
        /// Factory method for creating an element #gi# that sits in a table of a DiscVisualElem or 
        /// a preprocessed block #s#.
        /// </summary>
        /// <param name="gi"></param>
        /// <param name="pps"></param>
        /// <returns></returns>
        public static ITableElem Create(IGeoInfo gi, PreProcState pps)
        {
          // Passing EMPTY leaves the choice to MOVTYP, except that the zero-length rule in the
          // three-argument overload may still apply, depending on EMPTY's numeric value.
          return TableElemFactory.Create(gi, pps, TableElemType.EMPTY);
        }

        /// <summary>
        /// Factory method for creating an element of type #type# that sits in a table of a DiscVisualElem or 
        /// a preprocessed block #s# at a given state #pps#.
        /// </summary>
        /// <param name="gi"></param>
        /// <param name="pps"></param>
        /// <param name="type">When polymorpth positions are used, this value can be 
        /// given to overwrite the MOVTYP</param>
        /// <returns></returns>
        public static ITableElem Create(IGeoInfo gi, PreProcState pps, TableElemType type)
        {
          // MOVTYP picks the element class. The type argument only matters for MOVTYP 0 and 100,
          // where it can turn a plain position into a rapid one.
          switch (gi.MOVTYP) 
          {          
            case 0:
            case 100:
              // A rapid position results when POS92 is requested explicitly, or when type is
              // anything other than the enum's zero value and the move has zero length. Example:
              // POS92 with LENGTH 5 still gives GeoElemRapidPos because the first test wins, while
              // the zero type value with LENGTH 0 gives GeoElemPos.
              if (type == TableElemType.POS92 || (type != 0 && gi.LENGTH == 0))
                return new GeoElemRapidPos(gi, pps);
              return new GeoElemPos(gi, pps);
            case 1:
            case 101:
            case 102:
              return new GeoElemLin(gi, pps);
            case 2:
            case 3:
              return new GeoElemArc(gi, pps);
            case 8:
            case 9:
              return new GeoElemEllipse(gi, pps);
            case 5:
            case 10:
              return new GeoElemSpline3(gi, pps);
            case 120:
              // M-function entries take no PreProcState, and only the HELPID, T1 and T2 fields of
              // gi are read.
              return new MFunElem(gi);
            default:
              // Any other MOVTYP reports a trace failure and yields null, so callers receive no
              // element for such moves.
              Trace.Fail("Not implemented yet");
              return null;
          }
        }

        /// <summary>
        /// Factory method for creating an element of type #t#.
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public static ITableElem Create(TableElemType t)
        {
          ITableElem newte = null;

          // Produces an element with default contents and needs no IGeoInfo. For example, ARC
          // gives a clockwise arc centred at the origin with normal (0,0,1).
          switch (t) 
          {
            case TableElemType.POS0:
              newte = new GeoElemPos();
              break;

            case TableElemType.LIN:
              newte = new GeoElemLin();
              break;

            case TableElemType.ARC:
              newte = new GeoElemArc();
              break;

            case TableElemType.ELLIPSE:
              newte = new GeoElemEllipse();
              break;

            case TableElemType.SPLINE3:
              newte = new GeoElemSpline3();
              break;

            case TableElemType.POS92:
              newte = new GeoElemRapidPos();
              break;

            case TableElemType.MFUN:
              newte = new MFunElem();
              break;

            // EMPTY lands here and returns null, even though it is listed by GetAllTypes and named
            // by TypeName. Any unlisted value does the same.
            default:
              Trace.Fail("Not implemented yet");
              newte = null;
              break;
          }

          return newte;
        }

        /// <summary>
        /// Maps each type to its localized label from Strings. Values outside the eight listed
        /// members produce the literal text ERROR.
        /// </summary>
        public static string TypeName(TableElemType t)
    {
      switch (t) 
            {
              case TableElemType.POS0     : return Strings.Table_El_Pos0;
              case TableElemType.LIN      : return Strings.Table_El_Lin;
              case TableElemType.ARC      : return Strings.Table_El_Arc;
              case TableElemType.ELLIPSE  : return Strings.Table_El_Ellipse;
              case TableElemType.SPLINE3  : return Strings.Table_El_Spline3;
              case TableElemType.POS92    : return Strings.Table_El_Pos92;
              case TableElemType.MFUN     : return Strings.Table_El_MFun;
              case TableElemType.EMPTY   : return Strings.Table_El_Empty;
              default: return "ERROR";
            }
          }

        /// <summary>
        /// Returns the shared static array itself, typed as a collection. Arrays are fixed-size, so
        /// Add, Remove and Clear on the result throw NotSupportedException.
        /// </summary>
        public static System.Collections.Generic.ICollection<TableElemType> GetAllTypes() 
        {
          return s_types;
        }  
      
        /// <summary>
        /// The order here is the order in which callers enumerate the types, with EMPTY last.
        /// </summary>
        private static TableElemType[] s_types = new TableElemType[] 
          {TableElemType.POS0
          ,TableElemType.LIN
          ,TableElemType.ARC
          ,TableElemType.ELLIPSE
          ,TableElemType.SPLINE3
          ,TableElemType.POS92
          ,TableElemType.MFUN
          ,TableElemType.EMPTY
          };
      }
      #endregion
  
      #region MFunElem
      /// <summary>
      /// Table entry for MOVTYP 120 that carries no geometry, only a short code and two double
      /// parameters, each serialized under its own name and copied by value.
      /// </summary>
      [Core.Components.TypeGuid( "{655067EA-0BBB-437d-910D-D247494B9A83}" )]
      [StorageVersion( "3.4.0.0" )]
      internal class MFunElem : GenericObject2, IMFunElem
      {    
        [StorageVersion( "3.4.0.0" ), DefaultDuplication(DuplicationMethod.Value), DefaultSerialization("Value")]
        private short m_sVal;
        [StorageVersion( "3.4.0.0" ), DefaultDuplication(DuplicationMethod.Value), DefaultSerialization("P1")]
        private double m_dP1;
        [StorageVersion( "3.4.0.0" ), DefaultDuplication(DuplicationMethod.Value), DefaultSerialization("P2")]
        private double m_dP2;

        public MFunElem()
        {
        }

        public MFunElem(short sVal, double dP1, double dP2)
        {
          m_sVal = sVal;
          m_dP1 = dP1;
          m_dP2 = dP2;
        }

        public MFunElem(IGeoInfo gi) {
          // Only MOVTYP 120 input is expected. Trace.Assert reports a mismatch, but construction
          // continues.
          Trace.Assert(gi.MOVTYP == 120);
          // The code comes from the first HELPID entry, and the rest of HELPID is not read.
          m_sVal = gi.HELPID[0];
          m_dP1 = gi.T1;
          m_dP2 = gi.T2;
        }

        #region IMFunElem Members

        public short Value
        {
          get { return m_sVal; }
          set { m_sVal=value; }
        }

        public double Param1
        {
          get { return m_dP1; }
          set { m_dP1 = value; }
        }

        public double Param2
        {
          get { return m_dP2; }
          set { m_dP2 = value; }
        }

        #endregion

        #region ITableElem Members

		public object Accept(IElemVisitor v)
        {
			// Casting to IMFunElem selects the visitor overload for that interface rather than one
			// for the concrete class.
			return v.Visit(this as IMFunElem);
        }

        public bool Eq(ITableElem te, double dEpsRel)
        {
            // Any IMFunElem implementation is accepted, not only MFunElem. Anything else,
            // including null, compares unequal.
            IMFunElem mf = te as IMFunElem;
          if (mf == null)
            return false;
          // The code must match exactly, while the two parameters need only be relatively close
          // within dEpsRel.
          return Value == mf.Value
            && MathU.RelClose(Param1, mf.Param1, dEpsRel)
            && MathU.RelClose(Param2, mf.Param2, dEpsRel);
        }

        public TableElemType Type
        {
          get { return TableElemType.MFUN; }
        }
        #endregion
      }
      #endregion

      #region public class GeoElemBase
      /// <summary>
      /// Common base for geometric entries. It holds the GeoElemParams record, which is deep-copied
      /// on duplication, plus helpers that keep vectors as three-element double arrays so they
      /// serialize and deep-copy as plain arrays.
      /// </summary>
      [Core.Components.TypeGuid( "{D03D8712-1D64-4838-B9B3-A4ECBDC121C3}" )]
      [StorageVersion( "3.4.0.0" )]
      internal class GeoElemBase : GenericObject2
      {
        [DefaultDuplication(DuplicationMethod.Deep), DefaultSerialization("Params")]
        [StorageVersion( "3.4.0.0" )]
        protected GeoElemParams m_params; //link to the PGM source code

        public GeoElemBase()
        {
          // A fresh record is created so derived constructors can write to Params without a null
          // check, as the ellipse constructors do.
          m_params = new GeoElemParams();
        }

        public GeoElemBase(GeoElemParams ps)
        {
          // The given record is kept by reference, not copied, so later changes made through the
          // caller's reference show up in this element.
          m_params = ps;
        }

        /// <summary>
        /// Every derived Eq starts with Params.Eq, so this record is the main input to equality.
        /// The setter swaps the reference.
        /// </summary>
        public GeoElemParams Params
        {
          get { return m_params; }
          set { m_params = value; }
        }

        /// <summary>
        /// Copies the three coordinates into a new array, so later changes to v do not reach the
        /// element.
        /// </summary>
        protected static double[] Vec2Arr(IVector3 v) 
        {
          return new double[] {v.X, v.Y, v.Z};
        }

        /// <summary>
        /// Writes into the existing array instead of allocating, so the array held in a field keeps
        /// its identity. ds needs at least three entries.
        /// </summary>
        protected static void AssVec2Arr(double[] ds, IVector3 v)
        {
          ds[0] = v.X;
          ds[1] = v.Y;
          ds[2] = v.Z;
        }
        
        protected static Vector3 Arr2Vec(double[] ds)
        {
          // Checks for an array of the wrong length, for example after deserialization, before
          // indexing into it.
          Trace.Assert(ds.Length == 3);
          return new Vector3(ds[0], ds[1], ds[2]);
        }

      }
      #endregion
      #region public class GeoElemPos

      /// <summary>
      /// Plain positioning entry built from MOVTYP 0 or 100. It holds no data beyond Params and
      /// differs from GeoElemRapidPos only in its class and reported type.
      /// </summary>
      [Core.Components.TypeGuid( "{8D55F352-4C9D-400a-B567-745E61FE18C4}" )]
      [StorageVersion( "3.4.0.0" )]
      internal class GeoElemPos : GeoElemBase, IGeoElem
      {
        public GeoElemPos() : base() 
		{ 
		}

        public GeoElemPos(GeoElemParams ps) : base(ps) 
		{ 
		}

        public GeoElemPos(IGeoInfo gi, PreProcState pps) : base(new GeoElemParams(gi, pps)) 
        {
          Trace.Assert(gi.MOVTYP == 0
            || gi.MOVTYP == 100);
        }

        // for IGeoElem
        public TableElemType Type
        {
          get { return TableElemType.POS0; }
        }

        public object Accept(IElemVisitor v)
        {
          // v.Visit(this) resolves at compile time to the overload for the concrete class.
          return v.Visit(this);
        }

        public bool Eq(ITableElem te, double dEpsRel)
        {
          // The cast requires a GeoElemPos, so a GeoElemRapidPos with identical Params is never
          // equal to this element.
          GeoElemPos gep = te as GeoElemPos;
          if (gep == null)
            return false;
          return Params.Eq(gep.Params, dEpsRel);
        }
      }
      #endregion

      #region public class GeoElemRapidPos

      /// <summary>
      /// Rapid positioning entry, chosen by the factory for POS92 requests and for zero-length
      /// moves. It stores the same data as GeoElemPos.
      /// </summary>
      [Core.Components.TypeGuid( "{206FD70B-872D-4994-A967-665D981B5082}" )]
      [StorageVersion( "3.4.0.0" )]
      internal class GeoElemRapidPos : GeoElemBase, IGeoElem
      {
        public GeoElemRapidPos() : base() 
		{ 
		}

        public GeoElemRapidPos(GeoElemParams ps) : base(ps) 
		{ 
		}

        public GeoElemRapidPos(IGeoInfo gi, PreProcState pps) : base(new GeoElemParams(gi, pps)) 
        {
          Trace.Assert(gi.MOVTYP == 0
            || gi.MOVTYP == 100);
        }

        // for IGeoElem
        public TableElemType Type
        {
          get { return TableElemType.POS92; }
        }

        public object Accept(IElemVisitor v)
        {
          return v.Visit(this);
        }

        public bool Eq(ITableElem te, double dEpsRel)
        {
          // As with GeoElemPos, only elements of this class can compare equal, whatever their
          // Params.
          GeoElemRapidPos gep = te as GeoElemRapidPos;
          if (gep == null)
            return false;
          return Params.Eq(gep.Params, dEpsRel);
        }
      }
      #endregion

      #region public class GeoElemLin

      /// <summary>
      /// Linear move entry for MOVTYP 1, 101 or 102. All of its data lives in Params.
      /// </summary>
      [Core.Components.TypeGuid( "{B376CAFF-20C6-48df-8704-F6BB44902F3D}" )]
      [StorageVersion( "3.4.0.0" )]
      internal class GeoElemLin : GeoElemBase, IGeoElem
      {
        public GeoElemLin() : base() 
		{ 
		}

        public GeoElemLin(GeoElemParams ps) : base(ps) 
		{ 
		}

        public GeoElemLin(IGeoInfo gi, PreProcState pps) : base(new GeoElemParams(gi, pps)) 
        {
          Trace.Assert(gi.MOVTYP == 1
            || gi.MOVTYP == 101
            || gi.MOVTYP == 102);
        }

        // for IGeoElem
        public TableElemType Type
        {
          get { return TableElemType.LIN; }
        }

        public object Accept(IElemVisitor v)
        {
          return v.Visit(this);
        }

        public bool Eq(ITableElem te, double dEpsRel)
        {
          GeoElemLin gel = te as GeoElemLin;
          if (gel == null)
            return false;
          return Params.Eq(gel.Params, dEpsRel);
        }
      }
      #endregion

      #region public class GeoElemArc

      /// <summary>
      /// Arc entry that adds orientation, centre and normal to Params. The orientation is stored as
      /// a short and the vectors as three-element arrays, converted on each property access.
      /// </summary>
      [Core.Components.TypeGuid( "{63BFE613-D407-41c7-BF8B-607937974203}" )]
      [StorageVersion( "3.4.0.0" )]
      internal class GeoElemArc : GeoElemBase, IGeoElem
      {      
        [StorageVersion( "3.4.0.0" ), DefaultDuplication(DuplicationMethod.Value), DefaultSerialization("Orientation")]
        private short m_sOrientation;
        [StorageVersion( "3.4.0.0" ), DefaultDuplication(DuplicationMethod.Deep), DefaultSerialization("Center")]
        private double[] m_center;
        [StorageVersion( "3.4.0.0" ), DefaultDuplication(DuplicationMethod.Deep), DefaultSerialization("Normal")]
        private double[] m_normal;

        public GeoElemArc() : base()
        {
          m_sOrientation = (short)Orientation.CLW;
          m_center = GeoElemBase.Vec2Arr(new Vector3(0, 0, 0));
          m_normal = GeoElemBase.Vec2Arr(new Vector3(0, 0, 1));
        }

        public GeoElemArc(GeoElemParams ps, Orientation or, IVector3 vCenter, IVector3 vN) : base(ps)
        {
          m_sOrientation = (short)or;
          m_center = GeoElemBase.Vec2Arr(vCenter);
          m_normal = GeoElemBase.Vec2Arr(vN);
        }

        /// <summary>
        /// Constructor arguments are evaluated before the body, so GetCenterWorld's MOVTYP
        /// assertion fires before the one below. MOVTYP 2 gives CLW and 3 gives CCLW.
        /// </summary>
        public GeoElemArc(IGeoInfo gi, PreProcState pps) : this(new GeoElemParams(gi, pps),
          gi.MOVTYP == 2 ? Orientation.CLW : Orientation.CCLW,
          GetCenterWorld(gi),
          gi.vN)
        {
          Trace.Assert(gi.MOVTYP == 2
            || gi.MOVTYP == 3);
        }

        public Orientation Orient
        {
          get { return (Orientation) m_sOrientation; }
          set { m_sOrientation = (short)value; }
        }

        // For #Orientation == CW|CCW#: Center and normal is given in global coordinate system.
        public Vector3 Center
        {
          // Each get builds a new Vector3 from the array, so changing the returned value does not
          // change the arc. Assign Center to store a change.
          get { return GeoElemBase.Arr2Vec(m_center); }
          set { GeoElemBase.AssVec2Arr(m_center, value); }
        }
        public Vector3 Normal
        {
          get { return GeoElemBase.Arr2Vec(m_normal); }
          set { GeoElemBase.AssVec2Arr(m_normal, value); }
        }

        // for IGeoElem
        public TableElemType Type
        {
          get { return TableElemType.ARC; }
        }

        public object Accept(IElemVisitor v)
        {
          return v.Visit(this);
        }

        public bool Eq(ITableElem te, double dEpsRel)
        {
          GeoElemArc gea = te as GeoElemArc;
          if (gea == null)
            return false;
          // Orientation must match exactly, while centre and normal are compared as vectors with
          // relative tolerance.
          return Params.Eq(gea.Params, dEpsRel)
          && Orient == gea.Orient
          && MathU.RelClose(Center, gea.Center, dEpsRel)
          && MathU.RelClose(Normal, gea.Normal, dEpsRel);
        }

        /// <summary>
        /// The centre comes from P1, P2 and P4. Without MODE_3D they are returned unchanged, e.g.
        /// P1=10, P2=5, P4=0 gives (10,5,0). With MODE_3D the vector is multiplied by the matrix
        /// built from vX, vY and vN.
        /// </summary>
        public static Vector3 GetCenterWorld(IGeoInfo gi)
        {
          Trace.Assert(gi.MOVTYP == 2
            || gi.MOVTYP == 3);

          Vector3 center = new Vector3(gi.P1, gi.P2, gi.P4);
          if (gi.MODE_3D)
          {
            Matrix3 mtx = new Matrix3(gi.vX, gi.vY, gi.vN);
            return mtx.Times(center);
          }
          else
            return center;
        }
      }
      #endregion

      #region public class GeoElemEllipse

      /// <summary>
      /// Planar ellipse entry that adds orientation, centre, pitch angle in radians and axis ratio
      /// b/a to Params. Every constructor forces Mode3D off.
      /// </summary>
      [Core.Components.TypeGuid( "{9B479CFF-8A19-46ba-8222-14F3334C2AF5}" )]
      [StorageVersion( "3.4.0.0" )]
      internal class GeoElemEllipse : GeoElemBase, IGeoElem
      {
        [StorageVersion( "3.4.0.0" ), DefaultDuplication(DuplicationMethod.Value), DefaultSerialization("Orientation")]
        private short m_sOrientation;
        [StorageVersion( "3.4.0.0" ), DefaultDuplication(DuplicationMethod.Deep), DefaultSerialization("Center")]
        private double[] m_center; //global
        [StorageVersion( "3.4.0.0" ), DefaultDuplication(DuplicationMethod.Value), DefaultSerialization("Pitch")]
        private double m_dPitch; //[rad]
        [StorageVersion( "3.4.0.0" ), DefaultDuplication(DuplicationMethod.Value), DefaultSerialization("Ratio")]
        private double m_dRatio; //b/a

        public GeoElemEllipse() : base()
        {
          m_sOrientation = (short)Orientation.CLW;
          m_center = GeoElemBase.Vec2Arr(new Vector3(0, 0, 0));
          m_dPitch = 0;
          m_dRatio = 1.0;
          // Ellipses are handled only as 2D, so Params is marked that way even for a default
          // element.
          Params.Mode3D = false;
        }

        public GeoElemEllipse(GeoElemParams ps, Orientation or, IVector3 vCenter, double dPitch_rad, double dRatio) : base(ps)
        {
          // Ratio must lie in (0, 1]: 0.5 passes, while 0 or 1.2 are reported. The value is stored
          // anyway, since Trace.Assert does not throw.
          Trace.Assert(0 < dRatio && dRatio <= 1.0);
          m_sOrientation = (short)or;
          m_center = GeoElemBase.Vec2Arr(vCenter);
          m_dPitch = dPitch_rad;
          m_dRatio = dRatio;
          Params.Mode3D = false;
        }

        /// <summary>
        /// The centre combines P1 and P2 with the start position's Z, the pitch comes from P7 and
        /// the ratio from P8. MOVTYP 8 gives CLW and 9 gives CCLW.
        /// </summary>
        public GeoElemEllipse(IGeoInfo gi, PreProcState pps) : this(new GeoElemParams(gi, pps),
          gi.MOVTYP == 8 ? Orientation.CLW : Orientation.CCLW,
          MathU.V3(gi.P1, gi.P2, gi.START_POS.Z),
          gi.P7, gi.P8)
        {
                Trace.Assert(gi.MOVTYP == 8 
            || gi.MOVTYP == 9);
          // This check runs after the chained constructor has already set Mode3D to false, so it
          // inspects the input, not the element.
          Trace.Assert(!gi.MODE_3D);
        }

        public Orientation Orient
        {
          get { return (Orientation) m_sOrientation; }
          set { m_sOrientation = (short)value; }
        }

        public Vector3 Center
        {
          get { return GeoElemBase.Arr2Vec(m_center); }
          set { GeoElemBase.AssVec2Arr(m_center, value); }
        }

        public double Pitch
        {
          get { return m_dPitch;}
          set { m_dPitch = value;}
        }

        // #0 < m_dRatio <= 1.0#
        public double Ratio
        {
          get { return m_dRatio;}
          set { 
            // Same range rule as the constructor, and the assignment still happens when the
            // assertion reports a failure.
            Trace.Assert(0 < value && value <= 1.0);
            m_dRatio = value;}
        }

        // for IGeoElem
        public TableElemType Type
        {
          get { return TableElemType.ELLIPSE; }
        }

        public object Accept(IElemVisitor v)
        {
          return v.Visit(this);
        }

        public bool Eq(ITableElem te, double dEpsRel)
        {
          GeoElemEllipse gee = te as GeoElemEllipse;
          if (gee == null)
            return false;
          // Every stored field takes part: orientation exactly, and centre, pitch and ratio within
          // the relative tolerance.
          return Params.Eq(gee.Params, dEpsRel)
          && Orient == gee.Orient
          && MathU.RelClose(Center, gee.Center, dEpsRel)
          && MathU.RelClose(Pitch, gee.Pitch, dEpsRel)
          && MathU.RelClose(Ratio, gee.Ratio, dEpsRel);
        }
      }
      #endregion

      #region public class GeoElemSpline3

      /// <summary>
      /// Spline entry for MOVTYP 5 or 10. Like the positions and lines, it stores nothing beyond
      /// Params.
      /// </summary>
      [Core.Components.TypeGuid( "{D1C64F5B-9E86-4a99-B3B4-547E825F173D}" )]
      [StorageVersion( "3.4.0.0" )]
      internal class GeoElemSpline3 : GeoElemBase, IGeoElem
      {
        public GeoElemSpline3() : base()
        {
        }

        public GeoElemSpline3(GeoElemParams ps) : base(ps) 
        {
        }

        public GeoElemSpline3(IGeoInfo gi, PreProcState pps) : this(new GeoElemParams(gi, pps))
        {
          // The MOVTYP check runs only after the params record has already been built from gi.
          Trace.Assert(gi.MOVTYP == 5
            || gi.MOVTYP == 10);
        }

        // for IGeoElem
        public TableElemType Type
        {
          get { return TableElemType.SPLINE3; }
        }

        public object Accept(IElemVisitor v)
        {
          return v.Visit(this);
        }

        public bool Eq(ITableElem te, double dEpsRel)
        {
          GeoElemSpline3 ges = te as GeoElemSpline3;
          if (ges == null)
            return false;
          return Params.Eq(ges.Params, dEpsRel);
        }
      }
      #endregion
    }
  }
}
