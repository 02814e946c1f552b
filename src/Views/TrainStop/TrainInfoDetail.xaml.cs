using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using TrainSelectApp.Model;

namespace TrainSelectApp.Views.TrainStop
{
    public partial class TrainInfoDetail : PhoneApplicationPage
    {
        private TrainSelectApp.Model.TrainInfo trainInfo;

        public TrainInfoDetail()
        {
            InitializeComponent();
            // The train comes from the app-wide App.TrainInfo, read once at construction. The
            // previous page must set it before navigating here.
            trainInfo = App.TrainInfo;

            this.Loaded += new RoutedEventHandler(TrainInfoDetail_Loaded);
            this.BackKeyPress += new EventHandler<System.ComponentModel.CancelEventArgs>(TrainInfoDetail_BackKeyPress);
        }

        /// <summary>
        /// Marks the return as not a first navigation before going back, so the previous page can
        /// tell it is being revisited. The key is cancelled, so the phone does not go back again.
        /// </summary>
        private void TrainInfoDetail_BackKeyPress(object sender, System.ComponentModel.CancelEventArgs e)
        {
            App.IsFirstNav = false;
            e.Cancel = true;
            NavigationService.GoBack();
        }

        private void TrainInfoDetail_Loaded(object sender, RoutedEventArgs e)
        {
            // The header control and the page bindings both show the same TrainInfo instance.
            trainInfoControl.TrainInfo = trainInfo;
            DataContext = trainInfo;
        }
    }
}
