using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using TrainSelectApp.Model;
using System.Windows.Threading;

namespace TrainSelectApp.Views.RoadCS
{
    public partial class RoadCSList : PhoneApplicationPage
    {
        private List<CSInfo> CSInfos;
        private TrainDataContext DB;

        /// <summary>
        /// Every 50 ms one tip is added, so the list fills in gradually instead of all at once.
        /// </summary>
        private DispatcherTimer timer = new DispatcherTimer()
        {
            Interval = TimeSpan.FromSeconds(0.05)
        };
        private int MarkI = 0;

        public RoadCSList()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(RoadCSList_Loaded);
        }

        private void RoadCSList_Loaded(object sender, RoutedEventArgs e)
        {
            DB = new TrainDataContext(TrainDataContext.connStr);
            LoadRoadCS();
            // The tips are read into CSInfos, so the context is released before the next load.
            DB.Dispose();
        }

        /// <summary>
        /// Gets the road CS.
        /// </summary>
        private void LoadRoadCS()
        {
            // Reads the whole table, then empties the list before the timer starts refilling it.
            CSInfos = (from c in DB.CSInfos select c).ToList();

            listCS.Items.Clear();
            // The index is reset and the handler is detached before it is attached again. Loaded
            // can fire more than once, and a second subscription would add each item twice per
            // tick.
            MarkI = 0;
            timer.Tick -= new EventHandler(timer_Tick);
            timer.Tick += new EventHandler(timer_Tick);
            timer.Start();
        }
        void timer_Tick(object sender, EventArgs e)
        {
            // Once every item has been added, the index goes back to 0 and the timer stops. An
            // empty table stops it on the first tick.
            if (MarkI < CSInfos.Count)
            {
                listCS.Items.Add(CSInfos[MarkI]);
                MarkI++;
            }
            else
            {
                MarkI = 0;
                timer.Stop();
            }
        }
        private void TextBlock_Tap(object sender, GestureEventArgs e)
        {
            // Relies on the tap selecting the row first. With no selection the tap does nothing.
            if (listCS.SelectedItem != null)
            {
                // The detail page reads the chosen tip from App.CSInfo, so it is set before
                // navigating.
                App.CSInfo = listCS.SelectedItem as CSInfo;
                NavigationService.Navigate(new Uri("/Views/RoadCS/RoadCSDetail.xaml", UriKind.Relative));
            }
        }
    }
}
