using System.Collections.Generic;

namespace WorkClock
{
	/// <summary>
	/// The tasks WorkManager keeps for the loaded user, in the order they were added.
	/// </summary>
	public class WorkTaskCollection : List<WorkTask>
	{
	}
}
