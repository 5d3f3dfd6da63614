/*
 * Lets the user edit a shared SettingsManager through a three-tab modal dialog. The constructor
 * copies each setting into a control, converting milliseconds to minutes and fractions to
 * percentages, and disables Apply only after every load is done. Every edit handler re-enables
 * Apply, so its Enabled state works as an "unsaved edits" flag. Apply and OK both call
 * ApplySettings, which converts the values back and writes them straight into the caller's object.
 * Cancel only closes, so anything written by an earlier Apply is kept. The eight colour swatches
 * share one ColorDialog, and the two browse buttons share one OpenFileDialog.
 */
namespace WorkClock
{
    using System;
    using System.Drawing;
    using System.ComponentModel;
    using System.Windows.Forms;

    /// <summary>
    /// Summary description for Options.
    /// </summary>
    public class Options : Form
    {
        /// <summary>
        /// Settings object passed in by the caller. ApplySettings writes straight into it.
        /// </summary>
        private SettingsManager _settings=null;
        /// <summary>
        /// Holds the General, Look and Idle Alarm pages built in InitializeComponent. SelectedIndex
        /// 0 opens the dialog on General.
        /// </summary>
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        /// <summary>
        /// Shared by all eight colour panels. Each click handler sets its Color before showing it,
        /// so one panel's choice never leaks into another panel's dialog.
        /// </summary>
        private System.Windows.Forms.ColorDialog colorDialog1;
        /// <summary>
        /// Shared by the database and alarm file browse buttons. Its Filter is reset on every use,
        /// and its last FileName carries over between them.
        /// </summary>
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.TextBox tbFilename;
        private System.Windows.Forms.GroupBox groupBox1;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// These eight panels act as colour swatches. Between edits their BackColor is the only
        /// place a chosen colour is held, and ApplySettings reads R, G and B back from it.
        /// </summary>
        private System.Windows.Forms.Panel pnlBackgroundColorStarted;
        private System.Windows.Forms.Panel pnlBackgroundColorStopped;
        private System.Windows.Forms.Panel pnlTextColorStopped;
        private System.Windows.Forms.Panel pnlTextColorStarted;
        private System.Windows.Forms.Panel pnlTaskTextColorStarted;
        private System.Windows.Forms.Panel pnlTaskTextColorStopped;
        private System.Windows.Forms.Panel pnlTaskBackgroundColorStopped;
        private System.Windows.Forms.Panel pnlTaskBackgroundColorStarted;
        /// <summary>
        /// Both opacity bars run from 1 to 100, as set in InitializeComponent, and show the opacity
        /// as a whole percentage.
        /// </summary>
        private System.Windows.Forms.TrackBar trkbFocusedOpacity;
        private System.Windows.Forms.TrackBar trkbUnfocusedOpacity;
        private System.Windows.Forms.TabPage tabPage3;
        /// <summary>
        /// Its checked state decides whether the six idle-alarm controls below are enabled. Both
        /// the constructor and cbEnableAlarmTime_CheckedChanged apply that rule.
        /// </summary>
        private System.Windows.Forms.CheckBox cbEnableAlarmTime;
        /// <summary>
        /// Counts whole minutes from 1 to 35791. The constructor and ApplySettings convert to and
        /// from the stored milliseconds.
        /// </summary>
        private System.Windows.Forms.NumericUpDown nudIdleTime;
        private System.Windows.Forms.TextBox tbAlarmFile;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.CheckBox cbAskToStopBeforeClose;
        private System.Windows.Forms.CheckBox cbStopBeforeStart;
        private System.Windows.Forms.CheckBox cbRunOnStartup;
        /// <summary>
        /// Enabled means edits exist that have not yet been written to _settings. The edit handlers
        /// set it to true, and the constructor and btnApply_Click set it to false.
        /// </summary>
        private System.Windows.Forms.Button btnApply;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        /// <summary>
        /// Docked to the bottom of the form, below the tab control. It holds Apply, OK and Cancel.
        /// </summary>
        private System.Windows.Forms.Panel pnlBar;
        private System.Windows.Forms.Button btnBrowse;
        private System.Windows.Forms.Button btnBrowseAlarmFile;
        private System.Windows.Forms.Button btnPlayWav;
        private System.Windows.Forms.Label lbl2;
        private System.Windows.Forms.Label lbl5;
        private System.Windows.Forms.Label lbl8;
        private System.Windows.Forms.Label lbl4;
        private System.Windows.Forms.Label lbl1;
        private System.Windows.Forms.Label lbl3;
        private System.Windows.Forms.Label lbl6;
        private System.Windows.Forms.Label lbl7;
        private System.Windows.Forms.Label lbl10;
        private System.Windows.Forms.Label lbl9;
        /// <summary>
        /// Unlike the other labels, these two are fields because the alarm checkbox greys them out
        /// together with the controls they caption.
        /// </summary>
        private System.Windows.Forms.Label lblIdleTime;
        private System.Windows.Forms.Label lblAlarmFile;

        /// <summary>
        /// Loads every control from settings. The settings must not be null, since they are read
        /// straight away.
        /// </summary>
        public Options(SettingsManager settings)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Only the reference is kept, so every later ApplySettings call changes the object the
            // caller passed in.
            _settings = settings;

