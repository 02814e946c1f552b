/*
 * Formats a bound value as a Chinese hours-and-minutes label for one-way WPF bindings, with the
 * converter parameter choosing between "H:M" text and a whole number of minutes.
 */
using System;
using System.Linq;
using System.Windows.Data;

namespace TrainSelectApp.Converters
{
    public class TimeToStringConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Parameter 1 treats the value as colon-separated text such as "3:15", shown as
            // "3时15分"; any other number treats it as integer minutes.
            if (int.Parse(parameter.ToString())==1)
            {
                if (value.ToString()!="0")
                {
                    string[] s = value.ToString().Split(':');
                    return s[0] + "时" + s[1] + "分";
                }
                else {
                    return "0分";
                }
            }
            else
            {
                // Whole hours plus the remaining minutes as hundredths; for example, 150 minutes
                // gives 2.3, shown as "2时30分", and 120 minutes gives 2, shown as "2时".
                double t = int.Parse(value.ToString()) / 60 + int.Parse(value.ToString()) % 60 / 100.0;
                if (t.ToString().Contains("."))
                {
                    // Two decimals keep the leading zero, so 125 minutes, held as 2.05, becomes
                    // "2时05分".
                    string[] s = t.ToString("0.00").Split('.');
                    return s[0] + "时"+s[1].Substring(0,2)+"分";
                }
                else {
                return t.ToString() + "时";
                }
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Converting back is not supported, so null is returned.
            return null;
        }

        #endregion
    }
}
