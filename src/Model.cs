/*
 * Keeps slices, the seismic volumes they show, their geometries and the faults of the current Z
 * domain in step through collection-change handlers. Adding a slice registers its seismic and its
 * geometry. Removing a slice drops its seismic once no other slice uses it, and removing a seismic
 * removes its slices. The active fault follows the fault system's activation events, is limited to
 * the current ZDomain, and is cleared when it leaves Faults.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using Callemex;
using Callemex.Core.Geometry;
using Callemex.Dal.Fault;
using Viz.Intersection;

namespace Viz
{
    public class Model : INotifyPropertyChanged
    {
        /// <summary>
        /// The list of displayed slices; its change handler keeps SeismicVolumeData and
        /// SliceGeometry in step.
        /// </summary>
        private ObservableCollection<Slice> _slices = new ObservableCollection<Slice>();
        private ObservableCollection<SeismicData> _seismicVolumeData = new ObservableCollection<SeismicData>();
        private ObservableCollection<ZFault> _faults = new ObservableCollection<ZFault>();
        /// <summary>
        /// Mirrors the Geometry of each slice; the whole list is rebuilt whenever any slice's
        /// geometry changes.
        /// </summary>
        private ObservableCollection<SliceGeometry> _sliceGeometry = new ObservableCollection<SliceGeometry>();
        private ObservableCollection<ZFault> _faultSurfaces = new ObservableCollection<ZFault>();
        private ObservableCollection<FaultIntersection> _faultIntersections = new ObservableCollection<FaultIntersection>();
        private ZDomainType _zDomain;
        private ZFault _activeFault;
        private FaultModelAdapter _faultModelAdapter;

        public ObservableCollection<ZFault> Faults
        {
            get { return _faults; }
        }

        public ObservableCollection<Slice> Slices
        {
            get { return _slices; }
        }

        public ObservableCollection<SeismicData> SeismicVolumeData
        {
            get { return _seismicVolumeData; }
        }

        public ZDomainType ZDomain
        {
            get { return _zDomain; }
            set
            {
                // Activation events are detached while the domain switches, so only
                // UpdateActiveFault picks the new active fault.
                UnhookActivationEvents();
                _zDomain = value;
                // Clearing raises Reset, whose handler sets ActiveFault to null before
                // UpdateActiveFault picks the fault for the new domain.
                Faults.Clear();
                UpdateActiveFault();
                NotifyPropertyChanged("ZDomain");
                HookActivationEvents();
            }
        }

        public ZFault ActiveFault
        {
            get { return _activeFault; }
            set
            {
                // Assigning the same instance again changes nothing and raises no event.
                if (ReferenceEquals(_activeFault, value)) return;
                if(!ReferenceEquals( null, value))
                {
                    // A fault from another domain is ignored without error, and the previous
                    // active fault stays.
                    if(value.DomainType != ZDomain) return;
                }

                if (!ReferenceEquals(null, value))
                {
                    // This keeps a non-null ActiveFault inside Faults. The resulting Add event is
                    // ignored by OnFaultsCollectionChanged.
                    if (!Faults.Contains(value))
                    {
                        Faults.Add(value);
                    }
                }

                // Null is accepted and clears the active fault.
                _activeFault = value;

                NotifyPropertyChanged("ActiveFault");
            }
        }

        public ObservableCollection<SliceGeometry> SliceGeometry
        {
            get { return _sliceGeometry; }
        }

        public ObservableCollection<ZFault> FaultSurfaces
        {
            get
            {
                return _faultSurfaces;
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1044:PropertiesShouldNotBeWriteOnly"),
        SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        public ObservableCollection<FaultIntersection> FaultIntersections
        {
            get { return _faultIntersections; }
        }

        /// <summary>
        /// The adapter must exist before HookActivationEvents runs, because that method reaches
        /// FaultModel through it.
        /// </summary>
        public Model()
        {
            Slices.CollectionChanged += OnSlicesCollectionChanged;
            SeismicVolumeData.CollectionChanged += OnSeismicVolumeDataCollectionChanged;
            Faults.CollectionChanged += OnFaultsCollectionChanged;
            _faultModelAdapter = new FaultModelAdapter(this);
            UpdateActiveFault();
            HookActivationEvents();
        }

        /// <summary>
        /// The finalizer detaches this model from the FaultModel events.
        /// </summary>
        ~Model()
        {
            UnhookActivationEvents();
        }

        private void OnSeismicVolumeDataCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Remove:
                    // Only the first old item is read; the single-item removals of
                    // ObservableCollection report one item per event.
                    var seismic = e.OldItems[0] as SeismicData;
                    RemoveSlicesOfSeismic(seismic);
                    break;
                case NotifyCollectionChangedAction.Reset:
                    // Slices.Clear raises Reset, whose handler calls ClearSeismicVolumeData. By
                    // then that collection is already empty, so the two handlers do not loop.
                    if (Slices.Count <= 0) return;
                    Slices.Clear();
                    break;
            }
        }

        private void RemoveSlicesOfSeismic(SeismicData seismic)
        {
            // Matching slices are collected first because removing from Slices while enumerating
            // it would throw. Each Remove re-enters OnSlicesCollectionChanged, whose attempt to
            // remove the already removed seismic finds nothing.
            var slicesToBeRemoved = new Collection<Slice>();
            foreach (var slice in Slices)
            {
                if (ReferenceEquals(slice.Seismic, seismic))
                    slicesToBeRemoved.Add(slice);
            }

            foreach (var slice in slicesToBeRemoved)
            {
                Slices.Remove(slice);
            }
        }

        private void OnSlicesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // On Add, the slice's seismic is registered once, its property changes are
                    // watched, and its geometry is appended.
                    var newSlice = e.NewItems[0] as Slice;
                    AddSeismic(newSlice);
                    newSlice.PropertyChanged += OnSlicePropertyChanged;
                    AddGeometry(newSlice);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    var slice = e.OldItems[0] as Slice;
                    // The slice has already left Slices at this point, so its seismic is dropped
                    // if no remaining slice references it.
                    RemoveSeismicIfWithoutSlices(slice.Seismic);
                    RemoveGeometry(slice);
                    break;
                case NotifyCollectionChangedAction.Reset:
                    // A Reset from Slices.Clear empties the seismic list and the geometry. The
                    // seismic Reset that follows finds Slices empty and returns.
                    ClearSeismicVolumeData();
                    SliceGeometry.Clear();
                    break;
            }
        }

        private void OnSlicePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Geometry changes matter here; a slice raises Geometry whenever its Axis or
            // Index rebuilds it.
            if (e.PropertyName != "Geometry") return;

            // The list is rebuilt from every slice instead of patching a single entry, so its
            // order follows Slices.
            SliceGeometry.Clear();
            foreach (var slice in Slices)
            {
                SliceGeometry.Add(slice.Geometry);
            }
        }

        private void RemoveGeometry(Slice slice)
        {
            SliceGeometry.Remove(slice.Geometry);
        }

        private void AddGeometry(Slice slice)
        {
            SliceGeometry.Add(slice.Geometry);
        }

        private void ClearSeismicVolumeData()
        {
            // Skipping the empty case avoids a Reset event that would re-run
            // OnSeismicVolumeDataCollectionChanged.
            if (SeismicVolumeData.Count > 0)
            {
                SeismicVolumeData.Clear();
            }
        }

        private void AddSeismic(Slice slice)
        {
            // The Contains check prevents duplicates when several slices share one seismic.
            if (!SeismicVolumeData.Contains(slice.Seismic))
            {
                SeismicVolumeData.Add(slice.Seismic);
            }
        }

        private void RemoveSeismicIfWithoutSlices(SeismicData seismic)
        {
            // The flag stays true unless some remaining slice references the same instance.
            var canBeRemoved = true;
            foreach (var slice in Slices)
            {
                if (!ReferenceEquals(slice.Seismic, seismic)) continue;
                canBeRemoved = false;
                break;
            }
            if (!canBeRemoved) return;
            SeismicVolumeData.Remove(seismic);
        }

        private void OnFaultsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Remove:
                    var faultToBeRemoved = e.OldItems[0] as ZFault;
                    // Only removing the active fault clears it; other removals leave ActiveFault
                    // unchanged.
                    if (!ReferenceEquals(faultToBeRemoved, ActiveFault)) break;
                    ActiveFault = null;
                    break;
                case NotifyCollectionChangedAction.Reset:
                    // A Reset caused by Clear always drops the active fault.
                    ActiveFault = null;
                    break;
            }
        }

        public FaultModelAdapter FaultModelAdapter
        {
            get { return _faultModelAdapter; }
        }

        private void HookActivationEvents()
        {
            FaultModelAdapter.FaultModel.ZFaultActivated += ZFaultActivated;
            FaultModelAdapter.FaultModel.ZFaultDeactivated += ZFaultDeactivated;
        }

        private void UnhookActivationEvents()
        {
            FaultModelAdapter.FaultModel.ZFaultActivated -= ZFaultActivated;
            FaultModelAdapter.FaultModel.ZFaultDeactivated -= ZFaultDeactivated;
        }

        private void ZFaultActivated(object sender, FaultSystemChangedEventArgs e)
        {
            // The first fault in the event becomes active; the ActiveFault setter ignores it if
            // its domain differs from ZDomain.
            ActiveFault = e.ZFaults[0];
        }

        private void ZFaultDeactivated(object sender, FaultSystemChangedEventArgs e)
        {
            ActiveFault = null;
        }

        /// <summary>
        /// Sets ActiveFault to the fault system's active fault for the current ZDomain.
        /// </summary>
        public void UpdateActiveFault()
        {
            // The value goes through the ActiveFault setter, so a fault of another domain is
            // ignored and an accepted fault is added to Faults.
            ActiveFault = FaultSystem.GetFaultSystem.GetActiveFault(ZDomain);
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string propertyName)
        {
            // With no subscribers, no event is raised.
            if (!ReferenceEquals(PropertyChanged, null))
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
