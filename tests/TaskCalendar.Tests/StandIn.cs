using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TaskCalendar.Tests
{
    /// <summary>
    /// Starts the SQL Server Express stand-in from stubs/ on a fresh database for the test run, and
    /// runs the tests in the program's folder, as the program itself runs.
    /// </summary>
    public sealed class StandIn : IDisposable
    {
        private readonly Process process;

        public StandIn()
        {
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            string root = Environment.CurrentDirectory;
            while (!File.Exists(Path.Combine(root, "TaskCalendar.sln")))
            {
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            }
#if DEBUG
            string configuration = "Debug";
#else
            string configuration = "Release";
#endif
            string server = Path.Combine(root, "stubs", "SqlExpress", "bin", configuration, "net10.0", "SqlExpress.dll");
            string data = Path.Combine(Path.GetTempPath(), "UsersDB-" + Guid.NewGuid().ToString("N"));
            ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + server + "\" \"" + data + "\"");
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            process = Process.Start(start);
            process.StandardOutput.ReadLine();
        }

        public void Dispose()
        {
            process.Kill();
        }
    }

    [CollectionDefinition("program")]
    public class ProgramCollection : ICollectionFixture<StandIn>
    {
    }

    /// <summary>
    /// What the tests share: the program's form, its database and its private parts.
    /// </summary>
    public static class App
    {
        const string ConnectionString = "Data Source=.\\SQLEXPRESS;Initial Catalog=UsersDB;Integrated Security=True";

        public static Form1 Open()
        {
            Form1 form = new Form1();
            form.Show();
            Application.DoEvents();
            return form;
        }

        /// <summary>
        /// Moves the program to a date as a click on a mini calendar does.
        /// </summary>
        public static void GoTo(Form1 form, DateTime date)
        {
            Call(form, "calendar_MiniCalendarClicked", null, new CalendarGrid.MiniCalendarClickedEventArgs(date));
            Application.DoEvents();
        }

        /// <summary>
        /// Runs a parameterized statement (@p0, @p1, ...) and returns what it selects.
        /// </summary>
        public static DataTable Sql(string sql, params object[] values)
        {
            using (SqlConnection con = new SqlConnection(ConnectionString))
            {
                SqlCommand cmd = new SqlCommand(sql, con);
                for (int i = 0; i < values.Length; i++)
                {
                    cmd.Parameters.Add(new SqlParameter("@p" + i, values[i] ?? DBNull.Value));
                }
                DataTable table = new DataTable();
                new SqlDataAdapter(cmd).Fill(table);
                return table;
            }
        }

        /// <summary>
        /// Stores a task of the program's user as NewItem does, with its TaskCategory row when a
        /// time or category is given.
        /// </summary>
        public static void AddTask(DateTime date, string title, string text, string key, string time = null, string category = null)
        {
            Sql("insert into TableTask (UserID, TaskTitle, TaskText, TaskDate) select UserID, @p0, @p1, @p2 from TableUser where UserName = 'wetrwrw'", title + "|" + key, text, date);
            if (time != null || category != null)
            {
                Sql("insert into TaskCategory (taskID, dayTime, category) values (@p0, @p1, @p2)", key, time, category);
            }
        }

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        public static object Call(object owner, string name, params object[] args)
        {
            return owner.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(owner, args);
        }

        /// <summary>
        /// Raises a control's event as the user would, through its protected OnXxx method.
        /// </summary>
        public static void Raise(Control control, string onEvent, EventArgs e)
        {
            typeof(Control).GetMethod(onEvent, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { e });
            Application.DoEvents();
        }

        public static MouseEventArgs At(Point point)
        {
            return new MouseEventArgs(MouseButtons.Left, 1, point.X, point.Y, 0);
        }

        /// <summary>
        /// Answers the next modal form of the given type (NewItem, NewCategory, MessageBoxForm) once
        /// it is shown.
        /// </summary>
        public static void WhenShown(string typeName, Action<Form> answer)
        {
            Timer timer = new Timer();
            timer.Interval = 50;
            timer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms)
                {
                    if (form.GetType().Name == typeName && form.Visible)
                    {
                        timer.Dispose();
                        answer(form);
                        return;
                    }
                }
            };
            timer.Start();
        }

        /// <summary>
        /// The text of a Mono message box, which it keeps in msgbox_text; closing it answers OK.
        /// </summary>
        public static string CloseMessageBox(Form box)
        {
            string text = Field<string>(box, "msgbox_text");
            box.DialogResult = DialogResult.OK;
            return text;
        }
    }
}
