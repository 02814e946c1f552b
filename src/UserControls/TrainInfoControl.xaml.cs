using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using TrainSelectApp.Model;

namespace TrainSelectApp.UserControls
{
    public partial class TrainInfoControl : UserControl
    {
        public TrainInfoControl()
        {
            InitializeComponent();
            Loaded += new RoutedEventHandler(TrainInfoControl_Loaded);
        }

        void TrainInfoControl_Loaded(object sender, RoutedEventArgs e)
        {
             // DataContext is taken from TrainInfo on Loaded; the TrainInfo setter rebinds it when
             // a train is set after the control has loaded.
             this.DataContext = TrainInfo;
        }

        TrainInfo trainInfo;

        public TrainInfo TrainInfo
        {
            get { return trainInfo; }
            set { trainInfo = value; this.DataContext = value; }
        }
        
    }
}
