using System;
using System.Windows.Input;
using System.Diagnostics;

namespace Viz
{
    /// <summary>
    /// A command whose sole purpose is to 
    /// relay its functionality to other
    /// objects by invoking delegates. The
    /// default return value for the CanExecute
    /// method is 'true'.
    /// </summary>
    public class RelayCommand<T> : ICommand
    {
        #region Fields

        readonly Action<T> _execute;
        readonly Predicate<T> _canExecute;

        #endregion // Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of <see cref="RelayCommand"/>.
        /// </summary>
        /// <param name="execute">The execution logic.</param>
        public RelayCommand(Action<T> execute)
            : this(execute, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="RelayCommand"/>.
        /// </summary>
        /// <param name="execute">The execution logic.</param>
        /// <param name="canExecute">The execución status logic.</param>
        public RelayCommand(Action<T> execute, Predicate<T> canExecute)
        {
            // A null execute is rejected here, so Execute never calls a null delegate. canExecute
            // may be null, which means always executable.
            if (execute == null)
                throw new ArgumentNullException("execute");

            _execute = execute;
            _canExecute = canExecute;
        }

        #endregion // Constructors

        #region ICommand Members

        public bool CanExecute(object parameter)
        {
            // With no predicate this returns true. A null parameter reaches the predicate as
            // default(T), so 0 for int. A parameter of any other type gives false instead of an
            // InvalidCastException.
            return _canExecute == null ? true : (parameter is T || object.ReferenceEquals(parameter, null)) ? _canExecute(object.ReferenceEquals(parameter, null) ? default(T) : (T)parameter) : false;
        }

        public event EventHandler CanExecuteChanged
        {
            add
            {
                // Without a predicate CanExecute never changes, so there is nothing to requery.
                // RequerySuggested keeps only weak references, so subscribers must hold on to
                // their handler themselves.
                if (_canExecute != null)
                    CommandManager.RequerySuggested += value;
            }

            remove
            {
                if (_canExecute != null)
                    CommandManager.RequerySuggested -= value;
            }
        }

        public void Execute(object parameter)
        {
            // CanExecute is not consulted here. A non-null parameter that is not a T throws
            // InvalidCastException.
            _execute(object.ReferenceEquals(parameter, null) ? default(T) : (T)parameter);
        }

        #endregion // Non-Generic ICommand Members

    }

    /// <summary>
    /// A command whose sole purpose is to 
    /// relay its functionality to other
    /// objects by invoking delegates. The
    /// default return value for the CanExecute
    /// method is 'true'.
    /// </summary>
    public class RelayCommand : ICommand
    {
        #region Fields

        readonly Action _execute;
        readonly Func<bool> _canExecute;

        #endregion // Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of <see cref="RelayCommand"/>.
        /// </summary>
        /// <param name="execute">The execution logic.</param>
        public RelayCommand(Action execute)
            : this(execute, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="RelayCommand"/>.
        /// </summary>
        /// <param name="execute">The execution logic.</param>
        /// <param name="canExecute">The execution status logic.</param>
        public RelayCommand(Action execute, Func<bool> canExecute)
        {
            if (execute == null)
                throw new ArgumentNullException("execute");

            _execute = execute;
            _canExecute = canExecute;
        }

        #endregion // Constructors

        #region ICommand Members

        [DebuggerStepThrough]
        public bool CanExecute(object parameter)
        {
            // The parameter is ignored.
            return _canExecute == null ? true : _canExecute();
        }

        public event EventHandler CanExecuteChanged
        {
            add
            {
                if (_canExecute != null)
                    CommandManager.RequerySuggested += value;
            }

            remove
            {
                if (_canExecute != null)
                    CommandManager.RequerySuggested -= value;
            }
        }

        public void Execute(object parameter)
        {
            // The parameter is ignored and CanExecute is not consulted.
            _execute();
        }

        #endregion // Non-Generic ICommand Members

    }
}