            // Setting Text raises tbFilename_TextChanged, which enables Apply. The final line of
            // the constructor turns it off again.
            tbFilename.Text = _settings.DefaultDBFilename;
            cbEnableAlarmTime.Checked = _settings.IdleAlarmTimeEnabled;
            // CheckedChanged fires only when the value actually changes, and the box starts
            // unchecked. Loading false would raise no event and would leave the alarm controls
            // enabled, so both branches are set here to match cbEnableAlarmTime_CheckedChanged.
            if(cbEnableAlarmTime.Checked)
            {
                nudIdleTime.Enabled = true;
                lblIdleTime.Enabled = true;
                btnBrowseAlarmFile.Enabled = true;
                tbAlarmFile.Enabled = true;
                lblAlarmFile.Enabled = true;
                btnPlayWav.Enabled = true;
            }
            else
            {
                btnBrowseAlarmFile.Enabled = false;
                tbAlarmFile.Enabled = false;
                lblAlarmFile.Enabled = false;
                nudIdleTime.Enabled = false;
                lblIdleTime.Enabled = false;
                btnPlayWav.Enabled = false;
            }
            // The path is loaded even while the alarm is disabled, so re-enabling the alarm shows
            // the previous file.
            tbAlarmFile.Text = _settings.IdleAlarmTimeFile;
            // The time is kept in milliseconds and shown in minutes, for example 300000 becomes 5.
            // NumericUpDown.Value throws unless the result lies within 1 to 35791, so the stored
            // time must be at least one minute.
            nudIdleTime.Value = _settings.IdleAlarmTime / 60000;
            // AllowOneRunningTask is loaded into the box captioned "Allow only one running task",
            // and ApplySettings writes it back from the same box.
            cbAskToStopBeforeClose.Checked = _settings.AskToStopBeforeClosing;
            cbStopBeforeStart.Checked = _settings.AllowOneRunningTask;
            // Color.FromArgb with three arguments gives an opaque colour. It throws
            // ArgumentException if any component is outside 0 to 255.
            pnlBackgroundColorStarted.BackColor = Color.FromArgb(_settings.StartedBackgroundColorRed,_settings.StartedBackgroundColorGreen,_settings.StartedBackgroundColorBlue);
            // Each swatch has its own stored red, green and blue triple. The started colour sits
            // in the left column of the Look tab and the stopped colour in the right.
            pnlBackgroundColorStopped.BackColor = Color.FromArgb(_settings.StoppedBackgroundColorRed,_settings.StoppedBackgroundColorGreen,_settings.StoppedBackgroundColorBlue);
            
            pnlTaskBackgroundColorStarted.BackColor = Color.FromArgb(_settings.StartedTaskBackgroundColorRed,_settings.StartedTaskBackgroundColorGreen,_settings.StartedTaskBackgroundColorBlue);
            pnlTaskBackgroundColorStopped.BackColor = Color.FromArgb(_settings.StoppedTaskBackgroundColorRed,_settings.StoppedTaskBackgroundColorGreen,_settings.StoppedTaskBackgroundColorBlue);
            
            pnlTextColorStarted.BackColor = Color.FromArgb(_settings.StartedTextColorRed,_settings.StartedTextColorGreen,_settings.StartedTextColorBlue);
            pnlTextColorStopped.BackColor = Color.FromArgb(_settings.StoppedTextColorRed,_settings.StoppedTextColorGreen,_settings.StoppedTextColorBlue);

            pnlTaskTextColorStarted.BackColor = Color.FromArgb(_settings.StartedTaskTextColorRed,_settings.StartedTaskTextColorGreen,_settings.StartedTaskTextColorBlue);
            pnlTaskTextColorStopped.BackColor = Color.FromArgb(_settings.StoppedTaskTextColorRed,_settings.StoppedTaskTextColorGreen,_settings.StoppedTaskTextColorBlue);

            // Opacity is kept as a fraction and shown as a percentage, for example 0.9 becomes 90.
            // TrackBar.Value throws outside 1 to 100, so the stored value must round into 0.01 to
            // 1.0.
            trkbFocusedOpacity.Value = Convert.ToInt32(_settings.OpacityFocused * 100);
            // Convert.ToInt32 rounds to the nearest integer rather than truncating, so 0.4 gives
            // 40 even if the product comes out as 39.999.
            trkbUnfocusedOpacity.Value = Convert.ToInt32(_settings.OpacityUnfocused* 100);
            
