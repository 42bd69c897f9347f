/*
 * Holds the main window's state: it restores the last account from the registry when constructed,
 * logs in through DataRepository, and publishes eight task counts as bindable strings. LoginSystem
 * drives the sequence. It registers the executable to run at Windows startup, fetches the user,
 * loads the task list into SystemState, recomputes the counts with RefData and starts a polling
 * timer. Each timer tick fetches notices and compares them with noticeCacheList. When something
 * new appears, it sends a balloon message and reloads the tasks. SystemState.User and
 * SystemState.TaskInfos are shared state that RefData and the timer read, so both rely on a
 * successful login having run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Win32;
using SkyTaskClient.Helper;
using SkyTaskClient.Https;
using SkyTaskClient.Https.Models;

namespace SkyTaskClient.ViewModels
{
    public class MainWindowViewModel : ViewModelBase
    {
        /// <summary>
        /// Points at the most recently constructed instance, set in the constructor, so other code
        /// can reach the view model without holding a reference.
        /// </summary>
        public static MainWindowViewModel Instance { get; set; }

        /// <summary>
        /// Created once by StartTasksTimer and reused afterwards; null until the first successful
        /// login.
        /// </summary>
        private DispatcherTimer tasksTimer;

        private string _username = "";

        private string _password = "";

        /// <summary>
        /// Placeholder values shown until a login fills in the user's nickname and avatar.
        /// </summary>
        private string _nickname = "XX";

        private string _avatar = "logo.ico";

        /// <summary>
        /// Backing fields for the eight counts produced by RefData; each holds a number as text and
        /// stays empty until the first refresh.
        /// </summary>
        private string _ZJ0 = "";

        private string _ZJ1 = "";

        private string _ZNJ0 = "";

        private string _ZNJ1 = "";

        private string _NZJ0 = "";

        private string _NZJ1 = "";

        private string _NZNJ0 = "";

        private string _NZNJ1 = "";

        /// <summary>
        /// Notices seen on the previous timer tick; the whole list is replaced after each fetch and
        /// compared against the next one to detect new entries.
        /// </summary>
        private List<Notice> noticeCacheList = new List<Notice>();

        public MainWindowViewModel()
        {
            Instance = this;

            // Runs during construction, so the bound Username and Password are prefilled before
            // the window shows.
            CheckRegistry();
        }

        public string Username
        {
            get
            {
                return _username;
            }
            set
            {
                // Equal values are skipped so no change notification is raised for no-op
                // assignments; Nickname and Avatar below raise on every set.
                if (_username == value)
                    return;

                _username = value;
    
                RaisePropertyChanged("Username");
            }
        }

        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                if (_password == value)
                    return;

                _password = value;

                RaisePropertyChanged("Password");
            }
        }

        public string Nickname
        {
            get { return _nickname; }
            set
            {
                _nickname = value;

                RaisePropertyChanged(() => Nickname);
            }
        }

        public string Avatar
        {
            get { return _avatar; }
            set
            {
                _avatar = value;

                RaisePropertyChanged(() => Avatar);
            }
        }

        public string ZJ0
        {
            get
            {
                return _ZJ0;
            }
            set
            {
                if (_ZJ0 == value)
                    return;

                _ZJ0 = value;

                RaisePropertyChanged("ZJ0");
            }
        }

        public string ZJ1
        {
            get { return _ZJ1; }
            set
            {
                if (_ZJ1 == value) return;

                _ZJ1 = value;

                RaisePropertyChanged("ZJ1");
            }
        }

        public string ZNJ0
        {
            get { return _ZNJ0; }
            set
            {
                if (_ZNJ0 == value) return;

                _ZNJ0 = value;

                RaisePropertyChanged("ZNJ0");
            }
        }

        public string ZNJ1
        {
            get { return _ZNJ1; }
            set
            {
                if (_ZNJ1 == value) return;

                _ZNJ1 = value;

                RaisePropertyChanged("ZNJ1");
            }
        }

        public string NZJ0
        {
            get { return _NZJ0; }
            set
            {
                if (_NZJ0 == value) return;

                _NZJ0 = value;

                RaisePropertyChanged("NZJ0");
            }
        }

        public string NZJ1
        {
            get { return _NZJ1; }
            set
            {
                if (_NZJ1 == value) return;

                _NZJ1 = value;

                RaisePropertyChanged("NZJ1");
            }
        }

        public string NZNJ0
        {
            get { return _NZNJ0; }
            set
            {
                if (_NZNJ0 == value) return;

                _NZNJ0 = value;

                RaisePropertyChanged("NZNJ0");
            }
        }

        public string NZNJ1
        {
            get { return _NZNJ1; }
            set
            {
                if (_NZNJ1 == value) return;

                _NZNJ1 = value;

                RaisePropertyChanged("NZNJ1");
            }
        }

        RelayCommand loginCommand;
        public RelayCommand LoginCommand
        {
            get
            {
                // Created lazily and cached, so bindings always see the same command instance; the
                // async lambda hands control back at its first await, so the command does not wait
                // for login to finish.
                return loginCommand ?? (loginCommand = new RelayCommand(async () =>
                {
                    await LoginSystem();
                }));
            }
        }

        public async Task LoginSystem()
        {
            // Registers startup before the credentials are checked, so it happens even when the
            // login fails.
            SetSelfStarting(true, "SkyTaskClient");

            SystemState.User = await DataRepository.GetUserId(Username, Password);

            // A null user skips all loading, but the ShowMain message below is still sent.
            if (SystemState.User != null)
            {
                Nickname = SystemState.User.Nickname;
                Avatar = SystemState.User.Avatar;

                // Passes the current local time as text in the culture's default format; the
                // result replaces SystemState.TaskInfos, which RefData reads next.
                SystemState.TaskInfos = await DataRepository.GetTaskList(SystemState.User.Token, DateTime.Now.ToString());

                RefData();

                StartTasksTimer();

                // Writes to the same key CheckRegistry reads at startup, so the next launch can
                // restore the account.
                RegistryOperation.WriteRegistry(Username, true, "Software\\BrineNix\\SkyTaskClientCurrentUser", Password);
            }

            Messenger.Default.Send("", "ShowMain");
        }

        private void CheckRegistry()
        {
            Username = RegistryOperation.GetRegistryValue("CurrentUser", "Software\\BrineNix\\SkyTaskClientCurrentUser", "account");

            bool rememberState = false;

            // A missing or unparsable value leaves rememberState false, so the password is
            // restored only when the stored flag parses as true.
            bool.TryParse(RegistryOperation.GetRegistryValue("CurrentUser", "Software\\BrineNix\\SkyTaskClientCurrentUser", "rememberState"), out rememberState);

            if (rememberState)
                Password = RegistryOperation.GetRegistryValue("CurrentUser", "Software\\BrineNix\\SkyTaskClientCurrentUser", "code");
        }

        /// <summary>
        /// Adds or removes a value named exeName under the machine-wide Run key, pointing at
        /// SkyTaskClient.exe in the application's base directory, and returns false after logging
        /// any exception. Writing under LocalMachine needs rights to that hive; without them,
        /// opening or creating the key throws and the outer catch returns false.
        /// </summary>
        public static bool SetSelfStarting(bool started, string exeName)
        {
            RegistryKey ReadToChange = null;

            try
            {
                string exepath = AppDomain.CurrentDomain.BaseDirectory + "SkyTaskClient.exe";

                ReadToChange = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true);

                if (ReadToChange == null)
                    ReadToChange = Registry.LocalMachine.CreateSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run");

                if (started == true)
                {
                    try
                    {
                        // GetValue returns -1 when the value is missing, so its text is "-1". A
                        // missing value is simply added. A value holding another path is deleted
                        // and rewritten. A matching path is left untouched.
                        object keyValue = ReadToChange.GetValue(exeName, -1);

                        if (!keyValue.ToString().Equals(exepath))
                        {
                            if (!keyValue.ToString().Equals("-1"))
                                ReadToChange.DeleteValue(exeName);

                            ReadToChange.SetValue(exeName, exepath);
                        }

                        ReadToChange.Close();
                    }
                    catch (Exception ex)
                    {
                        Logger.Instance.Log(ex);
                        return false;
                    }
                }
                else
                {
                    try
                    {
                        // This overload of DeleteValue throws when the value does not exist, which
                        // lands in the catch and returns false.
                        ReadToChange.DeleteValue(exeName);

                        ReadToChange.Close();
                    }
                    catch (Exception ex)
                    {
                        Logger.Instance.Log(ex);
                        return false;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(ex);

                if (ReadToChange != null)
                    ReadToChange.Close();

                return false;
            }
        }

        /// <summary>
        /// Only the first call creates and starts the timer, so repeated logins do not attach a
        /// second tick handler.
        /// </summary>
        private void StartTasksTimer()
        {
            if (tasksTimer == null)
            {
                tasksTimer = new DispatcherTimer();

                tasksTimer.Tick += (sender, e) =>
                {
                    // The first tick comes after 10 seconds. Each tick stops the timer, queues the
                    // fetch on the UI dispatcher and restarts with a 30 second interval. The
                    // restart happens right after queueing, not after the fetch completes.
                    tasksTimer.Stop();

                    Application.Current.Dispatcher.BeginInvoke((Action)(async () =>
                    {
                        List<Notice> list = await DataRepository.GetMsgList(SystemState.User.Token, "0", 1);

                        // An empty list triggers no balloon or reload, but it still replaces the
                        // cache below.
                        if (list.Count != 0)
                        {
                            // A changed count counts as new notices without checking ids; with
                            // equal counts each Eid is looked up in the cache. For example, with
                            // cached ids {1, 2} and new ids {2, 3}, 2 is found and 3 is not. The
                            // balloon is sent with the whole list, the tasks are reloaded once,
                            // and the loop breaks.
                            if (noticeCacheList.Count != list.Count)
                            {
                                Messenger.Default.Send(list, "ShowStandardBalloon");

                                SystemState.TaskInfos = await DataRepository.GetTaskList(SystemState.User.Token, DateTime.Now.ToString());

                                RefData();
                            }
                            else
                            {
                                foreach (Notice item in list)
                                {
                                    Notice data = noticeCacheList.FirstOrDefault(f => f.Eid == item.Eid);

                                    if (data == null)
                                    {
                                        Messenger.Default.Send(list, "ShowStandardBalloon");

                                        SystemState.TaskInfos = await DataRepository.GetTaskList(SystemState.User.Token, DateTime.Now.ToString());

                                        RefData();

                                        break;
                                    }
                                }
                            }
                        }

                        // Runs after any reload, so the next tick compares against this fetch.
                        noticeCacheList = list;
                    }));

                    tasksTimer.Interval = TimeSpan.FromMilliseconds(30000);
                    tasksTimer.Start();
                };

                tasksTimer.Interval = TimeSpan.FromMilliseconds(10000);
                tasksTimer.Start();
            }
        }

        public void RefData()
        {
            // Each count takes the tasks with Status 0 at one Level (4, 3, 2, 1 in turn), split by
            // whether Beyond is the empty string. For example, three Level 4 tasks with Status 0
            // and Beyond values "", "" and "x" give ZJ0 "2" and ZJ1 "1". A null Beyond is not
            // equal to "", so it falls into the second count of its pair.
            ZJ0 = SystemState.TaskInfos.Count(c => c.Level == 4 && c.Status == 0 && c.Beyond == "").ToString();
            ZJ1 = SystemState.TaskInfos.Count(c => c.Level == 4 && c.Status == 0 && c.Beyond != "").ToString();
            ZNJ0 = SystemState.TaskInfos.Count(c => c.Level == 3 && c.Status == 0 && c.Beyond == "").ToString();
            ZNJ1 = SystemState.TaskInfos.Count(c => c.Level == 3 && c.Status == 0 && c.Beyond != "").ToString();
            NZJ0 = SystemState.TaskInfos.Count(c => c.Level == 2 && c.Status == 0 && c.Beyond == "").ToString();
            NZJ1 = SystemState.TaskInfos.Count(c => c.Level == 2 && c.Status == 0 && c.Beyond != "").ToString();
            NZNJ0 = SystemState.TaskInfos.Count(c => c.Level == 1 && c.Status == 0 && c.Beyond == "").ToString();
            NZNJ1 = SystemState.TaskInfos.Count(c => c.Level == 1 && c.Status == 0 && c.Beyond != "").ToString();
        }
    }
}
