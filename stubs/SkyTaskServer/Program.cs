// 任务服务器的替身（真正的任务服务器在这里取不到）：HttpListener 小程序，数据来自旁边的 ServerData.json。
// 接口按 SkyTaskClient.Https.DataRepository 的调用写成：POST 表单，返回 JSON；另外提供 App.CheckUpdate 读取的 update.xml。
using System.Collections.Specialized;
using System.Globalization;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Web;

namespace SkyTaskServer;

public static class Program
{
    public static void Main(string[] args)
    {
        string prefix = args.Length > 0 ? args[0] : "http://localhost:5080/";
        TaskServer.Start(prefix, Path.Combine(AppContext.BaseDirectory, "ServerData.json"));
        Console.WriteLine("任务服务器替身已启动：" + prefix);
        Thread.Sleep(Timeout.Infinite);
    }
}

public class ServerData
{
    public string Version { get; set; } = "";
    public List<User> Users { get; set; } = new();
}

public class User
{
    public string Name { get; set; } = "";
    public string Password { get; set; } = "";
    public string Nickname { get; set; } = "";
    public string Avatar { get; set; } = "";
    public List<TaskItem> Tasks { get; set; } = new();
    public List<Message> Notices { get; set; } = new();
}

public class TaskItem
{
    public string Title { get; set; } = "";
    public int Level { get; set; }
    public int Status { get; set; }
    public string End_time { get; set; } = "";
}

public class Message
{
    public int Id { get; set; }
    public int Eid { get; set; }
    public int Level { get; set; }
    public string Content { get; set; } = "";
    public bool Read { get; set; }
}

public static class TaskServer
{
    private const int PageSize = 20;

    /// <summary>在 prefix 上开始服务，请求在一个后台线程上依次处理。</summary>
    public static void Start(string prefix, string dataPath)
    {
        ServerData data = JsonSerializer.Deserialize<ServerData>(File.ReadAllText(dataPath))!;
        var tokens = new Dictionary<string, User>();
        var listener = new HttpListener();
        listener.Prefixes.Add(prefix);
        listener.Start();
        new Thread(() =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    Handle(context, data, tokens);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex);
                    context.Response.StatusCode = 500;
                }
                context.Response.Close();
            }
        }) { IsBackground = true }.Start();
    }

    private static void Handle(HttpListenerContext context, ServerData data, Dictionary<string, User> tokens)
    {
        string path = context.Request.Url!.AbsolutePath;
        if (path == "/SkyTaskClient/version/update.xml")
        {
            Write(context, "text/xml", $"<UpdateInfo><Version>{data.Version}</Version><MandateUpgrade>false</MandateUpgrade></UpdateInfo>");
            return;
        }
        NameValueCollection form = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd());
        if (path == "/api/login")
        {
            User? user = data.Users.FirstOrDefault(u => u.Name == form["username"] && u.Password == form["password"]);
            if (user == null)
            {
                context.Response.StatusCode = 401;
                return;
            }
            string token = Guid.NewGuid().ToString("N");
            tokens[token] = user;
            WriteJson(context, new { Token = token, user.Nickname, user.Avatar });
            return;
        }
        if (!tokens.TryGetValue(form["token"] ?? "", out User? owner))
        {
            context.Response.StatusCode = 401;
            return;
        }
        switch (path)
        {
            case "/api/tasks":
                DateTime now = DateTime.TryParse(form["date"], out DateTime date) ? date : DateTime.Now;
                WriteJson(context, owner.Tasks.Select(t => new { t.Title, t.Level, t.Status, t.End_time, Beyond = Beyond(t.End_time, now) }));
                break;
            case "/api/msgs":
                bool read = form["status"] == "1";
                int page = int.TryParse(form["page"], out int p) ? p : 1;
                WriteJson(context, owner.Notices.Where(n => n.Read == read).Skip((page - 1) * PageSize).Take(PageSize));
                break;
            case "/api/msgs/read":
                string[] ids = (form["ids"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries);
                foreach (Message notice in owner.Notices.Where(n => ids.Contains(n.Id.ToString())))
                    notice.Read = true;
                WriteJson(context, new { Status = "1" });
                break;
            default:
                context.Response.StatusCode = 404;
                break;
        }
    }

    /// <summary>已过截止时间的任务写“逾期N天”，否则为空。</summary>
    private static string Beyond(string endTime, DateTime now)
    {
        TimeSpan late = now - DateTime.Parse(endTime, CultureInfo.InvariantCulture);
        return late > TimeSpan.Zero ? $"逾期{Math.Ceiling(late.TotalDays)}天" : "";
    }

    private static void WriteJson(HttpListenerContext context, object value)
    {
        Write(context, "application/json", JsonSerializer.Serialize(value));
    }

    private static void Write(HttpListenerContext context, string contentType, string text)
    {
        byte[] body = Encoding.UTF8.GetBytes(text);
        context.Response.ContentType = contentType + "; charset=utf-8";
        context.Response.OutputStream.Write(body);
    }
}
