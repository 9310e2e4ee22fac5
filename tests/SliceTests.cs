/*
 * Exercises the slice-picking view model, the geometry a Slice builds, how Model keeps its volume
 * and geometry lists in step with its slices, and CubeGeometry. Each test builds its own Model but
 * reads shared static sample surveys from MockSurveyProvider. Expected sizes come from those
 * samples: slice index 0 to 501 along X, 0 to 354 along Y and 0 to 2000 along Z. Geometry is
 * checked in world coordinates from Survey3D.ToWorld, to within 0.01.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using Callemex;
using Callemex.Core.Geometry;
using Viz.Intersection;
using Xunit;

namespace Viz.Tests
{
    public class SliceTests
    {
        [Fact]
        public void PickerSelectsSurveyVolumeAxisAndSliceInRange()
        {
            var picker = new SlicePickerViewModel(MockSurveyProvider.CreateTestProvider(), new Model());
            Assert.Equal("Golden", picker.Survey.Name);
            Assert.Same(picker.Survey.SeismicAttributes[0], picker.Seismic);

            picker.Survey = picker.Surveys[1];
            Assert.Same(picker.Survey.SeismicAttributes.Single(), picker.SeismicVolumeData.Single());
            Assert.Same(picker.SeismicVolumeData[0], picker.Seismic);
            // Slice is set to 100 before the axis change so the test can show that changing Axis
            // resets Slice to 0 as well as updating the range.
            picker.Slice = 100;
            picker.Axis = Axis.X;
            Assert.Equal(new[] { 0, 501, 0 }, new[] { picker.SliceMin, picker.SliceMax, picker.Slice });
            // The upper bound depends on the axis: 501 for X, 2000 for Z and 354 for Y.
            picker.Axis = Axis.Z;
            Assert.Equal(2000, picker.SliceMax);
            picker.Axis = Axis.Y;
            Assert.Equal(354, picker.SliceMax);

            // 355 is one past the Y maximum of 354, so the picker throws rather than clamping. The
            // test expects the command to be disabled here and enabled once 354 is set.
            Assert.Throws<ArgumentOutOfRangeException>(() => picker.Slice = 355);
            Assert.False(picker.DisplaySliceCommand.CanExecute(null));
            picker.Slice = 354;
            Assert.True(picker.DisplaySliceCommand.CanExecute(null));

            // The test expects the picker to reject this static sample survey with
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => picker.Survey = (Survey3D)MockSurveyProvider.Golden);
            // The fourth survey in the list has no seismic attributes, so nothing can be selected
            // and the command cannot run.
            picker.Survey = picker.Surveys[3];
            Assert.Null(picker.Seismic);
            Assert.False(picker.DisplaySliceCommand.CanExecute(null));
        }

        [Fact]
        public void DisplaySliceCommandAddsTheChosenSliceToTheModel()
        {
            var model = new Model();
            var picker = new SlicePickerViewModel(MockSurveyProvider.CreateTestProvider(), model);
            picker.Seismic = picker.SeismicVolumeData[1];
            picker.Axis = Axis.X;
            picker.Slice = 30;
            picker.DisplaySliceCommand.Execute(null);

            Slice slice = model.Slices.Single();
            Assert.Equal(new object[] { picker.Seismic, Axis.X, 30 }, new object[] { slice.Seismic, slice.Axis, slice.Index });
            Assert.Same(picker.Seismic, model.SeismicVolumeData.Single());
        }

        [Fact]
        public void SliceBuildsFenceAndTimeSliceGeometryInProjectCoordinates()
        {
            SeismicData seismic = MockSurveyProvider.ClamLake.SeismicAttributes[0];
            Survey3D survey = seismic.Survey;
            var slice = new Slice(seismic, Axis.X, 400);
            AssertAt(new[] { survey.ToWorld(400, 0), survey.ToWorld(400, 354) }, slice.Geometry);
            var fence = (FenceSlice)slice.Geometry;
            // A fence spans the full Z range, 0 to 8 for this sample.
            Assert.Equal(new[] { 0.0, 8.0 }, new[] { fence.ZRange.Min, fence.ZRange.Max });

            // Changing the axis resets Index to 0. Unlike the picker, an out-of-range Index here
            // (400 > 354 on Y) raises nothing and is ignored, so the earlier 10 stays.
            slice.Axis = Axis.Y;
            Assert.Equal(0, slice.Index);
            slice.Index = 10;
            slice.Index = 400;
            Assert.Equal(10, slice.Index);
            AssertAt(new[] { survey.ToWorld(0, 10), survey.ToWorld(501, 10) }, slice.Geometry);

            slice.Axis = Axis.Z;
            // Z index 1000 gives AbsoluteZ 4, the same value SampleToProjectLocation(1000) returns
            // in SurveyTests. A time slice is the survey outline, going around its four corners in
            // order.
            slice.Index = 1000;
            Assert.Equal(4f, ((TimeSlice)slice.Geometry).AbsoluteZ);
            AssertAt(new[] { survey.ToWorld(0, 0), survey.ToWorld(0, 354), survey.ToWorld(501, 354), survey.ToWorld(501, 0) },
                     slice.Geometry);
            Assert.Equal("Survey: Clam Lake, Type: Amplitudes, Axis: Z, Index: 1000", slice.Description);
        }

        [Fact]
        public void ModelKeepsVolumesAndGeometryInStepWithSlices()
        {
            var model = new Model();
            var volumes = MockSurveyProvider.Golden.SeismicAttributes;
            var first = new Slice(volumes[0], Axis.X, 1);
            var second = new Slice(volumes[0], Axis.Z, 2);
            var other = new Slice(volumes[1], Axis.Y, 3);
            model.Slices.Add(first);
            model.Slices.Add(second);
            model.Slices.Add(other);
            Assert.Equal(new[] { volumes[0], volumes[1] }, model.SeismicVolumeData);
            Assert.Equal(new[] { first.Geometry, second.Geometry, other.Geometry }, model.SliceGeometry);

            // volumes[0] survives removing first because second still uses it. After second.Index
            // changes, the list holds second's current Geometry.
            model.Slices.Remove(first);
            second.Index = 7;
            Assert.Equal(new[] { volumes[0], volumes[1] }, model.SeismicVolumeData);
            Assert.Equal(new[] { second.Geometry, other.Geometry }, model.SliceGeometry);

            // Removing a volume removes every slice that uses it, and those slices' geometry.
            model.SeismicVolumeData.Remove(volumes[0]);
            Assert.Equal(new[] { other }, model.Slices);
            Assert.Equal(new[] { other.Geometry }, model.SliceGeometry);

            // Once no slice remains, no volume remains either.
            model.Slices.Clear();
            Assert.Empty(model.SeismicVolumeData);
            Assert.Empty(model.SliceGeometry);
        }

        [Fact]
        public void CubeAddsAClosedFenceAndEndTimeSlicesAndRemovesThem()
        {
            var model = new Model();
            var polygon = new Collection<DiscretePoint2D>
            {
                new DiscretePoint2D(0, 0), new DiscretePoint2D(100, 0), new DiscretePoint2D(100, 100), new DiscretePoint2D(0, 100)
            };
            var cube = new CubeGeometry(model, polygon, new Interval<double>(1, 2));

            var fence = (FenceSlice)model.SliceGeometry[0];
            // The fence has 5 points because the first corner is repeated at the end as the same
            // object.
            Assert.Equal(5, fence.Points.Count);
            Assert.Same(fence.Points[0], fence.Points[4]);
            Assert.Equal(new[] { 1f, 2f }, model.SliceGeometry.Skip(1).Cast<TimeSlice>().Select(slice => slice.AbsoluteZ));

            cube.Remove();
            Assert.Empty(model.SliceGeometry);
        }

        /// <summary>
        /// Compares point counts first, then each X and Y within 0.01, because world coordinates
        /// come from floating-point rotation.
        /// </summary>
        private static void AssertAt(PointF[] expected, SliceGeometry geometry)
        {
            Assert.Equal(expected.Length, geometry.Points.Count);
            for (int i = 0; i < expected.Length; i++)
            {
                Assert.Equal(expected[i].X, geometry.Points[i].X, 0.01);
                Assert.Equal(expected[i].Y, geometry.Points[i].Y, 0.01);
            }
        }
    }
}
