/*
 * Looks up one train by its code. The page opens a search popup when it loads and again from its
 * app bar button. GetDataByTrainID builds a query URL and starts an asynchronous download while
 * the loading bar shows. The completion handler parses the XML, picks the L-numbered element whose
 * code contains the requested train number, and turns it into TrainInfo objects with ticket prices
 * and a numbered stop list; the first of these feeds the info control and the stop list. The
 * TrainID and MarkByID fields carry state from the request to the handler, which is why the
 * request sets TrainID first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Microsoft.Phone.Controls;
using System.Xml.Linq;
using TrainSelectApp.Model;

namespace TrainSelectApp.Views.TrainID
{
    public partial class TrainByID : PhoneApplicationPage, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for ResultByTrainID; each successful response replaces it with a new
        /// object through the property, so bindings get one notification per response.
        /// </summary>
        ResultInfo resultByTrainID = new ResultInfo();
        /// <summary>
        /// The upper-cased train number from the last request. It is matched with Contains against
        /// each candidate's code, so "k1235" matches a code "K1234/K1235".
        /// </summary>
        string TrainID = string.Empty;
        /// <summary>
        /// This index is reset on each response, so when nothing matches, L0 is used.
        /// </summary>
        int MarkByID = 0;

        public TrainByID()
        {
            InitializeComponent();
            // Subscribed in the constructor so the search popup appears every time the page loads;
            // unlike the stop page, there is no first-navigation check.
            Loaded += new RoutedEventHandler(TrainByID_Loaded);
        }

        void TrainByID_Loaded(object sender, RoutedEventArgs e)
        {
            UserControls.PopupCotainer container = new UserControls.PopupCotainer(this);
            container.Show(new UserControls.ByIDControl(this));
        }

        /// <summary>
        /// Notifies only when a different object is assigned. The handler assigns the new object
        /// first and then fills Total and TrainInfos through the field, which raises no further
        /// notification.
        /// </summary>
        public ResultInfo ResultByTrainID
        {
            get { return resultByTrainID; }
            set
            {
                if (resultByTrainID != value)
                {
                    resultByTrainID = value;
                    NotifyProperty("ResultByTrainID");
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
        /// The URL takes trainID exactly as given, without encoding; only the stored copy used for
        /// matching is upper-cased. A null trainID throws at ToUpper after the URL is built but
        /// before any request starts.
        /// </summary>
        public void GetDataByTrainID(string trainID)
        {
            string requestUrl = string.Format(@"http://train.api.qunar.com/checi.jsp?checi={0}", trainID);
            this.TrainID = trainID.ToUpper();
            RequestTrainInfo(requestUrl);
        }

        /// <summary>
        /// Each call creates a new WebClient, so two quick searches each run their own handler, and
        /// whichever reply finishes last overwrites the screen.
        /// </summary>
        private void RequestTrainInfo(string requestUrl)
        {
            LoadingBar.Visibility = Visibility.Visible;
            ResultText.Visibility = Visibility.Collapsed;
            ContentPanel.Visibility = System.Windows.Visibility.Collapsed;

            WebClient client = new WebClient();
            client.DownloadStringCompleted += new DownloadStringCompletedEventHandler(client_DownloadStringCompleted);
            client.DownloadStringAsync(new Uri(requestUrl, UriKind.Absolute));
        }

        void client_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            if (e.Error == null)
            {
                XElement root;
                // The UI is changed on the dispatcher thread. Parsing is done before that; a body
                // that is not XML, such as an error page, shows the no-result text.
                try
                {
                    root = XElement.Parse(e.Result.Trim());
                }
                catch (System.Xml.XmlException)
                {
                    mainPivot.Visibility = Visibility.Collapsed;
                    LoadingBar.Visibility = Visibility.Collapsed;
                    ResultText.Visibility = Visibility.Visible;
                    ContentPanel.Visibility = System.Windows.Visibility.Collapsed;
                    return;
                }
                this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        ResultByTrainID = new ResultInfo();
                        // Total must be present and must be an integer, or int.Parse throws. This
                        // runs inside the dispatched action, so the XmlException catch above does
                        // not cover it.
                        resultByTrainID.Total = int.Parse(root.Element("total").Value);
                        if (resultByTrainID.Total > 0)
                        {
                            resultByTrainID.TrainInfos = new List<TrainInfo>();
                            MarkByID = 0;
                            // Scans L0 to L(Total-1) for the first code that contains TrainID. For
                            // example, with Total 3 and only the code of L2 containing "K1235",
                            // MarkByID becomes 2. If an L element is missing, markElement is null
                            // and the next line throws.
                            for (int i = 0; i < resultByTrainID.Total; i++)
                            {
                                XElement markElement = root.Element("L" + i.ToString());

                                if (markElement.Element("code").Value.Contains(TrainID))
                                {
                                    MarkByID = i;
                                    break;
                                }
                            }

                            // Descendants finds every L{MarkByID} element at any depth, so
                            // TrainInfos gets one entry for each such element.
                            foreach (XElement train in root.Descendants("L" + MarkByID.ToString()))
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
                                // If there are several ticket elements, the prices of the last one
                                // win; with none, TicketInfo keeps its default values.
                                foreach (XElement ticketInfo in train.Descendants("ticket"))
                                {
                                    oneTrain.TicketInfo.YingZuo = ticketInfo.Element("yingzuo").Value;
                                    oneTrain.TicketInfo.RuanZuo = ticketInfo.Element("ruanzuo").Value;
                                    oneTrain.TicketInfo.YingWoShang = ticketInfo.Element("yingwoshang").Value;
                                    oneTrain.TicketInfo.YingWoZhong = ticketInfo.Element("yingwozhong").Value;
                                    oneTrain.TicketInfo.YingWoXia = ticketInfo.Element("yingwoxia").Value;
                                    oneTrain.TicketInfo.RuanWoShang = ticketInfo.Element("ruanwoshang").Value;
                                    oneTrain.TicketInfo.RuanWoXia = ticketInfo.Element("ruanwoxia").Value;
                                }

                                oneTrain.StopDetails = new List<StopDetail>();

                                // Reads R0 through R(stops+1). With stops "3" that is R0 to R4,
                                // which gives five StopDetail entries with StopID 1 to 5.
                                // StopCount is parsed again on every pass.
                                for (int j = 0; j < int.Parse(oneTrain.StopCount) + 2; j++)
                                {
                                    XElement stopinfo = train.Element("R" + j.ToString());
                                    StopDetail oneStop = new StopDetail();
                                    oneStop.StopID = j + 1;
                                    oneStop.City = stopinfo.Element("city").Value;
                                    oneStop.StartTime = stopinfo.Element("startT").Value;
                                    oneStop.StopTime = stopinfo.Element("stopT").Value;
                                    oneStop.MileCount = stopinfo.Element("mile").Value;
                                    oneStop.TimeCount = stopinfo.Element("time").Value;
                                    oneTrain.StopDetails.Add(oneStop);
                                }

                                resultByTrainID.TrainInfos.Add(oneTrain);
                            }

                            mainPivot.Visibility = Visibility.Visible;
                            LoadingBar.Visibility = Visibility.Collapsed;
                            ResultText.Visibility = Visibility.Collapsed;
                            ContentPanel.Visibility = Visibility.Visible;
                            // Only the first parsed train is displayed, even when Descendants
                            // returned more than one.
                            trainInfoControl.TrainInfo = resultByTrainID.TrainInfos[0];
                            listStops.ItemsSource = resultByTrainID.TrainInfos[0].StopDetails;
                        }
                        else
                        {
                            // A total of zero or less shows the no-result text.
                            mainPivot.Visibility = Visibility.Collapsed;
                            LoadingBar.Visibility = Visibility.Collapsed;
                            ResultText.Visibility = Visibility.Visible;
                            ContentPanel.Visibility = System.Windows.Visibility.Collapsed;
                        }
                    }));
            }
            else
            {
                mainPivot.Visibility = Visibility.Collapsed;
                LoadingBar.Visibility = Visibility.Collapsed;
                ResultText.Visibility = Visibility.Visible;
                ContentPanel.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        #region Event Handlers

        /// <summary>
        /// Opens the same search popup again, so another train can be looked up on this page.
        /// </summary>
        private void ApplicationBarIconButton_Click(object sender, EventArgs e)
        {
            UserControls.PopupCotainer container = new UserControls.PopupCotainer(this);
            container.Show(new UserControls.ByIDControl(this));
        }

        #endregion
    }
}
