/*
 * Balloon content for the tray icon: SetTxt shows the message text, and a left click broadcasts a
 * ShowMsgListWindow message and then closes the balloon of the TaskbarIcon hosting this control.
 */
using GalaSoft.MvvmLight.Messaging;
using H.NotifyIcon;
using System.Windows.Controls;
using System.Windows.Input;

namespace SkyTaskClient.Assets.Controls
{
    /// <summary>
    /// 新消息气泡，点击打开消息列表
    /// </summary>
    public partial class IconWindows : UserControl
    {
        public IconWindows()
        {
            InitializeComponent();
        }

        public void SetTxt(string txt, int level)
        {
            MsgText.Text = txt;
        }

        private void UserControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Messenger.Default.Send("1", "ShowMsgListWindow");
            TaskbarIcon.GetParentTaskbarIcon(this).CloseBalloon();
        }
    }
}
