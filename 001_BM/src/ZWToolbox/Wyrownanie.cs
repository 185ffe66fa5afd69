#if CLASSIC
using Exception = System.Exception;
#else
using ZwSoft.ZwCAD.Runtime;
#endif

using ZwSoft.ZwCAD.Runtime;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.Geometry;

namespace ZWToolbox
{
	public class Wyrownanie_cmd : ZWToolbox_cmd
	{
		[CommandMethod("T_Wyrownanie")]
		public void Wyrownanie()
		{
			Document doc = ZwSoft.ZwCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
			if (doc == null) return;

			Editor ed = doc.Editor;

			PromptKeywordOptions opts = new PromptKeywordOptions("\n" + Texts.get("IDS_Wyr_TrybPrompt"));
			opts.Keywords.Add("Pionowo", Texts.get("IDS_Wyr_KwPionowo"));
			opts.Keywords.Add("Poziomo", Texts.get("IDS_Wyr_KwPoziomo"));
			opts.Keywords.Add("Grupa", Texts.get("IDS_Wyr_KwGrupa"));
			opts.Keywords.Default = "Pionowo";

			PromptResult rKw = ed.GetKeywords(opts);
			if (rKw.Status != PromptStatus.OK) return;

			WyrownanieHandler handler = new WyrownanieHandler(doc, Texts);

			switch (rKw.StringResult)
			{
				case "Pionowo":
					handler.WyrownajWosi(WyrownanieHandler.Axis.Vertical);
					break;
				case "Poziomo":
					handler.WyrownajWosi(WyrownanieHandler.Axis.Horizontal);
					break;
				case "Grupa":
					handler.WyrownajGrupe();
					break;
			}
		}
	}

	public class WyrownanieHandler
	{
		public enum Axis { Vertical, Horizontal }
		private enum Pos { Min, Center, Max }

		private readonly Document _doc;
		private readonly Editor _ed;
		private readonly Database _db;
		private readonly Library.ITextProvider _texts;

		public WyrownanieHandler(Document doc, Library.ITextProvider texts)
		{
			_doc = doc;
			_ed = doc.Editor;
			_db = doc.Database;
			_texts = texts;
		}

		public void WyrownajWosi(Axis axis)
		{
			if (!AskForPosition(axis, out Pos pos)) return;

			PromptSelectionResult sel = _ed.GetSelection();
			if (sel.Status != PromptStatus.OK) return;

			ObjectId[] ids = sel.Value.GetObjectIds();
			if (ids.Length == 0) return;

			AlignAxis(ids, axis, pos);
			_ed.Regen();
		}

		public void WyrownajGrupe()
		{
			PromptSelectionResult sel = _ed.GetSelection();
			if (sel.Status != PromptStatus.OK) return;

			ObjectId[] ids = sel.Value.GetObjectIds();
			if (ids.Length == 0) return;

			Extents3d whole;
			using (Transaction tr = _db.TransactionManager.StartTransaction())
			{
				if (!TryGetCombinedExtents(tr, ids, out whole))
				{
					tr.Commit();
					return;
				}
				tr.Commit();
			}

			ObjectId borderId = DrawBorder(whole);

			try
			{
				if (!AskBasePoint(out Point3d basePt)) return;

				PromptPointOptions ppo = new PromptPointOptions("\n" + _texts.get("IDS_Wyr_PunktDocelowy"))
				{
					UseBasePoint = true,
					BasePoint = basePt
				};
				PromptPointResult tgt = _ed.GetPoint(ppo);
				if (tgt.Status != PromptStatus.OK) return;

				MoveGroupToTarget(ids, whole, basePt, tgt.Value);
			}
			finally
			{
				EraseBorder(borderId);
				_ed.Regen();
			}
		}

		private bool AskForPosition(Axis axis, out Pos pos)
		{
			pos = Pos.Center;
			PromptKeywordOptions opts = new PromptKeywordOptions("\n" + _texts.get("IDS_Wyr_PozycjaPrompt"));

			if (axis == Axis.Vertical)
			{
				opts.Keywords.Add("Lewa", _texts.get("IDS_Wyr_KwLewa"));
				opts.Keywords.Add("Srodek", _texts.get("IDS_Wyr_KwSrodek"));
				opts.Keywords.Add("Prawa", _texts.get("IDS_Wyr_KwPrawa"));
			}
			else
			{
				opts.Keywords.Add("Gora", _texts.get("IDS_Wyr_KwGora"));
				opts.Keywords.Add("Srodek", _texts.get("IDS_Wyr_KwSrodek"));
				opts.Keywords.Add("Dol", _texts.get("IDS_Wyr_KwDol"));
			}
			opts.Keywords.Default = "Srodek";

			PromptResult r = _ed.GetKeywords(opts);
			if (r.Status != PromptStatus.OK) return false;

			switch (r.StringResult)
			{
				case "Lewa":
				case "Dol":
					pos = Pos.Min;
					break;
				case "Prawa":
				case "Gora":
					pos = Pos.Max;
					break;
				default:
					pos = Pos.Center;
					break;
			}
			return true;
		}

		private void AlignAxis(ObjectId[] ids, Axis axis, Pos pos)
		{
			using (Transaction tr = _db.TransactionManager.StartTransaction())
			{
				if (!TryGetCombinedExtents(tr, ids, out Extents3d whole))
				{
					tr.Commit();
					return;
				}

				double targetVal = EdgeValue(whole, axis, pos);

				foreach (ObjectId id in ids)
				{
					if (!TryGetExtents(tr, id, out Extents3d ext)) continue;
					double delta = targetVal - EdgeValue(ext, axis, pos);
					if (delta == 0) continue;

					Vector3d move = axis == Axis.Vertical
						? new Vector3d(delta, 0, 0)
						: new Vector3d(0, delta, 0);

					((Entity)tr.GetObject(id, OpenMode.ForWrite)).TransformBy(Matrix3d.Displacement(move));
				}
				tr.Commit();
			}
		}

