using System;
using ZwSoft.ZwCAD.Geometry;

namespace ZWLibrary
{
    /// <summary>
    /// Angles between points.
    /// </summary>
    public static class AngleCalculator
    {
        /// <summary>
        /// The angle of the direction from one point to the other, from the X axis counter-clockwise,
        /// in radians between -PI and PI; e.g. from (0,0) to (0,5) gives PI/2.
        /// </summary>
        public static double AngleOXInRadians(Point3d from, Point3d to)
        {
            return Math.Atan2(to.Y - from.Y, to.X - from.X);
        }
    }
}
