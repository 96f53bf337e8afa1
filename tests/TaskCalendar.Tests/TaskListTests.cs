/*
 * xUnit tests that drive the program's task list and its NewItem and NewCategory dialogs through
 * private fields and methods, then check the screen and the UsersDB tables. Every test joins the
 * "program" collection, so the StandIn database is running first and the tests run one at a time.
 * Each test uses its own date, so tasks stored by one test never show in another test's list.
 * Modal dialogs block the test thread, so a WhenShown answer is always registered before the click
 * that opens its dialog.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static TaskCalendar.Tests.App;

namespace TaskCalendar.Tests
{
    /// <summary>
    /// Sharing the "program" collection gives all these tests the one StandIn fixture, started once
    /// for the run.
    /// </summary>
    [Collection("program")]
    public class TaskListTests
    {
        /// <summary>
        /// Opens the program on a day, as a click on that day's mini calendar does.
        /// </summary>
        static tasklist.tasklist TaskListOn(Form1 form, DateTime day)
        {
            GoTo(form, day);
            // The list is read from the form's private field after the move, so it is the list
            // showing the requested day.
            return Field<tasklist.tasklist>(form, "taskList");
        }

        static string[] Texts<T>(Control owner) where T : Control
        {
            // Only direct children are read; the badge labels sit inside PictureBoxes, so they
            // must be read per PictureBox.
            return owner.Controls.OfType<T>().Select(c => c.Text).ToArray();
        }

        static DataRow[] Tasks(DateTime day)
        {
            // Column 2 holds the title with "|key" appended by AddTask or the dialog, and column 3
            // holds the task's text, as the tests below rely on.
            return Sql("select * from TableTask where TaskDate = @p0", day).Select();
        }

        static void Click(Form dialog, string button)
        {
            // PerformClick raises the button's Click just as a user's click does, running the
            // dialog's own handler.
            Field<Button>(dialog, button).PerformClick();
        }

        [Fact]
        public void ADaysTasksShowWithBadgesAndFirstUseCreatesTheLookupTables()
        {
            DateTime day = new DateTime(2031, 6, 3);
            using (Form1 form = Open())
            {
                // The task is stored before the day is opened, so it is part of the list built for
                // that day.
                AddTask(day, "Gym", "Legs", "day-tasks", "07:30", "Office");
                tasklist.tasklist list = TaskListOn(form, day);
                // Single-line boxes hold titles, shown with a leading space; the multiline boxes
                // hold descriptions.
                Assert.Equal(new[] { " Gym" }, list.Controls.OfType<TextBox>().Where(t => !t.Multiline).Select(t => t.Text));
                Assert.Contains("Legs", Texts<TextBox>(list));
                Assert.Contains("X", Texts<Button>(list));
                // Sorting makes the check independent of the order in which the two badges were
                // added.
                Assert.Equal(new[] { "07:30", "Office" }, list.Controls.OfType<PictureBox>().SelectMany(p => Texts<Label>(p)).OrderBy(t => t));
            }
            // Checked after the form is closed: opening the program created the Categories table
            // with its four built-in names plus nothing else.
            Assert.Equal(new[] { "Birthday", "General", "Meeting", "Office" }, Sql("select categoryNames from Categories").Select().Select(r => (string)r[0]).OrderBy(n => n));
            string[] times = Sql("select timeList from DayTimes").Select().Select(r => (string)r[0]).ToArray();
            Assert.Equal(96, times.Length);
            // Times run in 15-minute steps over a day, 24 × 4 = 96 entries; index 38 is 38 × 15 =
            // 570 minutes, which is 09:30, and index 95 is 23:45.
            Assert.Equal(new[] { "00:00", "09:30", "23:45" }, new[] { times[0], times[38], times[95] });
        }

        [Fact]
        public void BadgesFollowTheTimeAndCategorySetAndBoxesGrowWithTheText()
        {
            DateTime day = new DateTime(2031, 6, 4);
            using (Form1 form = Open())
            {
                // The four tasks cover each mix of time and category, and the first two texts (300
                // and 150 characters) test box height.
                AddTask(day, "Both", new string('a', 300), "badges-both", "08:00", "Meeting");
                AddTask(day, "Time", new string('a', 150), "badges-time", "09:00", null);
                AddTask(day, "Category", "", "badges-category", null, "Birthday");
                AddTask(day, "Neither", "", "badges-neither");
                tasklist.tasklist list = TaskListOn(form, day);
                PictureBox[] time = Field<PictureBox[]>(list, "pbTime"), category = Field<PictureBox[]>(list, "pbCategory");
                // A badge counts as shown only while it is parented to the list; the arrays keep
                // one slot per task in list order.
                Assert.Equal(new[] { true, true, false, false }, time.Select(p => p.Parent == list));
                Assert.Equal(new[] { true, false, true, false }, category.Select(p => p.Parent == list));
                Assert.Equal(new[] { "Meeting", "", "Birthday", "" }, Field<Label[]>(list, "lblCategory").Select(l => l.Text));
                TextBox[] texts = Field<TextBox[]>(list, "txtTaskList");
                // The box for 300 characters is pinned at twice the height of the one for 150.
                Assert.Equal(new[] { 120, 60 }, new[] { texts[0].Height, texts[1].Height });
            }
        }

        [Fact]
        public void NewTaskIsStoredWithItsCategoryAndTimeAndListed()
        {
            DateTime day = new DateTime(2031, 7, 7);
            using (Form1 form = Open())
            {
                tasklist.tasklist list = TaskListOn(form, day);
                // The answer is set up first because the click below opens NewItem modally; the
                // timer then fires inside the dialog's message loop.
                WhenShown("NewItem", dialog =>
                {
                    Field<TextBox>(dialog, "txtBoxTitle").Text = "Call";
                    Field<TextBox>(dialog, "txtBoxDescription").Text = "Bob";
                    Field<ComboBox>(dialog, "cmbCategory").SelectedItem = "Meeting";
                    Field<ComboBox>(dialog, "cmbTime").SelectedItem = "10:15";
                    Click(dialog, "btnSave");
                });
                Field<ToolStripButton>(list, "tsBtn1").PerformClick();
                Assert.Contains(" Call", Texts<TextBox>(list));
            }
            DataRow task = Tasks(day).Single();
            Assert.Equal("Bob", task[3]);
            // The key after '|' links the task to its TaskCategory row.
            string key = ((string)task[2]).Split('|')[1];
            DataRow badge = Sql("select * from TaskCategory where taskID = @p0", key).Select().Single();
            // Columns 1 and 2 of TaskCategory hold the time and category chosen in the dialog.
            Assert.Equal(new object[] { "10:15", "Meeting" }, new[] { badge[1], badge[2] });
        }

        [Fact]
        public void NewTaskNeedsATitleOrDescriptionAndResetClearsBoth()
        {
            DateTime day = new DateTime(2031, 7, 8);
            string message = null;
            using (Form1 form = Open())
            {
                tasklist.tasklist list = TaskListOn(form, day);
                WhenShown("NewItem", dialog =>
                {
                    // Saving with both fields empty shows a MessageBoxForm modally, so its answer
                    // must be waiting before the click.
                    WhenShown("MessageBoxForm", box => message = CloseMessageBox(box));
                    Click(dialog, "btnSave");
                    Field<TextBox>(dialog, "txtBoxTitle").Text = "Title";
                    Field<TextBox>(dialog, "txtBoxDescription").Text = "Text";
                    Click(dialog, "btnReset");
                    Assert.Equal("", Field<TextBox>(dialog, "txtBoxTitle").Text + Field<TextBox>(dialog, "txtBoxDescription").Text);
                    // Closing without saving means no task may reach the table.
                    dialog.Close();
                });
                Field<ToolStripButton>(list, "tsBtn1").PerformClick();
            }
            Assert.Equal("At least one of the fields should be filled", message);
            Assert.Empty(Tasks(day));
        }

        [Fact]
        public void CategoriesAreAddedAndDeletedFromNewItem()
        {
            // Results are captured inside the dialog callbacks and asserted only after every
            // dialog and the form are gone.
            string[] afterAdd = null, afterDelete = null, boxes = null;
            string message = null;
            bool generalEnabled = true;
            using (Form1 form = Open())
            {
                tasklist.tasklist list = TaskListOn(form, new DateTime(2031, 7, 9));
                WhenShown("NewItem", dialog =>
                {
                    ComboBox categories = Field<ComboBox>(dialog, "cmbCategory");
                    WhenShown("NewCategory", added =>
                    {
                        WhenShown("MessageBoxForm", box => message = CloseMessageBox(box));
                        // The first click, with the name still blank, triggers the message caught
                        // above; the second saves "Travel".
                        Field<Button>(added, "button2").PerformClick();
                        Field<TextBox>(added, "textBox1").Text = "Travel";
                        Field<Button>(added, "button2").PerformClick();
                    });
                    // Choosing this item opens NewCategory, answered by the callback just
                    // registered; afterward the item is still last.
                    categories.SelectedItem = "Add new category..";
                    afterAdd = categories.Items.Cast<string>().ToArray();
                    WhenShown("NewCategory", deleting =>
                    {
                        CheckBox[] checks = Field<CheckBox[]>(deleting, "catlist");
                        boxes = checks.Select(c => c.Text).ToArray();
                        // General is the one category whose box must be disabled, so it cannot be
                        // deleted.
                        generalEnabled = checks.Single(c => c.Text == "General").Enabled;
                        checks.Single(c => c.Text == "Travel").Checked = true;
                        // button1 deletes the checked categories, here only Travel, from the list
                        // and the table.
                        Field<Button>(deleting, "button1").PerformClick();
                        deleting.Close();
                    });
                    categories.SelectedItem = "Add new category..";
                    afterDelete = categories.Items.Cast<string>().ToArray();
                    dialog.Close();
                });
                Field<ToolStripButton>(list, "tsBtn1").PerformClick();
            }
            Assert.Equal("Name of the new category cannot be blank", message);
            Assert.Equal("Add new category..", afterAdd.Last());
            Assert.Contains("Travel", afterAdd);
            Assert.Contains("Travel", boxes);
            Assert.False(generalEnabled);
            Assert.DoesNotContain("Travel", afterDelete);
            Assert.Empty(Sql("select * from Categories where categoryNames = @p0", "Travel").Rows);
        }

        [Fact]
        public void EditedTextIsSaved()
        {
            DateTime day = new DateTime(2031, 8, 8);
            // Stored before the form opens, so this task is the first box in the list.
            AddTask(day, "Essay", "old", "edit");
            using (Form1 form = Open())
            {
                tasklist.tasklist list = TaskListOn(form, day);
                // A task stored after the list was built keeps its own text when the list is saved.
                AddTask(day, "Later", "other", "edit-later");
                // tsBtn2 makes the text boxes editable; the ReadOnly check confirms it before
                // typing.
                Field<ToolStripButton>(list, "tsBtn2").PerformClick();
                TextBox text = Field<TextBox[]>(list, "txtTaskList")[0];
                Assert.False(text.ReadOnly);
                text.Text = "new";
                // tsBtn3 saves; only the edited task changes, and the later task's "other"
                // survives.
                Field<ToolStripButton>(list, "tsBtn3").PerformClick();
            }
            Assert.Equal(new[] { "new", "other" }, Tasks(day).Select(r => (string)r[3]).OrderBy(t => t));
        }

        [Fact]
        public void DeleteButtonRemovesItsTask()
        {
            DateTime day = new DateTime(2031, 8, 9);
            AddTask(day, "First", "", "delete-1");
            AddTask(day, "Second", "", "delete-2");
            using (Form1 form = Open())
            {
                tasklist.tasklist list = TaskListOn(form, day);
                TextBox[] before = Field<TextBox[]>(list, "txtTaskList");
                Field<Button[]>(list, "textBoxButtons")[0].PerformClick();
                // Deleting rebuilds the whole list, so every box from before is disposed, not just
                // the deleted one.
                Assert.All(before, t => Assert.True(t.IsDisposed));
                Assert.DoesNotContain(" First", Texts<TextBox>(list));
                Assert.Contains(" Second", Texts<TextBox>(list));
            }
            // Only the second task is left in the table, its title still carrying the "|key"
            // suffix.
            Assert.StartsWith("Second|", (string)Tasks(day).Single()[2]);
        }
    }
}
