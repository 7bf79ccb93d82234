/*
 * Drives MainViewModel through its commands and checks the timer text and status it shows, and
 * shows how a saved or broken settings file sets the starting time. xUnit creates a new instance
 * of the class for each test, so the constructor gives every test an empty temporary
 * ApplicationData folder.
 */
using System;
using System.IO;
using ProcessGoWithDrag.Models;
using ProcessGoWithDrag.ViewModels;
using Xunit;

// The view models read and write one settings folder through the environment, so the tests run
// one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ProcessGoWithDrag.Tests
{
    public class PomodoroTimerTests
    {
        public PomodoroTimerTests()
        {
            // ApplicationData is XDG_CONFIG_HOME on Linux: every test starts with no saved settings.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Directory.CreateTempSubdirectory().FullName);
        }

        [Fact]
        public void StartPauseResetAndSkip_ShowTheTimeAndTheState()
        {
            var timer = new MainViewModel();
            // With no settings file, the timer starts from the default 25-minute work length.
            Assert.Equal("25:00", timer.TimerText);
            Assert.Equal("准备开始", timer.StatusText);

            timer.Commands.StartCommand.Execute(null);
            Assert.Equal("工作中...", timer.StatusText);
            // Once running, Start is disabled and Pause enabled; after pausing, Pause is disabled
            // too.
            Assert.False(timer.Commands.StartCommand.CanExecute(null));
            Assert.True(timer.Commands.PauseCommand.CanExecute(null));

            timer.Commands.PauseCommand.Execute(null);
            Assert.Equal("已暂停", timer.StatusText);
            Assert.False(timer.Commands.PauseCommand.CanExecute(null));

            timer.Commands.ResetCommand.Execute(null);
            Assert.Equal("准备开始", timer.StatusText);
            // Reset returns to the full work length.
            Assert.Equal("25:00", timer.TimerText);

            // No pomodoro is done yet, and 0 % 4 == 0, so the break after the first is long.
            timer.Commands.SkipCommand.Execute(null);
            Assert.Equal("准备开始长休息", timer.StatusText);
            Assert.Equal("15:00", timer.TimerText);
            Assert.Equal("已完成番茄钟: 0", timer.SessionInfo);

            // Skipping a break goes back to work at 25 minutes.
            timer.Commands.SkipCommand.Execute(null);
            Assert.Equal("准备开始工作", timer.StatusText);
            Assert.Equal("25:00", timer.TimerText);
        }

        [Fact]
        public void SavedSettings_AreWhatANewTimerCountsDownFrom_InWholeMinutes()
        {
            // Saves into the temporary folder, so the new view model reads these values: 75
            // minutes shows as 75:00, not as hours.
            new PomodoroConfig { WorkDuration = 75, LongBreakDuration = 20 }.Save();

            var timer = new MainViewModel();
            Assert.Equal("75:00", timer.TimerText);
            timer.Commands.SkipCommand.Execute(null);
            Assert.Equal("20:00", timer.TimerText);
        }

        [Fact]
        public void ResetDuringALongBreak_KeepsTheLongBreakLength()
        {
            var timer = new MainViewModel();
            // Skips to the long break first, so the reset that follows happens during that break.
            timer.Commands.SkipCommand.Execute(null);

            timer.Commands.ResetCommand.Execute(null);
            Assert.Equal("15:00", timer.TimerText);
            Assert.Equal("准备开始", timer.StatusText);
        }

        [Fact]
        public void UnreadableSettingsFile_GivesTheDefaults()
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "PomodoroTimer");
            Directory.CreateDirectory(folder);
            // Not XML at all, so PomodoroConfig.Load falls back to the defaults.
            File.WriteAllText(Path.Combine(folder, "settings.xml"), "not a settings file");

            Assert.Equal("25:00", new MainViewModel().TimerText);
        }
    }
}
