/*
 * Lets the user add a category to the Categories table and delete checked ones, with one checkbox
 * per existing row. Each handler opens its own SQL Server connection, loads the whole table into
 * ds2 as table "User2" through da2, edits the DataSet, and writes changes back with a
 * SqlCommandBuilder. fillPanelWithChilds runs on Load and after every delete, so catlist index i
 * always matches row i of the most recent query. Adding closes the form, and the caller then
 * reloads its own category list.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Data.SqlClient;

namespace tasklist
{
    public class NewCategory : Form
    {
        private SqlConnection con;
        private DataSet ds2;
        private SqlDataAdapter da2;
        /// <summary>
        /// One checkbox per row of the last loaded Categories table, in row order. Deletion uses
        /// this order to match checkboxes to rows.
        /// </summary>
        private CheckBox[] catlist;
        private int noOfCB = 0;
        private System.ComponentModel.IContainer components = null;

        public NewCategory()
        {
            InitializeComponent();
        }

        private void button2_Click(object sender, EventArgs e) // add new category to the data base
        {
            // An empty name is rejected here, before any connection is opened. Text made only of
            // spaces still passes this check.
            if (textBox1.Text.Length == 0)
            {
                MessageBox.Show("Name of the new category cannot be blank");
            }
            else
            {
                con = new SqlConnection();
                string constring = "Data Source=.\\SQLEXPRESS;Initial Catalog=UsersDB;"
                + "Integrated Security=True";
                con.ConnectionString = constring;
                con.Open();

                ds2 = new DataSet();

                //Define SQL query for Categories Table
                StringBuilder query = new StringBuilder();
                query.Append("SELECT * From Categories");
                SqlCommand cmd = new SqlCommand(query.ToString(), con);
                //Create query to the database
                da2 = new SqlDataAdapter(cmd);
                da2.Fill(ds2, "User2");

                // The builder must exist before Update so that da2 can get the INSERT command
                // generated from the SELECT.
                SqlCommandBuilder cb = new SqlCommandBuilder(da2);
                DataRow rNew = ds2.Tables["User2"].NewRow();
                //Add values to table

                rNew[0] = textBox1.Text;
                ds2.Tables["User2"].Rows.Add(rNew);
                // Only the row added above is pending, so this sends a single INSERT.
                da2.Update(ds2, "User2");
                con.Close();
                this.Close();
            }
        }
        private void button1_Click(object sender, EventArgs e)//delete categories
        {
            con = new SqlConnection();
            string constring = "Data Source=.\\SQLEXPRESS;Initial Catalog=UsersDB;"
            + "Integrated Security=True";
            con.ConnectionString = constring;
            con.Open();

            ds2 = new DataSet();

            //Define SQL query for Categories Table
            StringBuilder query = new StringBuilder();
            query.Append("SELECT * From Categories");
            SqlCommand cmd = new SqlCommand(query.ToString(), con);
            //Create query to the database
            da2 = new SqlDataAdapter(cmd);
            da2.Fill(ds2, "User2");
            int rows = ds2.Tables["User2"].Rows.Count;

            #region deletion
            // Both bounds keep the loop inside the row collection and the checkbox array if the
            // table has changed since the panel was built. With 5 rows and 4 checkboxes, only
            // indexes 0 to 3 are checked.
            for (int i = 0; i < rows && i < catlist.Length; i++)
            {
                if (catlist[i].Checked == true)
                {
                    // Delete only marks the row. The DELETE statement is sent by Update below,
                    // which needs a key column in Categories so that the builder can generate it.
                    ds2.Tables["User2"].Rows[i].Delete();
                }
            }
            SqlCommandBuilder cb = new SqlCommandBuilder(da2);
            da2.Update(ds2, "User2");
            con.Close();
            // Rebuilds the checkboxes from the table after deletion, so indexes line up with the
            // remaining rows again.
            fillPanelWithChilds();
             #endregion
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region AdditionalDemension
        /// <summary>
        /// from here, initializing apropriate values for components
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(42, 36);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(131, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Enter new category name:";
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(45, 53);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(271, 20);
            this.textBox1.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(42, 123);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(105, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Available categories:";
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(42, 281);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(271, 23);
            this.button1.TabIndex = 4;
            this.button1.Text = "Delete selected categories";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(45, 78);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(271, 23);
            this.button2.TabIndex = 5;
            this.button2.Text = "Add new category";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // panel1
            // 
            this.panel1.AutoScroll = true;
            this.panel1.Location = new System.Drawing.Point(45, 140);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(268, 135);
            this.panel1.TabIndex = 6;
            // 
            // NewCategory
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(359, 330);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.label1);
            this.Name = "NewCategory";
            this.Text = "Adding new category";
            this.Load += new System.EventHandler(this.NewCategory_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.CheckBox checkBox1;
        private Panel panel1;


        private void NewCategory_Load(object sender, EventArgs e)
        {
            fillPanelWithChilds();
        }
        #endregion
        /// <summary>
        /// Fills checkbox list with values
        /// </summary>
        private void fillPanelWithChilds()
        {
            // Removes the old checkboxes first, so reloading after a delete does not stack a
            // second list on top.
            panel1.Controls.Clear();
            con = new SqlConnection();
            string constring = "Data Source=.\\SQLEXPRESS;Initial Catalog=UsersDB;"
            + "Integrated Security=True";
            con.ConnectionString = constring;
            con.Open();

            ds2 = new DataSet();

            //Define SQL query for Categories Table
            StringBuilder query = new StringBuilder();
            query.Append("SELECT * From Categories");
            SqlCommand cmd = new SqlCommand(query.ToString(), con);
            //Create query to the database
            da2 = new SqlDataAdapter(cmd);
            da2.Fill(ds2, "User2");
            int rows = ds2.Tables["User2"].Rows.Count;
            // The connection can close here because ds2 keeps the loaded rows in memory for the
            // loop below.
            con.Close();

            // Each checkbox sits 20 pixels below the previous one. The first is at Top 10, the
            // second at 30 and the third at 50.
            int t = 10;//initial offset is at 10
            #region filling
            catlist = new CheckBox[rows];
            for (int i = 0; i < rows; i++)
			{
                catlist[i] = new CheckBox();
                catlist[i].Text = ds2.Tables["User2"].Rows[i].ItemArray.GetValue(0).ToString();
                catlist[i].Left = 22;
                catlist[i].Top = t;
                catlist[i].Size = new System.Drawing.Size(200, 20);
                catlist[i].Name = i.ToString();
                if (catlist[i].Text.Equals("General"))
                {
                    // The "General" category is shown but cannot be checked, so a delete never
                    // removes it.
                    catlist[i].Enabled = false;
                }
                
                panel1.Controls.Add(catlist[i]);
               
                t = t + 20;
                noOfCB++;
			}
            #endregion
        }
    }
}
