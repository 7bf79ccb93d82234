/*
 * Window for ordering and editing the second-level categories of one class: it lists the classtwo
 * rows with that class_id by sortid, and lets the user rename, delete, or move the selected row up
 * or down. Each change runs against data.db through one shared connection that each method opens
 * and closes itself, and then updatedatagrid reloads the grid. The constructor and both move
 * handlers first call sorting(), which rewrites sortids to 1..N in their current order, so
 * neighbours differ by exactly one. Row values are read from the selected row's rendered template
 * cells: column 0 holds textboxid and textboxsortid, and column 2 holds textboxname.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Data.SQLite;
using System.Windows.Controls;
using System.Collections.ObjectModel;
namespace ProcessGoWithDrag
{
    /// <summary>
    /// cyflsorting.xaml 的交互逻辑
    /// </summary>
    public partial class CyFlsorting : Window
    {
        // 定义 DataAdded 事件
        public event EventHandler DataAdded;
        private SQLiteConnection _connection;
        /// <summary>
        /// Set by the constructor; every query here filters on it, so renumbering and moves stay
        /// within one class.
        /// </summary>
        public int Cclass_id = 0;
        /// <summary>
        /// Row shown in the grid, filled from the id, sortid and name columns; int.Parse on their
        /// text means id and sortid must hold integers.
        /// </summary>
        public class User
        {
            public int Id { get; set; }
            public int Sortid { get; set; }
            public string Name { get; set; }
            public User() { }  // 不带参数的构造函数
        }

        private ObservableCollection<User> _users = new ObservableCollection<User>();
        public CyFlsorting(int class_id)
        {
            // 初始化一个新的 SQLiteConnection 对象，指定数据库文件和版本
            Cclass_id = class_id;
            _connection = new SQLiteConnection("Data Source=data.db;Version=3;");
            InitializeComponent();
            // Renumbers to 1..N first, so the sortids the grid shows are the ones every move reads.
            sorting();
            //查找出含特定类别的SQL
            string sqlerji = "SELECT * FROM classtwo where class_id=@class_id order by sortid asc";
            // Same query as updatedatagrid, so the grid opens in the order that the move and
            // delete handlers assume.
            SQLiteCommand command = new SQLiteCommand(sqlerji, _connection);
            command.Parameters.AddWithValue("@class_id", class_id);
            // 创建一个空的 List 对象，用于存储从数据库中读取的数据
            List<User> userlist = new List<User>();
            // 打开数据库连接
            _connection.Open();
            // 执行 SQL 命令，并获取一个 SQLiteDataReader 对象
            using (SQLiteDataReader reader = command.ExecuteReader())
            {
                // 循环读取每一行数据，并将其添加到 userlist 中
                while (reader.Read())
                {
                    userlist.Add(new User
                    {
                        Id = int.Parse(reader["id"].ToString()),
                        Sortid = int.Parse(reader["sortid"].ToString()),
                        Name = reader["name"].ToString(),
                    });
                }
            }
            // 关闭数据库连接
            _connection.Close();
            // 设置 datagridcyflsorting 的数据源为 userlist
            datagridcyflsorting.ItemsSource = userlist;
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
        //编辑事件
        private void Bianji_Click(object sender, RoutedEventArgs e)
        {
            // 没有选中行时不做任何事
            if (datagridcyflsorting.SelectedIndex < 0) return;
            // Renames by id only; sortid and class_id are untouched.
            string sql = "UPDATE classtwo SET name = @name  WHERE id = @id";
            // 打开数据库连接
            _connection.Open();
            using (SQLiteCommand cmd = new SQLiteCommand(sql, _connection))
            {
                // 设置参数

                // 获取当前选中行
                DataGridTemplateColumn col = datagridcyflsorting.Columns[0] as DataGridTemplateColumn;
                // Reads the id from the rendered cell of the selected row.
                FrameworkElement objelement = col.GetCellContent
                (datagridcyflsorting.Items[datagridcyflsorting.SelectedIndex]);
                // 获取 TextBox 控件
                TextBox idtext = col.CellTemplate.FindName("textboxid", objelement) as TextBox;
                 // 获取当前选中行
                DataGridTemplateColumn col2 = datagridcyflsorting.Columns[2] as DataGridTemplateColumn;
                // The new name comes from the editable cell in column 2, so text typed into the
                // grid is what gets saved.
                FrameworkElement objelement2 = col2.GetCellContent
                (datagridcyflsorting.Items[datagridcyflsorting.SelectedIndex]);
                TextBox nametext = col2.CellTemplate.FindName("textboxname", objelement2) as TextBox;

                // The id text comes from the rendered cell and is parsed back to an integer here.
                cmd.Parameters.AddWithValue("@id", int.Parse(idtext.Text));
                cmd.Parameters.AddWithValue("@name", nametext.Text);
                // 执行 SQL 命令，并返回受影响的行数
                int rowsAffected = cmd.ExecuteNonQuery();
                // 如果 rowsAffected 等于 1，则显示一条成功的提示消息
                if (rowsAffected == 1)
                {
                    // Exactly one row must match the id; zero matches means no row with that id
                    // exists.
                    MessageBox.Show("更新成功！");
                }
                else
                {
                    // 否则，显示一条失败的提示消息
                    MessageBox.Show("更新失败！");
                }
            }
            // 关闭数据库连接
            _connection.Close();
            // Reloads from the database so the grid shows what was stored, not just what was
            // typed.
            updatedatagrid();
        }
        //删除类别
        private void Shangchu_Click(object sender, RoutedEventArgs e)
        {
            // 没有选中行时不做任何事
            if (datagridcyflsorting.SelectedIndex < 0) return;
            //定义删除的sql语句：根据id删除数据
            string deletesql = "DELETE FROM classtwo WHERE id = @id";
            //按照排序重定义id再根据id删除数据
             // 打开数据库连接
            _connection.Open();
            // The delete command is prepared first, but it runs only after the rows behind the
            // selected one have closed the gap.
            using (SQLiteCommand cmd = new SQLiteCommand(deletesql, _connection))
            {
                // 获取当前选中行
                DataGridTemplateColumn col = datagridcyflsorting.Columns[0] as DataGridTemplateColumn;
                // The selected row's column 0 cell supplies the sortid used to close the gap.
                FrameworkElement objelement = col.GetCellContent
                (datagridcyflsorting.Items[datagridcyflsorting.SelectedIndex]);
                // 获取 TextBox 控件
                TextBox sortidtext = col.CellTemplate.FindName("textboxsortid", objelement) as TextBox;
                //排序后数据重编号
                string sortsql = "UPDATE classtwo SET sortid = sortid-1 WHERE class_id = @class_id and sortid>=@sortid";
                int rowsAffected = 0;
                // Shifts the selected row and every later row in the class down by one before the
                // delete. Example: sortids 1,2,3,4 with row 2 selected give 1,1,2,3, and deleting
                // the selected row leaves 1,2,3.
                using (SQLiteCommand cmdsort = new SQLiteCommand(sortsql, _connection))
                {
                    // 设置参数
                    cmdsort.Parameters.AddWithValue("@class_id", Cclass_id);
                    // The sortid is bound as the cell's text, not as a parsed int.
                    cmdsort.Parameters.AddWithValue("@sortid", sortidtext.Text);
                    // 执行 SQL 命令，并返回受影响的行数
                    rowsAffected = cmdsort.ExecuteNonQuery();
                }
                  // 获取当前选中行
                DataGridTemplateColumn col2 = datagridcyflsorting.Columns[0] as DataGridTemplateColumn;
                // The id is read again from the same column 0 cell. The delete below runs only if
                // the shift touched a row, which includes the selected row when its grid sortid
                // matches the table; otherwise nothing is deleted and no message appears.
                FrameworkElement objelement2 = col2.GetCellContent
                (datagridcyflsorting.Items[datagridcyflsorting.SelectedIndex]);
                // 获取 TextBox 控件
                TextBox idtext = col2.CellTemplate.FindName("textboxid", objelement2) as TextBox;
                // 设置参数
                cmd.Parameters.AddWithValue("@id", int.Parse(idtext.Text));

                //判断排序重编业务号是否成功
                if (rowsAffected >= 1)
                {
                    // 执行 SQL 命令，并返回受影响的行数
                    int rowsAffectedcmd = cmd.ExecuteNonQuery();
                    // 如果 rowsAffected 等于 1，则显示一条成功的提示消息
                    if (rowsAffectedcmd == 1)
                    {
                        MessageBox.Show("删除成功！");
                    }
                    else
                    {
                        // 否则，显示一条失败的提示消息
                        MessageBox.Show("删除失败！");
                    }
                }
            }

            // 关闭数据库连接
            _connection.Close();
            // When the class held 1..N before the delete, the reload shows 1..N-1 without another
            // sorting() call.
            updatedatagrid();
        }
        //排序上升
        private void Paixuxinagshang_Click(object sender, RoutedEventArgs e)
        {
            // 没有选中行时不做任何事
            if (datagridcyflsorting.SelectedIndex < 0) return;
            //执行是先进行刷新编号后在上升
            sorting();
            //获取数据表格的信息
            DataGridTemplateColumn col = datagridcyflsorting.Columns[0] as DataGridTemplateColumn;
            // sorting() renumbers the database to 1..N, which the grid already shows: the window
            // renumbered when it opened and reloads after every change.
            FrameworkElement objelement = col.GetCellContent
                (datagridcyflsorting.Items[datagridcyflsorting.SelectedIndex]);
            // Both values come from the same column 0 cell: the row's id and its sortid s.
            TextBox idtext = col.CellTemplate.FindName("textboxid", objelement) as TextBox;
            TextBox sortidtext = col.CellTemplate.FindName("textboxsortid", objelement) as TextBox;
            //把第N-1条记录顺序改成N
            string sql = "UPDATE classtwo SET sortid =sortid-1 WHERE id = @id";
            int rowsAffected = 0;
            // sorting() opened and closed the connection itself, so it must finish before this
            // Open; opening an already open SQLiteConnection throws.
            _connection.Open();
            using (SQLiteCommand cmd = new SQLiteCommand(sql, _connection))
            {
                // First the row just above, with sortid s-1 in this class, moves down to s; then
                // the selected row moves up to s-1. Example: A=1, B=2, C=3 with C selected gives
                // B=3, C=2, so the order becomes A, C, B.
                string sqlupdateup = "UPDATE classtwo SET sortid =sortid+1 WHERE sortid = @sortid and  class_id=@class_id";
                using (SQLiteCommand cmdupdateup = new SQLiteCommand(sqlupdateup, _connection))
                {
                    cmdupdateup.Parameters.AddWithValue("@sortid", int.Parse(sortidtext.Text) - 1);
                    cmdupdateup.Parameters.AddWithValue("@class_id", Cclass_id);
                    rowsAffected = cmdupdateup.ExecuteNonQuery();
                }
                // On the top row s-1 is 0, which no row holds after sorting(), so nothing changes.
                // The selected row moves only when a neighbour was found, which keeps sortids
                // unique.
                if (rowsAffected >= 1)
                {
                    cmd.Parameters.AddWithValue("@id", int.Parse(idtext.Text));
                    // 执行 SQL 命令，并返回受影响的行数
                    cmd.ExecuteNonQuery();
                }
            }
            // 关闭数据库连接
            _connection.Close();
            // Reloading keeps the grid's sortids equal to the table's, which the next move reads.
            updatedatagrid();
        }
        //排序下降
        private void Paixuxinagxia_Click(object sender, RoutedEventArgs e)
        {
            // 没有选中行时不做任何事
            if (datagridcyflsorting.SelectedIndex < 0) return;
            // Renumbers first, as in the move-up handler, and closes the connection before the
            // Open below.
            sorting();
            //获取数据表格的信息
            DataGridTemplateColumn col = datagridcyflsorting.Columns[0] as DataGridTemplateColumn;
            FrameworkElement objelement = col.GetCellContent
                (datagridcyflsorting.Items[datagridcyflsorting.SelectedIndex]);
            TextBox idtext = col.CellTemplate.FindName("textboxid", objelement) as TextBox;
            TextBox sortidtext = col.CellTemplate.FindName("textboxsortid", objelement) as TextBox;
            //把第N+1条记录顺序改成N
            string sql = "UPDATE classtwo SET sortid =sortid+1 WHERE id = @id";
            int rowsAffected = 0;
            // 打开数据库连接
            _connection.Open();
            using (SQLiteCommand cmd = new SQLiteCommand(sql, _connection))
            {
                // Mirror of the move up: the row below, at s+1, moves up to s, then the selected
                // row moves down to s+1. Example: A=1, B=2, C=3 with A selected gives B=1, A=2.
                string sqlupdateup = "UPDATE classtwo SET sortid =sortid-1 WHERE sortid = @sortid and  class_id=@class_id";
                using (SQLiteCommand cmdupdateup = new SQLiteCommand(sqlupdateup, _connection))
                {
                    cmdupdateup.Parameters.AddWithValue("@sortid", int.Parse(sortidtext.Text) + 1);
                    cmdupdateup.Parameters.AddWithValue("@class_id", Cclass_id);
                    rowsAffected = cmdupdateup.ExecuteNonQuery();
                }
                // On the last row s+1 is N+1, which matches nothing, so the selected row stays
                // put.
                if (rowsAffected >= 1)
                {
                    cmd.Parameters.AddWithValue("@id", int.Parse(idtext.Text));
                    // 执行 SQL 命令，并返回受影响的行数
                    cmd.ExecuteNonQuery();
                }
            }
            // 关闭数据库连接
            _connection.Close();
            updatedatagrid();
        }
        //排序
        private void sorting()
        {
            //查找待排序的数据
            string sqlerji = "SELECT * FROM classtwo where class_id=@class_id order by sortid asc";
            // Renumbers the class to 1..N in the current sortid order, so a move always finds its
            // neighbour at s-1 or s+1 and rows inserted at sortid 0 take their place in the
            // sequence. Example: sortids 0, 4, 9 become 1, 2, 3.
            SQLiteCommand command = new SQLiteCommand(sqlerji, _connection);
            command.Parameters.AddWithValue("@class_id", Cclass_id);
            // 创建一个空的 ArrayList 对象，用于存储从数据库中读取的 id
            ArrayList pri = new ArrayList();
            // 打开数据库连接
            _connection.Open();
            // 执行 SQL 命令，并获取一个 SQLiteDataReader 对象
            using (SQLiteDataReader reader = command.ExecuteReader())
            {
                // 循环读取每一行数据，并将其添加到 pri 中
                while (reader.Read())
                {
                    // Only the ids are kept, as strings, in the order read; the reader is disposed
                    // before any update runs.
                    pri.Add(reader["id"].ToString());
                }
            }
            //重新调整id
            for (int i = 0; i < pri.Count; i++)
            {
                //把第N-1条记录顺序改成N
                string sql = "UPDATE classtwo SET sortid =@sortid WHERE  id = @id";
                using (SQLiteCommand cmd = new SQLiteCommand(sql, _connection))
                {
                    // 设置值
                    cmd.Parameters.AddWithValue("@sortid", i + 1);
                    // Position i in the read order becomes sortid i+1, matched by the id string.
                    cmd.Parameters.AddWithValue("@id", pri[i]);
                    // 执行 SQL 命令
                    cmd.ExecuteNonQuery();
                }
            }
            // 关闭数据库连接
            _connection.Close();
        }
        /// <summary>
        /// Reloads the grid from the table into a new list, so the grid shows stored sortids rather
        /// than locally adjusted ones. It opens and closes the connection itself, so callers must
        /// have closed it first.
        /// </summary>
        private void updatedatagrid()
        {
            //查找数据
            //查找出含特定类别的SQL
            string sqlerji = "SELECT * FROM classtwo where class_id=@class_id order by sortid asc";
            SQLiteCommand command = new SQLiteCommand(sqlerji, _connection);
            command.Parameters.AddWithValue("@class_id", Cclass_id);
            // 创建一个空的 List 对象，用于存储从数据库中读取的数据
            List<User> userlist = new List<User>();
            // 打开数据库连接
            _connection.Open();
            // 执行 SQL 命令，并获取一个 SQLiteDataReader 对象
            using (SQLiteDataReader reader = command.ExecuteReader())
            {
                // 循环读取每一行数据，并将其添加到 userlist 中
                while (reader.Read())
                {
                    userlist.Add(new User
                    {
                        Id = int.Parse(reader["id"].ToString()),
                        Sortid = int.Parse(reader["sortid"].ToString()),
                        Name = reader["name"].ToString(),
                    });
                }
            }
            // 关闭数据库连接
            _connection.Close();
            // 设置 datagridcyflsorting 的数据源为 userlist
            datagridcyflsorting.ItemsSource = userlist;
        }
    }
}
