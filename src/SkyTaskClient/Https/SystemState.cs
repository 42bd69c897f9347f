/*
 * Static state shared across windows: the logged-in user, the task and note lists, and the note
 * file locations. The note files resolve beside the executable, not in the working directory.
 */
using SkyTaskClient.Https.Models;
using SkyTaskClient.Models;
using System;
using System.Collections.Generic;

namespace SkyTaskClient.Https
{
    /// <summary>
    /// 程序运行时的全局状态
    /// </summary>
    public static class SystemState
    {
        /// <summary>
        /// 登录后的用户
        /// </summary>
        public static UserInfo User { get; set; }

        /// <summary>
        /// Starts empty rather than null, so readers can enumerate it before the first load.
        /// </summary>
        public static List<TaskInfo> TaskInfos { get; set; } = new List<TaskInfo>();

        public static List<NotepadFile> NotepadFiles { get; set; } = new List<NotepadFile>();

        /// <summary>
        /// 记事本配置文件
        /// </summary>
        public static string configPath = AppDomain.CurrentDomain.BaseDirectory + "FilesInfo.xml";

        /// <summary>
        /// 记事本内容文件夹
        /// </summary>
        public static string filesPath = AppDomain.CurrentDomain.BaseDirectory + "Files";
    }
}
