/*
 * Shows one CSInfo entry, which arrives through the static App.CSInfo field rather than through
 * navigation parameters. The entry becomes the page's DataContext on Loaded. The app bar button
 * goes back.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using TrainSelectApp.Model;

namespace TrainSelectApp.Views.RoadCS
{
    public partial class RoadCSDetail : PhoneApplicationPage
    {

         //数据上下文
        CSInfo CSInfo;

        public RoadCSDetail()
        {
            InitializeComponent();

            
            this.Loaded += new RoutedEventHandler(RoadCSDetail_Loaded);

        }

        void RoadCSDetail_Loaded(object sender, RoutedEventArgs e)
        {
            // When App.CSInfo is null, no DataContext is set and the bindings show nothing, so the
            // field must be filled before navigating here.
            if (App.CSInfo != null)
            {
                CSInfo = App.CSInfo;
                this.DataContext = CSInfo;
            }
        }

        /// <summary>
        /// Returns to the page this one was opened from.
        /// </summary>
        private void ApplicationBarIconButton_Click(object sender, EventArgs e)
        {
            //退出
            NavigationService.GoBack();
        }
    }
}
