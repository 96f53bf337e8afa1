/*
 * Builds the form's controls in code and routes events between them. A date picked on the main
 * calendar goes to the task list and each mini calendar. A click reported by any of the four
 * calendars goes to all four and the task list. Any change reported by the task list repaints all
 * four calendars, and the arrow buttons step all four.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TaskCalendar
{
    /// <summary>
    /// The host form: the main calendar with its month arrows, the previous, this and next month
    /// mini calendars below it, and the task list on the right, joined through their events.
    /// </summary>
    public class Form1 : Form
    {
        private CalendarGrid.CalendarGrid mainCalendar;
        private CalendarGrid.CalendarGrid[] miniCalendars;
        private CalendarGrid.CalendarGrid[] calendars; //the main one and the minis
        private tasklist.tasklist taskList;
        private Button btnPrevious;
        private Button btnNext;

        public Form1()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only the main calendar reports single and double date clicks, while all four report the
        /// mini-calendar click. The minis sit in one row, 220 pixels apart.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainCalendar = new CalendarGrid.CalendarGrid(0);
            this.miniCalendars = new CalendarGrid.CalendarGrid[] { new CalendarGrid.CalendarGrid(1), new CalendarGrid.CalendarGrid(2), new CalendarGrid.CalendarGrid(3) };
            this.calendars = new CalendarGrid.CalendarGrid[] { mainCalendar, miniCalendars[0], miniCalendars[1], miniCalendars[2] };
            this.taskList = new tasklist.tasklist();
            this.btnPrevious = new Button();
            this.btnNext = new Button();
            this.SuspendLayout();

            this.btnPrevious.Location = new Point(8, 12);
            this.btnPrevious.Size = new Size(25, 23);
            this.btnPrevious.Text = "<";
            this.btnPrevious.Click += new EventHandler(this.btnPrevious_Click);
            this.btnNext.Location = new Point(683, 12);
            this.btnNext.Size = new Size(25, 23);
            this.btnNext.Text = ">";
            this.btnNext.Click += new EventHandler(this.btnNext_Click);

            this.mainCalendar.Location = new Point(38, 10);
            this.mainCalendar.eventHandler += new CalendarGrid.SelectedDateChangedEventHandler(this.mainCalendar_DateSelected);
            this.mainCalendar.eventHandler2 += new CalendarGrid.DateDoubleClickedEventHandler(this.mainCalendar_DateDoubleClicked);
            for (int i = 0; i < miniCalendars.Length; i++)
            {
                this.miniCalendars[i].Location = new Point(38 + i * 220, 490);
                this.miniCalendars[i].Size = new Size(200, 180);
            }
            foreach (CalendarGrid.CalendarGrid calendar in calendars)
            {
                calendar.eventHandler1 += new CalendarGrid.MiniCalendarClickedEventHandler(this.calendar_MiniCalendarClicked);
                this.Controls.Add(calendar);
            }

            this.taskList.Location = new Point(720, 10);
            this.taskList.eventHandler5 += new tasklist.TextBoxCleanedEventHandler(this.taskList_TasksChanged);

            this.ClientSize = new Size(1150, 680);
            this.Controls.Add(this.btnPrevious);
            this.Controls.Add(this.btnNext);
            this.Controls.Add(this.taskList);
            this.Name = "Form1";
            this.Text = "Task calendar";
            this.ResumeLayout(false);
        }

        private void mainCalendar_DateSelected(object sender, CalendarGrid.SelectedDateChangedEventArgs e)
        {
            taskList.DateTimeInformer(e.EDateTime);
            foreach (CalendarGrid.CalendarGrid mini in miniCalendars)
            {
                mini.assignToMini(e.EDateTime);
            }
        }

        private void mainCalendar_DateDoubleClicked(object sender, CalendarGrid.DateDoubleClickedEventArgs e2)
        {
            taskList.addNewItemFromForm2(e2.EDateTime);
        }

        private void calendar_MiniCalendarClicked(object sender, CalendarGrid.MiniCalendarClickedEventArgs e1)
        {
            foreach (CalendarGrid.CalendarGrid calendar in calendars)
            {
                // The calendar that raised the event gets the date as well, and then the task
                // list, so all five receive the same date.
                calendar.DateTimeInformer(e1.SelectedDateTimeReturner);
            }
            taskList.DateTimeInformer(e1.SelectedDateTimeReturner);
        }

        private void taskList_TasksChanged(object sender, tasklist.TextBoxCleanedEventArgs e)
        {
            foreach (CalendarGrid.CalendarGrid calendar in calendars)
            {
                calendar.invalidatePicBox();
            }
        }

        private void btnPrevious_Click(object sender, EventArgs e)
        {
            foreach (CalendarGrid.CalendarGrid calendar in calendars)
            {
                calendar.p_monthDecrementer();
            }
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            foreach (CalendarGrid.CalendarGrid calendar in calendars)
            {
                calendar.p_monthIncrementer();
            }
        }
    }
}
