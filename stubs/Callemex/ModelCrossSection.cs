// Stand-in for the maker's Callemex.Logic.ModelCrossSection library, which cannot be had here: the fault
// model of one z domain, and the controllers that show its faults as surfaces or cut them with vertical
// sections and time slices. The members Viz calls, plus what that work needs inside.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Callemex.Algorithms.SurfaceIntersector;
using Callemex.Core.Geometry;
using Callemex.Dal.Fault;

namespace Callemex.Logic.ModelCrossSection
{
    public enum SeismicBackdropType
    {
        Default
    }

    public class IntersectionsChangedEventArgs : EventArgs
    {
        public IntersectionsChangedEventArgs(SurfaceIntersectionLineSet lineSet, ZFault zFault)
        {
            LineSet = lineSet;
            ZFault = zFault;
        }

        public SurfaceIntersectionLineSet LineSet { get; private set; }

        public ZFault ZFault { get; private set; }
    }

    /// <summary>The content of one window: the faults shown in it.</summary>
    public class IndividualWindowContent
    {
        private readonly Collection<ZFault> _visibleFaults = new Collection<ZFault>();
        private readonly Collection<Model> _models = new Collection<Model>();

        internal Collection<ZFault> VisibleFaults
        {
            get { return _visibleFaults; }
        }

        internal Collection<Model> Models
        {
            get { return _models; }
        }

        /// <summary>Shows or hides <paramref name="zFaults"/> and tells the fault models built on this content.</summary>
        public void OnZFaultVisibilityChanged(Collection<ZFault> zFaults, bool visible)
        {
            foreach (ZFault fault in zFaults)
            {
                if (_visibleFaults.Contains(fault) == visible) continue;
                if (visible) _visibleFaults.Add(fault);
                else _visibleFaults.Remove(fault);
                foreach (Model model in _models.ToList())
                {
                    model.OnZFaultVisibilityChanged(fault, visible);
                }
            }
        }
    }

    /// <summary>The fault model of one z domain: the visible faults of its content in that domain.</summary>
    public class Model
    {
        private readonly IndividualWindowContent _content;

        public Model(ZDomainType zType, IndividualWindowContent content)
        {
            ZType = zType;
            _content = content;
            _content.Models.Add(this);
            FaultSystem.GetFaultSystem.ZFaultActivated += (sender, e) => Forward(ZFaultActivated, e);
            FaultSystem.GetFaultSystem.ZFaultDeactivated += (sender, e) => Forward(ZFaultDeactivated, e);
        }

        public ZDomainType ZType { get; private set; }

        /// <summary>Occurs when the fault system activates a fault of this domain.</summary>
        public event EventHandler<FaultSystemChangedEventArgs> ZFaultActivated;

        /// <summary>Occurs when the fault system deactivates a fault of this domain.</summary>
        public event EventHandler<FaultSystemChangedEventArgs> ZFaultDeactivated;

        /// <summary>Tells the controllers that a fault of this domain was shown (true) or hidden (false).</summary>
        internal event Action<ZFault, bool> ZFaultVisibilityChanged;

        internal IList<ZFault> VisibleFaults
        {
            get { return _content.VisibleFaults.Where(fault => fault.DomainType == ZType).ToList(); }
        }

        internal void OnZFaultVisibilityChanged(ZFault fault, bool visible)
        {
            if (fault.DomainType != ZType || ReferenceEquals(null, ZFaultVisibilityChanged)) return;
            ZFaultVisibilityChanged(fault, visible);
        }

        private void Forward(EventHandler<FaultSystemChangedEventArgs> handler, FaultSystemChangedEventArgs e)
        {
            var faults = new Collection<ZFault>(e.ZFaults.Where(fault => fault.DomainType == ZType).ToList());
            if (faults.Count > 0 && !ReferenceEquals(null, handler))
            {
                handler(this, new FaultSystemChangedEventArgs(faults));
            }
        }
    }

