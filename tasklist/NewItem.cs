using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Data.SqlClient;
using taskList;
using tasklist;

namespace taskList
{
    /// <summary>
    /// Carries a new task as a two-element array: [0] is the title, [1] is the task text.
    /// </summary>
    public class SaveButtonClickedEventArgs : EventArgs
    {
        private string[] task = new string[2];
        public SaveButtonClickedEventArgs(string title,string task)
        {
            this.task[0] = title;
            this.task[1] = task;
        }
        /// <summary>
        /// Returns the internal array itself, so changes made by a caller change this object.
        /// </summary>
        public string[] NewTaskReturner {get {return task;}}
    }
}
namespace tasklist
{
    /// <summary>
    /// Event handler for textboxes that have been cleaned.
    /// </summary>
    public delegate void TextBoxCleanedEventHandler(Object sender, TextBoxCleanedEventArgs e);




    //Used to inform the program, that the textbox with new task has been cleaned and history should be updated
    public class TextBoxCleanedEventArgs : System.EventArgs { 
        private DateTime eeDateTime;
        public TextBoxCleanedEventArgs(DateTime eDateTime){  eeDateTime = eDateTime;}
        public DateTime EDateTime{get {return eeDateTime;}}
        
    }
}
namespace tasklist
{
    /// <summary>
    /// This class is responsible for adding new tasks to the database
    /// </summary>
    public class NewItem : System.Windows.Forms.Form
    {
        #region variables
        /// <summary>
        /// Name of the in-memory table that holds the TableTask rows of this user and date.
        /// </summary>
        const string taskTable = "TaskNI";

        private System.Windows.Forms.Label lbl;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Label lblDescription;
        private System.Windows.Forms.Label lblComboBox;
        private System.Windows.Forms.Label lblTime;
        private System.Windows.Forms.TextBox txtBoxTitle;
        private System.Windows.Forms.TextBox txtBoxDescription;
        private System.Windows.Forms.ComboBox cmbCategory;
        private System.Windows.Forms.ComboBox cmbTime;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnReset;
        private SqlConnection con;
        private SqlDataAdapter daNI;
        private SqlDataAdapter da8;
        private SqlDataAdapter da9;
        private SqlDataAdapter da11;
        private DataSet dsNI;
        private DataSet ds8;
        private DataSet ds9;
        private DataSet ds11;
        private int userID;
        StringBuilder sql;
        StringBuilder sql1;
        SqlCommand cmd;
        SqlCommand cmd1; 


        private DateTime taskDate;
        private System.ComponentModel.IContainer components = null;
        #endregion


        /// <summary>
        /// The user and date are stored by the custom InitializeComponent and used in Load and when
        /// saving.
        /// </summary>
        public NewItem(int userID, DateTime todaysDate)
        {
            InitializeComponent(userID, todaysDate);
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// This function was added to be able to add the agruments that we need in the previous textbox
        /// </summary>
        private void InitializeComponent(int ID,DateTime rcvdDate)
        {
            this.userID = ID;
            this.taskDate = rcvdDate;
            this.lblTitle = new System.Windows.Forms.Label();
            this.lblDescription = new System.Windows.Forms.Label();
            this.lblComboBox = new System.Windows.Forms.Label();
            this.lblTime = new System.Windows.Forms.Label();
            this.cmbTime = new System.Windows.Forms.ComboBox();
            this.txtBoxTitle = new System.Windows.Forms.TextBox();
            this.txtBoxDescription = new System.Windows.Forms.TextBox();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnReset = new System.Windows.Forms.Button();
            this.cmbCategory = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            //form settings, the values for the lables size of the textboxes and coordinates
            //setting the positions
            //
            //
            this.lblTitle.Location = new System.Drawing.Point(8, 20);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(48, 20);
            this.lblTitle.TabIndex = 1;
            this.lblTitle.Text = "Title";
            this.lblTitle.Font = new Font("Sans-Serif", 9, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));

            this.lblDescription.Location = new System.Drawing.Point(8, 83);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Text = "Description";
            this.lblDescription.Size = new System.Drawing.Size(65, 20);
            this.lblDescription.TabIndex = 2;
            this.lblTitle.Font = new Font("Sans-Serif", 9, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));

            this.lblComboBox.Location = new System.Drawing.Point(8, 51);
            this.lblComboBox.Name = "lblComboBox";
            this.lblComboBox.Size = new System.Drawing.Size(60, 20);
            this.lblComboBox.TabIndex = 0;
            this.lblComboBox.Text = "Category";

            this.lblTime.Location = new System.Drawing.Point(280, 53);
            this.lblTime.Text = "Time:";
            this.lblTime.Name = "lblTime";
            this.lblTime.Size = new System.Drawing.Size(40, 20);

