/*
 * Drives the ManageWorkTasks, EditWorkIntervals and Statistics dialogs through their private
 * controls, found by field name, setting values and clicking buttons as a user would. An accepted
 * input is told apart from a refused one by how many items ClosingMessageBoxes returns for the
 * click: none when accepted, one when refused. Three of the four tests reopen the file after the
 * dialog without calling SaveDataBase after it, so they check that the dialogs write their changes
 * to disk themselves.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace WorkClock.Tests
{
    public class DialogTests
    {
        [Fact]
        public void ManageWorkTasksMakesATaskAndRefusesAnEmptyOrTakenName()
        {
            string file = DatabaseTests.TempFile("tasks.wt");
            WorkManager manager = DatabaseTests.NewManager(file);
            Ui.Run(() =>
            {
                // With a null task the dialog opens with nothing current.
                ManageWorkTasks dialog = new ManageWorkTasks(null, manager);
                dialog.Show();
                try
                {
                    Ui.Field<TextBox>(dialog, "tbName").Text = "Write";
                    Ui.Field<TextBox>(dialog, "tbDescription").Text = "the manual";
                    Assert.Empty(Ui.ClosingMessageBoxes(Ui.Field<Button>(dialog, "btnNew").PerformClick));
                    // This makes the new task the dialog's current one, which is checked after the
                    // dialog has closed.
                    Ui.Field<Button>(dialog, "btnSetCurrent").PerformClick();

                    Ui.Field<TextBox>(dialog, "tbName").Text = "";
                    // An empty name and a name already in use are both refused, so the list keeps
                    // its single task.
                    Assert.Single(Ui.ClosingMessageBoxes(Ui.Field<Button>(dialog, "btnNew").PerformClick));
                    Ui.Field<TextBox>(dialog, "tbName").Text = "Write";
                    Assert.Single(Ui.ClosingMessageBoxes(Ui.Field<Button>(dialog, "btnNew").PerformClick));
                }
                finally { dialog.Close(); }

                WorkTask task = Assert.Single(manager.WorkTasks);
                Assert.Equal("Write", task.Name);
                Assert.Same(task, dialog.CurrentWorkTask);
            });
            WorkTask saved = Assert.Single(DatabaseTests.Reopen(file).WorkTasks);
            Assert.Equal("the manual", saved.Description);
        }

        [Fact]
        public void ManageWorkTasksRenamesAndDeletesTheCurrentTask()
        {
            string file = DatabaseTests.TempFile("tasks.wt");
            WorkManager manager = DatabaseTests.NewManager(file);
            WorkTask first = manager.CreateNewWorkTask("Write", "");
            manager.WorkTasks.Add(first);
            // The interval gives the task that gets deleted an interval row, which must leave the
            // file along with the task.
            first.AddInterval(new DateTime(2020, 1, 1, 9, 0, 0), new DateTime(2020, 1, 1, 10, 0, 0));
            manager.WorkTasks.Add(manager.CreateNewWorkTask("Read", ""));
            manager.SaveDataBase();
            Ui.Run(() =>
            {
                ManageWorkTasks dialog = new ManageWorkTasks(first, manager);
                dialog.Show();
                try
                {
                    // The fields open filled from the task passed in.
                    Assert.Equal("Write", Ui.Field<TextBox>(dialog, "tbName").Text);
                    Ui.Field<TextBox>(dialog, "tbName").Text = "Read";
                    // Renaming to the other task's name is refused.
                    Assert.Single(Ui.ClosingMessageBoxes(Ui.Field<Button>(dialog, "btnSave").PerformClick));
                    Ui.Field<TextBox>(dialog, "tbName").Text = "Edit";
                    Ui.Field<Button>(dialog, "btnSave").PerformClick();
                    Assert.Equal("Edit", first.Name);
                    Assert.Equal(new[] { "Edit", "Read" }, DatabaseTests.Reopen(file).WorkTasks.Select(t => t.Name));

                    Ui.Field<Button>(dialog, "btnDelete").PerformClick();
                    // Deleting the current task leaves the dialog with none.
                    Assert.Null(dialog.CurrentWorkTask);
                }
                finally { dialog.Close(); }
            });
            WorkTask left = Assert.Single(DatabaseTests.Reopen(file).WorkTasks);
            Assert.Equal("Read", left.Name);
            // No time_interval text remains anywhere in the file, since only the deleted task had
            // an interval.
            Assert.DoesNotContain("time_interval", System.IO.File.ReadAllText(file));
        }

        [Fact]
        public void EditWorkIntervalsAddsAnIntervalAndRefusesAnOverlap()
        {
            string file = DatabaseTests.TempFile("tasks.wt");
            WorkManager manager = DatabaseTests.NewManager(file);
            WorkTask task = manager.CreateNewWorkTask("Write", "");
            manager.WorkTasks.Add(task);
            DateTime day = new DateTime(2020, 5, 4);
            Ui.Run(() =>
            {
                EditWorkIntervals dialog = new EditWorkIntervals(manager, task);
                dialog.Show();
                try
                {
                    DateTimePicker start = Ui.Field<DateTimePicker>(dialog, "dtpStart");
                    DateTimePicker end = Ui.Field<DateTimePicker>(dialog, "dtpEnd");
                    Button add = Ui.Field<Button>(dialog, "btnAdd");
                    start.Value = day.AddHours(9);
                    end.Value = day.AddHours(11);
                    Assert.Empty(Ui.ClosingMessageBoxes(add.PerformClick));
                    Assert.Equal(1, Ui.Field<ListView>(dialog, "lvIntervals").Items.Count);

                    start.Value = day.AddHours(10);
                    end.Value = day.AddHours(12);
                    // 10:00 to 12:00 overlaps 9:00 to 11:00 and is refused.
                    Assert.Single(Ui.ClosingMessageBoxes(add.PerformClick));
                    end.Value = day.AddHours(8);
                    // With the end moved to 8:00 the interval ends before it starts, and is
                    // refused as well.
                    Assert.Single(Ui.ClosingMessageBoxes(add.PerformClick));
                }
                finally { dialog.Close(); }
            });
            WorkTimeInterval interval = Assert.Single(task.TimeIntervals);
            Assert.Equal(TimeSpan.FromHours(2), interval.Duration());
            // The reloaded task has the same two hours, so the added interval reached the file.
            Assert.Equal(TimeSpan.FromHours(2), DatabaseTests.Reopen(file).WorkTasks[0].GetCurrentDuration());
        }

        [Fact]
        public void StatisticsShowsTheTimesOfTheChosenDays()
        {
            WorkManager manager = DatabaseTests.NewManager(DatabaseTests.TempFile("tasks.wt"));
            WorkTask task = manager.CreateNewWorkTask("Write", "");
            manager.WorkTasks.Add(task);
            DateTime day = new DateTime(2020, 5, 4);
            task.AddInterval(day.AddHours(9), day.AddHours(10));
            task.AddInterval(day.AddDays(1).AddHours(9), day.AddDays(1).AddHours(12));
            task.AddInterval(day.AddDays(5).AddHours(9), day.AddDays(5).AddHours(9.5));
            Ui.Run(() =>
            {
                Statistics dialog = new Statistics(manager);
                dialog.Show();
                try
                {
                    ListView rows = Ui.Field<ListView>(dialog, "lvTasks");
                    // The default date range holds none of these intervals, so the range total
                    // reads zero.
                    Assert.Equal("00:00:00", rows.Items[0].SubItems[1].Text);
                    // Setting the pickers refreshes the list with no button press.
                    Ui.Field<DateTimePicker>(dialog, "dtpFrom").Value = day;
                    Ui.Field<DateTimePicker>(dialog, "dtpTo").Value = day.AddDays(2);
                    ListViewItem row = Assert.Single(rows.Items.Cast<ListViewItem>());
                    // The intervals are 1 h, 3 h and 0.5 h on days 0, 1 and 5. For days 0 to 2 the
                    // columns read the range total of 4 h, its average over the two days with time
                    // (2 h) and the total of all intervals (4.5 h), which ignores the range.
                    Assert.Equal(new[] { "Write", "04:00:00", "02:00:00", "04:30:00" },
                                 row.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text));
                }
                finally { dialog.Close(); }
            });
        }
    }
}
