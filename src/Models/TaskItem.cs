/*
 * Represents one entry in the Pomodoro task list, with every setter raising PropertyChanged under
 * its own property name, even when the value is unchanged, so bindings and other listeners see
 * each change.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ProcessGoWithDrag.Models
{
    /// <summary>
    /// 番茄钟任务列表中的一项
    /// </summary>
    public class TaskItem : INotifyPropertyChanged
    {
        private string _title;
        private string _description;
        private int _estimatedPomodoros;
        private int _completedPomodoros;
        private bool _isCompleted;
        /// <summary>
        /// Null until the task is completed.
        /// </summary>
        private DateTime? _completedDate;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the name of the setter's property, so the setters pass no
        /// argument.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public string Title
        {
            get => _title;
            set { _title = value; OnPropertyChanged(); }
        }

        public string Description
        {
            get => _description;
            set { _description = value; OnPropertyChanged(); }
        }

        public int EstimatedPomodoros
        {
            get => _estimatedPomodoros;
            set { _estimatedPomodoros = value; OnPropertyChanged(); }
        }

        public int CompletedPomodoros
        {
            get => _completedPomodoros;
            set { _completedPomodoros = value; OnPropertyChanged(); }
        }

        public bool IsCompleted
        {
            get => _isCompleted;
            set { _isCompleted = value; OnPropertyChanged(); }
        }

        public DateTime? CompletedDate
        {
            get => _completedDate;
            set { _completedDate = value; OnPropertyChanged(); }
        }
    }
}
