// Stand-in for the CAD host's .NET API: the geometry types (ZwSoft.ZwCAD.Geometry).
// Not a CAD program: plain vector and matrix maths in memory, no display, no file formats, no undo.
using System;
using System.Globalization;

namespace ZwSoft.ZwCAD.Geometry
{
    /// <summary>
    /// Value types for 2D and 3D points and vectors, per-axis scale factors, and a row-major 4x4
    /// affine matrix, with all arithmetic done in memory. Points are transformed through
    /// Matrix3d.Apply with w = 1, so the matrix's translation column moves them; vectors use w = 0,
    /// so it does not. Scaling and rotation about a centre are composed with the * operator as a
    /// displacement to the origin, then the linear part, then a displacement back. Inverse uses
    /// Gauss-Jordan elimination and throws the host's Runtime.Exception with InvalidInput when no
    /// usable pivot remains. Point3d equality compares coordinates exactly, with no tolerance.
    /// </summary>
    public struct Point2d
    {
        public Point2d(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; }
        public double Y { get; }
        public static Point2d Origin => new Point2d(0, 0);

        public static Point2d operator +(Point2d p, Vector2d v) => new Point2d(p.X + v.X, p.Y + v.Y);
        public static Vector2d operator -(Point2d a, Point2d b) => new Vector2d(a.X - b.X, a.Y - b.Y);

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0},{1})", X, Y);
    }

    public struct Vector2d
    {
        public Vector2d(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; }
        public double Y { get; }

        public static Vector2d operator *(Vector2d v, double f) => new Vector2d(v.X * f, v.Y * f);

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0},{1})", X, Y);
    }

    public struct Point3d : IEquatable<Point3d>
    {
        public Point3d(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public static Point3d Origin => new Point3d(0, 0, 0);

        public double DistanceTo(Point3d p) => (this - p).Length;

        public Point3d TransformBy(Matrix3d m) => m.Apply(X, Y, Z, 1.0);

        public Vector3d GetAsVector() => new Vector3d(X, Y, Z);

        public static Point3d operator +(Point3d p, Vector3d v) => new Point3d(p.X + v.X, p.Y + v.Y, p.Z + v.Z);
        public static Point3d operator -(Point3d p, Vector3d v) => new Point3d(p.X - v.X, p.Y - v.Y, p.Z - v.Z);
        public static Vector3d operator -(Point3d a, Point3d b) => new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static bool operator ==(Point3d a, Point3d b) => a.Equals(b);
        public static bool operator !=(Point3d a, Point3d b) => !a.Equals(b);

        public bool Equals(Point3d p) => X == p.X && Y == p.Y && Z == p.Z;
        public override bool Equals(object obj) => obj is Point3d p && Equals(p);
        public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 31) ^ (Z.GetHashCode() * 17);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0},{1},{2})", X, Y, Z);
    }

    public struct Vector3d
    {
        public Vector3d(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public static Vector3d XAxis => new Vector3d(1, 0, 0);
        public static Vector3d YAxis => new Vector3d(0, 1, 0);
        public static Vector3d ZAxis => new Vector3d(0, 0, 1);

        public double Length => Math.Sqrt(X * X + Y * Y + Z * Z);

        public Vector3d GetNormal()
        {
            double l = Length;
            return l == 0 ? this : this * (1.0 / l);
        }

        public double DotProduct(Vector3d v) => X * v.X + Y * v.Y + Z * v.Z;

        public Vector3d CrossProduct(Vector3d v) =>
            new Vector3d(Y * v.Z - Z * v.Y, Z * v.X - X * v.Z, X * v.Y - Y * v.X);

        public Vector3d TransformBy(Matrix3d m)
        {
            Point3d p = m.Apply(X, Y, Z, 0.0);
            return new Vector3d(p.X, p.Y, p.Z);
        }

        public static Vector3d operator -(Vector3d v) => new Vector3d(-v.X, -v.Y, -v.Z);
        public static Vector3d operator +(Vector3d a, Vector3d b) => new Vector3d(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static Vector3d operator -(Vector3d a, Vector3d b) => new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static Vector3d operator *(Vector3d v, double f) => new Vector3d(v.X * f, v.Y * f, v.Z * f);
        public static Vector3d operator *(double f, Vector3d v) => v * f;

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0},{1},{2})", X, Y, Z);
    }

    public struct Scale3d
    {
        public Scale3d(double factor) : this(factor, factor, factor)
        {
        }

        public Scale3d(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        /// <summary>True when the three factors are equal (within a small tolerance).</summary>
        public bool IsProportional()
        {
            const double tol = 1e-10;
            return Math.Abs(X - Y) <= tol * Math.Max(1, Math.Abs(X)) && Math.Abs(X - Z) <= tol * Math.Max(1, Math.Abs(X));
        }

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0},{1},{2})", X, Y, Z);
    }

    /// <summary>A 4x4 affine matrix, row-major; the default value is the identity.</summary>
    public struct Matrix3d
    {
        private readonly double[] _m;

        private Matrix3d(double[] m)
        {
            _m = m;
        }

        public static Matrix3d Identity => new Matrix3d(null);

        /// <summary>The element at a row and column (0..3).</summary>
        public double this[int row, int column] => _m == null ? (row == column ? 1.0 : 0.0) : _m[row * 4 + column];

        public static Matrix3d Displacement(Vector3d v) =>
            FromRows(1, 0, 0, v.X, 0, 1, 0, v.Y, 0, 0, 1, v.Z);

        public static Matrix3d Scaling(double factor, Point3d center) =>
            Displacement(center.GetAsVector()) * Scaling(factor, factor, factor) * Displacement(-center.GetAsVector());

        internal static Matrix3d Scaling(double x, double y, double z) =>
            FromRows(x, 0, 0, 0, 0, y, 0, 0, 0, 0, z, 0);

        /// <summary>Rotation by an angle (radians, right-handed) about an axis through a centre.</summary>
        public static Matrix3d Rotation(double angle, Vector3d axis, Point3d center)
        {
            Vector3d u = axis.GetNormal();
            double c = Math.Cos(angle), s = Math.Sin(angle), t = 1 - c;
            Matrix3d r = FromRows(
                t * u.X * u.X + c, t * u.X * u.Y - s * u.Z, t * u.X * u.Z + s * u.Y, 0,
                t * u.X * u.Y + s * u.Z, t * u.Y * u.Y + c, t * u.Y * u.Z - s * u.X, 0,
                t * u.X * u.Z - s * u.Y, t * u.Y * u.Z + s * u.X, t * u.Z * u.Z + c, 0);
            return Displacement(center.GetAsVector()) * r * Displacement(-center.GetAsVector());
        }

        public static Matrix3d operator *(Matrix3d a, Matrix3d b)
        {
            var m = new double[16];
            for (int r = 0; r < 4; r++)
                for (int c = 0; c < 4; c++)
                {
                    double sum = 0;
                    for (int k = 0; k < 4; k++)
                        sum += a[r, k] * b[k, c];
                    m[r * 4 + c] = sum;
                }
            return new Matrix3d(m);
        }

        /// <summary>Returns left * this.</summary>
        public Matrix3d PreMultiplyBy(Matrix3d left) => left * this;

        /// <summary>Returns this * right.</summary>
        public Matrix3d PostMultiplyBy(Matrix3d right) => this * right;

        public Matrix3d Inverse()
        {
            // Gauss-Jordan elimination with partial pivoting on [M | I].
            var a = new double[4, 8];
            for (int r = 0; r < 4; r++)
            {
                for (int c = 0; c < 4; c++)
                    a[r, c] = this[r, c];
                a[r, 4 + r] = 1;
            }
            for (int col = 0; col < 4; col++)
            {
                int pivot = col;
                for (int r = col + 1; r < 4; r++)
                    if (Math.Abs(a[r, col]) > Math.Abs(a[pivot, col]))
                        pivot = r;
                if (Math.Abs(a[pivot, col]) < 1e-300)
                    throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "The matrix is singular.");
                for (int c = 0; c < 8; c++)
                {
                    double tmp = a[col, c];
                    a[col, c] = a[pivot, c];
                    a[pivot, c] = tmp;
                }
                double d = a[col, col];
                for (int c = 0; c < 8; c++)
                    a[col, c] /= d;
                for (int r = 0; r < 4; r++)
                {
                    if (r == col || a[r, col] == 0)
                        continue;
                    double f = a[r, col];
                    for (int c = 0; c < 8; c++)
                        a[r, c] -= f * a[col, c];
                }
            }
            var m = new double[16];
            for (int r = 0; r < 4; r++)
                for (int c = 0; c < 4; c++)
                    m[r * 4 + c] = a[r, 4 + c];
            return new Matrix3d(m);
        }

        /// <summary>The largest scale factor of the linear part (the length of its longest axis image).</summary>
        public double GetScale()
        {
            double best = 0;
            for (int c = 0; c < 3; c++)
            {
                double l = Math.Sqrt(this[0, c] * this[0, c] + this[1, c] * this[1, c] + this[2, c] * this[2, c]);
                best = Math.Max(best, l);
            }
            return best;
        }

        internal Point3d Apply(double x, double y, double z, double w) => new Point3d(
            this[0, 0] * x + this[0, 1] * y + this[0, 2] * z + this[0, 3] * w,
            this[1, 0] * x + this[1, 1] * y + this[1, 2] * z + this[1, 3] * w,
            this[2, 0] * x + this[2, 1] * y + this[2, 2] * z + this[2, 3] * w);

        private static Matrix3d FromRows(double a, double b, double c, double d, double e, double f,
                                         double g, double h, double i, double j, double k, double l) =>
            new Matrix3d(new[] { a, b, c, d, e, f, g, h, i, j, k, l, 0, 0, 0, 1 });

        public override string ToString()
        {
            var rows = new string[4];
            for (int r = 0; r < 4; r++)
                rows[r] = string.Format(CultureInfo.InvariantCulture, "({0},{1},{2},{3})", this[r, 0], this[r, 1], this[r, 2], this[r, 3]);
            return "(" + string.Join(",", rows) + ")";
        }
    }
}
