/*
 * Describes a rotated and scaled 3D survey grid and builds matrices that map sample indices to
 * project coordinates and back. SurveyTransform places a unit grid by scaling, rotating and
 * translating it. SampleToProjectLocationTransform adds a per-axis 1/(count-1) scale so that index
 * count-1 lands on the far edge. ToWorld applies that mapping and ToIndex applies its inverse.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Viz;

namespace Callemex
{
    public class Survey3D : Survey
    {
        /// <summary>
        /// Rotation in radians; it is converted to degrees when the matrix is built.
        /// </summary>
        private double _angle;
        private PointF _origin = new PointF();
        private PointF _size = new PointF(1, 1);
        private Point _sampleCount = new Point(1, 1);
        private Interval<float> _inlineRange = new Interval<float>(0f, 0f);
        private Interval<float> _crosslineRange = new Interval<float>(0f, 0f);

        public double Angle
        {
            get { return _angle; }
            set { _angle = value; }
        }

        public PointF Origin
        {
            get { return _origin; }
            set { _origin = value; }
        }

        public PointF Size
        {
            get { return _size; }
            set { _size = value; }
        }

        public Matrix SurveyTransform
        {
            get
            {
                var transform = new Matrix();
                transform.Translate(Origin.X, Origin.Y);
                // Matrix.Rotate takes degrees, so the radian angle is converted first; for
                // example, π/2 becomes 90. Matrix operations prepend by default, so a point is
                // scaled first, then rotated, then translated.
                transform.Rotate((float)(180.0 * Angle / Math.PI));
                transform.Scale(Size.X, Size.Y);

                return transform;
            }
        }

        public Interval<float> InlineRange
        {
            get { return _inlineRange; }
            set { _inlineRange = value; }
        }

        public Interval<float> CrosslineRange
        {
            get { return _crosslineRange; }
            set { _crosslineRange = value; }
        }

        public Point SampleCount
        {
            get { return _sampleCount; }
            set { _sampleCount = value; }
        }

        public Matrix SampleToProjectLocationTransform
        {
            get
            {
                var transform = SurveyTransform.Clone();
                int xDivisor = (SampleCount.X == 1) ? 1 : SampleCount.X - 1;
                int yDivisor = (SampleCount.Y == 1) ? 1 : SampleCount.Y - 1;
                // This prepended scale turns index units into fractions of the unit grid. With
                // SampleCount.X 101, index 100 becomes 1.0 and then ends up at Size.X. A count of
                // 1 keeps the divisor at 1, so nothing is divided by zero.
                transform.Scale(1f / xDivisor, 1f / yDivisor);

                return transform;
            }
        }

        public PointF ToWorld(int crosslineIndex, int lineIndex)
        {
            // TransformPoints works in place on an array, so the single point is wrapped in one
            // and read back afterwards.
            PointF[] points = { new PointF(crosslineIndex, lineIndex) };
            SampleToProjectLocationTransform.TransformPoints(points);

            return points[0];
        }

        public Point ToIndex(double worldX, double worldY)
        {
            PointF[] points = { new PointF((float)worldX, (float)worldY) };
            // Each read of the property builds a new matrix, so inverting this copy changes
            // nothing else.
            Matrix transform = SampleToProjectLocationTransform;
            transform.Invert();
            transform.TransformPoints(points);

            // The result is rounded to the nearest grid node, so 2.6 becomes 3. Math.Round rounds
            // halves to even, so 2.5 becomes 2.
            return new Point((int)Math.Round(points[0].X), (int)Math.Round(points[0].Y));
        }
    }
}