    /// <summary>Shows the visible faults of a model as whole surfaces.</summary>
    public class Model3DController
    {
        private readonly Model _model;
        private readonly Collection<ZFault> _dirtyFaults = new Collection<ZFault>();

        public Model3DController(Model model)
        {
            _model = model;
            _model.ZFaultVisibilityChanged += OnZFaultVisibilityChanged;
        }

        public event EventHandler<FaultSystemChangedEventArgs> ZFaultAdded;

#pragma warning disable 67 // nothing in the stand-in changes a fault
        public event EventHandler<FaultSystemChangedEventArgs> ZFaultChanged;
#pragma warning restore 67

        public event EventHandler<FaultSystemChangedEventArgs> ZFaultRemoved;

        /// <summary>Returns the faults shown since the last call, and forgets them.</summary>
        public Collection<ZFault> PopDirtyFaults()
        {
            var faults = new Collection<ZFault>(_dirtyFaults.ToList());
            _dirtyFaults.Clear();
            return faults;
        }

        /// <summary>Stops listening to the model.</summary>
        public void Close()
        {
            _model.ZFaultVisibilityChanged -= OnZFaultVisibilityChanged;
        }

        private void OnZFaultVisibilityChanged(ZFault fault, bool visible)
        {
            var handler = visible ? ZFaultAdded : ZFaultRemoved;
            _dirtyFaults.Remove(fault);
            if (visible) _dirtyFaults.Add(fault);
            if (!ReferenceEquals(null, handler))
            {
                handler(this, new FaultSystemChangedEventArgs(new Collection<ZFault> { fault }));
            }
        }
    }

    /// <summary>Cuts the visible faults of a model with one geometry and keeps the line sets, held in its own frame.</summary>
    public abstract class ModelController
    {
        private readonly Model _model;
        private readonly Dictionary<ZFault, SurfaceIntersectionLineSet> _lineSets = new Dictionary<ZFault, SurfaceIntersectionLineSet>();

        protected ModelController(Model model)
        {
            _model = model;
            _model.ZFaultVisibilityChanged += OnZFaultVisibilityChanged;
        }

        public event EventHandler<FaultSystemChangedEventArgs> ZFaultAdded;

#pragma warning disable 67 // nothing in the stand-in changes a fault
        public event EventHandler<FaultSystemChangedEventArgs> ZFaultChanged;
#pragma warning restore 67

        public event EventHandler<IntersectionsChangedEventArgs> IntersectionAdded;

        public event EventHandler<IntersectionsChangedEventArgs> IntersectionRemoved;

        /// <summary>The current intersections, one line set a fault.</summary>
        public Dictionary<ZFault, SurfaceIntersectionLineSet> SurfaceIntersectionLineSets
        {
            get { return _lineSets; }
        }

        /// <summary>Intersects every visible fault with the geometry; raises IntersectionAdded for each new one.</summary>
        public void GetIntersectionsLineAndPointSet()
        {
            foreach (ZFault fault in _model.VisibleFaults)
            {
                if (_lineSets.ContainsKey(fault)) continue;
                var lineSet = new SurfaceIntersectionLineSet(SurfaceType.Fault);
                Intersect(fault, lineSet);
                if (lineSet.Points.Count == 0) continue;
                _lineSets.Add(fault, lineSet);
                if (!ReferenceEquals(null, IntersectionAdded))
                {
                    IntersectionAdded(this, new IntersectionsChangedEventArgs(lineSet, fault));
                }
            }
        }

        /// <summary>Returns a new line set with the segments of <paramref name="lineSet"/> in project coordinates.</summary>
        public SurfaceIntersectionLineSet CreateProjectLocationLineSet(SurfaceIntersectionLineSet lineSet)
        {
            var result = new SurfaceIntersectionLineSet(lineSet.SurfaceType);
            foreach (DiscretePoint3D point in lineSet.Points)
            {
                result.Points.Add(ToProjectLocation(point));
            }
            return result;
        }

        /// <summary>Stops listening to the model.</summary>
        public void Close()
        {
            _model.ZFaultVisibilityChanged -= OnZFaultVisibilityChanged;
        }

