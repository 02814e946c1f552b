/*
 * Tells whether a train seat number is a window seat. Tapping the text box's action icon parses
 * the entry and writes a verdict to ResultText. A non-number clears the result and shows a prompt,
 * and numbers outside 1 to 118 are reported as invalid.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;

namespace TrainSelectApp.Views.TrainNum
{
    public partial class TrainByNum : PhoneApplicationPage
    {
        public TrainByNum()
        {
            InitializeComponent();
        }

        #region 车票窗口是否临窗
        private void NumText_ActionIconTapped(object sender, EventArgs e)
        {
            IsWindows();
        }
        private void IsWindows()
        {
            int getNum;
            if (int.TryParse(NumText.Text, out getNum))
            {
                Debug.WriteLine(getNum.ToString());
                if (getNum > 0 && getNum <= 118)
                {
                    // Seats 1, 4, 114 and 118 are window seats without further checks.
                    if (getNum == 1 || getNum == 4 || getNum == 114 || getNum == 118)
                    {
                        ResultText.Text = "恭喜您,您查询的座位临窗!";
                    }
                    else
                    {
                        if (getNum > 4 || getNum < 114)
                        {
                            // Other seats follow a cycle of five counted from seat 4. A remainder
                            // of 1 means a window on the two-seat side, 0 means a window on the
                            // three-seat side, and any other remainder means no window. For
                            // example, seat 10 gives (10-4)%5 = 1, seat 9 gives 0, and seat 7
                            // gives 3.
                            if ((getNum - 4) % 5 == 1)
                            {
                                ResultText.Text = "恭喜您,您查询的座位两座临窗!";
                            }
                            else if ((getNum - 4) % 5 == 0)
                            {
                                ResultText.Text = "恭喜您,您查询的座位三座临窗!";
                            }
                            else
                            {
                                ResultText.Text = "很遗憾,您查询的座位不临窗!";
                            }
                        }
                    }
                }
                else
                {
                    ResultText.Text = "对不起,您输入的座位号不正确!";
                }
            }
            else
            {
                ResultText.Text = "";
                MessageBox.Show("请输入您的座位号!");
            }
        }
        #endregion
    }
}
