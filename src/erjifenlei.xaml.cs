/*
 * Dialog that files one process row under a second-level category. The combo box lists a first
 * entry with Id 0, meaning uncategorised, followed by the classtwo rows of the given class_id, and
 * preselects the entry whose Id equals the row's current classtwo_id. Confirming writes the chosen
 * Id into process.classtwo_id for the row whose id was passed in, shows the result, raises
 * DataAdded and closes with DialogResult true.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Data.SQLite;
using System.Windows.Controls;
using System.Collections.ObjectModel;
namespace ProcessGoWithDrag
{
    /// <summary>
    /// erjifenlei.xaml 的交互逻辑
    /// </summary>
    public partial class Erjifenlei : Window
    {
        // 定义 DataAdded 事件
        public event EventHandler DataAdded;
        private SQLiteConnection _connection;
        /// <summary>
        /// id of the process row that the confirm button updates.
        /// </summary>
        private int did = 0;
        private int dclasstwo_id = 0;
        /// <summary>
        /// Combo box entry: Id is a classtwo id, or 0 for the uncategorised entry.
        /// </summary>
        public class User
        {
            public int Id { get; set; }
            public string Name { get; set; }
            public User() { }  // 不带参数的构造函数
        }

        private ObservableCollection<User> _users = new ObservableCollection<User>();
        public Erjifenlei(int class_id, int classtwo_id, int id)
        {
            did = id;
            dclasstwo_id = classtwo_id;
            _connection = new SQLiteConnection("Data Source=data.db;Version=3;");
            InitializeComponent();
            string sql = "SELECT * FROM classtwo where class_id=@class_id";
            SQLiteCommand command = new SQLiteCommand(sql, _connection);
            command.Parameters.AddWithValue("@class_id", class_id);
            List<User> userlist2 = new List<User>();
            _connection.Open();
            // Added before the query results, so it always sits at index 0 and is the fallback
            // selection.
            userlist2.Add(new User
            {
                Id = 0,
                Name = "未分类",
            });
            using (SQLiteDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    userlist2.Add(new User
                    {
                        Id = int.Parse(reader["id"].ToString()),
                        Name = reader["name"].ToString(),
                    });
                }
            }
            _connection.Close();
            // Finds the preselected position; if no Id matches classtwo_id, index stays 0.
            // Example: Ids 0, 7, 9 with classtwo_id 9 give index 2. With duplicate Ids the last
            // match wins.
            int index = 0;
            int currentconut = 0;
            foreach (var item in userlist2)
            {
                _users.Add(item);
                if (item.Id == classtwo_id)
                    index = currentconut;
                currentconut++;
            }
            erjifenleiCombox.ItemsSource = _users;
            erjifenleiCombox.SelectedIndex = index;
        }

        private void Addclasstwobutton_Click(object sender, RoutedEventArgs e)
        {
            int classtwo_id = 0;
            if (erjifenleiCombox.SelectedValue != null)
            {
               // The cast unboxes, so SelectedValue must be a boxed int such as the entry's Id;
               // with nothing selected, classtwo_id stays 0, the uncategorised value.
               classtwo_id = (int)erjifenleiCombox.SelectedValue;
            }
            string sql = "UPDATE process SET classtwo_id = @classtwo_id WHERE id = @id";
            using (SQLiteCommand cmd = new SQLiteCommand(sql, _connection))
            {
                // 打开数据库连接
                _connection.Open();
                // 设置参数
                cmd.Parameters.AddWithValue("@classtwo_id", classtwo_id);
                cmd.Parameters.AddWithValue("@id", did);
                // 执行 SQL 命令，并返回受影响的行数
                int rowsAffected = cmd.ExecuteNonQuery();
                // 如果 rowsAffected 等于 1，则显示一条成功的提示消息
                if (rowsAffected == 1)
                {
                    MessageBox.Show("更新成功！");
                }
                else
                {
                    // 否则，显示一条失败的提示消息
                    MessageBox.Show("更新失败！");
                }
                // 关闭数据库连接
                _connection.Close();
            }
            // 触发 DataAdded 事件
            OnDataAdded();
            // DataAdded is raised and the dialog closes with true even when the update reported
            // failure.
            DialogResult = true;
            Close();
        }
        //实现一个方法，该方法会在需要通知外部其他对象时被调用。它会检查是否有任何其他对象订阅了该事件，如果有，则调用订阅者的处理方法
        protected virtual void OnDataAdded()
        {
            DataAdded?.Invoke(this, EventArgs.Empty);
        }

        private void Closebutton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
