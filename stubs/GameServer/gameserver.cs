// Stand-in for KillMonster's ranking server, which can't be had here: a plain server on 127.0.0.1 that keeps the
// scores it is sent in memory and answers net's requests (login, top lists, version) from them.
// dotnet run --project stubs/GameServer -- PORT [VERSION URL]
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

public class gameserver
{
    private class Score
    {
        public string name;
        public int score;
        public string country;
        public DateTime time;
    }

    public string version = Application.version;
    public string url = "";
    public Func<DateTime> now = () => DateTime.UtcNow;
    private readonly List<Score> scores = new List<Score>();
    private TcpListener listener;

    public static void Main(string[] args)
    {
        gameserver server = new gameserver();
        if (args.Length > 2)
        {
            server.version = args[1];
            server.url = args[2];
        }
        Console.WriteLine("KillMonster ranking server stand-in on 127.0.0.1:" + server.Start(int.Parse(args[0])));
        Thread.Sleep(Timeout.Infinite);
    }

    // Port 0 takes a free one; returns the port it listens on.
    public int Start(int port)
    {
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
        return ((IPEndPoint)listener.LocalEndpoint).Port;
    }

    public void Stop()
    {
        listener.Stop();
    }

    // One request per connection, answered the same way, then closed.
    private void Serve()
    {
        while (true)
        {
            TcpClient client;
            try
            {
                client = listener.AcceptTcpClient();
            }
            catch (SocketException)
            {
                return; // stopped
            }
            using (client)
            {
                try
                {
                    NetworkStream stream = client.GetStream();
                    net.Write(stream, string.Join(packet.split_replace, Answer(net.Read(stream))) + packet.end_replace);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }
            }
        }
    }

    public string[] Answer(string[] req)
    {
        switch ((packet.Cmd)int.Parse(req[0]))
        {
            case packet.Cmd._LOGIN_REQ:
                Score score = new Score { name = req[1], score = int.Parse(req[2]), country = req[3], time = now() };
                List<Score> day = Top(1), week = Top(7);
                scores.Add(score);
                return new[] { Top(1).IndexOf(score), Top(7).IndexOf(score), day.Count > 0 ? day[0].score : 0, week.Count > 0 ? week[0].score : 0 }
                    .Select(n => n.ToString()).ToArray();
            case packet.Cmd._TOP_REQ:
                return Top(req[1] == "day" ? 1 : req[1] == "week" ? 7 : 30)
                    .Select((s, i) => (i + 1) + "," + s.score + "," + s.name + "," + s.country).ToArray();
            default:
                return new[] { version, url };
        }
    }

    // The period's scores, best first, at most 50.
    private List<Score> Top(int days)
    {
        DateTime from = now().AddDays(-days);
        return scores.Where(s => s.time > from).OrderByDescending(s => s.score).Take(50).ToList();
    }
}
