/*
 * Keeps a DataSet shaped by TasksDBSchema.xsd from the startup folder, plus one user, that user's
 * tasks and a current task. The constructor starts an empty set holding only the new user's row.
 * OpenDataBase replaces the whole set from an XML file, reloads the user's tasks and makes the
 * first one current. SaveDataBase writes the set back as XML.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace WorkClock
{
	/**
	 * All access to database resources should go through this class.
	 */

	public class WorkManager
	{
		private string _username = "";
		private string _dbFilename = "";
		private WorkTaskCollection _tasks;
		/// <summary>
		/// Stays null until a file holding a task for the user is opened, or a caller sets it.
		/// </summary>
		private WorkTask _currentWorkTask = null;
		private DataSet _database;


		public string	Username { get { return _username; } }
		public string	DBFileName { get {return _dbFilename; } }
		public WorkTaskCollection	WorkTasks { get { return _tasks; } }
		public WorkTask	CurrentWorkTask { get { return _currentWorkTask; }
		                                  set { _currentWorkTask = value; } }
 
		public WorkManager(string username)
		{
			// Create database from schema file
			_database = new DataSet();
			// The users and work_tasks tables that every method reads by name come from this
			// schema.
			_database.ReadXmlSchema(Application.StartupPath + "\\TasksDBSchema.xsd");
			AddNewUser(username);
			_username = username;
			_tasks = new WorkTaskCollection();
			_currentWorkTask = null;
		}


		private int GetUserId(string username)
		{
			// Linear scan that returns the first matching row's user_id, or -1 if no row matches.
			foreach (DataRow dr in _database.Tables["users"].Rows) {
				string user = Convert.ToString(dr["user_username"]);
				if (username == user) {
					return Convert.ToInt32(dr["user_id"]);
				}
			}

			return -1;
		}

		public WorkTask CreateNewWorkTask(string taskname, string description)
		{
			// A user missing from the users table gives the task a user id of -1.
			WorkTask task = new WorkTask(taskname, description, 
										 _database,
										 GetUserId(_username));
			return task;
		}


		public void OpenDataBase(string filename, string username)
		{
			_dbFilename = filename;
			_username = username;

			_database = new DataSet();
			_database.ReadXmlSchema(Application.StartupPath + "\\TasksDBSchema.xsd");
			// The file is read into a fresh set, so the constructor's user row and any earlier
			// tasks are dropped, and an unknown username is not added.
			_database.ReadXml(_dbFilename);

			_tasks = new WorkTaskCollection();
			// A file with no task for the user leaves no current task.
			_currentWorkTask = null;

			int userid = GetUserId(_username);
			if (userid != -1) {
				// Load all the worktasks for this user.
				// create a WorkTask for each record in the worktasks table.
				// where work_task_user_id is the userid we have.
				foreach (DataRow dr in _database.Tables["work_tasks"].Rows) {
					int id = Convert.ToInt32(dr["work_task_id"]);
					int user = Convert.ToInt32(dr["work_task_user_id"]);
					string name = Convert.ToString(dr["work_task_name"]);
					string description = Convert.ToString(dr["work_task_description"]);
				
					// Only load if belonging to current user
					if (user == userid) {
						WorkTask tmp = new WorkTask(name, description, id, user,
													_database);
						_tasks.Add(tmp);
					}
				}
				
				if (_tasks.Count > 0)
					_currentWorkTask = _tasks[0];
			}
		}

		public void	SaveDataBase(string filename)
		{
			// Writes every table, so other users' rows are saved too.
			_database.WriteXml(filename);
			_dbFilename = filename;
		}


		public void	SaveDataBase()
		{
			// Reuses the name from the last open or save.
			SaveDataBase(_dbFilename);
		}


		private bool UserExists(string username)
		{
			bool result = false;
			DataRowCollection userRows = _database.Tables["users"].Rows;

			if (userRows.Count > 0) {
				foreach (DataRow dr in userRows) {
					string user = Convert.ToString(dr["user_username"]);
					if (username == user) {
						result = true;
						break;
					}				
				}
			}
			return result;
		}


		public void AddNewUser(string username)
		{
			// The constructor calls this on a set that holds only the schema, so it cannot throw
			// there.
			if (UserExists(username))
				throw new Exception("User exists!");
			DataRow dr = _database.Tables["users"].NewRow();
			dr["user_username"] = username;
			_database.Tables["users"].Rows.Add(dr);
		}

	    public WorkTask GetWorkTaskForName(string name) {
	    	// Returns the first task with exactly that name, or null.
	    	foreach (WorkTask task in _tasks) {
	    		if (task.Name == name)
	    			return task;
	    	}
	    	return null;
	    }
	    
	}
}
