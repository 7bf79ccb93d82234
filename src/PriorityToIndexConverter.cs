/*
 * Maps a TaskPriority to its integer value for a WPF binding and back; any input that is not a
 * priority becomes index 1, and an integer with no matching enum member becomes Medium.
 */
using System;
using System.Windows.Data;

namespace ProcessGoWithDrag
{
    // 优先级转换器
    public class PriorityToIndexConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is TaskPriority priority)
            {
                return (int)priority;
            }
            return 1; // 默认索引
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Enum.IsDefined rejects integers, such as -1, that name no member.
            if (value is int index && Enum.IsDefined(typeof(TaskPriority), index))
            {
                return (TaskPriority)index;
            }
            return TaskPriority.Medium; // 默认优先级
        }
    }
}
