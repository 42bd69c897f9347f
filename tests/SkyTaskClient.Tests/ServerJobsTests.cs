using SkyTaskClient.Https;
using SkyTaskClient.Https.Models;
using SkyTaskClient.ViewModels;
using SkyTaskServer;
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace SkyTaskClient.Tests
{
    /// <summary>
    /// 在 App.config 指定的地址上启动服务器替身
    /// </summary>
    public class ServerFixture
    {
        /// <summary>
        /// Starts once per test class and is never stopped. ServerUrl must be a prefix that
        /// HttpListener accepts, ending in "/".
        /// </summary>
        public ServerFixture()
        {
            TaskServer.Start(ConfigurationManager.AppSettings["ServerUrl"], Path.Combine(AppContext.BaseDirectory, "ServerData.json"));
        }
    }

    public class ServerJobsTests : IClassFixture<ServerFixture>
    {
        [Fact]
        public async Task LogInChecksPasswordAndTokenIsRequired()
        {
            UserInfo user = await DataRepository.GetUserId("zhangsan", "123456");
            Assert.Equal("张三", user.Nickname);
            Assert.False(string.IsNullOrEmpty(user.Token));

            Assert.Null(await DataRepository.GetUserId("zhangsan", "wrong"));
            // An unknown token is expected to give an empty list rather than an exception.
            Assert.Empty(await DataRepository.GetTaskList("unknown", DateTime.Now.ToString()));
        }

        [Fact]
        public async Task QuadrantListAndPanelCountsComeFromServer()
        {
            SystemState.User = await DataRepository.GetUserId("zhangsan", "123456");
            MainWindowViewModel main = new MainWindowViewModel();
            TaskListWindowViewModel list = new TaskListWindowViewModel();

            list.LoadData("4", main);

            // LoadData returns at once. main.RefData runs after list.RefData, so once NZNJ1 is
            // set, the list tabs are filled too.
            WaitFor(() => main.NZNJ1 != "");
            Assert.Equal("待完成（2）", list.WaitDataTab);
            Assert.Equal("逾期（1）", list.OverdueDataTab);
            // The order follows End_time, because RefData sorts by it.
            Assert.Equal(new[] { "服务器故障复盘", "年度预算评审" }, list.WaitDataList.Select(t => t.Title));
            Assert.Equal("客户合同签字", Assert.Single(list.OverdueDataList).Title);
            Assert.Equal(new[] { "2", "1", "1", "2", "1", "0", "0", "1" },
                new[] { main.ZJ0, main.ZJ1, main.ZNJ0, main.ZNJ1, main.NZJ0, main.NZJ1, main.NZNJ0, main.NZNJ1 });
        }

        [Fact]
        public async Task MessagesAreListedThenMarkedRead()
        {
            SystemState.User = await DataRepository.GetUserId("zhangsan", "123456");
            TaskListWindowViewModel list = new TaskListWindowViewModel();

            // Page "0" never touches the main view model, so null is accepted.
            list.LoadData("0", null);

            WaitFor(() => list.MsgDataList != null);
            Assert.Equal(new[] { 1, 2, 3 }, list.MsgDataList.Select(n => n.Id));
            // The trailing comma is ignored, because the server splits the ids and drops empty
            // entries.
            ResultInfo result = await DataRepository.ReadMsgList(SystemState.User.Token, "1,2,3,");
            Assert.Equal("1", result.Status);
            Assert.Empty(await DataRepository.GetMsgList(SystemState.User.Token, "0", 1));
        }

        private static void WaitFor(Func<bool> done)
        {
            // Polls up to 100 × 50 ms, about 5 s. The final assert turns a timeout into a test
            // failure.
            for (int i = 0; i < 100 && !done(); i++)
                Thread.Sleep(50);
            Assert.True(done());
        }
    }
}
