/*
 * Creates the local SQLite database on first start and seeds it. OnStartup runs the base startup
 * and then InitializeDatabase, which acts only when data.db is missing. In that case it creates
 * the file, opens one connection, creates the classtwo, process and workplan tables, and passes
 * that open connection to InsertDefaultData for the seed rows. When data.db already exists nothing
 * is created or checked, so a schema change here reaches only new databases.
 */
using System;
using System.Windows;
using System.IO;
using System.Data.SQLite;

namespace ProcessGoWithDrag
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            InitializeDatabase();
        }
        private void InitializeDatabase()
        {
            // The relative name resolves against the process's current working directory, the same
            // relative "data.db" that the windows open.
            var databaseFile = "data.db";
            if (!File.Exists(databaseFile))
            {
                // CreateFile only makes an empty file; the tables are created through the
                // connection opened next.
                SQLiteConnection.CreateFile(databaseFile);

                using (var connection = new SQLiteConnection($"Data Source={databaseFile};Version=3;"))
                {
                    connection.Open();

                    string classtwoSql = @"
                    CREATE TABLE classtwo (
                        id INTEGER PRIMARY KEY AUTOINCREMENT,
                        name TEXT,
                        class_id INTEGER,
                        sortid INTEGER
                    )";

                    string processSql = @"
                    CREATE TABLE process (
                        id INTEGER PRIMARY KEY AUTOINCREMENT,
                        name TEXT,
                        url TEXT,
                        class_id INTEGER,
                        classtwo_id INTEGER,
                        sortid INTEGER,
                        backgroud TEXT,
                        username TEXT,
                        pwd TEXT,
                        notes TEXT
                    )";

                    string workplanSql = @"
                    CREATE TABLE workplan (
                        id INTEGER PRIMARY KEY AUTOINCREMENT,
                        title TEXT,
                        content TEXT,
                        datetimes DATETIME,
                        class_id TEXT,
                        iscompleted TEXT,
                        priority INTEGER,
                        classname TEXT,
                        classcolor TEXT
                    )";

                    using (var command = new SQLiteCommand(classtwoSql, connection))
                    {
                        command.ExecuteNonQuery();
                    }

                    using (var command = new SQLiteCommand(processSql, connection))
                    {
                        command.ExecuteNonQuery();
                    }

                    using (var command = new SQLiteCommand(workplanSql, connection))
                    {
                        command.ExecuteNonQuery();
                    }

                    // Seeding happens only inside the first-creation branch, so the defaults are
                    // inserted once and are never duplicated on later starts.
                    InsertDefaultData(connection);
                }
            }
        }

        private void InsertDefaultData(SQLiteConnection connection)
        {
            // Seeds one classtwo row for each class_id from 1 to 4, each with sortid 1; the id
            // column is filled by AUTOINCREMENT.
            string insertData = @"
            INSERT INTO classtwo (name, class_id, sortid) VALUES 
            ('默认软件', 1, 1),
            ('默认网址', 2, 1),
            ('默认文件夹', 3, 1),
            ('默认文件', 4, 1)";

            using (var command = new SQLiteCommand(insertData, connection))
            {
                command.ExecuteNonQuery();
            }
        }


    }
}
