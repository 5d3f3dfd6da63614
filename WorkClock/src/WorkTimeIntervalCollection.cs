using System.Collections.Generic;

namespace WorkClock
{
	/// <summary>
	/// A task's time intervals. The callers insert each one at its place, so the list stays in
	/// start order.
	/// </summary>
	public class WorkTimeIntervalCollection : List<WorkTimeInterval>
	{
		/// <summary>
		/// Removes every interval's row from the data set, then empties the list.
		/// </summary>
		public void ClearAll()
		{
			foreach (WorkTimeInterval w in this)
				w.RemoveFromDatabase();
			Clear();
		}
	}
}
