/*
 * Holds the Pomodoro timer settings and stores them as XML in settings.xml under the PomodoroTimer
 * folder of ApplicationData. Load returns the saved settings, or a new instance with the defaults
 * when the file is missing or cannot be read; Save creates the folder if needed, overwrites the
 * file and ignores errors.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace ProcessGoWithDrag.Models
{
    /// <summary>
    /// 番茄钟设置，保存在与任务列表相同的 PomodoroTimer 文件夹中
    /// </summary>
    public class PomodoroConfig
    {
        /// <summary>
        /// Durations are in minutes: a saved 75 shows as "75:00" in the timer.
        /// </summary>
        public int WorkDuration { get; set; } = 25;
        public int ShortBreakDuration { get; set; } = 5;
        public int LongBreakDuration { get; set; } = 15;
        public int PomodorosBeforeLongBreak { get; set; } = 4;
        public bool AutoStartBreaks { get; set; } = false;
        public bool AutoStartPomodoros { get; set; } = false;
        public bool PlaySounds { get; set; } = true;
        public bool ShowNotifications { get; set; } = true;

        /// <summary>
        /// A missing or unreadable file gives the defaults.
        /// </summary>
        public static PomodoroConfig Load()
        {
            try
            {
                string path = GetSettingsPath();
                if (File.Exists(path))
                {
                    var serializer = new XmlSerializer(typeof(PomodoroConfig));
                    using (var reader = new StreamReader(path))
                    {
                        // XmlSerializer builds the object through the constructor, so any setting
                        // absent from the file keeps its default value from the initializers.
                        return (PomodoroConfig)serializer.Deserialize(reader);
                    }
                }
            }
            catch
            {
                // Handle load error silently
            }
            return new PomodoroConfig();
        }

        public void Save()
        {
            try
            {
                string path = GetSettingsPath();
                string directory = Path.GetDirectoryName(path);
                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);

                var serializer = new XmlSerializer(typeof(PomodoroConfig));
                using (var writer = new StreamWriter(path))
                {
                    serializer.Serialize(writer, this);
                }
            }
            catch
            {
                // Handle save error silently
            }
        }

        private static string GetSettingsPath()
        {
            // On Linux, ApplicationData follows XDG_CONFIG_HOME, which the tests point at a
            // temporary folder.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "PomodoroTimer", "settings.xml");
        }
    }
}
