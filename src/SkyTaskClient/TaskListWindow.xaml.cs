/*
 * One window serves two lists: with isMsg true it retitles itself and swaps the task tabs for the
 * message list; otherwise the XAML defaults stay.
 */
using System.Windows;

namespace SkyTaskClient
{
    /// <summary>
    /// TaskListWindow.xaml 的交互逻辑：任务列表（待完成、逾期）或消息列表
    /// </summary>
    public partial class TaskListWindow : Window
    {
        public TaskListWindow(bool isMsg)
        {
            InitializeComponent();
            if (isMsg)
            {
                Title = "消息列表";
                TaskTabs.Visibility = Visibility.Collapsed;
                MsgList.Visibility = Visibility.Visible;
            }
        }
    }
}
