/*
 * Reads DXF entity records and places their coordinates. The Read* methods look up group codes in
 * a DXFRecord and convert their values, throwing DXFException with the record position when a
 * required code is absent. The OCS2* methods turn an entity's elevation and extrusion direction
 * into transforms toward block and world coordinates. Single-value readers take the first matching
 * group, while ReadVecDef and ReadArcParams let a later group override an earlier one.
 */
using System;
using PELTELOR.ElreVia.CNCFBInstance;

namespace PELTELOR.ElreVia.CNCEditor.dxf
{
    internal static class TransH
    {
        /// <summary>
        /// The rotation is the matrix MathU.ArbitraryAxis derives from the extrusion, and the
        /// translation is that matrix applied to (0, 0, dElevation), i.e. the elevation offset
        /// expressed in the rotated frame.
        /// </summary>
        public static CSTransform OCS2BCS(double dElevation,
                                          Vector3 vExtrusion)
        {
            Matrix3 m = MathU.ArbitraryAxis(vExtrusion);

            return new CSTransform(m, m.Times(0, 0, dElevation));
        }

        public static CSTransform OCS2WCS(double dElevation,
                                          Vector3 vExtrusion,
                                          CSTransform tBCS2WCS)
        {
            // Combines the OCS-to-BCS transform with tBCS2WCS, placed on the left of the product,
            // into one OCS-to-WCS transform.
            return tBCS2WCS * OCS2BCS(dElevation, vExtrusion);
        }

        public static Vector3 OCS2WCS(double dElevation,
                                      Vector3 vExtrusion,
                                      CSTransform tBCS2WCS,
                                      Vector3 v)
        {
            return OCS2WCS(dElevation, vExtrusion, tBCS2WCS).Apply(v);
        }

        public static double GetFloat(IDXFValue v)
        {
            // The cast throws InvalidCastException when the group holds another value type; GetInt
            // and GetText behave the same way.
            DXFValueFloat vf = (DXFValueFloat)v;
            return vf.Value;
        }

        public static int GetInt(IDXFValue v)
        {
            DXFValueInt vi = (DXFValueInt)v;
            return vi.Value;
        }

        public static string GetText(IDXFValue v)
        {
            DXFValueText vt = (DXFValueText)v;
            return vt.Value;
        }

        public static IDXFValue ReadParam(DXFRecord r, int iGroupCode)
        {
            // Returns the value of the first group with this code, or null when the record has
            // none.
            IDXFValue res = null;

            foreach (DXFGroup g in r.Groups)
            {
                if (g.GroupCode == iGroupCode)
                {
                    res = g.Value;
                    break;
                }
            }

            return res;
        }

        public static double ReadParamFloatDef(DXFRecord r, int iGroupCode,
                                               double dDef)
        {
            IDXFValue v = ReadParam(r, iGroupCode);
            return v != null ? GetFloat(v) : dDef;
        }

        public static double ReadParamFloat(DXFRecord r, int iGroupCode)
        {
            // NaN is the absence marker, so a group that is present but holds NaN also raises the
            // missing-code error.
            double dRes = ReadParamFloatDef(r, iGroupCode, double.NaN);
            if (double.IsNaN(dRes))
            {
                string st = string.Format(Strings.DXG_GC_Missing_1,
                                          iGroupCode);
                throw new DXFException(st, r.Pos);
            }

            return dRes;
        }

        public static string ReadParamTextDef(DXFRecord r,
                                              int iGroupCode, string stDef)
        {
            IDXFValue v = ReadParam(r, iGroupCode);

            return v != null ? GetText(v) : stDef;
        }

        public static string ReadParamText(DXFRecord r, int iGroupCode)
        {
            IDXFValue v = ReadParam(r, iGroupCode);

            if (v == null)
            {
                string st = string.Format(Strings.DXG_GC_Missing_1,
                                          iGroupCode);
                throw new DXFException(st, r.Pos);
            }

            return GetText(v);
        }

        public static int ReadParamIntDef(DXFRecord r, int iGroupCode,
                                          int iDef)
        {
            IDXFValue v = ReadParam(r, iGroupCode);
            return v != null ? GetInt(v) : iDef;
        }

        public static Vector3 ReadVecDef(DXFRecord r, Vector3 vDef,
                                         int iX, int iY, int iZ)
        {
            // Starts from vDef and overwrites each coordinate whose code appears; if a code
            // repeats, its last occurrence wins.
            Vector3 vRes = vDef;

            foreach (DXFGroup g in r.Groups)
            {
                if (g.GroupCode == iX)
                    vRes.x = GetFloat(g.Value);
                else if (g.GroupCode == iY)
                    vRes.y = GetFloat(g.Value);
                else if (g.GroupCode == iZ)
                    vRes.z = GetFloat(g.Value);
            }

            return vRes;
        }

        public static Vector3 ReadVec(DXFRecord r, int iX, int iY, int iZ)
        {
            // z defaults to 0, so only iX and iY are required. A record carrying those but not iZ
            // yields (x, y, 0).
            Vector3 vDef = new Vector3(double.NaN, double.NaN, 0);
            Vector3 vRes = ReadVecDef(r, vDef, iX, iY, iZ);
            if (double.IsNaN(vRes.x) || double.IsNaN(vRes.y))
            {
                string st = string.Format(Strings.DXG_GC_Missing_2, iX, iY);
                throw new DXFException(st, r.Pos);
            }

            return vRes;
        }

        public static Vector3 ReadExtrusion(DXFRecord r)
        {
            // Extrusion codes default to (0, 0, 1). Vectors within 0.00001 of unit length are
            // accepted and normalized, so (0, 0, 1.000005) becomes (0, 0, 1), while (0, 0, 2)
            // throws DXF_NonUnitExtrusion.
            Vector3 v = ReadVecDef(r, new Vector3(0, 0, 1), 210, 220, 230);

            if (Math.Abs(v.Length() - 1) > 0.00001)
            {
                throw new DXFException(Strings.DXF_NonUnitExtrusion, r.Pos);
            }

            return v.Normalized();
        }

        public static string ReadLayerName(DXFRecord r)
        {
            // Group code 8 carries the layer name and is required.
            return ReadParamText(r, 8);
        }

        public static void ReadArcParams(DXFRecord r, out double rRadius,
                                         out double rStartAngle,
                                         out double rEndAngle)
        {
            // NaN marks each value as not yet seen. All three codes 40, 50 and 51 must be present
            // or the method throws, and a later duplicate overrides an earlier one.
            rRadius = double.NaN;
            rStartAngle = double.NaN;
            rEndAngle = double.NaN;

            foreach (DXFGroup g in r.Groups)
            {
                switch (g.GroupCode)
                {
                    case 40:
                        rRadius = GetFloat(g.Value);
                        break;
                    case 50:
                        rStartAngle = GetFloat(g.Value);
                        break;
                    case 51:
                        rEndAngle = GetFloat(g.Value);
                        break;
                }
            }

            if (double.IsNaN(rRadius) ||
                double.IsNaN(rStartAngle) ||
                double.IsNaN(rEndAngle))
            {
                string st = string.Format(Strings.DXG_GC_Missing_3, 40, 50, 51);
                throw new DXFException(st, r.Pos);
            }
        }
    }
}
