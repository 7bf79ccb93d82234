/*
 * Builds one tile on the main window's canvas for a program, folder or website row, showing either
 * its image or a coloured letter button above its name. The constructor wires a context menu and
 * mouse handlers. A left press starts a drag through MainWindow.StartDrag; a second press within
 * 800 ms, or a 500 ms hold that stays within 5 pixels, opens the target; release hands back to
 * MainWindow.EndDrag. Ctrl-click deletes through MainWindow.RemoveItem after a prompt, and
 * Shift-click reveals the path in Explorer. Renaming edits the name in place and writes it to the
 * process table in data.db, while the grouping and website dialogs receive the row id and trigger
 * MainWindow.LoadItems when they report a change.
 */
using System;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Input;
using System.Windows.Threading;

namespace ProcessGoWithDrag
{
    /// <summary>
    /// A Border, so the tile itself carries the corner radius, the background and the hover shadow;
    /// its canvas position is set through SetPosition.
    /// </summary>
    public class DraggableIconItem : Border
    {
        // 数据
        public string DisplayName { get; set; }
        public string FilePath { get; set; }
        /// <summary>
        /// Chooses explorer.exe over a shell launch in ExecuteProgram, and the plain-folder form
        /// over /select in ShowInExplorer.
        /// </summary>
        public bool IsDirectory { get; set; }
        public ImageSource Icon { get; set; }
        public int Index { get; set; }
        public int Id { get; set; }
        public string bakgroud { get; set; }

        /// <summary>
        /// Each tile holds its own connection to data.db, resolved against the working directory;
        /// only FinishTubiaoRenaming opens it, for one update, and closes it again.
        /// </summary>
        private SQLiteConnection _connection = new SQLiteConnection("Data Source=data.db;Version=3;");

        // UI元素
        private MainWindow mainWindow;
        /// <summary>
        /// The resting brush that OnMouseLeave puts back; OnMouseEnter assigns a new brush to
        /// Background, so this reference keeps the original look.
        /// </summary>
        private Brush originalBackground;

        // 序号显示
        private TextBlock indexIndicator;
        /// <summary>
        /// The two class ids are handed to Erjifenlei, and did, equal to Id, identifies the row for
        /// Inforlation, Erjifenlei and Websitedit.
        /// </summary>
        private int dclass_id;
        private int dclasstwo_id;
        private int did;
        /// <summary>
        /// Assigning an indicator writes the one-based position into it at once, so a new badge
        /// never shows stale text.
        /// </summary>
        public TextBlock IndexIndicator
        {
            get { return indexIndicator; }
            set
            {
                indexIndicator = value;
                UpdateIndexDisplay();
            }
        }

        // 拖拽相关
        private DateTime lastClickTime = DateTime.MinValue;
        /// <summary>
        /// A new timer is created for each single press and set to null once movement, release or
        /// leaving stops it; the move checks treat null as no hold pending.
        /// </summary>
        private DispatcherTimer longPressTimer;
        /// <summary>
        /// Canvas coordinates of the press, the origin for the 5-pixel movement test.
        /// </summary>
        private Point pressPosition;
        /// <summary>
        /// isLongPressTriggered keeps a hold from opening the target twice; hasMoved records that
        /// the pointer went more than 5 pixels from the press point, which cancels the hold.
        /// </summary>
        private bool isLongPressTriggered = false;
        private bool hasMoved = false;

