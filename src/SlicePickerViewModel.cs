/*
 * Lets a user pick a 3D survey, one of its seismic attributes, an axis and a slice, and then adds
 * a matching Slice to the Model through DisplaySliceCommand. The selections cascade: choosing a
 * survey reloads the seismic list and selects its first entry, choosing a seismic reapplies the
 * axis, and setting the axis resets the slice to its range minimum. _canDisplaySlice records
 * whether the last selection succeeded and gates the command. Interval<T> is the inclusive range
 * type used for these bounds.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;
using Callemex;

namespace Viz
{
    public class SlicePickerViewModel : INotifyPropertyChanged
    {
        private Model _model;

        private Survey3D _survey;
        private SeismicData _seismic;
        private Axis _axis = Axis.Y;
        private int _slice;
        /// <summary>
        /// Set to false when a selection throws, and to true after a seismic or slice is set; the
        /// command's CanExecute reads it.
        /// </summary>
        internal bool _canDisplaySlice;
        private ObservableCollection<SeismicData> _seismicVolumeData = new ObservableCollection<SeismicData>();
        private ISurveyProvider _provider;

        public Survey3D Survey
        {
            get { return _survey; }
            set
            {
                if (ReferenceEquals(_survey, value)) return;
                SetSelectedSurvey(value);
            }
        }

        private void SetSelectedSurvey(Survey3D value)
        {
            // Surveys builds its list from the provider on every read; a survey not found in it
            // throws, and the selection stays unchanged.
            if (!Surveys.Contains(value))
            {
                throw new ArgumentException("Selected survey not in survey provider.");
            }

            _survey = value;
            // The same collection instance is refilled, then passed back through the
            // SeismicVolumeData setter so that the first seismic, or null, gets selected.
            _seismicVolumeData.Clear();
            foreach (var seismic in Survey.SeismicAttributes)
            {
                _seismicVolumeData.Add(seismic);
            }
            SeismicVolumeData = _seismicVolumeData;
            NotifyPropertyChanged("Survey");
        }

        public SeismicData Seismic
        {
            get { return _seismic; }
            set
            {
                if (ReferenceEquals(_seismic, value)) return;
                SetSelectedSeismic(value);
            }
        }

        private void SetSelectedSeismic(SeismicData value)
        {
            // Null is allowed and clears the selection; a non-null seismic must be in the current
            // list.
            if (!ReferenceEquals(value, null) && !SeismicVolumeData.Contains(value))
            {
                _canDisplaySlice = false;
                throw new ArgumentException("Selected seismic not in seismic provider.");
            }

            _seismic = value;
            // Reassigning the current axis recomputes the slice range for the new seismic and
            // resets Slice to its minimum.
            Axis = _axis;
            // This is set after the Axis assignment because the Slice setter called inside it sets
            // the flag to true, even for a null seismic.
            _canDisplaySlice = !ReferenceEquals(value, null);
            NotifyPropertyChanged("Seismic");
        }

        public int Slice
        {
            get { return _slice; }
            set
            {
                // The range is inclusive: with a Seismic.SampleCount of 11 on Axis.Z, values 0 to
                // 10 pass and 11 throws.
                var sliceRange = Viz.Slice.GetRange(Axis, Seismic);
                if (sliceRange.OutOfRange(value))
                {
                    _canDisplaySlice = false;
                    throw new ArgumentOutOfRangeException("value", "Selected slice out of range of survey bounds.");
                }
                _slice = value;
                _canDisplaySlice = true;
                NotifyPropertyChanged("Slice");
            }
        }

        public Axis Axis
        {
            get { return _axis; }
            set
            {
                _axis = value;
                var sliceRange = Viz.Slice.GetRange(Axis, Seismic);
                Slice = sliceRange.Min;
                NotifyPropertyChanged("SliceMin");
                NotifyPropertyChanged("SliceMax");
            }
        }

        public int SliceIndex
        {
            // SliceIndex is the offset from the range minimum; GetRange always uses 0 as the
            // minimum, so it equals Slice.
            get { return Slice - SliceMin; }
        }

        public ObservableCollection<Survey3D> Surveys
        {
            get { return _provider.Surveys3D; }
        }

        [SuppressMessage("Microsoft.Design", "CA1044:PropertiesShouldNotBeWriteOnly"),
        SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        public ObservableCollection<SeismicData> SeismicVolumeData
        {
            get { return _seismicVolumeData; }
            private set
            {
                _seismicVolumeData = value;
                // Selecting the first seismic, or null for an empty list, cascades into Axis and
                // Slice.
                if(_seismicVolumeData.Count > 0)
                    Seismic = _seismicVolumeData[0];
                else
                    Seismic = null;
            }
        }

        /// <summary>
        /// Leaves the provider and model unset; Surveys and DisplaySlice read them, so those
        /// members need the other constructor.
        /// </summary>
        public SlicePickerViewModel()
        {
        }

        public SlicePickerViewModel(ISurveyProvider provider, Model model)
        {
            _model = model;
            _provider = provider;
            // With an empty provider, Survey and Seismic stay null and _canDisplaySlice stays
            // false.
            if (Surveys.Count > 0)
            {
                Survey = Surveys[0];
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string propertyName)
        {
            if (!ReferenceEquals(PropertyChanged, null))
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        private RelayCommand _displaySliceCommand;

        public ICommand DisplaySliceCommand
        {
            get
            {
                // The command is created once, on first use; its CanExecute reads _canDisplaySlice
                // at the time it is queried.
                if (_displaySliceCommand == null)
                {
                    _displaySliceCommand = new RelayCommand(() => DisplaySlice(),
                                                            () => _canDisplaySlice);
                }
                return _displaySliceCommand;
            }
        }

        public virtual void DisplaySlice()
        {
            if (ReferenceEquals(null, Seismic)) return;
            // The Slice constructor validates Axis and Index again, and the Slices handler in
            // Model then registers the slice's seismic and geometry.
            _model.Slices.Add(new Slice(Seismic, Axis, SliceIndex));
        }

        public int SliceMin
        {
            get { return Viz.Slice.GetRange(Axis, Seismic).Min; }
        }

        public int SliceMax
        {
            get { return Viz.Slice.GetRange(Axis, Seismic).Max; }
        }

        public bool IsSeismicSelected
        {
            get { return !ReferenceEquals(null, Seismic); }
        }
    }

    /// <summary>
    /// A closed interval: both Min and Max count as inside it.
    /// </summary>
    public class Interval<T> where T : IComparable<T>
    {
        public T Min { get; set; }
        public T Max { get; set; }

        public Interval()
        {
        }

        public Interval(T min, T max)
        {
            Min = min;
            Max = max;
        }

        public bool OutOfRange(T value)
        {
            // For example, with [0, 10], -1 and 11 are out of range while 0 and 10 are in range.
            return (value.CompareTo(Max) > 0 || value.CompareTo(Min) < 0);
        }
    }
}
