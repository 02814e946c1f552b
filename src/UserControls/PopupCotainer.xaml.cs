/*
 * Shows a control over a phone page: Show puts it in PopupChild, opens a new Popup that holds this
 * container and hooks the page's back key, whose handler calls Close to shut the popup and unhook
 * itself.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Microsoft.Phone.Controls;

namespace TrainSelectApp.UserControls
{
    /// <summary>
    /// 弹出容器
    /// 把查询控件放进 PopupChild 并以 Popup 显示在页面之上
    /// </summary>
    public partial class PopupCotainer : UserControl
    {
        //弹出层
        private Popup popup;
        //所在页面
        private PhoneApplicationPage page;

        public PopupCotainer(PhoneApplicationPage _page)
        {
            InitializeComponent();
            page = _page;
        }

        #region 显示与关闭
        /// <summary>
        /// 显示弹出控件
        /// </summary>
        public void Show(FrameworkElement control)
        {
            PopupChild.Children.Add(control);
            popup = new Popup();
            popup.Child = this;
            popup.IsOpen = true;
            //离开页面时一并关闭
            page.BackKeyPress += new EventHandler<CancelEventArgs>(Page_BackKeyPress);
        }

        /// <summary>
        /// 关闭弹出控件
        /// </summary>
        public void Close()
        {
            popup.IsOpen = false;
            // A new delegate for the same method and instance compares equal, so this removes the
            // handler that Show added.
            page.BackKeyPress -= new EventHandler<CancelEventArgs>(Page_BackKeyPress);
        }

        void Page_BackKeyPress(object sender, CancelEventArgs e)
        {
            // e.Cancel stays unset, so the page's usual back-key handling still goes ahead after
            // the popup closes.
            Close();
        }
        #endregion
    }
}
