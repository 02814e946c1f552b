/*
 * Lists direct trains between two stations. GetDataByStop shows the loading bar and downloads a
 * query with fixed paging values start=0 and num=50. The completion handler parses the XML, turns
 * each D-numbered element into a TrainInfo with whole-number ticket prices and a stop list cut
 * from a delimited string, and binds the list to listTrains. A network error, a body that does not
 * parse or an empty root shows the result message instead. Tapping a train stores it in
 * App.TrainInfo and navigates to the detail page.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Phone.Controls;
using System.Windows.Threading;
using System.Xml.Linq;
using TrainSelectApp.UserControls;
using TrainSelectApp.Model;

namespace TrainSelectApp.Views.TrainStop
{
    public partial class TrainByStopZD : PhoneApplicationPage, INotifyPropertyChanged
    {
        /// <summary>
        /// One ResultInfo is reused for every response and only its Total and TrainInfos are
        /// overwritten, so this page never calls the ResultByStop setter or raises its
        /// notification.
        /// </summary>
        ResultInfo resultByStop = new ResultInfo();

        public TrainByStopZD()
        {
            InitializeComponent();
            // Makes the page its own binding source, so XAML bindings can reach ResultByStop.
            DataContext = this;
            Loaded += new RoutedEventHandler(TrainByStopZD_Loaded);
        }

        void TrainByStopZD_Loaded(object sender, RoutedEventArgs e)
        {
            // The search popup opens on its own only when App.IsFirstNav is true; otherwise the
            // app bar button opens it.
            if (App.IsFirstNav)
            {
                PopupCotainer container = new PopupCotainer(this);
                container.Show(new UserControls.ByStopZDControl(this));
            }

        }

        public ResultInfo ResultByStop
        {
            get { return resultByStop; }
            set
            {
                if (resultByStop != value)
                {
                    resultByStop = value;
                    NotifyProperty("ResultByStop");
                }
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyProperty(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        /// <summary>
        /// Station names go into the query string unencoded. The other parameters are fixed,
        /// including distance ordering and paging from 0 with 50 items.
        /// </summary>
        public void GetDataByStop(string startStop, string stopStop)
        {
            LoadingBar.Visibility = Visibility.Visible;
            ResultText.Visibility = Visibility.Collapsed;
            ContentPanel.Visibility = System.Windows.Visibility.Collapsed;

            Uri requestUri = new Uri(string.Format(@"http://train.api.qunar.com/stationNonstop.jsp?chufa={0}&daoda={1}&orderStyle=distance&fcheci=1&fchepiao=6&fchezhan=13&start=0&num=50",
                startStop, stopStop));

            WebClient client = new WebClient();
            client.DownloadStringCompleted += new DownloadStringCompletedEventHandler(client_DownloadStringCompleted);
            client.DownloadStringAsync(requestUri);
        }

        void client_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            if (e.Error == null)
            {
                // The response is expected to be XML; a body that does not parse, such as an error
                // page, shows the result message.
                XElement results;
                try
                {
                    // Unlike the by-train page, the body is not trimmed before parsing.
                    results = XElement.Parse(e.Result);
                }
                catch (System.Xml.XmlException)
                {
                    LoadingBar.Visibility = Visibility.Collapsed;
                    ResultText.Visibility = Visibility.Visible;
                    ContentPanel.Visibility = System.Windows.Visibility.Collapsed;
                    return;
                }
                // Counts every child node of the root, text included, so only a root with no
                // children at all takes the empty branch. A root whose total is 0 still goes on,
                // runs no loop passes and shows an empty list.
                int resultCount = results.Nodes().Count();
                if (resultCount > 0)
                {
                    resultByStop.Total = int.Parse(results.Element("total").Value);
                    resultByStop.TrainInfos = new List<TrainInfo>();

                    // Walks D0 to D(Total-1). A missing D element gives no matches from
                    // Descendants, so it is skipped rather than throwing.
                    for (int i = 0; i < resultByStop.Total; i++)
                    {
                        foreach (XElement train in results.Descendants("D" + i.ToString()))
                        {
                            TrainInfo oneTrain = new TrainInfo();
                            oneTrain.Code = train.Element("code").Value;
                            oneTrain.StartStop = train.Element("startS").Value;
                            oneTrain.StopStop = train.Element("stopS").Value;
                            oneTrain.Style = train.Element("style").Value;
                            oneTrain.StopCount = train.Element("stops").Value;
                            oneTrain.StartTime = train.Element("startT").Value;
                            oneTrain.StopTime = train.Element("stopT").Value;
                            oneTrain.TotalRoad = train.Element("mile").Value;
                            oneTrain.TotalTime = train.Element("time").Value;

                            oneTrain.TicketInfo = new TicketInfo();

                            foreach (XElement ticketInfo in train.Descendants("ticket"))
                            {
                                // Split('.')[0] keeps only the part before the first dot, so
                                // "120.5" becomes "120", and a value without a dot stays
                                // unchanged.
                                oneTrain.TicketInfo.YingZuo = ticketInfo.Element("yingzuo").Value.Split('.')[0];
                                oneTrain.TicketInfo.RuanZuo = ticketInfo.Element("ruanzuo").Value.Split('.')[0];
                                oneTrain.TicketInfo.YingWoShang = ticketInfo.Element("yingwoshang").Value.Split('.')[0];
                                oneTrain.TicketInfo.YingWoZhong = ticketInfo.Element("yingwozhong").Value.Split('.')[0];
                                oneTrain.TicketInfo.YingWoXia = ticketInfo.Element("yingwoxia").Value.Split('.')[0];
                                oneTrain.TicketInfo.RuanWoShang = ticketInfo.Element("ruanwoshang").Value.Split('.')[0];
                                oneTrain.TicketInfo.RuanWoXia = ticketInfo.Element("ruanwoxia").Value.Split('.')[0];
                            }

                            oneTrain.StopDetails = new List<StopDetail>();
                            // xyString holds stops separated by ';'. Each stop is a comma list,
                            // and fields 3, 5 and 6 are read from it as city, start time and stop
                            // time. The loop skips the last segment: "a;b;c;" splits into four
                            // parts and gives three stops. A segment with fewer than seven fields
                            // throws. MileCount and TimeCount are left unset here.
                            var xy = train.Element("xyString").Value.Split(';');
                            for (int j = 0; j < xy.Length - 1; j++)
                            {
                                StopDetail oneStop = new StopDetail();
                                oneStop.StopID = j + 1;
                                oneStop.City = xy[j].Split(',')[3];
                                oneStop.StartTime = xy[j].Split(',')[5];
                                oneStop.StopTime = xy[j].Split(',')[6];
                                oneTrain.StopDetails.Add(oneStop);
                            }
                            resultByStop.TrainInfos.Add(oneTrain);
                        }
                    }
                    // The list is assigned directly to ItemsSource rather than through the
                    // ResultByStop binding.
                    listTrains.ItemsSource = resultByStop.TrainInfos;
                    LoadingBar.Visibility = Visibility.Collapsed;
                    ResultText.Visibility = Visibility.Collapsed;
                    ContentPanel.Visibility = Visibility.Visible;
                }
                else
                {
                    // Reached when the root element has no child nodes.
                    LoadingBar.Visibility = Visibility.Collapsed;
                    ResultText.Visibility = Visibility.Visible;
                    ContentPanel.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
            else
            {
                LoadingBar.Visibility = Visibility.Collapsed;
                ResultText.Visibility = Visibility.Visible;
                ContentPanel.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        #region Event Handlers

        private void ApplicationBarIconButton_Click(object sender, EventArgs e)
        {
            PopupCotainer container = new PopupCotainer(this);
            container.Show(new UserControls.ByStopZDControl(this));
        }

        /// <summary>
        /// Hands the selected train to the next page through the static App.TrainInfo, then
        /// navigates; nothing happens when no item is selected.
        /// </summary>
        private void Grid_Tap_Deatil(object sender, System.Windows.Input.GestureEventArgs e)
        {
            if (listTrains.SelectedItem != null)
            {
                App.TrainInfo = listTrains.SelectedItem as TrainInfo;
                this.NavigationService.Navigate(new Uri("/Views/TrainStop/TrainInfoDetail.xaml", UriKind.Relative));
            }
        }

        #endregion
    }
}
