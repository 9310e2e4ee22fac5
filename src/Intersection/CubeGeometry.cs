using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Callemex.Core.Geometry;

namespace Viz.Intersection
{
    ///<summary>Encapsulates the geometry of the planes that 
    ///intersect with the <c>Fault</c>s associated with a <c>Model</c>.</summary>
    public class CubeGeometry
    {
        #region Fields
        private FenceSlice _fenceSlice;
        private TimeSlice _timeSliceMin;
        private TimeSlice _timeSliceMax;
        private Model _model;
        #endregion // Fields

        /// <summary>Initializes a new instance of the <see cref="CubeGeometry"/> class.</summary>
        public CubeGeometry()
        {
        }

        /// <summary>Initializes a new instance of the <see cref="CubeGeometry"/> class.</summary>
        /// <param name="model">The <see cref="Model"/> that will use this geometry.</param>
        /// <param name="points">A collection of <see cref="DiscretePoint2D"/> containing xy coordinates of points.</param>
        /// <param name="zRange"> A new instance of the <see cref="Interval"/> structure that represents range of Z.</param>
        public CubeGeometry(Model model, Collection<DiscretePoint2D> points, Interval<double> zRange)
        {
            // Checked before any slice is built, so a null model leaves the points collection
            // untouched.
            if (object.ReferenceEquals(null, model)) throw new ArgumentNullException("model");
            _model = model;
            // Must run before CreateTimeSlices: it appends to points, and the time slices then
            // take that same collection, so all three slices share one closed outline.
            CreateFenceSlice(points, zRange);
            CreateTimeSlices(points, zRange);
            model.SliceGeometry.Add(_fenceSlice);
            model.SliceGeometry.Add(_timeSliceMin);
            model.SliceGeometry.Add(_timeSliceMax);
        }

        private void CreateFenceSlice(Collection<DiscretePoint2D> points, Interval<double> zRange)
        {
            // Throws if points is empty. Repeating the first point at the end closes the outline,
            // and the caller's collection itself grows, e.g. 4 corners become 5 entries.
            DiscretePoint2D point = points[0];
            points.Add(point);
            _fenceSlice = new FenceSlice(points, zRange);
        }

        private void CreateTimeSlices(Collection<DiscretePoint2D> points, Interval<double> zRange)
        {
            // The float cast can round z bounds that a double holds exactly.
            _timeSliceMin = new TimeSlice(points, (float)zRange.Min);
            _timeSliceMax = new TimeSlice(points, (float)zRange.Max);
        }

        /// <summary>Removes this <see cref="CubeGeometry"/> from the model.</summary>
        public void Remove()
        {
            // Removes the exact instances the constructor added.
            _model.SliceGeometry.Remove(_fenceSlice);
            _model.SliceGeometry.Remove(_timeSliceMin);
            _model.SliceGeometry.Remove(_timeSliceMax);
        }
    }
}
