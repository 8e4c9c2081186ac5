/*
 * Talks to the ranking server over TCP, one connection per request: Login and GetTop start
 * coroutines that build a request, pass it to Request and hand the parsed reply to a callback.
 * Request connects to host and port, Write sends the text through packet.Pack, and Read takes
 * everything until the server closes, unpacks it and splits it into fields. GetTop caches rows in
 * toprank's lists and refetches a list only after an hour.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Text;

public class net : MonoBehaviour
{
    #region [Properties]
    public static net instance  = null;

    // 排行榜伺服器, 由場景設定
    public string host;
    public int port;
    #endregion

    #region [Event]
    private void Awake()
    {
        instance = this;
    }
    #endregion

    #region [Method]
    // 結束一局: 送出分數, 回傳日/週排名及送出前的日/週最高分
    public void Login(int score, string name, Action<int, int, int, int[]> callback)
    {
        StartCoroutine(_Login(score, name, callback));
    }

    private IEnumerator _Login(int score, string name, Action<int, int, int, int[]> callback)
    {
        // The blocking request runs on a later frame's step, not inside the caller.
        yield return null;
        string country = RegionInfo.CurrentRegion.TwoLetterISORegionName;
        string[] reply = Request(new packet.Login_req().BuildLogin(name, score.ToString(), country));
        // Needs at least four reply fields; with fewer this throws and the callback never runs.
        callback(score, int.Parse(reply[0]), int.Parse(reply[1]), new int[] { int.Parse(reply[2]), int.Parse(reply[3]) });
    }

    // 排行榜 type: day, week, month; 一小時內用已取得的資料 (hourly update每小時更新)
    public void GetTop(string type, Action<string> callback)
    {
        StartCoroutine(_GetTop(type, callback));
    }

    private IEnumerator _GetTop(string type, Action<string> callback)
    {
        yield return null;
        toprank top = toprank.instance;
        string gettime = type == "day" ? top.TopDayGetTime : type == "week" ? top.TopWeekGetTime : top.TopMonthGetTime;
        // Fetch times are stored as tick strings; for example, a list fetched 30 minutes ago is
        // served from the cache.
        if (DateTime.Now.Ticks - long.Parse(gettime) >= TimeSpan.TicksPerHour)
        {
            string[] rows = Request((int)packet.Cmd._TOP_REQ + packet.split_replace + type + packet.end_replace);
            List<toprank.TopData> list = type == "day" ? top.TopDay : type == "week" ? top.TopWeek : top.TopMonth;
            // New rows replace the old list instead of being added to it.
            list.Clear();
            foreach (string row in rows)
            {
                List<string> data = PacketSplit(row, ",");
                // Each row is split on commas into no, score, name and country, in that order.
                list.Add(new toprank.TopData { no = data[0], score = data[1], name = data[2], country = data[3] });
            }
            gettime = DateTime.Now.Ticks.ToString();
            if (type == "day")
            {
                top.TopDayGetTime = gettime;
            }
            else if (type == "week")
            {
                top.TopWeekGetTime = gettime;
            }
            else
            {
                top.TopMonthGetTime = gettime;
            }
        }
        // Only the type is passed; the caller reads the rows from toprank.
        callback(type);
    }

    // 新版本通知, 關閉後前往商店
    public IEnumerator GetNewVersion()
    {
        yield return null;
        string[] reply = Request((int)packet.Cmd._VERSION_REQ + packet.end_replace);
        // Any mismatch, older or newer, shows the notice.
        if (reply[0] != Application.version)
        {
            string url = reply[1];
            MessagePanel.instance.Show("New Version新版本 " + reply[0] + "\nClose to update關閉後更新", () => Application.OpenURL(url));
        }
    }

    public List<string> PacketSplit(string source, string separator)
    {
        return new List<string>(source.Split(separator));
    }

    // 一次連線一個請求, 一個回應
    private string[] Request(string req)
    {
        using (TcpClient client = new TcpClient(host, port))
        {
            NetworkStream stream = client.GetStream();
            Write(stream, req);
            return Read(stream);
        }
    }

    // 以packet.Pack加密送出, 再關閉送出方向
    public static void Write(NetworkStream stream, string msg)
    {
        byte[] data = Encoding.UTF8.GetBytes(packet.Pack(msg, true));
        stream.Write(data, 0, data.Length);
        // Shutting the send side marks the end of the request while the receive side stays open
        // for Read.
        stream.Socket.Shutdown(SocketShutdown.Send);
    }

    // 讀到對方關閉為止, 解密後回傳packet.end_replace之前以packet.split_replace分開的欄位
    public static string[] Read(NetworkStream stream)
    {
        string msg = packet.Pack(new StreamReader(stream, Encoding.UTF8).ReadToEnd());
        // Without the end mark, IndexOf gives -1 and Substring throws.
        msg = msg.Substring(0, msg.IndexOf(packet.end_replace));
        // An empty body yields no fields rather than one empty string, so an empty ranking clears
        // the list instead of adding a bad row.
        return msg.Length == 0 ? new string[0] : msg.Split(packet.split_replace);
    }
    #endregion
}
