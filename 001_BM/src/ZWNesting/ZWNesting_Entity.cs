/*
 * Stores and reads per-object nesting parameters, a copy count and a rotation flag, in extended
 * data registered under the ZWNesting application name. SaveParameters writes a fixed layout of
 * marker strings, each followed by a 16-bit value. Copies and Rotable find a marker and read the
 * element after it.
 */
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;

namespace ZWNesting
{
    /// <summary>
    /// Запись в расширенные данные объекта числа копий.
    /// </summary>
    public class ZWNesting_Entity
    {
        private static string _LABEL = "ZWNesting";
        private static string _COUNT = "Count";
        private static string _ROTABLE = "Rotable";
        ObjectId _id;
        /// <summary>
        /// работа с одним объектом
        /// </summary>
        /// <param name="id"></param>
        public ZWNesting_Entity(ObjectId id)
        {
            _id = id;
        }
        /// <summary>
        /// запись числа копий в словарь
        /// </summary>
        /// <param name="id">object id</param>
        /// <param name="copies">число копий</param>
        /// <param name="rotable">записать истину</param>
        internal static void SaveParameters(ObjectId id, int copies,bool rotable)
        {
            // The layout is: app name, "Count", copies, "Rotable", then 0 or 1. For 3 copies with
            // rotation allowed, the values are ZWNesting, Count, 3, Rotable, 1. Because copies is
            // cast to short, it must lie within the 16-bit range.
            var buf = new ResultBuffer(new TypedValue[]
            {
                new TypedValue((int) DxfCode.ExtendedDataRegAppName, _LABEL),
                new TypedValue((int) DxfCode.ExtendedDataAsciiString, _COUNT),
                new TypedValue((int) DxfCode.ExtendedDataInteger16, (short)copies),
                new TypedValue((int) DxfCode.ExtendedDataAsciiString, _ROTABLE),
                new TypedValue((int) DxfCode.ExtendedDataInteger16, (short)(rotable ? 1 : 0))
            }); //данные для записи - имя, число штук, разрешение поворота

            ZWLibrary.XData.Save(id, buf, _LABEL);
        }
        /// <summary>
        /// прочитать число копий
        /// </summary>
        /// <returns></returns>
        internal int Copies()
        {
            // Defaults to 1 when the object has no ZWNesting data or no Count marker.
            var copies = 1;

            var buf = ZWLibrary.XData.Get(_id, _LABEL);
            if (buf == null)
                return copies;

            bool find = false;
            foreach (var val in buf)
            {
                var cont = val.Value;

                // The element after the marker is parsed as a short, which gives 3 in the example
                // layout.
                if (find)
                {
                    copies = short.Parse(cont.ToString());
                    return copies;
                }
                if (val.Value.ToString() == _COUNT)
                {
                    find=true;
                }
            }
            return copies;
        }
        /// <summary>
        /// прочитать разрешение поворота
        /// </summary>
        /// <returns></returns>
        internal bool Rotable()
        {
            // Rotation defaults to allowed when no data or no marker is found.
            var rotable = true;

            var buf = ZWLibrary.XData.Get(_id, _LABEL);
            if (buf == null)
                return true;

            bool find = false;
            foreach (var val in buf)
            {
                var cont = val.Value;

                if (find)
                {
                    // Only a stored 0 forbids rotation, and any other number allows it.
                    if (short.Parse(cont.ToString()) == 0)
                        return false;
                    
                    return true;
                }
                if (cont.ToString() == _ROTABLE)
                {
                    find = true;
                }
            }
            return rotable;
        }
    }
}
