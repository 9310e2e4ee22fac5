/*
 * Tests how the Viz model loads fault files, follows the fault system's active fault per z domain,
 * and shows faults as whole surfaces or as intersection line sets with its slice geometries, as
 * the FaultIntersections setting chooses. Each test loads the plane fault from WriteFault, so
 * every asserted coordinate follows from that plane.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;
using Callemex;
using Callemex.Core.Geometry;
using Callemex.Dal.Fault;
using Viz.Intersection;
using Xunit;

namespace Viz.Tests
{
    public class FaultTests
    {
        /// <summary>
        /// Each Slice in these tests is cut through this first attribute of the mock Golden survey.
        /// </summary>
        private readonly SeismicData _golden = MockSurveyProvider.Golden.SeismicAttributes[0];

        /// <summary>Writes a fault file: the plane y = 6000 + 1000 z across the Golden survey (x, y 0..15840, z 0..4.5).</summary>
        private static string WriteFault(string name)
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            // Corners at z 0 lie on y 6000 and corners at z 4.5 on y 10500; triangles 0 1 2 and 0
            // 2 3 share the diagonal from corner 0 to corner 2.
            File.WriteAllText(path, "<Fault Name='" + name + "'><Vertices>0 6000 0  15840 6000 0  15840 10500 4.5  0 10500 4.5" +
                                    "</Vertices><Triangles>0 1 2  0 2 3</Triangles></Fault>");
            return path;
        }

        private static Model CreateModel(bool faultIntersections)
        {
            // Written before the model is built, so the new model starts in the wanted mode.
            Settings.View.Default.FaultIntersections = faultIntersections;
            return new Model();
        }

        private static void AssertOnFault(DiscretePoint3D point)
        {
            // For example, a point at z 1 must have y 7000, within 0.001.
            Assert.Equal(6000 + 1000 * point.Z, point.Y, 0.001);
            Assert.InRange(point.X, -0.001, 15840.001);
        }

        [Fact]
        public void AddFaultLoadsAKhakiFaultAndActivationReachesActiveFault()
        {
            Model model = CreateModel(false);
            model.FaultModelAdapter.AddFault(WriteFault("F1"));
            // A missing file adds no fault and doesn't stop the test: Faults then holds only F1.
            model.FaultModelAdapter.AddFault(Path.Combine(Path.GetTempPath(), "missing-fault.xml"));
            Assert.Equal(Color.Khaki, model.Faults.Single().DisplayProperties.Color);

            var timeFault = new ZFault { DomainType = ZDomainType.Time };
            var depthFault = new ZFault { DomainType = ZDomainType.Depth };
            // The model starts in the time domain, so a depth fault set here leaves ActiveFault
            // null.
            model.ActiveFault = depthFault;
            Assert.Null(model.ActiveFault);
            // One static fault system is shared by all tests, so each fault activated here is
            // deactivated before the test ends.
            FaultSystem system = FaultSystem.GetFaultSystem;
            system.ActivateFault(depthFault);
            Assert.Null(model.ActiveFault);
            system.ActivateFault(timeFault);
            Assert.Same(timeFault, model.ActiveFault);
            Assert.Contains(timeFault, model.Faults);
            system.DeactivateFault(timeFault);
            Assert.Null(model.ActiveFault);

            // The depth fault is still active in the system, so the switch picks it up; F1 and the
            // time fault drop out of Faults.
            model.ZDomain = ZDomainType.Depth;
            Assert.Same(depthFault, model.ActiveFault);
            Assert.Equal(new[] { depthFault }, model.Faults);
            system.DeactivateFault(depthFault);
            Assert.Null(model.ActiveFault);
            model.ZDomain = ZDomainType.Time;
            Assert.Empty(model.Faults);
        }

        [Fact]
        public void FaultSurfacesFollowFaultsAndWaitForUpdateWhenQueued()
        {
            Model model = CreateModel(false);
            model.FaultModelAdapter.AddFault(WriteFault("F1"));
            ZFault first = model.Faults.Single();
            Assert.Equal(new[] { first }, model.FaultSurfaces);

            var queued = 0;
            // With a QueueUpdate handler, adding F2 raises it once and its surface waits for
            // Update; F1's surface showed at once.
            model.FaultModelAdapter.QueueUpdate += (sender, e) => queued++;
            model.FaultModelAdapter.AddFault(WriteFault("F2"));
            Assert.Equal(1, queued);
            Assert.Equal(new[] { first }, model.FaultSurfaces);
            model.FaultModelAdapter.Update();
            Assert.Equal(model.Faults, model.FaultSurfaces);

            // Removal needs no Update.
            model.Faults.Remove(first);
            Assert.Equal("F2", model.FaultSurfaces.Single().Name);
        }

        [Fact]
        public void SliceGeometriesGetTheirFaultIntersectionsInProjectCoordinates()
        {
            Model model = CreateModel(true);
            var inline = new Slice(_golden, Axis.Y, 72);
            var time = new Slice(_golden, Axis.Z, 500);
            var missing = new Slice(_golden, Axis.X, 0);
            model.Slices.Add(inline);
            // The inline slice is cut when F1 arrives, the later slices when they are added; the x
            // slice at index 0 is expected to get no intersection.
            model.FaultModelAdapter.AddFault(WriteFault("F1"));
            model.Slices.Add(time);
            model.Slices.Add(missing);
            ZFault fault = model.Faults.Single();
            Assert.All(model.FaultIntersections, intersection => Assert.Same(fault, intersection.ZFault));
            Assert.DoesNotContain(model.FaultIntersections, intersection => intersection.Geometry == missing.Geometry);

            var inlinePoints = model.FaultIntersections.Single(i => i.Geometry == inline.Geometry).LineSet.Points;
            // At x 7920 the fault's cut is the line y = 6000 + 1000 z, from z 0 to 4.5.
            Assert.All(inlinePoints, point => Assert.Equal(7920, point.X, 0.01));
            Assert.All(inlinePoints, AssertOnFault);
            Assert.Equal(new[] { 0.0, 4.5 }, new[] { inlinePoints.Min(point => point.Z), inlinePoints.Max(point => point.Z) });
            var timePoints = model.FaultIntersections.Single(i => i.Geometry == time.Geometry).LineSet.Points;
            Assert.All(timePoints, point => Assert.Equal(((TimeSlice)time.Geometry).AbsoluteZ, point.Z));
            Assert.All(timePoints, AssertOnFault);
            // At fixed z the cut runs the survey's full width, an x span of 15840.
            Assert.Equal(15840, timePoints.Max(point => point.X) - timePoints.Min(point => point.X), 0.01);

            var square = new Collection<DiscretePoint2D>
            {
                new DiscretePoint2D(0, 7000), new DiscretePoint2D(15840, 7000), new DiscretePoint2D(15840, 9000), new DiscretePoint2D(0, 9000)
            };
            // The fault meets y 7000 at z 1 and y 9000 at z 3, both inside the cube's z range of 0
            // to 4.5.
            var cube = new CubeGeometry(model, square, new Interval<double>(0, 4.5));
            // Index 3: after the inline, time and x slices.
            var cubePoints = model.FaultIntersections.Single(i => i.Geometry == model.SliceGeometry[3]).LineSet.Points;
            // Twelve points make six segments, two ends each.
            Assert.Equal(12, cubePoints.Count);
            Assert.All(cubePoints, AssertOnFault);
            Assert.All(cubePoints, point => Assert.True(point.X == 0 || point.X == 15840 || point.Y == 7000 || point.Y == 9000));
            // Without this, the check below would also see the cube's intersection.
            cube.Remove();

            model.Slices.Remove(inline);
            Assert.Equal(new[] { time.Geometry }, model.FaultIntersections.Select(intersection => intersection.Geometry));
            model.Faults.Remove(fault);
            Assert.Empty(model.FaultIntersections);
        }

        [Fact]
        public void ChangingASliceIndexMovesItsIntersection()
        {
            Model model = CreateModel(true);
            var slice = new Slice(_golden, Axis.Y, 72);
            model.Slices.Add(slice);
            model.FaultModelAdapter.AddFault(WriteFault("F1"));
            // Eight index steps move the line from x 7920 to 8800.
            slice.Index = 80;
            Assert.Equal(8800, model.FaultIntersections.Single().LineSet.Points[0].X, 0.01);

            model.Faults.RemoveAt(0);
            Assert.Empty(model.FaultIntersections);
        }

        [Fact]
        public void ZDomainChangeAndSettingSwitchKeepIntersectionsOrSurfaces()
        {
            Model model = CreateModel(true);
            model.Slices.Add(new Slice(_golden, Axis.Y, 72));
            model.ZDomain = ZDomainType.Depth;
            model.FaultModelAdapter.AddFault(WriteFault("F1"));
            // A fault added in the depth domain is loaded as a depth fault.
            Assert.Equal(ZDomainType.Depth, model.FaultIntersections.Single().ZFault.DomainType);

            // Flipping the setting on a live model swaps intersections for surfaces and back.
            Settings.View.Default.FaultIntersections = false;
            Assert.Empty(model.FaultIntersections);
            Assert.Equal(model.Faults, model.FaultSurfaces);
            Settings.View.Default.FaultIntersections = true;
            Assert.Empty(model.FaultSurfaces);
            Assert.Single(model.FaultIntersections);

            model.FaultModelAdapter.DisableControllers();
            Assert.Empty(model.FaultIntersections);
            Assert.Empty(model.FaultSurfaces);
        }
    }
}
