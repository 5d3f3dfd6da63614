namespace WorkClock
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// Shows, for each task, its time between two days (both counted), its average on the days
    /// that have time, and its time in all.
    /// </summary>
    public class Statistics : Form
    {
        private WorkManager _workManager = null;
        private System.Windows.Forms.Label lblFrom;
        private System.Windows.Forms.DateTimePicker dtpFrom;
        private System.Windows.Forms.Label lblTo;
        private System.Windows.Forms.DateTimePicker dtpTo;
        private System.Windows.Forms.ListView lvTasks;
        private System.Windows.Forms.ColumnHeader chTask;
        private System.Windows.Forms.ColumnHeader chTime;
        private System.Windows.Forms.ColumnHeader chAverage;
        private System.Windows.Forms.ColumnHeader chAllTime;
        private System.Windows.Forms.Button btnOK;

        public Statistics(WorkManager manager)
        {
            InitializeComponent();

            _workManager = manager;
            // Both pickers start on today, so the first rows show only today's time.
            dtpFrom.Value = DateTime.Today;
            dtpTo.Value = DateTime.Today;
            FillStatistics();
            // Wired after the dates are set, so the rows are filled once here.
            dtpFrom.ValueChanged += new System.EventHandler(this.dtp_ValueChanged);
            dtpTo.ValueChanged += new System.EventHandler(this.dtp_ValueChanged);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.lblFrom = new System.Windows.Forms.Label();
            this.dtpFrom = new System.Windows.Forms.DateTimePicker();
            this.lblTo = new System.Windows.Forms.Label();
            this.dtpTo = new System.Windows.Forms.DateTimePicker();
            this.lvTasks = new System.Windows.Forms.ListView();
            this.chTask = new System.Windows.Forms.ColumnHeader();
            this.chTime = new System.Windows.Forms.ColumnHeader();
            this.chAverage = new System.Windows.Forms.ColumnHeader();
            this.chAllTime = new System.Windows.Forms.ColumnHeader();
            this.btnOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblFrom
            // 
            this.lblFrom.Location = new System.Drawing.Point(8, 12);
            this.lblFrom.Name = "lblFrom";
            this.lblFrom.Size = new System.Drawing.Size(40, 16);
            this.lblFrom.TabIndex = 0;
            this.lblFrom.Text = "From:";
            // 
            // dtpFrom
            // 
            this.dtpFrom.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtpFrom.Location = new System.Drawing.Point(48, 8);
            this.dtpFrom.Name = "dtpFrom";
            this.dtpFrom.Size = new System.Drawing.Size(104, 20);
            this.dtpFrom.TabIndex = 1;
            // 
            // lblTo
            // 
            this.lblTo.Location = new System.Drawing.Point(168, 12);
            this.lblTo.Name = "lblTo";
            this.lblTo.Size = new System.Drawing.Size(24, 16);
            this.lblTo.TabIndex = 2;
            this.lblTo.Text = "To:";
            // 
            // dtpTo
            // 
            this.dtpTo.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtpTo.Location = new System.Drawing.Point(192, 8);
            this.dtpTo.Name = "dtpTo";
            this.dtpTo.Size = new System.Drawing.Size(104, 20);
            this.dtpTo.TabIndex = 3;
            // 
            // lvTasks
            // 
            this.lvTasks.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                                                                                      this.chTask,
                                                                                      this.chTime,
                                                                                      this.chAverage,
                                                                                      this.chAllTime});
            this.lvTasks.FullRowSelect = true;
            this.lvTasks.Location = new System.Drawing.Point(8, 40);
            this.lvTasks.Name = "lvTasks";
            this.lvTasks.Size = new System.Drawing.Size(384, 184);
            this.lvTasks.TabIndex = 4;
            this.lvTasks.View = System.Windows.Forms.View.Details;
            // 
            // chTask
            // 
            this.chTask.Text = "Task";
            this.chTask.Width = 120;
            // 
            // chTime
            // 
            this.chTime.Text = "Time";
            this.chTime.Width = 80;
            // 
            // chAverage
            // 
            this.chAverage.Text = "Average per day";
            this.chAverage.Width = 100;
            // 
            // chAllTime
            // 
            this.chAllTime.Text = "All time";
            this.chAllTime.Width = 80;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(317, 232);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 5;
            this.btnOK.Text = "OK";
            // 
            // Statistics
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(400, 264);
            this.Controls.Add(this.lblFrom);
            this.Controls.Add(this.dtpFrom);
            this.Controls.Add(this.lblTo);
            this.Controls.Add(this.dtpTo);
            this.Controls.Add(this.lvTasks);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Statistics";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Statistics";
            this.TopMost = true;
            this.ResumeLayout(false);
        }
        #endregion

        private void FillStatistics()
        {
            // Only the day counts; any time of day the pickers carry is dropped.
            DateTime from = dtpFrom.Value.Date;
            DateTime to = dtpTo.Value.Date;
            // Every change rebuilds all rows from the task list.
            lvTasks.Items.Clear();
            foreach (WorkTask wt in _workManager.WorkTasks)
            {
                ListViewItem item = new ListViewItem(wt.Name);
                // The range runs from the from-day's midnight to the midnight after the to-day.
                item.SubItems.Add(wt.GetTimeIntervalDurationAsString(from, to.AddDays(1)));
                // Passes the to-day itself, because the average counts both end days: a from-day
                // three days before the to-day gives four days.
                item.SubItems.Add(wt.GetAveragePerDayDurationForIntervalAsString(from, to));
                item.SubItems.Add(wt.GetCurrentDurationAsString());
                lvTasks.Items.Add(item);
            }
        }

        /// <summary>
        /// A change in either picker recomputes the time columns for every task.
        /// </summary>
        private void dtp_ValueChanged(object sender, System.EventArgs e)
        {
            FillStatistics();
        }
    }
}
