/*
 * Client for the task server. Each public method form-posts its fields to the ServerUrl setting
 * plus a fixed action path. The shared Post helper then parses the UTF-8 JSON reply. Any network
 * or parse error is logged and replaced by the fallback the caller passes: null for login and read
 * results, a new empty list for list calls.
 */
using Newtonsoft.Json;
using SkyTaskClient.Https.Models;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace SkyTaskClient.Https
{
    /// <summary>
    /// 任务服务器接口，失败时记录日志并返回 null 或空列表
    /// </summary>
    public static class DataRepository
    {
        public static Task<UserInfo> GetUserId(string username, string password)
        {
            return Post<UserInfo>("api/login", null, new NameValueCollection { { "username", username }, { "password", password } });
        }

        public static Task<List<TaskInfo>> GetTaskList(string token, string date)
        {
            return Post("api/tasks", new List<TaskInfo>(), new NameValueCollection { { "token", token }, { "date", date } });
        }

        public static Task<List<Notice>> GetMsgList(string token, string status, int page)
        {
            return Post("api/msgs", new List<Notice>(), new NameValueCollection { { "token", token }, { "status", status }, { "page", page.ToString() } });
        }

        public static Task<ResultInfo> ReadMsgList(string token, string ids)
        {
            return Post<ResultInfo>("api/msgs/read", null, new NameValueCollection { { "token", token }, { "ids", ids } });
        }

        private static async Task<T> Post<T>(string action, T failed, NameValueCollection values)
        {
            try
            {
                using (WebClient client = new WebClient())
                {
                    byte[] result = await client.UploadValuesTaskAsync(ConfigurationManager.AppSettings["ServerUrl"] + action, values);
                    // An empty body or the JSON text null deserializes to null, so callers can get
                    // null even when the request succeeds.
                    return JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(result));
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(ex);
                return failed;
            }
        }
    }
}
