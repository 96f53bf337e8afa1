using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using System.Drawing;
using System.Data;
using System.Data.SqlClient;

namespace CalendarGrid
{
    /// <summary>
    /// Draws a 6 x 7 month grid starting on Monday, filled with days of the previous, shown and
    /// next month. eventHandler fires on mouse-down and eventHandler2 on double-click, both on the
    /// main calendar only. eventHandler1 fires on clicks on a mini calendar's grid and on the month
    /// label of any instance.
    /// </summary>
    public class CalendarGrid : System.Windows.Forms.UserControl
    {
        #region Properties
        public event SelectedDateChangedEventHandler eventHandler;
        public event MiniCalendarClickedEventHandler eventHandler1;
        public event DateDoubleClickedEventHandler eventHandler2;

        private System.ComponentModel.IContainer components = null;
        //create variable to be exposed as property, default value = today
        DateTime _selectedDate = DateTime.Today;
        //create variables for internal calendar data

        private System.Windows.Forms.PictureBox pictureBox; //for drawing all the additional details of the calendar (month name, hightlighting curr date, day name section etc)

        private System.Windows.Forms.Label lblMonthCurrent; //for big month name at the top in origina; calendar

        private System.Windows.Forms.Label lblForBackground; //gray background for original calendar

        //months in string variables
        string[] monthNames = new string[] { "January", "February", "March", "April", "May", "June", "July", "August", "September", "October", "November", "December" };
        string[] dayNames = new string[] { "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday", "Sunday" };
        string[] dayNamesShort = new string[] { "Mon", "Tue", "Wed", "Thu", "Fri", "Sat", "Sun" };

        Font p_ApptFont; //to bold the 'tasked' upon dates

        //variables for dims
        int intMonth; //for bolding dates

        //for size of calendar
        int pWidth;
        int pPicWidth;
        int pHeight;
        int pPicHeight;

        //for font size/type
        StringFormat sfHeader;

        //because of bolding above, there are different brushes used in creation of rest of calendar, so the brushes have to be mediated by the uppere "brushSelectedDayFont" variable
        SolidBrush brushSelectedDayFont;
        SolidBrush brushNonSelectedDayFont;

        StringFormat sfDayNames; //original

        //original
        Font p_DayFont;
        Font p_RecordDateFont;
        Color p_ActiveMonthColor = Color.Red;

        //much of the colors of the names of c# colors can be found in the 'wysiwyg' web interface desinger colors
        Color clientColor = Color.WhiteSmoke;

        Color picBoxColor = Color.WhiteSmoke;

        #region Variables

        //original
        int daysCrnt;
        int daysPrv;
        int daysNxt;

        int firstDay;

        int xLeft;
        int yTop;

        int xxWidth;
        int yyHeight;

        Rectangle[,] rectDates;
        Rectangle[] rectDays;

        DateTime dateCrnt;
        DateTime datePrv;
        DateTime dateNxt;

        //to keep track of dates
        //instances of previous, current and next months
        DateTime[] datesCrntMonth;
        DateTime[] datesNxtMonth;
        DateTime[] datesPrvMonth;

        DateTime[,] arrayDates = new DateTime[6,7];

        SolidBrush brushForDays; //for days (mo, tu, we)

        int calendarKind;

        #endregion



        #region To check for Task
        /// <summary>
        /// Uses the same 6 x 7 cell layout as boldedDates and arrayDates.
        /// </summary>
        int[,] contentInformer = new int[6, 7]; //create n array to check which dates have been tasked upon and to bold them
        static bool databaseErrorShown; //one message for all calendars while the database fails
        #endregion

        DateTime _today = DateTime.Today; //for bolding
        int dayKind; //also bolding
        DateTime[,] boldedDates = new DateTime[6, 7]; //also, mostly, bolding


        #region StuffForDB_and_conenction

        //The below section will only take part within a connection which is speciifed by a connection string as well as initialized in one of these form
        //and w/o it the methods where they are parts of the code might malfunction

        SqlConnection con; //to use sql server connections
        DataSet ds; //to store data from sql queries and such
        SqlDataAdapter da; //to use loads of methods and do foo and moo in between c# and ms sql server 2008

        #endregion

