/*
 * Checks that WorkManager keeps tasks and intervals through a save and a reopen, that
 * SettingsManager writes its defaults and keeps changes, and how WorkTask places intervals and
 * sums their time. TempFile, NewManager and Reopen are used by the other test classes too. Each
 * file sits in a folder of its own. Reopen reads the file through a separate WorkManager, so
 * assertions on the reopened manager see only what reached the disk.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace WorkClock.Tests
{
    public class DatabaseTests
    {
        public static string TempFile(string name)
        {
            // A new folder per call lets tests use the same file name, such as tasks.wt, without
            // meeting each other's data.
            string dir = Path.Combine(Path.GetTempPath(), "workclock-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, name);
        }

        /// <summary>A manager on a new file, as InitData makes one when default.wt is missing.</summary>
        public static WorkManager NewManager(string file)
        {
            WorkManager manager = new WorkManager("default");
            // Saving at once binds the manager to file, so later calls to SaveDataBase with no
            // path write there, as the tests below rely on.
            manager.SaveDataBase(file);
            return manager;
        }

        public static WorkManager Reopen(string file)
        {
            WorkManager manager = new WorkManager("default");
            manager.OpenDataBase(file, "default");
            return manager;
        }

        [Fact]
        public void TaskStartedStoppedAndSavedComesBackFromTheFile()
        {
            string file = TempFile("tasks.wt");
            WorkManager manager = NewManager(file);
            WorkTask task = manager.CreateNewWorkTask("Write", "the manual");
            manager.WorkTasks.Add(task);
            task.Start();
            manager.SaveDataBase();

            // The file is reopened while the task runs; it already holds the open interval, so the
            // loaded task comes back started and current.
            WorkTask running = Reopen(file).CurrentWorkTask;
            Assert.Equal("Write", running.Name);
            Assert.True(running.Started);

            // The pause keeps the stop time apart from the start time.
            Thread.Sleep(50);
            task.Stop();
            manager.SaveDataBase();

            WorkManager reopened = Reopen(file);
            WorkTask loaded = Assert.Single(reopened.WorkTasks);
            Assert.Same(loaded, reopened.CurrentWorkTask);
            Assert.Equal("the manual", loaded.Description);
            Assert.False(loaded.Started);
            WorkTimeInterval interval = Assert.Single(loaded.TimeIntervals);
            // Up to one millisecond is allowed between the reloaded and the in-memory times, so a
            // trip through the file need not keep every tick.
            Assert.InRange((interval.StartTime - task.TimeIntervals[0].StartTime).Duration().TotalMilliseconds, 0, 1);
            Assert.InRange((interval.StopTime - task.TimeIntervals[0].StopTime).Duration().TotalMilliseconds, 0, 1);
            Assert.Equal(interval.StartTime, loaded.StartTime);

            // The reopened file runs on: a new task takes an id of its own, so the intervals stay apart.
            WorkTask second = reopened.CreateNewWorkTask("Read", "");
            reopened.WorkTasks.Add(second);
            second.Start();
            reopened.SaveDataBase();
            WorkManager third = Reopen(file);
            Assert.Equal(new[] { "Write", "Read" }, third.WorkTasks.Select(t => t.Name));
            Assert.False(third.WorkTasks[0].Started);
            Assert.Single(third.WorkTasks[0].TimeIntervals);
            Assert.True(third.WorkTasks[1].Started);
        }

        [Fact]
        public void OpeningAFileWithoutTasksLeavesNoCurrentTask()
        {
            string withTask = TempFile("a.wt");
            WorkManager manager = NewManager(withTask);
            manager.WorkTasks.Add(manager.CreateNewWorkTask("Write", ""));
            manager.SaveDataBase();
            string empty = TempFile("b.wt");
            NewManager(empty);

            manager.OpenDataBase(withTask, "default");
            Assert.NotNull(manager.CurrentWorkTask);
            // Opening replaces the task list rather than adding to it, and a file without tasks
            // leaves no current task instead of keeping the previous file's.
            manager.OpenDataBase(empty, "default");

            Assert.Null(manager.CurrentWorkTask);
            Assert.Empty(manager.WorkTasks);
        }

        [Fact]
        public void SettingsFileGetsDefaultsAndKeepsAChange()
        {
            string file = TempFile("config.ini");
            // Building a SettingsManager on a file that does not exist writes the defaults to it
            // straight away.
            SettingsManager settings = new SettingsManager(file);
            string[] lines = File.ReadAllLines(file);
            Assert.Contains("WindowSize=Normal", lines);
            Assert.Contains("IdleAlarmTime=300000", lines);
            Assert.Contains("DefaultDBUsername=default", lines);

            // The setters write through to the file with no save call, which is why a second
            // instance on the same file reads the new values.
            settings.WindowSize = "Small";
            settings.IdleAlarmTime = 60000;

            SettingsManager again = new SettingsManager(file);
            Assert.Equal("Small", again.WindowSize);
            Assert.Equal(60000, again.IdleAlarmTime);
            Assert.True(again.AskToStopBeforeClosing);
        }

        private static WorkTask TaskWith(params DateTime[] bounds)
        {
            WorkManager manager = NewManager(TempFile("t.wt"));
            WorkTask task = manager.CreateNewWorkTask("Write", "");
            for (int i = 0; i < bounds.Length; i += 2)
                Assert.True(task.AddInterval(bounds[i], bounds[i + 1]));
            return task;
        }

        [Fact]
        public void DurationsClipIntervalsToTheDayAndTheWindow()
        {
            DateTime day = new DateTime(2020, 3, 10);
            // 22:00 to 02:00 the next day, then 10:00 to 11:00 that day; later, two nights and the day between.
            WorkTask task = TaskWith(day.AddHours(22), day.AddHours(26), day.AddHours(34), day.AddHours(35),
                day.AddDays(10).AddHours(22), day.AddDays(12).AddHours(2));

            // The intervals are 22:00 to 02:00 (4 h), 10:00 to 11:00 the next day (1 h), and 22:00
            // on day 10 to 02:00 on day 12 (28 h). The first day keeps 22:00 to 24:00, the next
            // day keeps 00:00 to 02:00 plus the hour, and day 11 lies wholly inside the last
            // interval.
            Assert.Equal(TimeSpan.FromHours(2), task.GetDailyDuration(day.AddHours(12)));
            Assert.Equal(TimeSpan.FromHours(3), task.GetDailyDuration(day.AddDays(1).AddHours(12)));
            Assert.Equal(TimeSpan.Zero, task.GetDailyDuration(day.AddDays(2)));
            Assert.Equal(TimeSpan.FromHours(24), task.GetDailyDuration(day.AddDays(11).AddHours(12)));

            // The window clips the same way: 20:00 to 23:00 keeps one hour of the first interval,
            // and 00:30 to 10:00 keeps 00:30 to 02:00, since the interval starting at the window's
            // end adds nothing.
            Assert.Equal(TimeSpan.FromHours(1), task.GetTimeIntervalDuration(day.AddHours(20), day.AddHours(23)));
            Assert.Equal(TimeSpan.FromHours(2), task.GetTimeIntervalDuration(day.AddHours(23), day.AddHours(25)));
            Assert.Equal(TimeSpan.FromHours(1.5), task.GetTimeIntervalDuration(day.AddHours(24.5), day.AddHours(34)));
            Assert.Equal(TimeSpan.FromHours(5), task.GetTimeIntervalDuration(day, day.AddDays(2)));

            // Five hours over four days, two of which have time.
            Assert.Equal(TimeSpan.FromHours(2.5), task.GetAveragePerDayDurationForInterval(day.AddDays(-1), day.AddDays(2)));
            Assert.Equal("02:30:00", task.GetAveragePerDayDurationForIntervalAsString(day.AddDays(-1), day.AddDays(2)));
            // With no day holding any time the average is zero, not a division by zero days.
            Assert.Equal(TimeSpan.Zero, task.GetAveragePerDayDurationForInterval(day.AddDays(5), day.AddDays(6)));
        }

        [Fact]
        public void AddIntervalKeepsStartOrderAndRefusesOverlaps()
        {
            DateTime day = new DateTime(2020, 3, 10);
            WorkTask task = TaskWith(day.AddHours(10), day.AddHours(11), day.AddHours(13), day.AddHours(14));

            Assert.True(task.AddInterval(day.AddHours(11.5), day.AddHours(12.5)));
            Assert.Equal(new[] { 10.0, 11.5, 13.0 }, task.TimeIntervals.Select(w => (w.StartTime - day).TotalHours));

            // All three are refused: the first lies partly inside 10:00 to 11:00, the second
            // starts exactly at its stop and the third ends exactly at its start, so touching ends
            // count as overlap.
            Assert.False(task.AddInterval(day.AddHours(10.5), day.AddHours(11.25)));
            Assert.False(task.AddInterval(day.AddHours(11), day.AddHours(11.25)));
            Assert.False(task.AddInterval(day.AddHours(9), day.AddHours(10)));
            Assert.Equal(3, task.TimeIntervals.Count);

            // The earliest interval gives the task's start.
            Assert.Equal(day.AddHours(10), task.StartTime);
            Assert.True(task.AddInterval(day.AddHours(8), day.AddHours(9)));
            Assert.Equal(day.AddHours(8), task.StartTime);

            // Start opens an interval of its own; while it runs, even a later interval is refused,
            // and the count of 5 is the four added intervals plus the open one.
            task.Start();
            Assert.False(task.AddInterval(DateTime.Now.AddHours(1), DateTime.Now.AddHours(2)));
            Assert.Equal(5, task.TimeIntervals.Count);
        }
    }
}
