/*
 * Holds the task list behind a task view, with commands that add, complete and delete tasks and
 * count pomodoros on them, and keeps the list as XML in the user's application data folder. The
 * constructor loads the file once; after that each command action changes the list or the selected
 * task and then rewrites the whole file through SaveTasks. SelectedTask and the NewTask properties
 * carry input from the view, and each setter raises PropertyChanged so bindings refresh. Load and
 * save both serialize ObservableCollection<TaskItem>, so the file format is tied to that type.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using ProcessGoWithDrag.Models;

namespace ProcessGoWithDrag.ViewModels
{
    public class TaskViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        private ObservableCollection<TaskItem> _tasks;
        private TaskItem _selectedTask;
        private string _newTaskTitle;
        private string _newTaskDescription;
        private int _newTaskEstimate;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The null-conditional invoke means raising with no subscribers does nothing; the setters
        /// pass their names explicitly rather than relying on the caller-member default.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Tasks is set before loading, so a missing or unreadable file leaves an empty list rather
        /// than null; an unreadable file is copied to tasks.xml.bak first.
        /// </summary>
        public TaskViewModel()
        {
            Tasks = new ObservableCollection<TaskItem>();
            LoadTasks();
        }

        public ObservableCollection<TaskItem> Tasks
        {
            get { return _tasks; }
            set
            {
                _tasks = value;
                OnPropertyChanged("Tasks");
            }
        }

        public TaskItem SelectedTask
        {
            get { return _selectedTask; }
            set
            {
                _selectedTask = value;
                OnPropertyChanged("SelectedTask");
            }
        }

        public string NewTaskTitle
        {
            get { return _newTaskTitle; }
            set
            {
                _newTaskTitle = value;
                OnPropertyChanged("NewTaskTitle");
            }
        }

        public string NewTaskDescription
        {
            get { return _newTaskDescription; }
            set
            {
                _newTaskDescription = value;
                OnPropertyChanged("NewTaskDescription");
            }
        }

        public int NewTaskEstimate
        {
            get { return _newTaskEstimate; }
            set
            {
                _newTaskEstimate = value;
                OnPropertyChanged("NewTaskEstimate");
            }
        }

        /// <summary>
        /// Each read of these properties builds a new RelayCommand; the second lambda is the
        /// can-execute test, checked against the current title or selection.
        /// </summary>
        public RelayCommand AddTaskCommand => new RelayCommand(_ => AddTask(), _ => !string.IsNullOrWhiteSpace(NewTaskTitle));
        public RelayCommand CompleteTaskCommand => new RelayCommand(_ => CompleteTask(), _ => SelectedTask != null && !SelectedTask.IsCompleted);
        public RelayCommand DeleteTaskCommand => new RelayCommand(_ => DeleteTask(), _ => SelectedTask != null);
        public RelayCommand IncrementPomodoroCommand => new RelayCommand(_ => IncrementPomodoro(), _ => SelectedTask != null && !SelectedTask.IsCompleted);

        private void AddTask()
        {
            var task = new TaskItem
            {
                Title = NewTaskTitle,
                Description = NewTaskDescription,
                EstimatedPomodoros = NewTaskEstimate
            };

            Tasks.Add(task);
            // Clears the input fields once the task is in the list; the estimate goes back to 1
            // rather than 0.
            NewTaskTitle = "";
            NewTaskDescription = "";
            NewTaskEstimate = 1;
            // Saving after the add means the file already contains the new task.
            SaveTasks();
        }

        private void CompleteTask()
        {
            // Repeats the can-execute test, so a direct call with nothing selected changes nothing
            // and writes no file.
            if (SelectedTask != null)
            {
                SelectedTask.IsCompleted = true;
                SelectedTask.CompletedDate = DateTime.Now;
                SaveTasks();
            }
        }

        private void DeleteTask()
        {
            if (SelectedTask != null)
            {
                Tasks.Remove(SelectedTask);
                SaveTasks();
            }
        }

        private void IncrementPomodoro()
        {
            // Completed tasks are skipped, so their pomodoro count and completion date stay fixed.
            if (SelectedTask != null && !SelectedTask.IsCompleted)
            {
                SelectedTask.CompletedPomodoros++;
                // Uses >= so a task completes on reaching its estimate: with an estimate of 2 and
                // 1 done, the increment gives 2, and 2 >= 2 marks it completed. With an estimate
                // of 0, the first increment completes it.
                if (SelectedTask.CompletedPomodoros >= SelectedTask.EstimatedPomodoros)
                {
                    SelectedTask.IsCompleted = true;
                    SelectedTask.CompletedDate = DateTime.Now;
                }
                SaveTasks();
            }
        }

        /// <summary>
        /// Rewrites the entire file with the current list after every change. A failure is shown to
        /// the user, since what is on disk then lags behind the list in memory.
        /// </summary>
        private void SaveTasks()
        {
            try
            {
                string path = GetTasksPath();
                string directory = Path.GetDirectoryName(path);
                // StreamWriter cannot create missing folders, so the PomodoroTimer folder is
                // created here on the first save.
                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);

                var serializer = new XmlSerializer(typeof(ObservableCollection<TaskItem>));
                // StreamWriter(path) overwrites any existing file, so the file holds just the list
                // as it is now.
                using (var writer = new StreamWriter(path))
                {
                    serializer.Serialize(writer, Tasks);
                }
            }
            catch (Exception ex)
            {
                ShowSaveError(ex.Message);
            }
        }

        /// <summary>
        /// A method of its own, so that SaveTasks needs the WPF assemblies only when a save fails.
        /// </summary>
        private static void ShowSaveError(string message)
        {
            System.Windows.MessageBox.Show("保存任务失败：" + message, "错误",
                System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
        }

        private void LoadTasks()
        {
            try
            {
                string path = GetTasksPath();
                // On a first run there is no file, nothing is read, and the list stays empty.
                if (File.Exists(path))
                {
                    var serializer = new XmlSerializer(typeof(ObservableCollection<TaskItem>));
                    using (var reader = new StreamReader(path))
                    {
                        // Assigning through the setter raises PropertyChanged, so views bound to
                        // Tasks switch to the loaded collection; if Deserialize throws, this
                        // assignment never runs and the constructor's empty list remains.
                        Tasks = (ObservableCollection<TaskItem>)serializer.Deserialize(reader);
                    }
                }
            }
            catch
            {
                // Keeps a copy of the unreadable file as tasks.xml.bak, so the next save does not
                // destroy the tasks in it. Where even the copy fails, the list just stays empty.
                try { File.Copy(GetTasksPath(), GetTasksPath() + ".bak", true); }
                catch { }
            }
        }

        private string GetTasksPath()
        {
            // Load, save and the .bak copy all derive from this one path under the per-user
            // ApplicationData folder.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "PomodoroTimer", "tasks.xml");
        }
    }
}
