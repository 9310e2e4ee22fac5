/*
 * Exercises survey registration by id in SurveyProvider, the sample surveys MockSurveyProvider
 * supplies, and the mapping between sample indices and world coordinates. The index tests check
 * round trips, compute the expected world point by rotating the offset by the survey angle, and
 * check fixed values for the samples.
 */
using System;
using System.Drawing;
using System.Linq;
using Callemex;
using Xunit;

// The fault system and the setting FaultIntersections are static: run the tests one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Viz.Tests
{
    public class SurveyTests
    {
        [Fact]
        public void ProviderAddsRemovesAndListsSurveysById()
        {
            var provider = new SurveyProvider();
            provider.Add3DSurvey(1, "A", new Interval<float>(1, 10), new Interval<float>(2, 20));
            provider.Add2DSurvey(2, "B", new Interval<float>(3, 30));
            provider.Add2DSurvey(1, "repeated", new Interval<float>(0, 1));
            provider.Add3DSurvey(2, "repeated", new Interval<float>(0, 1), new Interval<float>(0, 1));

            Assert.Equal(new[] { "A", "B" }, provider.Surveys.Select(survey => survey.Name));
            Assert.Equal(20f, provider.Surveys3D.Single().CrosslineRange.Max);
            Assert.Equal(30f, provider.Surveys2D.Single().ShotPointRange.Max);

            provider.RemoveSurvey(1);
            // Removing an id that is not present (9) is expected to do nothing.
            provider.RemoveSurvey(9);
            Assert.Empty(provider.Surveys3D);
            Assert.Equal("B", provider.Surveys.Single().Name);
        }

        [Fact]
        public void MockProviderGivesTheSampleSurveys()
        {
            var provider = MockSurveyProvider.CreateTestProvider();

            // The four 3D sample surveys have 3, 1, 1 and 0 attributes, in the same order as the
            // named static surveys.
            Assert.Equal(new[] { 3, 1, 1, 0 }, provider.Surveys3D.Select(survey => survey.SeismicAttributes.Count));
            Assert.Equal(new[] { "1", "2" }, provider.Surveys2D.Select(survey => survey.Name));
            var named = new[] { MockSurveyProvider.Golden, MockSurveyProvider.ClamLake,
                                MockSurveyProvider.LegacyProductTestCases, MockSurveyProvider.SurveyWithoutSeismic };
            Assert.Equal(provider.Surveys3D.Select(survey => survey.Name), named.Select(survey => survey.Name));
        }

        [Fact]
        public void SurveyMapsSampleIndicesToProjectCoordinatesAndBack()
        {
            var survey = (Survey3D)MockSurveyProvider.LegacyProductTestCases;
            foreach (var index in new[] { new Point(0, 0), new Point(395, 0), new Point(17, 250), new Point(395, 272) })
            {
                PointF world = survey.ToWorld(index.X, index.Y);
                Assert.Equal(index, survey.ToIndex(world.X, world.Y));

                // Index 395 or 272 gives the full Size on that axis. For example, index (17, 250)
                // is 17/395 of Size.X along and 250/272 of Size.Y across.
                double along = survey.Size.X * index.X / 395.0, across = survey.Size.Y * index.Y / 272.0;
                Assert.Equal(survey.Origin.X + along * Math.Cos(survey.Angle) - across * Math.Sin(survey.Angle), world.X, 0.05);
                Assert.Equal(survey.Origin.Y + along * Math.Sin(survey.Angle) + across * Math.Cos(survey.Angle), world.Y, 0.05);
            }

            var golden = (Survey3D)MockSurveyProvider.Golden;
            // Golden puts index (0, 0) at world (0, 15840), and world (15840, 0) lands on index
            // (144, 144).
            Assert.Equal(new PointF(0, 15840), golden.ToWorld(0, 0));
            Assert.Equal(new Point(144, 144), golden.ToIndex(15840, 0));
            // Both samples map sample to location at 0.004 per sample: 1125 gives 4.5 and 1000
            // gives 4.0.
            Assert.Equal(4.5, golden.SeismicAttributes[0].SampleToProjectLocation(1125));
            Assert.Equal(4.0, MockSurveyProvider.ClamLake.SeismicAttributes[0].SampleToProjectLocation(1000));
        }
    }
}
