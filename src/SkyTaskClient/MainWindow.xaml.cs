/*
 * Code-behind for a compact, always-on-top main window that handles login, opens task list pages,
 * manages notepad windows and docks itself to screen edges. The constructor registers three
 * Messenger handlers: "ShowMain" shrinks the window after login and loads notepad state,
 * "ShowStandardBalloon" shows a tray balloon for new notices, and "ShowMsgListWindow" opens the
 * message list and marks messages read in the background. The edge-docking handlers share the
 * isTHidd, isRHidd and isLHidd flags: leaving the window or releasing the mouse near an edge
 * slides it almost off screen, and moving the mouse over it brings it back. Notepad state flows
 * from the XML config through GetXMLInfo into SystemState.NotepadFiles, and LoadAllNotepad,
 * LoadNotepad and CloseNotepad then show or hide each NotepadWindow and save through its view
 * model.
 */
using Microsoft.Win32;
using SkyTaskClient.Assets.Controls;
using SkyTaskClient.Https;
using SkyTaskClient.Https.Models;
using SkyTaskClient.Models;
using SkyTaskClient.ViewModels;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using System.Xml.Linq;

namespace SkyTaskClient
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Docking flags. The handlers set at most one of them at a time. MouseLeave or
        /// MouseLeftButtonUp sets one, and MouseMove or ShowMainPanel clears it.
        /// </summary>
        private bool isTHidd;
        private bool isRHidd;
        private bool isLHidd;
        /// <summary>
        /// Replaced by a new instance on every ShowStandardBalloon call.
        /// </summary>
        private SkyTaskClient.Assets.Controls.IconWindows balloon;
        /// <summary>
        /// Page id of the window last opened by ShowList. A second request for the same page closes
        /// that window instead of reopening it.
        /// </summary>
        string currPageID = "";
        /// <summary>
        /// The single task list window. ShowList closes it before opening another.
        /// </summary>
        TaskListWindow win;
        /// <summary>
        /// Notepad list window. Image_MouseLeftButtonDown creates it on first use; after that it is
        /// only hidden and shown, never closed.
        /// </summary>
        NotepadListWindow Nwin;
        public MainWindow()
        {
            InitializeComponent();
            // PasswordBox.Password is not a dependency property and cannot be bound, so the value
            // is copied in by hand here. password_PasswordChanged copies it back.
            password.Password = (this.DataContext as MainWindowViewModel).Password;
            this.WindowState = WindowState.Normal;
            this.Topmost = true;
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<string>(
                   this,
                   "ShowMain",
                   str =>
                   {
                       // Messages may be sent from a non-UI thread, so all window work is
                       // marshalled through the dispatcher.
                       Application.Current.Dispatcher.Invoke(new Action(() =>
                       {
                           // A null SystemState.User is taken to mean the login failed.
                           if (SystemState.User != null)
                           {
                               this.ShowInTaskbar = false;
                               // Collapses the window to the 190x300 menu panel. Notepad list
                               // positioning in Image_MouseLeftButtonDown depends on this height.
                               this.Height = 300;
                               this.Width = 190;
                               LoginView.Visibility = Visibility.Hidden;
                               // Must run before LoadAllNotepad, which iterates the list that
                               // GetXMLInfo fills. Passing true also deletes text files that no
                               // config entry refers to.
                               GetXMLInfo(true);
                               LoadAllNotepad();
                           }
                           else
                               SkyTaskClient.Helper.CustomMessageBox.ShowMessageBox(PromptButton.Yes, "登录失败！");
                       }));
                   });
            //注册消息接收者时间
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<List<Notice>>(
                   this,
                   "ShowStandardBalloon",
                   str =>
                   {
                       // The count comes from the list, but the balloon level is taken only from
                       // the first notice.
                       Application.Current.Dispatcher.Invoke(new Action(() => ShowStandardBalloon("您有" + str.Count + "条新消息，请及时查看！", str[0].Level)));
                   });
            //注册打开列表消息接收者时间
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<string>(
                   this,
                   "ShowMsgListWindow",
                   (str) =>
                   {
                       Application.Current.Dispatcher.Invoke(new Action(() =>
                      {
                          // Only "1" opens the list window, for page "0". Any other value only
                          // marks messages read.
                          if (str == "1")
                              ShowList("0");
                          ///更新未读消息状态
                          System.Threading.ThreadPool.QueueUserWorkItem(async (z) => //为后台线程
                          {
                              try
                              {
                                  var notices = await DataRepository.GetMsgList(SystemState.User.Token, "0", 1);//getsystemNotice
                                  string ids = "";
                                  // Builds a comma-joined id list with a trailing comma. For
                                  // example, notices 3 and 7 give "3,7,".
                                  foreach (var item in notices)
                                  {
                                      ids = ids + item.Id + ",";
                                  }
                                  var readResult = await DataRepository.ReadMsgList(SystemState.User.Token, ids);
                                  string status = readResult.Status;
                              }
                              catch (Exception ex)
                              {
                                  SkyTaskClient.Https.Logger.Instance.Log(ex);
                              }
                          });
                      }));
                   });
            // Lets ApplicationCommands.Open (for example, from the tray icon) bring the panel
            // back. OpenCmdCanExecute keeps it always enabled.
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Open, OpenCmdExecuted, OpenCmdCanExecute));
            username.Focus();
        }
        /// <summary>
        /// Execute时调用的相应函数
        /// </summary>
        private void OpenCmdExecuted(object target, ExecutedRoutedEventArgs e)
        {
            ShowMainPanel();
        }
        /// <summary>
        /// Undocks and centres the window on the virtual screen. For a 1920x1080 screen and a
        /// 190x300 window, Top = 540 - 150 = 390 and Left = 960 - 95 = 865. The edge indicator
        /// strips are hidden because the window is no longer docked.
        /// </summary>
        public void ShowMainPanel()
        {
            this.Visibility = Visibility.Visible;
            isTHidd = false;
            isRHidd = false;
            isLHidd = false;
            double nLeft = System.Windows.SystemParameters.VirtualScreenWidth;
            double nTop = System.Windows.SystemParameters.VirtualScreenHeight;
            double currleft = this.Left;
            double currwidth = this.Width;
            this.Top = nTop / 2 - this.Height / 2;
            this.Left = nLeft / 2 - this.Width / 2;

            this.Topmost = true;
            RightShow.Visibility = Visibility.Hidden;
            LeftShow.Visibility = Visibility.Hidden;
            TopShow.Visibility = Visibility.Hidden;
        }
        private void OpenCmdCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }
        /// <summary>
        /// 窗体鼠标左键按下移动事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HomeWindow_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The notepad list is placed relative to the main window, so it is hidden before the
            // drag rather than left behind.
            if (Nwin != null)
                Nwin.Visibility = Visibility.Hidden;
            this.DragMove();
        }
        public double CurrentTop { get; set; }
        public double CurrentLeft { get; set; }
        /// <summary>
        /// 窗体鼠标移动事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HomeWindow_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Restores a docked window when the mouse passes over its visible strip. Only one
            // branch runs per move, placing the window flush against the edge it was docked to.
            double nLeft = System.Windows.SystemParameters.VirtualScreenWidth;
            double nTop = System.Windows.SystemParameters.VirtualScreenHeight;
            double delLeft = nLeft - Left - this.Width;
            if (isTHidd || isRHidd || isLHidd)
            {
                if (isTHidd)
                {
                    Top = 0;
                    Topmost = true;
                    isTHidd = false;
                    TopShow.Visibility = Visibility.Hidden;
                }
                else if (isRHidd)
                {
                    Left = nLeft - this.Width;
                    Topmost = true;
                    isRHidd = false;
                    RightShow.Visibility = Visibility.Hidden;
                }
                else if (isLHidd)
                {
                    Left = 0;
                    Topmost = true;
                    isLHidd = false;
                    LeftShow.Visibility = Visibility.Hidden;
                }
            }
            // Also pulls back a window that extends past the right edge. For a 1920-wide screen, a
            // 190-wide window at Left 1800 has delLeft -70 and moves to Left 1730.
            if (delLeft < 0)
                Left = nLeft - this.Width;
        }
        /// <summary>
        /// 当鼠标离开窗体时
        /// </summary>
        private void HomeWindow_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            double nLeft = System.Windows.SystemParameters.VirtualScreenWidth;
            double nTop = System.Windows.SystemParameters.VirtualScreenHeight;
            double delLeft = nLeft - Left - this.Width;
            // An already-docked window is left alone, so it is not pushed further off screen.
            if (isTHidd || isRHidd || isLHidd)
            {
                return;
            }
            //桌面右吸附
            if (delLeft <= 10)
            {
                CurrentLeft = this.Left;
                this.Left = nLeft - 5;
                this.Topmost = true;
                isRHidd = true;
                RightShow.Visibility = Visibility.Visible;
                if (Nwin != null)
                    Nwin.Visibility = Visibility.Hidden;
            }
            //桌面左吸附
            else if (this.Left <= 10)
            {
                CurrentLeft = this.Left;
                // Leaves 5 pixels on screen. For a 190-wide window, Left becomes -185.
                this.Left = -this.Width + 5;
                this.Topmost = true;
                isLHidd = true;
                LeftShow.Visibility = Visibility.Visible;
                if (Nwin != null)
                    Nwin.Visibility = Visibility.Hidden;
            }
            //桌面上吸附
            else if (this.Top <= 20)
            {
                CurrentTop = this.Top;
                // Uses ActualHeight so the rendered height is hidden, leaving a 5-pixel strip at
                // the top.
                this.Top = -(this.ActualHeight) + 5;
                this.Topmost = true;
                isTHidd = true;
                TopShow.Visibility = Visibility.Visible;
                if (Nwin != null)
                    Nwin.Visibility = Visibility.Hidden;
            }
        }
        /// <summary>
        /// 鼠标按键左键抬起事件
        /// </summary>
        private void HomeWindow_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Applies the same thresholds and offsets as HomeWindow_MouseLeave after a drag ends.
            // The notepad list is not hidden here because HomeWindow_MouseLeftButtonDown already
            // hid it before DragMove.
            double nLeft = System.Windows.SystemParameters.VirtualScreenWidth;
            double nTop = System.Windows.SystemParameters.VirtualScreenHeight;
            double delLeft = nLeft - Left - this.Width;
            if (isTHidd || isRHidd || isLHidd)
            {
                return;
            }
            //桌面右吸附
            if (delLeft <= 10)
            {
                CurrentLeft = this.Left;
                this.Left = nLeft - 5;
                this.Topmost = true;
                isRHidd = true;
                RightShow.Visibility = Visibility.Visible;
            }
            //桌面左吸附
            else if (this.Left <= 10)
            {
                CurrentLeft = this.Left;
                this.Left = -this.Width + 5;
                this.Topmost = true;
                isLHidd = true;
                LeftShow.Visibility = Visibility.Visible;
            }
            //桌面上吸附
            else if (this.Top <= 20)
            {
                CurrentTop = this.Top;
                this.Top = -(this.ActualHeight) + 5;
                this.Topmost = true;
                isTHidd = true;
                TopShow.Visibility = Visibility.Visible;
            }
        }
        /// <summary>
        /// 显示气泡
        /// </summary>
        /// <param name="str"></param>
        /// <param name="level"></param>
        private void ShowStandardBalloon(string str, int level)
        {
            // Any failure while building or showing the balloon is logged instead of thrown.
            try
            {
                balloon = new SkyTaskClient.Assets.Controls.IconWindows();
                balloon.SetTxt(str, level);
                balloon.MouseEnter += balloon_MouseEnter;
                // A timeout of int.MaxValue keeps the balloon open until it is closed elsewhere.
                MyNotifyIcon.ShowCustomBalloon(balloon, System.Windows.Controls.Primitives.PopupAnimation.None, int.MaxValue);
            }
            catch (Exception ex)
            {
                SkyTaskClient.Https.Logger.Instance.Log(ex);
            }
        }
        private void balloon_MouseEnter(object sender, MouseEventArgs e)
        {
            // Hovering over the balloon restarts the tray icon's close timer.
            MyNotifyIcon.ResetBalloonCloseTimer();
        }

        private void ExitMenuItem_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Application.Current.Shutdown();
        }

        private void ShowMainPanelMenuItem_Click(object sender, RoutedEventArgs e)
        {
            ShowMainPanel();
        }

        private void Grid_MouseEnter(object sender, MouseEventArgs e)
        {
            // The Tag must parse as an int. Menu item 5 gets no hover effect. Other items must
            // have at least four children: child 1 is shown, and children 2 and 3 go to full
            // opacity.
            Grid g = sender as Grid;
            int id = int.Parse(g.Tag.ToString());
            if (id == 5)
                return;
            g.Children[1].Visibility = Visibility.Visible;
            g.Children[2].Opacity = 1;
            g.Children[3].Opacity = 1;
        }

        private void Grid_MouseLeave(object sender, MouseEventArgs e)
        {
            Grid g = sender as Grid;
            int id = int.Parse(g.Tag.ToString());
            if (id == 5)
                return;
            // Undoes Grid_MouseEnter: hides child 1 and dims children 2 and 3 back to 0.7.
            g.Children[1].Visibility = Visibility.Hidden;
            g.Children[2].Opacity = 0.7;
            g.Children[3].Opacity = 0.7;
        }
        /// <summary>
        /// MenuGrid左键点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove blocks until the button is released, so the time elapsed across it is the
            // press duration. A press of 130 ms or less counts as a click and opens the page; a
            // longer press is treated as a drag only.
            DateTime dt = DateTime.Now;
            if (Nwin != null)
                Nwin.Visibility = Visibility.Hidden;
            DragMove();
            Grid currg = sender as Grid;
            // Items "5" and "0" never open a list from a click. Page "0" is opened through the
            // "ShowMsgListWindow" message instead.
            if ((currg.Tag.ToString() == "5")||(currg.Tag.ToString() == "0"))
                return;
            if (DateTime.Now.Subtract(dt) <= new TimeSpan(0, 0, 0, 0, 130))
            {
                ShowList(currg.Tag.ToString());
            }
        }
        public void ShowList(string pageID)
        {
            // A minimized list window is restored instead of replaced, whatever page was
            // requested.
            if (win != null && win.WindowState == WindowState.Minimized)
            {
                win.WindowState = WindowState.Normal;
                return;
            }
            // Requesting the page that is already visible toggles its window closed.
            if (win != null && currPageID == pageID && win.IsVisible && win.WindowState != WindowState.Minimized)
            {
                win.Close();
                return;
            }
            //一级后台菜单
            if (win != null)
                win.Close();
            //打开新窗口
            if (pageID != "0")
                win = new TaskListWindow(false);
            //二级系统菜单
            else
                win = new TaskListWindow(true);
            // The view model must receive the page id and the main view model before Show.
            TaskListWindowViewModel tlwvm = win.DataContext as TaskListWindowViewModel;
            tlwvm.LoadData(pageID, this.DataContext as MainWindowViewModel);
            win.Show();
            currPageID = pageID;
        }

        private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The new id is the highest existing FileID plus one, or 0 when there are none. For
            // example, ids 0 and 2 give 3.
            int newid = 0;
            if (SystemState.NotepadFiles.Count == 0)
            {
                NotepadWindowViewModel.NewXML(newid);
            }
            else
            {
                newid = SystemState.NotepadFiles.Max(l => l.FileID) + 1;
                NotepadWindowViewModel.NewXML(newid);
            }
            NotepadFile nf;
            // Rereads the config so the entry just written by NewXML gets a NotepadFile and a
            // window, which the lookup below relies on.
            GetXMLInfo(false);
            nf = SystemState.NotepadFiles.FirstOrDefault(f => f.FileID == newid);
            NotepadWindowViewModel nvm = nf.Window.DataContext as NotepadWindowViewModel;
            nvm.LoadNotepadWindow(nf);
            nf.Window.Show();

            // The position comes from the view model after LoadNotepadWindow. The size is fixed at
            // 300x300 for new notes, and SaveXML then persists it.
            nf.Window.Left = nvm.LeftPro;
            nf.Window.Top = nvm.TopPro;
            nvm.WidthPro = 300;
            nvm.HeightPro = 300;
            nf.Window.Width = nvm.WidthPro;
            nf.Window.Height = nvm.HeightPro;

            nvm.SaveXML(false);
        }

        public void GetXMLInfo(bool isInit)
        {
            XDocument xdoc;
            // A missing config file is an error here, not an empty list.
            if (!File.Exists(SystemState.configPath))
                throw new Exception("");
            else
            {
                xdoc = XDocument.Load(SystemState.configPath);
            }
            // Merges each File element into the existing NotepadFile with the same FileID, or adds
            // a new one with a fresh NotepadWindow. Repeated calls therefore update entries in
            // place and keep their windows. Each value goes through int, bool or double Parse, so
            // a missing element or malformed text throws.
            XElement xa = xdoc.Element("FilesInfo");
            foreach (var item in xa.Descendants("File"))
            {
                NotepadFile nf = SystemState.NotepadFiles.FirstOrDefault(f => f.FileID == int.Parse(item.Element("FileID").Value));
                if (nf == null)
                {
                    nf = new NotepadFile();
                    nf.Window = new NotepadWindow();                    
                    SystemState.NotepadFiles.Add(nf);
                }
                
                nf.FileID = int.Parse(item.Element("FileID").Value);
                nf.IsShow = bool.Parse(item.Element("IsShow").Value);
                (nf.Window.DataContext as NotepadWindowViewModel).IsShow = nf.IsShow;
                nf.Left = double.Parse(item.Element("Left").Value);
                nf.Name = item.Element("Name").Value;
                nf.Path = item.Element("Path").Value;
                nf.Top = double.Parse(item.Element("Top").Value);
                nf.Width = double.Parse(item.Element("Width").Value);
                nf.Height = double.Parse(item.Element("Height").Value);
                nf.Foreground = item.Element("Foreground").Value;
                
            }
            #region 验证文档是否存在，不存在则删除
            // On start-up only, deletes every file in filesPath whose name is not "T" + a known
            // FileID + ".txt". For example, with id 4 loaded, T4.txt is kept and T9.txt is
            // deleted.
            if (isInit)
            {
                DirectoryInfo dir_Text = new DirectoryInfo(SystemState.filesPath);
                if (!dir_Text.Exists)
                    return;
                FileInfo[] files_text = dir_Text.GetFiles();
                foreach (FileInfo NextFolder in files_text)
                {
                    if (SystemState.NotepadFiles.FirstOrDefault(f => "T" + f.FileID+".txt" == NextFolder.Name) == null)
                        File.Delete(NextFolder.FullName);
                }
            }          
            #endregion
        }
        /// <summary>
        /// Each window's view model loads its entry first, and position and size are applied from
        /// the view model afterwards. Entries with IsShow false are kept hidden rather than left
        /// unshown.
        /// </summary>
        public void LoadAllNotepad()
        {
            if (!Directory.Exists(SystemState.filesPath))
            {
                Directory.CreateDirectory(SystemState.filesPath);
            }
            foreach (var item in SystemState.NotepadFiles)
            {
                NotepadWindow nw = item.Window;
                NotepadWindowViewModel nvm = nw.DataContext as NotepadWindowViewModel;
                nvm.LoadNotepadWindow(item);
                item.Window = nw;
                if (!item.IsShow)
                {
                    nw.Visibility = Visibility.Hidden;
                }
                else
                {
                    nw.Show();
                }
                nw.Left = nvm.LeftPro;
                nw.Top = nvm.TopPro;
                nw.Width = nvm.WidthPro;
                nw.Height = nvm.HeightPro;
            }

        }
        /// <summary>
        /// Shows a single notepad, then sets IsShow to true and saves it so the window reopens
        /// visible on the next start.
        /// </summary>
        public void LoadNotepad(NotepadFile file)
        {
            if (!Directory.Exists(SystemState.filesPath))
            {
                Directory.CreateDirectory(SystemState.filesPath);
            }
            NotepadWindow nw = file.Window;
            NotepadWindowViewModel nvm = nw.DataContext as NotepadWindowViewModel;
            nvm.LoadNotepadWindow(file);
            file.Window = nw;           
            nw.Show();
            nw.Left = nvm.LeftPro;
            nw.Top = nvm.TopPro;
            nw.Width = nvm.WidthPro;
            nw.Height = nvm.HeightPro;
            nvm.IsShow = true;
            nvm.SaveXML(false);
        }
        /// <summary>
        /// The window is hidden, not closed, so LoadNotepad can show the same instance again.
        /// IsShow false is saved to the config.
        /// </summary>
        public void CloseNotepad(NotepadFile file)
        {
            if (file.Window != null)
            {
                file.Window.Visibility = Visibility.Hidden;
                (file.Window.DataContext as NotepadWindowViewModel).IsShow = false;
                (file.Window.DataContext as NotepadWindowViewModel).SaveXML(false);
                
            }
        }

        /// <summary>
        /// Toggles the notepad list. It is placed at Left + 5, Top + 295, just below the 300-high
        /// panel.
        /// </summary>
        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (Nwin != null)
            {
                if (Nwin.Visibility != Visibility.Visible)
                {
                    Nwin.Visibility = Visibility.Visible;
                    Nwin.Topmost = true;
                    Nwin.Left = Left + 5;
                    Nwin.Top = Top + 295;
                }
                else
                    Nwin.Visibility = Visibility.Hidden;
            }
            else
            {
                Nwin = new NotepadListWindow();
                Nwin.ShowInTaskbar = false;
                Nwin.Show();
                Nwin.Topmost = true;
                Nwin.Left = Left + 5;
                Nwin.Top = Top + 295;
            }
            // The config is reread and the list reloaded on every click, including clicks that
            // only hide it.
            GetXMLInfo(false);
            Nwin.LoadData(this);
        }

        /// <summary>
        /// Enter starts the login after checking for an empty user name or password. As an async
        /// void handler, it logs exceptions here because nothing else can catch them.
        /// </summary>
        private async void UserTB_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Enter)
                {
                    if (username.Text == null || username.Text == "")
                    {
                        SkyTaskClient.Helper.CustomMessageBox.ShowMessageBox(PromptButton.Yes, "用户名为空！");
                        e.Handled = true;
                        return;
                    }
                    if (password.Password == null || password.Password == "")
                    {
                        SkyTaskClient.Helper.CustomMessageBox.ShowMessageBox(PromptButton.Yes, "密码为空！");
                        e.Handled = true;
                        return;
                    }
                    var viewModels = this.DataContext as MainWindowViewModel;
                    await viewModels.LoginSystem();
                }
            }
            catch (Exception ex)
            {
                SkyTaskClient.Https.Logger.Instance.Log(ex);
            }
        }

        /// <summary>
        /// Keeps the view model's password in step with the PasswordBox, since the two cannot be
        /// bound.
        /// </summary>
        private void password_PasswordChanged(object sender, RoutedEventArgs e)
        {
            (this.DataContext as MainWindowViewModel).Password = password.Password;
        }

        /// <summary>
        /// Hides the window instead of minimizing it. ShowMainPanel, reached through the tray menu
        /// or the Open command, brings it back.
        /// </summary>
        private void btnMinWindow_Click(object sender, RoutedEventArgs e)
        {
            this.Visibility = Visibility.Hidden;
        }
    }
}
