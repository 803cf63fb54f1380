/*
 * Provides the math types behind the projection code. Quaternion is an immutable class using the
 * Hamilton product. Vector2 and Vector3 are mutable structs with in-place methods (Add, Sub, Mult,
 * Norm, MultiplyAdd) and with operators that return new values. Because they are structs, an
 * in-place method changes only the copy it runs on, such as a value returned from a property.
 * Vector3 also implements IVector3, whose X/Y/Z read and write the same fields as x/y/z.
 */
using System;
using System.Diagnostics;

namespace PELTELOR.ElreVia.CNCEditor
{
	[DebuggerDisplay("({A} + i*{B} + j*{C} + k*{D})")]
	public class Quaternion
	{
		/// <summary>
		/// a is the real part; b, c and d are the i, j and k parts.
		/// </summary>
		double a, b, c, d;
		public Quaternion( double a_, double b_, double c_, double d_)
		{
			a = a_;
			b = b_;
			c = c_;
			d = d_;
		}
		
		public double Length()
		{
			return Math.Sqrt(a * a + b * b + c * c + d * d);
		}

		public Quaternion Conj()
		{
			// For a unit quaternion the conjugate is its inverse, which Projection uses to undo a
			// rotation.
			return new Quaternion(a,-b,-c,-d);
		}

		public static Quaternion operator -(Quaternion q)
		{
			return new Quaternion(-q.a,-q.b,-q.c,-q.d);
		}

		public static Quaternion operator +(Quaternion q, Quaternion r)
		{
			return new Quaternion(q.a + r.a, q.b + r.b, q.c + r.c, q.d + r.d);
		}

		public static Quaternion operator -(Quaternion q, Quaternion r)
		{
			return new Quaternion(q.a - r.a, q.b - r.b, q.c - r.c, q.d - r.d);
		}

		public static Quaternion operator *(Quaternion q, Quaternion r)
		{
			// The Hamilton product is not commutative: (0,1,0,0)·(0,0,1,0) gives (0,0,0,1), i.e.
			// i·j = k, while j·i gives -k.
			return new Quaternion( q.a * r.a - q.b * r.b - q.c * r.c - q.d * r.d,
			                       q.b * r.a + q.a * r.b - q.d * r.c + q.c * r.d,
			                       q.c * r.a + q.d * r.b + q.a * r.c - q.b * r.d,
			                       q.d * r.a - q.c * r.b + q.b * r.c + q.a * r.d);
		}

		public static Quaternion operator *(Quaternion q, double d)
		{
			return new Quaternion(q.a * d, q.b * d, q.c * d, q.d * d);
		}

		public static Quaternion operator /(Quaternion q, double d)
		{
			// Only an exact zero throws; a tiny nonzero divisor still yields very large
			// components.
			if (d == 0.0)
				throw new DivideByZeroException();
			return new Quaternion(q.a / d, q.b / d, q.c / d, q.d / d);
		}
		
		public double A {
			get { return a; }
		}
		public double B {
			get { return b; }
		}
		public double C {
			get { return c; }
		}
		public double D {
			get { return d; }
		}
		
		/// <summary>
		/// (1,0,0,0) is the rotation by zero, the starting orientation of a new Projection.
		/// </summary>
		public static Quaternion Identity()
		{
			return new Quaternion(1.0,0.0,0.0,0.0);
		}
	}
	
	[DebuggerDisplay("({x},{y})")]
	public struct Vector2
	{
		private double _x, _y;
		
		public Vector2(double a, double b)
		{
			_x = a;
			_y = b;
		}
		
		public Vector2(Vector2 v)
		{
			_x = v.x;
			_y = v.y;
		}
		
		public void Add(Vector2 v)
		{
			_x += v.x;
			_y += v.y;
		}

		public void MultiplyAdd(Vector2 v, double d)
		{
			_x += v.x * d;
			_y += v.y * d;
		}
		public static Vector2 operator +(Vector2 vLhs, Vector2 vRhs)
		{
			return new Vector2(vLhs.x + vRhs.x, vLhs.y + vRhs.y);
        }

		public void Sub(Vector2 v)
		{
			_x -= v.x;
			_y -= v.y;
		}
		
		public static Vector2 operator -(Vector2 vLhs, Vector2 vRhs)
		{
			return new Vector2(vLhs.x - vRhs.x, vLhs.y - vRhs.y);
		}
		
		public void Add(double x,double y)
		{
			_x += x;
			_y += y;
		}
		
		public void Sub(double x,double y)
		{
			_x -= x;
			_y -= y;
		}

		public static Vector2 operator *(Vector2 vLhs, double s)
		{
			return new Vector2(vLhs.x * s, vLhs.y * s);
        }

		public static Vector2 operator *(double s, Vector2 vLhs)
		{
			return vLhs * s;
        }

		public static Vector2 operator /(Vector2 vLhs, double s)
		{
			return new Vector2(vLhs.x / s, vLhs.y / s);
        }

		public void Norm() // Normierung des Vektors
		{
			// A zero vector has no direction and is left unchanged.
			double d = Length();
			if (d > 0)
			{
				_x /= d;
				_y /= d;
			}
		}

		public Vector2 Normalized()
		{
			Vector2 ret = new Vector2(this);
			ret.Norm();
			return ret;
		}

		public void Mult(double d) // Skalierung des Vektors
		{
			_x *= d;
			_y *= d;
		}
		
