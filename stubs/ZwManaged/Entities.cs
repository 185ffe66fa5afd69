// Stand-in for the CAD host's .NET API: entities, their geometry, transforms and extents
// (ZwSoft.ZwCAD.DatabaseServices).
// Not a CAD program: no display, no file formats, no undo. Text extents are estimated from the height
// (no fonts), and polyline arcs count by their vertices.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ZwSoft.ZwCAD.Colors;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Runtime;
using Exception = ZwSoft.ZwCAD.Runtime.Exception;

namespace ZwSoft.ZwCAD.DatabaseServices
{
    /// <summary>An axis-aligned box. As the host's struct, a new one has both corners at the origin, so
    /// points added to it are boxed with the origin.</summary>
    public struct Extents3d
    {
        public Extents3d(Point3d min, Point3d max)
        {
            MinPoint = min;
            MaxPoint = max;
        }

        public Point3d MinPoint { get; private set; }
        public Point3d MaxPoint { get; private set; }

        public void AddPoint(Point3d p)
        {
            MinPoint = new Point3d(Math.Min(MinPoint.X, p.X), Math.Min(MinPoint.Y, p.Y), Math.Min(MinPoint.Z, p.Z));
            MaxPoint = new Point3d(Math.Max(MaxPoint.X, p.X), Math.Max(MaxPoint.Y, p.Y), Math.Max(MaxPoint.Z, p.Z));
        }

        public void AddExtents(Extents3d other)
        {
            AddPoint(other.MinPoint);
            AddPoint(other.MaxPoint);
        }

        public override string ToString() => "(" + MinPoint + "," + MaxPoint + ")";
    }

    public abstract class Entity : DBObject
    {
        private Color _color = Color.FromColorIndex(ColorMethod.ByLayer, 256);

        public string Layer { get; set; } = "0";
        public string Linetype { get; set; } = "ByLayer";
        public ObjectId BlockId => OwnerId;

        public Color Color
        {
            get => _color;
            set => _color = value ?? throw new ArgumentNullException(nameof(value));
        }

        /// <summary>The ACI index: 256 by layer, 0 by block.</summary>
        public int ColorIndex
        {
            get => _color.ColorIndex;
            set => _color = Color.FromColorIndex(ColorMethod.ByAci, (short)value);
        }

        /// <summary>Throws InvalidExtents when the entity has nothing to measure.</summary>
        public Extents3d GeometricExtents
        {
            get
            {
                List<Point3d> points = ExtentPoints().ToList();
                if (points.Count == 0)
                    throw new Exception(ErrorStatus.InvalidExtents);
                var ext = new Extents3d(points[0], points[0]);
                foreach (Point3d p in points)
                    ext.AddPoint(p);
                return ext;
            }
        }

        public Extents3d GeomExtents => GeometricExtents;

        public abstract void TransformBy(Matrix3d transform);

        /// <summary>Points whose bounding box is the entity's extents.</summary>
        internal abstract IEnumerable<Point3d> ExtentPoints();

        /// <summary>Adds the simpler entities this one is made of (detached, not in the database).</summary>
        public virtual void Explode(DBObjectCollection entitySet)
        {
            throw new Exception(ErrorStatus.NotApplicable, DxfName + " cannot be exploded.");
        }

        /// <summary>The angle of the X axis after a transform, in the XY plane.</summary>
        internal static double AngleAfter(double angle, Matrix3d m)
        {
            Vector3d d = new Vector3d(Math.Cos(angle), Math.Sin(angle), 0).TransformBy(m);
            return Math.Atan2(d.Y, d.X);
        }

        /// <summary>The four corners of a box of a given size at a base point, turned by an angle.</summary>
        internal static IEnumerable<Point3d> Box(Point3d basePoint, double width, double height, double angle)
        {
            Matrix3d turn = Matrix3d.Rotation(angle, Vector3d.ZAxis, basePoint);
            yield return basePoint;
            yield return new Point3d(basePoint.X + width, basePoint.Y, basePoint.Z).TransformBy(turn);
            yield return new Point3d(basePoint.X + width, basePoint.Y + height, basePoint.Z).TransformBy(turn);
            yield return new Point3d(basePoint.X, basePoint.Y + height, basePoint.Z).TransformBy(turn);
        }
    }

    public class Line : Entity
    {
        public Line()
        {
        }

        public Line(Point3d start, Point3d end)
        {
            StartPoint = start;
            EndPoint = end;
        }

