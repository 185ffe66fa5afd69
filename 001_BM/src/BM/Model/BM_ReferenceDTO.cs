/*
 * Carries a block reference's handle, name, scale factors and dynamic flag as plain values for
 * display.
 */
using System.Collections.Generic;

namespace BM.Model
{
    public class BM_ReferenceDTO
    {
        public string Handle;
        public string Name;
        public double ScaleX;
        public double ScaleY;
        public double ScaleZ;
        public bool IsDynamic;
        /// <summary>
        /// The constructor leaves this null. The finder fills it only when the reference has an
        /// attribute collection.
        /// </summary>
        public List<KeyValuePair<string, string>> Attributes;

        public BM_ReferenceDTO(string handle, string name, double x, double y, double z, bool isDynamic)
        {
            this.Handle = handle;
            this.Name = name;
            this.ScaleX = x;
            this.ScaleY = y;
            this.ScaleZ = z;
            this.IsDynamic = isDynamic;
        }
    }
}
