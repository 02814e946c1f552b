// Stand-in for the web train API that TrainSelectApp calls (checi.jsp, stationNonstop.jsp,
// testSolution.jsp): every answer is computed from timetable.txt, in the forms the app parses.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;

namespace TrainApi
{
    public class Stop
    {
        public string Station;
        public int? Arrival, Departure; // minutes from 00:00 of the origin's day
        public int Km;
    }

    public class Train
    {
        public string Code, Style;
        public List<Stop> Stops = new List<Stop>();

        public int Leaves(int i) { return Stops[i].Departure ?? Stops[i].Arrival.Value; }
        public int Reaches(int i) { return Stops[i].Arrival ?? Stops[i].Departure.Value; }
    }

    public static class TrainApiServer
    {
        /// <summary>Yuan per km for each class; trains coded G or D cost twice as much.</summary>
        private static readonly (string Name, double Rate)[] Classes =
        {
            ("yingzuo", 0.06), ("ruanzuo", 0.095), ("yingwoshang", 0.1), ("yingwozhong", 0.105),
            ("yingwoxia", 0.11), ("ruanwoshang", 0.16), ("ruanwoxia", 0.17)
        };

        public static void Main(string[] args)
        {
            Create(args.Length > 0 ? args[0] : "http://127.0.0.1:5080").Run();
        }

        public static WebApplication Create(string url)
        {
            List<Train> trains = Load(Path.Combine(AppContext.BaseDirectory, "timetable.txt"));
            WebApplicationBuilder builder = WebApplication.CreateBuilder();
            builder.WebHost.UseUrls(url);
            WebApplication app = builder.Build();
            app.MapGet("/checi.jsp", (string checi) => Xml(ByCode(trains, checi ?? "")));
            app.MapGet("/stationNonstop.jsp", (string chufa, string daoda, int? start, int? num) =>
                Xml(Between(trains, chufa ?? "", daoda ?? "", start ?? 0, num ?? 50)));
            app.MapGet("/testSolution.jsp", (string station1, string station2) =>
                Results.Text(Transfers(trains, station1 ?? "", station2 ?? ""), "text/plain; charset=utf-8"));
            return app;
        }

        public static List<Train> Load(string path)
        {
            List<Train> trains = new List<Train>();
            foreach (string line in File.ReadLines(path).Where(l => l.Trim().Length > 0 && !l.StartsWith("#")))
            {
                string[] f = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (!char.IsWhiteSpace(line[0])) { trains.Add(new Train { Code = f[0], Style = f[1] }); continue; }
                Train train = trains.Last();
                Stop stop = new Stop { Station = f[0], Arrival = Clock(f[1]), Departure = Clock(f[2]), Km = int.Parse(f[3]) };
                int last = train.Stops.Count == 0 ? 0 : train.Leaves(train.Stops.Count - 1);
                while (stop.Arrival < last) stop.Arrival += 1440;
                while (stop.Departure < (stop.Arrival ?? last)) stop.Departure += 1440;
                train.Stops.Add(stop);
            }
            return trains;
        }

        private static int? Clock(string text)
        {
            if (text == "-") return null;
            string[] hm = text.Split(':');
            return int.Parse(hm[0]) * 60 + int.Parse(hm[1]);
        }

        private static string Time(int minutes) { return minutes / 60 + ":" + (minutes % 60).ToString("00"); }

        private static string Clock(int minutes) { return (minutes / 60 % 24).ToString("00") + ":" + (minutes % 60).ToString("00"); }

        private static double Fare(Train train, int km, double rate)
        {
            return Math.Round(km * rate * ("GD".Contains(train.Code[0]) ? 2 : 1), 1);
        }

        private static string Money(double fare) { return fare.ToString("0.0", CultureInfo.InvariantCulture); }

        private static IResult Xml(XElement root)
        {
            return Results.Text(root.ToString(SaveOptions.DisableFormatting), "text/xml; charset=utf-8");
        }

        /// <summary>A train's facts between stops a and b, as both XML answers give them.</summary>
        private static List<XElement> Facts(Train train, int a, int b)
        {
            int km = train.Stops[b].Km - train.Stops[a].Km;
            return new List<XElement>
            {
                new XElement("code", train.Code), new XElement("startS", train.Stops[a].Station),
                new XElement("stopS", train.Stops[b].Station), new XElement("style", train.Style),
                new XElement("stops", b - a - 1), new XElement("startT", Clock(train.Leaves(a))),
                new XElement("stopT", Clock(train.Reaches(b))), new XElement("mile", km),
                new XElement("time", Time(train.Reaches(b) - train.Leaves(a))),
                new XElement("ticket", Classes.Select(c => new XElement(c.Name, Money(Fare(train, km, c.Rate)))))
            };
        }

