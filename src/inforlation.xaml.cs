using System;
using System.Windows;
using System.Windows.Controls;
using System.Security.Policy;
using System.Data.SQLite;

namespace ProcessGoWithDrag
{
    /// <summary>
    /// inforlation.xaml 的交互逻辑
    /// </summary>
    public partial class Inforlation : Window
    {
        private SQLiteConnection _connection;
        public int iid { get; set; }
         public Inforlation(int id)
        {
            iid = id;
            _connection = new SQLiteConnection("Data Source=data.db;Version=3;");

            InitializeComponent();
            SQLiteCommand cmdGetDictData = new SQLiteCommand("SELECT * FROM process where id="+ iid, _connection);
            _connection.Open();
            using (SQLiteDataReader reader = cmdGetDictData.ExecuteReader())
            {
                while (reader.Read())
                {
                    usernametext.Text = reader["username"].ToString();
                    pwdtext.Text = reader["pwd"].ToString();
                    notestext.Text =reader["notes"].ToString();
                }
            }

        _connection.Close();

        }

        private void Addclasstwobutton_Click(object sender, RoutedEventArgs e)
        {
            string sqlQuery = "UPDATE process SET username = @username,pwd = @pwd,notes = @notes WHERE id = @id";
            using (SQLiteCommand cmdUser = new SQLiteCommand(sqlQuery, _connection))
            {
                _connection.Open();
                cmdUser.Parameters.AddWithValue("@username", usernametext.Text);
                cmdUser.Parameters.AddWithValue("@pwd", pwdtext.Text);
                cmdUser.Parameters.AddWithValue("@notes", notestext.Text);
                cmdUser.Parameters.AddWithValue("@id", iid);
                int phraserCount = cmdUser.ExecuteNonQuery();
                if (phraserCount == 1)
                    MessageBox.Show("更新成功！");
                else
                    MessageBox.Show("更新失败！");
                _connection.Close();
            }
            _connection.Open();
            DialogResult = true;
            Close();
        }

        private void Closebutton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    private void buttoncopyname1_Click(object sender, RoutedEventArgs e)
    {

            string textToCopy = usernametext.Text;
            if (!string.IsNullOrEmpty(textToCopy))
            {
                Clipboard.SetText(textToCopy); // 复制到系统剪贴板
                labeldianjifuzhi.Content = "已复制：" + textToCopy;

            }
        }
    private void buttoncopypwd1_Click(object sender, RoutedEventArgs e)
    {

            string textToCopy = pwdtext.Text;
            if (!string.IsNullOrEmpty(textToCopy))
            {
                Clipboard.SetText(textToCopy); // 复制到系统剪贴板
                labeldianjifuzhi.Content = "已复制：" + textToCopy;

            }
        }
    }
}