            // Assigning the controls above raises their TextChanged, CheckedChanged and
            // ValueChanged handlers, which enable Apply. Apply must therefore be disabled only
            // after all loading is done, or the dialog would open showing changes that were never
            // made.
            btnApply.Enabled = false;
        }


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // disposing is true when called through Dispose() and false from the finalizer, where
            // other managed objects must not be touched.
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            // The base Form releases the window handle and the child controls added in
            // InitializeComponent.
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Options));
            this.btnOK = new System.Windows.Forms.Button();
            this.btnApply = new System.Windows.Forms.Button();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.cbRunOnStartup = new System.Windows.Forms.CheckBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.cbStopBeforeStart = new System.Windows.Forms.CheckBox();
            this.cbAskToStopBeforeClose = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.tbFilename = new System.Windows.Forms.TextBox();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.lbl10 = new System.Windows.Forms.Label();
            this.lbl9 = new System.Windows.Forms.Label();
            this.lbl6 = new System.Windows.Forms.Label();
            this.lbl7 = new System.Windows.Forms.Label();
            this.lbl3 = new System.Windows.Forms.Label();
            this.lbl2 = new System.Windows.Forms.Label();
            this.lbl5 = new System.Windows.Forms.Label();
            this.lbl8 = new System.Windows.Forms.Label();
            this.lbl4 = new System.Windows.Forms.Label();
            this.lbl1 = new System.Windows.Forms.Label();
            this.trkbUnfocusedOpacity = new System.Windows.Forms.TrackBar();
            this.trkbFocusedOpacity = new System.Windows.Forms.TrackBar();
            this.pnlTaskTextColorStarted = new System.Windows.Forms.Panel();
            this.pnlTaskTextColorStopped = new System.Windows.Forms.Panel();
            this.pnlTaskBackgroundColorStopped = new System.Windows.Forms.Panel();
            this.pnlTaskBackgroundColorStarted = new System.Windows.Forms.Panel();
            this.pnlTextColorStarted = new System.Windows.Forms.Panel();
            this.pnlTextColorStopped = new System.Windows.Forms.Panel();
            this.pnlBackgroundColorStopped = new System.Windows.Forms.Panel();
            this.pnlBackgroundColorStarted = new System.Windows.Forms.Panel();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.lblIdleTime = new System.Windows.Forms.Label();
            this.lblAlarmFile = new System.Windows.Forms.Label();
            this.btnPlayWav = new System.Windows.Forms.Button();
            this.btnBrowseAlarmFile = new System.Windows.Forms.Button();
            this.tbAlarmFile = new System.Windows.Forms.TextBox();
            this.nudIdleTime = new System.Windows.Forms.NumericUpDown();
            this.cbEnableAlarmTime = new System.Windows.Forms.CheckBox();
            this.colorDialog1 = new System.Windows.Forms.ColorDialog();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.btnCancel = new System.Windows.Forms.Button();
            this.pnlBar = new System.Windows.Forms.Panel();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trkbUnfocusedOpacity)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trkbFocusedOpacity)).BeginInit();
            this.tabPage3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudIdleTime)).BeginInit();
            this.pnlBar.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(208, 8);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnApply
            // 
            this.btnApply.Location = new System.Drawing.Point(127, 8);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(75, 23);
            this.btnApply.TabIndex = 2;
            this.btnApply.Text = "Apply";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Controls.Add(this.tabPage3);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(370, 228);
            this.tabControl1.TabIndex = 1;
            // 
            // tabPage1
            // 
            this.tabPage1.BackColor = System.Drawing.Color.Transparent;
            this.tabPage1.Controls.Add(this.cbRunOnStartup);
            this.tabPage1.Controls.Add(this.groupBox2);
            this.tabPage1.Controls.Add(this.groupBox1);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Size = new System.Drawing.Size(362, 202);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "General";
            // 
            // cbRunOnStartup
            // 
            this.cbRunOnStartup.Location = new System.Drawing.Point(24, 168);
            this.cbRunOnStartup.Name = "cbRunOnStartup";
            this.cbRunOnStartup.Size = new System.Drawing.Size(320, 24);
            this.cbRunOnStartup.TabIndex = 6;
            this.cbRunOnStartup.Text = "Run application on windows startup";
            this.cbRunOnStartup.Visible = false;
            this.cbRunOnStartup.CheckedChanged += new System.EventHandler(this.cbRunOnStartup_CheckedChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.cbStopBeforeStart);
            this.groupBox2.Controls.Add(this.cbAskToStopBeforeClose);
            this.groupBox2.Location = new System.Drawing.Point(8, 80);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(344, 80);
            this.groupBox2.TabIndex = 5;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Start / Stop Tasks Behaviour";
            // 
            // cbStopBeforeStart
            // 
            this.cbStopBeforeStart.Location = new System.Drawing.Point(16, 48);
            this.cbStopBeforeStart.Name = "cbStopBeforeStart";
            this.cbStopBeforeStart.Size = new System.Drawing.Size(312, 24);
            this.cbStopBeforeStart.TabIndex = 1;
            this.cbStopBeforeStart.Text = "Allow only one running task";
            this.cbStopBeforeStart.CheckedChanged += new System.EventHandler(this.cbStopBeforeStart_CheckedChanged);
            // 
            // cbAskToStopBeforeClose
            // 
            this.cbAskToStopBeforeClose.Location = new System.Drawing.Point(16, 24);
            this.cbAskToStopBeforeClose.Name = "cbAskToStopBeforeClose";
            this.cbAskToStopBeforeClose.Size = new System.Drawing.Size(312, 24);
            this.cbAskToStopBeforeClose.TabIndex = 0;
            this.cbAskToStopBeforeClose.Text = "Ask to stop tasks before closing a database";
            this.cbAskToStopBeforeClose.CheckedChanged += new System.EventHandler(this.cbAskToStopBeforeClose_CheckedChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btnBrowse);
            this.groupBox1.Controls.Add(this.tbFilename);
            this.groupBox1.Location = new System.Drawing.Point(8, 16);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(344, 56);
            this.groupBox1.TabIndex = 4;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Default Filename";
            // 
            // btnBrowse
            // 
            this.btnBrowse.Location = new System.Drawing.Point(303, 24);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(33, 20);
            this.btnBrowse.TabIndex = 2;
            this.btnBrowse.Text = "...";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // tbFilename
            // 
            this.tbFilename.Location = new System.Drawing.Point(16, 24);
            this.tbFilename.Name = "tbFilename";
            this.tbFilename.Size = new System.Drawing.Size(280, 20);
            this.tbFilename.TabIndex = 1;
            this.tbFilename.TextChanged += new System.EventHandler(this.tbFilename_TextChanged);
            // 
            // tabPage2
            // 
            this.tabPage2.BackColor = System.Drawing.Color.Transparent;
            this.tabPage2.Controls.Add(this.lbl10);
            this.tabPage2.Controls.Add(this.lbl9);
            this.tabPage2.Controls.Add(this.lbl6);
            this.tabPage2.Controls.Add(this.lbl7);
            this.tabPage2.Controls.Add(this.lbl3);
            this.tabPage2.Controls.Add(this.lbl2);
            this.tabPage2.Controls.Add(this.lbl5);
            this.tabPage2.Controls.Add(this.lbl8);
            this.tabPage2.Controls.Add(this.lbl4);
            this.tabPage2.Controls.Add(this.lbl1);
            this.tabPage2.Controls.Add(this.trkbUnfocusedOpacity);
            this.tabPage2.Controls.Add(this.trkbFocusedOpacity);
            this.tabPage2.Controls.Add(this.pnlTaskTextColorStarted);
            this.tabPage2.Controls.Add(this.pnlTaskTextColorStopped);
            this.tabPage2.Controls.Add(this.pnlTaskBackgroundColorStopped);
            this.tabPage2.Controls.Add(this.pnlTaskBackgroundColorStarted);
            this.tabPage2.Controls.Add(this.pnlTextColorStarted);
            this.tabPage2.Controls.Add(this.pnlTextColorStopped);
            this.tabPage2.Controls.Add(this.pnlBackgroundColorStopped);
            this.tabPage2.Controls.Add(this.pnlBackgroundColorStarted);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Size = new System.Drawing.Size(362, 202);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Look";
            // 
            // lbl10
            // 
            this.lbl10.AutoSize = true;
            this.lbl10.Location = new System.Drawing.Point(201, 131);
            this.lbl10.Name = "lbl10";
            this.lbl10.Size = new System.Drawing.Size(99, 13);
            this.lbl10.TabIndex = 29;
            this.lbl10.Text = "Unfocused opacity:";
            // 
            // lbl9
            // 
            this.lbl9.AutoSize = true;
            this.lbl9.Location = new System.Drawing.Point(19, 131);
            this.lbl9.Name = "lbl9";
            this.lbl9.Size = new System.Drawing.Size(88, 13);
            this.lbl9.TabIndex = 28;
            this.lbl9.Text = "Focused opacity:";
            // 
            // lbl6
            // 
            this.lbl6.AutoSize = true;
            this.lbl6.Location = new System.Drawing.Point(222, 96);
            this.lbl6.Name = "lbl6";
            this.lbl6.Size = new System.Drawing.Size(90, 13);
            this.lbl6.TabIndex = 27;
            this.lbl6.Text = "Stopped task text";
            // 
            // lbl7
            // 
            this.lbl7.AutoSize = true;
            this.lbl7.Location = new System.Drawing.Point(222, 75);
            this.lbl7.Name = "lbl7";
            this.lbl7.Size = new System.Drawing.Size(130, 13);
            this.lbl7.TabIndex = 26;
            this.lbl7.Text = "Stopped task background";
            // 
            // lbl3
            // 
            this.lbl3.AutoSize = true;
            this.lbl3.Location = new System.Drawing.Point(222, 40);
            this.lbl3.Name = "lbl3";
            this.lbl3.Size = new System.Drawing.Size(67, 13);
            this.lbl3.TabIndex = 25;
            this.lbl3.Text = "Stopped text";
            // 
            // lbl2
            // 
            this.lbl2.AutoSize = true;
            this.lbl2.Location = new System.Drawing.Point(222, 16);
            this.lbl2.Name = "lbl2";
            this.lbl2.Size = new System.Drawing.Size(107, 13);
            this.lbl2.TabIndex = 24;
            this.lbl2.Text = "Stopped background";
            // 
            // lbl5
            // 
            this.lbl5.AutoSize = true;
            this.lbl5.Location = new System.Drawing.Point(46, 99);
            this.lbl5.Name = "lbl5";
            this.lbl5.Size = new System.Drawing.Size(84, 13);
            this.lbl5.TabIndex = 23;
            this.lbl5.Text = "Started task text";
            // 
            // lbl8
            // 
            this.lbl8.AutoSize = true;
            this.lbl8.Location = new System.Drawing.Point(46, 75);
            this.lbl8.Name = "lbl8";
            this.lbl8.Size = new System.Drawing.Size(124, 13);
            this.lbl8.TabIndex = 22;
            this.lbl8.Text = "Started task background";
            // 
            // lbl4
            // 
            this.lbl4.AutoSize = true;
            this.lbl4.Location = new System.Drawing.Point(46, 43);
            this.lbl4.Name = "lbl4";
            this.lbl4.Size = new System.Drawing.Size(61, 13);
            this.lbl4.TabIndex = 21;
            this.lbl4.Text = "Started text";
            // 
            // lbl1
            // 
            this.lbl1.AutoSize = true;
            this.lbl1.Location = new System.Drawing.Point(46, 19);
            this.lbl1.Name = "lbl1";
            this.lbl1.Size = new System.Drawing.Size(101, 13);
            this.lbl1.TabIndex = 20;
            this.lbl1.Text = "Started background";
            // 
            // trkbUnfocusedOpacity
            // 
            this.trkbUnfocusedOpacity.Location = new System.Drawing.Point(184, 144);
            this.trkbUnfocusedOpacity.Maximum = 100;
            this.trkbUnfocusedOpacity.Minimum = 1;
            this.trkbUnfocusedOpacity.Name = "trkbUnfocusedOpacity";
            this.trkbUnfocusedOpacity.Size = new System.Drawing.Size(168, 45);
            this.trkbUnfocusedOpacity.TabIndex = 19;
            this.trkbUnfocusedOpacity.TickStyle = System.Windows.Forms.TickStyle.None;
            this.trkbUnfocusedOpacity.Value = 40;
            this.trkbUnfocusedOpacity.ValueChanged += new System.EventHandler(this.trkbUnfocusedOpacity_ValueChanged);
            // 
            // trkbFocusedOpacity
            // 
            this.trkbFocusedOpacity.Location = new System.Drawing.Point(8, 144);
            this.trkbFocusedOpacity.Maximum = 100;
            this.trkbFocusedOpacity.Minimum = 1;
            this.trkbFocusedOpacity.Name = "trkbFocusedOpacity";
            this.trkbFocusedOpacity.Size = new System.Drawing.Size(168, 45);
            this.trkbFocusedOpacity.TabIndex = 17;
            this.trkbFocusedOpacity.TickStyle = System.Windows.Forms.TickStyle.None;
            this.trkbFocusedOpacity.Value = 90;
            this.trkbFocusedOpacity.ValueChanged += new System.EventHandler(this.trkbFocusedOpacity_ValueChanged);
            // 
            // pnlTaskTextColorStarted
            // 
            this.pnlTaskTextColorStarted.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlTaskTextColorStarted.Location = new System.Drawing.Point(8, 96);
            this.pnlTaskTextColorStarted.Name = "pnlTaskTextColorStarted";
            this.pnlTaskTextColorStarted.Size = new System.Drawing.Size(32, 16);
            this.pnlTaskTextColorStarted.TabIndex = 14;
            this.pnlTaskTextColorStarted.Click += new System.EventHandler(this.pnlTaskTextColorStarted_Click);
            // 
            // pnlTaskTextColorStopped
            // 
            this.pnlTaskTextColorStopped.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlTaskTextColorStopped.Location = new System.Drawing.Point(184, 96);
            this.pnlTaskTextColorStopped.Name = "pnlTaskTextColorStopped";
            this.pnlTaskTextColorStopped.Size = new System.Drawing.Size(32, 16);
            this.pnlTaskTextColorStopped.TabIndex = 12;
            this.pnlTaskTextColorStopped.Click += new System.EventHandler(this.pnlTaskTextColorStopped_Click);
            // 
            // pnlTaskBackgroundColorStopped
            // 
            this.pnlTaskBackgroundColorStopped.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlTaskBackgroundColorStopped.Location = new System.Drawing.Point(184, 72);
            this.pnlTaskBackgroundColorStopped.Name = "pnlTaskBackgroundColorStopped";
            this.pnlTaskBackgroundColorStopped.Size = new System.Drawing.Size(32, 16);
            this.pnlTaskBackgroundColorStopped.TabIndex = 10;
            this.pnlTaskBackgroundColorStopped.Click += new System.EventHandler(this.pnlTaskBackgroundColorStopped_Click);
            // 
            // pnlTaskBackgroundColorStarted
            // 
            this.pnlTaskBackgroundColorStarted.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlTaskBackgroundColorStarted.Location = new System.Drawing.Point(8, 72);
            this.pnlTaskBackgroundColorStarted.Name = "pnlTaskBackgroundColorStarted";
            this.pnlTaskBackgroundColorStarted.Size = new System.Drawing.Size(32, 16);
            this.pnlTaskBackgroundColorStarted.TabIndex = 8;
            this.pnlTaskBackgroundColorStarted.Click += new System.EventHandler(this.pnlTaskBackgroundColorStarted_Click);
            // 
            // pnlTextColorStarted
            // 
            this.pnlTextColorStarted.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlTextColorStarted.Location = new System.Drawing.Point(8, 40);
            this.pnlTextColorStarted.Name = "pnlTextColorStarted";
            this.pnlTextColorStarted.Size = new System.Drawing.Size(32, 16);
            this.pnlTextColorStarted.TabIndex = 6;
            this.pnlTextColorStarted.Click += new System.EventHandler(this.pnlTextColorStarted_Click);
            // 
            // pnlTextColorStopped
            // 
            this.pnlTextColorStopped.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlTextColorStopped.Location = new System.Drawing.Point(184, 40);
            this.pnlTextColorStopped.Name = "pnlTextColorStopped";
            this.pnlTextColorStopped.Size = new System.Drawing.Size(32, 16);
            this.pnlTextColorStopped.TabIndex = 4;
            this.pnlTextColorStopped.Click += new System.EventHandler(this.pnlTextColorStopped_Click);
            // 
            // pnlBackgroundColorStopped
            // 
            this.pnlBackgroundColorStopped.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlBackgroundColorStopped.Location = new System.Drawing.Point(184, 16);
            this.pnlBackgroundColorStopped.Name = "pnlBackgroundColorStopped";
            this.pnlBackgroundColorStopped.Size = new System.Drawing.Size(32, 16);
            this.pnlBackgroundColorStopped.TabIndex = 2;
            this.pnlBackgroundColorStopped.Click += new System.EventHandler(this.pnlBackgroundColorStopped_Click);
            // 
            // pnlBackgroundColorStarted
            // 
            this.pnlBackgroundColorStarted.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlBackgroundColorStarted.Location = new System.Drawing.Point(8, 16);
            this.pnlBackgroundColorStarted.Name = "pnlBackgroundColorStarted";
            this.pnlBackgroundColorStarted.Size = new System.Drawing.Size(32, 16);
            this.pnlBackgroundColorStarted.TabIndex = 0;
            this.pnlBackgroundColorStarted.Click += new System.EventHandler(this.pnlBackgroundColorStarted_Click);
            // 
            // tabPage3
            // 
            this.tabPage3.BackColor = System.Drawing.Color.Transparent;
            this.tabPage3.Controls.Add(this.lblIdleTime);
            this.tabPage3.Controls.Add(this.lblAlarmFile);
            this.tabPage3.Controls.Add(this.btnPlayWav);
            this.tabPage3.Controls.Add(this.btnBrowseAlarmFile);
            this.tabPage3.Controls.Add(this.tbAlarmFile);
            this.tabPage3.Controls.Add(this.nudIdleTime);
            this.tabPage3.Controls.Add(this.cbEnableAlarmTime);
            this.tabPage3.Location = new System.Drawing.Point(4, 22);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Size = new System.Drawing.Size(362, 202);
            this.tabPage3.TabIndex = 2;
            this.tabPage3.Text = "Idle Alarm";
            // 
            // lblIdleTime
            // 
            this.lblIdleTime.AutoSize = true;
            this.lblIdleTime.Location = new System.Drawing.Point(8, 130);
            this.lblIdleTime.Name = "lblIdleTime";
            this.lblIdleTime.Size = new System.Drawing.Size(103, 13);
            this.lblIdleTime.TabIndex = 10;
            this.lblIdleTime.Text = "Alarm time (minutes):";
            // 
            // lblAlarmFile
            // 
            this.lblAlarmFile.AutoSize = true;
            this.lblAlarmFile.Location = new System.Drawing.Point(8, 55);
            this.lblAlarmFile.Name = "lblAlarmFile";
            this.lblAlarmFile.Size = new System.Drawing.Size(81, 13);
            this.lblAlarmFile.TabIndex = 9;
            this.lblAlarmFile.Text = "Alarm file (wav):";
            // 
            // btnPlayWav
            // 
            this.btnPlayWav.Location = new System.Drawing.Point(321, 80);
            this.btnPlayWav.Name = "btnPlayWav";
            this.btnPlayWav.Size = new System.Drawing.Size(33, 20);
            this.btnPlayWav.TabIndex = 8;
            this.btnPlayWav.Text = ">";
            this.btnPlayWav.UseVisualStyleBackColor = true;
            this.btnPlayWav.Click += new System.EventHandler(this.btnPlayWav_Click);
            // 
            // btnBrowseAlarmFile
            // 
            this.btnBrowseAlarmFile.Location = new System.Drawing.Point(279, 80);
            this.btnBrowseAlarmFile.Name = "btnBrowseAlarmFile";
            this.btnBrowseAlarmFile.Size = new System.Drawing.Size(35, 20);
            this.btnBrowseAlarmFile.TabIndex = 7;
            this.btnBrowseAlarmFile.Text = "...";
            this.btnBrowseAlarmFile.UseVisualStyleBackColor = true;
            this.btnBrowseAlarmFile.Click += new System.EventHandler(this.btnBrowseAlarmFile_Click);
            // 
            // tbAlarmFile
            // 
            this.tbAlarmFile.Location = new System.Drawing.Point(8, 80);
            this.tbAlarmFile.Name = "tbAlarmFile";
            this.tbAlarmFile.Size = new System.Drawing.Size(264, 20);
            this.tbAlarmFile.TabIndex = 4;
            this.tbAlarmFile.TextChanged += new System.EventHandler(this.tbAlarmFile_TextChanged);
            // 
            // nudIdleTime
            // 
            this.nudIdleTime.Location = new System.Drawing.Point(136, 128);
            this.nudIdleTime.Maximum = new System.Decimal(new int[] {
                                                                        35791,
                                                                        0,
                                                                        0,
                                                                        0});
            this.nudIdleTime.Minimum = new System.Decimal(new int[] {
                                                                        1,
                                                                        0,
                                                                        0,
                                                                        0});
            this.nudIdleTime.Name = "nudIdleTime";
            this.nudIdleTime.Size = new System.Drawing.Size(64, 20);
            this.nudIdleTime.TabIndex = 2;
            this.nudIdleTime.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.nudIdleTime.Value = new System.Decimal(new int[] {
                                                                      1,
                                                                      0,
                                                                      0,
                                                                      0});
            this.nudIdleTime.ValueChanged += new System.EventHandler(this.nudIdleTime_ValueChanged);
            // 
            // cbEnableAlarmTime
            // 
            this.cbEnableAlarmTime.Location = new System.Drawing.Point(8, 8);
            this.cbEnableAlarmTime.Name = "cbEnableAlarmTime";
            this.cbEnableAlarmTime.Size = new System.Drawing.Size(120, 24);
            this.cbEnableAlarmTime.TabIndex = 0;
            this.cbEnableAlarmTime.Text = "Enable idle alarm";
            this.cbEnableAlarmTime.CheckedChanged += new System.EventHandler(this.cbEnableAlarmTime_CheckedChanged);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(289, 8);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // pnlBar
            // 
            this.pnlBar.Controls.Add(this.btnCancel);
            this.pnlBar.Controls.Add(this.btnOK);
            this.pnlBar.Controls.Add(this.btnApply);
            this.pnlBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlBar.Location = new System.Drawing.Point(0, 228);
            this.pnlBar.Name = "pnlBar";
            this.pnlBar.Size = new System.Drawing.Size(370, 38);
            this.pnlBar.TabIndex = 2;
            // 
            // Options
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(370, 266);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.pnlBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Options";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Options";
            this.TopMost = true;
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trkbUnfocusedOpacity)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trkbFocusedOpacity)).EndInit();
            this.tabPage3.ResumeLayout(false);
            this.tabPage3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudIdleTime)).EndInit();
            this.pnlBar.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// The dialog is seeded with the panel's current colour. Only OK replaces it and enables
        /// Apply, so cancelling the colour dialog leaves both untouched. The other colour panels
        /// follow the same pattern.
        /// </summary>
        private void pnlBackgroundColorStarted_Click(object sender, System.EventArgs e)
        {
            colorDialog1.Color = pnlBackgroundColorStarted.BackColor;
            // Passing this makes the options form the owner, so the colour dialog is modal to it
            // and stays above it.
            if(colorDialog1.ShowDialog(this) == DialogResult.OK)
            {
                pnlBackgroundColorStarted.BackColor = colorDialog1.Color;
                btnApply.Enabled=true;
            }
        }

       
        /// <summary>
        /// Writes every control's value into the shared settings object, whether or not it changed.
        /// The values land there at once; the dialog keeps no copy to roll back to.
        /// </summary>
        private void ApplySettings()
        {
            // Text is stored as typed, with no check that the file exists. An empty box stores an
            // empty string.
            _settings.DefaultDBFilename = tbFilename.Text; 
            _settings.AskToStopBeforeClosing = cbAskToStopBeforeClose.Checked;
            _settings.AllowOneRunningTask = cbStopBeforeStart.Checked;
            // The path is written even when the alarm is unchecked, and so is the idle time below.
            // This keeps both values for when the alarm is turned on again.
            _settings.IdleAlarmTimeFile = tbAlarmFile.Text;
            _settings.IdleAlarmTimeEnabled = cbEnableAlarmTime.Checked;
            // Minutes are turned back into milliseconds, for example 5 becomes 300000. The box's
            // maximum, 35791 minutes, is the most that still fits in an int.
            _settings.IdleAlarmTime = Convert.ToInt32(nudIdleTime.Value * 60000);

            // Only R, G and B are stored, so any alpha on a panel colour is dropped.
            _settings.StartedBackgroundColorRed = pnlBackgroundColorStarted.BackColor.R;
            // Green and blue follow the same per-channel pattern. The same applies to the seven
            // swatches after this one.
            _settings.StartedBackgroundColorGreen = pnlBackgroundColorStarted.BackColor.G;
            _settings.StartedBackgroundColorBlue = pnlBackgroundColorStarted.BackColor.B;

            _settings.StoppedBackgroundColorRed = pnlBackgroundColorStopped.BackColor.R;
            _settings.StoppedBackgroundColorGreen = pnlBackgroundColorStopped.BackColor.G;
            _settings.StoppedBackgroundColorBlue = pnlBackgroundColorStopped.BackColor.B;

            _settings.StartedTextColorRed = pnlTextColorStarted.BackColor.R;
            _settings.StartedTextColorGreen = pnlTextColorStarted.BackColor.G;
            _settings.StartedTextColorBlue = pnlTextColorStarted.BackColor.B;

            _settings.StoppedTextColorRed = pnlTextColorStopped.BackColor.R;
            _settings.StoppedTextColorGreen = pnlTextColorStopped.BackColor.G;
            _settings.StoppedTextColorBlue = pnlTextColorStopped.BackColor.B;

            _settings.StartedTaskBackgroundColorRed = pnlTaskBackgroundColorStarted.BackColor.R;
            _settings.StartedTaskBackgroundColorGreen = pnlTaskBackgroundColorStarted.BackColor.G;
            _settings.StartedTaskBackgroundColorBlue = pnlTaskBackgroundColorStarted.BackColor.B;

            _settings.StoppedTaskBackgroundColorRed = pnlTaskBackgroundColorStopped.BackColor.R;
            _settings.StoppedTaskBackgroundColorGreen = pnlTaskBackgroundColorStopped.BackColor.G;
            _settings.StoppedTaskBackgroundColorBlue = pnlTaskBackgroundColorStopped.BackColor.B;

            _settings.StartedTaskTextColorRed = pnlTaskTextColorStarted.BackColor.R;
            _settings.StartedTaskTextColorGreen = pnlTaskTextColorStarted.BackColor.G;
            _settings.StartedTaskTextColorBlue = pnlTaskTextColorStarted.BackColor.B;

            _settings.StoppedTaskTextColorRed = pnlTaskTextColorStopped.BackColor.R;
            _settings.StoppedTaskTextColorGreen = pnlTaskTextColorStopped.BackColor.G;
            _settings.StoppedTaskTextColorBlue = pnlTaskTextColorStopped.BackColor.B;


            // Dividing by 100.0 keeps the fraction, for example 40 becomes 0.4. An integer divisor
            // would give 0 for every value below 100.
            _settings.OpacityFocused = trkbFocusedOpacity.Value / 100.0;
            // The same conversion as the focused bar, for example 40 becomes 0.4.
            _settings.OpacityUnfocused = trkbUnfocusedOpacity.Value / 100.0;
        }

        /// <summary>
        /// Same seed-show-accept pattern as the started background. Apply changes only when the
        /// user presses OK in the colour dialog.
        /// </summary>
        private void pnlBackgroundColorStopped_Click(object sender, System.EventArgs e)
        {
            colorDialog1.Color = pnlBackgroundColorStopped.BackColor;
            if(colorDialog1.ShowDialog(this) == DialogResult.OK)
            {
                pnlBackgroundColorStopped.BackColor = colorDialog1.Color;
                btnApply.Enabled=true;
            }
        }

        /// <summary>
        /// Every keystroke enables Apply, even one that returns the text to its loaded value. There
        /// is no comparison with _settings.
        /// </summary>
        private void tbFilename_TextChanged(object sender, System.EventArgs e)
        {
            btnApply.Enabled=true;
        }

        /// <summary>
        /// TrackBar raises ValueChanged for each step while dragging, so Apply turns on at the
        /// first step.
        /// </summary>
        private void trkbFocusedOpacity_ValueChanged(object sender, System.EventArgs e)
        {
            btnApply.Enabled=true;
        }

        private void trkbUnfocusedOpacity_ValueChanged(object sender, System.EventArgs e)
        {
            btnApply.Enabled=true;
        }

        /// <summary>
        /// Edits the started text colour the same way as the background swatches. Only the
        /// ColorDialog's OK replaces the swatch.
        /// </summary>
        private void pnlTextColorStarted_Click(object sender, System.EventArgs e)
        {
            colorDialog1.Color = pnlTextColorStarted.BackColor;
            if(colorDialog1.ShowDialog(this) == DialogResult.OK)
            {
                pnlTextColorStarted.BackColor = colorDialog1.Color;
                btnApply.Enabled=true;
            }
        }

        private void pnlTextColorStopped_Click(object sender, System.EventArgs e)
        {
            colorDialog1.Color = pnlTextColorStopped.BackColor;
            if(colorDialog1.ShowDialog(this) == DialogResult.OK)
            {
                pnlTextColorStopped.BackColor = colorDialog1.Color;
                btnApply.Enabled=true;
            }        
        }

        /// <summary>
        /// Task-level colours are stored apart from the general started and stopped colours and use
        /// the same dialog pattern.
        /// </summary>
        private void pnlTaskBackgroundColorStarted_Click(object sender, System.EventArgs e)
        {
            colorDialog1.Color = pnlTaskBackgroundColorStarted.BackColor;
            if(colorDialog1.ShowDialog(this) == DialogResult.OK)
            {
                pnlTaskBackgroundColorStarted.BackColor = colorDialog1.Color;
                btnApply.Enabled=true;
            }
        
        }

        private void pnlTaskBackgroundColorStopped_Click(object sender, System.EventArgs e)
        {
            colorDialog1.Color = pnlTaskBackgroundColorStopped.BackColor;
            if(colorDialog1.ShowDialog(this) == DialogResult.OK)
            {
                pnlTaskBackgroundColorStopped.BackColor = colorDialog1.Color;
                btnApply.Enabled=true;
            }        
        }

        private void pnlTaskTextColorStarted_Click(object sender, System.EventArgs e)
        {
            colorDialog1.Color = pnlTaskTextColorStarted.BackColor;
            if(colorDialog1.ShowDialog(this) == DialogResult.OK)
            {
                pnlTaskTextColorStarted.BackColor = colorDialog1.Color;
                btnApply.Enabled=true;
            }
        }

        private void pnlTaskTextColorStopped_Click(object sender, System.EventArgs e)
        {
            colorDialog1.Color = pnlTaskTextColorStopped.BackColor;
            if(colorDialog1.ShowDialog(this) == DialogResult.OK)
            {
                pnlTaskTextColorStopped.BackColor = colorDialog1.Color;
                btnApply.Enabled=true;
            }        
        }

        /// <summary>
        /// The two branches are the same lists the constructor applies while loading. A control
        /// added to one place must be added to the other, or the dialog would open in a state that
        /// does not match the checkbox.
        /// </summary>
        private void cbEnableAlarmTime_CheckedChanged(object sender, System.EventArgs e)
        {
            if(cbEnableAlarmTime.Checked)
            {
                nudIdleTime.Enabled = true;
                lblIdleTime.Enabled = true;
                btnBrowseAlarmFile.Enabled = true;
                tbAlarmFile.Enabled = true;
                lblAlarmFile.Enabled = true;
                btnPlayWav.Enabled = true;
            }
            else
            {
                btnBrowseAlarmFile.Enabled = false;
                tbAlarmFile.Enabled = false;
                lblAlarmFile.Enabled = false;
                nudIdleTime.Enabled = false;
                lblIdleTime.Enabled = false;
                btnPlayWav.Enabled = false;
            }        
            // Applies to both branches, since turning the alarm off is also a change that Apply
            // must save.
            btnApply.Enabled=true;
        }

        /// <summary>
        /// Fires for arrow clicks and for typed values once they are committed. The range 1 to
        /// 35791 is enforced by the control itself.
        /// </summary>
        private void nudIdleTime_ValueChanged(object sender, System.EventArgs e)
        {
            btnApply.Enabled=true;
        }

        /// <summary>
        /// Also fires when btnBrowseAlarmFile_Click fills in the path, and while the box is
        /// disabled no typing can reach it.
        /// </summary>
        private void tbAlarmFile_TextChanged(object sender, System.EventArgs e)
        {
            btnApply.Enabled=true;
        }

        private void cbAskToStopBeforeClose_CheckedChanged(object sender, System.EventArgs e)
        {
            btnApply.Enabled=true;        
        }

        private void cbStopBeforeStart_CheckedChanged(object sender, System.EventArgs e)
        {
            btnApply.Enabled=true;        
        }

        private void cbRunOnStartup_CheckedChanged(object sender, System.EventArgs e)
        {
        	btnApply.Enabled=true;        
        }

        private void btnApply_Click(object sender, System.EventArgs e)
        {
            // Every field is written again, not just the ones edited since the last Apply.
            ApplySettings();
            // Apply stays disabled until another edit enables it again.
            btnApply.Enabled=false;
        }

        /// <summary>
        /// OK writes the settings even when Apply is disabled, so pressing it with no edits
        /// rewrites the same values.
        /// </summary>
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            // Settings are written before closing, so the caller sees them once ShowDialog returns
            // OK.
            ApplySettings();
            // For a form shown with ShowDialog, this value is what ShowDialog returns to the
            // caller.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            // Only closes the dialog. Anything already written by Apply stays in the settings.
            this.DialogResult = DialogResult.Cancel;
            // Closing a modal dialog with the title-bar button also returns Cancel to ShowDialog,
            // with the same effect as this button.
            this.Close();
        }

        private void btnBrowse_Click(object sender, System.EventArgs e)
        {
            // openFileDialog1 is shared with the alarm file browse, so each handler sets its own
            // Filter before showing it.
            openFileDialog1.Filter ="XML Files (*.xml)|*.xml";
            // On OK, FileName holds the full path of the chosen file, which goes into the text box
            // unchanged.
            if(openFileDialog1.ShowDialog(this)==DialogResult.OK)
            {
                tbFilename.Text=openFileDialog1.FileName;
                btnApply.Enabled=true;
            }
        }

        private void btnBrowseAlarmFile_Click(object sender, System.EventArgs e)
        {
            // Replaces the XML filter left by btnBrowse_Click, so only WAV files are offered here.
            openFileDialog1.Filter ="WAV Files (*.wav)|*.wav";
            if(openFileDialog1.ShowDialog(this)==DialogResult.OK)
            {
                tbAlarmFile.Text=openFileDialog1.FileName;
                btnApply.Enabled=true;
            }
        }

        private void btnPlayWav_Click(object sender, System.EventArgs e)
        {
            // A new PlayWav instance is created on every click.
            PlayWav player = new PlayWav();
            // Plays the path currently in the text box, so the sound can be heard before it is
            // applied. The flags follow the Win32 PlaySound names: treat the string as a file
            // name, return without waiting, and play nothing rather than the system default sound
            // when the file cannot be played.
            player.Play(tbAlarmFile.Text, player.SND_ASYNC|player.SND_NODEFAULT|player.SND_FILENAME);
        }
        
    }
}
