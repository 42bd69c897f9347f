/*
 * Window for one note. Dragging the title bar moves the window, and hiding only makes it
 * invisible, so it can be shown again. Deleting has the NotepadWindowViewModel in DataContext
 * remove the note before the window closes.
 */
using SkyTaskClient.ViewModels;
using System.Windows;
using System.Windows.Input;

namespace SkyTaskClient
{
    /// <summary>
    /// NotepadWindow.xaml 的交互逻辑：便签窗口
    /// </summary>
    public partial class NotepadWindow : Window
    {
        public NotepadWindow()
        {
            InitializeComponent();
        }

        private void TitleBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        /// <summary>
        /// 隐藏便签（HideCommand 保存状态）
        /// </summary>
        private void Hide_Click(object sender, RoutedEventArgs e)
        {
            Visibility = Visibility.Hidden;
        }

        private void Delete_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as NotepadWindowViewModel).DeleteNote();
            Close();
        }
    }
}
