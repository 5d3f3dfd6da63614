using System;
using System.Data;

namespace WorkClock
{
	/// <summary>
	/// One row of the time_intervals table. Setting StartTime or StopTime writes the row, so the
	/// next SaveDataBase stores it.
	/// </summary>
	public class WorkTimeInterval
	{
		private DataRow _row;
		private DateTime _startTime;
		private DateTime _stopTime;

		public DateTime StartTime
		{
			get { return _startTime; }
			set
			{
				_startTime = value;
				_row["time_interval_start_date"] = value;
			}
		}

		public DateTime StopTime
		{
			get { return _stopTime; }
			set
			{
				_stopTime = value;
				_row["time_interval_end_date"] = value;
			}
		}

		//This constructor adds a new interval row for the task
		public WorkTimeInterval(DataSet database, int taskId)
		{
			DataTable table = database.Tables["time_intervals"];
			_row = table.NewRow();
			_row["time_interval_task_id"] = taskId;
			table.Rows.Add(_row);
		}

		//This constructor is for an interval row found in the database
		public WorkTimeInterval(int id, DateTime startTime, DateTime stopTime, int taskId, DataSet database)
		{
			foreach (DataRow d in database.Tables["time_intervals"].Rows)
			{
				if (Convert.ToInt32(d["time_interval_id"]) == id)
				{
					_row = d;
					break;
				}
			}
			_startTime = startTime;
			_stopTime = stopTime;
		}

		public TimeSpan Duration()
		{
			return GetWorkTimeDuration(_startTime, _stopTime);
		}

		public static TimeSpan GetWorkTimeDuration(DateTime startTime, DateTime endTime)
		{
			return endTime - startTime;
		}

		public void RemoveFromDatabase()
		{
			_row.Table.Rows.Remove(_row);
		}
	}
}
