using System;

namespace ZWLibrary
{
    /// <summary>
    /// An angle, made from radians and read in degrees.
    /// </summary>
    public class Angle
    {
        private readonly double _radians;

        private Angle(double radians)
        {
            _radians = radians;
        }

        public static Angle ByRadian(double radians)
        {
            return new Angle(radians);
        }

        public double Degree { get { return _radians * 180.0 / Math.PI; } }
    }
}