        /// <summary>
        /// class_id 2 switches the tile to a letter button and the Edit menu entry, instead of the
        /// image and the Explorer entry; backgroud may carry an #AARRGGBB colour for that button.
        /// </summary>
        public DraggableIconItem(MainWindow window, string name, int index,
                                ImageSource icon, bool isDirectory, string filePath,int class_id,int classtwo_id, int id,string backgroud,
                                double iconSize = 48, double fontSize = 12, double itemHeight = 100)
        {
            mainWindow = window;
            DisplayName = name;
            Index = index;
            Icon = icon;
            IsDirectory = isDirectory;
            FilePath = filePath;
            Id = id;
            did = id;

            dclass_id = class_id;
            dclasstwo_id = classtwo_id;

            // 基本设置
            Width = 120;
            // Width is fixed at 120; only the height follows itemHeight.
            Height = itemHeight;
            CornerRadius = new CornerRadius(8);
            Cursor = Cursors.Hand;
            BorderThickness = new Thickness(0);
            BorderBrush = Brushes.DarkGray;

            // 保存原始背景
            originalBackground = Brushes.Transparent;
            // Starting from a SolidColorBrush lets OnMouseEnter derive the hover colour from it.
            Background = originalBackground;

            // 创建内容
            var stackPanel = new StackPanel
            {
                Orientation = Orientation.Vertical,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(5),
                Background = Brushes.Transparent  // 设置StackPanel背景为透明
            };

            // 图标 - 可自适应大小
            var image = new Image
            {
                Width = iconSize,
                Height = iconSize,
                Source = Icon,
                HorizontalAlignment = HorizontalAlignment.Center,
                Stretch = Stretch.Uniform // 保持比例
            };

            // 名称文本 - 设置背景为透明
            var nameText = new TextBlock
            {
                Text = DisplayName,
                Tag = id.ToString(),
                Foreground = Brushes.Black,
                FontSize = fontSize,  // 使用配置的大小
                HorizontalAlignment = HorizontalAlignment.Center,
                TextAlignment = TextAlignment.Center,
                TextWrapping = TextWrapping.Wrap,
                Background = Brushes.Transparent  // 设置文本背景为透明
            };

            // 自适应边距
            double margin = iconSize * 0.2;
            // The gap below the image is a fifth of iconSize, held to 5..15: iconSize 48 gives
            // 9.6, 20 gives 4 raised to 5, and 100 gives 20 cut to 15.
            if (margin < 5) margin = 5;
            if (margin > 15) margin = 15;
            nameText.Margin = new Thickness(0, margin, 0, 0);

            // 设置文本宽度自适应
            nameText.MaxWidth = 110;

            // The letter button shows the first character of the name and is only placed in the
            // tile for class_id 2.
            Button tubiao_button = new Button();
            // 设置按钮直径
            tubiao_button.Content = nameText.Text.Substring(0, 1);

            // backgroud must be non-null here; a leading # is stripped before the length test.
            string hexString = backgroud.Replace("#", "");
            byte alpha = 255;
            byte red = 0;
            byte green = 0;
            byte blue = 0;
            var colorBrushes = new[] {
            Brushes.Red, Brushes.Blue, Brushes.Green, Brushes.Orange,
            Brushes.Purple, Brushes.Magenta, Brushes.Lime, Brushes.Brown,
            Brushes.LightBlue, Brushes.LightGreen, Brushes.LightPink,
            Brushes.Gold, Brushes.Turquoise, Brushes.Coral, Brushes.Orchid
            };
            // Without a usable colour the button gets a random pick from the fifteen brushes, so
            // its colour can differ each time the tiles are rebuilt.
            Random random = new Random();
            tubiao_button.Background = colorBrushes[random.Next(colorBrushes.Length)];
            // Only the eight-digit AARRGGBB form replaces the random colour: "#80FF0000" gives
            // alpha 128, red 255, green 0, blue 0. A six-digit RRGGBB value keeps the random pick.
            if (hexString.Length == 8)
            {
                // ARGB格式
                alpha = Convert.ToByte(hexString.Substring(0, 2), 16);
                red = Convert.ToByte(hexString.Substring(2, 2), 16);
                green = Convert.ToByte(hexString.Substring(4, 2), 16);
                blue = Convert.ToByte(hexString.Substring(6, 2), 16);


                tubiao_button.Background = new SolidColorBrush(Color.FromArgb(alpha, red, green, blue));
            }

            // 设置文字颜色（可选，让文字更清晰）
            tubiao_button.Foreground = Brushes.White; // 或者 Brushes.Black 等

            // 设置按钮大小
            tubiao_button.Width = iconSize;
            tubiao_button.Height = iconSize;
            // For iconSize 48: textHeight is 28 and buttonHeight 38; 28 / 0.8 = 35, capped at 38 ×
            // 0.8 = 30.4, then clamped to 8..36, so the letter is 30.4.
            double textHeight = iconSize - 20;
            double buttonHeight = iconSize - 10;

            // With iconSize 20 or less, textHeight is not positive and the constructor returns
            // here, before the content, the context menu and the mouse handlers are attached.
            if (textHeight <= 0 || buttonHeight <= 0)
                return;

            double targetFontSize = textHeight / 0.8;
            targetFontSize = Math.Min(targetFontSize, buttonHeight * 0.8);

            // 设置文本大小
            targetFontSize = Math.Max(8, Math.Min(targetFontSize, 36));
            tubiao_button.FontSize = targetFontSize;

            // 使用按钮的圆角扩展方法
            MakeButtonRound(tubiao_button, 5); // 设置圆角半径为 5px
            // 设置水平居中
            tubiao_button.HorizontalAlignment = HorizontalAlignment.Center;

            // The overlay is a Border with a Transparent, non-null background, so it is
            // hit-testable and receives pointer input in place of the button beneath it.
            if (class_id == 2)
            {
                var grid = new Grid();
                grid.Children.Add(tubiao_button); // 图标在底层

                // 透明蒙层
                var overlay = new Border
                {
                    Background = Brushes.Transparent,
                    Cursor = Cursors.Hand
                };
                grid.Children.Add(overlay); // 蒙层在顶层

                stackPanel.Children.Add(grid);
            }
            else
                stackPanel.Children.Add(image);
            stackPanel.Children.Add(nameText);
            Child = stackPanel;

            // 创建右键菜单
            var contextMenu = new ContextMenu();

            var openMenuItem = new MenuItem
            {
                Header = "打开"
            };
            openMenuItem.Click += OpenMenuItem_Click;

            var ErjifenleiMenuItem = new MenuItem
            {
                Header = "二级分类"
            };
            ErjifenleiMenuItem.Click += ErjifenleiMenuItem_Click;

            var editMenuItem = new MenuItem
            {
                Header = "编辑"
            };
            editMenuItem.Click += EditMenuItem_Click;

            // The Explorer entry is always created, but it only gets a header and handler, and
            // only joins the menu, when class_id is not 2.
            var showInExplorerMenuItem = new MenuItem();
            if (class_id != 2)
            {
                showInExplorerMenuItem.Header = "在资源管理器中显示";
                showInExplorerMenuItem.Click += ShowInExplorerMenuItem_Click;
            }

            var showinforlationMenuItem = new MenuItem
            {
                Header = "软件信息",
            };
            showinforlationMenuItem.Click += showinforlationMenuItem_Click;
            var renameMenuItem = new MenuItem
            {
                Header = "重命名"
            };
            // Swaps the name TextBlock for a TextBox in the same panel slot; the box copies the
            // row id from the TextBlock's Tag, which FinishTubiaoRenaming parses for the update.
            renameMenuItem.Click += (s, e) =>
            {
                // 创建编辑框
                var editBox = new TextBox
                {
                    Text = nameText.Text,
                    Tag = nameText.Tag,
                    Width = nameText.Width,
                    Height = nameText.Height,
                    FontSize = 14,
                    VerticalContentAlignment = VerticalAlignment.Center,
                    HorizontalContentAlignment = HorizontalAlignment.Center,
                    BorderThickness = new Thickness(2),
                    BorderBrush = Brushes.DodgerBlue
                };

                // 替换显示
                var parent = nameText.Parent as Panel;
                // The Canvas positions copied onto the box only take effect when the parent panel
                // is a Canvas.
                if (parent != null)
                {
                    var index = parent.Children.IndexOf(nameText);
                    parent.Children.RemoveAt(index);
                    Canvas.SetLeft(editBox, Canvas.GetLeft(nameText));
                    Canvas.SetTop(editBox, Canvas.GetTop(nameText));
                    parent.Children.Insert(index, editBox);

                    editBox.Focus();
                    editBox.SelectAll();

                    // Set once a key has finished the edit, so a later LostFocus does not run
                    // FinishTubiaoRenaming a second time on a box that was already removed.
                    bool _isEnterPressed = false;

                    // 处理回车和失焦
                    editBox.KeyDown += (s2, e2) =>
                    {
                        // Enter and Escape both commit the typed text; Escape does not bring back
                        // the old name.
                        if (e2.Key == Key.Return)
                        {
                            FinishTubiaoRenaming(editBox, nameText, parent);
                            _isEnterPressed = true; // 标记已处理
                        }
                        else if (e2.Key == Key.Escape)
                        {
                            FinishTubiaoRenaming(editBox, nameText, parent);
                            _isEnterPressed = true;
                        }
                    };

                    editBox.LostFocus += (s2, e2) =>
                    {
                        // After a key has finished the edit, the flag is only cleared; otherwise
                        // losing focus, such as clicking elsewhere, commits the edit.
                        if (_isEnterPressed)
                        {
                            _isEnterPressed = false; // 重置
                        }
                        else
                            FinishTubiaoRenaming(editBox, nameText, parent);
                    };
                }
            };

            var deleteMenuItem = new MenuItem
            {
                Header = "删除"
            };
            deleteMenuItem.Click += DeleteMenuItem_Click;

            // Menu order: Open, second-level grouping, then Edit for class_id 2 or Explorer
            // otherwise, then information, rename and delete, each group split by a separator.
            contextMenu.Items.Add(openMenuItem);
            contextMenu.Items.Add(new Separator());
            contextMenu.Items.Add(ErjifenleiMenuItem);
            // Only a website tile can be edited in Websitedit.
            if (class_id == 2)
            {
                contextMenu.Items.Add(new Separator());
                contextMenu.Items.Add(editMenuItem);
            }
            if (class_id != 2)
            {
                contextMenu.Items.Add(new Separator());
                contextMenu.Items.Add(showInExplorerMenuItem);
            }
            contextMenu.Items.Add(new Separator());
            contextMenu.Items.Add(showinforlationMenuItem);
            contextMenu.Items.Add(new Separator());
            contextMenu.Items.Add(renameMenuItem);
            contextMenu.Items.Add(new Separator());
            contextMenu.Items.Add(deleteMenuItem);
            ContextMenu = contextMenu;

            // 鼠标事件
            PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
            // The protected override runs the same movement check for each preview move as this
            // handler; both share hasMoved and longPressTimer, so whichever runs second finds the
            // hold already cancelled.
            PreviewMouseMove += OnPreviewMouseMove;
            PreviewMouseLeftButtonUp += OnPreviewMouseLeftButtonUp;
            // MouseLeave has two handlers: OnMouseLeaveHandler cancels a pending hold, and
            // OnMouseLeave restores the background and removes the shadow.
            MouseLeave += OnMouseLeaveHandler;
            MouseEnter += OnMouseEnter;
            MouseLeave += OnMouseLeave;
        }

