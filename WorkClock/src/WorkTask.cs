/*
 * Tracks the working time of one task for one user. The intervals are kept in a time-ordered
 * in-memory collection, and the task itself is mirrored in the work_tasks table of a shared
 * DataSet. The loading constructor rebuilds the intervals from time_intervals rows that carry the
 * task's id, while the other constructor adds a new task row. Start opens an interval whose stop
 * equals its start, and Stop closes it with the current time. The duration methods sum the
 * intervals, clip them to a day or a window, and treat an open interval as running until now; the
 * AsString variants format those sums as hours:minutes:seconds.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace WorkClock
{
    public class WorkTask
    {
        /// <summary>
        /// The interval that Start opened, or the open interval found while loading; Stop closes
        /// this one, so it is only meaningful while _started is true.
        /// </summary>
        private WorkTimeInterval _currentTimeInterval;
        private int _taskId;
        /// <summary>
        /// Shared DataSet holding the work_tasks and time_intervals tables; every interval created
        /// here is given the same DataSet.
        /// </summary>
        private DataSet _database;
        private int _userid;
        private string _taskName;
        private DateTime _startTime;
        private string _taskDescription;
        /// <summary>
        /// Kept in start-time order, because IntervalOverlaps only scans neighbouring pairs and the
        /// first and last entries.
        /// </summary>
        private WorkTimeIntervalCollection _timeIntervals;
        /// <summary>
        /// True between Start and Stop, or after loading a task whose stored interval is still
        /// open.
        /// </summary>
        private bool _started;

        public string Name
        {
            get
            {
                return _taskName;
            }
            set
            {
                _taskName = value;
            }
        }

        public DateTime StartTime
        {
            get
            {
                return _startTime;
            }
        }

        public string Description
        {
            get
            {
                return _taskDescription;
            }
            set
            {
                _taskDescription = value;
            }
        }

        public WorkTimeIntervalCollection TimeIntervals
        {
            get
            {
                return _timeIntervals;
            }
        }

        //POST-CONDITIONS: if this Work Task has not started (Start method
        //not called) return false
        public bool Started
        {
            get
            {
                return _started;
            }
        }

        /// <summary>
        /// Calling Start while already started does nothing, so a second click cannot open a second
        /// interval.
        /// </summary>
        public void Start()
        {
            if (!_started)
            {
                //Setup a new time interval
                _currentTimeInterval = new WorkTimeInterval(_database, _taskId);
                _currentTimeInterval.StartTime = DateTime.Now;
                //An interval whose stop time equals its start time
                //marks an interval that is still being recorded
                _currentTimeInterval.StopTime = _currentTimeInterval.StartTime;
                _timeIntervals.Add(_currentTimeInterval);
                // Only the very first interval sets the task's start time; later Start calls leave
                // it alone.
                if (_timeIntervals.Count == 1)
                    _startTime = _currentTimeInterval.StartTime;

                _started = true;
            }
        }

        /// <summary>
        /// Stop while not started does nothing; once stamped, the interval's stop time differs from
        /// its start, which marks it as complete for the duration methods.
        /// </summary>
        public void Stop()
        {
            if (_started)
            {
                _currentTimeInterval.StopTime = DateTime.Now;
                _started = false;
            }
        }

        /// <summary>
        /// Sums the Duration of every stored interval, the open one included, then adds the time
        /// from the open interval's start to now on top.
        /// </summary>
        public TimeSpan GetCurrentDuration()
        {
            TimeSpan duration = TimeSpan.Zero;
            foreach (WorkTimeInterval w in _timeIntervals)
            {
                duration = duration.Add(w.Duration());
            }
            if (_started)
            {
                duration = duration.Add(
                    WorkTimeInterval.GetWorkTimeDuration(
                                                        _currentTimeInterval.StartTime,
                                                        DateTime.Now));
            }
            return duration;
        }

        /// <summary>
        /// For example, 1 day, 2 hours, 5 minutes and 7 seconds gives 26:05:07; days are folded
        /// into the hour count, so hours can exceed 99 and keep all their digits.
        /// </summary>
        public string GetCurrentDurationAsString()
        {
            TimeSpan timeSpan = GetCurrentDuration();

            int totalHours = (timeSpan.Days * 24) + timeSpan.Hours;

            string hours = this.GetZeroPrefixNumberFormat(totalHours);

            string minutes = this.GetZeroPrefixNumberFormat(timeSpan.Minutes);

            string seconds = this.GetZeroPrefixNumberFormat(timeSpan.Seconds);

            return hours + ":" + minutes + ":" + seconds;
        }

        /// <summary>
        /// Pads to two digits: 7 gives 07, 42 gives 42, and zero or any negative value gives 00.
        /// </summary>
        private string GetZeroPrefixNumberFormat(int val)
        {

            string res = "00";
            if ((val > 0) && (val < 10))
                res = "0" + val.ToString();
            else if (val >= 10)
                res = val.ToString();

            return res;
        }

        /// <summary>
        /// Same hh:mm:ss layout as GetCurrentDurationAsString, applied to GetDailyDuration for the
        /// given moment.
        /// </summary>
        public string GetDailyDurationAsString(DateTime currentDate)
        {
            TimeSpan timeSpan = GetDailyDuration(currentDate);

            int totalHours = (timeSpan.Days * 24) + timeSpan.Hours;

            string hours = this.GetZeroPrefixNumberFormat(totalHours);

            string minutes = this.GetZeroPrefixNumberFormat(timeSpan.Minutes);

            string seconds = this.GetZeroPrefixNumberFormat(timeSpan.Seconds);

            return hours + ":" + minutes + ":" + seconds;
        }

        /// <summary>
        /// Same hh:mm:ss layout, applied to the time worked between the two moments.
        /// </summary>
        public string GetTimeIntervalDurationAsString(DateTime startTime, DateTime endTime)
        {
            TimeSpan timeSpan = GetTimeIntervalDuration(startTime, endTime);

            int totalHours = (timeSpan.Days * 24) + timeSpan.Hours;

            string hours = this.GetZeroPrefixNumberFormat(totalHours);

            string minutes = this.GetZeroPrefixNumberFormat(timeSpan.Minutes);

            string seconds = this.GetZeroPrefixNumberFormat(timeSpan.Seconds);

            return hours + ":" + minutes + ":" + seconds;
        }

        public string GetAveragePerDayDurationForIntervalAsString(DateTime startTime, DateTime endTime)
        {
            TimeSpan timeSpan = GetAveragePerDayDurationForInterval(startTime, endTime);

            int totalHours = (timeSpan.Days * 24) + timeSpan.Hours;

            string hours = this.GetZeroPrefixNumberFormat(totalHours);

            string minutes = this.GetZeroPrefixNumberFormat(timeSpan.Minutes);

            string seconds = this.GetZeroPrefixNumberFormat(timeSpan.Seconds);

            return hours + ":" + minutes + ":" + seconds;
        }

        /// <summary>
        /// Walks day by day from the start date to the end date, inclusive of both, and divides the
        /// total only by days that had any work. For example, 2h, 0h and 4h over three days gives
        /// 6h divided by 2, so 3h. The do-while runs at least once, so an end before the start
        /// still measures the start day.
        /// </summary>
        public TimeSpan GetAveragePerDayDurationForInterval(DateTime startTime, DateTime endTime)
        {
            DateTime iterDate = startTime.Date;
            TimeSpan timeSpan = TimeSpan.Zero;
            int dayCount = 0;
            TimeSpan iTimeSpan;
            do
            {
                iTimeSpan = GetDurationForADay(iterDate);
                if (iTimeSpan != TimeSpan.Zero)
                    dayCount++;
                timeSpan = timeSpan.Add(iTimeSpan);
                iterDate = iterDate.AddDays(1);
            } while (iterDate <= endTime.Date);

            // No worked days at all returns zero rather than dividing by zero.
            if (dayCount == 0)
                return TimeSpan.Zero;
            else
                return new TimeSpan(timeSpan.Ticks / dayCount);
        }

        /// <summary>
        /// Measures from midnight of the given day to the next midnight, so the time of day passed
        /// in is ignored.
        /// </summary>
        public  TimeSpan GetDurationForADay(DateTime day)
        {
            DateTime iterDay = new DateTime(day.Year, day.Month, day.Day, 0, 0, 0);
            return GetTimeIntervalDuration(iterDay, iterDay.AddDays(1));
        }


        /// <summary>
        /// Clips each interval to the window from startTime to endTime and adds the overlapping
        /// part. A complete interval falls into one of four cases: it straddles the window start,
        /// covers the whole window, lies inside it, or straddles the window end. An interval
        /// entirely outside the window adds nothing.
        /// </summary>
        public TimeSpan GetTimeIntervalDuration(DateTime startTime, DateTime endTime)
        {
            TimeSpan duration = TimeSpan.Zero;
            try
            {
                foreach (WorkTimeInterval w in _timeIntervals)
                {
                    //if it's a complete interval
                    if (w.StartTime != w.StopTime)
                    {
                        // The test on the window start is strict, so an interval that ends exactly
                        // at startTime adds nothing here.
                        if (w.StartTime < startTime
                            && w.StopTime > startTime && w.StopTime <= endTime)
                        {
                            duration = duration.Add(
                                        WorkTimeInterval.GetWorkTimeDuration(
                                                                startTime,
                                                                w.StopTime));
                        }
                        else if (w.StartTime < startTime && w.StopTime > endTime)
                        {
                            duration = duration.Add(
                                                    WorkTimeInterval.GetWorkTimeDuration(
                                                                startTime,
                                                                endTime));
                        }
                        else if (w.StartTime >= startTime && w.StopTime <= endTime)
                        {
                            duration = duration.Add(
                                                    WorkTimeInterval.GetWorkTimeDuration(
                                                                w.StartTime,
                                                                w.StopTime));
                        }
                        else if (w.StartTime >= startTime && w.StartTime < endTime
                            && w.StopTime > endTime)
                        {
                            duration = duration.Add(
                                                    WorkTimeInterval.GetWorkTimeDuration(
                                                                w.StartTime,
                                                                endTime));
                        }
                    }
                    else //it's an uncompleted interval
                    {
                        // An open interval has no real stop time, so the current moment stands in
                        // as its end for the same four cases.
                        DateTime timeNow = DateTime.Now;
                        if (w.StartTime < startTime
                            && timeNow > startTime && timeNow <= endTime)
                        {
                            duration = duration.Add(
                                        WorkTimeInterval.GetWorkTimeDuration(
                                                                startTime,
                                                                timeNow));
                        }
                        else if (w.StartTime < startTime && timeNow > endTime)
                        {
                            duration = duration.Add(
                                                    WorkTimeInterval.GetWorkTimeDuration(
                                                                startTime,
                                                                endTime));
                        }
                        else if (w.StartTime >= startTime && timeNow <= endTime)
                        {
                            duration = duration.Add(
                                                    WorkTimeInterval.GetWorkTimeDuration(
                                                                w.StartTime,
                                                                timeNow));
                        }
                        else if (w.StartTime >= startTime && w.StartTime < endTime
                            && timeNow > endTime)
                        {
                            duration = duration.Add(
                                                    WorkTimeInterval.GetWorkTimeDuration(
                                                                w.StartTime,
                                                                endTime));
                        }
                    }
                }
            }
            catch
            {
                // Any failure shows a message and returns whatever had been summed before it,
                // instead of propagating.
                MessageBox.Show("there was an error!");
            }
            return duration;
        }

        /// <summary>
        /// The time of day in currentDate matters only for open intervals, which are counted up to
        /// that moment; callers wanting today's running total should pass the current time.
        /// </summary>
        public TimeSpan GetDailyDuration(DateTime currentDate)
        {
            TimeSpan duration = TimeSpan.Zero;
            foreach (WorkTimeInterval w in _timeIntervals)
            {
                // A closed interval within the day counts fully. One crossing midnight counts only
                // its part inside the day, and one covering the whole day counts the whole day.
                if (w.StartTime.Date == currentDate.Date
                    && w.StopTime.Date == currentDate.Date && w.StartTime != w.StopTime)
                {
                    duration = duration.Add(w.Duration());
                }
                else if (w.StartTime.Date != currentDate.Date
                        && w.StopTime.Date == currentDate.Date)
                {
                    duration = duration.Add(WorkTimeInterval.GetWorkTimeDuration(currentDate.Date, w.StopTime));
                }
                else if (w.StartTime.Date == currentDate.Date
                        && w.StopTime.Date != currentDate.Date)
                {
                    duration = duration.Add(WorkTimeInterval.GetWorkTimeDuration(w.StartTime, currentDate.Date.AddDays(1)));
                }
                else if (w.StartTime.Date < currentDate.Date
                        && w.StopTime.Date > currentDate.Date)
                {
                    duration = duration.Add(WorkTimeInterval.GetWorkTimeDuration(currentDate.Date, currentDate.Date.AddDays(1)));
                }
                else if (w.StartTime == w.StopTime)              
                {
                    if (w.StartTime.Date < currentDate.Date)
                    {
                        // An interval still open from an earlier day counts from this day's
                        // midnight, not from its own start.
                        duration = duration.Add(WorkTimeInterval.GetWorkTimeDuration(currentDate.Date, currentDate));
                    }
                    else if (w.StartTime.Date == currentDate.Date)
                    {
                        duration = duration.Add(WorkTimeInterval.GetWorkTimeDuration(w.StartTime, currentDate));
                    }
                }
            }
            return duration;
        }

        //This constructor is for a new Task
        public WorkTask(string name, string description, DataSet database, int userid)
        {
            DataRow newTask;
            // Both constructors start with a placeholder start time that the earliest interval,
            // loaded, added or started, replaces.
            _startTime = DateTime.Parse(TimeSpan.Zero.ToString());
            _started = false;
            _taskName = name;
            _taskDescription = description;
            _database = database;
            _userid = userid;
            _timeIntervals = new WorkTimeIntervalCollection();
            // The new row is filled but not yet added, so the id read from it must already be
            // supplied by the table when the row is created, for example through an auto-increment
            // column; an empty id would make Convert.ToInt32 throw.
            newTask = _database.Tables["work_tasks"].NewRow();
            newTask["work_task_name"] = _taskName;
            newTask["work_task_description"] = _taskDescription;
            newTask["work_task_user_id"] = _userid;
            _taskId = Convert.ToInt32(newTask["work_task_id"]);
            // The row is added only after the id is read, so _taskId always matches the stored
            // row.
            _database.Tables["work_tasks"].Rows.Add(newTask);
        }

        //This constructor is for a Task found in a Database
        public WorkTask(  string name, 
                            string description, 
                            int id, 
                            int userId, 
                            DataSet database
                            )
        {
            int timeIntervalId;
            DateTime startDate;
            DateTime endDate;
            int timeIntervalTaskId;
            int insertPos;
            WorkTimeInterval timeInterval;
            _startTime = DateTime.Parse(TimeSpan.Zero.ToString());

            _started = false;
            _taskName = name;
            _taskDescription = description;
            _database = database;
            _userid = userId;
            _taskId = id;
            _timeIntervals = new WorkTimeIntervalCollection();
            // Every row of time_intervals is scanned, and only those with this task's id are kept.
            foreach (DataRow d in _database.Tables["time_intervals"].Rows)
            {
                timeIntervalId = Convert.ToInt32(d["time_interval_id"]);
                startDate = Convert.ToDateTime(d["time_interval_start_date"]);
                endDate = Convert.ToDateTime(d["time_interval_end_date"]);
                timeIntervalTaskId = Convert.ToInt32(d["time_interval_task_id"]);
                insertPos = 0;
                if (_taskId == timeIntervalTaskId)
                {
                    //make sure that the new interval does not overlapp
					if(!this.IntervalOverlaps(startDate,endDate,out insertPos))
					{
                    	timeInterval = new WorkTimeInterval(
                    	                                    timeIntervalId,
                    	                                    startDate,
                    	                                    endDate,
                    	                                    timeIntervalTaskId,
                    	                                    _database);
						
                    	// Inserting at the position found keeps the list in time order, which
                    	// IntervalOverlaps relies on.
                    	_timeIntervals.Insert(insertPos,timeInterval);
                    	// The earliest interval gives the task's start time.
                    	if (insertPos == 0)
                    	    _startTime = timeInterval.StartTime;
						//When you open a file the intervals come sorted by date
						//So when you (insert the first item) it's always with stop
						//time == start time, this is when you are recording
						//so just make the newly inserted item the current
						//time interval and make started true so that when the user
						//clicks on the record button again we stop the current time
						//interval
                    	if (timeInterval.StartTime == timeInterval.StopTime)
                    	{
                    	    _currentTimeInterval = timeInterval;
                    	    _started = true;
                    	}
					}
                }
            }
        }

        /// <summary>
        /// Leaving the loop right after the removal avoids continuing to enumerate the Rows
        /// collection it has just changed; the intervals are cleared before the task row goes.
        /// </summary>
        public void RemoveFromDatabase()
        {
            foreach (DataRow d in _database.Tables["work_tasks"].Rows)
            {
                if (Convert.ToInt32(d["work_task_id"]) == _taskId)
                {
                    _timeIntervals.ClearAll();
                    _database.Tables["work_tasks"].Rows.Remove(d);
                    break;
                }
            }
        }

        /// <summary>
        /// Only the matching data row changes; the Name and Description properties keep their
        /// current values until they are set separately.
        /// </summary>
        public void SaveTask(string taskName, string taskDesc)
        {
            foreach (DataRow d in _database.Tables["work_tasks"].Rows)
            {
                if (Convert.ToInt32(d["work_task_id"]) == _taskId)
                {
                    d["work_task_name"] = taskName;
                    d["work_task_description"] = taskDesc;
                }
            }
        }

		//assume the list is sorted
		private bool IntervalOverlaps(DateTime start, DateTime end, out int pos)
		{
			pos = 0;

            if (_timeIntervals.Count == 0)
            {
                return false;
            }
            
            // A span ending before the first interval starts goes in front, with pos left at zero.
            if (_timeIntervals[0].StartTime > end)
            {
                return false;
            }
            
            // While the last interval is still open, any span starting after that interval's start
            // is refused.
            if (_timeIntervals[_timeIntervals.Count - 1].StartTime 
                == _timeIntervals[_timeIntervals.Count - 1].StopTime
                && start > _timeIntervals[_timeIntervals.Count - 1].StartTime)
            {
                //the last interval is incomplete, insert in the middle or
                //at the beggining, return true to the calling method for error
                return true;
            }
            
			// A span starting after a completed last interval is appended at the end.
			if (_timeIntervals[_timeIntervals.Count - 1].StartTime
				!= _timeIntervals[_timeIntervals.Count - 1].StopTime
				&& start > _timeIntervals[_timeIntervals.Count - 1].StopTime)
            {
            	pos = _timeIntervals.Count;
            	return false;
			}
			
            // For example, with 9:00 to 10:00 and 12:00 to 13:00 stored, 10:30 to 11:30 fits the
            // gap at i = 0, so pos becomes 1.
            for (int i = 0; i < _timeIntervals.Count - 1; i++)
            {
                WorkTimeInterval w = _timeIntervals[i];
                WorkTimeInterval nextW = _timeIntervals[i + 1];
                if (start > w.StopTime &&
                    end < nextW.StartTime)
                {
                    pos = i + 1;
                    return false;
                }
            }
		
			// No gap was wide enough, so the span overlaps something.
			return true;
		}

		/// <summary>
		/// Returns false and changes nothing when the span overlaps; otherwise the new interval is
		/// created for this task and inserted in order.
		/// </summary>
		public bool AddInterval(DateTime startDate, DateTime endDate)
		{
			int pos=0;
			
			if(!IntervalOverlaps(startDate,endDate, out pos))
			{
				WorkTimeInterval newInterval = new WorkTimeInterval(_database,_taskId);
				newInterval.StartTime = startDate;
				newInterval.StopTime = endDate;
				_timeIntervals.Insert(pos,newInterval);
				// An interval added before all the others gives the task's start time.
				if (pos == 0)
					_startTime = startDate;
				return true;
			}
			else
				return false;
		}
    }
}
