/*
 * Keeps a Model's fault display in step with a cross-section fault model. Faults are shown either
 * as whole 3D surfaces through one Model3DController, or as intersection lines through one
 * ModelController per slice geometry; the FaultIntersections view setting picks which. The
 * constructor builds the fault model, picks a mode and subscribes to the fault collection, the
 * view settings and the model's ZDomain property. Controllers report added, changed or removed
 * faults and intersections through handlers that edit Model.Faults, FaultSurfaces and
 * FaultIntersections. A changed fault raises QueueUpdate when it has subscribers; otherwise Update
 * runs at once to pull dirty faults and recompute intersections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Callemex.Logic.ModelCrossSection;
using System.Collections.ObjectModel;
using Callemex.Dal.Fault;
using Callemex.Core.Geometry;
using System.IO;
using Callemex.CrossSection.Utilities.Tests;
using Callemex.Algorithms.SurfaceIntersector;
using System.ComponentModel;
using Viz.Intersection;
using System.Collections.Specialized;

namespace Viz
{
    ///<summary>Facilitates usage of a <c>ModelController</c> by subscribing to XModel-level events and routing
    ///commands back to the <c>ModelController</c></summary>
    public class FaultModelAdapter
    {


        /// <summary>Occurs when <c>ZFault</c>s are changed or added to a <c>ModelController</c>.</summary>
        public event EventHandler<EventArgs> QueueUpdate;

        #region Fields

        private Model _model;
        /// <summary>
        /// Passed to every fault model that CreateFaultModel builds, and told of fault visibility
        /// by OnFaultsChanged; because it is a field, it outlives ZDomain rebuilds.
        /// </summary>
        private IndividualWindowContent _iwc = new IndividualWindowContent();
        /// <summary>
        /// Reverse of _intersectionControllers, from controller to slice, so OnIntersectionAdded
        /// can find the geometry of the controller that raised the event; AddIntersectionController
        /// and RemoveIntersectionController fill and empty both maps together.
        /// </summary>
        private Dictionary<ModelController, SliceGeometry> _geometry = new Dictionary<ModelController, SliceGeometry>();
        /// <summary>
        /// Keyed by the line set the controller reports, not the projected one stored in the value,
        /// so a later IntersectionRemoved event carrying that same set finds the entry.
        /// </summary>
        internal Dictionary<SurfaceIntersectionLineSet, FaultIntersection> _transformedIntersections = new Dictionary<SurfaceIntersectionLineSet, FaultIntersection>();

        /// <summary>Holds <c>ModelController</c> objects associated with each instance of <c>SliceGeometry</c> in our model.</summary>
        private Dictionary<SliceGeometry, ModelController> _intersectionControllers = new Dictionary<SliceGeometry, ModelController>();

        /// <summary>
        /// Replaced whenever ZDomain changes; controllers built on the previous instance must be
        /// closed first, which ModelPropertyChanged does before rebuilding.
        /// </summary>
        private Callemex.Logic.ModelCrossSection.Model _faultModel;

        /// <summary>
        /// Null while intersection mode is active, since DisableSurfaces clears it.
        /// </summary>
        private Model3DController _faultSurfaceController;

        #endregion // Fields

        #region Public Properties

        internal Callemex.Logic.ModelCrossSection.Model FaultModel { get { return _faultModel; } }

        public Model3DController FaultSurfaceController { get { return _faultSurfaceController; } }

        /// <summary>
        /// Returns the live dictionary, not a copy.
        /// </summary>
        public Dictionary<SliceGeometry, ModelController> IntersectionControllers
        {
            get { return _intersectionControllers; }
        }

        #endregion 

        /// <summary>
        /// Initializes a new instance of the <see cref="FaultModelAdapter"/> class.
        /// </summary>
        public FaultModelAdapter(Model model)
        {
            this._model = model;
            // The fault model must exist before InitializeControllers, because every controller it
            // creates is built on _faultModel.
            CreateFaultModel();
            InitializeControllers();
            _model.Faults.CollectionChanged += this.OnFaultsChanged;
            Viz.Settings.View.Default.PropertyChanged += this.SettingsPropertyChanged;
            _model.PropertyChanged += this.ModelPropertyChanged;
        }

        private void ModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {

            // A new Z domain invalidates the fault model, so all controllers are closed, the model
            // is rebuilt, and the mode from the settings is enabled again.
            if (e.PropertyName == "ZDomain")
            {
                DisableControllers();
                CreateFaultModel();
                InitializeControllers();
            }
        }

        private void SettingsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "FaultIntersections")
            {
                // Toggling the setting switches mode; InitializeControllers disables the other
                // mode before enabling the chosen one.
                InitializeControllers();
            }
        }

        /// <summary>
        /// May run many times, so each branch first tears down the opposite mode; false selects
        /// surfaces and true selects intersections.
        /// </summary>
        private void InitializeControllers()
        {
            if (!Viz.Settings.View.Default.FaultIntersections)
            {
                DisableIntersections();
                EnableSurfaces();
            }
            else
            {
                DisableSurfaces();
                EnableIntersections();
            }
        }

        private void EnableIntersections()
        {
            // Unhooking before subscribing keeps a repeated call from attaching
            // OnSliceGeometryChanged twice.
            UnhookIntersectionGeometryEvents();
            _model.SliceGeometry.CollectionChanged += OnSliceGeometryChanged;
            foreach (SliceGeometry geo in _model.SliceGeometry)
            {
                // Geometry that already has a controller is skipped, so repeat calls add
                // controllers only for new slices.
                if (!IntersectionControllers.ContainsKey(geo)) AddIntersectionController(geo);
            }
        }

        /// <summary>Closes all <c>ModelController</c>s and clears the associated <c>Collection</c>s in the <c>Model</c></summary>
        public void DisableControllers()
        {
            DisableIntersections();
            DisableSurfaces();
        }

        /// <summary>
        /// Closes every intersection controller, then empties the controller map and the model's
        /// intersection list, and stops listening for slice changes.
        /// </summary>
        private void DisableIntersections()
        {
            foreach (KeyValuePair<SliceGeometry, ModelController> entry in IntersectionControllers)
            {
                entry.Value.Close();
            }
            IntersectionControllers.Clear();
            _model.FaultIntersections.Clear();
            UnhookIntersectionGeometryEvents();
        }

        private void DisableSurfaces()
        {
            // Null-safe, because the surface controller is absent whenever intersection mode was
            // active.
            if (!object.ReferenceEquals(null, _faultSurfaceController))
            {
                _faultSurfaceController.Close();
            }
            _faultSurfaceController = null;
            _model.FaultSurfaces.Clear();
        }

        private void EnableSurfaces()
        {
            // A fresh surface controller is built first, then every current fault is copied into
            // FaultSurfaces.
            CreateSurfaceController();
            foreach (ZFault fault in _model.Faults)
            {
                _model.FaultSurfaces.Add(fault);
            }
        }

        private void UnhookIntersectionGeometryEvents()
        {
            _model.SliceGeometry.CollectionChanged -= OnSliceGeometryChanged;
        }

        #region Renderer-Handling

        internal void CreateSurfaceController()
        {
            // The old controller is closed and its handlers detached so it no longer drives this
            // adapter once it is replaced.
            if (!object.ReferenceEquals(null, _faultSurfaceController))
            {
                _faultSurfaceController.Close();
                _faultSurfaceController.ZFaultRemoved -= OnFaultSurfaceRemoved;
                _faultSurfaceController.ZFaultChanged -= OnFaultChangedOrAdded;
                _faultSurfaceController.ZFaultAdded -= OnFaultChangedOrAdded;
            }
            _faultSurfaceController = new Model3DController(_faultModel);
            _faultSurfaceController.ZFaultRemoved += this.OnFaultSurfaceRemoved;
            _faultSurfaceController.ZFaultChanged += this.OnFaultChangedOrAdded;
            _faultSurfaceController.ZFaultAdded += this.OnFaultChangedOrAdded;
        }

        internal void CreateFaultModel()
        {
            _faultModel = new Callemex.Logic.ModelCrossSection.Model(_model.ZDomain, _iwc);
        }

        #endregion // Renderer-Handling

        #region Event-Handlers


        /// <summary>
        /// Removing the fault from Faults also raises OnFaultsChanged, which reports it hidden to
        /// _iwc.
        /// </summary>
        private void OnFaultSurfaceRemoved(object sender, FaultSystemChangedEventArgs e)
        {
            foreach (ZFault fault in e.ZFaults)
            {
                _model.Faults.Remove(fault);
                _model.FaultSurfaces.Remove(fault);
            }
        }

        #endregion // Event-Handlers

        #region Public Methods
        /// <summary>Updates <c>Fault</c>s and <c>FaultIntersection</c>s on our <see cref="Model"/>.</summary>
        public void Update()
        {
            // Skipped in intersection mode, where no surface controller exists.
            if (!object.ReferenceEquals(null, _faultSurfaceController))
            {
                Collection<ZFault> dirtyFaults = _faultSurfaceController.PopDirtyFaults();
                foreach (ZFault fault in dirtyFaults)
                {
                    // Removing and re-adding a dirty fault makes FaultSurfaces raise a change for
                    // it, even when it was already present.
                    if (_model.FaultSurfaces.Contains(fault)) _model.FaultSurfaces.Remove(fault);
                    _model.FaultSurfaces.Add(fault);
                }
            }
            foreach (ModelController controller in IntersectionControllers.Values)
            {
                // Each slice controller recomputes its intersections against the current faults.
                controller.GetIntersectionsLineAndPointSet();
            }
        }
        #endregion // Public Methods

        private void OnFaultsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {

            // Only the first item of NewItems or OldItems is handled; with a two-item add, only
            // the first fault is reported visible to _iwc.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                ZFault zFault = e.NewItems[0] as ZFault;
                _iwc.OnZFaultVisibilityChanged(new Collection<ZFault>() { zFault }, true);
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                ZFault zFault = e.OldItems[0] as ZFault;
                _iwc.OnZFaultVisibilityChanged(new Collection<ZFault>() { zFault }, false);
            }
            else if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                // Reset only empties the display lists; _iwc receives no visibility change here.
                _model.FaultSurfaces.Clear();
                _model.FaultIntersections.Clear();
            }

        }

        private void OnSliceGeometryChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                // Reset closes every slice controller and drops all projected intersections at
                // once.
                case NotifyCollectionChangedAction.Reset:
                    foreach (ModelController controller in IntersectionControllers.Values)
                    {
                        controller.Close();
                    }
                    IntersectionControllers.Clear();
                    _transformedIntersections.Clear();
                    _model.FaultIntersections.Clear();
                    break;
                case NotifyCollectionChangedAction.Add:
                    // Only the first changed item is handled; Replace and Move fall to the default
                    // case and do nothing.
                    AddIntersectionController((SliceGeometry)e.NewItems[0]);
                    break;

                case NotifyCollectionChangedAction.Remove:
                    RemoveIntersectionController((SliceGeometry)e.OldItems[0]);
                    break;
                default:
                    break;
            }
        }

        
        /// <summary>
        /// A QueueUpdate subscriber can defer or batch the work; without one, Update runs
        /// synchronously inside the controller's event.
        /// </summary>
        private void OnFaultChangedOrAdded(object sender, EventArgs e)
        {
            if (!object.ReferenceEquals(null, QueueUpdate))
            {
                QueueUpdate(this,new EventArgs());
            } else this.Update();
        }

        private void OnIntersectionRemoved(object sender, IntersectionsChangedEventArgs e)
        {

            RemoveIntersection(e.LineSet);
        }
    

        /// <summary>
        /// The sender is expected to be a ModelController registered in _geometry. Its line set is
        /// projected into a new set and wrapped with the slice and fault. A second add for the same
        /// reported line set makes Dictionary.Add throw ArgumentException.
        /// </summary>
        private void OnIntersectionAdded(object sender, IntersectionsChangedEventArgs e)
        {
            ModelController controller = sender as ModelController;
            SurfaceIntersectionLineSet lineSet = controller.CreateProjectLocationLineSet(e.LineSet);
            FaultIntersection fi = new FaultIntersection(_geometry[controller], lineSet, e.ZFault);
            _transformedIntersections.Add(e.LineSet, fi);
            _model.FaultIntersections.Add(fi);
        }

        internal void AddIntersectionController(SliceGeometry geometry)
        {
            ModelController controller;
            // The type test is exact: only TimeSlice itself gets a map-view controller. Any other
            // geometry is cast to FenceSlice, and that cast throws InvalidCastException for other
            // SliceGeometry types.
            if (geometry.GetType() == typeof(TimeSlice)) controller = CreateModelMapViewController((TimeSlice)geometry);
            else controller = CreateCrossSectionController((FenceSlice)geometry);
            AddIntersectionController(controller, geometry);
        }

        /// <summary>
        /// Handlers are attached and both maps filled before the first
        /// GetIntersectionsLineAndPointSet call. Any event that call raises can then find this
        /// controller in _geometry.
        /// </summary>
        private void AddIntersectionController(ModelController controller, SliceGeometry sliceGeometry)
        {
            controller.ZFaultAdded += OnFaultChangedOrAdded;
            controller.ZFaultChanged += OnFaultChangedOrAdded;
            controller.IntersectionAdded += OnIntersectionAdded;
            controller.IntersectionRemoved += OnIntersectionRemoved;
            IntersectionControllers.Add(sliceGeometry, controller);
            _geometry.Add(controller, sliceGeometry);
            controller.GetIntersectionsLineAndPointSet();
        }

        private ModelController CreateModelMapViewController(TimeSlice geometry)
        {
            ModelMapViewController mapViewController = new ModelMapViewController(_faultModel);
            // Uses Points[0] and Points[2], the opposite corners (0,0) and (1,1) of the default
            // four-point TimeSlice, so the slice needs at least three points.
            mapViewController.SetTimeSliceGeometry(_faultModel.ZType, geometry.Points[0], geometry.Points[2], geometry.AbsoluteZ);
            return mapViewController;
        }

        private ModelController CreateCrossSectionController(FenceSlice geometry)
        {
            ModelCrossSectionController c = new ModelCrossSectionController(_faultModel);
            AddCrossSectionGeometry(c, geometry);
            return c;
        }

        private void RemoveIntersectionController(SliceGeometry geometry)
        {
            // Throws KeyNotFoundException for a geometry with no controller. The intersections are
            // removed while the controller still holds its line sets, and only then is the
            // controller closed.
            ModelController controller = IntersectionControllers[geometry];
            foreach (SurfaceIntersectionLineSet set in controller.SurfaceIntersectionLineSets.Values)
            {
                RemoveIntersection(set);
            }
            controller.Close();
            IntersectionControllers.Remove(geometry);
            _geometry.Remove(controller);
        }

        private void RemoveIntersection(SurfaceIntersectionLineSet lineSet)
        {
            // The model entry is removed through the lookup before the key is dropped; an unknown
            // line set throws KeyNotFoundException.
            _model.FaultIntersections.Remove(_transformedIntersections[lineSet]);
            _transformedIntersections.Remove(lineSet);
        }

        private void AddCrossSectionGeometry(ModelCrossSectionController controller, FenceSlice geometry)
        {
            try
            {
                // Builds one vertical multipanel from the fence's points; on ArgumentException the
                // controller is still returned, but without this geometry.
                controller.AddVerticalMultipanels(
                    _model.ZDomain, 8, new Collection<DiscretePoint2D>[] { geometry.Points },
                    null, new Collection<double>() { 0 },   //custom polyline for first multipanel, rotation angle
                new Collection<int>() { -1 },           //big squares for multipanel model steps
                new Collection<SeismicBackdropType>() { SeismicBackdropType.Default },
                new Collection<bool>() { false });     //flip euler y angles
            }
            catch (ArgumentException)
            {
            }
        }


        #region CommandAPI

        /// <summary>Takes the value of the full pathname to an xml file and adds a new <c>Fault</c> and associated <c>FaultSurface</c> to our <c>Model</c></summary>
        public void AddFault(string fileName)
        {
            var files = new[] { fileName };
            var faults = new Collection<ZFault>();
            // An IOException while loading leaves the model unchanged and returns silently.
            try { faults = TestUtilities.LoadFaults(files, _model.ZDomain, (UnitSystem)0); }
            catch (System.IO.IOException) { return; }


            // Only the first loaded fault is used; adding it to Faults triggers OnFaultsChanged
            // and marks it visible.
            if (faults.Count > 0)
            {
                faults[0].DisplayProperties.Color = System.Drawing.Color.Khaki;
                _model.Faults.Add(faults[0]);
            }
        }

        #endregion
    }
}