        DateTime dateTimeToNoteMainCal; //this is the date to note when a mini calendar is clicked upon
        DateTime selectedDate; //mostly for autofilling date textbox, when the main calendar is double clciked upon
        #endregion
        #region Methods-n-subsMethods-n-subMethods
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        /// <summary>
        /// i becomes calendarKind: 0 builds the main calendar, 1 the previous-month mini calendar,
        /// 2 the current-month one and any other value the next-month one.
        /// </summary>
        public CalendarGrid(int i)
        {           
            InitializeComponent(i);            
        }

        public CalendarGrid()
        {
            InitializeComponent(0);
        }

        protected void OnEventHandler2(DateDoubleClickedEventArgs args)
        {
            if (eventHandler2 != null)
            {
                eventHandler2(this, args);
            }
        }

        protected void OnEventHandler(SelectedDateChangedEventArgs args)
        {
            if (eventHandler != null)
            {
                eventHandler(this, args);
            }
        }

        //trigger
        private void InitializeComponent(int kind)
        {
            calendarKind = kind;
            //to control few property of the calendar
            //initialize controls
            this.pictureBox = new System.Windows.Forms.PictureBox(); //to keep almost all the dates, te names to dates, etc
            this.lblMonthCurrent = new System.Windows.Forms.Label(); //for the big month name
            this.lblForBackground = new System.Windows.Forms.Label(); //for the gray background of the calendar

            //these values are just estimated ones; you can get them from the wysiwyg html designer. or any way you like, as python.

            if (calendarKind == 0)
            {
                this.pictureBox.Location = new System.Drawing.Point(0, 30); //calendar 1.0
            }
            else
            {
                this.pictureBox.Location = new System.Drawing.Point(0, 30); //my calendars
            }
            // 
            // pictureBox
            // 
            this.pictureBox.Name = "pictureBox";//give name
            this.pictureBox.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBox_Paint); //for adding the days c, monday, sun etc
            this.pictureBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBox_MouseDown); //for changing calendar appearance once clicked upon, inter alia
            this.pictureBox.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.pictureBox_MouseDoubleClick); //for triggering another (a child) form and showing new data drawn based on whichever cal date is clicked upon. So, after double clicking, if you look at your td, this will bring you to another form when you double clicked upon a date in the calendar
            this.pictureBox.MouseEnter += new System.EventHandler(this.Calendar_fix_MouseEnter);
            this.pictureBox.MouseLeave += new System.EventHandler(this.Calendar_fix_MouseLeave);
            this.pictureBox.BackColor = picBoxColor;
            if (calendarKind != 0)
            {
                this.pictureBox.MouseClick += new System.Windows.Forms.MouseEventHandler(this.MiniCalendar_MouseClick); //for triggerring to assign new date or to sync the mini cals with the main calendar
            }
            // 
            // lblMonthCurrent
            // 
            if (calendarKind == 0)
            {
                this.lblMonthCurrent.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                this.lblMonthCurrent.Location = new System.Drawing.Point(7, 7);
                this.lblMonthCurrent.Size = new System.Drawing.Size(666, 23);

                this.lblForBackground.Location = new System.Drawing.Point(0, 0);
                this.lblForBackground.Size = new System.Drawing.Size(690, 30);
            }
            else
            {
                this.lblMonthCurrent.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                if (calendarKind == 2)
                {
                    this.lblMonthCurrent.Location = new System.Drawing.Point(5, 6);
                    this.lblMonthCurrent.Size = new System.Drawing.Size(190, 24);

                    this.lblForBackground.Location = new System.Drawing.Point(0, 0);
                    this.lblForBackground.Size = new System.Drawing.Size(200, 30);
                }
                else
                {
                    this.lblMonthCurrent.Location = new System.Drawing.Point(5, 6);
                    this.lblMonthCurrent.Size = new System.Drawing.Size(190, 24);

                    this.lblForBackground.Location = new System.Drawing.Point(0, 0);
                    this.lblForBackground.Size = new System.Drawing.Size(200, 30);
                }

            }

            this.lblMonthCurrent.Name = "lblMonth";
            this.lblMonthCurrent.TabIndex = 11;
            this.lblMonthCurrent.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblMonthCurrent.BackColor = Color.FromArgb(255, 234, 234, 234);
            this.lblMonthCurrent.MouseEnter += new System.EventHandler(this.Calendar_fix_MouseEnter);
            this.lblMonthCurrent.MouseLeave += new System.EventHandler(this.Calendar_fix_MouseLeave);
            this.lblMonthCurrent.MouseClick += new System.Windows.Forms.MouseEventHandler(this.MiniCalendar_MouseClick);
            // 
            // lblForBackground
            // 
            this.lblForBackground.BackColor = System.Drawing.Color.WhiteSmoke;
            // 
            // ND_Calendar_fix
            // 
            this.BackColor = clientColor; //colors used when i initially create control on form.. the label's back color i think just for helping in realizing the size of grey label
            this.Controls.Add(this.lblMonthCurrent);
            this.Controls.Add(this.pictureBox);
            this.Controls.Add(this.lblForBackground);
            this.Name = "ND_Calendar";
            this.Size = new System.Drawing.Size(640, 470);
            this.Load += new System.EventHandler(this.ND_Calendar_Load);
            this.ResumeLayout(false);
            this.MouseEnter += new System.EventHandler(this.Calendar_fix_MouseEnter);
            this.MouseLeave += new System.EventHandler(this.Calendar_fix_MouseLeave);

        }

        //methods

        private void createConnection()
        {
            // Runs one query per cell, 42 in all, and is called from every paint, so each repaint
            // reads the task table again. The dates come from boldedDates, which are only as
            // current as the last dateRetriever call.
            for(int ii = 0; ii <= 5; ii++)
            {
                for (int jj = 0; jj <= 6; jj++)
                {
                    try
                    {
                        con = new SqlConnection();
                        // A fresh DataSet per cell keeps the row count limited to this cell's date
                        // instead of adding up across cells.
                        ds = new DataSet();

                        con.ConnectionString = "Data Source=.\\SQLEXPRESS;Initial Catalog=UsersDB;Integrated Security=True";

                        StringBuilder s = new StringBuilder();
                        s.Append("SELECT * From TableTask WHERE TaskDate = @TaskDate"); //used for checking and counting up rows fulfilling certain condition, esp. of a certain date
                        SqlCommand q = new SqlCommand(s.ToString(), con);
                        con.Open();
                        q.Parameters.Add(new SqlParameter("@TaskDate", boldedDates[ii, jj]));

                        da = new SqlDataAdapter(q);
                        da.Fill(ds, "Tasks");

                        //cross check with database that if there is a task registered for the current date
                        if (ds.Tables["Tasks"].Rows.Count >= 1) //if the retrieve rows (i.e. rows at least equals one) are more than 1, then that means a task for the date has been registered and therefore create alert
                        {
                            contentInformer[ii, jj] = 1; //hence assign 1 to 1 index; the index mention in the rectDate variable
                        }
                        else //otherwise assign 0 to represent n task has been made for the date yet
                        {
                            contentInformer[ii, jj] = 0;
                        }
                        con.Close();
                    }
                    catch (Exception e_sql)
                    {
                        // On failure no cell is marked, and the message box appears once, not for
                        // each cell and repaint, until all cells are read again.
                        con.Close();
                        Array.Clear(contentInformer, 0, contentInformer.Length);
                        if (!databaseErrorShown)
                        {
                            databaseErrorShown = true;
                            MessageBox.Show("Error connecting to database. ContentInformer cannot be filled\n" + e_sql.Message);
                        }
                        return;
                    }
                }
            }
            databaseErrorShown = false;
        }

        /// <summary>
        /// Only the main calendar reacts. The mouse-down that precedes a double-click has already
        /// set _selectedDate from the same cell.
        /// </summary>
        private void pictureBox_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            int x = e.X;
            int y = e.Y;
            //initializing followings. Used for capturing date per click invocation
            if (calendarKind != 0) //dismissal of mini cals
            {
                
            }
            else
            {
                for (int i = 0; i <= 5; i++)
                {
                    for (int j = 0; j <= 6; j++)
                    {

                        if (rectDates[i, j].Contains(x, y))
                        {
                            //_selectedDate has been declared w/in class description, and hence can be initialized like this, and can be called up anywhere in 'this' class
                            _selectedDate = arrayDates[i,j];
                            DateDoubleClickedEventArgs myEvent = new DateDoubleClickedEventArgs(_selectedDate);
                            OnEventHandler2(myEvent);
                        }
                    }
                }

                pictureBox.Invalidate();
            }
        }

        //used twice more, other than in pictureBox_Paint; 
        public void invalidatePicBox()
        {
            dateRetriever();
            pictureBox.Invalidate();
        }

        private void MiniCalendar_MouseClick(object sender, MouseEventArgs e)
        {
            //if mouse is clicked on mini cals, then create new instantce of 'MiniCalendarClickedEventArgs', and raise the event
            if (calendarKind == 1)
            {
                // Uses the same offsets as dateRetriever, so the raised date falls in the month
                // this mini calendar shows and the receiver can move the main calendar there.
                dateTimeToNoteMainCal = _selectedDate.AddMonths(-1);
            }
            else if (calendarKind == 2)
            {
                dateTimeToNoteMainCal = _selectedDate;
            }
            else
            {
                dateTimeToNoteMainCal = _selectedDate.AddMonths(1);
            }
            MiniCalendarClickedEventArgs miniEvent = new MiniCalendarClickedEventArgs(dateTimeToNoteMainCal);

            OnEventHandler1(miniEvent);
        }

        protected virtual void OnEventHandler1(MiniCalendarClickedEventArgs miniEvent)
        {
            if (eventHandler1 != null)
            {
                eventHandler1(this, miniEvent);
            }
        }

        //all the following to make the month and name - label(s) work in mini cals
        //when the mouse has left, change back the colors of 2 control (grap bg and month) to whitesmoke
        private void Calendar_fix_MouseLeave(object sender, EventArgs e)
        {
            lblForBackground.BackColor = System.Drawing.Color.WhiteSmoke;
            pictureBox.BackColor = System.Drawing.Color.WhiteSmoke; //white smoke for background; gray for drawn days above 01, i.e. in mini calendars
            lblForBackground.Invalidate();
            pictureBox.Invalidate();
        }
        //when the mouse has entered, change back the colors of 2 control (grap bg and month) to gray
        private void Calendar_fix_MouseEnter(object sender, EventArgs e)
        {
            // Both turn gray while the pointer is over the control, and Calendar_fix_MouseLeave
            // sets them back.
            lblForBackground.BackColor = Color.FromArgb(255, 142, 142, 142);
            pictureBox.BackColor = Color.FromArgb(255, 142, 142, 142);
            lblForBackground.Invalidate(); //just in case they have not been invalidated yet
            pictureBox.Invalidate();
        }

        private void pictureBox_MouseDown(object sender, MouseEventArgs e)
        {
            //this piece of code is meant to be cmmon for all mini cals and also for main
            //for main, when a date is clicked upon, a date tells what the date is and hiligh up the date too
            int x = e.X;
            int y = e.Y;
            //initializing followings. Used for capturing date per click invocation
            if (calendarKind != 0) //dismissal of mini cals (cuz mini cals are being dealt with in MiniCalendar_MouseClick)
            {
            }
            else
            {
                for (int i = 0; i <= 5; i++)
                {
                    for (int j = 0; j <= 6; j++)
                    {
                        // Rectangle.Contains includes the left and top edges but not the right and
                        // bottom ones. A point on a shared edge therefore falls in one cell only,
                        // and the event is raised at most once per click.
                        if (rectDates[i, j].Contains(x, y))
                        {
                            //_selectedDate has been declared w/in class description, and hence can be initialized like this, and can be called up anywhere in 'this' class
                            _selectedDate = arrayDates[i, j];
                            //initializeing obj from his constructor, sending date as argument
                            SelectedDateChangedEventArgs myEvent = new SelectedDateChangedEventArgs(_selectedDate);
                            //just in case, the upper valus gets changed willy nilly
                            dateRetriever();
                            OnEventHandler(myEvent);
                        }
                    }
                }
                // The repaint also reruns createConnection, so task marks are read again after
                // each click.
                pictureBox.Invalidate(); //so that anything happening above or called after this get notied; so that all involved invalidate and refresh
            }
        }
        #region properties
        /// <summary>
        /// clientColor and picBoxColor are read only in InitializeComponent, which runs from the
        /// constructor, so setting these afterwards does not recolor an existing instance.
        /// </summary>
        public Color p_clientColor
        {
            get
            {
                return clientColor;
            }

            set
            {
                clientColor = value;
            }
        }

        public Color p_picBoxColor
        {
            get
            {
                return picBoxColor;
            }

            set
            {
                picBoxColor = value;
            }
        }
        #endregion
        //this method is for syncing main calendar with that of mini one
        public void assignToMini(DateTime dateTime)
        {
            // Unlike DateTimeInformer, this does not call dateRetriever. The grid, its month and
            // the task marks stay as last computed, and only the highlighted day follows the new
            // date until dateRetriever runs again.
            _selectedDate = dateTime;
            pictureBox.Invalidate();
            lblMonthCurrent.Invalidate();
        }
        //this method handles the incrementaion of month; basically for click on to right and left adajacent to the currnet month label. Just for cal 1.0
        public void DateTimeInformer(DateTime currentDateTime)
        {
            _selectedDate = currentDateTime;
            dateRetriever(); //this method fits the individual dates on google like mixed up months calendars
            pictureBox.Invalidate();
            lblMonthCurrent.Invalidate();
        }

        //just calls the month, incrementor in matters of month
        public void p_monthIncrementer()
        {
            // AddMonths clamps the day to the new month. For example, 31 January plus one month
            // gives the last day of February, so the selection stays a valid date.
            _selectedDate = _selectedDate.AddMonths(1);
            dateRetriever();
            pictureBox.Invalidate();
            lblMonthCurrent.Invalidate();
        }

        //reciprocal to above
        public void p_monthDecrementer()
        {
            _selectedDate = _selectedDate.AddMonths(-1);
            dateRetriever();
            pictureBox.Invalidate();
            lblMonthCurrent.Invalidate();
        }
        #region drawing-n-arty-stuff
        private void pictureBox_Paint(object sender, PaintEventArgs e)
        {
            createConnection();
            // Cleared on every paint and refilled cell by cell below. The mouse handlers map
            // clicks through the dates of the last paint.
            arrayDates = new DateTime[6, 7];
            Graphics g; //graphics stuff
            g = e.Graphics;
            Pen p = Pens.Black;
            #region days

            for (int i = 0; i <= 6; i++)
            {
                g.FillRectangle(Brushes.Black, rectDays[i]); 
                g.DrawRectangle(p, rectDays[i]);
                g.DrawString(dayNamesShort[i], p_DayFont, brushForDays, rectDays[i], sfDayNames);
            }
            #endregion

            //check variables to see if control is loaded and populate it with dates of current month
            string[] monthDays = new string[42];
            int count = 0;
            int intCount = 0;
            for (int i = 0; i <= 5; i++)
            {
                for (int j = 0; j <= 6; j++)
                {
                    Rectangle rectD;
                    #region for main form day place holders
                    if (calendarKind == 0)
                    {
                        // The number sits in the upper half of the cell, moved down 15 px on the
                        // main calendar and 5 px on mini calendars.
                        rectD = new Rectangle(rectDates[i, j].X, rectDates[i, j].Y + 15, rectDates[i, j].Width, (int)(rectDates[i, j].Height * 0.5));
                    }
                    else
                    {
                        rectD = new Rectangle(rectDates[i, j].X, rectDates[i, j].Y + 5, rectDates[i, j].Width, (int)(rectDates[i, j].Height * 0.5));
                    }
                    #endregion

                    #region 1st weel preceding
                    if (count < firstDay) //first row
                    {
                        //first week days before first day of crnt month
                        monthDays[intCount] = datesPrvMonth[daysPrv - firstDay + count].Day.ToString();
                        intMonth = datesPrvMonth[daysPrv - firstDay + count].Month;
                        arrayDates[i, j] = datesPrvMonth[daysPrv - firstDay + count]; //initializing arrayDates[][] values with the above calculated date
                        dayKind = 0;
                    #endregion

                    #region current day working
                        
                    }
                    else if (count >= firstDay && count <= firstDay + daysCrnt - 1)
                    {
                        // Both sides carry midnight: _today comes from DateTime.Today, and the
                        // month dates are built from year, month and day only. _today is fixed
                        // when the instance is created.
                        if (datesCrntMonth[count - firstDay] == _today)
                        {
                            dayKind = 3; //make today clearly distinct from the selected date and also distinct from the rest (rest is white, selected is gray). So celan today I mean
                        }
                        else
                        {
                            dayKind = 1;
                        }
                        //rest of the days
                        monthDays[intCount] = datesCrntMonth[count - firstDay].Day.ToString();
                        intMonth = datesCrntMonth[count - firstDay].Month;
                        arrayDates[i, j] = datesCrntMonth[count - firstDay]; //initializing arrayDates[][] values with the above calculated date
                    }
                    else
                    {
                        monthDays[intCount] = datesNxtMonth[count - (firstDay + daysCrnt)].Day.ToString();
                        intMonth = datesNxtMonth[count - (firstDay + daysCrnt)].Month;
                        arrayDates[i, j] = datesNxtMonth[count - (firstDay + daysCrnt)]; //initializing arrayDates[][] values with the above calculated date
                        dayKind = 0;
                    #endregion
                    }
                    #region background drawing of cal dates
                    // dayKind is 0 for days of the previous or next month (silver), 1 for days of
                    // the shown month (white) and 3 for today. Only the main calendar
                    // (calendarKind == 0) fills today red; mini calendars draw it white.
                    if (dayKind == 0)
                    {
                        g.FillRectangle(Brushes.Silver, rectDates[i, j]);
                    }
                    else
                    {
                        if (dayKind == 3 && calendarKind == 0)
                        {
                            g.FillRectangle(Brushes.Red, rectDates[i, j]);
                        }
                        else
                        {
                            g.FillRectangle(Brushes.White, rectDates[i, j]);
                        }
                    }

                    g.DrawRectangle(p, rectDates[i, j]);
                    #endregion
                    #region drawing results of the above calculations
                    // Day and month together pick a single cell, because the grid spans three
                    // consecutive months. For example, the 30th of the previous month and the 30th
                    // of the shown month differ in month.
                    if (string.Equals(monthDays[intCount], _selectedDate.Day.ToString()) && intMonth == _selectedDate.Month)
                    {
                        // When the selected day is today the main calendar fills the cell red, so
                        // the number uses the black brush instead of the red selected-day brush.
                        // Mini calendars draw today white and keep the red brush.
                        if (_selectedDate == _today && calendarKind == 0)
                        {
                            // 1 means the database has at least one task on this date, and the
                            // number is drawn in the underlined font; 0 uses the plain bold one.
                            if (contentInformer[i, j] == 0) //set up for main calednder - no event if == false; event else
                            {
                                g.DrawString(monthDays[intCount], p_ApptFont, brushNonSelectedDayFont, rectD, sfHeader);
                            }
                            else
                            {
                                g.DrawString(monthDays[intCount], p_RecordDateFont, brushNonSelectedDayFont, rectD, sfHeader);
                            }
                        }
                        else
                        {
                            if (contentInformer[i, j] == 0)
                            {
                                g.DrawString(monthDays[intCount], p_ApptFont, brushSelectedDayFont, rectD, sfHeader);
                            }
                            else
                            {
                                g.DrawString(monthDays[intCount], p_RecordDateFont, brushSelectedDayFont, rectD, sfHeader);
                            }
                        }
                    }
                    else //generally mini cals and rest of the days of main cal (for the current month days)
                    {
                        if (contentInformer[i,j] == 0)
                        {
                            g.DrawString(monthDays[intCount], p_ApptFont, brushNonSelectedDayFont, rectD, sfHeader);
                        }
                        else
                        {
                            g.DrawString(monthDays[intCount], p_RecordDateFont, brushNonSelectedDayFont, rectD, sfHeader);
                        }
                    }
                    #endregion
                    count++;
                    intCount++; //incrementor for 'boldedDates[][]' count
                }
            }
            if (calendarKind == 0) //only for main cal - display month i.e. month name at the same year too
            {
                // The main calendar titles itself with the month of _selectedDate; mini calendars
                // use dateCrnt, which carries their month offset.
                lblMonthCurrent.Text = monthNames[_selectedDate.Month - 1] + " , " + _selectedDate.Year.ToString();
            }
            else
            {
                lblMonthCurrent.Text = monthNames[dateCrnt.Month - 1] + " , " + dateCrnt.Year.ToString();
            }
        }
        #endregion

        //to make even mixed up months calendars clean and of course, google-calendar style
        private void dateRetriever()
        {
            //essentials are declared here
            if (calendarKind == 0) //main calendar
            {

                // calendarKind picks the month this instance shows: 0 (main) and 2 show the month of
                // _selectedDate, 1 the month before and any other value the month after.
                // MiniCalendar_MouseClick uses the same offsets for the mini calendars; a click on
                // the main calendar's month label raises the month after.
                dateCrnt = _selectedDate;
            }
            else //else mini-cals
            {
                if (calendarKind == 1) //the 'previous' month calendar
                {
                    dateCrnt = _selectedDate.AddMonths(-1);
                }
                else if (calendarKind == 2) //the 'current' one (contrstes with 'previous' to indicate the month just before the main cal; so, outof the 2 minicals, this goes one step closer to main, i.e. the one clicked in left direction) 
                {
                    dateCrnt = _selectedDate;
                }
                else //the 'next' one
                {
                    dateCrnt = _selectedDate.AddMonths(1);
                }
            }
            // Only Year and Month of these are used, so day clamping by AddMonths does not affect
            // the grid.
            dateNxt = dateCrnt.AddMonths(1);
            datePrv = dateCrnt.AddMonths(-1);

            daysCrnt = DateTime.DaysInMonth(dateCrnt.Year, dateCrnt.Month); //days in current month
            daysPrv = DateTime.DaysInMonth(datePrv.Year, datePrv.Month); //days in prev month
            daysNxt = DateTime.DaysInMonth(dateNxt.Year, dateNxt.Month); //days in next month

            //init arrays
            datesCrntMonth = new DateTime[daysCrnt];
            datesNxtMonth = new DateTime[daysNxt];
            datesPrvMonth = new DateTime[daysPrv];

            //populate dates for each month
            //current month
            for (int i = 0; i <= daysCrnt - 1; ++i)
            {
                datesCrntMonth[i] = new DateTime(dateCrnt.Year, dateCrnt.Month, i + 1);
            }

            //next month
            for (int i = 0; i <= daysNxt - 1; ++i)
            {
                datesNxtMonth[i] = new DateTime(dateNxt.Year, dateNxt.Month, i + 1);
            }

            //previous month
            for (int i = 0; i <= daysPrv - 1; ++i)
            {
                datesPrvMonth[i] = new DateTime(datePrv.Year, datePrv.Month, i + 1);
            }

            //find out what day of week the first day of the current month falls on
            firstDay = Array.IndexOf(dayNames, datesCrntMonth[0].DayOfWeek.ToString());

            //this is for populating boldedDates[][] from arrayDate for later use
            //arrayDate is too modul in use; because the main cal is drawn on them finally
            int countCrnt;
            countCrnt = 0;
            // Walks the 42 cells in the same row-major order as pictureBox_Paint, so
            // boldedDates[i, j] holds the same date that paint later stores in arrayDates[i, j].
            // createConnection relies on that to key contentInformer by cell. At most 6 + 31 = 37
            // cells come from the first two branches, so the next-month index stays at or below 41
            // - 28 = 13 and always fits.
            for (int i = 0; i <= 5; i++)
            {
                for (int j = 0; j <= 6; j++)
                {
                    if (countCrnt < firstDay)
                    {
                        boldedDates[i, j] = datesPrvMonth[daysPrv - firstDay + countCrnt];
                    }
                    else if (countCrnt - firstDay < daysCrnt)
                    {
                        boldedDates[i, j] = datesCrntMonth[countCrnt - firstDay];
                    }
                    else
                    {
                        boldedDates[i, j] = datesNxtMonth[countCrnt - (daysCrnt + firstDay)];
                    }
                    countCrnt++;
                }
            }
        }

        //use size for current calendar object (form) and accordingly adjust the size of grid
        private void ND_Calendar_Load(object sender, EventArgs e)
        {
            //when created to use in Designer, putting to size for whole 'this', and 2 other objects insidem then creates mess
            //so having a dedicated instance and making code flexibility as required helps it much
            pWidth = this.Size.Width;
            pPicWidth = pWidth;
            pHeight = this.Size.Height;
            // Leaves the top 30 px to the month label strip, matching the picture box Location of
            // (0, 30).
            pPicHeight = pHeight - 30; //adjusted for 3.0 cal (which is initialized calendar object in calendar form)
            pictureBox.Width = pPicWidth;
            pictureBox.Height = pPicHeight;

            // dateRetriever, CreateGrid and CreateGraphicObjects must all have run before the
            // first paint, which reads the date arrays, the rectangles, the fonts and the brushes.
            dateRetriever(); //carrying out essential calculation for date making, quite detailed but covered up well yet

            rectDates = CreateGrid(pictureBox.Width, pictureBox.Height); //method to create pieces of grids 
            CreateGraphicObjects();  //method to create fonts, string format (stringalignment of values), and brushes 
        }

        //createGrid: setting up width and height of rectDates[][] elements which initiate significance
        //by the way, this rectDate, will be used both for canvas drawing as well as determining which date has ben double clicked upon for processing
        //and such, complex, but understandable
        private Rectangle[,] CreateGrid(int xWidth, int yHeight)
        {
            rectDays = new Rectangle[7];

            if (calendarKind == 0)
            {
                xLeft = 7;
            }
            else
            {
                xLeft = 5;
            }

            yTop = 0;
            // Seven equal columns after a 10 px margin. With the default 640 px width that gives
            // floor(630 / 7) = 90, so the last column ends at 7 + 7 * 90 = 637.
            xxWidth = (int)Math.Floor((xWidth - 10) / 7.0);

            if (calendarKind != 2)
            {
                // Six rows share the height left after the 20 px day-name row. With the default
                // 470 px control the picture box is 440 high, giving floor(416 / 6) = 69, and the
                // last row ends at 20 + 6 * 69 = 434.
                yyHeight = (int)Math.Floor(((yHeight - 24) / 6.0));
            }
            else
            {
                yyHeight = (int)Math.Floor(((yHeight - 22) / 6.0));
            }

            //create the row for week-names
            for (int i = 0; i <= 6; i++)
            {
                if (calendarKind == 0)
                {
                    rectDays[i] = new Rectangle(xLeft, yTop, xxWidth, 20);
                }
                else
                {
                    rectDays[i] = new Rectangle(xLeft, yTop, xxWidth, 20);
                }
                xLeft = xLeft + xxWidth;
            }

            //create the other regions/rows insdie the grid
            Rectangle[,] rects = new Rectangle[6, 7];

            if (calendarKind == 0)
            {
                xLeft = 7;
            }
            else
            {
                xLeft = 5;
            }

            yTop = 20;

            for (int i = 0; i <= 5; i++)
            {
                for (int j = 0; j <= 6; j++)
                {
                    //create the rectangles
                    Rectangle r = new Rectangle(xLeft, yTop, xxWidth, yyHeight);
                    xLeft = xLeft + xxWidth;
                    rects[i, j] = r;
                }
                yTop = yTop + yyHeight;
                if (calendarKind == 0)
                {
                    xLeft = 7;
                }
                else
                {
                    xLeft = 5;
                }
            }
            return rects;
        }

        private void CreateGraphicObjects()
        {
            //string format for dates and day names
            sfHeader = new StringFormat();
            sfHeader.Alignment = StringAlignment.Center;
            sfHeader.LineAlignment = StringAlignment.Center;
            //det format for names of days (bold colori, eventually determining which style the name of the day will adopt
            sfDayNames = new StringFormat();
            sfDayNames.Alignment = StringAlignment.Center;
            sfDayNames.LineAlignment = StringAlignment.Center;
            //both the following to get for the current select date, the font to be bold and red for differentiating with rest
            brushSelectedDayFont = new SolidBrush(p_ActiveMonthColor);
            brushForDays = new SolidBrush(Color.White);
            //and to mediate the brush for the rest
            brushNonSelectedDayFont = new SolidBrush(Color.Black);
            //different fonts for mini and max calendar, wysiwyg
            if (calendarKind == 0)
            {
                p_ApptFont = new Font(FontFamily.GenericSansSerif, 24.0f, FontStyle.Bold);
                p_DayFont = new Font(FontFamily.GenericSansSerif, 12.0f, FontStyle.Bold);
                p_RecordDateFont = new Font(FontFamily.GenericSansSerif, 24.0f, FontStyle.Bold | FontStyle.Underline);
            }
            else
            {
                p_ApptFont = new Font(FontFamily.GenericSansSerif, 10.0f, FontStyle.Bold);
                p_DayFont = new Font(FontFamily.GenericSansSerif, 7.0f, FontStyle.Bold);
                p_RecordDateFont = new Font(FontFamily.GenericSansSerif, 10.0f, FontStyle.Bold | FontStyle.Underline);
            }

        }
        #endregion
    }
}
