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
             // DataContext is taken from TrainInfo once, on Loaded, so setting TrainInfo after the
             // control has loaded does not rebind it.
             this.DataContext = TrainInfo;
        }

        TrainInfo trainInfo;

        public TrainInfo TrainInfo
        {
            get { return trainInfo; }
            set { trainInfo = value; }
        }
        
    }
}
