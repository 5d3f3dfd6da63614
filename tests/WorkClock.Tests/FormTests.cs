/*
 * Drives the main window, Form1, against the config.ini and default.wt in the program's own
 * folder, files that every test in the class shares. ShowForm1 deletes the first and rewrites the
 * second before showing a new form, while ShowAgain shows one on whatever the last form left.
 * Mouse, popup and tray events are raised by calling protected On methods through reflection, and
 * private controls are reached by field name. Results are read back from the two files, from the
 * drawn pixels and from the sound output file.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Xunit;

namespace WorkClock.Tests
{
    public class FormTests
    {
        /// <summary>
        /// Application.StartupPath is the running program's folder, so the tests write the very
        /// files Form1 reads there.
        /// </summary>
        private static readonly string ConfigIni = Path.Combine(Application.StartupPath, "config.ini");
        private static readonly string DefaultWtFile = Path.Combine(Application.StartupPath, "default.wt");

        /// <summary>
        /// Shows Form1 on the program's folder: config.ini holds the defaults as changed by
        /// settings, default.wt a stopped task "Writing" and, started, the tasks named.
        /// </summary>
        private static Form1 ShowForm1(Action<SettingsManager> settings = null, params string[] started)
        {
            // Deleting first lets SettingsManager write fresh defaults, so no setting from an
            // earlier test carries over before settings changes the ones it needs.
            File.Delete(ConfigIni);
            if (settings != null) settings(new SettingsManager(ConfigIni));
            // default.wt is written anew, with the stopped task Writing listed first.
            WorkManager manager = DatabaseTests.NewManager(DefaultWtFile);
            manager.WorkTasks.Add(manager.CreateNewWorkTask("Writing", ""));
            foreach (string name in started)
            {
                WorkTask task = manager.CreateNewWorkTask(name, "");
                manager.WorkTasks.Add(task);
                // Because these tasks are started before the save, Form1 loads them with their
                // intervals still open.
                task.Start();
            }
            manager.SaveDataBase();
            return ShowAgain();
        }

        /// <summary>Shows a new Form1 on the folder as the last one left it.</summary>
        private static Form1 ShowAgain()
        {
            Form1 form = new Form1();
            form.Show();
            return form;
        }

        private static MenuItem Item(Form1 form, string name)
        {
            return Ui.Field<MenuItem>(form, name);
        }

        private static void MouseMove(Form1 form, int x, int y)
        {
            // OnMouseMove is protected, so it is called through reflection; invoking the virtual
            // method on the form runs any override in Form1 and raises its MouseMove event, as a
            // real move would.
            typeof(Control).GetMethod("OnMouseMove", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(form, new object[] { new MouseEventArgs(MouseButtons.Left, 0, x, y, 0) });
        }

        private static void LeftMouseUp(Form1 form)
        {
            // A left release with one click at (10, 10), raised the same way.
            typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(form, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 10, 10, 0) });
        }

        private static string DefaultWt()
        {
            return File.ReadAllText(DefaultWtFile);
        }

        /// <summary>Runs action, answering each message box it shows with the button captioned answer.</summary>
        private static void AnsweringMessageBoxes(string answer, Action action)
        {
            // First throws if no button of the box carries that caption, so a missing button fails
            // the test at once.
            Ui.Answering("MessageBoxForm", box => box.Controls.OfType<Button>().First(b => b.Text == answer).PerformClick(), action);
        }

        /// <summary>Types path into a file dialog's name box and presses its Open or Save button.</summary>
        private static void ChooseFile(Form dialog, string path)
        {
            // The file-name box is taken to be the dialog's active control, and its accept button
            // to be Open or Save.
            dialog.ActiveControl.Text = path;
            ((Button)dialog.AcceptButton).PerformClick();
        }

        /// <summary>The pixels of the control, as drawn, that are nearly black.</summary>
        private static int DarkPixels(Control control)
        {
            // A pixel counts when it is fully opaque and its channels sum under 150: black (0, 0,
            // 0) counts, but mid gray (128, 128, 128), summing 384, does not.
            using (Bitmap bitmap = new Bitmap(control.Width, control.Height))
            {
                control.DrawToBitmap(bitmap, new Rectangle(Point.Empty, control.Size));
                int dark = 0;
                for (int x = 0; x < bitmap.Width; x++)
                    for (int y = 0; y < bitmap.Height; y++)
                    {
                        Color c = bitmap.GetPixel(x, y);
                        if (c.A == 255 && c.R + c.G + c.B < 150) dark++;
                    }
                return dark;
            }
        }

        /// <summary>Lets the program's message loop run for ms milliseconds.</summary>
        private static void Pump(int ms)
        {
            // DoEvents lets the form's timers tick while the test waits; the 10 ms sleep keeps the
            // loop from spinning.
            DateTime end = DateTime.Now.AddMilliseconds(ms);
            while (DateTime.Now < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Each (.*) is greedy but cannot cross a line, because . skips newlines, while \s* lets
        /// the two tags sit on separate lines. Group 1 captures the first interval's start text and
        /// group 2 its end.
        /// </summary>
        private static readonly Regex Interval = new Regex(
            "<time_interval_start_date>(.*)</time_interval_start_date>\\s*<time_interval_end_date>(.*)</time_interval_end_date>");

        [Fact]
        public void LeftClickStartsAndStopsTheTaskOfDefaultWt()
        {
            Ui.Run(() =>
            {
                Form1 form = ShowForm1();
                try
                {
                    Assert.Equal("Writing", Ui.Field<Label>(form, "lbltaskName").Text);
                    Assert.DoesNotMatch(Interval, DefaultWt());

                    // A release with no drag before it counts as a click: it starts the task, and
                    // the open interval is saved at once with its end equal to its start.
                    LeftMouseUp(form);
                    Assert.Matches("^00:00:0[0-9]$", Ui.Field<Label>(form, "lblTime").Text);
                    Assert.True(Ui.Field<Timer>(form, "timerTheTimer").Enabled);
                    Match open = Interval.Match(DefaultWt());
                    Assert.Equal(open.Groups[1].Value, open.Groups[2].Value);

                    // The pause makes the stop time differ from the start in the saved text.
                    System.Threading.Thread.Sleep(20);
                    LeftMouseUp(form);
                    Assert.False(Ui.Field<Timer>(form, "timerTheTimer").Enabled);
                    Match closed = Interval.Match(DefaultWt());
                    Assert.Equal(open.Groups[1].Value, closed.Groups[1].Value);
                    Assert.NotEqual(closed.Groups[1].Value, closed.Groups[2].Value);
                }
                finally { form.Close(); }
            });
        }

        [Fact]
        public void TrayIconClickHidesAndShowsTheWindowAndFollowsTheIconIndex()
        {
            Ui.Run(() =>
            {
                Form1 form = ShowForm1();
                try
                {
                    SysTray tray = Ui.Field<SysTray>(form, "_tray");
                    NotifyIcon icon = Ui.Field<NotifyIcon>(tray, "_notifyIcon");
                    // NotifyIcon's OnMouseClick is protected too, so the clicks go through
                    // reflection.
                    MethodInfo onMouseClick = typeof(NotifyIcon).GetMethod("OnMouseClick", BindingFlags.NonPublic | BindingFlags.Instance);
                    Action<MouseButtons> click = button => onMouseClick.Invoke(icon, new object[] { new MouseEventArgs(button, 1, 0, 0, 0) });
                    Assert.True(icon.Visible);

                    click(MouseButtons.Left);
                    Assert.False(form.Visible);
                    click(MouseButtons.Left);
                    Assert.True(form.Visible);
                    // A right click opens the menu and leaves the window as it is.
                    click(MouseButtons.Right);
                    Assert.True(form.Visible);

                    // The stopped task shows image 1; starting it shows image 0.
                    Assert.Equal(1, tray.IconIndex);
                    System.Drawing.Icon stopped = icon.Icon;
                    LeftMouseUp(form);
                    Assert.Equal(0, tray.IconIndex);
                    // Changing the index swaps in a different Icon object.
                    Assert.NotSame(stopped, icon.Icon);
                    // Stopping the task again keeps Close from asking about a running task, since
                    // AskToStopBeforeClosing keeps its default here.
                    LeftMouseUp(form);
                }
                finally { form.Close(); }
                // Closing the form hides the tray icon.
                Assert.False(Ui.Field<NotifyIcon>(Ui.Field<SysTray>(form, "_tray"), "_notifyIcon").Visible);
            });
        }

        [Fact]
        public void TaskMenuListsTheTasksAndTheChosenOneBecomesCurrent()
        {
            Ui.Run(() =>
            {
                // Bug fix is started, so turning off the question at Close keeps the close from
                // asking about it.
                Form1 form = ShowForm1(s => s.AskToStopBeforeClosing = false, "Bug fix");
                try
                {
                    // The task items are read after the menu's popup handler has run.
                    typeof(ContextMenu).GetMethod("OnPopup", BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(Ui.Field<ContextMenu>(form, "cntxMenu"), new object[] { EventArgs.Empty });
                    MenuItem[] tasks = Item(form, "menuItemTasks").MenuItems.Cast<MenuItem>().ToArray();
                    // A stopped task's text is its name and a space, and a started one's adds
                    // (Started); the check mark follows the current task, Writing.
                    Assert.Equal(new[] { "Writing ", "Bug fix (Started)" }, tasks.Select(i => i.Text));
                    Assert.Equal(new[] { true, false }, tasks.Select(i => i.Checked));

                    // Choosing the started task makes it current, so the label shows it and the
                    // timer runs.
                    tasks[1].PerformClick();
                    Assert.Equal("Bug fix", Ui.Field<Label>(form, "lbltaskName").Text);
                    Assert.True(Ui.Field<Timer>(form, "timerTheTimer").Enabled);
                }
                finally { form.Close(); }
            });
        }

        [Fact]
        public void SizeMenuResizesTheWindowShowsItsTimeAndIsKept()
        {
            Ui.Run(() =>
            {
                Form1 form = ShowForm1();
                try
                {
                    Item(form, "menuItemSmall").PerformClick();
                    // Small is 90 by 25 pixels; Normal is 128 by 56.
                    Assert.Equal(new Size(90, 25), form.Size);
                    Assert.True(Item(form, "menuItemSmall").Checked);
                    Assert.False(Item(form, "menuItemNormal").Checked);
                    Assert.Contains("WindowSize=Small", File.ReadAllLines(ConfigIni));
                    // The time label must still draw dark text at this size.
                    Assert.NotEqual(0, DarkPixels(Ui.Field<Label>(form, "lblTime")));
                }
                finally { form.Close(); }

                // config.ini is not rewritten here, so the new form takes its size from what the
                // first one stored.
                form = ShowAgain();
                try
                {
                    Assert.Equal(new Size(90, 25), form.Size);
                    Item(form, "menuItemNormal").PerformClick();
                    Assert.Equal(new Size(128, 56), form.Size);
                    Assert.True(Item(form, "menuItemNormal").Checked);
                    Assert.False(Item(form, "menuItemSmall").Checked);
                    Assert.Contains("WindowSize=Normal", File.ReadAllLines(ConfigIni));
                    Assert.NotEqual(0, DarkPixels(Ui.Field<Label>(form, "lblTime")));
                }
                finally { form.Close(); }
            });
        }

        [Fact]
        public void DragMovesTheWindowWithoutTouchingTheTaskAndItReopensThere()
        {
            Ui.Run(() =>
            {
                // A release that wrongly started the task is not to be asked about at Close.
                Form1 form = ShowForm1(s => s.AskToStopBeforeClosing = false);
                // The offset matches the two moves: 30 minus 10 across and 25 minus 10 down.
                Point moved = form.Location + new Size(20, 15);
                try
                {
                    MouseMove(form, 10, 10);
                    MouseMove(form, 30, 25);
                    // Releasing after a drag ends the move without toggling: the timer stays off
                    // and no interval reaches default.wt.
                    LeftMouseUp(form);
                    Assert.Equal(moved, form.Location);
                    Assert.False(Ui.Field<Timer>(form, "timerTheTimer").Enabled);
                    Assert.DoesNotMatch(Interval, DefaultWt());
                    string[] stored = File.ReadAllLines(ConfigIni);
                    Assert.Contains("WindowLocationX=" + moved.X, stored);
                    Assert.Contains("WindowLocationY=" + moved.Y, stored);
                }
                finally { form.Close(); }

                // The stored location places the next form.
                form = ShowAgain();
                try { Assert.Equal(moved, form.Location); }
                finally { form.Close(); }
            });
        }

        [Fact]
        public void OptionsOkStoresTheChangesAndCancelStoresNothing()
        {
            Ui.Run(() =>
            {
                Form1 form = ShowForm1();
                try
                {
                    // Each flag starts at the opposite of the expected value, so the assertions
                    // fail if the callback never runs.
                    bool applyAtFirst = true, applyAfterChange = false;
                    Ui.Answering("Options", dialog =>
                    {
                        applyAtFirst = Ui.Field<Button>(dialog, "btnApply").Enabled;
                        Ui.Field<CheckBox>(dialog, "cbEnableAlarmTime").Checked = true;
                        // The most minutes the box takes must still fit the millisecond setting.
                        NumericUpDown minutes = Ui.Field<NumericUpDown>(dialog, "nudIdleTime");
                        // The stored 2147460000 ms is 35791 minutes times 60000; 35792 minutes
                        // would pass Int32.MaxValue, 2147483647.
                        minutes.Value = minutes.Maximum;
                        // A track bar value of 40 is stored as opacity 0.4.
                        Ui.Field<TrackBar>(dialog, "trkbFocusedOpacity").Value = 40;
                        // This box is stored as AllowOneRunningTask.
                        Ui.Field<CheckBox>(dialog, "cbStopBeforeStart").Checked = true;
                        applyAfterChange = Ui.Field<Button>(dialog, "btnApply").Enabled;
                        Ui.Field<Button>(dialog, "btnOK").PerformClick();
                    }, Item(form, "menuItemOptions").PerformClick);
                    Assert.False(applyAtFirst);
                    Assert.True(applyAfterChange);
                    string[] stored = File.ReadAllLines(ConfigIni);
                    Assert.Contains("IdleAlarmTimeEnabled=True", stored);
                    Assert.Contains("IdleAlarmTime=2147460000", stored);
                    Assert.Contains("OpacityFocused=0.4", stored);
                    Assert.Contains("AllowOneRunningTask=True", stored);

                    Ui.Answering("Options", dialog =>
                    {
                        Ui.Field<CheckBox>(dialog, "cbAskToStopBeforeClose").Checked = false;
                        Ui.Field<Button>(dialog, "btnCancel").PerformClick();
                    }, Item(form, "menuItemOptions").PerformClick);
                    // Cancel leaves every line of config.ini as OK left it.
                    Assert.Equal(stored, File.ReadAllLines(ConfigIni));
                }
                finally { form.Close(); }
            });
        }

        [Fact]
        public void SaveAsWritesTheChosenFileAndOpenLoadsOne()
        {
            string saved = DatabaseTests.TempFile("saved.xml");
            string other = DatabaseTests.TempFile("other.xml");
            WorkManager manager = DatabaseTests.NewManager(other);
            manager.WorkTasks.Add(manager.CreateNewWorkTask("Reading", ""));
            manager.WorkTasks.Add(manager.CreateNewWorkTask("Testing", ""));
            manager.SaveDataBase();
            Ui.Run(() =>
            {
                Form1 form = ShowForm1(s => s.AskToStopBeforeClosing = false);
                try
                {
                    // Save As writes the current data to the file typed into the dialog.
                    Ui.Answering("DialogForm", dialog => ChooseFile(dialog, saved), Item(form, "menuItemSaveAs").PerformClick);
                    Assert.Equal("Writing", Assert.Single(DatabaseTests.Reopen(saved).WorkTasks).Name);
                    // Starting the task after Save As updates saved.xml, so the form goes on
                    // working on the chosen file.
                    LeftMouseUp(form);
                    Assert.True(DatabaseTests.Reopen(saved).CurrentWorkTask.Started);

                    Ui.Answering("DialogForm", dialog => ChooseFile(dialog, other), Item(form, "menuItemOpen").PerformClick);
                    // After Open, the file's first task, Reading, becomes current.
                    Assert.Equal("Reading", Ui.Field<Label>(form, "lbltaskName").Text);
                    Assert.Equal(2, Ui.Field<WorkManager>(form, "_workManager").WorkTasks.Count);
                }
                finally { form.Close(); }
            });
        }

        [Fact]
        public void ClosingWithAStartedTaskAsksToStopItAndOneRunningTaskStopsTheOthers()
        {
            Ui.Run(() =>
            {
                Form1 form = ShowForm1(s => s.AllowOneRunningTask = true, "Bug fix");
                LeftMouseUp(form);
                // The click starts Writing, and because only one running task is allowed the
                // running Bug fix is stopped, so only the first task is saved as started.
                Assert.Equal(new[] { true, false }, DatabaseTests.Reopen(DefaultWtFile).WorkTasks.Select(t => t.Started));

                // Cancel keeps the form open and the task running.
                AnsweringMessageBoxes("Cancel", form.Close);
                Assert.True(form.Visible);
                Assert.True(Ui.Field<WorkManager>(form, "_workManager").CurrentWorkTask.Started);
                // No closes the form and leaves the task saved as running.
                AnsweringMessageBoxes("No", form.Close);
                Assert.True(form.IsDisposed);
                Assert.True(DatabaseTests.Reopen(DefaultWtFile).CurrentWorkTask.Started);

                // ShowAgain reloads the running task from default.wt, and answering Yes stops
                // every task before the form closes.
                form = ShowAgain();
                AnsweringMessageBoxes("Yes", form.Close);
                Assert.True(form.IsDisposed);
                Assert.All(DatabaseTests.Reopen(DefaultWtFile).WorkTasks, t => Assert.False(t.Started));
            });
        }

        [Fact]
        public void IdleAlarmPlaysTheAlarmOnlyWhenItIsOn()
        {
            // The stand-in's default device writes what it plays to alsa-out.raw here.
            string output = Path.Combine(Environment.CurrentDirectory, "alsa-out.raw");
            // Otherwise an earlier run's output could make the test pass.
            File.Delete(output);
            Ui.Run(() =>
            {
                Form1 form = ShowForm1(s => { s.IdleAlarmTime = 1000; s.AskToStopBeforeClosing = false; });
                try
                {
                    // The task runs past the 1000 ms idle time, but with the alarm off nothing is
                    // played.
                    LeftMouseUp(form);
                    Pump(1500);
                    Assert.False(File.Exists(output));

                    // The alarm is turned on through the form's own SettingsManager, with no
                    // dialog, while the task runs.
                    Ui.Field<SettingsManager>(form, "_settings").IdleAlarmTimeEnabled = true;
                    Pump(1200);
                    LeftMouseUp(form);
                }
                finally { form.Close(); }
            });
            // The alarm plays on a thread of its own, which may reach the device after the close.
            for (int i = 0; i < 50 && !(File.Exists(output) && new FileInfo(output).Length > 0); i++)
                System.Threading.Thread.Sleep(100);
            // The wait above gives up after 50 tries of 100 ms, about 5 s, before the output is
            // read.
            byte[] written = File.ReadAllBytes(output);
            byte[] alarm = File.ReadAllBytes(Path.Combine(Application.StartupPath, "alarms", "alarm.wav"));
            Assert.NotEmpty(written);
            // A canonical PCM WAV file starts with a 44-byte header, so the output must equal the
            // sample data that follows it, up to the output's own length.
            Assert.Equal(alarm.Skip(44).Take(written.Length), written);
        }
    }
}