        /// <summary>Adds to <paramref name="lineSet"/> the segments, in this controller's frame, where the geometry cuts <paramref name="fault"/>.</summary>
        protected abstract void Intersect(ZFault fault, SurfaceIntersectionLineSet lineSet);

        protected abstract DiscretePoint3D ToProjectLocation(DiscretePoint3D framePoint);

        /// <summary>Cuts each triangle of <paramref name="fault"/> with the plane where <paramref name="plane"/> is zero, keeps
        /// of each cut the part where every one of <paramref name="insides"/> is at least zero, and adds it to <paramref name="lineSet"/>.</summary>
        protected static void Cut(ZFault fault, SurfaceIntersectionLineSet lineSet, Func<DiscretePoint3D, double> plane,
                                  Func<DiscretePoint3D, DiscretePoint3D> toFrame, params Func<DiscretePoint3D, double>[] insides)
        {
            for (int t = 0; t + 2 < fault.Triangles.Count; t += 3)
            {
                var cut = new List<DiscretePoint3D>();
                for (int i = 0; i < 3; i++)
                {
                    DiscretePoint3D a = fault.Vertices[fault.Triangles[t + i]];
                    DiscretePoint3D b = fault.Vertices[fault.Triangles[t + (i + 1) % 3]];
                    double da = plane(a), db = plane(b);
                    if (da == 0) cut.Add(a);
                    else if (da * db < 0) cut.Add(Between(a, b, da / (da - db)));
                }
                if (cut.Count == 2 && Clip(cut, insides))
                {
                    lineSet.Points.Add(toFrame(cut[0]));
                    lineSet.Points.Add(toFrame(cut[1]));
                }
            }
        }

        private static bool Clip(List<DiscretePoint3D> segment, Func<DiscretePoint3D, double>[] insides)
        {
            foreach (var inside in insides)
            {
                double fa = inside(segment[0]), fb = inside(segment[1]);
                if (fa < 0 && fb < 0) return false;
                if (fa < 0 || fb < 0) segment[fa < 0 ? 0 : 1] = Between(segment[0], segment[1], fa / (fa - fb));
            }
            return true;
        }

        private static DiscretePoint3D Between(DiscretePoint3D a, DiscretePoint3D b, double s)
        {
            return new DiscretePoint3D(a.X + s * (b.X - a.X), a.Y + s * (b.Y - a.Y), a.Z + s * (b.Z - a.Z));
        }

        private void OnZFaultVisibilityChanged(ZFault fault, bool visible)
        {
            SurfaceIntersectionLineSet lineSet;
            if (visible)
            {
                if (!ReferenceEquals(null, ZFaultAdded))
                {
                    ZFaultAdded(this, new FaultSystemChangedEventArgs(new Collection<ZFault> { fault }));
                }
            }
            else if (_lineSets.TryGetValue(fault, out lineSet))
            {
                _lineSets.Remove(fault);
                if (!ReferenceEquals(null, IntersectionRemoved))
                {
                    IntersectionRemoved(this, new IntersectionsChangedEventArgs(lineSet, fault));
                }
            }
        }
    }

    /// <summary>Cuts the faults with a section of vertical panels, unbounded in z.
    /// Its frame: x is the distance along the section, y is 0 on the section, z is z.</summary>
    public class ModelCrossSectionController : ModelController
    {
        private Collection<Panel> _panels = new Collection<Panel>();

        public ModelCrossSectionController(Model model)
            : base(model)
        {
        }

        /// <summary>Sets the section: vertical panels between consecutive points of each polyline.
        /// The display arguments are taken and not used.</summary>
        public void AddVerticalMultipanels(ZDomainType zType, int detail, Collection<DiscretePoint2D>[] polylines,
                                           Collection<DiscretePoint2D> customPolyline, Collection<double> rotationAngles,
                                           Collection<int> modelSteps, Collection<SeismicBackdropType> backdropTypes,
                                           Collection<bool> flipEulerYAngles)
        {
            var panels = new Collection<Panel>();
            double distance = 0;
            foreach (Collection<DiscretePoint2D> polyline in polylines)
            {
                if (polyline.Count < 2) throw new ArgumentException("A polyline needs two points or more.", "polylines");
                for (int i = 1; i < polyline.Count; i++)
                {
                    var panel = new Panel(polyline[i - 1], polyline[i], distance);
                    if (panel.Length == 0) continue;
                    panels.Add(panel);
                    distance += panel.Length;
                }
            }
            _panels = panels;
        }

