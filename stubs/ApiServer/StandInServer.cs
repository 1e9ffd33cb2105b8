// Stand-in for the two servers the taltanor client calls:
//  - the lottery data API at Public.apiUrl (JSON: pcLotsList, lotsList, update, getDrawList, newsList);
//  - the VIP sign-in service at AppConfig IndexServiceUrl (XML: index, PreLogin6, Login, getud).
// It serves on 127.0.0.1 only, reads its lotteries, accounts and cloud plans from ApiData.json, and keeps
// its draws in memory, drawn at random in each lottery's number range as the lottery's periods fall due.
// Every account is unpaid (ServiceState -1); only SetServiceState, called by a test, marks one paid.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

namespace ApiServer
{
    public class StandInServer
    {
        #region 字段
        private readonly HttpListener _listener = new HttpListener();
        private readonly JObject _data;
        private readonly Random _random = new Random();
        /// <summary>每个彩种(cid)的开奖记录，按时间从旧到新</summary>
        private readonly Dictionary<string, List<JObject>> _draws = new Dictionary<string, List<JObject>>();
        /// <summary>会话：SessionID → 用户名、客户端会话码、是否已正式登录</summary>
        private readonly Dictionary<string, Session> _sessions = new Dictionary<string, Session>();
        /// <summary>测试标记为已付费的帐号及其服务等级</summary>
        private readonly Dictionary<string, int> _serviceStates = new Dictionary<string, int>();
        /// <summary>帐号上次登录的IP和时间</summary>
        private readonly Dictionary<string, string[]> _lastLogins = new Dictionary<string, string[]>();

        private class Session
        {
            public string UserName;
            public string Code;
            public bool LoggedIn;
        }
        #endregion

        public int Port { get; private set; }

        public string BaseUrl { get { return "http://127.0.0.1:" + Port; } }

        public StandInServer(string dataFile, int port)
        {
            _data = JObject.Parse(File.ReadAllText(dataFile, Encoding.UTF8));
            Port = port;
            _listener.Prefixes.Add(BaseUrl + "/");
            _listener.Prefixes.Add("http://localhost:" + port + "/");
        }

        public void Start()
        {
            _listener.Start();
            new Thread(() =>
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = _listener.GetContext(); }
                    catch (Exception) { return; }
                    ThreadPool.QueueUserWorkItem(_ => Answer(context));
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            _listener.Close();
        }

        /// <summary>
        /// 设置帐号的服务等级（仅供测试调用；未设置的帐号一律为未付费 -1）
        /// </summary>
        public void SetServiceState(string userName, int state)
        {
            lock (_serviceStates) _serviceStates[userName] = state;
        }

        #region 请求分发
        private void Answer(HttpListenerContext context)
        {
            try { Answer(context.Request, context.Response); }
            catch (Exception ex) { context.Response.StatusCode = 500; context.Response.StatusDescription = ex.GetType().Name; context.Response.Close(); }
        }

