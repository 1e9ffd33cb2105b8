/*
 * An ICommand that runs the delegate given to its constructor, passing the command parameter
 * through.
 */
using System;
using System.Windows.Input;

namespace taltanor.myThemes
{
    /// <summary>
    /// 执行一个委托的命令（总是可执行）
    /// </summary>
    public class ActionCommand : ICommand
    {
        private readonly Action<object> _execute;

        public ActionCommand(Action<object> execute)
        {
            _execute = execute;
        }

        /// <summary>
        /// CanExecute never changes, so the event keeps no subscribers and is never raised.
        /// </summary>
        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }
    }
}
