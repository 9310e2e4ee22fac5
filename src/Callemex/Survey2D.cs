/*
 * A 2D survey that only adds a shot point range, which defaults to the interval [0, 0].
 */
using Viz;

namespace Callemex
{
    public class Survey2D : Survey
    {
        private Interval<float> _shotPointRange = new Interval<float>(0f, 0f);

        public Interval<float> ShotPointRange
        {
            get { return _shotPointRange; }
            set { _shotPointRange = value; }
        }
    }
}
