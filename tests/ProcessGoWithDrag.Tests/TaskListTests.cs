/*
 * Checks TaskViewModel's task commands and its tasks.xml file in the PomodoroTimer folder: adding,
 * completing and deleting are each saved and then read back by constructing a new TaskViewModel.
 * Commands are checked for when they may run, and an unreadable file is shown to be kept in a .bak
 * copy. The constructor gives each test an empty temporary ApplicationData folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ProcessGoWithDrag.ViewModels;
using Xunit;

namespace ProcessGoWithDrag.Tests
{
    public class TaskListTests
    {
        public TaskListTests()
        {
            // ApplicationData is XDG_CONFIG_HOME on Linux: every test starts with no saved tasks.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Directory.CreateTempSubdirectory().FullName);
        }

        /// <summary>
        /// Adds one task with the given estimate and selects it, since the increment, complete and
        /// delete commands act on SelectedTask.
        /// </summary>
        private static TaskViewModel ListWithOneSelectedTask(int estimate)
        {
            var list = new TaskViewModel { NewTaskTitle = "读书", NewTaskEstimate = estimate };
            list.AddTaskCommand.Execute(null);
            list.SelectedTask = list.Tasks[0];
            return list;
        }

        [Fact]
        public void AddedTask_IsSavedAndReadBackByANewList()
        {
            var list = new TaskViewModel { NewTaskTitle = "写报告", NewTaskDescription = "第一章", NewTaskEstimate = 3 };
            list.AddTaskCommand.Execute(null);
            // After adding, the input fields go back to an empty title and an estimate of 1.
            Assert.Equal("", list.NewTaskTitle);
            Assert.Equal(1, list.NewTaskEstimate);

            // A second view model reads the saved file, so this checks what was written, not the
            // in-memory list.
            var task = Assert.Single(new TaskViewModel().Tasks);
            Assert.Equal("写报告", task.Title);
            Assert.Equal("第一章", task.Description);
            Assert.Equal(3, task.EstimatedPomodoros);
            Assert.False(task.IsCompleted);
        }

        [Fact]
        public void UnreadableTaskFile_IsKeptWhenTheNextSaveWritesTheList()
        {
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "PomodoroTimer", "tasks.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // Truncated XML that cannot be parsed.
            File.WriteAllText(path, "<ArrayOfTaskItem><TaskItem><Title>旧任务");

            var list = new TaskViewModel { NewTaskTitle = "新任务" };
            // An unreadable file loads as an empty list.
            Assert.Empty(list.Tasks);
            list.AddTaskCommand.Execute(null);

            // The next save moves the old content to tasks.xml.bak unchanged before writing the
            // new list.
            Assert.Equal("<ArrayOfTaskItem><TaskItem><Title>旧任务", File.ReadAllText(path + ".bak"));
            Assert.Equal("新任务", Assert.Single(new TaskViewModel().Tasks).Title);
        }

        [Fact]
        public void BlankTitle_CannotBeAdded()
        {
            // A title made only of spaces counts as blank.
            var list = new TaskViewModel { NewTaskTitle = "   " };
            Assert.False(list.AddTaskCommand.CanExecute(null));

            list.NewTaskTitle = "读书";
            Assert.True(list.AddTaskCommand.CanExecute(null));
        }

        [Fact]
        public void CountingUpToTheEstimate_CompletesTheTaskAndTellsTheList()
        {
            var list = ListWithOneSelectedTask(2);
            var changed = new List<string>();
            list.SelectedTask.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            // With an estimate of 2, the first increment leaves the task open and the second
            // completes it and sets its date.
            list.IncrementPomodoroCommand.Execute(null);
            Assert.False(list.SelectedTask.IsCompleted);
            list.IncrementPomodoroCommand.Execute(null);
            Assert.True(list.SelectedTask.IsCompleted);
            Assert.NotNull(list.SelectedTask.CompletedDate);
            // Both changes are raised by the TaskItem itself.
            Assert.Contains("CompletedPomodoros", changed);
            Assert.Contains("IsCompleted", changed);
            // A completed task takes no more increments.
            Assert.False(list.IncrementPomodoroCommand.CanExecute(null));

            var saved = Assert.Single(new TaskViewModel().Tasks);
            Assert.Equal(2, saved.CompletedPomodoros);
            Assert.True(saved.IsCompleted);
        }

        [Fact]
        public void CompleteCommand_FinishesTheSelectedTaskBeforeItsEstimate()
        {
            var list = ListWithOneSelectedTask(4);

            // Completing early leaves the pomodoro count at 0 and disables both commands.
            list.CompleteTaskCommand.Execute(null);
            Assert.False(list.CompleteTaskCommand.CanExecute(null));
            Assert.False(list.IncrementPomodoroCommand.CanExecute(null));

            var saved = Assert.Single(new TaskViewModel().Tasks);
            Assert.True(saved.IsCompleted);
            Assert.Equal(0, saved.CompletedPomodoros);
        }

        [Fact]
        public void Delete_RemovesTheSelectedTaskFromTheListAndTheFile()
        {
            var list = ListWithOneSelectedTask(1);
            Assert.True(list.DeleteTaskCommand.CanExecute(null));

            // The deletion is saved, so a new list is empty too.
            list.DeleteTaskCommand.Execute(null);
            Assert.Empty(list.Tasks);
            Assert.Empty(new TaskViewModel().Tasks);
        }
    }
}