        public Point3d StartPoint { get; set; }
        public Point3d EndPoint { get; set; }
        public double Length => StartPoint.DistanceTo(EndPoint);

        public override void TransformBy(Matrix3d transform)
        {
            StartPoint = StartPoint.TransformBy(transform);
            EndPoint = EndPoint.TransformBy(transform);
        }

        internal override IEnumerable<Point3d> ExtentPoints() => new[] { StartPoint, EndPoint };
    }

    public class Circle : Entity
    {
        public Circle()
        {
        }

        public Circle(Point3d center, Vector3d normal, double radius)
        {
            Center = center;
            Normal = normal;
            Radius = radius;
        }

        public Point3d Center { get; set; }
        public double Radius { get; set; }
        public Vector3d Normal { get; set; } = Vector3d.ZAxis;

        public override void TransformBy(Matrix3d transform)
        {
            Center = Center.TransformBy(transform);
            Radius *= transform.GetScale();
            Normal = Normal.TransformBy(transform).GetNormal();
        }

        internal override IEnumerable<Point3d> ExtentPoints() => new[]
        {
            new Point3d(Center.X - Radius, Center.Y - Radius, Center.Z),
            new Point3d(Center.X + Radius, Center.Y + Radius, Center.Z),
        };
    }

    /// <summary>A lightweight polyline in the XY plane.</summary>
    public class Polyline : Entity
    {
        private List<Point2d> _points = new List<Point2d>();
        private List<double> _bulges = new List<double>();

        public bool Closed { get; set; }
        public int NumberOfVertices => _points.Count;
        internal override string DxfName => "LWPOLYLINE";

        /// <summary>
        /// The start and end widths are ignored in this stub, so every segment has no width, unlike
        /// the host's polyline, which stores both widths for the vertex.
        /// </summary>
        public void AddVertexAt(int index, Point2d point, double bulge, double startWidth, double endWidth)
        {
            _points.Insert(index, point);
            _bulges.Insert(index, bulge);
        }

        public Point2d GetPoint2dAt(int index) => _points[index];
        public Point3d GetPoint3dAt(int index) => new Point3d(_points[index].X, _points[index].Y, 0);
        public double GetBulgeAt(int index) => _bulges[index];

        /// <summary>
        /// Only the vertex positions move in this stub; the bulges are left as they are even under
        /// a mirror, where the host's polyline reverses their sign so the arcs still bend the right
        /// way.
        /// </summary>
        public override void TransformBy(Matrix3d transform)
        {
            for (int i = 0; i < _points.Count; i++)
            {
                Point3d p = GetPoint3dAt(i).TransformBy(transform);
                _points[i] = new Point2d(p.X, p.Y);
            }
        }

        internal override IEnumerable<Point3d> ExtentPoints() => Enumerable.Range(0, _points.Count).Select(GetPoint3dAt);

        private protected override void CopyParts()
        {
            _points = new List<Point2d>(_points);
            _bulges = new List<double>(_bulges);
        }
    }

    /// <summary>Single-line text; Position is the left end of the baseline.</summary>
    public class DBText : Entity
    {
        public Point3d Position { get; set; }
        public string TextString { get; set; } = "";
        public double Height { get; set; } = 2.5;
        public double Rotation { get; set; }
        internal override string DxfName => "TEXT";

        public override void TransformBy(Matrix3d transform)
        {
            Position = Position.TransformBy(transform);
            Height *= transform.GetScale();
            Rotation = AngleAfter(Rotation, transform);
        }

        /// <summary>Estimated: each character 0.6 of the height wide.</summary>
        internal override IEnumerable<Point3d> ExtentPoints() =>
            string.IsNullOrEmpty(TextString) ? Enumerable.Empty<Point3d>() : Box(Position, 0.6 * Height * TextString.Length, Height, Rotation);
    }

    public class AttributeDefinition : DBText
    {
        public AttributeDefinition()
        {
        }

        /// <summary>
        /// The style id is ignored in this stub, so the definition keeps no text style, while the
        /// host's constructor sets it as the definition's text style.
        /// </summary>
        public AttributeDefinition(Point3d position, string text, string tag, string prompt, ObjectId style)
        {
            Position = position;
            TextString = text ?? "";
            Tag = tag;
            Prompt = prompt;
        }

        public string Tag { get; set; } = "";
        public string Prompt { get; set; } = "";
        public bool Constant { get; set; }
        public bool Invisible { get; set; }
        internal override string DxfName => "ATTDEF";
    }