            this.cmbCategory.Location = new System.Drawing.Point(75, 50);
            this.cmbCategory.Size = new System.Drawing.Size(200, 20);
            this.cmbCategory.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbCategory.SelectedIndexChanged += 
                new System.EventHandler(this.cmbCategory_SelectedIndexChanged);

            this.cmbTime.Location = new System.Drawing.Point(320, 50);
            this.cmbTime.Size = new System.Drawing.Size(55, 20);
            this.cmbTime.DropDownStyle = ComboBoxStyle.DropDownList;

            this.txtBoxTitle.BackColor = System.Drawing.Color.AliceBlue;
            this.txtBoxTitle.Location = new System.Drawing.Point(75, 20);
            this.txtBoxTitle.Name = "txtBoxTitle";
            this.txtBoxTitle.Size = new System.Drawing.Size(300, 20);
            this.txtBoxTitle.TabIndex = 3;

            this.txtBoxDescription.Location = new System.Drawing.Point(75, 80);
            this.txtBoxDescription.Multiline = true;
            this.txtBoxDescription.Name = "txtBoxDescription";
            this.txtBoxDescription.Size = new System.Drawing.Size(300, 150);
            this.txtBoxDescription.TabIndex = 4;

            this.btnSave.Location = new System.Drawing.Point(185, 232);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(190, 23);
            this.btnSave.TabIndex = 5;
            this.btnSave.Text = "Save";
            this.btnSave.Click += new EventHandler(this.btnSave_Click);

            this.btnReset.Location = new System.Drawing.Point(75, 232);
            this.btnReset.Text = "Reset";
            this.btnReset.Click += new EventHandler(this.btnReset_Click);
            this.btnReset.Size = new System.Drawing.Size(100, 23);