        /// <summary>
        /// Puts the TextBlock back at the box's index and saves the name for the row id kept in
        /// editBox.Tag. Blank or whitespace-only input keeps the old name, which the update still
        /// writes back.
        /// </summary>
        private void FinishTubiaoRenaming(TextBox editBox, TextBlock nameText, Panel parent)
        {
            // 更新文本
            if (!string.IsNullOrWhiteSpace(editBox.Text))
            {
                nameText.Text = editBox.Text;
            }

            // 恢复TextBlock
            var index = parent.Children.IndexOf(editBox);
            parent.Children.RemoveAt(index);
            parent.Children.Insert(index, nameText);
            // Parameterised update of the process row's name; the connection is opened for this
            // one command and closed afterwards.
            string sql = "UPDATE process SET name = @name where id = @id";
            _connection.Open();
            using (var command = new SQLiteCommand(sql, _connection))
            {
                command.Parameters.AddWithValue("@id", int.Parse(editBox.Tag.ToString()));
                command.Parameters.AddWithValue("@name", nameText.Text);
                command.ExecuteNonQuery();
            }
            _connection.Close();
        }

        // 添加按钮圆角扩展方法
        private void MakeButtonRound(Button button, double radius)
        {
            // 创建自定义按钮样式
            var template = new ControlTemplate(typeof(Button));

            // 创建Border元素
            var border = new FrameworkElementFactory(typeof(Border));
            // Replacing the template drops the button's default look; the Border draws the corner
            // radius and binds its background to the button's own Background, so the colour chosen
            // in the constructor still shows.
            border.SetValue(Border.CornerRadiusProperty, new CornerRadius(radius));
            border.SetValue(Border.BackgroundProperty,
                new System.Windows.Data.Binding("Background") { RelativeSource = new System.Windows.Data.RelativeSource(System.Windows.Data.RelativeSourceMode.TemplatedParent) });

            // 创建ContentPresenter
            var contentPresenter = new FrameworkElementFactory(typeof(ContentPresenter));
            // Centres the letter inside the rounded border.
            contentPresenter.SetValue(ContentPresenter.HorizontalAlignmentProperty, HorizontalAlignment.Center);
            contentPresenter.SetValue(ContentPresenter.VerticalAlignmentProperty, VerticalAlignment.Center);
            border.AppendChild(contentPresenter);

            // 设置模板
            template.VisualTree = border;
            button.Template = template;
        }

