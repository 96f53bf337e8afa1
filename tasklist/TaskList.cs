/*
 * Shows one user's tasks for a single day, read from a local SQL Server Express database, as a
 * scrollable stack of rows that can be added, deleted, unlocked for editing and saved. The Load
 * event, DateTimeInformer, cancelled adds and deletes all run PrepareConnection and then
 * PrepareTextBoxes. PrepareConnection makes sure three lookup tables exist, finds the user's ID
 * and fills ds1 with that user's TableTask rows for todaysDate. PrepareTextBoxes then builds one
 * row of controls per task, calling retrieveTaskCat several times per task to pick its badges. Box
 * i and row i of ds1 must stay aligned, so a delete is written through da1 and then followed by a
 * full reload and rebuild, and changes are announced through eventHandler5 with the current date.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Data.SqlClient;

namespace tasklist
{

        /// This is the code for your control
        public class tasklist : UserControl
        {
            #region Designer generated code

            /// <summary>
            /// Dispose only disposes this container when it is not null.
            /// </summary>
            private IContainer components = null;
            /// <summary>
            /// Raised through OnEventHandler5 by saveBtnClicked, addNewItemFromForm2 and the
            /// per-row delete buttons, each time with todaysDate as the argument.
            /// </summary>
            public event TextBoxCleanedEventHandler eventHandler5;
            private bool p_editableText = true;
            // Attributes 
            private DateTime todaysDate;//holds the date recieved from form1, as it updates.
            private System.Windows.Forms.Label lblDayDisplay;
            /// <summary>
            /// Body boxes, one per task row; element i shows column 3 of ds1 row i, and its Name is
            /// i as text, which the hover handlers parse back into the index.
            /// </summary>
            private System.Windows.Forms.TextBox[] txtTaskList;
            private ToolStrip toolstrip1;
            private ToolStripButton tsBtn1;
            private ToolStripSeparator tsSep1;
            private ToolStripButton tsBtn2;
            private ToolStripSeparator tsSep2;
            private ToolStripButton tsBtn3;
            /// <summary>
            /// Value looked up in TableUser.UserName to find userID; set by GetTheUserName during
            /// construction.
            /// </summary>
            private string userName;
            private NewItem newItem;
            /// <summary>
            /// Row count of ds1 "Tasks", set by PrepareConnection; it sizes every per-row array and
            /// bounds the loops in the Edit and Save handlers, and it is zero until the first
            /// PrepareConnection.
            /// </summary>
            private int numberOfTxtBoxes;
            private int[] textBoxSizeHolder;
            /// <summary>
            /// This array and the title, category, time and badge arrays below run parallel to
            /// txtTaskList: element i of each belongs to task row i, and all are reallocated
            /// together in PrepareTextBoxes.
            /// </summary>
            private System.Windows.Forms.Button[] textBoxButtons;
            private System.Windows.Forms.TextBox[] txtBoxTitle;
            private System.Windows.Forms.Label[] lblCategory;
            /// <summary>
            /// Badge backgrounds; each badge label is added as a child of its picture box, so the
            /// label's location is relative to the badge.
            /// </summary>
            private System.Windows.Forms.PictureBox[] pbCategory;
            private System.Windows.Forms.PictureBox[] pbTime;
            private System.Windows.Forms.Label[] lblTime;
            /// <summary>
            /// Replaced by every PrepareConnection and every retrieveTaskCat call; an adapter keeps
            /// the connection its select command was built with, so replacing con does not retarget
            /// da1.
            /// </summary>
            private SqlConnection con;
            /// <summary>
            /// da finds the user ID, da1 loads the day's task rows and is kept for the Update calls
            /// that write deletes and body edits back, and da11 runs the per-task category lookup.
            /// </summary>
            private SqlDataAdapter da, da1, da11;
            private DataSet ds1;
            private DataSet ds11;
            /// <summary>
            /// Column 2 of a task row is split on this character: the part before it is the title,
            /// the part after it is the key looked up in TaskCategory.
            /// </summary>
            private char[] delimiterChar = {'|'};
            private DataSet ds;
            /// <summary>
            /// Read from TableUser by PrepareConnection; it is 0 until then, and it filters the
            /// task query and is passed to NewItem.
            /// </summary>
            private int userID;
            /// <summary>
            /// Used only by createTableDatabase: set 5 for TaskCategory, 6 for Categories and 7 for
            /// DayTimes.
            /// </summary>
            private DataSet ds5, ds6, ds7;
            private SqlDataAdapter da5, da6, da7;

            /// <summary>
            /// Builds the toolstrip only; the task rows are created when the Load event fires.
            /// </summary>
            public tasklist()
            {
                InitializeComponent();
            }

            /// <summary>
            /// With no subscribers the delegate is null, and invoking it would throw
            /// NullReferenceException, hence the check.
            /// </summary>
            protected void OnEventHandler5(TextBoxCleanedEventArgs args)
            {
                // Raise event
                if (eventHandler5 != null)
                    this.eventHandler5(this, args);
            }


            /// <summary>
            /// Releases components only on an explicit dispose, then lets the base class release
            /// the control itself.
            /// </summary>
            protected override void Dispose(Boolean disposing)
            {
                if (disposing && (components != null))
                {
                    components.Dispose();
                }
                base.Dispose(disposing);
            }


            /// <summary>
            /// Only raises eventHandler5 with todaysDate; nothing is written to the database here,
            /// which SaveChangesFromForm2 does.
            /// </summary>
            public void saveBtnClicked()
            {
                this.OnEventHandler5(new TextBoxCleanedEventArgs(todaysDate));
            }

            /// <summary>
            /// The date is set first because PrepareConnection queries TableTask with todaysDate,
            /// and PrepareConnection must run before PrepareTextBoxes because it refills ds1 and
            /// resets numberOfTxtBoxes, which the rebuild reads.
            /// </summary>
            public void DateTimeInformer(DateTime tempDateTime)
            {
                todaysDate = tempDateTime;
                PrepareConnection();
                PrepareTextBoxes(todaysDate);
             }

            /// <summary>
            /// Runs from the constructor, so the date defaults to today and userName is set before
            /// Load triggers the first PrepareConnection. The button images are read with
            /// Image.FromFile from a Resources folder relative to the working directory, so a
            /// missing file throws and the control cannot be constructed. The &amp; in each button
            /// text makes the next letter an Alt-key mnemonic.
            /// </summary>
            private void InitializeComponent()
            {
                todaysDate = DateTime.Today;
                ///Profile
                GetTheUserName();
                /// toolstrip items initilization
                this.toolstrip1 = new System.Windows.Forms.ToolStrip();
                this.tsBtn1 = new System.Windows.Forms.ToolStripButton();
                this.tsSep1 = new System.Windows.Forms.ToolStripSeparator();
                this.tsBtn2 = new System.Windows.Forms.ToolStripButton();
                this.tsSep2 = new System.Windows.Forms.ToolStripSeparator();
                this.tsBtn3 = new System.Windows.Forms.ToolStripButton();
                /// this is where the toolstrip items are added to the collections
                this.toolstrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[5] 
                    { 
                        this.tsBtn1, this.tsSep1, this.tsBtn2, this.tsSep2, this.tsBtn3
                });
                this.toolstrip1.Location = new System.Drawing.Point(0, 0);
                this.toolstrip1.Name = "toolstrip1";
                this.toolstrip1.Text = "ToolStrip1";


                this.tsBtn1.Image = Image.FromFile("Resources/newItem.bmp");
                this.tsBtn1.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                this.tsBtn1.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
                this.tsBtn1.Name = "toolStripButton1";
                this.tsBtn1.Text = "&New";
                this.tsBtn1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
                this.tsBtn1.Click += new EventHandler(this.tsBtn1_Click);

                this.tsBtn2.Image = Image.FromFile("Resources/edittItem.bmp");
                this.tsBtn2.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                this.tsBtn2.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
                this.tsBtn2.Name = "toolStripButton2";
                this.tsBtn2.Text = "&Edit";
                this.tsBtn2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
                this.tsBtn2.Click += new EventHandler(this.tsBtn2_Click);

                this.tsBtn3.Image = Image.FromFile("Resources/saveItem.bmp");
                this.tsBtn3.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                this.tsBtn3.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
                this.tsBtn3.Name = "toolStripButton3";
                this.tsBtn3.Text = "&Save";
                this.tsBtn3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
                this.tsBtn3.Click += new EventHandler(this.tsBtn3_Click);

                this.AutoScroll = true;
                this.Name = "TaskList";
                this.Size = new System.Drawing.Size(420, 650);
                this.Load += new System.EventHandler(this.TaskList_Load);
                this.ResumeLayout(false);
                this.PerformLayout();
                for (int i = 0; i < numberOfTxtBoxes; i++)
                {
                    this.Controls.Add(txtTaskList[i]);
                }
            }

            /// <summary>
            /// Writes every body box back through da1; no rebuild follows, so boxes unlocked by
            /// Edit stay editable.
            /// </summary>
            private void tsBtn3_Click(object sender, EventArgs e)
            {
                SaveChangesFromForm2();
            }

            /// <summary>
            /// The boxes stay editable until the next PrepareTextBoxes, which creates fresh
            /// read-only boxes.
            /// </summary>
            private void tsBtn2_Click(object sender, EventArgs e)
            {
                for (int i = 0; i < numberOfTxtBoxes; i++)//editable
                {
                    txtBoxTitle[i].ReadOnly = false;
                    txtTaskList[i].ReadOnly = false;
                }
            }

            /// <summary>
            /// Adds for the date currently shown.
            /// </summary>
            private void tsBtn1_Click(object sender, EventArgs e)
            {
                addNewItemFromForm2(todaysDate);
            }

            /// <summary>
            /// ShowDialog blocks until the NewItem dialog closes; userID is 0 if this is called
            /// before the first PrepareConnection.
            /// </summary>
            public void addNewItemFromForm2(DateTime rcDateTime)
            {
                todaysDate = rcDateTime;
                newItem = new NewItem(userID,todaysDate);
                // On OK the control only repaints and does not reload from the database, so the
                // rows shown are those loaded before the dialog; any other result reloads and
                // rebuilds. The event is raised in both cases.
                if (newItem.ShowDialog() == DialogResult.OK)
                {
                    this.Invalidate();
                }
                else
                {
                    PrepareConnection();
                    PrepareTextBoxes(todaysDate);
                }
                this.OnEventHandler5(new TextBoxCleanedEventArgs(todaysDate));
            }

            private void GetTheUserName()
            {
                // The fixed name PrepareConnection looks up in TableUser; no other source sets it.
                userName="wetrwrw";
            }

            /// <summary>
            /// Tears down the previous rows and builds numberOfTxtBoxes new ones from ds1, which
            /// PrepareConnection must have filled. Each body's height comes from its text length,
            /// the layout comes from retrieveTaskCat, and offsetSum carries the running vertical
            /// position from row to row.
            /// </summary>
            private void PrepareTextBoxes(DateTime dateTime)
            {
                
                // Clear removes every child, the toolstrip included, without disposing it; the
                // same toolstrip is added back at the end.
                this.Controls.Clear();
                // 28 puts the first row below the toolstrip at y 0; each branch below adds that
                // row's height plus spacing.
                int offsetSum = 28;
                // Badge labels are children of their picture boxes, so 0 places them at the top
                // edge of the badge.
                int badgeLabelTop = 0;
                int textLength = 0;
                //Clear the previous text boxes
                if (txtTaskList != null)
                {
                    // Clear above only removes the old rows; their controls, fonts and images
                    // are released here.
                    for (int i = 0; i < txtTaskList.Length; i++)
                    {
                        // Bounded by txtTaskList.Length, the previous row count, because
                        // numberOfTxtBoxes already holds the new count set by PrepareConnection.
                        // Each row received its own Font and Image instances, so disposing them
                        // affects no other row, and disposing the images releases the files
                        // Image.FromFile keeps open.
                        txtTaskList[i].Font.Dispose();
                        txtBoxTitle[i].Font.Dispose();
                        lblCategory[i].Font.Dispose();
                        pbCategory[i].BackgroundImage.Dispose();
                        pbTime[i].BackgroundImage.Dispose();
                        txtTaskList[i].Dispose();
                        textBoxButtons[i].Dispose();
                        txtBoxTitle[i].Dispose();
                        lblCategory[i].Dispose();
                        lblTime[i].Dispose();
                        pbCategory[i].Dispose();
                        pbTime[i].Dispose();
                    }
                    // The old arrays are dropped before new ones sized to the new count are
                    // allocated.
                    txtTaskList = null;
                }
                if (textBoxButtons != null)
                {
                    textBoxButtons = null;
                }
                if (txtBoxTitle != null)
                {
                    txtBoxTitle = null;
                }

                    // With zero tasks the arrays are empty, the loop is skipped and only the
                    // toolstrip is added back.
                    this.txtTaskList = new System.Windows.Forms.TextBox[numberOfTxtBoxes];
                    this.textBoxButtons = new System.Windows.Forms.Button[numberOfTxtBoxes];
                    this.txtBoxTitle = new System.Windows.Forms.TextBox[numberOfTxtBoxes];
                    this.lblCategory = new System.Windows.Forms.Label[numberOfTxtBoxes];
                    this.lblTime = new System.Windows.Forms.Label[numberOfTxtBoxes];
                    this.pbCategory = new System.Windows.Forms.PictureBox[numberOfTxtBoxes];
                    this.pbTime = new System.Windows.Forms.PictureBox[numberOfTxtBoxes];
                    this.textBoxSizeHolder = new int[numberOfTxtBoxes];


                    for (int i = 0; i < numberOfTxtBoxes; i++)
                    {
                        txtTaskList[i] = new System.Windows.Forms.TextBox();
                        textBoxButtons[i] = new System.Windows.Forms.Button();
                        txtBoxTitle[i] = new System.Windows.Forms.TextBox();
                        lblCategory[i] = new System.Windows.Forms.Label();
                        lblTime[i] = new System.Windows.Forms.Label();
                        pbCategory[i] = new System.Windows.Forms.PictureBox();
                        pbTime[i] = new System.Windows.Forms.PictureBox();

                        // The index is stored as text; the hover and delete handlers recover it
                        // with int.Parse, so changing these names breaks them.
                        txtTaskList[i].Name = i.ToString();
                        textBoxButtons[i].Name = i.ToString();
                        // Handlers attach to newly created buttons only, so a rebuild never
                        // attaches one twice.
                        textBoxButtons[i].Click += new System.EventHandler(this.textBoxButtons_Click);
                        txtTaskList[i].Width = 400;
                        pbCategory[i].Width = 90;

                        lblCategory[i].Width = 80;
                        lblCategory[i].Left = 8;
                        pbTime[i].Width = 45;
                        lblTime[i].Width = 39;
                        this.txtTaskList[i].BorderStyle = System.Windows.Forms.BorderStyle.None;
                        this.txtBoxTitle[i].BorderStyle = System.Windows.Forms.BorderStyle.None;
                        this.txtBoxTitle[i].BackColor = Color.LightGray;
                        // Each badge loads its own copy of the image so the next rebuild can
                        // dispose it per row.
                        this.pbCategory[i].BackgroundImage = Image.FromFile("Resources/agendaBG2.png");
                        this.pbCategory[i].BackgroundImageLayout = ImageLayout.Stretch;
                        this.pbTime[i].BackgroundImage = Image.FromFile("Resources/agendaBG2.png");
                        this.pbTime[i].BackgroundImageLayout = ImageLayout.Stretch;

                        textBoxButtons[i].Width = 22;
                        textBoxButtons[i].Height = 21;
                        // Length of column 3, the body text, which sets the body height.
                        textLength = ds1.Tables["Tasks"].Rows[i].ItemArray.GetValue(3).ToString().Length;

                        // Bodies up to two full 73-character blocks plus fewer than 70 characters
                        // get 60 pixels; longer ones get (length / 73 + 2) * 20. For example, 215
                        // characters gives 2 and 69, so 60; 216 gives 2 and 70, so (2 + 2) * 20 =
                        // 80; 300 gives 4, so 120.
                        if (textLength / 73 <= 2 && (textLength % 73 < 70))
                        {
                            txtTaskList[i].Height = 60;
                        }
                        else
                        {
                            txtTaskList[i].Height = (textLength / 73 + 2) * 20;
                        }
                        txtBoxTitle[i].Height = 30;
                        pbCategory[i].Height = 22;
                        pbTime[i].Height = 22;
                        txtTaskList[i].Multiline = true;
                        txtBoxTitle[i].Multiline = false;
                        // A new Font per box, which the next rebuild disposes.
                        txtTaskList[i].Font=new Font("Sans-Serif",10,FontStyle.Regular,GraphicsUnit.Point,0);
                        txtBoxTitle[i].Font = new Font("Sans - Serif", 12, FontStyle.Bold, GraphicsUnit.Point, 0);
                        lblCategory[i].Font=new Font("Sans - Serif", 10, FontStyle.Regular, GraphicsUnit.Point, 0);
                        lblCategory[i].ForeColor = Color.White;
                        lblCategory[i].BackColor = Color.Transparent;
                        lblCategory[i].TextAlign = ContentAlignment.MiddleCenter;
                        lblTime[i].BackColor = Color.Transparent;
                        lblTime[i].ForeColor = Color.White;
                        lblTime[i].TextAlign = ContentAlignment.MiddleCenter;
                        // The same colour TaskList_MouseLeave restores after a hover.
                        txtTaskList[i].BackColor = Color.FromArgb(255, 240, 240, 240);
                        // Rows start read-only; the Edit toolstrip button unlocks them.
                        txtTaskList[i].ReadOnly = true;
                        txtBoxTitle[i].ReadOnly = true;
                        // SaveChangesFromForm2 writes this same column back.
                        txtTaskList[i].Text = ds1.Tables["Tasks"].Rows[i].ItemArray.GetValue(3).ToString();
                        string holder = ds1.Tables["Tasks"].Rows[i].ItemArray.GetValue(2).ToString();

                        string[] splited = holder.Split(delimiterChar);
                        // Without a '|' there is no key, so the plain layout below is used and
                        // TaskCategory is not queried.
                        if(splited.Length >1)
                        {
                            // retrieveTaskCat returns {dayTime, category}, or {"date", "appended"}
                            // when TaskCategory has no row for the key, so "appended" also covers
                            // the no-row case. Each call opens a new connection and queries again,
                            // so one row can run the same query several times.
                            if(retrieveTaskCat(splited[1])[1].Equals("appended"))
                            {
                                // No badges: the title spans 400 pixels and the row advances by 20
                                // + body height + 3. For a first row with a 60-pixel body: title
                                // at y 30, delete button at y 28, body at y 51, next offsetSum 28
                                // + 20 + 60 + 3 = 111.
                                if(retrieveTaskCat(splited[1])[0].Equals("date"))
                                {
                                    txtBoxTitle[i].Width = 400;
                                    txtBoxTitle[i].Location = new Point(3, offsetSum + 2);
                                    textBoxButtons[i].Location = new Point(381, offsetSum);
                                    txtTaskList[i].Location = new Point(3, offsetSum + 23);
                                    offsetSum = offsetSum + 20 + txtTaskList[i].Height + 3;
                                }
                                else if(retrieveTaskCat(splited[1])[0].Length>0)
                                {
                                    // Time badge only, for a non-empty dayTime with category
                                    // "appended". The title narrows to 350, the row shifts down
                                    // 15, and it advances by 35 + body height + 3.
                                    txtBoxTitle[i].Width = 350;
                                    lblCategory[i].Location = new Point(5,badgeLabelTop);
                                    lblTime[i].Location = new Point(3, badgeLabelTop);
                                    textBoxButtons[i].Location = new Point(381, offsetSum+15);
                                    txtBoxTitle[i].Location = new Point(3, offsetSum + 17);
                                    txtTaskList[i].Location = new Point(3, offsetSum + 38);
                                    pbCategory[i].Location = new Point(263, offsetSum + 17);
                                    pbTime[i].Location= new Point(336,offsetSum+15);
                                    // The dayTime text, in the "HH:MM" form seeded into DayTimes,
                                    // e.g. "09:30".
                                    lblTime[i].Text = retrieveTaskCat(splited[1])[0];
                                    // Added before the title box, the badge sits earlier in
                                    // Controls and so draws in front of the title where the two
                                    // overlap.
                                    this.Controls.Add(pbTime[i]);
                                    pbTime[i].Controls.Add(lblTime[i]);
                                    offsetSum = offsetSum + 35 + txtTaskList[i].Height + 3;
                                }
                                else
                                {
                                    // dayTime empty with category "appended": same plain layout as
                                    // the "date" case.
                                    txtBoxTitle[i].Width = 400;
                                    txtBoxTitle[i].Location = new Point(3, offsetSum + 2);
                                    textBoxButtons[i].Location = new Point(381, offsetSum);
                                    txtTaskList[i].Location = new Point(3, offsetSum + 23);
                                    offsetSum = offsetSum + 20 + txtTaskList[i].Height + 3;
                                }
                            }
                            else
                            {
                                // Taken when the time is "date" or the category is set. A "date"
                                // time shows the category badge only. A non-empty time here shows
                                // both badges, an empty one the category badge alone.
                                if(retrieveTaskCat(splited[1])[0].Equals("date")||retrieveTaskCat(splited[1])[1].Length>0)
                                {
                                    if (retrieveTaskCat(splited[1])[0].Equals("date"))
                                    {
                                        // dayTime literally "date" with a real category: category
                                        // badge only, with the row shifted down 15 like the
                                        // time-badge case above.
                                        txtBoxTitle[i].Width = 350;
                                        lblCategory[i].Location = new Point(5, badgeLabelTop);
                                        txtBoxTitle[i].Location = new Point(3, offsetSum + 17);
                                        textBoxButtons[i].Location = new Point(381, offsetSum + 15);
                                        txtTaskList[i].Location = new Point(3, offsetSum + 38);
                                        pbCategory[i].Location = new Point(292, offsetSum + 15);
                                        lblCategory[i].Text = retrieveTaskCat(splited[1])[1];
                                        this.Controls.Add(pbCategory[i]);
                                        pbCategory[i].Controls.Add(lblCategory[i]);
                                        offsetSum = offsetSum + 35 + txtTaskList[i].Height + 3;
                                    }
                                    else if(retrieveTaskCat(splited[1])[0].Length>0)
                                    {
                                        // Both badges, e.g. {"09:30", "Meeting"}: the title
                                        // narrows to 250 to leave room for the category badge at x
                                        // 246 and the time badge at x 336, and the row advances by
                                        // 30 + body height with no extra 3.
                                        txtBoxTitle[i].Width = 250;
                                        lblCategory[i].Location = new Point(5, badgeLabelTop);
                                        lblTime[i].Location = new Point(3, badgeLabelTop);
                                        textBoxButtons[i].Location = new Point(381, offsetSum);
                                        txtBoxTitle[i].Location = new Point(3, offsetSum + 2);
                                        txtTaskList[i].Location = new Point(3, offsetSum + 23);
                                        pbCategory[i].Location = new Point(246, offsetSum);
                                        pbTime[i].Location = new Point(336, offsetSum);
                                        lblCategory[i].Text = retrieveTaskCat(splited[1])[1];
                                        lblTime[i].Text = retrieveTaskCat(splited[1])[0];
                                        this.Controls.Add(pbCategory[i]);
                                        pbCategory[i].Controls.Add(lblCategory[i]);
                                        this.Controls.Add(pbTime[i]);
                                        pbTime[i].Controls.Add(lblTime[i]);
                                        offsetSum = offsetSum + 30 + txtTaskList[i].Height;
                                    }
                                    else
                                    {
                                        // Category set and dayTime empty: category badge only, not
                                        // shifted down.
                                        txtBoxTitle[i].Width = 350;
                                        lblCategory[i].Location = new Point(5, badgeLabelTop);
                                        txtBoxTitle[i].Location = new Point(3, offsetSum + 2);
                                        textBoxButtons[i].Location = new Point(381, offsetSum);
                                        txtTaskList[i].Location = new Point(3, offsetSum + 23);
                                        pbCategory[i].Location = new Point(292, offsetSum);
                                        lblCategory[i].Text = retrieveTaskCat(splited[1])[1];
                                        this.Controls.Add(pbCategory[i]);
                                        pbCategory[i].Controls.Add(lblCategory[i]);
                                        offsetSum = offsetSum + 30 + txtTaskList[i].Height;
                                    }
                                }
                                else
                                {
                                    if (retrieveTaskCat(splited[1])[0].Equals("date"))
                                    {
                                        txtBoxTitle[i].Width = 400;
                                        txtBoxTitle[i].Location = new Point(3, offsetSum + 2);
                                        textBoxButtons[i].Location = new Point(381, offsetSum);
                                        txtTaskList[i].Location = new Point(3, offsetSum + 23);
                                        offsetSum = offsetSum + 20 + txtTaskList[i].Height + 3;
                                    }
                                    else if(retrieveTaskCat(splited[1])[0].Length>0)
                                    {
                                        // dayTime set and category empty, e.g. {"09:30", ""}: time
                                        // badge only, not shifted down.
                                        txtBoxTitle[i].Width = 350;
                                        lblCategory[i].Location = new Point(5, badgeLabelTop);
                                        lblTime[i].Location = new Point(3, badgeLabelTop);
                                        textBoxButtons[i].Location = new Point(381, offsetSum);
                                        txtBoxTitle[i].Location = new Point(3, offsetSum + 2);
                                        txtTaskList[i].Location = new Point(3, offsetSum+23);
                                        pbCategory[i].Location = new Point(263, offsetSum + 2);
                                        pbTime[i].Location = new Point(336, offsetSum);
                                        lblTime[i].Text = retrieveTaskCat(splited[1])[0];
                                        this.Controls.Add(pbTime[i]);
                                        pbTime[i].Controls.Add(lblTime[i]);
                                        offsetSum = offsetSum + 30 + txtTaskList[i].Height;
                                    }
                                    else
                                    {
                                        // Neither dayTime nor category set: plain layout,
                                        // advancing by 30 + body height rather than the 20 + body
                                        // height + 3 of the "appended" plain case.
                                        txtBoxTitle[i].Width = 400;
                                        txtBoxTitle[i].Location = new Point(3, offsetSum + 2);
                                        textBoxButtons[i].Location = new Point(381, offsetSum);
                                        txtTaskList[i].Location = new Point(3, offsetSum + 23);
                                        offsetSum = offsetSum + 30 + txtTaskList[i].Height;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Row without a '|': plain layout advancing by 24 + body height + 3.
                            txtBoxTitle[i].Width = 400;
                            txtBoxTitle[i].Location = new Point(3, offsetSum + 2);
                            textBoxButtons[i].Location = new Point(381, offsetSum);
                            txtTaskList[i].Location = new Point(3, offsetSum + 23);
                            MessageBox.Show("");
                            offsetSum = offsetSum + 24 + txtTaskList[i].Height + 3;
                        }
                        // The part before '|' with a leading space; when there is no '|' it is the
                        // whole column.
                        txtBoxTitle[i].Text = " " + splited[0];//get this from the database
                        textBoxButtons[i].Text = "X";


                        // Both hover handlers find the row through the box's Name.
                        txtTaskList[i].MouseEnter +=new EventHandler(this.TaskList_MouseEnter);
                        txtTaskList[i].MouseLeave += new EventHandler(this.TaskList_MouseLeave);
                        // The scrollbar lets a body scroll when its text exceeds the computed
                        // height.
                        txtTaskList[i].ScrollBars = System.Windows.Forms.ScrollBars.Vertical;

                        // Added after any badges, so badges stay in front of the overlapping title
                        // box.
                        this.Controls.Add(txtTaskList[i]);
                        this.Controls.Add(textBoxButtons[i]);
                        this.Controls.Add(txtBoxTitle[i]);
                    }

                    // Re-adds the toolstrip removed by the Clear at the start.
                    this.Controls.Add(toolstrip1);

            }

            private void TaskList_MouseLeave(object sender, EventArgs e)
            {
                // Only body boxes subscribe, so the cast holds and Name is the row index.
                int i = int.Parse(((TextBox)sender).Name);
                txtTaskList[i].BackColor = Color.FromArgb(255, 240, 240, 240);
            }

            private void TaskList_MouseEnter(object sender, EventArgs e)
            {
                int i = int.Parse(((TextBox)sender).Name);
                // Lighter colour while the pointer is over the body; MouseLeave restores the base
                // colour.
                txtTaskList[i].BackColor = Color.WhiteSmoke;
            }

            private void textBoxButtons_Click(object sender, EventArgs e)
            {
                // The button's Name is its row index, equal to the ds1 row it was built from.
                int i = int.Parse(((Button)sender).Name);
                // Constructing the builder attaches it to da1 so Update can generate a DELETE from
                // the select; this needs the selected TableTask columns to include a primary key
                // or unique column.
                SqlCommandBuilder scb = new SqlCommandBuilder(da1);
                // Delete only marks the row; the database changes when Update runs on the next
                // line.
                ds1.Tables["Tasks"].Rows[i].Delete();
                da1.Update(ds1, "Tasks");

                // Update has to run before this reload, because PrepareConnection replaces ds1 and
                // da1 and a pending delete would be lost. The rebuild then realigns box indices
                // with the remaining rows.
                PrepareConnection();
                PrepareTextBoxes(todaysDate);
                this.OnEventHandler5(new TextBoxCleanedEventArgs(todaysDate));
            }

            /// <summary>
            /// Looks up one TaskCategory row by taskID and returns its dayTime and category, or the
            /// defaults when there is none.
            /// </summary>
            private string[] retrieveTaskCat(string parString)
            {
                // A new connection per call, replacing the field that PrepareConnection also sets.
                con = new System.Data.SqlClient.SqlConnection();
                con.ConnectionString="Data Source=.\\SQLEXPRESS;Initial Catalog=UsersDB;Integrated Security=True";
                con.Open();
                string[] timeAndCategory = new string[2];
                // Defaults returned when no row matches; PrepareTextBoxes reads "date" with
                // "appended" as a row with no badges.
                timeAndCategory[0] = "date";
                timeAndCategory[1] = "appended";

                ds11 = new DataSet();
                StringBuilder sqlCmd5 = new StringBuilder();

                sqlCmd5.Append("SELECT * From TaskCategory WHERE taskID = @taskID");
                SqlCommand cmd = new SqlCommand(sqlCmd5.ToString(), con);
                // The key is passed as a parameter, not spliced into the SQL text.
                cmd.Parameters.Add(new SqlParameter("@taskID", parString));
                da11 = new SqlDataAdapter(cmd);
                da11.Fill(ds11, "taskCat");
                // taskID is the table's primary key, so at most one row matches and only the first
                // is read.
                if (ds11.Tables["taskCat"].Rows.Count > 0)
                {
                    // Columns 1 and 2 are dayTime and category, in the order the table is created;
                    // a NULL column reads as an empty string.
                    timeAndCategory[0] = ds11.Tables["taskCat"].Rows[0].ItemArray.GetValue(1).ToString();
                    timeAndCategory[1] = ds11.Tables["taskCat"].Rows[0].ItemArray.GetValue(2).ToString();
                }
                // Closed before returning, so each call leaves no open connection on success.
                con.Close();
                return timeAndCategory;
            }

            public void SaveChangesFromForm2()
            {
                #region Saving changed Text to txtTaskList
                for (int q = 0; q < numberOfTxtBoxes; q++)
                {
                    // Rows are matched to boxes by position: ds1 still holds the rows the boxes
                    // were built from, in the same order. Only column 3, the body, is written.
                    // Title edits are not stored here.
                    DataRow newDBRow = ds1.Tables["Tasks"].Rows[q];
                    // Box q writes row q, which holds as long as no rebuild has happened since the
                    // boxes were last built.
                    newDBRow[3] = txtTaskList[q].Text;
                }
                // Attaching the builder lets da1 generate the UPDATE commands for the changed
                // rows; as with delete, it needs a key column in the select.
                SqlCommandBuilder scbd2 = new SqlCommandBuilder(da1);
                // No rebuild follows, so the boxes keep their text and ReadOnly state.
                da1.Update(ds1, "Tasks");

                #endregion
                
            }
            /// <summary>
            /// It checks the database required and create if non exists , also creates table as required.
            /// </summary>
            /// <param name="dbno"></param>
            private void createTableDatabase(int dbno)
            {
                #region Tables Initializations
                if (dbno == 1)
                {
                    try
                    {
                        ds5 = new DataSet();
                        StringBuilder sqlCmd5 = new StringBuilder();
                        sqlCmd5.Append("SELECT * From TaskCategory");
                        SqlCommand cmd5 = new SqlCommand(sqlCmd5.ToString(), con);
                        da5 = new SqlDataAdapter(cmd5);
                        da5.Fill(ds5, "User5");
                        // A table that already has rows is left untouched, so seeding happens only
                        // on an empty table.
                        if (ds5.Tables["User5"].Rows.Count > 0)
                        {

                        }
                        else
                        {
                            SqlCommandBuilder SQLcb5 = new SqlCommandBuilder(da5);
                            DataRow newDBRow5 = ds5.Tables["User5"].NewRow();
                            // Seeds one row with taskID 0 and the other columns left null, so
                            // later calls find the table non-empty.
                            newDBRow5[0] = 0;
                            ds5.Tables["User5"].Rows.Add(newDBRow5);
                            da5.Update(ds5, "User5");
                        }
                    }
                    catch (Exception e)
                    {
                        String Cmdstr5;
                        SqlCommand Cmd5;
                        // taskID is the primary key, so retrieveTaskCat finds at most one row per
                        // key.
                        Cmdstr5 = "create table TaskCategory (taskID nvarchar (2000) not null primary key, dayTime nvarchar(50), category nvarchar (256) )";
                        Cmd5 = new SqlCommand(Cmdstr5, con);
                        Cmd5.ExecuteNonQuery();
                        createTableDatabase(1);
                    }

                }
                else if (dbno == 2)
                {
                    try
                    {
                        ds6 = new DataSet();
                        StringBuilder sqlCmd6 = new StringBuilder();
                        sqlCmd6.Append("SELECT * From Categories");
                        SqlCommand cmd6 = new SqlCommand(sqlCmd6.ToString(), con);
                        da6 = new SqlDataAdapter(cmd6);
                        da6.Fill(ds6, "User6");
                        // Seeds only when the table is empty.
                        if (ds6.Tables["User6"].Rows.Count < 1)
                        {
                            SqlCommandBuilder SQLcb6 = new SqlCommandBuilder(da6);
                            // j runs 0 to 3 and adds General, Birthday, Meeting and Office in that
                            // order.
                            for (int j = 0; j <= 3; j++)
                            {

                                if (j == 0)
                                {
                                    DataRow newDBRow6 = ds6.Tables["User6"].NewRow();
                                    newDBRow6[0] = "General";
                                    ds6.Tables["User6"].Rows.Add(newDBRow6);
                                }
                                else if (j == 1)
                                {
                                    DataRow newDBRow6 = ds6.Tables["User6"].NewRow();
                                    newDBRow6[0] = "Birthday";
                                    ds6.Tables["User6"].Rows.Add(newDBRow6);
                                }
                                else if (j == 2)
                                {
                                    DataRow newDBRow6 = ds6.Tables["User6"].NewRow();
                                    newDBRow6[0] = "Meeting";
                                    ds6.Tables["User6"].Rows.Add(newDBRow6);
                                }
                                else
                                {
                                    DataRow newDBRow6 = ds6.Tables["User6"].NewRow();
                                    newDBRow6[0] = "Office";
                                    ds6.Tables["User6"].Rows.Add(newDBRow6);
                                }
                                try
                                {
                                    // Update runs after each added row, so each call sends the row
                                    // just added; an error is shown and the loop goes on to the
                                    // next name.
                                    da6.Update(ds6, "User6");
                                }
                                catch (Exception e)
                                {
                                    MessageBox.Show(e.Message);
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        String Cmdstr6;
                        SqlCommand Cmd6;
                        // categoryNames is the primary key, so the four seeded names must be
                        // distinct.
                        Cmdstr6 = "create table Categories (categoryNames nvarchar (50) not null primary key,randomm nvarchar (50) )";
                        Cmd6 = new SqlCommand(Cmdstr6, con);
                        Cmd6.ExecuteNonQuery();
                        createTableDatabase(2);
                    }
                }
                else //Time read values
                {
                    // Seeds DayTimes with every quarter hour of the day when it is empty.
                    try
                    {
                        ds7 = new DataSet();
                        StringBuilder sqlCmd7 = new StringBuilder();
                        sqlCmd7.Append("SELECT * From DayTimes");
                        SqlCommand cmd7 = new SqlCommand(sqlCmd7.ToString(), con);
                        da7 = new SqlDataAdapter(cmd7);
                        da7.Fill(ds7, "User7");
                        if (ds7.Tables["User7"].Rows.Count < 1)
                        {
                            // 24 hours times 4 quarters gives 96 rows. Hours up to 9 get a leading
                            // zero, and minute 0 is written as "00": j 7, j1 0 gives "07:00"; j 7,
                            // j1 45 gives "07:45"; j 13, j1 15 gives "13:15".
                            for (int j = 0; j <= 23; j++)
                            {
                                for (int j1 = 0; j1 <= 45; j1 += 15)
                                {
                                    // Creating a builder attaches it to da7 so the single Update
                                    // below can generate INSERTs.
                                    SqlCommandBuilder SQLcb7 = new SqlCommandBuilder(da7);
                                    DataRow newDBRow7 = ds7.Tables["User7"].NewRow();
                                    if (j <= 9)
                                    {
                                        if (j1 == 0)
                                        {
                                            newDBRow7[0] = "0" + j + ":00";
                                        }
                                        else
                                        {
                                            newDBRow7[0] = "0" + j + ":" + j1;
                                        }
                                    }
                                    else
                                    {
                                        if (j1 == 0)
                                        {
                                            newDBRow7[0] = j + ":00";
                                        }
                                        else
                                        {
                                            newDBRow7[0] = j + ":" + j1;
                                        }
                                    }
                                    ds7.Tables["User7"].Rows.Add(newDBRow7);
                                }
                            }
                            // All 96 rows go to the database in one Update.
                            da7.Update(ds7, "User7");
                        }
                    }
                    catch (Exception e)
                    {
                        String Cmdstr7;
                        SqlCommand Cmd7;
                        // timeList is the primary key, so each time text appears once.
                        Cmdstr7 = "create table DayTimes (timeList nvarchar (50) not null primary key,randdom nvarchar (50) )";
                        Cmd7 = new SqlCommand(Cmdstr7, con);
                        Cmd7.ExecuteNonQuery();
                        createTableDatabase(3);
                    }
                }
                #endregion                
            }

            /// <summary>
            /// Prepares the table application, creates the table if it is not created
            /// </summary>
            private void PrepareConnection()
            {
                // Opens a fresh connection, makes sure the lookup tables exist, reads userID, then
                // fills ds1 with the day's tasks and sets numberOfTxtBoxes. PrepareTextBoxes
                // depends on all of this.
                con = new SqlConnection();
                ds1 = new DataSet();
                ds = new DataSet();
                // Local SQL Server Express instance, database UsersDB, Windows authentication.
                con.ConnectionString = "Data Source=.\\SQLEXPRESS;Initial Catalog=UsersDB;Integrated Security=True";
                StringBuilder sqlCmd1 = new StringBuilder();
                StringBuilder sqlCmd2 = new StringBuilder();

                sqlCmd1.Append("SELECT UserID From TableUser WHERE UserName = @UserName");
                sqlCmd2.Append("SELECT * From TableTask WHERE UserID = @UserID AND TaskDate = @TaskDate");

                SqlCommand cmd1 = new SqlCommand(sqlCmd1.ToString(), con);
                SqlCommand cmd2 = new SqlCommand(sqlCmd2.ToString(), con);
                // Opened before createTableDatabase because its CREATE TABLE path needs an open
                // connection.
                con.Open();
                //The code to create the database categories
                createTableDatabase(1);
                createTableDatabase(2);
                createTableDatabase(3);
                #region CodeForRetrivingUserIDFromMyOwnDatabase
                /*  It gets the users id for the parameter in the function */

                cmd1.Parameters.Add(new SqlParameter("@UserName", userName));

                da = new SqlDataAdapter(cmd1);
                da.Fill(ds, "User");
                // Takes the first match; when no TableUser row has this name, Rows[0] throws
                // IndexOutOfRangeException and nothing is loaded.
                userID = Convert.ToInt32(ds.Tables["User"].Rows[0].ItemArray.GetValue(0).ToString());
                #endregion

                #region RetrivingCorrectTaskLists
                /* CodeForRetrivingListOfTasksBasedOnDateAndID*/
                cmd2.Parameters.Add(new SqlParameter("@UserID", userID));
                // Only tasks whose TaskDate equals todaysDate are selected.
                cmd2.Parameters.Add(new SqlParameter("@TaskDate", todaysDate));
                da1 = new SqlDataAdapter(cmd2);
                // da1 keeps this select and connection for later Update calls, which open and
                // close the connection themselves.
                da1.Fill(ds1, "Tasks");
                // Drives the array sizes and loop bounds in PrepareTextBoxes, SaveChangesFromForm2
                // and the Edit handler.
                numberOfTxtBoxes = ds1.Tables["Tasks"].Rows.Count;
                con.Close();
                #endregion
            }

            /// <summary>
            /// The first data load and row build happen here, when the control first loads; before
            /// that no task rows exist.
            /// </summary>
            private void TaskList_Load(object sender, EventArgs e)
            {
                PrepareConnection();
                PrepareTextBoxes(todaysDate);
            }

            #endregion
        }

    }
