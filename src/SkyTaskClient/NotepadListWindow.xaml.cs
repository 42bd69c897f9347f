/*
 * Lists every note in SystemState.NotepadFiles with a checkbox. Ticking a box asks the MainWindow
 * given to LoadData to open that note, and unticking asks it to close the note, so LoadData must
 * run before any click.
 */
using SkyTaskClient.Https;
using SkyTaskClient.Models;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace SkyTaskClient
{
    /// <summary>
    /// NotepadListWindow.xaml 的交互逻辑：便签列表，勾选显示、取消隐藏
    /// </summary>
    public partial class NotepadListWindow : Window
    {
        private MainWindow mainWindow;

        public NotepadListWindow()
        {
            InitializeComponent();
        }

        public void LoadData(MainWindow main)
        {
            mainWindow = main;
            // ToList takes a snapshot, so notes added to SystemState later appear only after
            // LoadData runs again.
            NoteList.ItemsSource = SystemState.NotepadFiles.ToList();
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox box = sender as CheckBox;
            NotepadFile file = box.DataContext as NotepadFile;
            if (box.IsChecked == true)
                mainWindow.LoadNotepad(file);
            else
                mainWindow.CloseNotepad(file);
        }
    }
}
