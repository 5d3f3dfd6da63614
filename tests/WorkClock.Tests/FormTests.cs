using System;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Xunit;

namespace WorkClock.Tests
{
    public class FormTests
    {
        /// <summary>Shows Form1 on the program's folder, whose default.wt holds one stopped task.</summary>
        private static Form1 ShowForm1()
        {
            File.Delete(Path.Combine(Application.StartupPath, "config.ini"));
            string file = Path.Combine(Application.StartupPath, "default.wt");
            WorkManager manager = DatabaseTests.NewManager(file);
            manager.WorkTasks.Add(manager.CreateNewWorkTask("Writing", ""));
            manager.SaveDataBase();
            Form1 form = new Form1();
            form.Show();
            return form;
        }

        private static void LeftMouseUp(Form1 form)
        {
            typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(form, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 10, 10, 0) });
        }

        private static string DefaultWt()
        {
            return File.ReadAllText(Path.Combine(Application.StartupPath, "default.wt"));
        }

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

                    LeftMouseUp(form);
                    Assert.Matches("^00:00:0[0-9]$", Ui.Field<Label>(form, "lblTime").Text);
                    Assert.True(Ui.Field<Timer>(form, "timerTheTimer").Enabled);
                    Match open = Interval.Match(DefaultWt());
                    Assert.Equal(open.Groups[1].Value, open.Groups[2].Value);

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
                    Assert.NotSame(stopped, icon.Icon);
                    LeftMouseUp(form);
                }
                finally { form.Close(); }
                Assert.False(Ui.Field<NotifyIcon>(Ui.Field<SysTray>(form, "_tray"), "_notifyIcon").Visible);
            });
        }
    }
}
