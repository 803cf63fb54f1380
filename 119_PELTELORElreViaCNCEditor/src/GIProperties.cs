/*
 * Builds and refreshes a read-only property-view tree that describes one CNC geometry element (an
 * IGeoInfo). The constructor creates a root node and records the element's move type and 3D mode.
 * Update rebuilds the tree only when the new element's move type or mode is incompatible with
 * those; otherwise it rewrites the values of the existing nodes in place. Every value goes through
 * the string Set overload, which keys nodes by a dotted path in m_elems: a known path gets its
 * value replaced, and an unknown one gets a new node from PropNodeCreator appended under its
 * parent. SetSelected fills the selection category and SetFields the raw-field category, both
 * under the same root.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.CNCFBInstance;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.CNCEditor
{

	internal class GIProperties
	{

		/// <summary>
		/// Precision for the composite summary strings of vectors, positions and arrays; single
		/// doubles are formatted with precision -1 instead.
		/// </summary>
		const int PREC_DISPLAY = 4;

		// CNC move types
		const int MT_START0 = 0;
		/// <summary>
		/// Move-type codes compared with gi.MOVTYP. SetSelected relies on their order: arcs (2, 3)
		/// are tested with &lt;= MT_CCLW and ellipses (8, 9) with &gt;= MT_ELL_CCLW.
		/// </summary>
		const int MT_LINE = 1;
		const int MT_CLW = 2;
		const int MT_CCLW = 3;
		const int MT_SP2D = 5;
		const int MT_ELL_CCLW = 8;
		const int MT_ELL_CLW = 9;
		const int MT_SP3D = 10;
		const int MT_SP2D_5 = 11;
		const int MT_START92 = 92;
		const int MT_DWELL = 100;
		const int MT_PositionBlindlyTo = 110;
		const int MT_MFUNktion = 120;


		/// <summary>
		/// Root of the displayed tree; replaced whenever Update finds the new element incompatible.
		/// </summary>
		IPropertyViewNode m_root;

		/// <summary>
		/// Move type and 3D mode that the current tree was built for, used by Update to decide
		/// whether the nodes can be reused.
		/// </summary>
		int m_iMovTyp;

		bool m_bMode3D;

		/// <summary>
		/// Maps each node's dotted path to its node, so a repeated Update finds and rewrites
		/// existing nodes instead of appending duplicates.
		/// </summary>
		Dictionary <string, IPropertyViewNode> m_elems;

		/* Utility: */

		static Fun2<string, string, string> fb = (st1, st2) => st1 + "." + st2;

		/* Public: */

		public GIProperties( IPropertyViewNodeItemFactory propFactory, IGeoInfo gi )
		{
			// The root must exist before Update, because every Set call appends under m_root.
			m_root = CreateRootNode( propFactory );
			m_iMovTyp = gi.MOVTYP;
			m_bMode3D = gi.MODE_3D;

			// The cache must exist before Update.
			m_elems = new Dictionary <string, IPropertyViewNode> ();

			// On this first call the compatibility check always passes, because the stored type
			// and mode were just copied from gi, so no rebuild happens.
			Update( propFactory, gi );
		}

		public void Update( IPropertyViewNodeItemFactory propFactory, IGeoInfo gi )
		{
			// Compatible means related move types and the same mode. Example: a tree built for
			// MT_CLW (2) receiving MT_CCLW (3) is reused, while receiving MT_LINE (1) forces a
			// rebuild.
			bool b = IsMoveTypCompatible( gi.MOVTYP, m_iMovTyp )
				&& m_bMode3D == gi.MODE_3D;

			if( !b )
			{
				m_root = CreateRootNode( propFactory );
				// The cache has to be cleared together with the new root, or stale paths would
				// resolve to nodes that are not in the new tree.
				m_elems.Clear();
				m_iMovTyp = gi.MOVTYP;
				m_bMode3D = gi.MODE_3D;
			}

			// One creator per category; the category only applies to newly created nodes, because
			// reused nodes keep theirs.
			PropNodeCreator pnc = new PropNodeCreator( propFactory, Strings.Prp_Cat_Sel );
			PropNodeCreator pnci = new PropNodeCreator( propFactory, Strings.Prp_Cat_GeoInfo );

			// Nodes are keyed by path, not by category, so a name used in both categories would
			// share one node, and SetFields, running second, would set its value.
			SetSelected( pnc, gi );
			SetFields( pnci, gi );
		}

		public IPropertyViewNode Root { get { return m_root; } }

		/* Private: */

		void SetSelected( PropNodeCreator pnc, IGeoInfo gi )
		{
			// An unknown move type is shown as "ERROR".
			Set( pnc, m_root, Strings.Prp_ElemType, "", NameFromType( gi.MOVTYP ) );

			// geometry

			if (gi.MOVTYP != MT_MFUNktion)
			{
				// M-function elements skip these geometry rows.
				Set( pnc, m_root, Strings.Prp_Mode, "", gi.MODE_3D ? "3D" : "2D" );
				Set( pnc, m_root, Strings.Prp_StartPoint, "", gi.START_POS);
				Set( pnc, m_root, Strings.Prp_EndPoint, "", gi.DEST_POS );
				// Tangents at parameters 0 and 1 are normalized before display.
				Set( pnc, m_root, Strings.Prp_StartTang, "", gi.GetTangent(0).Normalized() );
				Set( pnc, m_root, Strings.Prp_EndTang,   "", gi.GetTangent(1).Normalized() );
				Set( pnc, m_root, Strings.Prp_Length, "", gi.LENGTH );
			}

			// typ dependent

			switch( gi.MOVTYP )
			{
				case MT_CLW: case MT_CCLW: case MT_ELL_CCLW: case MT_ELL_CLW:
					// Only circular arcs have a radius, taken from P3; ellipses (8, 9) fail this
					// test.
					if( gi.MOVTYP <= MT_CCLW ) // rad or circle
						Set( pnc, m_root, Strings.Prp_Radius, "", gi.P3 );

					Set( pnc, m_root, Strings.Prp_Apex, Strings.Prp_Apex_Desc, gi.T2 );

					// The default base is the world axes, used for 2D elements.
					Vector3 vX = new Vector3( 1.0, 0.0, 0.0 );
					Vector3 vY = new Vector3( 0.0, 1.0, 0.0 );
					Vector3 vN = new Vector3( 0.0, 0.0, 1.0 );

					// 3D elements use their own vX, vY, vN as the base and also show the normal.
					if( gi.MODE_3D )
					{
						Set( pnc, m_root, Strings.Prp_Normal, Strings.Prp_Normal_Desc, gi.vN );
						vX = new Vector3( gi.vX );
						vY = new Vector3( gi.vY );
						vN = new Vector3( gi.vN );
					}

					Matrix3 mBase = new Matrix3 ( vX, vY, vN );
					// Circular arcs take the third center coordinate from P4, ellipses from the
					// start position's Z.
					double z = gi.MOVTYP <= MT_CCLW ? gi.P4 : gi.START_POS.Z;
					// The center coordinates (P1, P2, z) are mapped through the base matrix; in 2D
					// the base is the identity, so the center stays (P1, P2, z).
					Vector3 vCenter = mBase.Times( gi.P1, gi.P2, z );
					Set( pnc, m_root, Strings.Prp_Center, "", vCenter );

					if( gi.MOVTYP >= MT_ELL_CCLW ) // ellipses
					{
						// P7 is converted from radians to degrees, e.g. π/2 is shown as 90.
						Set( pnc, m_root, Strings.Prp_Pitch, Strings.Prp_Pitch_Desc, gi.P7 * (180.0 / Math.PI) );
						Set( pnc, m_root, Strings.Prp_Ratio, Strings.Prp_Ratio_Desc, gi.P8 );
					}
					break;

				case MT_SP2D: // spline 2D
					{

						// Each axis polynomial is built from four coefficients: P1–P4 for x and
						// P5–P8 for y.
						string stPolyX = StrH.PolyStr( 4, "t", new double[] { gi.P1, gi.P2, gi.P3, gi.P4 } );
						Set( pnc, m_root, "x(t)", Strings.Prp_Spline_XDesc, stPolyX );

						string stPolyY = StrH.PolyStr( 4, "t", new double[] { gi.P5, gi.P6, gi.P7, gi.P8 } );
						Set( pnc, m_root, "y(t)", Strings.Prp_Spline_YDesc, stPolyY );
					}
					break;

				case MT_SP3D: // spline 3D
					{

						string stPolyX = StrH.PolyStr( 4, "t", new double[] { gi.P1, gi.P2, gi.P3, gi.P4 } );
						Set( pnc, m_root, "x(t)", Strings.Prp_Spline_XDesc, stPolyX );

						string stPolyY = StrH.PolyStr( 4, "t", new double[] { gi.P5, gi.P6, gi.P7, gi.P8 } );
						Set( pnc, m_root, "y(t)", Strings.Prp_Spline_YDesc, stPolyY );

						// The 3D spline adds z from P9–P12.
						string stPolyZ = StrH.PolyStr( 4, "t", new double[] { gi.P9, gi.P10, gi.P11, gi.P12 } );
						Set( pnc, m_root, "z(t)", Strings.Prp_Spline_ZDesc, stPolyZ );
					}
					break;

				case MT_SP2D_5: // spline 3D (5 order)
					{

						// Six coefficients per axis, so x, y and z together use P1 through P18.
						string stPolyX = StrH.PolyStr( 4, "t", new double[] { gi.P1, gi.P2, gi.P3, gi.P4, gi.P5, gi.P6 } );
						Set( pnc, m_root, "x(t)", Strings.Prp_Spline_XDesc, stPolyX );

						string stPolyY = StrH.PolyStr( 4, "t", new double[] { gi.P7, gi.P8, gi.P9, gi.P10, gi.P11, gi.P12 } );
						Set( pnc, m_root, "y(t)", Strings.Prp_Spline_YDesc, stPolyY );

						string stPolyZ = StrH.PolyStr( 4, "t", new double[] { gi.P13, gi.P14, gi.P15, gi.P16, gi.P17, gi.P18 } );
						Set( pnc, m_root, "z(t)", Strings.Prp_Spline_ZDesc, stPolyZ );
					}
					break;

				case MT_MFUNktion: // m function
					// The M number is the first HELPID entry cast to int, and its K and L
					// parameters come from T1 and T2.
					Set( pnc, m_root, "M", "", (int) gi.HELPID[ 0 ] );
					Set( pnc, m_root, Strings.Prp_MParamK, "", gi.T1 );
					Set( pnc, m_root, Strings.Prp_MParamL, "", gi.T2 );
					break;
			}
		}

		void SetFields( PropNodeCreator pnc, IGeoInfo gi )
		{
			// Raw IGeoInfo fields for the GeoInfo category.
			Set( pnc, m_root, "MOVTYP", "", gi.MOVTYP );
			Set( pnc, m_root, "OBJ_NR", "", gi.OBJ_NR );
			// Shown one higher than stored, e.g. a stored 0 appears as 1.
			Set( pnc, m_root, "SOURCELINE_NR", "", gi.SOURCELINE_NR + 1 );
			Set( pnc, m_root, "SENTENCE_NR", "", gi.SENTENCE_NR );
			Set( pnc, m_root, "TOOLRADIUS (D) [u]", "", gi.TOOLRADIUS );
			Set( pnc, m_root, "VEL (F) [u/s]", "", gi.VEL);
			Set( pnc, m_root, "VEL_END [u/s]", "", gi.VEL_END );
			Set( pnc, m_root, "VEL_END_STORED [u/s]", "", gi.VEL_END_STORED );
			Set( pnc, m_root, "ACCEL (E+) [u/s²]", "", gi.ACCEL );
			Set( pnc, m_root, "DECEL (E-) [u/s²]", "", gi.DECEL );
			// Bit fields are shown as hex with a 0x prefix, e.g. 255 becomes "0xFF".
			Set( pnc, m_root, "INTERN_MARK", "", String.Format( "0x{0:X}", gi.INTERN_MARK ) );
			Set( pnc, m_root, "INTERN_MARK2", "", String.Format( "0x{0:X}", gi.INTERN_MARK2 ) );
			Set( pnc, m_root, "FEATURE_FLAGS", "", String.Format( "0x{0:X}", gi.FEATURE_FLAGS ) );
			Set( pnc, m_root, "aAdditionalParams", "", gi.aAdditionalParams );

			// A group node with an empty value; the P entries below it get paths of their own that
			// include this node.
			IPropertyViewNode node = Set( pnc, m_root, "P1 .. P18", "", "" );

			// Reads exactly 18 entries, so gi.P must hold at least 18.
			for( int i = 0; i != 18; ++i )
			{
				var stName = String.Format( "P{0}", i + 1 );
				Set( pnc, node, stName, "", gi.P[ i ] );
			}

			Set( pnc, m_root, "T1", "", gi.T1 );
			Set( pnc, m_root, "T2", "", gi.T2 );
			Set( pnc, m_root, "VELADDAX", "", gi.VELADDAX );
			Set( pnc, m_root, "ACCADDAX", "", gi.ACCADDAX );
			Set( pnc, m_root, "DECADDAX", "", gi.DECADDAX );
			Set( pnc, m_root, "HELPID", "", gi.HELPID );
			Set( pnc, m_root, "HELPPOS", "", gi.HELPPOS );
			Set( pnc, m_root, "vX", "", gi.vX );
			Set( pnc, m_root, "vY", "", gi.vY );
			Set( pnc, m_root, "vN", "", gi.vN );
		}

		/// <summary>
		/// Shows the position as a summary string with one child per axis; AUXDATA and SPROFILE are
		/// hex without a prefix.
		/// </summary>
		IPropertyViewNode Set( PropNodeCreator pnc, IPropertyViewNode nodeParent, string stName, string stDesc, PosInfo pi )
		{
			IPropertyViewNode node = Set( pnc, nodeParent, stName, stDesc, StrH.StrFromPI( PREC_DISPLAY, pi ) );
			Set( pnc, node, "X", "", pi.X );
			Set( pnc, node, "Y", "", pi.Y );
			Set( pnc, node, "Z", "", pi.Z );
			Set( pnc, node, "A", "", pi.AA );
			Set( pnc, node, "B", "", pi.BB );
			Set( pnc, node, "C", "", pi.CC );
			Set( pnc, node, "A1 (P)", "", pi.A1 );
			Set( pnc, node, "A2 (Q)", "", pi.A2 );
			Set( pnc, node, "A3 (U)", "", pi.A3 );
			Set( pnc, node, "A4 (V)", "", pi.A4 );
			Set( pnc, node, "A5 (W)", "", pi.A5 );
			Set( pnc, node, "A6", "", pi.A6 );
			Set( pnc, node, "AUXDATA", "", pi.AUXDATA.ToString("X"));
			Set( pnc, node, "SPROFILE", "", pi.SPROFILE.ToString("X"));

			return node;
		}

		IPropertyViewNode Set( PropNodeCreator pnc, IPropertyViewNode nodeParent, string stName, string stDesc, double d, int prec )
		{
			return Set( pnc, nodeParent, stName, stDesc, StrH.StrFromDouble( prec, d ) );
		}

		IPropertyViewNode Set( PropNodeCreator pnc, IPropertyViewNode nodeParent, string stName, string stDesc, double d )
		{
			// A precision of -1 is passed through to StrFromDouble for single values.
			return Set( pnc, nodeParent, stName, stDesc, d, -1 );
		}

		IPropertyViewNode Set( PropNodeCreator pnc, IPropertyViewNode nodeParent, string stName, string stDesc, int i )
		{
			return Set( pnc, nodeParent, stName, stDesc, i.ToString() );
		}

		IPropertyViewNode Set( PropNodeCreator pnc, IPropertyViewNode nodeParent, string stName, string stDesc, IVector3 v )
		{
			IPropertyViewNode node = Set( pnc, nodeParent, stName, stDesc, StrH.StrFromVec( PREC_DISPLAY, v ) );
			Set( pnc, node, "X", "", v.X );
			Set( pnc, node, "Y", "", v.Y );
			Set( pnc, node, "Z", "", v.Z );

			return node;
		}

		/// <summary>
		/// Children are named by index ("0", "1", ...); an empty array produces only the summary
		/// node.
		/// </summary>
		IPropertyViewNode Set( PropNodeCreator pnc, IPropertyViewNode nodeParent, string stName, string stDesc, double[] ds )
		{
			IPropertyViewNode node = Set( pnc, nodeParent, stName, stDesc, StrH.StrFromDs( PREC_DISPLAY, ds, "[", "]" ) );

			for( int i = 0; i != ds.Length; ++i )
			{
				Set( pnc, node, i.ToString(), "", ds[ i ] );
			}

			return node;
		}

		IPropertyViewNode Set( PropNodeCreator pnc, IPropertyViewNode nodeParent, string stName, string stDesc, short[] xs )
		{
			IPropertyViewNode node = Set( pnc, nodeParent, stName, stDesc, StrH.StrFromSs( xs, "[", "]") );

			for( int i = 0; i != xs.Length; ++i )
			{
				Set( pnc, node, i.ToString(), "", xs[ i ] );
			}

			return node;
		}

		/// <summary>
		/// Central overload that all others end in: it returns the cached node for the path, or
		/// creates, attaches and caches a new one.
		/// </summary>
		IPropertyViewNode Set( PropNodeCreator pnc, IPropertyViewNode nodeParent, string stName, string stDesc, string stVal )
		{
			IPropertyViewNode node = null;

			string p = Path( nodeParent, stName );

			if( m_elems.ContainsKey( p ) )
			{
				node = m_elems[ p ];
				IPropertyViewItem item = node.Item;
				string st = (string) item.DataObject;
				// Only the value changes on reuse; name, description and category stay as they
				// were when the node was created.
				item.DataObject = stVal;
			}
			else
			{
				node = pnc.Node( stName, stDesc, stVal );

				// A node with no parent is not attached to the tree but is still cached.
				if( nodeParent != null)
					nodeParent.AppendChild ( node ); //  Add to panel

				// Storing the path in Tag lets Path stop at this node when computing its
				// children's paths.
				node.Item.Tag = p;
				m_elems[ p ] = node;
			}

			return node;
		}

		/// <summary>
		/// Collects the child name, then the names of untagged ancestors, then the nearest tagged
		/// ancestor's stored path, and folds this list with fb, which joins two parts with a dot,
		/// e.g. fb("X", "K") gives "X.K". This keeps "X" under the start point apart from "X" under
		/// the end point.
		/// </summary>
		static string Path( IPropertyViewNode nodeParent, string stName )
		{
			List <string> ls = new List <string>();
			ls.Add( stName );

			while( nodeParent != null && nodeParent.Item.Tag == null )
			{
				ls.Add( nodeParent.Item.Name );
				nodeParent = nodeParent.ParentNode;
			}

			if( nodeParent != null )
				ls.Add( (string) nodeParent.Item.Tag );

			return Fun.Foldl1( ls, fb );
		}

		/// <summary>
		/// Order-insensitive through min and max. Example: (100, 1) gives min 1 and max 100, so the
		/// pair is compatible, while (0, 100) matches no pair and is not.
		/// </summary>
		static bool IsMoveTypCompatible( int iMT1, int iMT2 )
		{
			int iMin = Math.Min( iMT1, iMT2 );
			int iMax = Math.Max( iMT1, iMT2 );

			if( iMin == iMax )
				return true;

			if( iMin == MT_START0 && iMax == MT_LINE )
				return true;

			if( iMin == MT_LINE && iMax == MT_DWELL )
				return true;

			if( iMin == MT_CLW && iMax == MT_CCLW )
				return true;

			if( iMin == MT_ELL_CCLW && iMax == MT_ELL_CLW )
				return true;

			return false;
		}

		static string NameFromType( int iMovTyp )
		{
			switch( iMovTyp )
			{
				// Codes 101 and 102 share the line label, and MT_DWELL shares MT_START0's label.
				default: return "ERROR";
				case MT_START0: return Strings.Prp_Position0;
				case MT_START92: return Strings.Prp_Position92;
				case MT_LINE: return Strings.Prp_Line;
				case 101: case 102: return Strings.Prp_Line;
				case MT_DWELL: return Strings.Prp_Position0;
				case MT_CLW: return Strings.Prp_ArcCLW;
				case MT_CCLW: return Strings.Prp_ArcCCLW;
				case MT_SP2D: return Strings.Prp_Spline2;
				case MT_SP3D: return Strings.Prp_Spline3;
				case MT_SP2D_5: return Strings.Prp_Spline3_5;
				case MT_ELL_CCLW: return Strings.Prp_EllipseCCLW;
				case MT_ELL_CLW: return Strings.Prp_EllipseCLW;
				case MT_MFUNktion: return Strings.Prp_MFun;
				case MT_PositionBlindlyTo: return Strings.Prp_PositionBlind;
			}
		}

		/// <summary>
		/// Creates a root whose item has no name, category or value assigned here.
		/// </summary>
		static IPropertyViewNode CreateRootNode( IPropertyViewNodeItemFactory propFactory )
		{
			IPropertyViewItem item = propFactory.CreatePropertyViewItem();
			IPropertyViewNode node = propFactory.CreatePropertyViewNode();
			node.Item = item;
			return node;
		}
	}

	/// <summary>
	/// Creates read-only string nodes that all carry the category given at construction.
	/// </summary>
	class PropNodeCreator
	{
		IPropertyViewNodeItemFactory m_propFactory;
		string m_stCategoryName;

		public PropNodeCreator( IPropertyViewNodeItemFactory propFactory, string stCategoryName )
		{
			m_propFactory = propFactory;
			m_stCategoryName = stCategoryName;
		}

		public IPropertyViewNode Node( string stName, string stDesc, string st )
		{
			IPropertyViewItem item = m_propFactory.CreatePropertyViewItem();
			item.Name = stName;
			item.Description = stDesc;
			item.Category = m_stCategoryName;
			item.Access = PropertyViewAccess.ReadOnly;
			item.Type = PropertyViewType.String;
			item.DataObject = st;

			IPropertyViewNode node = m_propFactory.CreatePropertyViewNode();
			node.Item = item;
			return node;
		}
	}
}
