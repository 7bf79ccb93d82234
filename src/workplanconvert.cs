/*
 * Two one-way WPF value converters turn a completion flag into brushes for a task row: completed
 * items get a pale green background and gray text, and open items get white and black.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace ProcessGoWithDrag
{
    public class CompletedToBackgroundConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is bool isCompleted)
            {
                return isCompleted
                    ? new SolidColorBrush(Color.FromArgb(255, 232, 245, 233)) // 淡绿色（已完成）
                    : new SolidColorBrush(Colors.White); // 白色（未完成）
            }
            // Any value that is not a bool, including null, is treated as not completed.
            return new SolidColorBrush(Colors.White);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only Convert is supported, so these converters suit one-way bindings; a binding that
            // writes back would throw here.
            throw new NotSupportedException();
        }
    }

    public class CompletedToForegroundConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is bool isCompleted)
            {
                return isCompleted
                    ? new SolidColorBrush(Colors.Gray) // 灰色文字（已完成）
                    : new SolidColorBrush(Colors.Black); // 黑色文字（未完成）
            }
            return new SolidColorBrush(Colors.Black);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
