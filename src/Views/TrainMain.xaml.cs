/*
 * Runs the main hub page. Each tile tap goes to a feature page by relative URI. On Loaded, the
 * page builds a three-entry "more" list. Tapping an entry compares the tapped panel's Tag text
 * with those entry names and then opens the store review, an email draft, or the About page. The
 * only shared state touched here is App.IsFirstNav, which the stop-search tile sets before
 * navigating.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Collections.Generic;
using Microsoft.Phone.Tasks;

namespace TrainSelectApp.Views
{
    public partial class TrainMain : PhoneApplicationPage
    {
        public TrainMain()
        {
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(TrainMain_Loaded);
        }

        /// <summary>
        /// This runs each time Loaded fires and replaces ItemsSource with a new list of the same
        /// three entries.
        /// </summary>
        void TrainMain_Loaded(object sender, RoutedEventArgs e)
        {
            List<MoreItem> dataSource = new List<MoreItem>();
            // Each ItemName string must match a case label in StackPanel_Tap exactly; if one is
            // changed without the other, tapping that entry does nothing.
            dataSource.Add(new MoreItem() { IconUrl = "/Images/pinfen.png", ItemName = "给本应用打分" });
            dataSource.Add(new MoreItem() { IconUrl = "/Images/pinlun.png", ItemName = "反馈意见" });
            dataSource.Add(new MoreItem() { IconUrl = "/Images/about.png", ItemName = "关于" });

            listMore.ItemsSource = dataSource;

        }



        //按车次查询
        private void HubTile_Tap_TrainCode(object sender, System.Windows.Input.GestureEventArgs e)
        {
            //跳转
            this.NavigationService.Navigate(new Uri("/Views/TrainID/TrainByID.xaml", UriKind.Relative));
        }

        //途经车站
        private void HubTile_Tap_Stop(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // Only this tile resets the shared App.IsFirstNav flag to true before navigating.
            App.IsFirstNav = true;
            this.NavigationService.Navigate(new Uri("/Views/TrainStop/TrainByStopZD.xaml", UriKind.Relative));
        }

        //中转
        private void HubTile_Tap_ZhongZhuan(object sender, System.Windows.Input.GestureEventArgs e)
        {
            this.NavigationService.Navigate(new Uri("/Views/TrainMiddle/TrainByMiddle.xaml", UriKind.Relative));
        }

        //靠窗
        private void HubTile_Tap_KaoChuang(object sender, System.Windows.Input.GestureEventArgs e)
        {
            this.NavigationService.Navigate(new Uri("/Views/TrainNum/TrainByNum.xaml", UriKind.Relative));
        }

        //常识
        private void HubTile_Tap_Changshi(object sender, System.Windows.Input.GestureEventArgs e)
        {
            this.NavigationService.Navigate(new Uri("/Views/RoadCS/RoadCSList.xaml", UriKind.Relative));
        }

        /// <summary>
        /// 更多跳转
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StackPanel_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // A tap is ignored while the list has no selected item.
            if (listMore.SelectedItem != null)
            {
                // The action is chosen by the tapped panel's Tag text, not by the selected item,
                // so the two can differ.
                string sr = ((sender as StackPanel).Tag).ToString();
                switch (sr)
                {

                        //打分
                    case "给本应用打分":
                        //无线市场打分
                        MarketplaceReviewTask market = new MarketplaceReviewTask();
                        market.Show();
                        break;
                        //电子邮箱
                    case "反馈意见":
                        // Any exception from building or showing the email draft is caught and its
                        // message is shown instead.
                        try
                        {
                            EmailComposeTask email =new  EmailComposeTask();
                            //初始化作者信息
                            email.Subject = "微疯列车助手 意见反馈";
                            email.To = "feedback@mail.example";
                            email.Show();
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                        }
                        break;

                        //关于
                    case "关于":
                        //导航
                        this.NavigationService.Navigate(new Uri("/Views/About.xaml", UriKind.Relative));

                        // Tag text that matches none of the three labels falls through the switch
                        // with no action.
                        break;
                }
            }
        }
       
    }
}
