/*
 * Edits Pomodoro settings on a detached copy. The constructor copies the eight listed fields of
 * the caller's config into Settings and binds the window to it, so the bound controls change only
 * the copy.
 */
using System.Windows;
using System.Windows.Controls;
using ProcessGoWithDrag.Models;

namespace ProcessGoWithDrag
{
    /// <summary>
    /// SettingsWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SettingsWindow : Window
    {
        // 设置对象
        public PomodoroConfig Settings { get; }

        public SettingsWindow(PomodoroConfig currentSettings)
        {
            InitializeComponent();

            // 复制当前设置，避免直接修改原始设置
            Settings = new PomodoroConfig
            {
                WorkDuration = currentSettings.WorkDuration,
                ShortBreakDuration = currentSettings.ShortBreakDuration,
                LongBreakDuration = currentSettings.LongBreakDuration,
                PomodorosBeforeLongBreak = currentSettings.PomodorosBeforeLongBreak,
                AutoStartBreaks = currentSettings.AutoStartBreaks,
                AutoStartPomodoros = currentSettings.AutoStartPomodoros,
                PlaySounds = currentSettings.PlaySounds,
                ShowNotifications = currentSettings.ShowNotifications
            };

            // 设置数据上下文
            this.DataContext = Settings;
        }

        /// <summary>
        /// DialogResult true tells the caller to read Settings and adopt it; the config that was
        /// passed in is never written here.
        /// </summary>
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            // 用户接受设置更改
            DialogResult = true;
            Close();
        }

        /// <summary>
        /// Closing with false leaves the caller's config as it was, since every edit went to the
        /// copy.
        /// </summary>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // 用户取消设置更改
            DialogResult = false;
            Close();
        }
    }
}
