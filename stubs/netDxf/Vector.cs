// A small stand-in for the netDxf library: only the members that DORLEDOR calls, written for this project.
using System;

namespace netDxf
{
    public struct Vector2
    {
        public Vector2(double x, double y) { X = x; Y = y; }
        internal double X { get; }
        internal double Y { get; }
    }

    public struct Vector3
    {
        public Vector3(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        internal static double Dot(Vector3 a, Vector3 b) => a.X * b.X + a.Y * b.Y + a.Z * b.Z;
        internal static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
        internal Vector3 Normalized()
        {
            double length = Math.Sqrt(Dot(this, this));
            return new Vector3(X / length, Y / length, Z / length);
        }
    }

    /// <summary>
    /// The object coordinate system of a normal, by the DXF format's arbitrary-axis rule. Planar
    /// entities are written in it and read back from it.
    /// </summary>
    internal static class Ocs
    {
        static void Axes(Vector3 normal, out Vector3 ax, out Vector3 ay, out Vector3 n)
        {
            n = normal.Normalized();
            ax = Math.Abs(n.X) < 1.0 / 64 && Math.Abs(n.Y) < 1.0 / 64
                ? Vector3.Cross(new Vector3(0, 1, 0), n)
                : Vector3.Cross(new Vector3(0, 0, 1), n);
            ax = ax.Normalized();
            ay = Vector3.Cross(n, ax);
        }

        internal static Vector3 FromWorld(Vector3 p, Vector3 normal)
        {
            Axes(normal, out Vector3 ax, out Vector3 ay, out Vector3 n);
            return new Vector3(Vector3.Dot(p, ax), Vector3.Dot(p, ay), Vector3.Dot(p, n));
        }

        internal static Vector3 ToWorld(Vector3 p, Vector3 normal)
        {
            Axes(normal, out Vector3 ax, out Vector3 ay, out Vector3 n);
            return new Vector3(ax.X * p.X + ay.X * p.Y + n.X * p.Z, ax.Y * p.X + ay.Y * p.Y + n.Y * p.Z, ax.Z * p.X + ay.Z * p.Y + n.Z * p.Z);
        }
    }
}
