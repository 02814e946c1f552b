/*
 * Runs the app on the phone emulator against a train API replacement and checks the screens that
 * its train-by-code, station-to-station and transfer searches produce. The static constructor
 * starts the replacement on a free loopback port and points the process-wide default web proxy at
 * it, so the app's web requests reach it. The process-wide default web proxy is shared, and the
 * assembly attribute in PhoneTests disables test parallelization. OnErrorPage briefly moves that
 * proxy to a server that answers every request with an HTML page, then moves it back.
 */
using System;
using System.Linq;
using System.Net;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using PhoneEmulator;
using TrainApi;
using Xunit;

namespace TrainSelectApp.Tests
{
    /// <summary>The jobs that call the train API, with its replacement on a free loopback port as the proxy.</summary>
    public class ApiTests
    {
        /// <summary>
        /// One replacement server serves every test in the class for the life of the process.
        /// </summary>
        private static readonly WebApplication Api;

        static ApiTests()
        {
            // Port 0 lets the OS pick a free port; Urls holds the real address only after
            // StartAsync completes, hence the Wait before it is read.
            Api = TrainApiServer.Create("http://127.0.0.1:0");
            Api.StartAsync().Wait();
            WebRequest.DefaultWebProxy = new WebProxy(Api.Urls.First());
        }

        /// <summary>
        /// Each call gets a fresh phone on its own new store, then taps a main-page tile by its
        /// label.
        /// </summary>
        private static Phone Open(string tile)
        {
            Phone phone = PhoneTests.Start(out _);
            phone.Run("tap " + tile);
            return phone;
        }

        /// <summary>
        /// The screen returned is the one shown after the confirm tap.
        /// </summary>
        private static string Search(Phone phone, string start, string stop)
        {
            phone.Run("type AutoStartText " + start);
            phone.Run("type AutoStopText " + stop);
            return phone.Run("tap 确定");
        }

        /// <summary>Runs a step with an HTML error page answering in place of the train API.</summary>
        private static string OnErrorPage(Func<string> step)
        {
            WebApplication errorPage = WebApplication.Create(new[] { "--urls", "http://127.0.0.1:0" });
            // No status code is set, so the reply keeps the default 200 and the app gets an HTML
            // body instead of an HTTP error.
            errorPage.Run(context => context.Response.WriteAsync("<html><body><h1>502 Bad Gateway</h1><hr></body></html>"));
            errorPage.StartAsync().Wait();
            WebRequest.DefaultWebProxy = new WebProxy(errorPage.Urls.First());
            try
            {
                return step();
            }
            finally
            {
                // The finally block restores the proxy even when the step throws, so later tests
                // still reach the replacement.
                WebRequest.DefaultWebProxy = new WebProxy(Api.Urls.First());
                errorPage.StopAsync().Wait();
            }
        }

        [Fact]
        public void TrainByCodeShowsItsFactsFaresAndStopsAndASecondSearchShowsTheNewTrain()
        {
            Phone phone = Open("车次查询");
            phone.Run("type TrainIDTextBox K");
            string k1 = phone.Run("tap 确定");
            // Confirming closes the input popup; the results screen no longer contains it.
            Assert.DoesNotContain("-- popup --", k1);
            foreach (string line in new[] { "<车次信息>", "    K1\n", "北京 → 上海 快速", "发车 08:00 到达 04:05", "历时 20时05分 里程 1687 公里 途经 4 站",
                                            "硬座 101.2 软座 160.3", "硬卧上 168.7 中 177.1 下 185.6", "软卧上 269.9 下 286.8",
                                            "<途经车站>", "#0 北京 - 08:00 0 0分", "#5 上海 04:05 - 1687 20时05分" })
                Assert.Contains(line, k1);
            // The app bar button reopens the popup for a new search.
            Assert.Contains("-- popup --", phone.Run("tap 查询"));
            // A lowercase code still finds T109, and the old K1 result must be gone from the new
            // screen.
            phone.Run("type TrainIDTextBox t109");
            string t109 = phone.Run("tap 确定");
            Assert.Contains("    T109\n", t109);
            Assert.Contains("历时 14时12分 里程 1463 公里", t109);
            Assert.Contains("#1 天津 20:51 20:55 137 1时18分", t109);
            Assert.DoesNotContain("K1", t109);
        }