        private void Answer(HttpListenerRequest request, HttpListenerResponse response)
        {
            string body;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
            string path = request.Url.AbsolutePath.Trim('/').ToLowerInvariant();
            string json = null;
            XElement xml = null;
            switch (path)
            {
                case "app/index/pclotslist": json = Envelope(new JObject { { "fenlei", _data["fenlei"] }, { "lots", ClientLots() } }); break;
                case "app/index/lotslist": json = Envelope(ClientLots()); break;
                case "app/index/update": json = Envelope(_data["update"]); break;
                case "app/index/getdrawlist": json = GetDrawList(Param(request, body, "cid"), Param(request, body, "count")); break;
                case "app/message/newslist": json = Envelope(new JArray(_data["news"].Where(n => (string)n["type"] == Param(request, body, "type") && (Param(request, body, "is_new") != "1" || (string)n["is_new"] == "1")))); break;
                case "index": xml = new XElement("Index", new XElement("IP", BaseUrl + "/vip"), new XElement("Url", "http://localhost:" + Port + "/vip")); break;
                case "vip": xml = Vip(request); break;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(json ?? (xml == null ? "" : xml.ToString()));
            if (json == null && xml == null) response.StatusCode = 404;
            response.ContentType = json != null ? "application/json; charset=utf-8" : "text/xml; charset=utf-8";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }

        /// <summary>
        /// 请求参数：先查询字符串，再请求体（JSON对象或 a=b&amp;c=d）
        /// </summary>
        private static string Param(HttpListenerRequest request, string body, string name)
        {
            string value = request.QueryString[name];
            if (value != null) return value;
            if (body.TrimStart().StartsWith("{"))
            {
                var token = JObject.Parse(body)[name];
                return token == null ? null : token.ToString();
            }
            return HttpUtility.ParseQueryString(body)[name];
        }

        private static string Envelope(JToken data, string code = "1", string msg = "ok")
        {
            return new JObject { { "code", code }, { "msg", msg }, { "data", data } }.ToString(Newtonsoft.Json.Formatting.None);
        }

        /// <summary>
        /// 客户端看到的彩种列表（去掉本服务器自用的号码范围）
        /// </summary>
        private JArray ClientLots()
        {
            var lots = (JArray)_data["lots"].DeepClone();
            foreach (JObject lot in lots) lot.Remove("numbers");
            return lots;
        }
        #endregion

        #region 开奖数据
        private string GetDrawList(string cid, string countText)
        {
            var lot = _data["lots"].FirstOrDefault(l => (string)l["cid"] == cid);
            int count;
            if (lot == null) return Envelope(new JArray(), "0", "彩种不存在");
            if (!int.TryParse(countText, out count) || count <= 0) return Envelope(new JArray(), "0", "count 参数错误");
            lock (_draws)
            {
                var draws = FillDraws(lot, DateTime.Now);
                return Envelope(new JArray(draws.AsEnumerable().Reverse().Take(count)));
            }
        }

        /// <summary>
        /// 补齐到 now 为止已到期的各期开奖：每天 termclycle 期，第 k 期在当天 (k-1)/termclycle 天时开出；
        /// 首次调用从足够早的一天开始，使至少有 200 期
        /// </summary>
        private List<JObject> FillDraws(JToken lot, DateTime now)
        {
            int cycle = (int)lot["termclycle"];
            TimeSpan interval = TimeSpan.FromDays(1) / cycle;
            List<JObject> draws;
            DateTime day;
            int k;
            if (!_draws.TryGetValue((string)lot["cid"], out draws))
            {
                _draws[(string)lot["cid"]] = draws = new List<JObject>();
                day = now.Date.AddDays(-(200 / cycle + 1));
                k = 1;
            }
            else
            {
                var last = draws[draws.Count - 1];
                string issue = (string)last["issue"];
                day = DateTime.ParseExact(issue.Substring(0, 8), "yyyyMMdd", null);
                k = int.Parse(issue.Substring(9)) + 1;
            }
            var numbers = lot["numbers"];
            int width = ((int)numbers["max"]).ToString().Length;
            while (true)
            {
                if (k > cycle) { day = day.AddDays(1); k = 1; }
                DateTime time = day + interval * (k - 1);
                if (time > now) break;
                var drawn = new List<int>();
                while (drawn.Count < (int)numbers["count"])
                {
                    int n = _random.Next((int)numbers["min"], (int)numbers["max"] + 1);
                    if (!(bool)numbers["distinct"] || !drawn.Contains(n)) drawn.Add(n);
                }
                draws.Add(new JObject
                {
                    { "issue", day.ToString("yyyyMMdd") + "-" + k.ToString().PadLeft(cycle.ToString().Length, '0') },
                    { "draw", string.Join(" ", drawn.Select(n => n.ToString().PadLeft(width, '0'))) },
                    { "draw_time", time.ToString("yyyy-MM-dd HH:mm:ss") }
                });
                k++;
            }
            return draws;
        }
        #endregion

        #region 登录服务
        private XElement Vip(HttpListenerRequest request)
        {
            var q = request.QueryString;
            switch (q["Action"])
            {
                case "PreLogin6": return PreLogin(q["Service"], q["UserName"], q["SafeSign"]);
                case "Login": return Login(q["Service"], q["SessionID"], q["SafeSign"], request.RemoteEndPoint.Address.ToString());
                case "getud": return GetUserDiggInfos(request);
            }
            return Refuse("0", "未知的请求：" + q["Action"]);
        }

        private static XElement Refuse(string result, string remark)
        {
            return new XElement("Response", new XAttribute("Result", result), new XAttribute("Remark", remark));
        }

        private static string H(string text)
        {
            return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(text)));
        }

