/*
 * Removes the inherited Marker from dimension text. NeedToEvaluate accepts only dimensions whose
 * text contains it, and Format deletes every occurrence of it.
 */
using ZwSoft.ZwCAD.DatabaseServices;

namespace ZWToolbox
{
    class RealDimensionRemover : RealDimensionFormater
    {
        public RealDimensionRemover(ObjectIdCollection Items) : base(Items) { }

        protected override void Format(Dimension dim)
        {
            dim.DimensionText = dim.DimensionText.Replace(Marker, "");
        }
        protected override bool NeedToEvaluate(Dimension dim)
        {
            return dim.DimensionText.Contains(Marker);
        }
    }
}
