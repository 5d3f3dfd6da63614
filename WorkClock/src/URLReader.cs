/*
 * Reads link targets from .url shortcut files in the executable's folder, selected by a six-letter
 * id. It can also write the buy link in the same two-line format, which the reader parses back.
 */
using System;
using System.IO;

namespace WorkClock
{
	public class URLReader
	{
		private static string _fileBUY				= "buy.url";
		private static string _fileUPGRADE			= "upgrade.url";
		private static string _fileUPDATE			= "update.url";
		private static string _fileONWEB			= "OnWeb.url";

		public URLReader()
		{
		}

		/// <summary>
		/// An unrecognised id returns null, the same result as a missing or malformed file.
		/// </summary>
		public static string GetUrl(string id)
		{
			switch(id)
			{
				case "BUYLNK":
					return ReadUrlFromFile(_fileBUY);
				case "UPGRAD":
					return ReadUrlFromFile(_fileUPGRADE);
				case "UPDATE":
					return ReadUrlFromFile(_fileUPDATE);
				case "ONWEBL":
					return ReadUrlFromFile(_fileONWEB);
			}

			return null;
		}

		public static void WriteBuyUrl(string val)
		{
			// The StreamWriter overwrites any existing file.
			TextWriter tw = new StreamWriter(System.Windows.Forms.Application.StartupPath + @"\" + _fileBUY);

			// write a line of text to the file
			tw.WriteLine("[InternetShortcut]");
			tw.WriteLine("URL=" + val);

			// close the stream
			tw.Close();

		}

		/// <summary>
		/// Any read error, including a missing file, yields null.
		/// </summary>
		private static string ReadUrlFromFile(string filename)
		{
			try
			{
				using (TextReader tr =  new StreamReader(System.Windows.Forms.Application.StartupPath + @"\" + filename))
				{
					// skip the section header line
					tr.ReadLine();
					string url = tr.ReadLine();

					// Drops the "URL=" prefix, for example "URL=x" gives "x". A second line
					// shorter than four characters throws, which the catch turns into null.
					if (url != null)
						return url.Substring(4);
				}
			}
			catch(Exception)
			{
			}

			return null;
		}
	}
}
