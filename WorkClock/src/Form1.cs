/*
 * A borderless, always-on-top window that shows the current work task's name and today's running
 * time for it. Left-clicking anywhere on the window starts or stops that task. On Load, InitData
 * reads config.ini, opens or creates the task database, places the window and applies its size. A
 * one-second timer then refreshes the time while the current task is started, and it may play an
 * idle alarm. A left-button mouse move drags the window, and the drag flag set there stops the
 * following mouse-up from toggling the task; a tray icon and a shared context menu offer task
 * choice, dialogs, file open and save-as, sizing and exit.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

namespace WorkClock
{
	public class Form1 : System.Windows.Forms.Form
	{
		/// <summary>
		/// With maxblock at 1, block % maxblock is always 0, so every move event repositions the
		/// window; a larger value would move it only on every maxblock-th event.
		/// </summary>
		const int maxblock=1;
		/// <summary>
		/// True until the first left-button move of a press records the grab point in
		/// prevLeftClick.
		/// </summary>
		bool isFirst=true;
		int block=1;
		/// <summary>
		/// Set once the window has actually moved during a press, and cleared by any move without
		/// the left button; StartStopTask reads it so that releasing after a drag does not toggle
		/// the task.
		/// </summary>
		bool drag=false;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Timer timerTheTimer;
        private System.Windows.Forms.Label lbltaskName;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ImageList imgList;
        private System.Windows.Forms.OpenFileDialog ofdOpen;
        private System.Drawing.Point prevLeftClick;
        private System.Windows.Forms.Label lblTime;
        private System.Windows.Forms.Label lblUsername;
        private System.Windows.Forms.SaveFileDialog sfdSave;
		private System.Windows.Forms.MenuItem menuItem5;
        private System.Windows.Forms.ContextMenu cntxMenu;
        private System.Windows.Forms.MenuItem menuItemTasks;
        private System.Windows.Forms.MenuItem menuItemWorkTasks;
        private System.Windows.Forms.MenuItem menuItemCurrentTask;
        private System.Windows.Forms.MenuItem menuItemStatistics;
        private System.Windows.Forms.MenuItem menuItem17;
        private System.Windows.Forms.MenuItem menuItemHide;
        private System.Windows.Forms.MenuItem menuItemSize;
        private System.Windows.Forms.MenuItem menuItemNormal;
        private System.Windows.Forms.MenuItem menuItemSmall;
        private System.Windows.Forms.MenuItem menuItem22;
        private System.Windows.Forms.MenuItem menuItemOpen;
        private System.Windows.Forms.MenuItem menuItemSaveAs;
        private System.Windows.Forms.MenuItem menuItemOptions;
        private System.Windows.Forms.MenuItem menuItem26;
        private System.Windows.Forms.MenuItem menuItemExit;
        private System.Windows.Forms.MenuItem menuItemHelp;
        /// <summary>
        /// Tray icon whose icon index UpdateStartStopColor switches: 0 while the current task is
        /// started, 1 while it is stopped.
        /// </summary>
        private SysTray _tray;
		private System.Windows.Forms.MenuItem menuItemAboutTimeAware;
	    private System.Windows.Forms.MenuItem menuItem1;
	    private System.Windows.Forms.MenuItem menuItem2;
	    private System.Windows.Forms.MenuItem menuItemBuyNow;
	    private System.Windows.Forms.MenuItem menuItemHelpTopics;
	    /// <summary>
	    /// Compact 90x25 layout: the task name is hidden and the time label fills the window with a
	    /// 14pt font.
	    /// </summary>
	    private void SizeSmall()
		{
			this.Width = 90;
			this.Height = 25;
			lbltaskName.Visible = false;
			lblTime.Left = 2;
			lblTime.Top = 1;
			lblTime.Width = 86;
			lblTime.Height = 23;
			lblTime.BorderStyle = BorderStyle.None;
			lblTime.TextAlign = ContentAlignment.MiddleCenter;
			lblTime.Font = new Font("Microsoft Sans Serif", 14);
		}
		/// <summary>
		/// Full 128x56 layout: the task name sits on top, with the time below in 16pt; it also
		/// re-shows the name label that SizeSmall hid.
		/// </summary>
		private void SizeNormal()
		{
			this.Width = 128;
			this.Height = 56;
			lbltaskName.Left = 8;
			lbltaskName.Top = 8;
			lbltaskName.Width = 112;
			lbltaskName.Height = 16;
			lbltaskName.BorderStyle = BorderStyle.None;
			lbltaskName.TextAlign = ContentAlignment.MiddleCenter;
			lbltaskName.Font = new Font("Microsoft Sans Serif", 9);
			lbltaskName.Visible = true;
			lblTime.Left = 8;
			lblTime.Top = 24;
			lblTime.Width = 112;
			lblTime.Height = 26;	
			lblTime.BorderStyle = BorderStyle.None;
			lblTime.TextAlign = ContentAlignment.MiddleCenter;
			lblTime.Font = new Font("Microsoft Sans Serif", 16);	
			lblTime.Visible = true;
		}
        /// <summary>
        /// Both stay null until InitData runs from Load; handlers that can fire earlier, such as
        /// LocationChanged, must check for null.
        /// </summary>
        private WorkManager _workManager=null;
		private SettingsManager _settings=null;
        /// <summary>
        /// Fallbacks that InitData replaces with the configured user name and database file name.
        /// </summary>
        private string _defaultUser = "default";
        private string _defaultFileName = "default.wt";
		
		
        /// <summary>
        /// The tray is created here, before Load, and shares cntxMenu with the labels that
        /// ApplyDragToSubcontrols wires later.
        /// </summary>
        public Form1()
		{
			InitializeComponent();
			this.MouseMove +=new MouseEventHandler(DragForm);
			_tray=new SysTray(this);		
			_tray.IconImageList=imgList;
			_tray.IconIndex=0;
			_tray.Menu=cntxMenu;
			_tray.ToolTipText="Time Aware 1.0";
			_tray.Click +=new EventHandler(sysTray_Click);
			_tray.DoubleClick +=new EventHandler(sysTray_DClick);
			_tray.ShowInSysTray=true;
        }
		/// <summary>
		/// Any WindowSize value other than "Small", including an empty one, gives the normal
		/// layout, and the matching menu check is set.
		/// </summary>
		private void ShowWindowSize()
		{
			if (_settings.WindowSize == "Small")
			{
				SizeSmall();
				menuItemSmall.Checked = true;
				menuItemNormal.Checked = false;
			}
			else
			{
				SizeNormal();
				menuItemNormal.Checked = true;
				menuItemSmall.Checked = false;
			}
		}
	    /// <summary>
	    /// The configured database file is used only if it is non-empty and exists; otherwise
	    /// default.wt in the startup folder is used. If that file is also missing, the new, empty
	    /// manager is saved there instead of opened. Settings must be created first, because every
	    /// later step reads them.
	    /// </summary>
	    private void InitData()
		{
			_settings = new SettingsManager(Application.StartupPath+"\\config.ini");
			_defaultUser = _settings.DefaultDBUserName;
			string FilePath = "";			
			if (_settings.DefaultDBFilename != "" && File.Exists(_settings.DefaultDBFilename))
			{
				_defaultFileName = _settings.DefaultDBFilename;
				FilePath = _defaultFileName;
			}
			else FilePath = Application.StartupPath +"\\"+ _defaultFileName;
			_workManager = new WorkManager(_defaultUser);

			if (File.Exists(FilePath))
				_workManager.OpenDataBase(FilePath,_defaultUser);
			else _workManager.SaveDataBase(FilePath);
			
			this.Location = new Point(_settings.WindowLocationX, _settings.WindowLocationY);
			
			ShowWindowSize();
			// Needs _workManager to be set; it also enables the timer if the loaded current task
			// is already started.
			UpdateTime();
		}
	    protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
		
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.lblTime = new System.Windows.Forms.Label();
            this.timerTheTimer = new System.Windows.Forms.Timer(this.components);
            this.lbltaskName = new System.Windows.Forms.Label();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblUsername = new System.Windows.Forms.Label();
            this.ofdOpen = new System.Windows.Forms.OpenFileDialog();
            this.sfdSave = new System.Windows.Forms.SaveFileDialog();
            this.imgList = new System.Windows.Forms.ImageList(this.components);
            this.cntxMenu = new System.Windows.Forms.ContextMenu();
            this.menuItemTasks = new System.Windows.Forms.MenuItem();
            this.menuItemCurrentTask = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItemWorkTasks = new System.Windows.Forms.MenuItem();
            this.menuItemStatistics = new System.Windows.Forms.MenuItem();
            this.menuItem17 = new System.Windows.Forms.MenuItem();
            this.menuItemHide = new System.Windows.Forms.MenuItem();
            this.menuItemSize = new System.Windows.Forms.MenuItem();
            this.menuItemNormal = new System.Windows.Forms.MenuItem();
            this.menuItemSmall = new System.Windows.Forms.MenuItem();
            this.menuItemOptions = new System.Windows.Forms.MenuItem();
            this.menuItem22 = new System.Windows.Forms.MenuItem();
            this.menuItemOpen = new System.Windows.Forms.MenuItem();
            this.menuItemSaveAs = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuItemHelp = new System.Windows.Forms.MenuItem();
            this.menuItemAboutTimeAware = new System.Windows.Forms.MenuItem();
            this.menuItemHelpTopics = new System.Windows.Forms.MenuItem();
            this.menuItem26 = new System.Windows.Forms.MenuItem();
            this.menuItemExit = new System.Windows.Forms.MenuItem();
            this.menuItemBuyNow = new System.Windows.Forms.MenuItem();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblTime
            // 
            this.lblTime.BackColor = System.Drawing.Color.Transparent;
            this.lblTime.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte) (0)));
            this.lblTime.Location = new System.Drawing.Point(8, 32);
            this.lblTime.Name = "lblTime";
            this.lblTime.Size = new System.Drawing.Size(112, 25);
            this.lblTime.TabIndex = 0;
            this.lblTime.Text = "20:55:40";
            this.lblTime.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // timerTheTimer
            // 
            this.timerTheTimer.Interval = 1000;
            this.timerTheTimer.Tick += new System.EventHandler(this.timerTheTimer_Tick);
            // 
            // lbltaskName
            // 
            this.lbltaskName.BackColor = System.Drawing.Color.Transparent;
            this.lbltaskName.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte) (0)));
            this.lbltaskName.ForeColor = System.Drawing.Color.Black;
            this.lbltaskName.Location = new System.Drawing.Point(8, 8);
            this.lbltaskName.Name = "lbltaskName";
            this.lbltaskName.Size = new System.Drawing.Size(112, 16);
            this.lbltaskName.TabIndex = 1;
            this.lbltaskName.Text = "label1";
            this.lbltaskName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // menuItem5
            // 
            this.menuItem5.Index = -1;
            this.menuItem5.Text = "";
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.lblUsername);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(128, 262);
            this.panel1.TabIndex = 2;
            // 
            // lblUsername
            // 
            this.lblUsername.Font = new System.Drawing.Font("Tahoma", 8.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte) (0)));
            this.lblUsername.Location = new System.Drawing.Point(8, 56);
            this.lblUsername.Name = "lblUsername";
            this.lblUsername.Size = new System.Drawing.Size(112, 8);
            this.lblUsername.TabIndex = 0;
            this.lblUsername.Text = "username";
            this.lblUsername.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblUsername.Visible = false;
            // 
            // ofdOpen
            // 
            this.ofdOpen.Filter = "XML Files (*.xml)|*.xml";
            // 
            // sfdSave
            // 
            this.sfdSave.FileName = "doc1";
            this.sfdSave.Filter = "XML Files (*.xml)|*.xml";
            // 
            // imgList
            // 
            this.imgList.ImageStream = ((System.Windows.Forms.ImageListStreamer) (resources.GetObject("imgList.ImageStream")));
            this.imgList.TransparentColor = System.Drawing.Color.Transparent;
            this.imgList.Images.SetKeyName(0, "");
            this.imgList.Images.SetKeyName(1, "");
            // 
            // cntxMenu
            // 
            this.cntxMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                      this.menuItemTasks,
                                                                                      this.menuItemCurrentTask,
                                                                                      this.menuItem1,
                                                                                      this.menuItemWorkTasks,
                                                                                      this.menuItemStatistics,
                                                                                      this.menuItem17,
                                                                                      this.menuItemHide,
                                                                                      this.menuItemSize,
                                                                                      this.menuItemOptions,
                                                                                      this.menuItem22,
                                                                                      this.menuItemOpen,
                                                                                      this.menuItemSaveAs,
                                                                                      this.menuItem2,
                                                                                      this.menuItemHelp,
                                                                                      this.menuItem26,
                                                                                      this.menuItemExit});
            this.cntxMenu.Popup += new System.EventHandler(this.cntxMenu_Popup);
            // 
            // menuItemTasks
            // 
            this.menuItemTasks.Index = 0;
            this.menuItemTasks.Text = "Task";
            // 
            // menuItemCurrentTask
            // 
            this.menuItemCurrentTask.Index = 1;
            this.menuItemCurrentTask.Text = "Time Intervals...";
            this.menuItemCurrentTask.Click += new System.EventHandler(this.menuItemCurrentTask_Click);
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 2;
            this.menuItem1.Text = "-";
            // 
            // menuItemWorkTasks
            // 
            this.menuItemWorkTasks.Index = 3;
            this.menuItemWorkTasks.Text = "Manage Tasks...";
            this.menuItemWorkTasks.Click += new System.EventHandler(this.menuItemWorkTasks_Click);
            // 
            // menuItemStatistics
            // 
            this.menuItemStatistics.Index = 4;
            this.menuItemStatistics.Text = "Statistics...";
            this.menuItemStatistics.Click += new System.EventHandler(this.menuItemStatistics_Click);
            // 
            // menuItem17
            // 
            this.menuItem17.Index = 5;
            this.menuItem17.Text = "-";
            // 
            // menuItemHide
            // 
            this.menuItemHide.Index = 6;
            this.menuItemHide.Text = "Hide";
            this.menuItemHide.Click += new System.EventHandler(this.menuItemHide_Click);
            // 
            // menuItemSize
            // 
            this.menuItemSize.Index = 7;
            this.menuItemSize.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                         this.menuItemNormal,
                                                                                         this.menuItemSmall});
            this.menuItemSize.Text = "Size";
            // 
            // menuItemNormal
            // 
            this.menuItemNormal.Index = 0;
            this.menuItemNormal.Text = "Normal";
            this.menuItemNormal.Click += new System.EventHandler(this.menuItemNormal_Click);
            // 
            // menuItemSmall
            // 
            this.menuItemSmall.Index = 1;
            this.menuItemSmall.Text = "Small";
            this.menuItemSmall.Click += new System.EventHandler(this.menuItemSmall_Click);
            // 
            // menuItemOptions
            // 
            this.menuItemOptions.Index = 8;
            this.menuItemOptions.Text = "Options";
            this.menuItemOptions.Click += new System.EventHandler(this.menuItemOptions_Click);
            // 
            // menuItem22
            // 
            this.menuItem22.Index = 9;
            this.menuItem22.Text = "-";
            // 
            // menuItemOpen
            // 
            this.menuItemOpen.Index = 10;
            this.menuItemOpen.Text = "Open...";
            this.menuItemOpen.Click += new System.EventHandler(this.menuItemOpen_Click);
            // 
            // menuItemSaveAs
            // 
            this.menuItemSaveAs.Index = 11;
            this.menuItemSaveAs.Text = "Save As..";
            this.menuItemSaveAs.Click += new System.EventHandler(this.menuItemSaveAs_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 12;
            this.menuItem2.Text = "-";
            // 
            // menuItemHelp
            // 
            this.menuItemHelp.Index = 13;
            this.menuItemHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                         this.menuItemBuyNow,
                                                                                         this.menuItemHelpTopics,
                                                                                         this.menuItemAboutTimeAware});
            this.menuItemHelp.Text = "Help";
            // 
            // menuItemAboutTimeAware
            // 
            this.menuItemAboutTimeAware.Index = 2;
            this.menuItemAboutTimeAware.Text = "About ";
            this.menuItemAboutTimeAware.Click += new System.EventHandler(this.menuItemAboutTimeAware_Click);
            // 
            // menuItemHelpTopics
            // 
            this.menuItemHelpTopics.Index = 1;
            this.menuItemHelpTopics.Text = "Help Topics";
            this.menuItemHelpTopics.Click += new System.EventHandler(this.menuItemHelpTopics_Click);
            // 
            // menuItem26
            // 
            this.menuItem26.Index = 14;
            this.menuItem26.Text = "-";
            // 
            // menuItemExit
            // 
            this.menuItemExit.Index = 15;
            this.menuItemExit.Text = "Exit";
            this.menuItemExit.Click += new System.EventHandler(this.menuItemExit_Click);
            // 
            // menuItemBuyNow
            // 
            this.menuItemBuyNow.Index = 0;
            this.menuItemBuyNow.Text = "Buy now!";
            this.menuItemBuyNow.Click += new System.EventHandler(this.menuItemBuyNow_Click);
            // 
            // Form1
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.Color.Red;
            this.ClientSize = new System.Drawing.Size(128, 262);
            this.Controls.Add(this.lbltaskName);
            this.Controls.Add(this.lblTime);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "Form1";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Form1";
            this.TopMost = true;
            this.MouseEnter += new System.EventHandler(this.Form1_MouseEnter);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Form1_MouseUp);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.Form1_Closing);
            this.MouseLeave += new System.EventHandler(this.Form1_MouseLeave);
            this.LocationChanged += new System.EventHandler(this.Form1_LocationChanged);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
		
		
		#region Support Methods
		/// <summary>
		/// Picks either the started or the stopped colour set from settings for the form
		/// background, the name label and both text colours, and sets the matching tray icon. It
		/// does nothing when there is no current task; UpdateTime paints the form gray in that
		/// case.
		/// </summary>
		private void UpdateStartStopColor()
		{
			if (_workManager != null && _workManager.CurrentWorkTask != null )
			{
				if (_workManager.CurrentWorkTask.Started)
				{
					this.BackColor = Color.FromArgb(_settings.StartedBackgroundColorRed, 
						_settings.StartedBackgroundColorGreen,_settings.StartedBackgroundColorBlue);
					
					lbltaskName.BackColor = Color.FromArgb(_settings.StartedTaskBackgroundColorRed,
						_settings.StartedTaskBackgroundColorGreen,_settings.StartedTaskBackgroundColorBlue);

					lblTime.ForeColor = Color.FromArgb(_settings.StartedTextColorRed,
						_settings.StartedTextColorGreen,_settings.StartedTextColorBlue);
					
					lbltaskName.ForeColor = Color.FromArgb(_settings.StartedTaskTextColorRed,
						_settings.StartedTaskTextColorGreen,_settings.StartedTaskTextColorBlue);

					_tray.IconIndex=0;
				}
				else
				{
					
					this.BackColor = Color.FromArgb(_settings.StoppedBackgroundColorRed, 
						_settings.StoppedBackgroundColorGreen, _settings.StoppedBackgroundColorBlue);
					lbltaskName.BackColor = Color.FromArgb(_settings.StoppedTaskBackgroundColorRed,
						_settings.StoppedTaskBackgroundColorGreen, _settings.StoppedTaskBackgroundColorBlue);
					lblTime.ForeColor = Color.FromArgb(_settings.StoppedTextColorRed,
						_settings.StoppedTextColorGreen, _settings.StoppedTextColorBlue);
					lbltaskName.ForeColor = Color.FromArgb(_settings.StoppedTaskTextColorRed,
						_settings.StoppedTaskTextColorGreen, _settings.StoppedTaskTextColorBlue);

					_tray.IconIndex=1;
				}
			}
		}
		
		
		
		/// <summary>
		/// Child labels and panels would otherwise take the mouse events themselves, so the drag,
		/// click, opacity and menu handlers are attached to them recursively. Only the listed
		/// control types are wired, and a control of any other type is skipped along with its
		/// children.
		/// </summary>
		private void ApplyDragToSubcontrols(Control c)
		{
			if (c is Label || c is LinkLabel ||
				c is Panel || c is PictureBox ||
				c is GroupBox || c is TabControl || c is TabPage )
			{
				c.MouseMove +=new MouseEventHandler(DragForm);
				c.MouseUp +=new MouseEventHandler(Form1_MouseUp);
				c.MouseEnter+=new EventHandler(Form1_MouseEnter);
				c.MouseLeave+=new EventHandler(Form1_MouseLeave);
				c.ContextMenu=cntxMenu;
				for (int i = 0; i < c.Controls.Count; i++)
				{
					Control subC = c.Controls[i];
					ApplyDragToSubcontrols(subC);
				}
			}
		}
        
        /// <summary>
        /// The first left-button move stores the grab point; each later one shifts Location by the
        /// cursor's offset from it. Example: grabbed at (10,5) with the cursor now at (14,7) gives
        /// x=-4 and y=-2, so the window moves 4 right and 2 down, which brings the cursor back to
        /// the same client point.
        /// </summary>
        protected  void DragForm (object sender,MouseEventArgs e)
		{
			if (e.Button==MouseButtons.Left)
			{
				if (isFirst==true)
				{
					this.prevLeftClick 
						= new Point(e.X, e.Y);
					isFirst=false;
				}
				else 
				{
					if (block % maxblock ==0)
					{
						int x=prevLeftClick.X-e.X;
						int y=prevLeftClick.Y-e.Y;
						
						Location= new Point(Location.X - x, Location.Y - y);
					}
            
					// block cycles from 1 to maxblock.
					block++;
					if (block>maxblock) block=1;
					drag=true;
				}
			}
			else 
			{
				// Any move without the left button ends the drag, so the next press starts fresh.
				isFirst=true;
				drag=false;
			}
		}
        
		#endregion

		#region Main Form Events
		/// <summary>
		/// InitData must run first because _settings, read on the next line, is created there; only
		/// the form's direct children and their allowed descendants receive the drag wiring.
		/// </summary>
		private void Form1_Load(object sender, EventArgs e)
		{
			InitData();
			this.Opacity = _settings.OpacityUnfocused;
			UpdateStartStopColor();		
			for (int i = 0; i < this.Controls.Count; i++)
			{
				Control c = this.Controls[i];
				ApplyDragToSubcontrols(c);
			}
		}
        private void Form1_MouseEnter(object sender, EventArgs e)
        {
            this.Opacity = _settings.OpacityFocused;
        }
        private void Form1_MouseLeave(object sender, EventArgs e)
        {
            this.Opacity = _settings.OpacityUnfocused;
        }
        /// <summary>
        /// Runs only while UpdateTime keeps the timer enabled, which means the idle alarm can sound
        /// only while the current task is started.
        /// </summary>
        private void timerTheTimer_Tick(object sender, EventArgs e)
		{
			UpdateTime();
            if (_settings.IdleAlarmTimeEnabled)
            {
                // The idle value is rounded down to a multiple of 1000 in its own unit. Example:
                // 120300 gives idlMs 400 and idlSec 120000; with IdleAlarmTime 60000 the remainder
                // is 0, so the alarm plays. An IdleAlarmTime of 0 makes the modulo throw.
                int idlMs = (Convert.ToInt32(IdleTime.GetIdleTime()) % 1000);
                int idlSec = Convert.ToInt32(IdleTime.GetIdleTime()) - idlMs;
                int aiTime = _settings.IdleAlarmTime;
                int remainder = (idlSec % aiTime);
                if (remainder == 0 && idlSec != 0)
                {
                    // Prefers the configured WAV file, then alarms\alarm.wav in the startup
                    // folder; if neither exists, no sound is played.
                    if (_settings.IdleAlarmTimeFile != "" && File.Exists(_settings.IdleAlarmTimeFile))
                    {
                        PlayWav sndPl = new PlayWav();
                        sndPl.Play(_settings.IdleAlarmTimeFile, sndPl.SND_ASYNC | sndPl.SND_NODEFAULT | sndPl.SND_FILENAME);
                    }
                    else
                        if (File.Exists(Application.StartupPath + "\\alarms\\alarm.wav"))
                        {
                            PlayWav sndPl = new PlayWav();
                            sndPl.Play(Application.StartupPath + "\\alarms\\alarm.wav", sndPl.SND_ASYNC | sndPl.SND_NODEFAULT | sndPl.SND_FILENAME);
                        }
                }
            }
		}
		/// <summary>
		/// Besides refreshing the labels, this is where the timer gets switched on or off, so the
		/// clock ticks only while the current task is started; _workManager must already exist.
		/// </summary>
		private void UpdateTime()
		{
			if (_workManager.CurrentWorkTask!=null)
			{
				lblTime.Text = _workManager.CurrentWorkTask.GetDailyDurationAsString(DateTime.Now);
				lbltaskName.Text=_workManager.CurrentWorkTask.Name;
				lblUsername.Text = _workManager.Username;
				if (_workManager.CurrentWorkTask.Started) timerTheTimer.Enabled = true;
				else timerTheTimer.Enabled = false;
				UpdateStartStopColor();
			}
			else
			{
				this.BackColor=Color.Gray;
				lblTime.Text = "--:--:--";
				lbltaskName.Text="NO TASK";
				lblUsername.Text = _workManager.Username;
				timerTheTimer.Enabled=false;
			}
		}
		
		/// <summary>
		/// Does nothing after a drag or when there is no current task. When starting a task with
		/// AllowOneRunningTask set, every other task is stopped. The database is saved after each
		/// toggle.
		/// </summary>
		private void StartStopTask()
		{
			if (!this.drag)
			{
				if (_workManager.CurrentWorkTask!=null)
				{
					if (_workManager.CurrentWorkTask.Started) _workManager.CurrentWorkTask.Stop();
					else 
					{
						_workManager.CurrentWorkTask.Start();
						if (_settings.AllowOneRunningTask)
						{
							foreach (WorkTask wt in _workManager.WorkTasks)
							{
								if (wt!=_workManager.CurrentWorkTask)
									wt.Stop();
							}
						}
					}
					_workManager.SaveDataBase();
					UpdateTime();
				}
			}
			
		}
		/// <summary>
		/// Pauses the clock first, so that the stop prompt is not interrupted by ticks; returns
		/// false only if the user cancels that prompt.
		/// </summary>
		private bool CloseApplication()
		{
			if (_workManager!=null && _workManager.CurrentWorkTask!=null)
			{
				timerTheTimer.Enabled=false;
			}
			return this.StopTasks();
		}
        private void Form1_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                this.StartStopTask();
            }
        }

        private void Form1_Closing(object sender, CancelEventArgs e)
		{
			bool res = CloseApplication();
            // A false result keeps the form open, and its clock running again.
            if (res==false)
            {
                e.Cancel = true;
                UpdateTime();
            }
        }
		
		/// <summary>
		/// The current file is saved before the dialog opens. After OK, a Cancel at the stop prompt
		/// returns false without writing the new file; true means the database was written under
		/// the chosen name.
		/// </summary>
		private bool SaveDatabaseWithNewFilename()
		{
			_workManager.SaveDataBase();
			if (this.sfdSave.ShowDialog(this)==DialogResult.OK)
			{
				bool res = this.StopTasks();
				if (res==false) return false;
				_workManager.SaveDataBase(this.sfdSave.FileName);
				return true;
			}
			return false;
		}
		#endregion
		
		#region Stop prompt and task menu
		
		/// <summary>
		/// Prompts only if AskToStopBeforeClosing is set and at least one task is started. Yes
		/// stops every task and saves, No leaves them running, and only Cancel returns false.
		/// </summary>
		private bool StopTasks()
		{
			if (_settings.AskToStopBeforeClosing)
			{
				bool someTasksAlive = false;
				foreach (WorkTask wt in _workManager.WorkTasks)
				{
					if (wt.Started) someTasksAlive = true;
				}
				if (someTasksAlive)
				{
					DialogResult dr = MessageBox.Show(this,
						"There are tasks started. Do you want to stop them all before saving?","Question",
						MessageBoxButtons.YesNoCancel,MessageBoxIcon.Question);
					if (dr == DialogResult.Yes)
					{
						foreach (WorkTask wt in _workManager.WorkTasks)
						{
							wt.Stop();
						}
						_workManager.SaveDataBase();
						return true;
					}
					else if (dr == DialogResult.Cancel) return false;
					else if (dr == DialogResult.No) return true;
				}
			}
			return true;
		}
		
		
		/// <summary>
		/// Rebuilt on every popup. Each item's text is the task name followed by either a single
		/// space or " (Started)", so WorkTaskSelected can recover the name by cutting at the last
		/// space.
		/// </summary>
		private void ShowContextMenuItems()
		{
			this.menuItemTasks.MenuItems.Clear();
			foreach (WorkTask wt in _workManager.WorkTasks)
			{
				string text = wt.Name + " ";
				if (wt.Started) text = wt.Name + " (Started)";
				MenuItem mi = new MenuItem(text);
				if (wt==_workManager.CurrentWorkTask) mi.Checked=true;
				mi.Click+=new EventHandler(WorkTaskSelected);
				this.menuItemTasks.MenuItems.Add(mi);
			}
			this._tray.Menu = this.cntxMenu;
		}

        private void WorkTaskSelected(object sender, EventArgs e)
        {
            MenuItem mi = (MenuItem)sender;
            // Example: "Code review (Started)" and "Code review " both cut to "Code review", so
            // names that contain spaces survive.
            WorkTask selectedTask = _workManager.GetWorkTaskForName(mi.Text.Substring(0,mi.Text.LastIndexOf(' ')));
			_workManager.CurrentWorkTask = selectedTask;
			this.UpdateTime();
        }

        #endregion

        #region Systray support

        /// <summary>
        /// Toggles visibility; the tray click and the Hide menu item both use it, while the tray
        /// double-click does nothing.
        /// </summary>
        private void HideShow()
		{
            if (this.Visible == true) this.Visible = false;
            else
            {
                
                this.Visible = true;
            }
        }

        private void sysTray_DClick(object sender, EventArgs e)
        {
        }

        private void sysTray_Click(object sender, EventArgs e)
        {
            HideShow();
        }
        #endregion

        /// <summary>
        /// Stores each move back into settings; events raised before InitData creates _settings are
        /// ignored.
        /// </summary>
        private void Form1_LocationChanged(object sender, System.EventArgs e)
        {
            if (_settings != null)
            {
                _settings.WindowLocationX = this.Location.X;
                _settings.WindowLocationY = this.Location.Y;
            }
        }

        private void menuItemStatistics_Click(object sender, System.EventArgs e)
        {
            Statistics st = new Statistics(this._workManager);
            st.ShowDialog(this);
            st.Dispose();
        }

        /// <summary>
        /// The current database is saved before another file is chosen; any dialog result other
        /// than Cancel opens the selected file under the default user.
        /// </summary>
        private void menuItemOpen_Click(object sender, EventArgs e)
        {
            this._workManager.SaveDataBase();
            if (this.ofdOpen.ShowDialog(this) != DialogResult.Cancel)
            {
                this._workManager.OpenDataBase(this.ofdOpen.FileName,this._defaultUser);
                this.UpdateTime();
            }
        }

        private void menuItemSaveAs_Click(object sender, EventArgs e)
        {
            this.SaveDatabaseWithNewFilename();
        }

        /// <summary>
        /// Adopts the dialog's current task only when it differs, and then refreshes the display.
        /// </summary>
        private void menuItemWorkTasks_Click(object sender, EventArgs e)
        {
            ManageWorkTasks mwt = new ManageWorkTasks(_workManager.CurrentWorkTask,_workManager);
            mwt.ShowDialog();
            if (_workManager.CurrentWorkTask!= mwt.CurrentWorkTask)
            {
                _workManager.CurrentWorkTask = mwt.CurrentWorkTask;
                UpdateTime();
            }
            mwt.Dispose();
        }

        private void menuItemCurrentTask_Click(object sender, EventArgs e)
        {
            if (_workManager.CurrentWorkTask != null)
            {
                EditWorkIntervals ech = new EditWorkIntervals(_workManager,_workManager.CurrentWorkTask);
                ech.ShowDialog(this);
                ech.Dispose();
                UpdateTime();
            }
        }

        private void menuItemHide_Click(object sender, EventArgs e)
        {
            HideShow();
        }

        private void menuItemNormal_Click(object sender, EventArgs e)
        {
            _settings.WindowSize = "Normal";
            ShowWindowSize();
        }

        private void menuItemSmall_Click(object sender, EventArgs e)
        {
            _settings.WindowSize = "Small";
            ShowWindowSize();
        }

        /// <summary>
        /// The timer is paused while the dialog is open. UpdateTime then applies the new colours,
        /// and afterwards the earlier timer state is restored, overriding whatever UpdateTime set.
        /// </summary>
        private void menuItemOptions_Click(object sender, EventArgs e)
        {
            bool oldStat = timerTheTimer.Enabled;
            timerTheTimer.Enabled = false;
            Options op = new Options(_settings);
            op.ShowDialog(this);
            op.Dispose();
            this.UpdateTime();
            timerTheTimer.Enabled = oldStat;
        }

        private void menuItemExit_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }

        private void cntxMenu_Popup(object sender, EventArgs e)
        {
            this.ShowContextMenuItems();
        }

		private void menuItemAboutTimeAware_Click(object sender, System.EventArgs e)
		{
			About abf = new About();
			abf.ShowDialog();
			abf.Dispose();
		}

		/// <summary>
		/// Opens the help file from the startup folder through the shell.
		/// </summary>
		private void menuItemHelpTopics_Click(object sender, System.EventArgs e)
		{
			string helpFile = "Time Aware Help.chm";
            string apPath = Application.StartupPath;
            System.Diagnostics.Process.Start(apPath + "\\" + helpFile);
		}

        /// <summary>
        /// A link is opened only when URLReader returns a non-null value.
        /// </summary>
        private void menuItemBuyNow_Click(object sender, System.EventArgs e)
        {
            string URLStart = URLReader.GetUrl("BUYLNK");
            if (URLStart!=null)  System.Diagnostics.Process.Start(URLStart);
        }
    }
}
