// Stand-in for the maker's Callemex.Dal.Fault library, which cannot be had here: faults and the fault
// system of the host application that activates them; the members Viz calls, plus the fault's surface.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using Callemex.Core.Geometry;

namespace Callemex.Dal.Fault
{
    public enum ZDomainType
    {
        Time,
        Depth
    }

    public class DisplayProperties
    {
        public Color Color { get; set; }
    }

    /// <summary>A fault: a triangulated surface in project coordinates.</summary>
    public class ZFault
    {
        private readonly DisplayProperties _displayProperties = new DisplayProperties();
        private readonly Collection<DiscretePoint3D> _vertices = new Collection<DiscretePoint3D>();
        private readonly Collection<int> _triangles = new Collection<int>();

        public string Name { get; set; }

        public ZDomainType DomainType { get; set; }

        public DisplayProperties DisplayProperties
        {
            get { return _displayProperties; }
        }

        /// <summary>The surface's vertices (x, y, z).</summary>
        public Collection<DiscretePoint3D> Vertices
        {
            get { return _vertices; }
        }

        /// <summary>The surface's triangles, three indices into <see cref="Vertices"/> each.</summary>
        public Collection<int> Triangles
        {
            get { return _triangles; }
        }
    }

    public class FaultSystemChangedEventArgs : EventArgs
    {
        public FaultSystemChangedEventArgs(Collection<ZFault> zFaults)
        {
            ZFaults = zFaults;
        }

        public Collection<ZFault> ZFaults { get; private set; }
    }

    /// <summary>The host application's fault system: one active fault a z domain.</summary>
    public sealed class FaultSystem
    {
        private static readonly FaultSystem _faultSystem = new FaultSystem();
        private readonly Dictionary<ZDomainType, ZFault> _activeFaults = new Dictionary<ZDomainType, ZFault>();

        public static FaultSystem GetFaultSystem
        {
            get { return _faultSystem; }
        }

        public event EventHandler<FaultSystemChangedEventArgs> ZFaultActivated;

        public event EventHandler<FaultSystemChangedEventArgs> ZFaultDeactivated;

        /// <summary>The fault last activated in <paramref name="domain"/>, or null.</summary>
        public ZFault GetActiveFault(ZDomainType domain)
        {
            ZFault fault;
            return _activeFaults.TryGetValue(domain, out fault) ? fault : null;
        }

        /// <summary>Makes <paramref name="fault"/> the active fault of its domain.</summary>
        public void ActivateFault(ZFault fault)
        {
            _activeFaults[fault.DomainType] = fault;
            Raise(ZFaultActivated, fault);
        }

        /// <summary>Deactivates <paramref name="fault"/> when it is the active fault of its domain.</summary>
        public void DeactivateFault(ZFault fault)
        {
            if (!ReferenceEquals(GetActiveFault(fault.DomainType), fault)) return;
            _activeFaults.Remove(fault.DomainType);
            Raise(ZFaultDeactivated, fault);
        }

        private void Raise(EventHandler<FaultSystemChangedEventArgs> handler, ZFault fault)
        {
            if (!ReferenceEquals(null, handler))
            {
                handler(this, new FaultSystemChangedEventArgs(new Collection<ZFault> { fault }));
            }
        }
    }
}
