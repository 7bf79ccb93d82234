/*
 * Dialog that inserts one second-level category into the classtwo table of data.db under the
 * caller-supplied class_id, then raises DataAdded, sets DialogResult to true and closes. class_id
 * must be set before the window loads and before the add button is pressed: the title handler
 * picks one of four labels from it, and the insert stores it.
 */
using System;
using System.Windows;
using System.Data.SQLite;

namespace ProcessGoWithDrag
{
    /// <summary>
    /// classtwo.xaml 的交互逻辑
    /// </summary>
    public partial class Classtwo : Window
    {
        // 定义 DataAdded 事件
        public event EventHandler DataAdded;
        private SQLiteConnection _connection;
        /// <summary>
        /// Values other than 1 to 4 leave the title label unchanged.
        /// </summary>
        public int class_id { get; set; }
        public Classtwo()
        {
            _connection = new SQLiteConnection("Data Source=data.db;Version=3;");
            InitializeComponent();
        }

        private void Addclasstwobutton_Click(object sender, RoutedEventArgs e)
        {
            string sql = "INSERT INTO classtwo (name,class_id,sortid) VALUES (@name,@class_id,@sortid);";
            _connection.Open();
            using (SQLiteCommand cmd = new SQLiteCommand(sql, _connection))
            {
                // 添加参数，使用参数化查询防止 SQL 注入攻击
                cmd.Parameters.AddWithValue("@name", Classtwonametext.Text);
                cmd.Parameters.AddWithValue("@class_id", class_id);
                // A new row starts at sortid 0, so it lists ahead of its siblings until the
                // sorting window renumbers them to 1..N.
                cmd.Parameters.AddWithValue("@sortid", 0);
                // 执行 SQL 命令
                cmd.ExecuteNonQuery();
            }
            _connection.Close();
            OnDataAdded();
            DialogResult = true;
            Close();
        }
        protected virtual void OnDataAdded()
        {
            DataAdded?.Invoke(this, EventArgs.Empty);
        }

        private void Closebutton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        //根据传入的类别的值，做出标题
        private void Classtwo_Loaded(object sender, RoutedEventArgs e)
        {
            if (class_id == 1)
                tilelabel.Content = "在“常用软件”下添加二级类别：";
            else if (class_id == 2)
                tilelabel.Content = "在“常用网址”下添加二级类别：";
            else if (class_id == 3)
                tilelabel.Content = "在“常用文件夹件”下添加二级类别：";
            else if (class_id == 4)
                tilelabel.Content = "在“常用文件”下添加二级类别：";
        }
    }
}