        protected override void Intersect(ZFault fault, SurfaceIntersectionLineSet lineSet)
        {
            foreach (Panel panel in _panels)
            {
                Cut(fault, lineSet, panel.Across, panel.ToFrame, panel.Along, point => panel.Length - panel.Along(point));
            }
        }

        protected override DiscretePoint3D ToProjectLocation(DiscretePoint3D framePoint)
        {
            Panel panel = _panels.FirstOrDefault(p => framePoint.X <= p.Distance + p.Length) ?? _panels.Last();
            return panel.ToProject(framePoint);
        }

        /// <summary>A vertical panel over the segment from a start to an end point.</summary>
        private class Panel
        {
            private readonly DiscretePoint2D _start;
            private readonly double _dx;
            private readonly double _dy;

            public Panel(DiscretePoint2D start, DiscretePoint2D end, double distance)
            {
                _start = start;
                _dx = end.X - start.X;
                _dy = end.Y - start.Y;
                Length = Math.Sqrt(_dx * _dx + _dy * _dy);
                Distance = distance;
            }

            public double Length { get; private set; }

            /// <summary>The distance along the section at the panel's start.</summary>
            public double Distance { get; private set; }

            public double Along(DiscretePoint3D point)
            {
                return ((point.X - _start.X) * _dx + (point.Y - _start.Y) * _dy) / Length;
            }

            /// <summary>The signed distance of <paramref name="point"/> from the panel's plane.</summary>
            public double Across(DiscretePoint3D point)
            {
                return ((point.Y - _start.Y) * _dx - (point.X - _start.X) * _dy) / Length;
            }

            public DiscretePoint3D ToFrame(DiscretePoint3D point)
            {
                return new DiscretePoint3D(Distance + Along(point), 0, point.Z);
            }

            public DiscretePoint3D ToProject(DiscretePoint3D framePoint)
            {
                double s = (framePoint.X - Distance) / Length;
                return new DiscretePoint3D(_start.X + s * _dx, _start.Y + s * _dy, framePoint.Z);
            }
        }
    }

    /// <summary>Cuts the faults with a horizontal plane over a rectangle. Its frame: x and y as they stand, z is 0 on the plane.</summary>
    public class ModelMapViewController : ModelController
    {
        private double _minX;
        private double _maxX;
        private double _minY;
        private double _maxY;
        private double _z;

        public ModelMapViewController(Model model)
            : base(model)
        {
        }

        /// <summary>Sets a horizontal plane at <paramref name="z"/> over the rectangle that the two corners span.</summary>
        public void SetTimeSliceGeometry(ZDomainType zType, DiscretePoint2D corner, DiscretePoint2D oppositeCorner, float z)
        {
            _minX = Math.Min(corner.X, oppositeCorner.X);
            _maxX = Math.Max(corner.X, oppositeCorner.X);
            _minY = Math.Min(corner.Y, oppositeCorner.Y);
            _maxY = Math.Max(corner.Y, oppositeCorner.Y);
            _z = z;
        }

        protected override void Intersect(ZFault fault, SurfaceIntersectionLineSet lineSet)
        {
            Cut(fault, lineSet, point => point.Z - _z, point => new DiscretePoint3D(point.X, point.Y, 0),
                point => point.X - _minX, point => _maxX - point.X, point => point.Y - _minY, point => _maxY - point.Y);
        }

        protected override DiscretePoint3D ToProjectLocation(DiscretePoint3D framePoint)
        {
            return new DiscretePoint3D(framePoint.X, framePoint.Y, _z);
        }
    }
}