    public class AttributeReference : DBText
    {
        public string Tag { get; set; } = "";
        public bool Invisible { get; set; }
        internal override string DxfName => "ATTRIB";

        /// <summary>Takes tag, text and look from the definition, placed by the block reference's transform.</summary>
        public void SetAttributeFromBlock(AttributeDefinition definition, Matrix3d blockTransform)
        {
            Tag = definition.Tag;
            TextString = definition.TextString;
            Invisible = definition.Invisible;
            Layer = definition.Layer;
            Linetype = definition.Linetype;
            Color = definition.Color;
            Position = definition.Position.TransformBy(blockTransform);
            Height = definition.Height * blockTransform.GetScale();
            Rotation = AngleAfter(definition.Rotation, blockTransform);
        }

        internal override IEnumerable<Point3d> ExtentPoints() => Invisible ? Enumerable.Empty<Point3d>() : base.ExtentPoints();
    }

    /// <summary>Paragraph text; Location is the top-left corner, "\P" breaks lines.</summary>
    public class MText : Entity
    {
        public Point3d Location { get; set; }
        public string Contents { get; set; } = "";
        public double TextHeight { get; set; } = 2.5;
        public double Rotation { get; set; }

        public override void TransformBy(Matrix3d transform)
        {
            Location = Location.TransformBy(transform);
            TextHeight *= transform.GetScale();
            Rotation = AngleAfter(Rotation, transform);
        }

        internal override IEnumerable<Point3d> ExtentPoints()
        {
            if (string.IsNullOrEmpty(Contents))
                return Enumerable.Empty<Point3d>();
            string[] lines = Contents.Split(new[] { "\\P" }, StringSplitOptions.None);
            double height = TextHeight * (1.6 * lines.Length - 0.6);
            var bottomLeft = new Point3d(Location.X, Location.Y - height, Location.Z);
            return Box(bottomLeft, 0.6 * TextHeight * lines.Max(l => l.Length), height, 0)
                .Select(p => p.TransformBy(Matrix3d.Rotation(Rotation, Vector3d.ZAxis, Location)));
        }
    }

    /// <summary>The attribute references of a block reference, as ids.</summary>
    public sealed class AttributeCollection : IEnumerable<ObjectId>
    {
        private readonly BlockReference _owner;

        internal AttributeCollection(BlockReference owner)
        {
            _owner = owner;
        }

        // An erased reference still lists the attributes erased with it (opened with openErased).
        private List<AttributeReference> Live => _owner.Attributes.Where(a => _owner.IsErased || !a.IsErased).ToList();
        public int Count => Live.Count;
        public ObjectId this[int index] => Live[index].ObjectId;

        public ObjectId AppendAttribute(AttributeReference attribute)
        {
            if (attribute.Database != null || attribute.Owner != null)
                throw new Exception(ErrorStatus.AlreadyInDb);
            _owner.Attributes.Add(attribute);
            attribute.Owner = _owner;
            if (_owner.Database != null)
                _owner.Database.Add(attribute, _owner);
            return attribute.ObjectId;
        }

        public IEnumerator<ObjectId> GetEnumerator() => Live.Select(a => a.ObjectId).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>An insert of a block definition: position, rotation (radians about Normal) and scale.</summary>
    public class BlockReference : Entity
    {
        internal List<AttributeReference> Attributes = new List<AttributeReference>();

        public BlockReference(Point3d position, ObjectId blockTableRecord)
        {
            Position = position;
            BlockTableRecord = blockTableRecord;
        }

        public Point3d Position { get; set; }
        public double Rotation { get; set; }
        public Scale3d ScaleFactors { get; set; } = new Scale3d(1);
        public Vector3d Normal { get; set; } = Vector3d.ZAxis;
        public ObjectId BlockTableRecord { get; set; }
        /// <summary>
        /// Always the same id as BlockTableRecord in this stub; in the host, an insert of an
        /// anonymous block made from a dynamic block gives the dynamic block's definition here
        /// instead.
        /// </summary>
        public ObjectId DynamicBlockTableRecord => BlockTableRecord;
        /// <summary>
        /// Fixed at false in this stub, so callers never take their dynamic-block path here, while
        /// the host gives true for an insert of a dynamic block.
        /// </summary>
        public bool IsDynamicBlock => false;
        /// <summary>
        /// Fixed at 1.0 in this stub; the host derives this factor from the insertion units of the
        /// block and of the drawing, so it is not 1 where those units differ.
        /// </summary>
        public double UnitFactor => 1.0;
        public AttributeCollection AttributeCollection => new AttributeCollection(this);
        internal override string DxfName => "INSERT";
        internal override IEnumerable<DBObject> OwnedObjects => Attributes;
        private BlockTableRecord Definition => BlockTableRecord.Target as BlockTableRecord;

