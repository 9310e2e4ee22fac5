/*
 * Builds a fixed in-memory set of sample surveys. CreateTestProvider makes a fresh
 * MockSurveyProvider, adds four 3D surveys and then two 2D surveys to its Surveys collection in a
 * set order, and builds SeismicData objects against three of the 3D ones. Each static property
 * calls CreateTestProvider and picks a survey by position, so the properties depend on that order
 * and share no state between reads.
 */
using System.Drawing;

namespace Viz
{
    public class MockSurveyProvider : SurveyProvider
    {
        #region Public Properties

        /// <summary>
        /// Builds a whole new provider on every read and returns its first survey, so two reads
        /// give distinct objects and changes made to one are not seen by the next.
        /// </summary>
        public static Callemex.Survey Golden
        {
            get { return CreateTestProvider().Surveys[0]; }
        }
        public static Callemex.Survey ClamLake
        {
            get { return CreateTestProvider().Surveys[1]; }
        }
        /// <summary>
        /// Position, not name, decides the result: index 2 holds the survey named "Vupak Test
        /// Cases".
        /// </summary>
        public static Callemex.Survey LegacyProductTestCases
        {
            get { return CreateTestProvider().Surveys[2]; }
        }
        public static Callemex.Survey SurveyWithoutSeismic
        {
            get { return CreateTestProvider().Surveys[3]; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Surveys ends up ordered as 3D ids 0 to 3, then 2D ids 5 and 7; the static properties
        /// read only positions 0 to 3, so inserting a survey earlier shifts what they return.
        /// </summary>
        public static MockSurveyProvider CreateTestProvider()
        {
            // first survey is Golden with 3 seismic cubes attached
            Callemex.Survey3D firstSurvey = new Callemex.Survey3D();
            firstSurvey.Id = 0;
            firstSurvey.Name = "Golden";
            firstSurvey.Angle = -1.5707963267948966;
            firstSurvey.Origin = new PointF(0, 15840);
            firstSurvey.Size = new PointF(15840, 15840);
            firstSurvey.SampleCount = new Point(145, 145);
            // Both ranges span 145 (155 - 10 and 160 - 15), matching the 145 by 145 SampleCount.
            firstSurvey.InlineRange = new Interval<float>(10, 155);
            firstSurvey.CrosslineRange = new Interval<float>(15, 160);

            // attach the seismic cubes
            Callemex.SeismicData amplitudeData = new Callemex.SeismicData(firstSurvey);
            amplitudeData.Size = 4.5;
            amplitudeData.SampleCount = 1126;
            amplitudeData.Origin = 0;
            amplitudeData.FilePath = @"\\fileserver.example\Working-Directory\VuPAK\GoldenSeismic\brick0002500.1";
            amplitudeData.DataType = "Amplitudes";
            Callemex.SeismicData shaleData = new Callemex.SeismicData(firstSurvey);
            shaleData.Size = 4.5;
            shaleData.SampleCount = 1126;
            shaleData.Origin = 0;
            shaleData.FilePath = @"\\fileserver.example\Working-Directory\VuPAK\GoldenSeismic\brick0002900.1";
            shaleData.DataType = "Shale Indicator";
            Callemex.SeismicData phaseData = new Callemex.SeismicData(firstSurvey);
            phaseData.Size = 4.5;
            phaseData.SampleCount = 1126;
            phaseData.Origin = 0;
            phaseData.FilePath = @"\\fileserver.example\Working-Directory\VuPAK\GoldenSeismic\brick0003207.1";
            phaseData.DataType = "Instantaneous Phase";

            // add to provider
            MockSurveyProvider provider = new MockSurveyProvider();
            provider.Surveys.Add(firstSurvey);

            // add another with irregular sample count, not rotated
            Callemex.Survey3D secondSurvey = new Callemex.Survey3D();
            secondSurvey.Id = 1;
            secondSurvey.Name = "Clam Lake";
            secondSurvey.Angle = 0;
            // Unlike Golden, no InlineRange or CrosslineRange is set, and the sample counts differ
            // per axis (502 by 355).
            secondSurvey.Origin = new PointF(3541176, 702721);
            secondSurvey.Size = new PointF(27555, 19471);
            secondSurvey.SampleCount = new Point(502, 355);
            // add mock seismic volume
            Callemex.SeismicData clamLakeAmplitudeData = new Callemex.SeismicData(secondSurvey);
            clamLakeAmplitudeData.Size = 8;
            clamLakeAmplitudeData.SampleCount = 2001;
            clamLakeAmplitudeData.Origin = 0;
            clamLakeAmplitudeData.FilePath = @"\\fileserver.example\Working-Directory\VuPAK\brick0002200.1";
            clamLakeAmplitudeData.DataType = "Amplitudes";

            provider.Surveys.Add(secondSurvey);

            // add another without shot point info defined
            Callemex.Survey3D thirdSurvey = new Callemex.Survey3D();
            thirdSurvey.Id = 2;
            thirdSurvey.Name = "Vupak Test Cases";
            thirdSurvey.Angle = -5.201371;
            thirdSurvey.Origin = new PointF(1000, 1000);
            thirdSurvey.Size = new PointF(46251.023f, -47772.01f);
            thirdSurvey.SampleCount = new Point(396, 273);
            // add mock seismic volume, altering sample size...
            Callemex.SeismicData coherencyData = new Callemex.SeismicData(thirdSurvey);
            coherencyData.Size = 7.8;
            coherencyData.SampleCount = 1301;
            coherencyData.Origin = 0;
            coherencyData.FilePath = @"\\fileserver.example\Working-Directory\VuPAK\brick0002100.1";
            coherencyData.DataType = "Coherency";

            provider.Surveys.Add(thirdSurvey);
            // add another without seismic
            Callemex.Survey3D fourthSurvey = new Callemex.Survey3D();
            // Uses the third survey's angle, origin, size and sample counts; only the id, the name
            // and the absence of SeismicData set it apart.
            fourthSurvey.Id = 3;
            fourthSurvey.Name = "Survey Without Seismic";
            fourthSurvey.Angle = -5.201371;
            fourthSurvey.Origin = new PointF(1000, 1000);
            fourthSurvey.Size = new PointF(46251.023f, -47772.01f);
            fourthSurvey.SampleCount = new Point(396, 273);
            provider.Surveys.Add(fourthSurvey);

            // add 2d survey
            Callemex.Survey2D firstSurvey2d = new Callemex.Survey2D();
            // The 2D surveys go into the same Surveys collection as the 3D ones, at positions 4
            // and 5.
            firstSurvey2d.Id = 5;
            firstSurvey2d.Name = "1";
            firstSurvey2d.ShotPointRange = new Interval<float>(3, 55);
            provider.Surveys.Add(firstSurvey2d);
            // Unlike the first 2D survey, this one gets no ShotPointRange.
            Callemex.Survey2D secondSurvey2d = new Callemex.Survey2D();
            secondSurvey2d.Id = 7;
            secondSurvey2d.Name = "2";
            provider.Surveys.Add(secondSurvey2d);

            // Surveys3D and Surveys2D are not filled by this method; every survey was added to
            // Surveys.
            return provider;
        }

        #endregion
    }
}
