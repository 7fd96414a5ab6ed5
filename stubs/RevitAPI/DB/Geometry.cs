// Stands in for Revit's API (the host program): ids, points, lines, transforms and locations, plain and in memory.
using System;

namespace Autodesk.Revit.DB
{
    public class ElementId
    {
        public ElementId(long id) { Value = id; }
        internal ElementId(BuiltInParameter parameterId) { Value = (long)parameterId; }
        internal ElementId(BuiltInCategory categoryId) { Value = (long)categoryId; }

        public static ElementId InvalidElementId { get; } = new ElementId(-1L);
        public long Value { get; }

        public override bool Equals(object obj) => obj is ElementId other && other.Value == Value;
        public override int GetHashCode() => Value.GetHashCode();
        public override string ToString() => Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        public static bool operator ==(ElementId a, ElementId b) => a is null ? b is null : a.Equals((object)b);
        public static bool operator !=(ElementId a, ElementId b) => !(a == b);
    }

    public class XYZ
    {
        public XYZ(double x, double y, double z) { X = x; Y = y; Z = z; }

        public static XYZ Zero => new XYZ(0, 0, 0);

        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        internal double GetLength() => Math.Sqrt(X * X + Y * Y + Z * Z);
        internal XYZ Normalize() { double l = GetLength(); return l == 0 ? new XYZ(0, 0, 0) : new XYZ(X / l, Y / l, Z / l); }

        public double AngleTo(XYZ source)
        {
            double l = GetLength() * source.GetLength();
            if (l == 0) return 0;
            return Math.Acos(Math.Max(-1, Math.Min(1, (X * source.X + Y * source.Y + Z * source.Z) / l)));
        }

        internal XYZ Minus(XYZ b) => new XYZ(X - b.X, Y - b.Y, Z - b.Z);

        public override string ToString() => string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0}, {1}, {2})", X, Y, Z);
    }

    public class Line
    {
        Line(XYZ origin, XYZ direction)
        {
            Origin = origin;
            Direction = direction.Normalize();
        }

        internal XYZ Origin { get; }
        internal XYZ Direction { get; }

        public static Line CreateBound(XYZ endpoint1, XYZ endpoint2)
        {
            // Only endpoints closer than 1e-9 feet are rejected in this stub; Revit rejects any
            // line shorter than its short-curve tolerance, which is far larger.
            if (endpoint2.Minus(endpoint1).GetLength() < 1e-9)
                throw new Autodesk.Revit.Exceptions.ArgumentException("The points are too close to each other.");
            return new Line(endpoint1, endpoint2.Minus(endpoint1));
        }

        public static Line CreateUnbound(XYZ origin, XYZ direction) => new Line(origin, direction);
    }

    /// <summary>
    /// This stub keeps only an origin and a BasisX built from a rotation about the vertical;
    /// Revit's Transform also has BasisY and BasisZ.
    /// </summary>
    public class Transform
    {
        internal Transform(XYZ origin, double rotation)
        {
            Origin = origin;
            BasisX = new XYZ(Math.Cos(rotation), Math.Sin(rotation), 0);
        }

        public XYZ Origin { get; }
        public XYZ BasisX { get; }
    }

    public abstract class Location
    {
        internal Element Owner { get; set; }

        public abstract bool Rotate(Line axis, double angle);
    }

    public class LocationPoint : Location
    {
        XYZ m_point = XYZ.Zero;

        internal LocationPoint() { }

        public XYZ Point
        {
            get => m_point;
            set { m_point = value; Owner?.Document?.MarkModified(Owner); }
        }

        public double Rotation { get; internal set; }

        // Elements placed by a point turn in plan: only a vertical axis is accepted.
        public override bool Rotate(Line axis, double angle)
        {
            var dir = axis.Direction;
            if (Math.Abs(Math.Abs(dir.Z) - 1) > 1e-9) return false;
            double a = dir.Z > 0 ? angle : -angle;
            var o = axis.Origin;
            double dx = m_point.X - o.X, dy = m_point.Y - o.Y;
            m_point = new XYZ(o.X + dx * Math.Cos(a) - dy * Math.Sin(a), o.Y + dx * Math.Sin(a) + dy * Math.Cos(a), m_point.Z);
            double r = (Rotation + a) % (2 * Math.PI);
            Rotation = r < 0 ? r + 2 * Math.PI : r;
            Owner?.Document?.MarkModified(Owner);
            return true;
        }
    }

    public class Reference
    {
        internal Reference(ElementId id, XYZ globalPoint)
        {
            ElementId = id;
            GlobalPoint = globalPoint;
        }

        public ElementId ElementId { get; }
        public XYZ GlobalPoint { get; }
    }

    public class Rectangle
    {
        internal Rectangle(int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }

        public int Left { get; }
        public int Top { get; }
        public int Right { get; }
        public int Bottom { get; }
    }

    public enum DocumentType
    {
        Project = 0,
        Family = 2,
    }
}