		public void Rotate(double d)
		{
			double cos = Math.Cos(d);
			double sin = Math.Sin(d);
			// The new x goes into a temporary because the formula for y still needs the old x. The
			// angle d is in radians, counterclockwise, so (1,0) turned by π/2 becomes about (0,1).
			double more = _x * cos - _y * sin;
			_y = _x * sin + _y * cos;
			_x = more;
        }

		public double ScalProd(Vector2 v) //Skalarprodukt
		{
			return _x * v.x + _y * v.y;
		}

		public double Length() // Länge des Vektors
		{
			return Math.Sqrt(_x * _x + _y * _y);
		}
		public double x
		{
			get { return _x; }
			set { _x = value; }
		}
		public double y
		{
			get { return _y; }
			set { _y = value; }
        }

		public Line2 LineTo(Vector2 v, bool bLimit1, bool bLimit2)
		{
			return new Line2(this, v, bLimit1, bLimit2);
		}

		public static double Dist(Vector2 v1, Vector2 v2)
		{
			return Math.Sqrt(Math.Pow(v1.x - v2.x, 2) + Math.Pow(v1.y - v2.y, 2));
		}
	}
	
	[DebuggerDisplay("({x},{y},{z})")]
	public struct Vector3 : PELTELOR.ElreVia.CNCFBInstance.IVector3
	{
		private double _x, _y, _z;	
		
		public Vector3(double a, double b, double c)
		{
			_x = a;
			_y = b;
			_z = c;
		}
		
		public Vector3(PELTELOR.ElreVia.CNCFBInstance.IVector3 v)
		{
			_x = v.X;
			_y = v.Y;
			_z = v.Z;
		}
		
		public void Add(PELTELOR.ElreVia.CNCFBInstance.IVector3 v)
		{
			_x += v.X;
			_y += v.Y;
			_z += v.Z;
		}
		
		public static Vector3 operator +(Vector3 lhs, Vector3 rhs)
		{
			return new Vector3(lhs.x + rhs.x, lhs.y + rhs.y, lhs.z + rhs.z);
		}

		/// <summary>
		/// Accepts any IVector3 on the right, so other implementations can be subtracted from a
		/// Vector3.
		/// </summary>
		public static Vector3 operator -(Vector3 lhs, PELTELOR.ElreVia.CNCFBInstance.IVector3 rhs)
		{
			return new Vector3(lhs.X - rhs.X, lhs.Y - rhs.Y, lhs.Z - rhs.Z);
		}

		public static Vector3 operator -(Vector3 v)
		{
			return new Vector3(-v.x, -v.y, -v.z);
		}

		/// <summary>
		/// Vector3 times Vector3 is the scalar product, not a componentwise product.
		/// </summary>
		public static double operator *(Vector3 lhs, Vector3 rhs)
		{
			return lhs.ScalProd(rhs);
		}
		public static Vector3 operator *(Vector3 lhs, double s)
		{
			return new Vector3(s * lhs.x, s * lhs.y, s * lhs.z);
        }

		public static Vector3 operator *(double s, Vector3 rhs)
		{
			return new Vector3(s * rhs.x, s * rhs.y, s * rhs.z);
		}
		public static Vector3 operator /(Vector3 lhs, double s)
		{
			return new Vector3(lhs.x / s, lhs.y / s, lhs.z / s);
        }

		/// <summary>
		/// Adds v scaled by d in place; Plane.IntersectionWithLine uses it to step along a line.
		/// </summary>
		public void MultiplyAdd(Vector3 v, double d)
		{
			_x += v.x * d;
			_y += v.y * d;
			_z += v.z * d;
        }

		public void Sub(Vector3 v)
		{
			_x -= v.x;
			_y -= v.y;
			_z -= v.z;
        }
		
		public void Add(double x,double y,double z)
		{
			_x += x;
			_y += y;
			_z += z;
        }
		
		public void Sub(double x,double y,double z)
		{
			_x -= x;
			_y -= y;
			_z -= z;
		}

		public void Norm() // Normierung des Vektors
		{
			double d = Length();
			if (d > 0)
			{
				_x /= d;
				_y /= d;
				_z /= d;
			}
		}

		public Vector3 Normalized()
		{
			// Assigning this copies the struct, so Norm changes the copy and the caller's vector
			// stays as it was.
			Vector3 ret = this;
			ret.Norm();
			return ret;
		}
		
		public void Mult(double d) // Skalierung des Vektors
		{
			_x *= d;
			_y *= d;
			_z *= d;
		}
		
		public double ScalProd(PELTELOR.ElreVia.CNCFBInstance.IVector3 v) //Skalarprodukt
		{
			return _x * v.X + _y * v.Y + _z * v.Z;
		}
		
		public Vector3 CrossProd(Vector3 v) //Vektorprodukt
		{
			// Right-handed cross product: (1,0,0)×(0,1,0) gives (0,0,1).
			return new Vector3(_y * v.z - _z * v.y, v.x * _z - _x * v.z, _x * v.y - _y * v.x);
		}

		public double Length() // Länge des Vektors
		{
			return Math.Sqrt(_x * _x + _y * _y + _z * _z);
		}
		public double x
		{
			get { return _x; }
			set { _x = value; }
		}
		public double y
		{
			get { return _y; }
			set { _y = value; }
        }
		public double z
		{
			get { return _z; }
			set { _z = value; }
		}
		
		#region IVector3 interface implementation
		public double X
		{
			get { return _x; }
			set { _x = value; }
		}
		public double Y
		{
			get { return _y; }
			set { _y = value; }
        }
		public double Z
		{
			get { return _z; }
			set { _z = value; }
		}
		#endregion
	}
}
