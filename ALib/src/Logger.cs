/*
 * Appends messages to a file, one timestamped line per Print call, reopening the file each time.
 */
using System;
using System.IO;

namespace ALib
{
    public class Logger
    {
        string _filename;

        public Logger(string filename)
        {
            _filename = filename;
        }

        public void Print(string s)
        {
            StreamWriter sW = File.AppendText(_filename);
            DateTime now = DateTime.Now;
            // Prefix is day/month plus the culture-dependent short time.
            sW.WriteLine(now.ToString("dd/MM") + "  " + now.ToShortTimeString() +":  " + s);
            sW.Close();
        }
    }
}
