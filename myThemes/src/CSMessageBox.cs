/*
 * Maps the project's message type and button enums onto WPF's MessageBox, shows it modally and
 * translates the result back. Several enum members are aliases for one icon or one button set, so
 * Show collapses them with a chain of comparisons and grouped case labels before calling
 * MessageBox.Show.
 */
using System.Windows;

namespace taltanor.myThemes
{
    /// <summary>
    /// 消息通知类型（同一类型有多种写法）
    /// </summary>
    public enum CSMesType
    {
        /// <summary>
        /// Members are grouped by the icon they pick in Show: Ok through 提示 give Information, Warn
        /// and Warning give Warning, Error and error give Error, and Question through 询问 give
        /// Question.
        /// </summary>
        None, none, Ok, Type_OK, Info, Information, 信息, 提示, Warn, Warning, Error, error, Question, 提问, 询问
    }

    /// <summary>
    /// 消息按钮显示类型
    /// </summary>
    public enum CSMesButtons
    {
        Ok, OK, Button_OK, OKCancel, YesNo, YesNoCancel
    }

    /// <summary>
    /// 消息框返回结果
    /// </summary>
    public enum CSMesResult
    {
        None, OK, Cancel, Yes, No
    }

    /// <summary>
    /// 模式消息框
    /// </summary>
    public static class CSMessageBox
    {
        /// <summary>
        /// 显示一个模式消息框并返回用户的选择
        /// </summary>
        /// <param name="message">消息</param>
        /// <param name="caption">标题</param>
        /// <param name="owner">所属窗口（为空时无所属窗口）</param>
        /// <param name="messageType">消息通知类型</param>
        /// <param name="buttons">消息按钮显示类型</param>
        public static CSMesResult Show(string message, string caption = "", Window owner = null, CSMesType messageType = CSMesType.None, CSMesButtons buttons = CSMesButtons.Ok)
        {
            // Ok, OK and Button_OK are not tested, so they and any other unmatched value keep the
            // single OK button.
            MessageBoxButton button = MessageBoxButton.OK;
            if (buttons == CSMesButtons.OKCancel) button = MessageBoxButton.OKCancel;
            else if (buttons == CSMesButtons.YesNo) button = MessageBoxButton.YesNo;
            else if (buttons == CSMesButtons.YesNoCancel) button = MessageBoxButton.YesNoCancel;

            // None and none have no case below, so they show no icon.
            MessageBoxImage image = MessageBoxImage.None;
            switch (messageType)
            {
                case CSMesType.Ok:
                case CSMesType.Type_OK:
                case CSMesType.Info:
                case CSMesType.Information:
                case CSMesType.信息:
                case CSMesType.提示:
                    image = MessageBoxImage.Information;
                    break;
                case CSMesType.Warn:
                case CSMesType.Warning:
                    image = MessageBoxImage.Warning;
                    break;
                case CSMesType.Error:
                case CSMesType.error:
                    image = MessageBoxImage.Error;
                    break;
                case CSMesType.Question:
                case CSMesType.提问:
                case CSMesType.询问:
                    image = MessageBoxImage.Question;
                    break;
            }

            // MessageBox.Show blocks until the user closes the box, so this method returns only
            // after a choice is made.
            MessageBoxResult result = owner != null
                ? MessageBox.Show(owner, message, caption, button, image)
                : MessageBox.Show(message, caption, button, image);
            // Results with no counterpart, such as MessageBoxResult.None, come back as
            // CSMesResult.None; e.g. YesNoCancel with Cancel pressed returns CSMesResult.Cancel.
            switch (result)
            {
                case MessageBoxResult.OK: return CSMesResult.OK;
                case MessageBoxResult.Cancel: return CSMesResult.Cancel;
                case MessageBoxResult.Yes: return CSMesResult.Yes;
                case MessageBoxResult.No: return CSMesResult.No;
                default: return CSMesResult.None;
            }
        }
    }
}