        /// <summary>checi.jsp: trains whose code contains the text, each with every stop.</summary>
        public static XElement ByCode(List<Train> trains, string code)
        {
            List<Train> found = code.Length == 0 ? new List<Train>() : trains.Where(t => t.Code.Contains(code, StringComparison.OrdinalIgnoreCase)).ToList();
            XElement root = new XElement("trains", new XElement("total", found.Count));
            for (int i = 0; i < found.Count; i++)
            {
                Train t = found[i];
                XElement train = new XElement("L" + i, Facts(t, 0, t.Stops.Count - 1));
                for (int j = 0; j < t.Stops.Count; j++)
                    train.Add(new XElement("R" + j, new XElement("city", t.Stops[j].Station),
                        new XElement("startT", t.Stops[j].Departure.HasValue ? Clock(t.Leaves(j)) : "-"),
                        new XElement("stopT", t.Stops[j].Arrival.HasValue ? Clock(t.Reaches(j)) : "-"),
                        new XElement("mile", t.Stops[j].Km), new XElement("time", j == 0 ? "0" : Time(t.Reaches(j) - t.Leaves(0)))));
                root.Add(train);
            }
            return root;
        }

        /// <summary>Boarding and alighting stops of the trains that call at a station that fits from, then at one that fits to.</summary>
        private static IEnumerable<(Train Train, int A, int B)> Rides(IEnumerable<Train> trains, Func<string, bool> from, Func<string, bool> to)
        {
            foreach (Train t in trains)
                for (int a = 0; a < t.Stops.Count; a++)
                    for (int b = a + 1; b < t.Stops.Count; b++)
                        if (from(t.Stops[a].Station) && to(t.Stops[b].Station)) yield return (t, a, b);
        }

        /// <summary>stationNonstop.jsp: trains from one station to a later one, by distance.</summary>
        public static XElement Between(List<Train> trains, string from, string to, int start, int num)
        {
            var found = Rides(trains, s => from.Length > 0 && s.Contains(from), s => to.Length > 0 && s.Contains(to)).OrderBy(r => r.Train.Stops[r.B].Km - r.Train.Stops[r.A].Km).Skip(start).Take(num).ToList();
            XElement root = new XElement("trains");
            if (found.Count == 0) return root;
            root.Add(new XElement("total", found.Count));
            for (int i = 0; i < found.Count; i++)
            {
                Train t = found[i].Train;
                string xy = string.Concat(t.Stops.Select((s, n) => string.Join(",", n, t.Code, s.Km, s.Station, Time(t.Reaches(n) - t.Leaves(0)),
                    s.Departure.HasValue ? Clock(t.Leaves(n)) : "-", s.Arrival.HasValue ? Clock(t.Reaches(n)) : "-") + ";"));
                root.Add(new XElement("D" + i, Facts(t, found[i].A, found[i].B), new XElement("xyString", xy)));
            }
            return root;
        }

        /// <summary>testSolution.jsp: one-change plans, the second train leaving after the first arrives (trains run daily).</summary>
        public static string Transfers(List<Train> trains, string origin, string destination)
        {
            var plans = (from first in Rides(trains, s => origin.Length > 0 && s.Contains(origin), s => true)
                         let change = first.Train.Stops[first.B].Station
                         from second in Rides(trains.Where(t => t != first.Train), s => s == change, s => destination.Length > 0 && s.Contains(destination))
                         let wait = ((second.Train.Leaves(second.A) - first.Train.Reaches(first.B)) % 1440 + 1440) % 1440
                         let km1 = first.Train.Stops[first.B].Km - first.Train.Stops[first.A].Km
                         let km2 = second.Train.Stops[second.B].Km - second.Train.Stops[second.A].Km
                         select (Codes: first.Train.Code + "-" + second.Train.Code,
                             Stations: first.Train.Stops[first.A].Station + "-" + change + "-" + second.Train.Stops[second.B].Station,
                             Km: km1 + km2,
                             Minutes: first.Train.Reaches(first.B) - first.Train.Leaves(first.A) + (wait == 0 ? 1440 : wait)
                                 + second.Train.Reaches(second.B) - second.Train.Leaves(second.A),
                             Price: Fare(first.Train, km1, Classes[0].Rate) + Fare(second.Train, km2, Classes[0].Rate))).ToList();
            if (plans.Count == 0) return "没有换乘方案";
            Func<IEnumerable<(string Codes, string Stations, int Km, int Minutes, double Price)>, string> lines = section => string.Concat(section.Take(5).Select(p =>
                "换乘车次：" + p.Codes + ",乘车站：" + p.Stations + ",换乘次数：1.0,换乘里程：" + p.Km + ",换乘时间：" + Time(p.Minutes)
                + ",换乘票价：" + Money(p.Price) + "<br />\r\n"));
            return "距离最短：<br />\r\n" + lines(plans.OrderBy(p => p.Km))
                + "时间最短：<br />\r\n" + lines(plans.OrderBy(p => p.Minutes))
                + "报价最短：<br />\r\n" + lines(plans.OrderBy(p => p.Price));
        }
    }
}
