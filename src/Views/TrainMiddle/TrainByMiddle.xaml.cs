/*
 * Searches for transfer routes between two stations and shows them in three lists: shortest
 * distance, shortest time and lowest price. On each Loaded event, and from the app bar button, it
 * opens a ByMiddleControl popup, which calls GetMiddle with the chosen stations. GetMiddle shows
 * the loading bar and downloads a plain-text reply asynchronously. The completion handler cuts the
 * reply into its three sections, and StrToModel turns each plan into a MiddleInfo added to that
 * section's list. The page is its own DataContext, and replacing a collection raises
 * PropertyChanged so bindings switch to it.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using TrainSelectApp.Model;
using TrainSelectApp.UserControls;

namespace TrainSelectApp.Views.TrainMiddle
{
    public partial class TrainByMiddle : PhoneApplicationPage, INotifyPropertyChanged
    {
        /// <summary>
        /// Each of the three lists is replaced by a new empty collection on every successful reply
        /// and then filled item by item. The setter notifies only when a different instance is
        /// assigned.
        /// </summary>
        private ObservableCollection<MiddleInfo> middleRanges = new ObservableCollection<MiddleInfo>();
        public ObservableCollection<MiddleInfo> MiddleRanges
        {
            get
            {
                return middleRanges;
            }
            set
            {
                if (middleRanges != value)
                {
                    middleRanges = value;
                    NotifyProperty("MiddleRanges");
                }
            }
        }

        private ObservableCollection<MiddleInfo> middleTimes = new ObservableCollection<MiddleInfo>();
        public ObservableCollection<MiddleInfo> MiddleTimes
        {
            get
            {
                return middleTimes;
            }
            set
            {
                if (middleTimes != value)
                {
                    middleTimes = value;
                    NotifyProperty("MiddleTimes");
                }
            }
        }

        private ObservableCollection<MiddleInfo> middlePrices = new ObservableCollection<MiddleInfo>();
        public ObservableCollection<MiddleInfo> MiddlePrices
        {
            get
            {
                return middlePrices;
            }
            set
            {
                if (middlePrices != value)
                {
                    middlePrices = value;
                    NotifyProperty("MiddlePrices");
                }
            }
        }

        public TrainByMiddle()
        {
            InitializeComponent();
            // Bindings in the page resolve against the page itself, which is why the three lists
            // are public properties with change notification.
            this.DataContext = this;

            this.Loaded += new RoutedEventHandler(TrainByMiddle_Loaded);
        }

        /// <summary>
        /// The station popup opens on every Loaded event, so the page always starts by asking for
        /// stations.
        /// </summary>
        private void TrainByMiddle_Loaded(object sender, RoutedEventArgs e)
        {
            PopupCotainer popup = new PopupCotainer(this);
            popup.Show(new ByMiddleControl(this));
        }

        private void ApplicationBarIconButton_Click(object sender, EventArgs e)
        {
            PopupCotainer popup = new PopupCotainer(this);
            popup.Show(new ByMiddleControl(this));
        }

        /// <summary>
        /// Only the loading bar stays visible until the reply handler sets the three areas again. A
        /// new WebClient is created per call, each with its own completion handler.
        /// </summary>
        public void GetMiddle(string firststation, string endstation)
        {
            LoadingBar.Visibility = Visibility.Visible;
            ResultText.Visibility = Visibility.Collapsed;
            ContentPanel.Visibility = Visibility.Collapsed;

            string netUrl = string.Format("http://train.api.qunar.com/testSolution.jsp?station1={0}&station2={1}", firststation, endstation);
            Uri url = new Uri(netUrl, UriKind.Absolute);
            WebClient client = new WebClient();
            client.DownloadStringCompleted += new DownloadStringCompletedEventHandler(client_DownloadStringCompleted);
            client.DownloadStringAsync(url);
        }

        void client_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            // A failed download and a reply without plans end the same way: loading bar hidden,
            // ResultText shown, lists hidden.
            if (e.Error == null)
            {
                int length = e.Result.Length;
                // Replies of 40 characters or fewer, or without the three section headings (such as
                // an error page), are taken as carrying no plans.
                if (length > 40 && e.Result.Contains("距离最短：") && e.Result.Contains("时间最短：") && e.Result.Contains("报价最短："))
                {
                    // Each of the three section headings becomes the single marker '短', so the
                    // split gives the text before the first heading, then the distance, time and
                    // price sections; the headings checked above make indexes 1 to 3 exist.
                    string result = e.Result.Replace("<br />", "").Replace("\r\n", "").Replace("距离最短：", "短")
                        .Replace("时间最短：", "短").Replace("报价最短：", "短").Replace("qunar->", "");
                    string[] strArr = result.Split('短');
                    // Fresh collections are assigned before parsing, so entries from an earlier
                    // search are dropped.
                    MiddleRanges = new ObservableCollection<MiddleInfo>();
                    MiddleTimes = new ObservableCollection<MiddleInfo>();
                    MiddlePrices = new ObservableCollection<MiddleInfo>();
                    StrToModel(strArr[1], MiddleType.ShortRange);
                    StrToModel(strArr[2], MiddleType.ShortTime);
                    StrToModel(strArr[3], MiddleType.ShortPrice);

                    // The lists are revealed here, while their items are added through dispatcher
                    // calls queued by StrToModel.
                    LoadingBar.Visibility = Visibility.Collapsed;
                    ResultText.Visibility = Visibility.Collapsed;
                    ContentPanel.Visibility = Visibility.Visible;
                }
                else
                {
                    LoadingBar.Visibility = Visibility.Collapsed;
                    ResultText.Visibility = Visibility.Visible;
                    ContentPanel.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                LoadingBar.Visibility = Visibility.Collapsed;
                ResultText.Visibility = Visibility.Visible;
                ContentPanel.Visibility = Visibility.Collapsed;
            }
        }
        private void StrToModel(string Str, MiddleType Type)
        {
            // Each plan in a section starts with the label 换乘车次, which becomes '$' for splitting.
            // Part 0 is the text before the first label, so the loop starts at 1. For example, a
            // section with two plans splits into three parts, and parts 1 and 2 become entries.
            string[] strArr = Str.Replace("换乘车次", "$").Split('$');
            for (int i = 1; i < strArr.Length; i++)
            {
                //基础数据
                string[] pArr = strArr[i].Split(',');
                //换乘车次号
                MiddleInfo info = new MiddleInfo();
                // A plan's comma-separated fields come in a fixed order: trains, transfer
                // stations, transfer count, distance, time, price. Each value is taken after the
                // full-width colon. The label was removed by the split, so the first field reads
                // like "：K1" and yields "K1". Fewer than six fields, or a field without the colon,
                // throws. The transfer count keeps only the digits before '.', so "1.0" gives 1.
                info.TrainCodes = pArr[0].Split('：')[1];
                //换乘车站
                info.TrainStops = pArr[1].Split('：')[1];
                //换乘次数
                info.ChangeCount = int.Parse(pArr[2].Split('：')[1].Split('.')[0]);
                //换乘里程
                info.Range = pArr[3].Split('：')[1];
                //换乘时间
                info.Time = pArr[4].Split('：')[1];
                //换乘票价
                if (pArr[5].Split('：')[1] == "2.147483647E9")
                {
                    // This exact reply text is shown as 不详 (unknown) instead of a price.
                    info.Money = "不详";
                }
                else
                {
                    // Keeps only the text before the decimal point, so "120.5" becomes "120".
                    info.Money = pArr[5].Split('：')[1].Split('.')[0];
                }

                // info is declared inside the loop, so each queued call adds its own entry. The
                // switch picks the list for the section being parsed, and any other type adds
                // nothing.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    switch (Type)
                    {
                        case MiddleType.ShortRange:
                            this.MiddleRanges.Add(info);
                            break;
                        case MiddleType.ShortTime:
                            this.MiddleTimes.Add(info);
                            break;
                        case MiddleType.ShortPrice:
                            this.MiddlePrices.Add(info);
                            break;
                        default:
                            break;
                    }

                }));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged only when a handler is attached.
        /// </summary>
        private void NotifyProperty(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
