/*
 * Exercises the task calendar end to end. Each test opens a Form1 and reaches its calendars, its
 * task list and their inner fields by name through the App helpers. It raises mouse events on the
 * calendars' picture boxes and labels, then checks month labels, the date grid, task marks and
 * what the task table holds. A calendar cell is found by searching the 6-by-7 arrayDates for a
 * date and is hit at the centre of the matching rectDates rectangle. The class joins the program
 * collection, so xUnit never runs it alongside other classes of that collection; the tests share
 * the task table through AddTask and Sql.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static TaskCalendar.Tests.App;
using Calendar = CalendarGrid.CalendarGrid;

namespace TaskCalendar.Tests
{
    [Collection("program")]
    public class CalendarTests
    {
        static Calendar Main(Form1 form)
        {
            return Field<Calendar>(form, "mainCalendar");
        }

        static Calendar[] Minis(Form1 form)
        {
            return Field<Calendar[]>(form, "miniCalendars");
        }

        static tasklist.tasklist Tasks(Form1 form)
        {
            return Field<tasklist.tasklist>(form, "taskList");
        }

        /// <summary>
        /// Builds the label text the calendars show, with English month names from the invariant
        /// culture and a space before the comma; for example, June 2031 gives "June , 2031".
        /// </summary>
        static string Title(DateTime month)
        {
            return month.ToString("MMMM", CultureInfo.InvariantCulture) + " , " + month.Year;
        }

        /// <summary>
        /// The month label after the calendar has painted.
        /// </summary>
        static string Shown(Calendar calendar)
        {
            // Runs the queued window messages first, so a pending paint has set the label before
            // it is read.
            Application.DoEvents();
            return Field<Label>(calendar, "lblMonthCurrent").Text;
        }

        static string[] Months(Form1 form)
        {
            // Main calendar first, then the minis in array order, which is the order every
            // expected month list below follows.
            return new[] { Main(form) }.Concat(Minis(form)).Select(Shown).ToArray();
        }

        static int[] CellOf(Calendar calendar, DateTime date)
        {
            // arrayDates is read as six week rows of seven days. The first cell holding the date
            // wins, and a date outside the grid throws.
            DateTime[,] dates = Field<DateTime[,]>(calendar, "arrayDates");
            for (int i = 0; i < 6; i++)
            {
                for (int j = 0; j < 7; j++)
                {
                    if (dates[i, j] == date)
                    {
                        return new[] { i, j };
                    }
                }
            }
            throw new ArgumentException(date + " is not shown");
        }

        static Point Centre(Calendar calendar, DateTime date)
        {
            int[] cell = CellOf(calendar, date);
            Rectangle rect = Field<Rectangle[,]>(calendar, "rectDates")[cell[0], cell[1]];
            return new Point(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
        }

        static bool Marked(Calendar calendar, DateTime date)
        {
            int[] cell = CellOf(calendar, date);
            // A cell counts as marked only when its contentInformer entry is exactly 1.
            return Field<int[,]>(calendar, "contentInformer")[cell[0], cell[1]] == 1;
        }

        static PictureBox Grid(Calendar calendar)
        {
            return Field<PictureBox>(calendar, "pictureBox");
        }

        [Fact]
        public void StartShowsTodaysMonthMiniCalendarsAndTasks()
        {
            DateTime today = DateTime.Today;
            using (Form1 form = Open())
            {
                // At start, the main calendar and the middle mini show this month, the first mini
                // shows the month before and the last mini the month after.
                Assert.Equal(new[] { Title(today), Title(today.AddMonths(-1)), Title(today), Title(today.AddMonths(1)) }, Months(form));
                Assert.Equal(today, Field<DateTime>(Tasks(form), "todaysDate"));
                // The task list carries a tool strip with five items.
                Assert.Contains(Tasks(form).Controls.OfType<ToolStrip>(), t => t.Items.Count == 5);
            }
        }

        [Fact]
        public void MonthViewStartsOnMondayFillsTodayRedAndUnderlinesTaskDays()
        {
            DateTime today = DateTime.Today;
            AddTask(new DateTime(2026, 2, 10), "Vet", "", "month-view");
            using (Form1 form = Open())
            {
                Calendar main = Main(form);
                using (Bitmap picture = new Bitmap(Grid(main).Width, Grid(main).Height))
                {
                    Grid(main).DrawToBitmap(picture, new Rectangle(Point.Empty, picture.Size));
                    Point todayCell = Centre(main, today);
                    // Colours are compared through ToArgb because a Color from GetPixel never
                    // equals the named Color.Red under Color's own equality. The pixel checked
                    // lies 30 to the left of and 25 below the centre of today's cell.
                    Assert.Equal(Color.Red.ToArgb(), picture.GetPixel(todayCell.X - 30, todayCell.Y + 25).ToArgb());
                }

                // 1 February 2026 is a Sunday: the grid runs from Monday 26 January to 8 March.
                GoTo(form, new DateTime(2026, 2, 14));
                Assert.Equal("February , 2026", Shown(main));
                DateTime[,] dates = Field<DateTime[,]>(main, "arrayDates");
                // Six rows of seven make 42 cells, so the last cell, 41 days after 26 January, is
                // 8 March.
                Assert.Equal(new DateTime(2026, 1, 26), dates[0, 0]);
                Assert.Equal(new DateTime(2026, 2, 1), dates[0, 6]);
                Assert.Equal(new DateTime(2026, 3, 8), dates[5, 6]);
                Assert.True(Marked(main, new DateTime(2026, 2, 10)));
                Assert.False(Marked(main, new DateTime(2026, 2, 11)));

                // With the task table out of reach, the marks go and one message tells of it. A
                // second message brings the table back, so that repeated ones come to an end.
                HashSet<Form> boxes = new HashSet<Form>();
                bool away = true;
                // A Windows Forms timer ticks through the UI thread's message loop, so it still
                // fires while a message box's modal loop runs inside the paint.
                Timer closer = new Timer();
                closer.Interval = 50;
                closer.Tick += delegate
                {
                    foreach (Form box in Application.OpenForms.OfType<Form>().Where(f => f.GetType().Name == "MessageBoxForm" && f.Visible).ToArray())
                    {
                        boxes.Add(box);
                        CloseMessageBox(box);
                    }
                    // boxes is a set, so a box caught on several ticks counts once.
                    if (boxes.Count > 1 && away)
                    {
                        away = false;
                        Sql("alter table TableTaskAway rename to TableTask");
                    }
                };
                Sql("alter table TableTask rename to TableTaskAway");
                try
                {
                    closer.Start();
                    // Two paints run with the table renamed, and the assertion below expects one
                    // message box across both.
                    for (int paint = 0; paint < 2; paint++)
                    {
                        Grid(main).Invalidate();
                        Application.DoEvents();
                    }
                }
                finally
                {
                    closer.Dispose();
                    // If the timer never restored the table, it is renamed back here so later
                    // tests in the collection still find TableTask.
                    if (away)
                    {
                        Sql("alter table TableTaskAway rename to TableTask");
                    }
                }
                Assert.Single(boxes);
                Assert.False(Marked(main, new DateTime(2026, 2, 10)));
            }
        }

        [Fact]
        public void SelectingADayShowsItsTasksAndALeadingDayMovesTheMonth()
        {
            DateTime day = new DateTime(2031, 3, 12);
            AddTask(day, "Dentist", "At ten", "select");
            using (Form1 form = Open())
            {
                GoTo(form, new DateTime(2031, 3, 1));
                Calendar main = Main(form);
                Raise(Grid(main), "OnMouseDown", At(Centre(main, day)));
                Assert.Equal(day, Field<DateTime>(Tasks(form), "todaysDate"));
                // The task list shows the title with a leading space.
                Assert.Contains(Tasks(form).Controls.OfType<TextBox>(), t => t.Text == " Dentist");

                // 1 March 2031 is a Saturday, so the first cell holds Monday 24 February.
                Raise(Grid(main), "OnMouseDown", At(Centre(main, new DateTime(2031, 2, 24))));
                Assert.Equal("February , 2031", Shown(main));
                Assert.Equal(new DateTime(2031, 2, 24), Field<DateTime>(Tasks(form), "todaysDate"));
            }
        }

        [Fact]
        public void DoubleClickingADayStoresANewTaskUnderThatDate()
        {
            DateTime day = new DateTime(2031, 4, 9);
            using (Form1 form = Open())
            {
                GoTo(form, day);
                // The handler is registered before the double-click, which opens the NewItem
                // dialog; the handler fills in the title and saves.
                WhenShown("NewItem", dialog =>
                {
                    Field<TextBox>(dialog, "txtBoxTitle").Text = "Plumber";
                    Field<Button>(dialog, "btnSave").PerformClick();
                });
                Calendar main = Main(form);
                Raise(Grid(main), "OnMouseDoubleClick", At(Centre(main, day)));
            }
            // This is read after the form is disposed. Only the start of TaskTitle, up to the bar,
            // is checked.
            Assert.StartsWith("Plumber|", (string)Sql("select TaskTitle from TableTask where TaskDate = @p0", day).Select().Single()[0]);
        }

        [Fact]
        public void ClickingAMiniCalendarMovesAllToItsMonth()
        {
            DateTime day = new DateTime(2031, 6, 15);
            using (Form1 form = Open())
            {
                GoTo(form, day);
                // Point (50, 50) lies inside the first mini, which shows May after GoTo June 2031.
                // All four move to May, and the task list keeps the 15th, giving 15 May.
                Raise(Grid(Minis(form)[0]), "OnMouseClick", At(new Point(50, 50)));
                Assert.Equal(new[] { "May , 2031", "April , 2031", "May , 2031", "June , 2031" }, Months(form));
                Assert.Equal(day.AddMonths(-1), Field<DateTime>(Tasks(form), "todaysDate"));

                // After that move the last mini shows June, so clicking its label brings every
                // calendar to June.
                Raise(Field<Label>(Minis(form)[2], "lblMonthCurrent"), "OnMouseClick", At(new Point(5, 5)));
                Assert.Equal(new[] { "June , 2031", "May , 2031", "June , 2031", "July , 2031" }, Months(form));
            }
        }

        [Fact]
        public void ClickingTheMainMonthLabelMovesAllToTheNextMonth()
        {
            using (Form1 form = Open())
            {
                GoTo(form, new DateTime(2031, 6, 15));
                // A click on the main month label steps forward one month: 15 June 2031 becomes 15
                // July 2031 in the task list.
                Raise(Field<Label>(Main(form), "lblMonthCurrent"), "OnMouseClick", At(new Point(5, 5)));
                Assert.Equal(new[] { "July , 2031", "June , 2031", "July , 2031", "August , 2031" }, Months(form));
                Assert.Equal(new DateTime(2031, 7, 15), Field<DateTime>(Tasks(form), "todaysDate"));
            }
        }

        [Fact]
        public void MonthArrowsMoveAllCalendarsAndKeepTheDayValid()
        {
            using (Form1 form = Open())
            {
                GoTo(form, new DateTime(2027, 1, 31));
                Field<Button>(form, "btnNext").PerformClick();
                Assert.Equal(new[] { "February , 2027", "January , 2027", "February , 2027", "March , 2027" }, Months(form));
                // 31 January plus a month lands on 28 February, as 2027 is not a leap year; two
                // steps back then reach December 2026.
                Assert.Equal(new DateTime(2027, 2, 28), Field<DateTime>(Main(form), "_selectedDate"));
                Field<Button>(form, "btnPrevious").PerformClick();
                Field<Button>(form, "btnPrevious").PerformClick();
                Assert.Equal(new[] { "December , 2026", "November , 2026", "December , 2026", "January , 2027" }, Months(form));
            }
        }

        [Fact]
        public void CalendarsMarkDaysAnewWhenTheTaskListChanges()
        {
            DateTime day = new DateTime(2031, 5, 20), other = new DateTime(2031, 5, 6);
            AddTask(day, "Old", "", "marks");
            using (Form1 form = Open())
            {
                GoTo(form, day);
                Assert.True(Marked(Main(form), day));
                AddTask(other, "Elsewhere", "", "marks-other");
                Application.DoEvents();
                // A task written straight to the table is not marked yet, as nothing has told the
                // calendars to repaint.
                Assert.False(Marked(Main(form), other));

                // The task list's X button raises its change event. The calendars then repaint and
                // mark again from the table, showing the new day and no longer the old one.
                Tasks(form).Controls.OfType<Button>().Single(b => b.Text == "X").PerformClick();
                Application.DoEvents();
                foreach (Calendar calendar in new[] { Main(form), Minis(form)[1] })
                {
                    Assert.True(Marked(calendar, other));
                    Assert.False(Marked(calendar, day));
                }
            }
        }

        [Fact]
        public void CalendarTurnsGrayUnderThePointer()
        {
            using (Form1 form = Open())
            {
                PictureBox grid = Grid(Minis(form)[1]);
                Raise(grid, "OnMouseEnter", EventArgs.Empty);
                // Entering turns the picture box gray (142, 142, 142), and leaving turns it back
                // to WhiteSmoke.
                Assert.Equal(Color.FromArgb(255, 142, 142, 142), grid.BackColor);
                Raise(grid, "OnMouseLeave", EventArgs.Empty);
                Assert.Equal(Color.WhiteSmoke, grid.BackColor);
            }
        }
    }
}
