/*
 * Adapts delegates to WPF's ICommand: the object-parameter or parameterless action given at
 * construction runs in Execute, and requery notifications come from CommandManager.
 */
using System;
using System.Diagnostics;
using System.Windows.Input;

namespace taltanor.ViewModels
{
    public class RelayCommand : ICommand
    {
        private readonly Action<Object> _execute;//带参数
        private readonly Action _exeNoPara;//无参数
        private readonly Predicate<Object> _canExecute;

        #region RelayCommand Constructors
        /// <summary>
        /// 带参数
        /// </summary>
        /// <param name="execute"></param>
        public RelayCommand(Action<Object> execute)
        {
            // Each constructor fills at most one action field, which decides whether Execute
            // passes the parameter on or drops it.
            _execute = execute;
        }
        /// <summary>
        /// 无参数
        /// </summary>
        /// <param name="execute"></param>
        public RelayCommand(Action execute)
        {
            _exeNoPara = execute;
        }
        #endregion

        /// <summary>
        /// 带参数的构造方法，有参数
        /// </summary>
        /// <param name="execute"></param>
        /// <param name="canExecute"></param>
        public RelayCommand(Action<Object> execute, Predicate<Object> canExecute)
        {
            if (execute == null)//只需要检查前面构造方法中的匹配该构造方法的有关的参数
            {
                throw new ArgumentNullException("execute");
            }
            _execute = execute;
            _canExecute = canExecute;
        }

        #region ICommand成员

        [DebuggerStepThrough]
        public bool CanExecute(Object parameter)
        {
            // Returns true for any parameter, so controls bound to these commands stay enabled.
            return true;
        }

        public event EventHandler CanExecuteChanged
        {
            // Handlers are attached to CommandManager.RequerySuggested, so WPF raises them on its
            // own requery passes; this class never raises them itself.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public void Execute(Object parameter)
        {
            // Both fields are checked, but since a constructor sets at most one, at most one
            // delegate runs.
            if (_execute != null)
                _execute(parameter);
            if (_exeNoPara != null)
                _exeNoPara();
        }
        #endregion
    }
}
