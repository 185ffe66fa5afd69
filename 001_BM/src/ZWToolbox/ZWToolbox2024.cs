/*
 * Builds the 2024 variant of Apka from a License.ZWToolbox object and a Ver2024 object.
 */
using License;

namespace ZWToolbox
{
    public class ZWToolbox2024:Apka
    {
        /// <summary>
        /// The License prefix is needed because the bare name ZWToolbox here means this namespace.
        /// </summary>
        public ZWToolbox2024() : base(new License.ZWToolbox(),new Ver2024()) { }
    }
}
