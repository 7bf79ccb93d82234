/*
 * Runs a Pomodoro countdown for a WPF view that alternates work sessions with short or long
 * breaks, using durations and flags from a loaded PomodoroConfig. A one-second System.Timers.Timer
 * drives TimerElapsed, which recomputes the remaining time from a back-dated start time and passes
 * display updates or session completion to the UI dispatcher. StartTimer, PauseTimer, ResetTimer
 * and SkipSession are reached through the nested PomodoroCommands object. SwitchSession flips the
 * session type and loads the next duration, and the count of finished work sessions decides how
 * long each break is.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Timers;
using ProcessGoWithDrag.Models;

namespace ProcessGoWithDrag.ViewModels
{
    public class MainViewModel  : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        private Timer _timer;
        /// <summary>
        /// Counts finished work sessions only, since skipping does not raise it. A break is long
        /// when this count is divisible by PomodorosBeforeLongBreak; with 4, that is the break
        /// after the fourth, eighth and so on.
        /// </summary>
        private int _completedPomodoros = 0;
        private DateTime _startTime;
        /// <summary>
        /// Time left in the current session: ticks refresh it, and StartTimer resumes from it after
        /// a pause.
        /// </summary>
        private TimeSpan _remainingTime;
        private PomodoroConfig _settings;
        private bool _isRunning;
        private bool _isWorkSession = true;
        private string _timerText = "25:00";
        private string _statusText = "准备开始工作";
        private string _sessionInfo = "";

        public MainViewModel()
        {
            // Settings must be loaded before InitializeTimer, because ResetTimer reads the session
            // durations from them.
            _settings = PomodoroConfig.Load();
            InitializeTimer();
            Commands = new PomodoroCommands(this);
        }

        private void InitializeTimer()
        {
            // Elapsed fires about once a second on a thread-pool thread, not the UI thread, so
            // TimerElapsed goes through the dispatcher.
            _timer = new Timer(1000);
            _timer.Elapsed += TimerElapsed;
            // ResetTimer also replaces the initial "25:00" text with the configured work duration.
            ResetTimer();
        }

        #region Properties
        public string TimerText
        {
            get => _timerText;
            set { _timerText = value; OnPropertyChanged(); }
        }

        public string StatusText
        {
            get => _statusText;
            set { _statusText = value; OnPropertyChanged(); }
        }

        public string SessionInfo
        {
            get => _sessionInfo;
            set { _sessionInfo = value; OnPropertyChanged(); }
        }

        public bool IsRunning
        {
            get => _isRunning;
            set { _isRunning = value; OnPropertyChanged(); }
        }

        public PomodoroCommands Commands { get; }
        #endregion

        #region Timer Methods
        public void StartTimer()
        {
            if (!IsRunning)
            {
                // Back-dates the start time by the portion already used, so each tick computes
                // full duration minus elapsed time. For a 25-minute work session paused with 10
                // minutes left, the start time becomes 15 minutes ago, and the next tick yields 25
                // − 15 = 10 minutes.
                _startTime = DateTime.Now - (TimeSpan.FromMinutes(_isWorkSession ?
                    _settings.WorkDuration :
                    (_completedPomodoros % _settings.PomodorosBeforeLongBreak == 0 ?
                        _settings.LongBreakDuration :
                        _settings.ShortBreakDuration)) - _remainingTime);
                _timer.Start();
                IsRunning = true;
                StatusText = _isWorkSession ? "工作中..." : "休息中...";
            }
        }

        public void PauseTimer()
        {
            if (IsRunning)
            {
                // _remainingTime keeps its value from the last tick, and StartTimer resumes from
                // that value.
                _timer.Stop();
                IsRunning = false;
                StatusText = "已暂停";
            }
        }

        public void ResetTimer()
        {
            _timer.Stop();
            IsRunning = false;
            // Keeps the session type and the count, reloading the full duration of the current
            // session from the current settings.
            _remainingTime = TimeSpan.FromMinutes(_isWorkSession ? _settings.WorkDuration :
                (_completedPomodoros % _settings.PomodorosBeforeLongBreak == 0 ?
                    _settings.LongBreakDuration :
                    _settings.ShortBreakDuration));
            UpdateDisplay();
            StatusText = "准备开始";
            SessionInfo = $"已完成番茄钟: {_completedPomodoros}";
        }

        public void SkipSession()
        {
            _timer.Stop();
            IsRunning = false;
            // Skipping bypasses SessionCompleted, so the count does not rise and no sound or
            // notification plays. Skipping a work session at count 0 leads to a long break,
            // because 0 is divisible by any nonzero PomodorosBeforeLongBreak.
            SwitchSession();
        }

        private void TimerElapsed(object sender, ElapsedEventArgs e)
        {
            // Uses the same duration choice as StartTimer, so the back-dated start time yields the
            // true time left.
            _remainingTime = TimeSpan.FromMinutes(_isWorkSession ? 
                _settings.WorkDuration : 
                (_completedPomodoros % _settings.PomodorosBeforeLongBreak == 0 ? 
                    _settings.LongBreakDuration : 
                    _settings.ShortBreakDuration)) - (DateTime.Now - _startTime);
            
            if (_remainingTime.TotalSeconds <= 0)
            {
                // Dispatcher.Invoke blocks the timer thread until the UI thread has run the call,
                // so bound properties change on the UI thread.
                System.Windows.Application.Current.Dispatcher.Invoke(() => SessionCompleted());
            }
            else
            {
                System.Windows.Application.Current.Dispatcher.Invoke(() => UpdateDisplay());
            }
        }

        private void UpdateDisplay()
        {
            // Whole minutes are shown, so a 75-minute session displays as 75:00.
            TimerText = $"{(int)_remainingTime.TotalMinutes:D2}:{_remainingTime.Seconds:D2}";
            SessionInfo = $"已完成番茄钟: {_completedPomodoros}";
        }

        private void SessionCompleted()
        {
            _timer.Stop();
            IsRunning = false;

            if (_isWorkSession)
            {
                // The count is raised before SwitchSession so that the break it selects sees the
                // new count.
                _completedPomodoros++;
                PlaySound();
                ShowNotification("工作时间结束", "该休息一下了！");
            }
            else
            {
                PlaySound();
                ShowNotification("休息时间结束", "开始工作吧！");
            }

            // After this call _isWorkSession describes the next session, so the auto-start check
            // below applies to that session.
            SwitchSession();

            // 自动开始新会话
            if ((_isWorkSession && _settings.AutoStartPomodoros) ||
                (!_isWorkSession && _settings.AutoStartBreaks))
            {
                // _remainingTime now holds the next session's full duration, so StartTimer sets
                // the start time to the current moment.
                StartTimer();
            }
        }

        private void SwitchSession()
        {
            _isWorkSession = !_isWorkSession;
            
            if (_isWorkSession)
            {
                StatusText = "准备开始工作";
                _remainingTime = TimeSpan.FromMinutes(_settings.WorkDuration);
            }
            else
            {
                // A PomodorosBeforeLongBreak of zero makes this modulo throw
                // DivideByZeroException, as in the other duration choices.
                StatusText = _completedPomodoros % _settings.PomodorosBeforeLongBreak == 0 ? 
                    "准备开始长休息" : "准备开始短休息";
                _remainingTime = TimeSpan.FromMinutes(
                    _completedPomodoros % _settings.PomodorosBeforeLongBreak == 0 ?
                    _settings.LongBreakDuration :
                    _settings.ShortBreakDuration);
            }
            
            UpdateDisplay();
        }
        #endregion

        #region Feedback Methods
        private void PlaySound()
        {
            if (_settings.PlaySounds)
            {
                try
                {
                        System.Media.SystemSounds.Exclamation.Play();
                }
                catch
                {
                    // 如果音频播放失败，静默处理
                }
            }
        }

        private void ShowNotification(string title, string message)
        {
            // Nothing is shown when there is no main window. MessageBox.Show is modal and blocks
            // until the user dismisses it.
            if (_settings.ShowNotifications && System.Windows.Application.Current.MainWindow != null)
            {
                System.Windows.MessageBox.Show(
                    message,
                    title,
                    System.Windows.MessageBoxButton.OK,
                    System.Windows.MessageBoxImage.Information);
            }
        }
        #endregion

        #region Settings
        public void OpenSettings()
        {
            // Settings are replaced and saved only when the dialog returns true.
            var settingsWindow = new SettingsWindow(_settings)
            {
                Owner = System.Windows.Application.Current.MainWindow
            };
            
            if (settingsWindow.ShowDialog() == true)
            {
                _settings = settingsWindow.Settings;
                _settings.Save();
                // Resetting makes the remaining time reflect the new durations, and it also stops
                // a running timer.
                ResetTimer();
            }
        }
        #endregion

        #region Tasks
        public void OpenTasks()
        {
            var taskWindow = new TaskWindow
            {
                Owner = System.Windows.Application.Current.MainWindow
            };
            // Shown modally, and its result is not used.
            taskWindow.ShowDialog();
        }
        #endregion
        #region Commands
        public class PomodoroCommands
        {
            private readonly MainViewModel _viewModel;

            public PomodoroCommands(MainViewModel viewModel)
            {
                _viewModel = viewModel;
            }

            /// <summary>
            /// Each property read builds a new RelayCommand. The predicates read IsRunning, so
            /// Start is offered only when the timer is stopped and Pause only while it is running.
            /// </summary>
            public RelayCommand StartCommand => new RelayCommand(_ => _viewModel.StartTimer(), _ => !_viewModel.IsRunning);
            public RelayCommand PauseCommand => new RelayCommand(_ => _viewModel.PauseTimer(), _ => _viewModel.IsRunning);
            public RelayCommand ResetCommand => new RelayCommand(_ => _viewModel.ResetTimer(), _ => true);
            public RelayCommand SkipCommand => new RelayCommand(_ => _viewModel.SkipSession(), _ => true);
            public RelayCommand SettingsCommand => new RelayCommand(_ => _viewModel.OpenSettings(), _ => true);
            public RelayCommand TasksCommand => new RelayCommand(_ => _viewModel.OpenTasks(), _ => true);
        }
        #endregion
    }
}
