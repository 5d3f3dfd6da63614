namespace WorkClock
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// Lists the user's tasks and creates, renames, deletes and chooses the current one. Every
    /// change is written to the database file at once.
    /// </summary>
    public class ManageWorkTasks : Form
    {
        private WorkManager _workManager = null;
        private WorkTask _currentWorkTask = null;
        private System.Windows.Forms.ListBox lstTasks;
        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.TextBox tbName;
        private System.Windows.Forms.Label lblDescription;
        private System.Windows.Forms.TextBox tbDescription;
        private System.Windows.Forms.Button btnNew;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnDelete;
        private System.Windows.Forms.Button btnSetCurrent;
        private System.Windows.Forms.Button btnOK;

        /// <summary>
        /// The task the caller makes current once the dialog is closed; null when there is none.
        /// </summary>
        public WorkTask CurrentWorkTask
        {
            get { return _currentWorkTask; }
        }

        /// <summary>
        /// current may be null; the list starts with it selected.
        /// </summary>
        public ManageWorkTasks(WorkTask current, WorkManager manager)
        {
            InitializeComponent();

            _workManager = manager;
            _currentWorkTask = current;
            FillTasks(current);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.lstTasks = new System.Windows.Forms.ListBox();
            this.lblName = new System.Windows.Forms.Label();
            this.tbName = new System.Windows.Forms.TextBox();
            this.lblDescription = new System.Windows.Forms.Label();
            this.tbDescription = new System.Windows.Forms.TextBox();
            this.btnNew = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnDelete = new System.Windows.Forms.Button();
            this.btnSetCurrent = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lstTasks
            // 
            this.lstTasks.DisplayMember = "Name";
            this.lstTasks.Location = new System.Drawing.Point(8, 8);
            this.lstTasks.Name = "lstTasks";
            this.lstTasks.Size = new System.Drawing.Size(160, 212);
            this.lstTasks.TabIndex = 0;
            this.lstTasks.SelectedIndexChanged += new System.EventHandler(this.lstTasks_SelectedIndexChanged);
            // 
            // lblName
            // 
            this.lblName.Location = new System.Drawing.Point(176, 8);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(200, 16);
            this.lblName.TabIndex = 1;
            this.lblName.Text = "Name:";
            // 
            // tbName
            // 
            this.tbName.Location = new System.Drawing.Point(176, 24);
            this.tbName.Name = "tbName";
            this.tbName.Size = new System.Drawing.Size(200, 20);
            this.tbName.TabIndex = 2;
            // 
            // lblDescription
            // 
            this.lblDescription.Location = new System.Drawing.Point(176, 52);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(200, 16);
            this.lblDescription.TabIndex = 3;
            this.lblDescription.Text = "Description:";
            // 
            // tbDescription
            // 
            this.tbDescription.Location = new System.Drawing.Point(176, 68);
            this.tbDescription.Multiline = true;
            this.tbDescription.Name = "tbDescription";
            this.tbDescription.Size = new System.Drawing.Size(200, 80);
            this.tbDescription.TabIndex = 4;
            // 
            // btnNew
            // 
            this.btnNew.Location = new System.Drawing.Point(176, 160);
            this.btnNew.Name = "btnNew";
            this.btnNew.Size = new System.Drawing.Size(96, 23);
            this.btnNew.TabIndex = 5;
            this.btnNew.Text = "New";
            this.btnNew.Click += new System.EventHandler(this.btnNew_Click);
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(280, 160);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(96, 23);
            this.btnSave.TabIndex = 6;
            this.btnSave.Text = "Save";
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.Location = new System.Drawing.Point(176, 192);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(96, 23);
            this.btnDelete.TabIndex = 7;
            this.btnDelete.Text = "Delete";
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // btnSetCurrent
            // 
            this.btnSetCurrent.Location = new System.Drawing.Point(280, 192);
            this.btnSetCurrent.Name = "btnSetCurrent";
            this.btnSetCurrent.Size = new System.Drawing.Size(96, 23);
            this.btnSetCurrent.TabIndex = 8;
            this.btnSetCurrent.Text = "Set current";
            this.btnSetCurrent.Click += new System.EventHandler(this.btnSetCurrent_Click);
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(301, 232);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 9;
            this.btnOK.Text = "OK";
            // 
            // ManageWorkTasks
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(384, 264);
            this.Controls.Add(this.lstTasks);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.tbName);
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.tbDescription);
            this.Controls.Add(this.btnNew);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.btnSetCurrent);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ManageWorkTasks";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Manage Tasks";
            this.TopMost = true;
            this.ResumeLayout(false);
        }
        #endregion

        private void FillTasks(WorkTask selected)
        {
            lstTasks.Items.Clear();
            foreach (WorkTask wt in _workManager.WorkTasks)
                lstTasks.Items.Add(wt);
            // Setting the selection raises SelectedIndexChanged, which copies the chosen task into
            // the text boxes.
            lstTasks.SelectedItem = selected;
            // The handler skips a null selection, so with no task the boxes are emptied here.
            if (selected == null)
            {
                tbName.Text = "";
                tbDescription.Text = "";
            }
        }

        /// <summary>
        /// The Task menu finds tasks by name, so a name must be given and no other task may have it.
        /// </summary>
        private bool IsNameAccepted(string name, WorkTask task)
        {
            WorkTask other = _workManager.GetWorkTaskForName(name);
            if (name == "")
                MessageBox.Show(this, "Please enter a name for the task.", "Manage Tasks");
            else if (other != null && other != task)
                MessageBox.Show(this, "There is already a task named \"" + name + "\".", "Manage Tasks");
            else
                return true;
            return false;
        }

        private void lstTasks_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            WorkTask task = (WorkTask)lstTasks.SelectedItem;
            if (task != null)
            {
                tbName.Text = task.Name;
                tbDescription.Text = task.Description;
            }
        }

        private void btnNew_Click(object sender, System.EventArgs e)
        {
            if (IsNameAccepted(tbName.Text, null))
            {
                WorkTask task = _workManager.CreateNewWorkTask(tbName.Text, tbDescription.Text);
                // The new task joins WorkTasks before the save and refill, so both the file and
                // the list include it.
                _workManager.WorkTasks.Add(task);
                _workManager.SaveDataBase();
                FillTasks(task);
            }
        }

        private void btnSave_Click(object sender, System.EventArgs e)
        {
            WorkTask task = (WorkTask)lstTasks.SelectedItem;
            if (task != null && IsNameAccepted(tbName.Text, task))
            {
                task.SaveTask(tbName.Text, tbDescription.Text);
                task.Name = tbName.Text;
                task.Description = tbDescription.Text;
                _workManager.SaveDataBase();
                // Refilling is what shows a changed name, since the list does not redraw an item
                // when its Name changes.
                FillTasks(task);
            }
        }

        private void btnDelete_Click(object sender, System.EventArgs e)
        {
            WorkTask task = (WorkTask)lstTasks.SelectedItem;
            if (task != null)
            {
                task.RemoveFromDatabase();
                _workManager.WorkTasks.Remove(task);
                // Deleting the current task leaves none current, so CurrentWorkTask returns null
                // after close.
                if (task == _currentWorkTask)
                    _currentWorkTask = null;
                _workManager.SaveDataBase();
                // Selects the current task again, or empties the boxes when there is none.
                FillTasks(_currentWorkTask);
            }
        }

        private void btnSetCurrent_Click(object sender, System.EventArgs e)
        {
            // Only the field changes; nothing is saved, and the caller reads it through
            // CurrentWorkTask.
            if (lstTasks.SelectedItem != null)
                _currentWorkTask = (WorkTask)lstTasks.SelectedItem;
        }
    }
}