        private XElement PreLogin(string service, string userName, string safeSign)
        {
            var user = _data["users"].FirstOrDefault(u => (string)u["UserName"] == userName);
            if (user == null || safeSign != H(service + userName + (string)user["Password"]))
            {
                return Refuse("-2", "用户名或密码错误");
            }
            int state;
            lock (_serviceStates) if (!_serviceStates.TryGetValue(userName, out state)) state = -1;
            string sessionId = Guid.NewGuid().ToString("N");
            string sessionCode = Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
            lock (_sessions) _sessions[sessionId] = new Session { UserName = userName, Code = H(sessionCode + (string)user["Password"]) };
            return new XElement("Response", new XAttribute("Result", "1"), new XAttribute("Remark", ""),
                new XAttribute("ServiceState", state), new XAttribute("ServicePermission", ""),
                new XElement("Data", new XAttribute("SessionID", sessionId), new XAttribute("SessionCode", sessionCode)));
        }

        private Session FindSession(string sessionId)
        {
            Session session;
            lock (_sessions) return sessionId != null && _sessions.TryGetValue(sessionId, out session) ? session : null;
        }

        private XElement Login(string service, string sessionId, string safeSign, string ip)
        {
            var session = FindSession(sessionId);
            if (session == null) return Refuse("0", "会话已失效，请重新登录");
            if (safeSign != H(service + sessionId + session.Code)) return Refuse("0", "登录校验失败");
            session.LoggedIn = true;
            var user = _data["users"].First(u => (string)u["UserName"] == session.UserName);
            string[] last;
            lock (_lastLogins)
            {
                if (!_lastLogins.TryGetValue(session.UserName, out last)) last = new[] { "", "" };
                _lastLogins[session.UserName] = new[] { ip, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") };
            }
            return new XElement("Response", new XAttribute("Result", "1"), new XAttribute("Remark", ""),
                new XElement("Data", new XElement("UserInfo",
                    new XAttribute("UserName", session.UserName), new XAttribute("RegisterTime", (string)user["RegisterTime"]),
                    new XAttribute("QQ", (string)user["QQ"]), new XAttribute("Tel", (string)user["Tel"]), new XAttribute("Email", (string)user["Email"]),
                    new XAttribute("AppServer", BaseUrl), new XAttribute("LatestLoginIP", last[0]), new XAttribute("LatestLoginTime", last[1]),
                    new XAttribute("ServiceExpiration", ""))),
                new XElement("Mes"));
        }

        /// <summary>
        /// 云端计划列表：Sign = H(Sign 之前的查询串 + 客户端会话码)；未付费帐号的计划数据答 Result=4（未授权）
        /// </summary>
        private XElement GetUserDiggInfos(HttpListenerRequest request)
        {
            var q = request.QueryString;
            var session = FindSession(q["SessionID"]);
            if (session == null || !session.LoggedIn) return Refuse("0", "会话已失效，请重新登录");
            string query = request.RawUrl.Substring(request.RawUrl.IndexOf('?') + 1);
            int signAt = query.LastIndexOf("&Sign=");
            if (signAt < 0 || q["Sign"] != H(Uri.UnescapeDataString(query.Substring(0, signAt)) + session.Code)) return Refuse("0", "签名错误");
            int pageIndex, pageSize;
            if (!int.TryParse(q["PageIndex"], out pageIndex) || !int.TryParse(q["PageSize"], out pageSize) || pageIndex < 1 || pageSize < 1)
            {
                return Refuse("0", "分页参数错误");
            }
            var plans = _data["cloudPlans"].Where(p => (string)p["Type"] == q["Type"]).ToList();
            var root = new XElement("Response", new XAttribute("Result", "1"), new XAttribute("Remark", ""),
                new XElement("UserDiggInfos", new XAttribute("ItemCount", plans.Count),
                    plans.Skip((pageIndex - 1) * pageSize).Take(pageSize).Select(DiggInfo)));
            var plan = plans.FirstOrDefault(p => (string)p["UserName"] == q["PlanName"]);
            if (plan != null)
            {
                int state;
                lock (_serviceStates) if (!_serviceStates.TryGetValue(session.UserName, out state)) state = -1;
                root.Add(new XElement("PlanData", new XAttribute("PlanName", (string)plan["UserName"]),
                    state < 0 ? new object[] { new XAttribute("Result", "4"), "未购买软件，无权查看云端计划数据" }
                              : new object[] { new XAttribute("Result", "1"), Base64(plan), DiggInfo(plan) }));
            }
            return root;
        }

        private static string Base64(JToken plan)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes((string)plan["Content"]));
        }

        private static XElement DiggInfo(JToken plan)
        {
            return new XElement("UserDiggInfo",
                new[] { "UserName", "PublishTime", "Times", "Hit", "AdCost", "Price", "Summary", "Title" }.Select(n => new XAttribute(n, (string)plan[n])),
                new XAttribute("PlanDataHashCode", H(Base64(plan))));
        }
        #endregion
    }
}