		private void MoveGroupToTarget(ObjectId[] ids, Extents3d whole, Point3d basePt, Point3d target)
		{
			double minX = whole.MinPoint.X, maxX = whole.MaxPoint.X;
			double minY = whole.MinPoint.Y, maxY = whole.MaxPoint.Y;

			double dxWholeMin = System.Math.Abs(basePt.X - minX);
			double dxWholeMax = System.Math.Abs(basePt.X - maxX);
			double dyWholeMax = System.Math.Abs(basePt.Y - maxY);
			double dyWholeMin = System.Math.Abs(basePt.Y - minY);

			double moveX = 0.0, moveY = 0.0;

			if (dxWholeMin < 1e-10)
				moveX = target.X - minX;
			else if (dxWholeMax < 1e-10)
				moveX = target.X - maxX;

			if (dyWholeMax < 1e-10)
				moveY = target.Y - maxY;
			else if (dyWholeMin < 1e-10)
				moveY = target.Y - minY;

			if (moveX == 0 && moveY == 0) return;

			Matrix3d mat = Matrix3d.Displacement(new Vector3d(moveX, moveY, 0));
			using (Transaction tr = _db.TransactionManager.StartTransaction())
			{
				foreach (ObjectId id in ids)
				{
					Entity ent = tr.GetObject(id, OpenMode.ForWrite) as Entity;
					ent?.TransformBy(mat);
				}
				tr.Commit();
			}
		}

		private bool AskBasePoint(out Point3d pt)
		{
			pt = Point3d.Origin;

			object oldMode = ZwSoft.ZwCAD.ApplicationServices.Core.Application.GetSystemVariable("OSMODE");
			ZwSoft.ZwCAD.ApplicationServices.Core.Application.SetSystemVariable("OSMODE", (short)519);

			try
			{
				PromptPointOptions ppo = new PromptPointOptions("\n" + _texts.get("IDS_Wyr_PunktBazowy"));
				PromptPointResult r = _ed.GetPoint(ppo);
				if (r.Status != PromptStatus.OK) return false;
				pt = r.Value;
				return true;
			}
			finally
			{
				ZwSoft.ZwCAD.ApplicationServices.Core.Application.SetSystemVariable("OSMODE", oldMode);
			}
		}

		private ObjectId DrawBorder(Extents3d ext)
		{
			Point2d corner1 = new Point2d(ext.MinPoint.X, ext.MinPoint.Y);
			Point2d corner2 = new Point2d(ext.MaxPoint.X, ext.MinPoint.Y);
			Point2d corner3 = new Point2d(ext.MaxPoint.X, ext.MaxPoint.Y);
			Point2d corner4 = new Point2d(ext.MinPoint.X, ext.MaxPoint.Y);

			using (Transaction tr = _db.TransactionManager.StartTransaction())
			{
				BlockTableRecord btr = (BlockTableRecord)tr.GetObject(_db.CurrentSpaceId, OpenMode.ForWrite);

				Polyline poly = new Polyline();
				poly.AddVertexAt(0, corner1, 0, 0, 0);
				poly.AddVertexAt(1, corner2, 0, 0, 0);
				poly.AddVertexAt(2, corner3, 0, 0, 0);
				poly.AddVertexAt(3, corner4, 0, 0, 0);
				poly.Closed = true;
				poly.ColorIndex = 252; // szary

				ObjectId id = btr.AppendEntity(poly);
				tr.AddNewlyCreatedDBObject(poly, true);
				tr.Commit();
				return id;
			}
		}

		private void EraseBorder(ObjectId borderId)
		{
			if (borderId.IsNull) return;

			using (Transaction tr = _db.TransactionManager.StartTransaction())
			{
				if (tr.GetObject(borderId, OpenMode.ForWrite, false) is Entity poly)
				{
					poly.Erase();
				}
				tr.Commit();
			}
		}

		private static double EdgeValue(Extents3d ext, Axis axis, Pos pos)
		{
			if (axis == Axis.Vertical)
			{
				if (pos == Pos.Min) return ext.MinPoint.X;
				if (pos == Pos.Max) return ext.MaxPoint.X;

				// środek
				return (ext.MinPoint.X + ext.MaxPoint.X) * 0.5;
			}
			else
			{
				if (pos == Pos.Min) return ext.MinPoint.Y;
				if (pos == Pos.Max) return ext.MaxPoint.Y;

				return (ext.MinPoint.Y + ext.MaxPoint.Y) * 0.5;
			}
		}

		private static bool TryGetExtents(Transaction tr, ObjectId id, out Extents3d ext)
		{
			ext = default;
			Entity ent = tr.GetObject(id, OpenMode.ForRead) as Entity;
			if (ent == null) return false;

			try
			{
				ext = ent.GeometricExtents;
				return true;
			}
			catch (ZwSoft.ZwCAD.Runtime.Exception)
			{
				return false;
			}
		}

		private static bool TryGetCombinedExtents(Transaction tr, ObjectId[] ids, out Extents3d combined)
		{
			combined = default;
			bool initialized = false;

			foreach (ObjectId id in ids)
			{
				if (!TryGetExtents(tr, id, out Extents3d ext)) continue;
				if (!initialized)
				{
					combined = ext;
					initialized = true;
				}
				else
				{
					combined.AddExtents(ext);
				}
			}
			return initialized;
		}
	}
}
