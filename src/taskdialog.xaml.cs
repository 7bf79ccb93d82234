/*
 * Adds or edits one row of the workplan table through a dialog bound to a WorkTask. When the id is
 * nonzero, the constructor reads the stored project id and color and puts them on the task, then
 * fills the project and priority selectors. Save copies the form into the task and either updates
 * the row for that id or inserts a new row and reads back its generated id. The task object passed
 * in is changed in place, and the caller sees success as DialogResult true.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Data.SQLite;

namespace ProcessGoWithDrag
{
    /// <summary>
    /// TaskDialog.xaml 的交互逻辑
    /// </summary>
    public partial class TaskDialog : Window
    {
        private WorkTask _task;
        private List<Project> _projects;
        private SQLiteConnection _connection;
        /// <summary>
        /// Workplan row id: a positive value makes Save update that row, while 0 or less makes Save
        /// insert a new one.
        /// </summary>
        private int Tid = 0;
        /// <summary>
        /// These are filled from the stored row only when Tid is nonzero and a row is found;
        /// otherwise they keep their initial values.
        /// </summary>
        private string ProjectId = "";
        private string ProjectColor = "";
        private string PriorityColor = "";
        public TaskDialog(WorkTask task, List<Project> projects, int id)
        {
            _connection = new SQLiteConnection("Data Source=data.db;Version=3;");
            Tid = id;
            // The query is built from an int, so it holds only digits, and it is executed only
            // inside the Tid != 0 branch.
            SQLiteCommand cmdGetDictData = new SQLiteCommand("SELECT * FROM workplan where id=" + Tid.ToString(), _connection);
            if (Tid != 0)
            {
                _connection.Open();
                using (SQLiteDataReader reader = cmdGetDictData.ExecuteReader())
                {
                    if (reader.Read())// 读取数据
                    {
                        ProjectId = reader["class_id"].ToString();
                        ProjectColor = reader["classcolor"].ToString();
                    }
                }
                _connection.Close();
            }
            InitializeComponent();
            _task = task ?? new WorkTask();
            // These assignments replace whatever project the passed-in task carried, so the stored
            // row, not the caller's object, decides the initial project selection.
            _task.ProjectId = ProjectId;
            _task.ProjectColor = ProjectColor;
            _projects = projects ?? new List<Project>();
            InitializeDialog();
        }

        /// <summary>
        /// 初始化对话框
        /// </summary>
        private void InitializeDialog()
        {
            try
            {
                // 设置数据上下文
                this.DataContext = _task;

                // 设置项目下拉列表
                ProjectComboBox.ItemsSource = _projects;
                // A task without a project id gets the first project, and a task whose id matches
                // a project gets that project. An id with no match also falls back to the first
                // project, and with an empty list nothing is selected.
                if (string.IsNullOrEmpty(_task.ProjectId) && _projects.Count > 0)
                {
                    ProjectComboBox.SelectedIndex = 0;
                }
                else
                {
                    var selectedProject = _projects.FirstOrDefault(p => p.Id == _task.ProjectId);
                    if (selectedProject != null)
                    {
                        ProjectComboBox.SelectedItem = selectedProject;
                    }
                    else if (_projects.Count > 0)
                    {
                        ProjectComboBox.SelectedIndex = 0;
                    }
                }

                // 设置优先级选择
                if (PriorityComboBox != null)
                {
                    // The combo items must be listed in the same order as the TaskPriority values,
                    // because Save casts SelectedIndex straight back into the enum.
                    PriorityComboBox.SelectedIndex = (int)_task.Priority;
                    PriorityColor= _task.PriorityColor;
                }

                // 设置焦点到标题输入框
                if (TitleTextBox != null)
                {
                    TitleTextBox.Focus();
                    TitleTextBox.SelectAll();
                }
            }
            catch (Exception ex)
            {
                // Errors are shown but not rethrown, so the dialog still opens with whatever parts
                // were set up before the failure.
                MessageBox.Show("初始化对话框时发生错误: " + ex.Message, "错误",
                    MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// 保存按钮点击事件
        /// </summary>
        private void Save_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // 验证必填字段
                if (string.IsNullOrWhiteSpace(TitleTextBox.Text))
                {
                    MessageBox.Show("请填写任务标题", "提示",
                        MessageBoxButton.OK, MessageBoxImage.Warning);
                    TitleTextBox.Focus();
                    return;
                }

                // 应用设置到任务对象
                _task.Title = TitleTextBox.Text;
                _task.Description = DescriptionTextBox.Text;
                // When no date is chosen, today's date is stored instead of the task's earlier due
                // date.
                if (DueDatePicker.SelectedDate.HasValue)
                {
                    _task.DueDate = DueDatePicker.SelectedDate.Value;
                }
                else
                {
                    _task.DueDate = DateTime.Today;
                }
                _task.Priority = (TaskPriority)PriorityComboBox.SelectedIndex;

                // 应用选中的项目
                if (ProjectComboBox.SelectedItem is Project selectedProject)
                {
                    _task.ProjectId = selectedProject.Id;
                    _task.ProjectName = selectedProject.Name;
                    _task.ProjectColor = selectedProject.Color;
                }
                else if (ProjectComboBox.Items.Count > 0)
                {
                    // 如果没有选择项目，默认使用第一个项目
                    if (ProjectComboBox.Items[0] is Project defaultProject)
                    {
                        // In this fallback only the id is taken from the first project;
                        // ProjectName and ProjectColor keep their earlier values.
                        _task.ProjectId = defaultProject.Id;
                    }
                }
                string sqlQuery="";
                // One Open covers whichever branch runs and is matched by the Close after it, or
                // by the one in the catch block.
                _connection.Open();
                if (Tid > 0)
                {
                    sqlQuery = "UPDATE workplan SET title = @title,content = @content,datetimes=@datetimes, class_id = @class_id,priority = @priority,classname = @classname,classcolor = @classcolor WHERE id = @id";
                    using (SQLiteCommand cmdUser = new SQLiteCommand(sqlQuery, _connection))
                    {
                        cmdUser.Parameters.AddWithValue("@title", TitleTextBox.Text);
                        cmdUser.Parameters.AddWithValue("@content", DescriptionTextBox.Text);
                        cmdUser.Parameters.AddWithValue("@datetimes", _task.DueDate);
                        cmdUser.Parameters.AddWithValue("@class_id", _task.ProjectId);
                        cmdUser.Parameters.AddWithValue("@priority", _task.Priority);
                        cmdUser.Parameters.AddWithValue("@classname", _task.ProjectName);
                        cmdUser.Parameters.AddWithValue("@classcolor", _task.ProjectColor);
                        cmdUser.Parameters.AddWithValue("@id", Tid);
                        cmdUser.ExecuteNonQuery();
                    }
                }
                else
                {
                    sqlQuery = "INSERT INTO workplan(title,content,datetimes,class_id,iscompleted,priority,classname,classcolor)  VALUES (@title,@content,@datetimes,@class_id,@iscompleted,@priority,@classname,@classcolor);";
                    using (SQLiteCommand cmd = new SQLiteCommand(sqlQuery, _connection))
                    {
                        cmd.Parameters.AddWithValue("@title", TitleTextBox.Text);
                        cmd.Parameters.AddWithValue("@content", DescriptionTextBox.Text);
                        cmd.Parameters.AddWithValue("@datetimes", _task.DueDate);
                        cmd.Parameters.AddWithValue("@class_id", _task.ProjectId);
                        // New rows always start as not completed, stored as the text false.
                        cmd.Parameters.AddWithValue("@iscompleted", "false");
                        cmd.Parameters.AddWithValue("@priority", _task.Priority);
                        cmd.Parameters.AddWithValue("@classname", _task.ProjectName);
                        cmd.Parameters.AddWithValue("@classcolor", _task.ProjectColor);
                        int rowsAffected = cmd.ExecuteNonQuery();
                        if (rowsAffected == 1)
                        {
                            // The newest row by id is taken as the one just inserted, and its id
                            // is written to the task so the caller can use it. With limit 1, the
                            // loop reads at most one row.
                            SQLiteCommand cmdGetDictData = new SQLiteCommand("SELECT * FROM workplan order by id desc limit 1", _connection);
                            using (SQLiteDataReader reader = cmdGetDictData.ExecuteReader())
                            {
                                while (reader.Read())// 读取数据
                                {
                                    _task.Id = int.Parse(reader["id"].ToString());
                                }
                            }
                        }
                        else
                            MessageBox.Show("更新失败！");
                    }
                }
                _connection.Close();
                DialogResult = true;
                Close();
            }
            catch (Exception ex)
            {
                // 出错时也关上连接，否则再点保存时 Open 会失败
                _connection.Close();
                MessageBox.Show("保存任务时发生错误: " + ex.Message, "错误",
                    MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// 取消按钮点击事件
        /// </summary>
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancel leaves the database untouched, but the task object already holds the project
            // id and color set in the constructor.
            DialogResult = false;
            Close();
        }

    }
}
