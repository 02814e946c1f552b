using System.Diagnostics;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using TrainSelectApp.Model;
using System.Xml.Linq;
using System.Data.Linq;
using System.Windows.Resources;

namespace TrainSelectApp
{
    public partial class App : Application
    {

        #region 静态共享资源

        /// <summary>
        /// 共享实体数据类型
        /// </summary>
        public static TrainInfo TrainInfo;

        /// <summary>
        /// The tip passed to RoadCSDetail, which reads it on Loaded.
        /// </summary>
        public static CSInfo CSInfo;

        /// <summary>
        /// 是否第一次导航
        /// </summary>
        public static bool IsFirstNav = true;

        #endregion

        /// <summary>
        /// Provides easy access to the root frame of the Phone Application.
        /// </summary>
        /// <returns>The root frame of the Phone Application.</returns>
        public PhoneApplicationFrame RootFrame { get; private set; }

        /// <summary>
        /// Constructor for the Application object.
        /// </summary>
        public App()
        {
            // Global handler for uncaught exceptions. 
            UnhandledException += Application_UnhandledException;

            // Standard Silverlight initialization
            InitializeComponent();


            // Phone-specific initialization
            InitializePhoneApplication();

            // Frame counters and disabled idle detection apply only while a debugger is attached.
            if (Debugger.IsAttached)
            {
                // Display the current frame rate counters.
                Application.Current.Host.Settings.EnableFrameRateCounter = true;

                // Prevent the screen from turning off while under the debugger by disabling
                // the application's idle detection.
                // Caution:- Use this under debug mode only. Application that disables user idle detection will continue to run
                // and consume battery power when the user is not using the phone.
                PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Disabled;
            }

        }

        #region 程序数据库第一次加载
        /// <summary>
        /// 程序启动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Application_Launching(object sender, LaunchingEventArgs e)
        {
            //配置本地数据库 并且初始化数据
            DataBaseLoad();
        }

        /// <summary>
        /// 初始化数据库
        /// </summary>
        private void DataBaseLoad()
        {
            //数据数据库
            using (TrainDataContext DB = new TrainDataContext(TrainDataContext.connStr))
            {
                //检查数据库是否能连接
                if (!DB.DatabaseExists())
                {
                    //创建数据库
                    DB.CreateDatabase();

                    //读取xml列车车次站点名称
                    XElement station = XElement.Load("Files/StopName.xml");
                    // Seeding runs only when the database file does not exist yet, so changes to
                    // the bundled XML reach only a newly created database.
                    if (station != null)
                    {
                        //循环读取站点名称
                        foreach (XElement item in station.Descendants("StopName"))
                        {
                            // Every StopName element, at any depth, becomes one row. Nothing is
                            // written until the single SubmitChanges below.
                            StopInfo stop=new StopInfo();
                            stop.StopName=item.Value;
                            //保存数据
                            DB.StopInfos.InsertOnSubmit(stop);

                        }
                    }

                    //读取乘车常识
                    XElement roadCS = XElement.Load("Files/RoadCS.xml");
                    // Stations and tips are queued together and written by one SubmitChanges, so
                    // an exception before that call writes no rows, though the empty database has
                    // already been created.
                    if (roadCS != null)
                    {
                        //循环读取常识
                        foreach (XElement item in roadCS.Descendants("CS"))
                        {
                            CSInfo cs = new CSInfo();
                            // Element returns null for a missing child, so a CS entry lacking
                            // CSID, CSName or CSContent throws NullReferenceException here.
                            cs.CSID = item.Element("CSID").Value;
                            cs.CSName = item.Element("CSName").Value;
                            cs.CSContent = item.Element("CSContent").Value;
                            //保存数据
                            DB.CSInfos.InsertOnSubmit(cs);

                        }
                    }

                    
                    //保存更改
                    DB.SubmitChanges();
                }




            }
        }

        #endregion

        // Code to execute when the application is activated (brought to foreground)
        // This code will not execute when the application is first launched
        private void Application_Activated(object sender, ActivatedEventArgs e)
        {

        }

        // Code to execute when the application is deactivated (sent to background)
        // This code will not execute when the application is closing
        private void Application_Deactivated(object sender, DeactivatedEventArgs e)
        {
        }

        // Code to execute when the application is closing (eg, user hit Back)
        // This code will not execute when the application is deactivated
        private void Application_Closing(object sender, ClosingEventArgs e)
        {
        }

        // Code to execute if a navigation fails
        private void RootFrame_NavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            if (Debugger.IsAttached)
            {
                // A navigation has failed; break into the debugger
                Debugger.Break();
            }
        }

        // Code to execute on Unhandled Exceptions
        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            // Without a debugger e.Handled stays false, so the exception is not swallowed and the
            // runtime ends the app.
            if (Debugger.IsAttached)
            {
                // An unhandled exception has occurred; break into the debugger
                Debugger.Break();
            }
        }

        #region Phone application initialization

        // Avoid double-initialization
        private bool phoneApplicationInitialized = false;

        // Do not add any additional code to this method
        private void InitializePhoneApplication()
        {
            // Guards against a second call building another frame and attaching its handlers
            // twice.
            if (phoneApplicationInitialized)
                return;

            // Create the frame but don't set it as RootVisual yet; this allows the splash
            // screen to remain active until the application is ready to render.
            RootFrame = new PhoneApplicationFrame();
            // This handler unhooks itself after the first Navigated, so RootVisual is assigned
            // only once.
            RootFrame.Navigated += CompleteInitializePhoneApplication;

            // Handle navigation failures
            RootFrame.NavigationFailed += RootFrame_NavigationFailed;

            // Ensure we don't initialize again
            phoneApplicationInitialized = true;
        }

        // Do not add any additional code to this method
        private void CompleteInitializePhoneApplication(object sender, NavigationEventArgs e)
        {
            // Set the root visual to allow the application to render
            if (RootVisual != RootFrame)
                RootVisual = RootFrame;

            // Remove this handler since it is no longer needed
            RootFrame.Navigated -= CompleteInitializePhoneApplication;
        }

        #endregion
    }
}
