using System;

namespace SVGLib._3DBaseDate
{
	/// <summary>
	/// A point of a 3D shape's model. A class, so that rotating or offsetting it changes the point
	/// every holder sees.
	/// </summary>
	public class Point3d
	{
		public double X;
		public double Y;
		public double Z;

		public Point3d(double x, double y, double z)
		{
			X = x;
			Y = y;
			Z = z;
		}

		public static void Offset(Point3d[] pts, double dx, double dy, double dz)
		{
			foreach (Point3d pt in pts)
			{
				pt.X += dx;
				pt.Y += dy;
				pt.Z += dz;
			}
		}

		/// <summary>
		/// New points with the same coordinates, so the copies can be changed on their own.
		/// </summary>
		public static Point3d[] Copy(Point3d[] pts)
		{
			Point3d[] copy = new Point3d[pts.Length];
			for (int i = 0; i < pts.Length; i++)
				copy[i] = new Point3d(pts[i].X, pts[i].Y, pts[i].Z);
			return copy;
		}
	}

	public class Vector3D
	{
		public double X;
		public double Y;
		public double Z;

		public Vector3D(double x, double y, double z)
		{
			X = x;
			Y = y;
			Z = z;
		}
	}

	/// <summary>
	/// A rotation about an axis through the origin.
	/// </summary>
	public class Quaternion
	{
		private double w;
		private double x;
		private double y;
		private double z;

		private Quaternion(double w, double x, double y, double z)
		{
			this.w = w;
			this.x = x;
			this.y = y;
			this.z = z;
		}

		/// <summary>
		/// The rotation by angle (radians) about axis; an axis of length zero gives no rotation.
		/// </summary>
		public static Quaternion FromAxisAngle(Vector3D axis, double angle)
		{
			double length = Math.Sqrt(axis.X * axis.X + axis.Y * axis.Y + axis.Z * axis.Z);
			if (length == 0)
				return new Quaternion(1, 0, 0, 0);
			double s = Math.Sin(angle / 2) / length;
			return new Quaternion(Math.Cos(angle / 2), axis.X * s, axis.Y * s, axis.Z * s);
		}

		public void Rotate(Point3d[] pts)
		{
			foreach (Point3d pt in pts)
				Rotate(pt);
		}

		/// <summary>
		/// Turns the point in place: p + 2w(u x p) + 2u x (u x p), with u the vector part.
		/// </summary>
		public void Rotate(Point3d pt)
		{
			double tx = 2 * (y * pt.Z - z * pt.Y);
			double ty = 2 * (z * pt.X - x * pt.Z);
			double tz = 2 * (x * pt.Y - y * pt.X);
			double rx = pt.X + w * tx + (y * tz - z * ty);
			double ry = pt.Y + w * ty + (z * tx - x * tz);
			double rz = pt.Z + w * tz + (x * ty - y * tx);
			pt.X = rx;
			pt.Y = ry;
			pt.Z = rz;
		}
	}
}
