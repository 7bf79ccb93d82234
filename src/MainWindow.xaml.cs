/*
 * Runs a launcher window in which four fixed categories map to process.class_id 1 to 4, each
 * category lists its groups from the classtwo table, and the selected group's rows from the
 * process table become draggable tiles on a canvas laid out in 120-wide slots. Selecting a
 * category calls LoadGroups, whose selection change calls LoadItems, so the group list always
 * drives which tiles exist. The items list holds the tile order: a drop or a delete reorders it,
 * ApplyOrder writes that order back as sortid and animates the tiles. Each database method opens
 * the shared connection and closes it when done. The window also shows a work plan read from the
 * workplan table and hosts the Pomodoro panel.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml.Serialization;
using Microsoft.Win32;
using ProcessGoWithDrag.ViewModels;

namespace ProcessGoWithDrag
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑：分类、二级分类和图块，番茄钟与工作计划
    /// </summary>
    public partial class MainWindow : Window
    {
        // process.class_id 1 到 4 对应的一级分类
        private readonly string[] categoryNames = { "常用软件", "常用网址", "常用文件夹", "常用文件" };

        // 每个图块占一个 120 宽的格子，与 DraggableIconItem 的宽度相同
        private const double SlotWidth = 120;

        /// <summary>
        /// One connection shared by every query here; the methods open it before a command and
        /// close it afterwards rather than keeping it open.
        /// </summary>
        private SQLiteConnection _connection;
        /// <summary>
        /// List order is the tile order: a tile at position i sits in slot i and, after ApplyOrder,
        /// has sortid i + 1.
        /// </summary>
        private readonly List<DraggableIconItem> items = new List<DraggableIconItem>();
        /// <summary>
        /// Handed to TaskDialog; replaced by LoadProjects when projects.xml can be read.
        /// </summary>
        private List<Project> projects = new List<Project>();

        // 显示设置，初始值与 DraggableIconItem 的默认值相同
        private double iconSize = 48;
        private double fontSize = 12;
        /// <summary>
        /// Also the row pitch of the grid, so changing it moves the tiles as well as resizing them.
        /// </summary>
        private double itemHeight = 100;

        // 拖拽相关
        public bool IsAnimating { get; private set; }
        /// <summary>
        /// Non-null only between StartDrag and EndDrag; MouseMove and SizeChanged check it to know
        /// a drag is running.
        /// </summary>
        public DraggableIconItem draggedItem;
        /// <summary>
        /// Distance from the tile's top-left corner to the grab point, so the tile does not jump
        /// under the cursor when the drag starts.
        /// </summary>
        private Point dragOffset;

        public MainWindow()
        {
            // Created before the loads below, because selecting the first category at the end of
            // the constructor already queries the database.
            _connection = new SQLiteConnection("Data Source=data.db;Version=3;");
            InitializeComponent();
            PomodoroPanel.DataContext = new MainViewModel();
            LoadProjects();
            LoadWorkPlan();
            // The categories must be in the list before SelectedIndex can pick one; that
            // assignment raises CategoryList_SelectionChanged, which loads the groups and then the
            // tiles.
            CategoryList.ItemsSource = categoryNames;
            // 打开时显示“常用软件”及其默认二级分类
            CategoryList.SelectedIndex = 0;
        }

        /// <summary>
        /// Maps list index 0 to 3 onto class_id 1 to 4; with no selection (index -1) it gives 0.
        /// </summary>
        private int SelectedClassId => CategoryList.SelectedIndex + 1;

        /// <summary>
        /// Falls back to 0, the id of 未分类, whenever SelectedValue is not an int, such as when
        /// nothing is selected.
        /// </summary>
        private int SelectedClasstwoId => GroupList.SelectedValue is int id ? id : 0;

        #region 分类与二级分类
        private void CategoryList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // No group has id -1, so a category change always lands on the default group chosen in
            // LoadGroups.
            LoadGroups(-1);
        }

        private void GroupList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores the event raised with no selection; LoadItems casts SelectedItem for its
            // status text and needs a group to be selected.
            if (GroupList.SelectedItem != null)
                LoadItems();
        }

        /// <summary>
        /// Lists 未分类 (classtwo_id 0) first, then the groups of the selected category by sortid,
        /// and selects selectId, or else the first group after 未分类.
        /// </summary>
        private void LoadGroups(int selectId)
        {
            // 未分类 is not a classtwo row: it is prepended with id 0 and collects tiles whose
            // classtwo_id is 0.
            var groups = new List<Erjifenlei.User> { new Erjifenlei.User { Id = 0, Name = "未分类" } };
            string sql = "SELECT id,name FROM classtwo WHERE class_id = @class_id ORDER BY sortid";
            _connection.Open();
            using (SQLiteCommand command = new SQLiteCommand(sql, _connection))
            {
                command.Parameters.AddWithValue("@class_id", SelectedClassId);
                using (SQLiteDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        groups.Add(new Erjifenlei.User
                        {
                            Id = int.Parse(reader["id"].ToString()),
                            Name = reader["name"].ToString(),
                        });
                    }
                }
            }
            _connection.Close();
            GroupList.ItemsSource = groups;
            // Example: groups [未分类 0, A 5, B 7] and selectId 7 give index 2; selectId -1 gives -1,
            // so the next line picks index 1 (A); with only 未分类 it picks 0.
            int index = groups.FindIndex(g => g.Id == selectId);
            GroupList.SelectedIndex = index >= 0 ? index : (groups.Count > 1 ? 1 : 0);
        }

        private void AddGroupButton_Click(object sender, RoutedEventArgs e)
        {
            var window = new Classtwo { class_id = SelectedClassId, Owner = this };
            // Reloads the groups while keeping the current group selected; the id is read when
            // DataAdded fires, not when the dialog opens.
            window.DataAdded += (s, args) => LoadGroups(SelectedClasstwoId);
            window.ShowDialog();
        }

        private void ManageGroupsButton_Click(object sender, RoutedEventArgs e)
        {
            var window = new CyFlsorting(SelectedClassId) { Owner = this };
            window.ShowDialog();
            // Reloads after the dialog closes, whatever it changed; if the selected group is gone,
            // LoadGroups falls back to the first group.
            LoadGroups(SelectedClasstwoId);
        }
        #endregion

        #region 图块
        /// <summary>
        /// Rebuilds the tiles of the selected category and group from the process table.
        /// </summary>
        public void LoadItems()
        {
            MainCanvas.Children.Clear();
            items.Clear();
            // Drops any drag reference so nothing points at a tile that was just removed from the
            // canvas.
            draggedItem = null;
            int classId = SelectedClassId;
            int classtwoId = SelectedClasstwoId;
            // class_id 3 is 常用文件夹, whose urls are folders.
            bool isDirectory = classId == 3;
            string sql = "SELECT id,name,url,backgroud FROM process WHERE class_id = @class_id AND classtwo_id = @classtwo_id ORDER BY sortid";
            _connection.Open();
            using (SQLiteCommand command = new SQLiteCommand(sql, _connection))
            {
                command.Parameters.AddWithValue("@class_id", classId);
                command.Parameters.AddWithValue("@classtwo_id", classtwoId);
                using (SQLiteDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        string url = reader["url"].ToString();
                        // 网址图块自己画字母图标
                        ImageSource icon = classId == 2 ? null : ShellIconHelper.GetIcon(url, isDirectory);
                        // items.Count is this tile's position in sortid order, which is also its
                        // slot index.
                        var item = new DraggableIconItem(this, reader["name"].ToString(), items.Count, icon, isDirectory, url,
                            classId, classtwoId, int.Parse(reader["id"].ToString()), reader["backgroud"].ToString(),
                            iconSize, fontSize, itemHeight);
                        // A separate canvas child that does not take the mouse, so it never blocks
                        // a drag or a drop on the tiles beneath.
                        var indicator = new TextBlock { FontSize = 10, Foreground = Brushes.Gray, IsHitTestVisible = false };
                        MainCanvas.Children.Add(item);
                        MainCanvas.Children.Add(indicator);
                        item.IndexIndicator = indicator;
                        items.Add(item);
                    }
                }
            }
            _connection.Close();
            PlaceItems();
            // Example: "常用软件 / 未分类：共 3 项". GroupList_SelectionChanged ensures SelectedItem is not
            // null here.
            StatusText.Text = $"{categoryNames[classId - 1]} / {((Erjifenlei.User)GroupList.SelectedItem).Name}：共 {items.Count} 项";
        }

        private int GetColumns()
        {
            // Example: a canvas 500 wide gives (int)(500 / 120) = 4 columns; before layout,
            // ActualWidth 0 still gives 1.
            return Math.Max(1, (int)(MainCanvas.ActualWidth / SlotWidth));
        }

        private Point GetSlot(int index)
        {
            int columns = GetColumns();
            // Row-major: with 4 columns and itemHeight 100, index 5 is column 1, row 1, so (120,
            // 100).
            return new Point(index % columns * SlotWidth, index / columns * itemHeight);
        }

        /// <summary>
        /// Puts every tile in its slot and makes the canvas as tall as its rows, so a long group
        /// scrolls.
        /// </summary>
        private void PlaceItems()
        {
            for (int i = 0; i < items.Count; i++)
            {
                Point slot = GetSlot(i);
                items[i].SetPosition(slot.X, slot.Y);
            }
            UpdateCanvasHeight();
        }

        private void UpdateCanvasHeight()
        {
            int columns = GetColumns();
            // Rounds the row count up: 5 tiles in 4 columns give (5 + 3) / 4 = 2 rows, so 200
            // high; no tiles give 0.
            MainCanvas.Height = (items.Count + columns - 1) / columns * itemHeight;
        }

        private void MainCanvas_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Re-lays the grid only on a width change and not during a drag or an animation, so
            // tiles are not pulled out from under the mouse or the timer.
            if (e.WidthChanged && draggedItem == null && !IsAnimating)
                PlaceItems();
        }

        public void StartDrag(DraggableIconItem item, Point position)
        {
            draggedItem = item;
            dragOffset = new Point(position.X - Canvas.GetLeft(item), position.Y - Canvas.GetTop(item));
            // Lifts the tile and its indicator above the others while it moves; EndDrag puts them
            // back at 0.
            Panel.SetZIndex(item, 1);
            Panel.SetZIndex(item.IndexIndicator, 1);
            // Capture keeps mouse events coming to the drag even when the cursor leaves the tile;
            // EndDrag releases it.
            item.CaptureMouse();
        }

        private void MainCanvas_MouseMove(object sender, MouseEventArgs e)
        {
            // Moves the tile only while the left button is still down.
            if (draggedItem != null && e.LeftButton == MouseButtonState.Pressed)
            {
                Point position = e.GetPosition(MainCanvas);
                draggedItem.SetPosition(position.X - dragOffset.X, position.Y - dragOffset.Y);
            }
        }

        /// <summary>
        /// Drops the dragged tile into the slot under its centre. A tile dropped on its own slot
        /// just goes back there, so a click leaves no animation that would swallow the second
        /// click of a double click.
        /// </summary>
        public void EndDrag()
        {
            // Expects a drag in progress: draggedItem is dereferenced with no null check.
            DraggableIconItem item = draggedItem;
            draggedItem = null;
            item.ReleaseMouseCapture();
            Panel.SetZIndex(item, 0);
            Panel.SetZIndex(item.IndexIndicator, 0);

            int columns = GetColumns();
            // Uses the tile's centre: left 250 gives (250 + 60) / 120 = 2, then the column is
            // clamped to 0..columns - 1.
            int column = Math.Min(Math.Max((int)((Canvas.GetLeft(item) + SlotWidth / 2) / SlotWidth), 0), columns - 1);
            // The row has no upper clamp here; the next line limits the final index instead.
            int row = Math.Max((int)((Canvas.GetTop(item) + itemHeight / 2) / itemHeight), 0);
            // Dropping below the last tile sends it to the end: with 4 columns and 6 tiles, row 3,
            // column 1 gives 13, clamped to 5.
            int target = Math.Min(row * columns + column, items.Count - 1);
            int from = items.IndexOf(item);
            if (target == from)
            {
                Point slot = GetSlot(from);
                item.SetPosition(slot.X, slot.Y);
                return;
            }
            // Remove then insert shifts the tiles in between by one: moving position 1 to 3 in
            // [A,B,C,D] gives [A,C,D,B].
            items.RemoveAt(from);
            items.Insert(target, item);
            ApplyOrder();
            StatusText.Text = $"已移动: {item.DisplayName}";
        }

        /// <summary>
        /// Deletes the database row first, then the tile and its indicator; the remaining tiles
        /// close the gap through ApplyOrder.
        /// </summary>
        public void RemoveItem(DraggableIconItem item)
        {
            string sql = "DELETE FROM process WHERE id = @id";
            _connection.Open();
            using (SQLiteCommand command = new SQLiteCommand(sql, _connection))
            {
                command.Parameters.AddWithValue("@id", item.Id);
                command.ExecuteNonQuery();
            }
            _connection.Close();
            MainCanvas.Children.Remove(item);
            MainCanvas.Children.Remove(item.IndexIndicator);
            items.Remove(item);
            // Shrinks the canvas before the tiles glide into their new slots.
            UpdateCanvasHeight();
            ApplyOrder();
            StatusText.Text = $"已删除: {item.DisplayName}";
        }

        /// <summary>
        /// Numbers the tiles in list order, saves that order to process.sortid and glides the
        /// tiles to their slots.
        /// </summary>
        private void ApplyOrder()
        {
            // Writes i + 1, so sortid runs 1..n with no gaps after any move or delete, one UPDATE
            // per tile.
            string sql = "UPDATE process SET sortid = @sortid WHERE id = @id";
            _connection.Open();
            for (int i = 0; i < items.Count; i++)
            {
                items[i].Index = i;
                using (SQLiteCommand command = new SQLiteCommand(sql, _connection))
                {
                    command.Parameters.AddWithValue("@sortid", i + 1);
                    command.Parameters.AddWithValue("@id", items[i].Id);
                    command.ExecuteNonQuery();
                }
            }
            _connection.Close();
            AnimateToSlots();
        }

        private void AnimateToSlots()
        {
            // Takes a copy of the list and fixes start and end points now, so the timer works on
            // this layout only.
            var moving = items.ToList();
            var starts = moving.Select(item => new Point(Canvas.GetLeft(item), Canvas.GetTop(item))).ToList();
            var ends = Enumerable.Range(0, moving.Count).Select(GetSlot).ToList();
            // Stays true until the last tick, blocking relayout on resize.
            IsAnimating = true;
            DateTime begin = DateTime.Now;
            var timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(15) };
            timer.Tick += (s, e) =>
            {
                // Linear over 200 ms by wall clock, so a late tick jumps ahead rather than slowing
                // the move: 100 ms gives t = 0.5, halfway.
                double t = Math.Min((DateTime.Now - begin).TotalMilliseconds / 200, 1);
                for (int i = 0; i < moving.Count; i++)
                {
                    moving[i].SetPosition(starts[i].X + (ends[i].X - starts[i].X) * t,
                                          starts[i].Y + (ends[i].Y - starts[i].Y) * t);
                }
                // Because t is capped at 1, the last tick puts each tile exactly on its slot
                // before the timer stops.
                if (t >= 1)
                {
                    timer.Stop();
                    IsAnimating = false;
                }
            };
            timer.Start();
        }

        /// <summary>
        /// 常用网址 opens Websit; the other categories pick a program, a folder or a file.
        /// </summary>
        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            int classId = SelectedClassId;
            int classtwoId = SelectedClasstwoId;
            // 常用网址 items are added by the Websit dialog, which reports back through DataAdded.
            if (classId == 2)
            {
                var websit = new Websit(classtwoId) { Owner = this };
                websit.DataAdded += (s, args) => LoadItems();
                websit.ShowDialog();
                return;
            }

            string path = null;
            if (classId == 3)
            {
                var folderDialog = new OpenFolderDialog();
                if (folderDialog.ShowDialog(this) == true)
                    path = folderDialog.FolderName;
            }
            else
            {
                var fileDialog = new OpenFileDialog();
                // Only 常用软件 filters to .exe and .lnk; 常用文件 accepts any file.
                if (classId == 1)
                    fileDialog.Filter = "程序|*.exe;*.lnk|所有文件|*.*";
                if (fileDialog.ShowDialog(this) == true)
                    path = fileDialog.FileName;
            }
            // Null when the dialog was cancelled, so nothing is written.
            if (path == null)
                return;

            // 磁盘根目录没有文件夹名，用完整路径作名称
            string name = Path.GetFileName(path);
            if (name == "")
                name = path;
            string sql = "INSERT INTO process (name,url,class_id,classtwo_id,sortid) VALUES (@name,@url,@class_id,@classtwo_id,@sortid);";
            _connection.Open();
            using (SQLiteCommand command = new SQLiteCommand(sql, _connection))
            {
                command.Parameters.AddWithValue("@name", name);
                command.Parameters.AddWithValue("@url", path);
                command.Parameters.AddWithValue("@class_id", classId);
                command.Parameters.AddWithValue("@classtwo_id", classtwoId);
                // With sortid 0 the new tile sorts ahead of tiles that ApplyOrder numbered from 1,
                // so it appears first.
                command.Parameters.AddWithValue("@sortid", 0);
                command.ExecuteNonQuery();
            }
            _connection.Close();
            LoadItems();
        }

        private void DisplaySettingsButton_Click(object sender, RoutedEventArgs e)
        {
            var window = new ConfigWindow(iconSize, fontSize, itemHeight) { Owner = this };
            // The new sizes apply only after OK; LoadItems rebuilds every tile because each one
            // receives these sizes when it is constructed.
            if (window.ShowDialog() == true)
            {
                iconSize = window.IconSize;
                fontSize = window.FontSize;
                itemHeight = window.ItemHeight;
                LoadItems();
            }
        }
        #endregion

        #region 工作计划
        /// <summary>
        /// Projects come from projects.xml beside the program, a serialized WorkPlanData; with no
        /// file the list stays empty.
        /// </summary>
        private void LoadProjects()
        {
            try
            {
                // Resolved beside the program, not from the working directory.
                string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "projects.xml");
                if (File.Exists(path))
                {
                    var serializer = new XmlSerializer(typeof(WorkPlanData));
                    using (var reader = new StreamReader(path))
                    {
                        projects = ((WorkPlanData)serializer.Deserialize(reader)).Projects;
                    }
                }
            }
            catch
            {
                // Handle load error silently
            }
        }

        /// <summary>
        /// Rebuilds the whole list on each call, ordered by the datetimes column.
        /// </summary>
        private void LoadWorkPlan()
        {
            var tasks = new List<WorkTask>();
            string sql = "SELECT * FROM workplan ORDER BY datetimes";
            _connection.Open();
            using (SQLiteCommand command = new SQLiteCommand(sql, _connection))
            {
                using (SQLiteDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        tasks.Add(new WorkTask
                        {
                            Id = int.Parse(reader["id"].ToString()),
                            Title = reader["title"].ToString(),
                            Description = reader["content"].ToString(),
                            DueDate = Convert.ToDateTime(reader["datetimes"]),
                            ProjectId = reader["class_id"].ToString(),
                            ProjectName = reader["classname"].ToString(),
                            ProjectColor = reader["classcolor"].ToString(),
                            Priority = (TaskPriority)Convert.ToInt32(reader["priority"]),
                            IsCompleted = reader["iscompleted"].ToString() == "true",
                        });
                    }
                }
            }
            _connection.Close();
            WorkPlanList.ItemsSource = tasks;
        }

        private void WorkPlanCheckBox_Click(object sender, RoutedEventArgs e)
        {
            var checkBox = (CheckBox)sender;
            // The check box's DataContext is the WorkTask row it is bound to in WorkPlanList.
            var task = (WorkTask)checkBox.DataContext;
            string sql = "UPDATE workplan SET iscompleted = @iscompleted WHERE id = @id";
            _connection.Open();
            using (SQLiteCommand command = new SQLiteCommand(sql, _connection))
            {
                command.Parameters.AddWithValue("@iscompleted", checkBox.IsChecked == true ? "true" : "false");
                command.Parameters.AddWithValue("@id", task.Id);
                command.ExecuteNonQuery();
            }
            _connection.Close();
            // Reloads from the table so the list shows what was saved.
            LoadWorkPlan();
        }

        private void NewPlanButton_Click(object sender, RoutedEventArgs e)
        {
            // A fresh WorkTask goes with id 0, where editing passes the task's own Id.
            var dialog = new TaskDialog(new WorkTask(), projects, 0) { Owner = this };
            if (dialog.ShowDialog() == true)
                LoadWorkPlan();
        }

        private void WorkPlanItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The ListBoxItem's Content is the WorkTask from WorkPlanList.ItemsSource.
            var task = (WorkTask)((ListBoxItem)sender).Content;
            var dialog = new TaskDialog(task, projects, task.Id) { Owner = this };
            if (dialog.ShowDialog() == true)
                LoadWorkPlan();
        }
        #endregion
    }
}
