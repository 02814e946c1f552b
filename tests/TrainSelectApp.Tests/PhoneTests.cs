/*
 * Runs the app on the phone emulator without the train API, checking the main page's tiles, the
 * seeded tips database, the window-seat rule, the more menu and the time converter. Start also
 * serves ApiTests: each call gets a new phone on a new store folder under the temp directory
 * unless a store path is given. The assembly attribute disables parallel test runs for the whole
 * test assembly, so the tests run one at a time.
 */
using System;
using System.IO;
using PhoneEmulator;
using TrainSelectApp.Converters;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TrainSelectApp.Tests
{
    /// <summary>The jobs that need no train API, run on the emulator's phone as a user would.</summary>
    public class PhoneTests
    {
        /// <summary>Starts the app on a fresh isolated store.</summary>
        internal static Phone Start(out string screen, string store = null)
        {
            Phone phone = new Phone();
            // The "N" format gives a hyphen-free GUID, so each call gets its own folder name.
            screen = phone.Start(store ?? Path.Combine(Path.GetTempPath(), "TrainSelectApp-" + Guid.NewGuid().ToString("N")));
            return phone;
        }

        [Fact]
        public void FirstLaunchSeedsTheDatabaseAndALaterLaunchKeepsIt()
        {
            // Both launches share this store, so the second one opens the data that the first one
            // created.
            string store = Path.Combine(Path.GetTempPath(), "TrainSelectApp-" + Guid.NewGuid().ToString("N"));
            for (int launch = 0; launch < 2; launch++)
            {
                Phone phone = Start(out _, store);
                string tips = phone.Run("tap 乘车常识");
                // Seeing #4 and no #5 means the tip list has exactly five entries and was not
                // seeded a second time.
                Assert.Contains("#4 禁止携带的物品", tips);
                Assert.DoesNotContain("#5", tips);
                phone.Run("back");
                phone.Run("tap 站站查询");
                // The autocomplete field is on the fourth line of the screen, index 3 after the
                // split.
                Assert.EndsWith("[AutoStartText: 北] → 北京", phone.Run("type AutoStartText 北").Split('\n')[3].TrimEnd());
                // The phone is closed before the next launch opens the same store.
                phone.Close();
            }
        }

        [Fact]
        public void EachTileOpensItsPageAndBackReturnsToTheMainPage()
        {
            Phone phone = Start(out string main);
            Assert.StartsWith("== TrainMain ==", main);
            Assert.Contains("#2 关于", main);
            string[][] tiles = { new[] { "车次查询", "TrainByID" }, new[] { "站站查询", "TrainByStopZD" }, new[] { "中转查询", "TrainByMiddle" },
                                 new[] { "临窗查询", "TrainByNum" }, new[] { "乘车常识", "RoadCSList" } };
            foreach (string[] tile in tiles)
            {
                Assert.StartsWith("== " + tile[1] + " ==", phone.Run("tap " + tile[0]));
                Assert.Equal(main, phone.Run("back"));
            }
            // Back on the main page closes the app, not another page.
            phone.Run("back");
            Assert.True(phone.IsClosed);
        }

        [Fact]
        public void WindowSeatRuleGivesEachAnswer()
        {
            Phone phone = Start(out _);
            phone.Run("tap 临窗查询");
            // Each pair is a seat number and its expected message; 200 and 0 both get the
            // wrong-number message.
            string[][] seats = { new[] { "1", "恭喜您,您查询的座位临窗!" }, new[] { "9", "恭喜您,您查询的座位三座临窗!" },
                                 new[] { "10", "恭喜您,您查询的座位两座临窗!" }, new[] { "7", "很遗憾,您查询的座位不临窗!" },
                                 new[] { "200", "对不起,您输入的座位号不正确!" }, new[] { "0", "对不起,您输入的座位号不正确!" } };
            foreach (string[] seat in seats)
            {
                phone.Run("type NumText " + seat[0]);
                Assert.Contains("  " + seat[1] + "\n", phone.Run("icon NumText"));
            }
            // Non-numeric input gets the enter-your-seat-number prompt instead of the wrong-number
            // message.
            phone.Run("type NumText abc");
            string message = phone.Run("icon NumText");
            Assert.Contains("!! 请输入您的座位号!", message);
            Assert.DoesNotContain("不正确", message);
        }

        [Fact]
        public void TimeToStringConverterShowsHoursAndMinutes()
        {
            TimeToStringConverter converter = new TimeToStringConverter();
            // 150 minutes is 2×60+30, giving 2时30分; 120 is 2×60 with no remainder, so the minutes
            // part is dropped.
            Assert.Equal("2时30分", converter.Convert("150", typeof(string), "0", null));
            Assert.Equal("2时", converter.Convert("120", typeof(string), "0", null));
        }

        [Fact]
        public void TipsListOpensATipAndTheAppBarGoesBack()
        {
            Phone phone = Start(out _);
            string list = phone.Run("tap 乘车常识");
            Assert.Contains("#1 随身携带物品", list);
            // Picking index 1 opens the second tip, 随身携带物品.
            string detail = phone.Run("pick listCS 1");
            Assert.StartsWith("== RoadCSDetail ==", detail);
            Assert.Contains("随身携带物品", detail);
            Assert.Contains("每位成人旅客可免费携带物品20千克", detail);
            Assert.Equal(list, phone.Run("tap 返回"));
        }

        [Fact]
        public void MoreMenuRatesSendsFeedbackAndShowsAbout()
        {
            Phone phone = Start(out string main);
            // The three more-menu items at indexes 0, 1 and 2 start a store review, start a
            // feedback email and open the About page.
            Assert.Contains("!! MarketplaceReviewTask", phone.Run("pick listMore 0"));
            Assert.Contains("!! EmailComposeTask: To feedback@mail.example, Subject 微疯列车助手 意见反馈", phone.Run("pick listMore 1"));
            string about = phone.Run("pick listMore 2");
            Assert.StartsWith("== About ==", about);
            Assert.Contains("-- app bar: (返回)", about);
            Assert.Equal(main, phone.Run("tap 返回"));
        }
    }
}
