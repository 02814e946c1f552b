/*
 * Popup form that takes a train number and hands it to the TrainByID page given at construction.
 * Both buttons close the popup first. Confirm then calls the page only when a network is
 * available.
 */
using System;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using TrainSelectApp.Views.TrainID;

namespace TrainSelectApp.UserControls
{
    public partial class ByIDControl : UserControl
    {
        TrainByID trainByID;

        public ByIDControl(TrainByID _trainByID)
        {
            InitializeComponent();
            trainByID = _trainByID;
        }

        #region 底部按钮
        private void btnTrue_Click(object sender, RoutedEventArgs e)
        {
            PopupManager.CloseMeAsPopup(this);
            // With no network only a message box appears, and since the popup is already closed
            // the user must reopen it to try again.
            if (NetworkInterface.GetIsNetworkAvailable())
            {
                trainByID.GetDataByTrainID(TrainIDTextBox.Text.Trim());
            }
            else
            {
                MessageBox.Show("当前网络不可用");
            }
        }
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            PopupManager.CloseMeAsPopup(this);
        }
        #endregion
    }
}