        public string Name => Definition?.Name ?? "";

        /// <summary>Block coordinates to world: minus the origin, scaled, rotated, moved to Position.</summary>
        public Matrix3d BlockTransform =>
            Placement * Matrix3d.Displacement(-(Definition?.Origin ?? Point3d.Origin).GetAsVector());

        private Matrix3d Placement =>
            Matrix3d.Displacement(Position.GetAsVector())
            * Matrix3d.Rotation(Rotation, Normal, Point3d.Origin)
            * Matrix3d.Scaling(ScaleFactors.X, ScaleFactors.Y, ScaleFactors.Z);

        /// <summary>Moves the reference and its attribute references.</summary>
        public override void TransformBy(Matrix3d transform)
        {
            Matrix3d m = transform * Placement;
            Vector3d x = Vector3d.XAxis.TransformBy(m), y = Vector3d.YAxis.TransformBy(m), z = Vector3d.ZAxis.TransformBy(m);
            double sx = x.Length;
            if (x.CrossProduct(y).DotProduct(z) < 0)
            {
                // A mirror: kept as a negative X scale.
                sx = -sx;
                x = -x;
            }
            Position = Point3d.Origin.TransformBy(m);
            Rotation = Math.Atan2(x.Y, x.X);
            ScaleFactors = new Scale3d(sx, y.Length, z.Length);
            Normal = z.GetNormal();
            foreach (AttributeReference a in Attributes)
                a.TransformBy(transform);
        }

        /// <summary>The definition's entities placed by BlockTransform; attribute definitions are left out.</summary>
        public override void Explode(DBObjectCollection entitySet)
        {
            BlockTableRecord def = Definition ?? throw new Exception(ErrorStatus.NullObjectId);
            Matrix3d m = BlockTransform;
            foreach (Entity e in def.LiveEntities.Where(e => !(e is AttributeDefinition)))
            {
                var copy = (Entity)e.Clone();
                copy.TransformBy(m);
                entitySet.Add(copy);
            }
        }

        internal override IEnumerable<Point3d> ExtentPoints()
        {
            var points = new List<Point3d>();
            if (Definition != null)
            {
                Matrix3d m = BlockTransform;
                foreach (Entity e in Definition.LiveEntities.Where(e => !(e is AttributeDefinition)))
                    points.AddRange(e.ExtentPoints().Select(p => p.TransformBy(m)));
            }
            foreach (AttributeReference a in Attributes.Where(a => !a.IsErased))
                points.AddRange(a.ExtentPoints());
            return points;
        }

        /// <summary>The attribute references go with the reference (no events of their own).</summary>
        private protected override void OnErasing(bool erasing)
        {
            foreach (AttributeReference a in Attributes)
                a.SetErased(erasing);
        }

        private protected override void CopyParts()
        {
            List<AttributeReference> source = Attributes;
            Attributes = new List<AttributeReference>();
            foreach (AttributeReference a in source.Where(x => !x.IsErased))
            {
                var copy = (AttributeReference)a.Clone();
                copy.Owner = this;
                Attributes.Add(copy);
            }
        }
    }

    /// <summary>A table is a block reference to its own anonymous block.</summary>
    public class Table : BlockReference
    {
        public Table() : base(Point3d.Origin, ObjectId.Null)
        {
        }

        internal override string DxfName => "ACAD_TABLE";
    }

    /// <summary>A paper-space viewport: its paper centre and size, and the model view it shows.</summary>
    public class Viewport : Entity
    {
        public Point3d CenterPoint { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public double CustomScale { get; set; } = 1.0;
        public double TwistAngle { get; set; }
        public Point2d ViewCenter { get; set; }

        public void UpdateDisplay()
        {
            // No display in the stand-in: the new view values are already stored.
        }

        public override void TransformBy(Matrix3d transform)
        {
            CenterPoint = CenterPoint.TransformBy(transform);
            Width *= transform.GetScale();
            Height *= transform.GetScale();
        }

        internal override IEnumerable<Point3d> ExtentPoints() => new[]
        {
            new Point3d(CenterPoint.X - Width / 2, CenterPoint.Y - Height / 2, CenterPoint.Z),
            new Point3d(CenterPoint.X + Width / 2, CenterPoint.Y + Height / 2, CenterPoint.Z),
        };
    }
}
