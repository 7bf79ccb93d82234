/*
 * A window that edits one existing process row chosen by id. The constructor builds the controls
 * and the palette, stores the id and calls LoadItemData. LoadItemData reads name, url and
 * backgroud for that id into the text boxes and the color button. The color buttons overwrite the
 * color, and the save button checks the two text boxes, writes name, url and color back to the
 * same row, raises DataUpdated and closes with DialogResult true. class_id, classtwo_id and sortid
 * are never written, so the row stays in its group and keeps its position.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Data.SQLite;

namespace ProcessGoWithDrag
{
    /// <summary>
    /// Websitedit.xaml 的交互逻辑
    /// </summary>
    public partial class Websitedit : Window
    {
        /// <summary>
        /// Raised after the UPDATE runs and before the window closes; it fires even when no row had
        /// the id, because the affected row count is not checked.
        /// </summary>
        public event EventHandler DataUpdated;
        private int _itemId; // 用于存储更新的记录ID
        private SQLiteConnection _connection;

        /// <summary>
        /// Same order as in Websit, so a given button yields the same color in both windows.
        /// </summary>
        private Brush[] brushes;
        public Websitedit(int itemId)
        {
            InitializeComponent();

            // 初始化 brushes 数组
            this.brushes = new Brush[]
            {
                Brushes.Red, Brushes.Blue, Brushes.Green, Brushes.Orange,
                Brushes.Purple, Brushes.Magenta, Brushes.Lime, Brushes.Brown,
                Brushes.LightBlue, Brushes.LightGreen, Brushes.LightPink,
                Brushes.Gold, Brushes.Turquoise, Brushes.Coral, Brushes.Orchid
            };

            // 初始化 SQLite 连接
            _connection = new SQLiteConnection("Data Source=data.db;Version=3;");
            // Must be set before LoadItemData, whose query binds _itemId, and after
            // InitializeComponent, because the loader writes into the controls.
            _itemId = itemId;
            LoadItemData();
        }
        private void LoadItemData()
        {
            _connection.Open();

            // 查询数据库并填充控件
            string query = "SELECT name,backgroud,url FROM process where id = @id";
            using (SQLiteCommand command = new SQLiteCommand(query, _connection))
            {
                command.Parameters.AddWithValue("@id", _itemId);
                using (SQLiteDataReader reader = command.ExecuteReader())
                {
                    // If no row has this id, the controls keep their XAML defaults, and a later
                    // save updates nothing.
                    if (reader.Read())
                    {
                        inputwebname.Text = reader["name"].ToString();
                        inputwebsit.Text = reader["url"].ToString();
                        string backgroundColorString = reader["backgroud"].ToString();
                        BrushConverter brushConverter = new BrushConverter();
                        // ConvertFromString accepts color names and hex forms such as "#FFFF0000".
                        // Text it cannot parse makes it throw, and the exception propagates out of
                        // the constructor.
                        Brush brush = (Brush)brushConverter.ConvertFromString(backgroundColorString);
                        selectcolorbutton.Background = brush;
                    }
                }
            }

            _connection.Close();
        }
        private void Addclasstwobutton_Click(object sender, RoutedEventArgs e)
        {
            // Same rule as the add window: whitespace-only fields are refused and the window stays
            // open, but the untrimmed text is saved.
            if (inputwebsit.Text.Trim() != "" && inputwebname.Text.Trim() != "")
            {
                // 更新数据库中的现有图标记录
                string query = "UPDATE process SET name=@name,url=@url,backgroud = @backgroud WHERE id=@id";
                _connection.Open();
                using (SQLiteCommand cmd = new SQLiteCommand(query, _connection))
                {
                    cmd.Parameters.AddWithValue("@name", inputwebname.Text);
                    cmd.Parameters.AddWithValue("@url", inputwebsit.Text);
                    // The color is bound the same way Websit binds it on insert, so the stored
                    // value keeps one form that LoadItemData parses on the next open.
                    cmd.Parameters.AddWithValue("@backgroud", selectcolorbutton.Background);
                    cmd.Parameters.AddWithValue("@id", _itemId); // 用于指定要更新的记录
                    cmd.ExecuteNonQuery();
                }
                _connection.Close();
            }
            else
            {
                MessageBox.Show("网址和名称不能为空！");
                // 窗口留着，让用户改正后再保存
                return;
            }
            OnDataUpdated(); // 触发事件
            // Only a successful save sets DialogResult to true; closing through Closebutton leaves
            // it unset, so a ShowDialog caller gets false.
            DialogResult = true;
            this.Close();
        }
        protected virtual void OnDataUpdated()
        {
            DataUpdated?.Invoke(this, EventArgs.Empty);
        }
        private void Closebutton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            selectcolorbutton.Background = brushes[0];
        }
        private void button2_Click(object sender, RoutedEventArgs e)
        {
            selectcolorbutton.Background = brushes[1];
        }
        private void button3_Click(object sender, RoutedEventArgs e)
        {
            selectcolorbutton.Background = brushes[2];
        }
        private void button4_Click(object sender, RoutedEventArgs e)
        {
            selectcolorbutton.Background = brushes[3];
        }
        private void button5_Click(object sender, RoutedEventArgs e)
        {
            selectcolorbutton.Background = brushes[4];
        }

        private void button21_Click(object sender, RoutedEventArgs e)
        {
            selectcolorbutton.Background = brushes[5];
        }

        private void button22_Click(object sender, RoutedEventArgs e)
        {
            selectcolorbutton.Background = brushes[6];
        }

        private void button23_Click(object sender, RoutedEventArgs e)
        {
            selectcolorbutton.Background = brushes[7];
        }

        private void button24_Click(object sender, RoutedEventArgs e)
        {
            selectcolorbutton.Background = brushes[8];
        }

        private void button25_Click(object sender, RoutedEventArgs e)
        {
            selectcolorbutton.Background = brushes[9];
        }

        private void button31_Click(object sender, RoutedEventArgs e)
        {
            selectcolorbutton.Background = brushes[10];
        }

        private void button32_Click(object sender, RoutedEventArgs e)
        {
            selectcolorbutton.Background = brushes[11];
        }

        private void button33_Click(object sender, RoutedEventArgs e)
        {
            selectcolorbutton.Background = brushes[12];
        }

        private void button34_Click(object sender, RoutedEventArgs e)
        {
            selectcolorbutton.Background = brushes[13];
        }

        private void button35_Click(object sender, RoutedEventArgs e)
        {
            selectcolorbutton.Background = brushes[14];
        }
    }
}
