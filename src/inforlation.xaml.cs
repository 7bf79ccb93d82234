/*
 * Shows one row of the process table in an editable window. The constructor loads the username,
 * password and notes for the given id and decrypts the stored password. The update button writes
 * the edited values back, with the password encrypted again. Both steps open and close the same
 * connection around their work, so it is closed whenever the window is idle. Two copy buttons put
 * the username or the password on the clipboard.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Security.Policy;
using System.Security.Cryptography;
using System.Text;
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
            // The id is an int, so the concatenated query holds only digits. With no matching row
            // the loop never runs and the text boxes keep their XAML content; with several rows,
            // the last one read wins.
            SQLiteCommand cmdGetDictData = new SQLiteCommand("SELECT * FROM process where id="+ iid, _connection);
            _connection.Open();
            using (SQLiteDataReader reader = cmdGetDictData.ExecuteReader())
            {
                while (reader.Read())
                {
                    usernametext.Text = reader["username"].ToString();
                    pwdtext.Text = UnprotectPwd(reader["pwd"].ToString());
                    notestext.Text =reader["notes"].ToString();
                }
            }

        _connection.Close();

        }

        private void Addclasstwobutton_Click(object sender, RoutedEventArgs e)
        {
            // Parameters carry the values, and the password goes through ProtectPwd, so the column
            // holds Base64 DPAPI output rather than the typed text.
            string sqlQuery = "UPDATE process SET username = @username,pwd = @pwd,notes = @notes WHERE id = @id";
            using (SQLiteCommand cmdUser = new SQLiteCommand(sqlQuery, _connection))
            {
                _connection.Open();
                cmdUser.Parameters.AddWithValue("@username", usernametext.Text);
                cmdUser.Parameters.AddWithValue("@pwd", ProtectPwd(pwdtext.Text));
                cmdUser.Parameters.AddWithValue("@notes", notestext.Text);
                cmdUser.Parameters.AddWithValue("@id", iid);
                int rowsAffected = cmdUser.ExecuteNonQuery();
                // A single id should touch exactly one row. A count of 0, for example when the row
                // no longer exists, shows the failure message, but the window still closes with
                // DialogResult true.
                if (rowsAffected == 1)
                    MessageBox.Show("更新成功！");
                else
                    MessageBox.Show("更新失败！");
                _connection.Close();
            }
            DialogResult = true;
            Close();
        }

        // 密码用 Windows 数据保护（DPAPI，当前用户）加密后以 Base64 存入 data.db
        private static string ProtectPwd(string pwd)
        {
            return Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(pwd), null, DataProtectionScope.CurrentUser));
        }
        // 解不开的是以前存下的明文，原样显示，下次保存时加密
        private static string UnprotectPwd(string stored)
        {
            // Only a Base64 format error or a DPAPI failure, such as data protected under another
            // Windows user, is treated as plaintext; any other exception still propagates to the
            // constructor.
            try
            {
                return Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(stored), null, DataProtectionScope.CurrentUser));
            }
            catch (Exception ex) when (ex is FormatException || ex is CryptographicException)
            {
                return stored;
            }
        }

        private void Closebutton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    private void buttoncopyname1_Click(object sender, RoutedEventArgs e)
    {

            string textToCopy = usernametext.Text;
            // Empty text skips both the clipboard and the label, so the label keeps its previous
            // message.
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
