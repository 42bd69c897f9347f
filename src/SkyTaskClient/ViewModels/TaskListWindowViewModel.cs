/*
 * Supplies the task-list window. For a numeric page ID it fetches the user's tasks, stores them in
 * SystemState.TaskInfos and splits those with that Level and Status 0 into pending and overdue
 * lists, with counts for the two tab headers; for page ID "0" it fetches the notice list instead.
 * LoadData fetches on a thread-pool thread, then calls RefData here and RefData on the passed
 * MainWindowViewModel, so both views read the same shared list.
 */
using GalaSoft.MvvmLight;
using SkyTaskClient.Https;
using SkyTaskClient.Https.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace SkyTaskClient.ViewModels
{
    public class TaskListWindowViewModel : ViewModelBase
    {

        public TaskListWindowViewModel()
        {
            Instance = this;
        }

        /// <summary>
        /// Set in the constructor to the most recently created instance.
        /// </summary>
        public static TaskListWindowViewModel Instance { get; set; }

        public string PageID { get; set; }
        
        /// <summary>
        /// 记录当前tab标题信息
        /// </summary>
        private string _waitDataTab = "待完成（0）";
        /// <summary>
        /// Header text for the pending tab, rewritten with the count by RefData.
        /// </summary>
        public string WaitDataTab
        {
            get { return _waitDataTab; }
            set
            {
                if (_waitDataTab == value) return;
                _waitDataTab = value;
                RaisePropertyChanged("WaitDataTab");
            }
        }

        /// <summary>
        /// 记录当前tab标题信息
        /// </summary>
        private string _overdueDataTab = "逾期（0）";
        /// <summary>
        /// Header text for the overdue tab, rewritten with the count by RefData.
        /// </summary>
        public string OverdueDataTab
        {
            get { return _overdueDataTab; }
            set
            {
                if (_overdueDataTab == value) return;
                _overdueDataTab = value;
                RaisePropertyChanged("OverdueDataTab");
            }
        }

        private List<TaskInfo> _waitDataList;
        public List<TaskInfo> WaitDataList
        {
            get { return _waitDataList; }
            set
            {
                if (_waitDataList == value) return;
                _waitDataList = value;
                RaisePropertyChanged("WaitDataList");
            }
        }

        private List<TaskInfo> _overdueDataList;
        public List<TaskInfo> OverdueDataList
        {
            get { return _overdueDataList; }
            set
            {
                if (_overdueDataList == value) return;
                _overdueDataList = value;
                RaisePropertyChanged("OverdueDataList");
            }
        }

        private List<Notice> _msgDataList;
        public List<Notice> MsgDataList
        {
            get { return _msgDataList; }
            set
            {
                if (_msgDataList == value) return;
                _msgDataList = value;
                RaisePropertyChanged("MsgDataList");
            }
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        public void LoadData(string pageID, MainWindowViewModel vm)
        {
            PageID = pageID;
            // Work runs on a pool thread; the lambda is async, so QueueUserWorkItem returns before
            // the awaited requests finish.
            ThreadPool.QueueUserWorkItem(async (o) =>
            {
                // Page "0" is the notice page; any other value is treated as a task Level.
                if (PageID != "0")
                {
                    // The current local time is passed as a string with the user's token.
                    var result = await DataRepository.GetTaskList(SystemState.User.Token, DateTime.Now.ToString());
                    SystemState.TaskInfos = result;
                    RefData();
                    vm.RefData();
                }
                else
                {
                    // RefData is not called on this path, so the tab headers keep their previous
                    // text.
                    MsgDataList = await DataRepository.GetMsgList(SystemState.User.Token, "0", 1);
                }
            });
        }

        /// <summary>
        /// 刷新数据
        /// </summary>
        public void RefData()
        {
            // Level must equal PageID parsed as an integer (a non-numeric PageID throws here),
            // Status must be 0, and an empty Beyond means pending while a non-empty one means
            // overdue. For PageID "2" with three level-2 open tasks, one having Beyond set, the
            // headers become 待完成（2） and 逾期（1）.
            WaitDataTab = "待完成（" + SystemState.TaskInfos.Where(w => w.Level == Int32.Parse(PageID) && w.Beyond == "" && w.Status == 0).Count() + "）";
            OverdueDataTab = "逾期（" + SystemState.TaskInfos.Where(w => w.Level == Int32.Parse(PageID) && w.Beyond != "" && w.Status == 0).Count() + "）";

            // Both lists are sorted ascending by End_time.
            WaitDataList = SystemState.TaskInfos.Where(w => w.Level == Int32.Parse(PageID) && w.Beyond == "" && w.Status == 0).OrderBy(o => o.End_time).ToList();
            OverdueDataList = SystemState.TaskInfos.Where(w => w.Level == Int32.Parse(PageID) && w.Beyond != "" && w.Status == 0).OrderBy(o => o.End_time).ToList();
        }
    }
}
