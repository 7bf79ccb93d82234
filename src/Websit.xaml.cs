/*
 * A window that adds one process row under the classtwo group whose id it receives. The
 * constructor prepares an unopened connection, the fifteen-color palette and a random starting
 * color, and the fifteen color buttons replace that choice. The add button checks the two text
 * boxes, inserts the row, raises DataAdded and closes the window with DialogResult true. The
 * connection is opened and closed around the insert rather than held open.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Microsoft.Win32;
using System.Windows.Markup;
using System.Windows.Shell;
using System.Windows.Interop;
using System.Data.Common;
using System.Data.SQLite;

namespace ProcessGoWithDrag
{
    /// <summary>
    /// Websit.xaml 的交互逻辑
    /// </summary>
    public partial class Websit : Window
    {
        /// <summary>
        /// Raised after the insert has run and before the window closes, so a subscriber can reload
        /// its list and see the new row.
        /// </summary>
        public event EventHandler DataAdded;
        private SQLiteConnection _connection;

        /// <summary>
        /// Order matters: the color buttons pick entries by fixed position, and Websitedit uses the
        /// same order.
        /// </summary>
        private Brush[] brushes;

        public int classtwo_id { get; set; }

        public Websit(int websitclasstwo_id) //构造方法
        {
            // 初始化 SQLite 连接
            _connection = new SQLiteConnection("Data Source=data.db;Version=3;");
            InitializeComponent();

            // 初始化 brushes 数组
            this.brushes = new Brush[]
            {
                Brushes.Red, Brushes.Blue, Brushes.Green, Brushes.Orange,
                Brushes.Purple, Brushes.Magenta, Brushes.Lime, Brushes.Brown,
                Brushes.LightBlue, Brushes.LightGreen, Brushes.LightPink,
                Brushes.Gold, Brushes.Turquoise, Brushes.Coral, Brushes.Orchid
            };
            // Next(brushes.Length) returns 0 to 14, so the starting color can be any of the
            // fifteen entries.
            Random random = new Random();
            selectcolorbutton.Background = brushes[random.Next(brushes.Length)];
            classtwo_id = websitclasstwo_id;
        }
        private void Addclasstwobutton_Click(object sender, RoutedEventArgs e)
        {
            // Blank or whitespace-only input blocks the insert and keeps the window open, but the
            // stored values are the untrimmed texts.
            if (inputwebsit.Text.Trim() != "" && inputwebname.Text.Trim() != "")
            {
                // 插入数据
                string query = "INSERT INTO process (name,url,class_id,classtwo_id,sortid,backgroud)  VALUES (@name,@url,@class_id,@classtwo_id,@sortid,@backgroud);";
                _connection.Open();
                using (SQLiteCommand cmd = new SQLiteCommand(query, _connection))
                {
                    cmd.Parameters.AddWithValue("@name", inputwebname.Text);
                    cmd.Parameters.AddWithValue("@url", inputwebsit.Text);
                    // Every row added here gets class_id 2, the same class_id as one of the
                    // classtwo rows seeded at startup; sortid starts at 0.
                    cmd.Parameters.AddWithValue("@class_id", 2);
                    cmd.Parameters.AddWithValue("@classtwo_id", classtwo_id);
                    cmd.Parameters.AddWithValue("@sortid", 0);
                    // Websitedit reads this column back as text through BrushConverter, so
                    // whatever this parameter becomes in the database has to be a string that
                    // converter can parse.
                    cmd.Parameters.AddWithValue("@backgroud", selectcolorbutton.Background);
                    cmd.ExecuteNonQuery();
                }
                _connection.Close();
            }
            else
            {
                MessageBox.Show("网址和网站名称不能为空！");
                // 窗口留着，让用户改正后再添加
                return;
            }
            OnDataAdded(); // 触发事件
            // Setting DialogResult is valid only when the window was opened with ShowDialog, and
            // setting it already closes the window. The caller gets true only after a successful
            // insert, because the error path returns before this line.
            DialogResult = true;
            this.Close();
        }

        // 触发事件的方法
        protected virtual void OnDataAdded()
        {
            DataAdded?.Invoke(this, EventArgs.Empty);
        }

        private void Closebutton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// button1 to button5 select indices 0 to 4, button21 to button25 select 5 to 9, and
        /// button31 to button35 select 10 to 14; for example, button23 picks index 7, Brown.
        /// </summary>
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
