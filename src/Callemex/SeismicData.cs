/*
 * Holds the sample axis of one seismic attribute (count, origin and extent) along with its file
 * path and type text. On construction it adds itself to the owning 3D survey's attribute
 * collection. SampleToProjectLocation maps a sample index linearly onto the span from Origin to
 * Origin+Size.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Callemex
{
    public class SeismicData
    {
        private Survey3D _survey;
        private int _sampleCount = 1;
        private double _size = 1.0;
        private string _filePath = "";
        private string _dataType = "";

        public SeismicData(Survey3D survey)
        {
            // The survey is required because the constructor appends this instance to its
            // SeismicAttributes, and that happens before any property is set.
            if (ReferenceEquals(null, survey)) throw new ArgumentNullException("survey");
            _survey = survey;
            _survey.SeismicAttributes.Add(this);
        }

        public Survey3D Survey
        {
            get { return _survey; }
        }

        public int SampleCount
        {
            get { return _sampleCount; }
            set { _sampleCount = value; }
        }

        public double Origin { get; set; }

        public double Size
        {
            get { return _size; }
            set { _size = value; }
        }

        public string FilePath
        {
            get { return _filePath; }
            set { _filePath = value; }
        }

        public string DataType
        {
            get { return _dataType; }
            set { _dataType = value; }
        }

        /// <summary> 
        /// Converts the index of sample in the range [0..SampleCount]
        /// to its corresponding section location of this seismic data.
        /// </summary>
        /// <param name="sample">Sample index</param>
        /// <returns>Section location of <see paramref="sample" />.</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public double SampleToProjectLocation(int sample)
        {
            // The divisor is SampleCount-1 so that the last sample lands exactly on Origin+Size; a
            // count of 1 uses 1 to avoid dividing by zero. Example: SampleCount 11, Size 100,
            // Origin 0 and sample 5 give 5/10*100+0 = 50.
            int lastIndex = (SampleCount == 1) ? 1 : SampleCount - 1;
            var param = sample / (double)lastIndex;
            return param * Size + Origin;
        }
    }
}