            //form settings            
            this.ClientSize = new System.Drawing.Size(400, 270);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.txtBoxTitle);
            this.Controls.Add(this.txtBoxDescription);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnReset);
            this.Controls.Add(this.cmbCategory);
            this.Controls.Add(this.lblComboBox);
            this.Controls.Add(this.lblTime);
            this.Controls.Add(this.cmbTime);
            this.Name = "NewItem";
            this.ResumeLayout(false);
            this.PerformLayout();
            this.Load += new EventHandler(NewItem_Load);
            this.Text = "Adding New Task";
        }

        /// <summary>
        /// Picking the last entry opens the category dialog. The list is rebuilt on either dialog
        /// result, because categories may change without OK being returned.
        /// </summary>
        private void cmbCategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            //open category form if Add New Category is selected
            if (cmbCategory.SelectedItem.ToString() == "Add new category..")
            {
                NewCategory newCatt = new NewCategory();
                if (newCatt.ShowDialog() == DialogResult.OK)
                {
                    this.fillCategoryBox();
                }
                else
                {                   
                    this.fillCategoryBox();//there can be a situation when there are some changes even though that the button was not pressed
                }
            }            
        }
       //Gets the categories from the database to fill combobox
        private void fillCategoryBox(){
            // The list is cleared first so that refills do not repeat entries.
            this.cmbCategory.Items.Clear();
            ds8 = new DataSet();

            StringBuilder daycat = new StringBuilder();
            daycat.Append("SELECT * From Categories");
            // Uses the form's connection, so this must run after NewItem_Load creates con.
            SqlCommand cmd8 = new SqlCommand(daycat.ToString(), con);
            da8 = new SqlDataAdapter(cmd8);
            da8.Fill(ds8, "User8");
            int c = ds8.Tables["User8"].Rows.Count;

            // Runs c + 1 times; the extra pass appends the dialog entry. With 3 categories, items
            // 0 to 2 are names and item 3 is "Add new category..". With no categories, only that
            // entry is shown.
            for (int i = 0; i <= c; i++)//+1 in case if we want to add the last record. 
            {
                if (i < c)
                {
                    cmbCategory.Items.Add(ds8.Tables["User8"].Rows[i].ItemArray.GetValue(0).ToString());
                }
                else            // - shows add new Category at the end
                {
                    // This text must equal the one checked in cmbCategory_SelectedIndexChanged
                    // exactly.
                    cmbCategory.Items.Add("Add new category..");
                }
            }
        }
       
        private void NewItem_Load(object sender, EventArgs e)
        {
            dsNI = new DataSet();
            //SqlConnection properties and my local db source.
            string constring = "Data Source=.\\SQLEXPRESS;Initial Catalog=UsersDB;"
            + "Integrated Security=True";
            con = new SqlConnection(constring);
            //Create SQL query
            sql = new StringBuilder();
            // Restricted to this user and date; the fill mainly gives dsNI the table schema that
            // NewRow needs.
            sql.Append("SELECT * From TableTask WHERE UserID = @UserID AND TaskDate = @TaskDate");
            cmd = new SqlCommand(sql.ToString(), con);
            //Open connection
            con.Open();

            // Both fillers use con, so they run only after it is opened.
            this.fillCategoryBox();
            this.fillDayTimeBox();

            // The parameters must be in place before daNI.Fill runs the query.
            cmd.Parameters.Add(new SqlParameter("@UserID", userID));
            cmd.Parameters.Add(new SqlParameter("@TaskDate", taskDate));

            daNI = new SqlDataAdapter(cmd);
            daNI.Fill(dsNI, taskTable);
            // The adapters open and close con themselves from here on, so it is not held open
            // while the dialog is shown.
            con.Close();
        }
        /// <summary>
        /// Adds a new task for the user and date to the database.
        /// </summary>
        /// <param name="taskTitle">Title of the task</param>
        /// <param name="taskText">Task itself</param>
        private void addNewTextBox(string taskTitle, string taskText)
        {
            SqlCommandBuilder cb = new SqlCommandBuilder(daNI);
            //Create row
            DataRow tNew = dsNI.Tables[taskTable].NewRow();
            // Key linking the task row to its TaskCategory row: the user id followed by the local
            // time as text, in the current culture's format. Two saves by one user within the same
            // second give the same string.
            string idTime = userID.ToString() + DateTime.Now.ToString();
            // Columns 1 to 4 are user, title, text and date; column 0 is not set here.
            tNew[1] = userID;
            // For example, title "Shop" for user 7 is stored as "Shop|7" followed by the time
            // text.
            tNew[2] = taskTitle + "|" + idTime;
            tNew[3] = taskText;
            tNew[4] = taskDate;

            dsNI.Tables[taskTable].Rows.Add(tNew);
            daNI.Update(dsNI, taskTable);
            // The task row is written before the category and time row that refers to it by the
            // same key.
            updateCategoryAndTime(idTime);
        }
        /// <summary>
        /// /used to input values to the second database with all the massage Ids in the DB
        /// </summary>
        private void updateCategoryAndTime(String parString)//input to Task category table, 
        {
            //Create new categoty definition string and put sent string as name and send boxValues
            ds11 = new DataSet();

            //Define SQL query for Categories Table
            StringBuilder daycat1 = new StringBuilder();
            // The whole table is read so that the adapter and builder have its schema for the
            // insert.
            daycat1.Append("SELECT * From TaskCategory");
            SqlCommand cmd11 = new SqlCommand(daycat1.ToString(), con);
            //Create query to the database
            da11 = new SqlDataAdapter(cmd11);
            da11.Fill(ds11, "taskCatt");

            SqlCommandBuilder cb = new SqlCommandBuilder(da11);
            DataRow rNew = ds11.Tables["taskCatt"].NewRow();
            //Add values to table
            rNew[0] = parString;
            // Columns are 0 the key, 1 the time of day, 2 the category.
            rNew[1] = this.cmbTime.SelectedItem;
            rNew[2] = this.cmbCategory.SelectedItem;
            ds11.Tables["taskCatt"].Rows.Add(rNew);
            da11.Update(ds11, "taskCatt");

            // Closes the form's connection. The save handler closes the form right after, so
            // nothing later uses con.
            con.Close();
        }
        /// <summary>
        /// Fills the combobox to determine at which time the task should be done
        /// </summary>
        private void fillDayTimeBox()
        {
            this.cmbTime.Items.Clear();
            ds9 = new DataSet();

            //Define SQL query for DayTimes Table
            StringBuilder daycat = new StringBuilder();
            daycat.Append("SELECT * From DayTimes");
            SqlCommand cmd9 = new SqlCommand(daycat.ToString(), con);
            //Create query to the database
            da9 = new SqlDataAdapter(cmd9);
            da9.Fill(ds9, "User9");
            int c = ds9.Tables["User9"].Rows.Count;

            // One entry per DayTimes row, taken from column 0.
            for (int i = 0; i < c; i++)
            {
                cmbTime.Items.Add(ds9.Tables["User9"].Rows[i].ItemArray.GetValue(0).ToString());
            }
        }
        //Clears the title and description fields
        private void btnReset_Click(object sender, EventArgs e)
        {
            txtBoxTitle.Clear();
            txtBoxDescription.Clear();
        }
        /// <summary>
        /// Check if not empty and adds new task to the database
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            // Saving is blocked only when both fields are empty; either one alone is enough.
            if ((this.txtBoxTitle.Text.Length == 0) && (this.txtBoxDescription.Text.Length == 0))
            {
                System.Windows.Forms.MessageBox.Show("At least one of the fields should be filled");
            }
            else
            {
                this.addNewTextBox(txtBoxTitle.Text, txtBoxDescription.Text);
                this.Close();
            }
        }
    }
}