        [Fact]
        public void TrainByCodeWithoutATrainShowsNoTrainAndCancelSendsNothing()
        {
            Phone phone = Open("车次查询");
            string cancelled = phone.Run("tap 取消");
            // Cancelling leaves only the page title and app bar; no result or message is added.
            Assert.Equal("== TrainByID ==\n-- app bar: (查询)\n", cancelled);
            // An unknown code and an empty code both end in the same no-train message.
            foreach (string code in new[] { "X9", "" })
            {
                phone.Run("tap 查询");
                phone.Run("type TrainIDTextBox " + code);
                Assert.Equal("== TrainByID ==\n  没有查询到车次信息\n-- app bar: (查询)\n", phone.Run("tap 确定"));
            }
            phone.Run("tap 查询");
            phone.Run("type TrainIDTextBox K1");
            // An HTML answer in place of the API gives the same message as a missing train.
            Assert.Equal("== TrainByID ==\n  没有查询到车次信息\n-- app bar: (查询)\n", OnErrorPage(() => phone.Run("tap 确定")));
        }

        [Fact]
        public void TrainsBetweenStationsListByDistanceOpenADetailAndOneBackReturns()
        {
            Phone phone = Open("站站查询");
            // Typing one character offers the completion shown after the arrow.
            Assert.Contains("[AutoStartText: 上] → 上海", phone.Run("type AutoStartText 上"));
            string list = Search(phone, "北京", "上海");
            // Each row shows index, code, both end stations, departure, arrival, duration and a
            // fare; T109's 87 matches the 硬座 87 on its detail page.
            Assert.Contains("  #0 G7 北京 上海 09:00 13:48 4时48分 158\n  #1 T109 北京 上海 19:33 09:45 14时12分 87\n  #2 K1 北京 上海 08:00 04:05 20时05分 101\n", list);
            string detail = phone.Run("pick listTrains 1");
            Assert.StartsWith("== TrainInfoDetail ==\n  T109\n", detail);
            Assert.Contains("硬座 87 软座 139", detail);
            // On this page the 天津 row puts 20:55 before 20:51, the reverse of that row on the
            // by-code screen.
            Assert.Contains("  #0 北京 19:33 -\n  #1 天津 20:55 20:51\n", detail);
            Assert.Contains("  #5 上海 - 09:45\n", detail);
            // Back must return the exact list screen, not a new search.
            Assert.Equal(list, phone.Run("back"));
        }

        [Fact]
        public void TrainsBetweenStationsKeepThePopupForABlankStation()
        {
            Phone phone = Open("站站查询");
            // A blank station keeps the popup open and shows no no-train message.
            string blank = Search(phone, "北京", "");
            Assert.Contains("-- popup --", blank);
            Assert.DoesNotContain("没有查询到列车", blank);
        }

        [Fact]
        public void TrainsBetweenStationsWithoutATrainShowNoTrain()
        {
            Phone phone = Open("站站查询");
            Assert.Equal("== TrainByStopZD ==\n  没有查询到列车\n-- app bar: (查询)\n", Search(phone, "上海", "北京"));
            Assert.Contains("-- popup --", phone.Run("tap 查询"));
            Assert.Equal("== TrainByStopZD ==\n  没有查询到列车\n-- app bar: (查询)\n", OnErrorPage(() => Search(phone, "北京", "上海")));
        }

        [Fact]
        public void TransferPlansFillTheThreePivotsInTheirOrder()
        {
            Phone phone = Open("中转查询");
            string plans = Search(phone, "天津", "杭州");
            // Distance order puts 1484 before 1485; price order reverses the same two plans,
            // because 98 is less than 116.
            Assert.Contains("<距离最短>\n    #0 T109-D3101 天津-南京-杭州 1 1484 14:45 116\n    #1 T109-D3101 天津-上海-杭州 1 1485 14:45 98\n", plans);
            Assert.Contains("<时间最短>\n    #0 T109-D3101 天津-南京-杭州 1 1484 14:45 116\n", plans);
            Assert.Contains("<报价最低>\n    #0 T109-D3101 天津-上海-杭州 1 1485 14:45 98\n    #1 T109-D3101 天津-南京-杭州 1 1484 14:45 116\n", plans);
        }

        [Fact]
        public void TransferWithoutAPlanShowsNoPlan()
        {
            Phone phone = Open("中转查询");
            Assert.Equal("== TrainByMiddle ==\n  没有查询到换乘方案\n-- app bar: (查询)\n", Search(phone, "广州", "北京"));
            phone.Run("tap 查询");
            Assert.Equal("== TrainByMiddle ==\n  没有查询到换乘方案\n-- app bar: (查询)\n", OnErrorPage(() => Search(phone, "天津", "杭州")));
        }
    }
}