        /// <summary>
        /// Handles a left press in a fixed order: ignored while the main window animates, then Ctrl
        /// deletes after a prompt, Shift reveals in Explorer, a press within 800 ms of the last one
        /// opens the target, and any other press arms the hold timer and starts a drag. Ctrl is
        /// tested first, so Ctrl+Shift deletes.
        /// </summary>
        private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // 检查是否正在动画中
            if (mainWindow.IsAnimating) return;

            if (e.ChangedButton == MouseButton.Left)
            {
                if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                {
                    // 确认删除
                    if (MessageBox.Show($"确定要删除 '{DisplayName}' 吗？",
                                      "确认删除",
                                      MessageBoxButton.YesNo,
                                      MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        mainWindow.RemoveItem(this);
                    }
                    e.Handled = true;
                    return;
                }

                if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                {
                    ShowInExplorer();
                    e.Handled = true;
                    return;
                }
            }

            // 检查双击
            if (e.ChangedButton == MouseButton.Left)
            {
                DateTime currentTime = DateTime.Now;
                // The window is 800 ms from the previous single press; after a double click
                // lastClickTime returns to MinValue, so a third quick press starts a new sequence
                // instead of opening again.
                if ((currentTime - lastClickTime).TotalMilliseconds < 800)
                {
                    // 双击打开
                    ExecuteProgram();
                    lastClickTime = DateTime.MinValue;
                    e.Handled = true;
                }
                else
                {
                    // 重置状态
                    isLongPressTriggered = false;
                    hasMoved = false;
                    pressPosition = e.GetPosition(mainWindow.MainCanvas);

                    // 启动长按定时器
                    longPressTimer = new DispatcherTimer();
                    longPressTimer.Interval = TimeSpan.FromMilliseconds(500);
                    longPressTimer.Tick += (s, args) =>
                    {
                        longPressTimer.Stop();

                        // 长按触发条件：没有移动且定时器没有被停止
                        if (!hasMoved && !isLongPressTriggered)
                        {
                            isLongPressTriggered = true;

                            // 视觉反馈
                            this.Opacity = 0.7;

                            // 打开文件
                            ExecuteProgram();
                        }
                    };
                    // The drag starts on the same press, so MainWindow is given the tile while the
                    // timer is still waiting.
                    longPressTimer.Start();

                    // 启动拖拽
                    mainWindow.StartDrag(this, e.GetPosition(mainWindow.MainCanvas));


                    // 记录点击时间
                    lastClickTime = currentTime;

                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Cancels a pending hold once the pointer is more than 5 pixels from the press point,
        /// measured as a straight line in canvas coordinates: 3 right and 4 down is exactly 5 and
        /// keeps the hold, while 4 and 4 is about 5.66 and cancels it.
        /// </summary>
        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            base.OnPreviewMouseMove(e);

            // 检查是否按下左键
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (longPressTimer != null && !hasMoved)
                {
                    // 检查鼠标移动
                    Point currentPosition = e.GetPosition(mainWindow.MainCanvas);
                    double distance = Math.Sqrt(
                        Math.Pow(currentPosition.X - pressPosition.X, 2) +
                        Math.Pow(currentPosition.Y - pressPosition.Y, 2)
                    );

                    if (distance > 5)
                    {
                        // 鼠标移动了，取消长按检测
                        hasMoved = true;
                        this.Opacity = 1.0;

                        if (longPressTimer != null)
                        {
                            longPressTimer.Stop();
                            longPressTimer = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stops any hold, restores opacity, ends the drag only when MainWindow reports this tile
        /// as the dragged one, and clears both flags for the next press.
        /// </summary>
        private void OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // 停止长按定时器
            if (longPressTimer != null)
            {
                longPressTimer.Stop();
                longPressTimer = null;
            }

            // 恢复透明度
            this.Opacity = 1.0;

            if (mainWindow.draggedItem == this)
            {
                mainWindow.EndDrag();
            }

            // 重置检测标志
            hasMoved = false;
            isLongPressTriggered = false;

            e.Handled = true;
        }

        /// <summary>
        /// The same movement test as the override, attached as an instance handler in the
        /// constructor.
        /// </summary>
        private void OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // 如果定时器存在且还没有超时，检查鼠标移动
                if (longPressTimer != null && !hasMoved)
                {
                    Point currentPosition = e.GetPosition(mainWindow.MainCanvas);
                    double distance = Math.Sqrt(
                        Math.Pow(currentPosition.X - pressPosition.X, 2) +
                        Math.Pow(currentPosition.Y - pressPosition.Y, 2)
                    );

                    if (distance > 5)
                    {
                        // 鼠标移动了，取消长按检测
                        hasMoved = true;
                        this.Opacity = 1.0;

                        if (longPressTimer != null)
                        {
                            longPressTimer.Stop();
                            longPressTimer = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Cancels a pending hold and resets the flags when the pointer leaves the tile; it does
        /// not call EndDrag.
        /// </summary>
        private void OnMouseLeaveHandler(object sender, MouseEventArgs e)
        {
            // 停止长按定时器
            if (longPressTimer != null)
            {
                longPressTimer.Stop();
                longPressTimer = null;
            }

            // 恢复透明度
            this.Opacity = 1.0;

            hasMoved = false;
            isLongPressTriggered = false;
        }

        /// <summary>
        /// Only the folder branch writes a success status; a failure from either branch shows a
        /// message box and a failure status naming the tile.
        /// </summary>
        private void ExecuteProgram()
        {
            try
            {
                if (IsDirectory)
                {
                    Process.Start("explorer.exe", FilePath);
                    mainWindow.StatusText.Text = $"已打开文件夹: {DisplayName}";
                }
                else
                {
                    // 使用更安全的方式执行程序
                    // UseShellExecute lets non-executable files open in their associated program.
                    // The working directory is the folder that contains the file.
                    Process.Start(new ProcessStartInfo
                    {
                        FileName = FilePath,
                        UseShellExecute = true,
                        WorkingDirectory = Path.GetDirectoryName(FilePath)
                    });
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show($"无法执行程序: {ex.Message}\n路径: {FilePath}",
                              "错误", MessageBoxButton.OK, MessageBoxImage.Error);
                mainWindow.StatusText.Text = $"执行失败: {DisplayName}";
            }
        }


        private void ShowInExplorer()
        {
            try
            {
                // For a file, /select opens its folder with the file highlighted, and the path is
                // quoted so spaces survive; a folder path is opened directly.
                string arguments = IsDirectory ?
                    FilePath :
                    $"/select, \"{FilePath}\"";
                Process.Start("explorer.exe", arguments);
                mainWindow.StatusText.Text = $"在资源管理器中显示: {DisplayName}";
            }
            catch (Exception ex)
            {
                MessageBox.Show($"无法在资源管理器中显示: {ex.Message}",
                              "错误", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void OpenMenuItem_Click(object sender, RoutedEventArgs e)
        {
            ExecuteProgram();
            e.Handled = true;
        }

        private void ErjifenleiMenuItem_Click(object sender, RoutedEventArgs e)
        {
            ShowErjifenlei();
            e.Handled = true;
        }

        private void ShowInExplorerMenuItem_Click(object sender, RoutedEventArgs e)
        {
            ShowInExplorer();
            e.Handled = true;
        }
        private void showinforlationMenuItem_Click(object sender, RoutedEventArgs e)
        {
            showinforlationg();
            e.Handled = true;
        }
        private void showinforlationg()
        {
            // Modal information dialog for this row id.
            var window = new Inforlation(did);
            window.ShowDialog();
        }
        private void ShowErjifenlei()
        {
            // Modal dialog for moving the row to another second-level group, given the current
            // class ids and the row id.
            var window = new Erjifenlei(dclass_id, dclasstwo_id, did);
            // The row has moved to another group, so the main window reloads its tiles.
            window.DataAdded += (s, e) => mainWindow.LoadItems();
            window.ShowDialog();
        }

        private void EditMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Modal editor for a class_id 2 row; when it raises DataUpdated, the main window
            // rebuilds its tiles.
            var window = new Websitedit(did);
            window.DataUpdated += (s, args) => mainWindow.LoadItems();
            window.ShowDialog();
            e.Handled = true;
        }

        private void DeleteMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // The same confirmation as Ctrl-click; the removal itself is done by
            // MainWindow.RemoveItem.
            if (MessageBox.Show($"确定要删除 '{DisplayName}' 吗？",
                              "确认删除",
                              MessageBoxButton.YesNo,
                              MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                mainWindow.RemoveItem(this);
            }
            e.Handled = true;
        }

        // 设置位置和序号显示
        public void SetPosition(double x, double y)
        {
            // Moves the tile and keeps its number badge 2 pixels inside the top-left corner,
            // refreshing the text in case Index has changed since the badge was assigned.
            Canvas.SetLeft(this, x);
            Canvas.SetTop(this, y);

            // 更新序号指示器位置
            if (indexIndicator != null)
            {
                Canvas.SetLeft(indexIndicator, x + 2);
                Canvas.SetTop(indexIndicator, y + 2);
                UpdateIndexDisplay();
            }
        }

        // 更新序号显示
        private void UpdateIndexDisplay()
        {
            if (indexIndicator != null)
            {
                // Index is zero-based and the badge one-based: Index 0 shows 1.
                indexIndicator.Text = (Index + 1).ToString();
            }
        }

        /// <summary>
        /// Only acts when Background is a SolidColorBrush: it keeps the RGB channels, sets alpha to
        /// 230 and adds a soft black drop shadow. From the transparent resting brush, this makes
        /// the tile mostly opaque on hover.
        /// </summary>
        private void OnMouseEnter(object sender, MouseEventArgs e)
        {
            // 保存原始背景色
            if (Background is SolidColorBrush originalBrush)
            {
                // 解析原始颜色
                Color originalColor = originalBrush.Color;

                // 创建稍微透明的背景色
                // 将alpha值设为230，数值越小越透明
                Color transparentColor = Color.FromArgb(230, originalColor.R, originalColor.G, originalColor.B);

                // 设置半透明背景
                Background = new SolidColorBrush(transparentColor);

                // 添加阴影效果（增加透明感）
                var shadowEffect = new System.Windows.Media.Effects.DropShadowEffect();
                shadowEffect.Color = Colors.Black;
                shadowEffect.ShadowDepth = 4;
                shadowEffect.BlurRadius = 12;
                shadowEffect.Opacity = 0.4;
                Effect = shadowEffect;
            }
        }

        private void OnMouseLeave(object sender, MouseEventArgs e)
        {
            // Returns to the resting brush instead of undoing the alpha change, so each hover
            // starts from the original colour.
            Background = originalBackground;
            Effect = null;
        }
    }
}
