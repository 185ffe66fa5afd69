using System;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;

namespace ZWLibrary
{
    /// <summary>
    /// Zooms the active view onto objects.
    /// </summary>
    public static class Zoom
    {
        /// <summary>
        /// Fits the combined extents of the entities in the view, keeping the view's proportions.
        /// Ids that are not entities, or have no extents, are left out.
        /// </summary>
        public static void Objects(ObjectIdCollection ids)
        {
            if (ids == null || ids.Count == 0)
                return;
            var doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
                return;
            using (doc.LockDocument())
            {
                Extents3d extents;
                if (!getExtents(doc.Database, ids, out extents))
                    return;
                fit(doc, extents);
            }
        }

        /// <summary>
        /// Zooms onto every entity of the given groups; null or no groups leave the view as it is.
        /// </summary>
        public static void Groups(ObjectIdCollection groupIds)
        {
            if (groupIds == null || groupIds.Count == 0)
                return;
            var doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
                return;
            var entities = new ObjectIdCollection();
            using (var tr = doc.Database.TransactionManager.StartTransaction())
            {
                foreach (ObjectId groupId in groupIds)
                {
                    var group = tr.GetObject(groupId, OpenMode.ForRead) as Group;
                    if (group == null)
                        continue;
                    foreach (ObjectId id in group.GetAllEntityIds())
                    {
                        if (!entities.Contains(id))
                            entities.Add(id);
                    }
                }
                tr.Commit();
            }
            Objects(entities);
        }

        private static bool getExtents(Database db, ObjectIdCollection ids, out Extents3d extents)
        {
            extents = new Extents3d();
            bool found = false;
            using (var tr = db.TransactionManager.StartTransaction())
            {
                foreach (ObjectId id in ids)
                {
                    if (!id.IsValid)
                        continue;
                    var entity = tr.GetObject(id, OpenMode.ForRead, true) as Entity;
                    if (entity == null || entity.IsErased)
                        continue;
                    Extents3d one;
                    try
                    {
                        one = entity.GeometricExtents;
                    }
                    catch (ZwSoft.ZwCAD.Runtime.Exception)
                    {
                        continue;
                    }
                    if (found)
                    {
                        extents.AddExtents(one);
                    }
                    else
                    {
                        extents = one;
                        found = true;
                    }
                }
                tr.Commit();
            }
            return found;
        }

        /// <summary>
        /// Centres the view on the extents and sizes it so both their width and height fit. A
        /// point, or a line along one axis, only moves the centre or keeps the other size.
        /// </summary>
        private static void fit(Document doc, Extents3d extents)
        {
            var editor = doc.Editor;
            var view = editor.GetCurrentView();
            Point3d min = extents.MinPoint;
            Point3d max = extents.MaxPoint;
            double width = max.X - min.X;
            double height = max.Y - min.Y;
            view.CenterPoint = new Point2d((min.X + max.X) / 2.0, (min.Y + max.Y) / 2.0);

            double ratio = (view.Height > 0 && view.Width > 0) ? view.Width / view.Height : 1.0;
            if (width <= 0 && height <= 0)
            {
                editor.SetCurrentView(view);
                return;
            }
            if (width / ratio > height)
            {
                height = width / ratio;
            }
            else
            {
                width = height * ratio;
            }
            view.Width = width;
            view.Height = height;
            editor.SetCurrentView(view);
        }
    }
}
