/*
 * Popup form for choosing a start and an end station and passing both to the owning TrainByMiddle
 * page. On load it opens the local database and fills both auto-complete boxes with the stored
 * stations. The confirm button acts only when both boxes hold non-blank text. It then closes the
 * popup and, if a network is available, asks the page to search.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using TrainSelectApp.Model;
using TrainSelectApp.Views.TrainMiddle;

namespace TrainSelectApp.UserControls
{
    public partial class ByMiddleControl : UserControl
    {
        private TrainDataContext DB;
        TrainByMiddle ByMiddle;

        public ByMiddleControl(TrainByMiddle _byMiddle)
        {
            InitializeComponent();
            ByMiddle = _byMiddle;
            this.Loaded += new RoutedEventHandler(ByMiddleControl_Loaded);
        }

        private void ByMiddleControl_Loaded(object sender, RoutedEventArgs e)
        {
            DB = new TrainDataContext(TrainDataContext.connStr);
            LoadAutoStopName();
        }

        /// <summary>
        /// 加载车站内容
        /// </summary>
        private void LoadAutoStopName()
        {
            // One list, read once from the StopInfos table, is the suggestion source for both
            // boxes.
            List<StopInfo> stopInfos = (from c in DB.StopInfos select c).ToList();
            AutoStartText.ItemsSource = stopInfos;
            AutoStopText.ItemsSource = stopInfos;
        }
        private void btnTrue_Click(object sender, RoutedEventArgs e)
        {
            // If either box is blank after trimming, nothing happens and the popup stays open, so
            // the user can finish the input.
            if (!string.IsNullOrEmpty(AutoStartText.Text.Trim()) && !string.IsNullOrEmpty(AutoStopText.Text.Trim()))
            {
                PopupManager.CloseMeAsPopup(this);
                if (NetworkInterface.GetIsNetworkAvailable())
                {
                    ByMiddle.GetMiddle(AutoStartText.Text.Trim(), AutoStopText.Text.Trim());
                }
                else
                {
                    MessageBox.Show("当前网络不可用");
                }
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            PopupManager.CloseMeAsPopup(this);
        }
    }
}
