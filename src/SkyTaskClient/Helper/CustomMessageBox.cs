/*
 * Shows a plain OK message box with a fixed caption; the PromptButton argument, whose only value
 * is Yes, does not change the buttons shown.
 */
using System.Windows;

namespace SkyTaskClient
{
    /// <summary>
    /// 提示框按钮
    /// </summary>
    public enum PromptButton
    {
        Yes
    }
}

namespace SkyTaskClient.Helper
{
    /// <summary>
    /// 提示框
    /// </summary>
    public static class CustomMessageBox
    {
        public static void ShowMessageBox(PromptButton button, string message)
        {
            MessageBox.Show(message, "提示", MessageBoxButton.OK);
        }
    }
}
