using System.Drawing;

namespace SVGLib._3DBaseDate
{
	/// <summary>
	/// Projects model points onto the plane z = 0 as seen from Location; the shapes place it far
	/// down the negative z axis, which gives a near-parallel view.
	/// </summary>
	public class Camera
	{
		public Point3d Location = new Point3d(0, 0, -1000);

		/// <summary>
		/// The first count points projected; a point not in front of the camera projects to
		/// (float.MaxValue, float.MaxValue), which the shapes skip when drawing edges.
		/// </summary>
		public PointF[] GetProjection(Point3d[] pts, int count)
		{
			PointF[] result = new PointF[count];
			double distance = -Location.Z;
			for (int i = 0; i < count; i++)
			{
				double depth = pts[i].Z - Location.Z;
				if (depth <= 0)
				{
					result[i] = new PointF(float.MaxValue, float.MaxValue);
					continue;
				}
				double scale = distance / depth;
				result[i] = new PointF((float)(Location.X + (pts[i].X - Location.X) * scale), (float)(Location.Y + (pts[i].Y - Location.Y) * scale));
			}
			return result;
		}
	}

	public static class Vector
	{
		/// <summary>
		/// Whether the four corners of a face run clockwise on the screen (y pointing down), that
		/// is, whether the face turns towards the viewer.
		/// </summary>
		public static bool IsClockwise(PointF p1, PointF p2, PointF p3, PointF p4)
		{
			PointF[] pts = { p1, p2, p3, p4 };
			double area = 0;
			for (int i = 0; i < 4; i++)
			{
				PointF a = pts[i];
				PointF b = pts[(i + 1) % 4];
				area += (double)a.X * b.Y - (double)b.X * a.Y;
			}
			return area > 0;
		}
	}
}
