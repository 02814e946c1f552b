/*
 * Provides the pop-up form for searching trains by start and end station. The parent TrainByStopZD
 * page is passed in and kept. On load, the control opens a database context and fills both
 * auto-complete boxes with every saved station name. When the user confirms, the form needs both
 * boxes to hold text after trimming. It then closes itself, checks that a network is available,
 * and passes the two trimmed names back to the parent's GetDataByStop. Cancel only closes the
 * pop-up.
 */
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using TrainSelectApp.Model;
using TrainSelectApp.Views.TrainStop;

namespace TrainSelectApp.UserControls
{
    public partial class ByStopZDControl : UserControl
    {

         //数据库上下文
        TrainDataContext DB;
        //父控件实例共享
        TrainByStopZD StopZD;


        /// <summary>
        /// The parent reference is stored here so the confirm handler can call back into the page.
        /// The database work waits for Loaded rather than running in the constructor.
        /// </summary>
        public ByStopZDControl(TrainByStopZD _stopZD)
        {
            InitializeComponent();
            this.StopZD = _stopZD;
            this.Loaded+=new RoutedEventHandler(ByStopZDControl_Loaded);
        }

        #region ByStop页面载入 加载数据库 加载站点智能提示
        void ByStopZDControl_Loaded(object sender, RoutedEventArgs e)
        {
            //初始化数据库上下文
            DB = new TrainDataContext(TrainDataContext.connStr);

            //绑定智能提示数据
            LoadAutoStopName();
        }

        /// <summary>
        /// 绑定智能提示数据
        /// </summary>
        void LoadAutoStopName()
        { 
            // ToList reads every StopInfo row into memory at once; these rows are the station
            // names put in the database on first launch.
            var result= (from c in DB.StopInfos
                         select c).ToList();

            // Both boxes share one list instance, so start and end suggestions always come from
            // the same set of stations.
            AutoStartText.ItemsSource = result;
            AutoStopText.ItemsSource = result;
        }
        #endregion

        /// <summary>
        /// 确认按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnTrue_Click(object sender, RoutedEventArgs e)
        {
            //判断
            if (!string.IsNullOrEmpty(AutoStartText.Text.Trim()) && !string.IsNullOrEmpty(AutoStopText.Text.Trim()))
            {

                //关闭窗体
                PopupManager.CloseMeAsPopup(this);

                //检查网络
                if (NetworkInterface.GetIsNetworkAvailable())
                {
                    //调用父控件
                    StopZD.GetDataByStop(AutoStartText.Text.Trim(), AutoStopText.Text.Trim());
                }
                else
                {
                    // The pop-up has already been closed by this point, so the search ends with
                    // only this message and nothing is passed to the parent.
                    MessageBox.Show("当前网络不可用");
                }

            }
        }

        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closes without reading either box and without calling the parent.
            PopupManager.CloseMeAsPopup(this);
        }
    }
}
