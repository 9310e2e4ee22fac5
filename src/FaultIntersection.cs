using Callemex.Algorithms.SurfaceIntersector;
using Viz.Intersection;
using Callemex.Dal.Fault;

namespace Viz
{
    /// <summary>Container object that encapsulates information about a fault-intersection.</summary>
    public class FaultIntersection
    {
        #region Fields

        /// <summary>
        /// FaultModelAdapter stores this object under the line set the controller reported. This
        /// field holds the project-location copy made from it, so the two are different instances.
        /// </summary>
        private SurfaceIntersectionLineSet _lineSet;
        private SliceGeometry _geometry;
        private ZFault _zFault;
        #endregion // Fields
        #region Public Properties

        /// <summary>Gets the <c>SurfaceIntersectionLineSet</c> assoicated with a fault-intersection</summary>
        public SurfaceIntersectionLineSet LineSet { get { return _lineSet; } }

        /// <summary>Gets the <c>SliceGeometry</c> associated with a fault-intersection.</summary>
        public SliceGeometry Geometry { get { return _geometry; } }

        /// <summary>Gets the <c>ZFault</c> associated with a fault-intersection.</summary>
        public ZFault ZFault { get { return _zFault; } }

        #endregion // Public Properties

        /// <summary>Initializes a new instance of the <see cref="FaultIntersection"/> class.</summary>
        public FaultIntersection()
        {
            // Every property starts as an empty object (a fault line set and a fence slice), so
            // none is null after this constructor.
            this._lineSet = new SurfaceIntersectionLineSet(Callemex.Core.Geometry.SurfaceType.Fault);
            this._geometry = new FenceSlice();
            this._zFault = new ZFault();
        }
        
        /// <summary>Initializes a new instance of the <see cref="FaultIntersection"/> class.</summary>
        /// <param name="geometry">A <see cref="SliceGeometry"/> that defines the Slice that this intersection applies to.</param>
        /// <param name="lineSet">A <see cref="SurfaceIntersectionLineSet"/> that defines the intersection lineset.</param>
        /// <param name="zFault">A <see cref="ZFault"/> that defines the fault associated with this intersection.</param>
        public FaultIntersection(SliceGeometry geometry, SurfaceIntersectionLineSet lineSet, ZFault zFault)
        {
            // Arguments are stored as given, with no null checks.
            this._geometry = geometry;
            this._lineSet = lineSet;
            this._zFault = zFault;
        }
    }
}
