/*
 * Represents one seismic volume cut along an axis at an index, and publishes the resulting
 * SliceGeometry. X and Y cuts become fence slices between two grid edges, spanning the seismic's
 * sample range. A Z cut becomes a time slice over the survey footprint, placed at the index's
 * sample location. Changing Axis or Index rebuilds Geometry and raises a Geometry change, which
 * Model listens for.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Diagnostics.CodeAnalysis;
using Callemex;
using SeismicData = Callemex.SeismicData;
using Callemex.Core.Geometry;
using Viz.Intersection;

namespace Viz
{
    public class Slice : INotifyPropertyChanged
    {
        private SliceGeometry _geometry;
        private SeismicData _seismic;
        private Axis _axis;
        private int _index;
        private float _transparency;

        public SliceGeometry Geometry
        {
            get { return _geometry; }
            // The setter is private so geometry only comes from CreateIntersectionGeometry; each
            // set raises a Geometry change.
            private set
            {
                _geometry = value;
                NotifyPropertyChanged("Geometry");
            }
        }

        public SeismicData Seismic
        {
            get { return _seismic; }
        }

        public Axis Axis
        {
            get { return _axis; }
            set
            {
                _axis = value;
                // The current index is checked against the new axis's range and reset to the
                // minimum if it falls outside. For example, switching to a range of [0, 49] with
                // Index 80 sets Index to 0.
                if (IndexOutOfRange(_axis, Index))
                {
                    Index = Range.Min;
                }
                // The geometry is rebuilt here even when the Index reset above has already rebuilt
                // it, so it always matches the new axis.
                Geometry = CreateIntersectionGeometry();

                NotifyPropertyChanged("Axis");
                NotifyPropertyChanged("Range");
                NotifyPropertyChanged("Description");
            }
        }

        public int Index
        {
            get { return _index; }
            set
            {
                // Out-of-range values are ignored without error: Index and Geometry stay as they
                // were, and no event is raised.
                if (IndexOutOfRange(Axis, value)) return;

                _index = value;
                Geometry = CreateIntersectionGeometry();

                NotifyPropertyChanged("Index");
                NotifyPropertyChanged("Description");
            }
        }

        public Interval<int> Range
        {
            // The range is computed on every read from the current Axis and Seismic, so it follows
            // changes to either.
            get { return GetRange(Axis, Seismic); }
        }

        private bool IndexOutOfRange(Axis axis, int index)
        {
            return GetRange(axis, Seismic).OutOfRange(index);
        }

        public float Transparency
        {
            get { return _transparency; }
            set
            {
                _transparency = value;
                NotifyPropertyChanged("Transparency");
            }
        }

        public string Description
        {
            get { return ToString(); }
        }

        public Slice()
        {
            // Builds a default survey and seismic so that Geometry can be computed; the
            // SeismicData constructor also registers the seismic with that survey.
            _seismic = new SeismicData(new Survey3D());
            Geometry = CreateIntersectionGeometry();
        }

        public Slice(SeismicData seismic, Axis axis, int index)
        {
            _seismic = seismic;
            // Axis is set before Index so the index is validated against the given axis. An index
            // outside that range is dropped, and the slice keeps 0, the range minimum.
            Axis = axis;
            Index = index;
        }

        private SliceGeometry CreateIntersectionGeometry()
        {
            switch (Axis)
            {
                // The X cut, also used for any other Axis value, fixes the X index and runs across
                // the full Y index range.
                case Axis.X:
                default:
                    var sliceX = new[]
                             {
                                 new PointF(Index, 0),
                                 new PointF(Index, Seismic.Survey.SampleCount.Y - 1)
                             };
                    return MakeFenceSliceGeometry(Seismic, sliceX);
                // The Y cut fixes the Y index and runs across the full X index range.
                case Axis.Y:
                    var sliceY = new[]
                             {
                                 new PointF(0, Index),
                                 new PointF(Seismic.Survey.SampleCount.X - 1, Index)
                             };
                    return MakeFenceSliceGeometry(Seismic, sliceY);
                case Axis.Z:
                    // The four corners of the grid in index space, taken in order, form the
                    // outline of the time slice.
                    var points = new[]
                             {
                                 new PointF(0, 0),
                                 new PointF(0, Seismic.Survey.SampleCount.Y - 1),
                                 new PointF(
                                     Seismic.Survey.SampleCount.X - 1, 
                                     Seismic.Survey.SampleCount.Y - 1),
                                 new PointF(Seismic.Survey.SampleCount.X - 1, 0)
                             };
                    // Here Index is a sample along the trace. For example, SampleCount 11, Origin
                    // 0, Size 100 and Index 5 give 50.
                    var projectLocation = (float)Seismic.SampleToProjectLocation(Index);
                    return new TimeSlice(TransformPoints(Seismic, points), 
                                               projectLocation);
            }
        }

        public static Interval<int> GetRange(Axis axis, SeismicData seismic)
        {
            // A null seismic yields the range [0, 0].
            var range = new Interval<int>(0, 0);
            if (ReferenceEquals(seismic, null)) return range;
            switch (axis)
            {
                case Axis.Y:
                    range.Max = seismic.Survey.SampleCount.Y - 1;
                    range.Min = 0;
                    break;
                case Axis.X:
                    range.Max = seismic.Survey.SampleCount.X - 1;
                    range.Min = 0;
                    break;
                // Z and any other axis use the trace sample count, so a SampleCount of 11 gives
                // [0, 10].
                default:
                    range.Max = seismic.SampleCount - 1; 
                    range.Min = 0;
                    break;
            }
            return range;
        }

        private static SliceGeometry MakeFenceSliceGeometry(SeismicData seismic, PointF[] points)
        {
            // The fence spans from seismic.Origin to Origin+Size, the same span
            // SampleToProjectLocation maps sample indices onto.
            return new FenceSlice(TransformPoints(seismic, points), 
                                        new Interval<double>(seismic.Origin, 
                                                             seismic.Origin + seismic.Size));
        }

        private static Collection<DiscretePoint2D> TransformPoints(SeismicData seismic,
                                                                   PointF[] surveyPoints)
        {
            // TransformPoints overwrites the caller's array in place; each caller passes an array
            // it has just built.
            var transform = seismic.Survey.SampleToProjectLocationTransform;
            transform.TransformPoints(surveyPoints);

            var result = new Collection<DiscretePoint2D>();
            foreach (var pointF in surveyPoints)
            {
                result.Add(new DiscretePoint2D(pointF.X, pointF.Y));
            }

            return result;
        }

        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider")]
        public override string ToString()
        {
            // Description returns this text, which is why the Axis and Index setters also raise a
            // Description change.
            return "Survey: " + Seismic.Survey.Name +
                   ", Type: " + Seismic.DataType +
                   ", Axis: " + Axis +
                   ", Index: " + Index.ToString(CultureInfo.CurrentCulture);
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string property)
        {
            if (!ReferenceEquals(PropertyChanged, null))
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }

        #endregion
    }
}
