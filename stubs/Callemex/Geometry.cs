// Stand-in for the maker's Callemex.Core.Geometry and Callemex.Algorithms.SurfaceIntersector libraries,
// which cannot be had here: the members Viz calls, plus the 3D point that fault surfaces and line sets need.
namespace Callemex.Core.Geometry
{
    /// <summary>A point in the xy plane of project coordinates.</summary>
    public class DiscretePoint2D
    {
        public DiscretePoint2D(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; private set; }

        public double Y { get; private set; }
    }

    /// <summary>A point in project coordinates (x, y, z), or in a controller's own frame.</summary>
    public class DiscretePoint3D
    {
        public DiscretePoint3D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; private set; }

        public double Y { get; private set; }

        public double Z { get; private set; }
    }

    /// <summary>Kind of surface that a line set was cut from (Viz gives fault line sets 4).</summary>
    public enum SurfaceType
    {
        Fault = 4
    }

    /// <summary>Unit system of loaded data; the stand-in takes coordinates as they stand.</summary>
    public enum UnitSystem
    {
    }
}

namespace Callemex.Algorithms.SurfaceIntersector
{
    using System.Collections.ObjectModel;
    using Callemex.Core.Geometry;

    /// <summary>The line segments where one surface cuts one geometry: Points[2i] to Points[2i + 1].</summary>
    public class SurfaceIntersectionLineSet
    {
        private readonly Collection<DiscretePoint3D> _points = new Collection<DiscretePoint3D>();

        public SurfaceIntersectionLineSet(SurfaceType surfaceType)
        {
            SurfaceType = surfaceType;
        }

        public SurfaceType SurfaceType { get; private set; }

        public Collection<DiscretePoint3D> Points
        {
            get { return _points; }
        }
    }
}
