/*
 * Define the slice shapes that the fault adapter turns into controllers. A fence slice is a
 * polyline of xy points over a z range. A time slice is a horizontal plane at one z, through a set
 * of xy points.
 */
using System.Collections.ObjectModel;
using Callemex.Core.Geometry;

namespace Viz.Intersection
{
    public abstract class SliceGeometry
    {
        private Collection<DiscretePoint2D> _points = new Collection<DiscretePoint2D>();
        /// <summary>
        /// The setter replaces the whole collection.
        /// </summary>
        public Collection<DiscretePoint2D> Points { get { return _points; } set { _points = value; } }
    }

    public class FenceSlice : SliceGeometry
    {
        public FenceSlice()
        {
            // The default fence is a two-point segment over z from 0 to 1.
            Points = new Collection<DiscretePoint2D>();
            Points.Add(new DiscretePoint2D(0, 0));
            Points.Add(new DiscretePoint2D(0, 1));
            _zRange = new Interval<double>(0, 1);
        }

        public FenceSlice(Collection<DiscretePoint2D> panels, Interval<double> zRange)
        {
            // Stores the caller's collection itself, so later changes to it show here.
            Points = panels;
            _zRange = zRange;
        }

        private Interval<double> _zRange;
        public Interval<double> ZRange { get { return _zRange; } }
    }

    ///<summary>
    /// Represents the intersection geometry with a horizontal plane.
    ///</summary>
    public class TimeSlice : SliceGeometry
    {
        private float _absoluteZ;
        public float AbsoluteZ { get { return _absoluteZ; } }
        /// <summary>
        /// The default is the unit square; AbsoluteZ stays 0. Its point order puts the opposite
        /// corners at indices 0 and 2, which the map-view controller reads.
        /// </summary>
        public TimeSlice()
        {
            Points = new Collection<DiscretePoint2D>();
            Points.Add(new DiscretePoint2D(0, 0));
            Points.Add(new DiscretePoint2D(0, 1));
            Points.Add(new DiscretePoint2D(1, 1));
            Points.Add(new DiscretePoint2D(1, 0));
        }
        public TimeSlice(Collection<DiscretePoint2D> points, float z) { Points = points; _absoluteZ = z; }
    }
}
