/*
 * Keeps a username and numeric id set at construction; only the name is exposed, read-only.
 */
namespace WorkClock
{
    //This class holds user info
    public class WorkUser
    {
        private string _username = "";
        public string Username
        {
            get { return _username; }
        }
        private int _userid = -1;

        /// <summary>
        /// Both arguments are stored unchecked, replacing the field defaults.
        /// </summary>
        public WorkUser(string username, int userId)
        {
            _userid = userId;
            _username = username;
        }

    }
}
