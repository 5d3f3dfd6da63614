/*
 * Keeps the program's preferences as key=value text lines in one file and serves them through
 * typed properties. The constructor either loads an existing file, or first writes a file filled
 * with the built-in defaults and then loads it back. All values live as strings in one Hashtable.
 * Each getter looks up its key and converts the text with Convert, and each setter stores the
 * value's ToString() text and then rewrites the whole file at once. Defaults are applied only when
 * the file is created; they are not merged into a file that already exists.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;

namespace WorkClock
{	
	public class SettingsManager
	{
		/// <summary>
		/// Each setting is a pair of constants: the key written to the file, and the default that
		/// only CreateSettingsFile uses. A new setting needs both constants, a property and a
		/// SetValue line in CreateSettingsFile.
		/// </summary>
		private const string _askToStopBeforeClosing = "AskToStopBeforeClosing";
		private const bool _askToStopBeforeClosing_Value = true;
		
		private const string _allowOneRunningTask = "AllowOneRunningTask";
		private const bool _allowOneRunningTask_Value = false;
		
		private const string _windowLocationX = "WindowLocationX";
		private const int _windowLocationX_Value = 100;
		
		private const string _windowLocationY = "WindowLocationY";
		private const int _windowLocationY_Value = 100;
		
		private const string _windowSize = "WindowSize";
		/// <summary>
		/// Stored and returned as plain text, with no parsing.
		/// </summary>
		private const string _windowSize_Value = "Normal";
		
		private const string _idleAlarmTimeFile = "IdleAlarmTimeFile";
		private const string _idleAlarmTimeFile_Value = "";
		
		private const string _idleAlarmTime = "IdleAlarmTime";
		/// <summary>
		/// Stored as its decimal text, "300000", like every numeric default here.
		/// </summary>
		private const int _idleAlarmTime_Value = 300000;
		
		private const string _idleAlarmTimeEnabled = "IdleAlarmTimeEnabled";
		private const bool _idleAlarmTimeEnabled_Value = false;

		private const string _defaultDBFilename = "DefaultDBFilename";
		private const string _defaultDBFilename_Value ="";
		
		/// <summary>
		/// The file holds the key's text, not the constant's name, so an existing file must spell
		/// it exactly "DefaultDBUsername". Hashtable string keys compare case-sensitively.
		/// </summary>
		private const string _defaultDBUserName = "DefaultDBUsername";
		private const string _defaultDBUserName_Value = "default";

		/// <summary>
		/// Each color is kept as three separate channel keys. The window defaults are the triples
		/// 198,210,162 for started and 236,233,216 for stopped, and black for both text colors.
		/// </summary>
		private const string _startedBackgroundColorRed		= "StartedBackgroundColorRed";
		private const int _startedBackgroundColorRed_Value	= 198;

		private const string _startedBackgroundColorGreen		= "StartedBackgroundColorGreen";
		private const int _startedBackgroundColorGreen_Value	= 210;

		private const string _startedBackgroundColorBlue		= "StartedBackgroundColorBlue";
		private const int _startedBackgroundColorBlue_Value 	= 162;

		private const string _stoppedBackgroundColorRed		= "StoppedBackgroundColorRed";
		private const int _stoppedBackgroundColorRed_Value	= 236;
		
		private const string _stoppedBackgroundColorGreen	= "StoppedBackgroundColorGreen";
		private const int _stoppedBackgroundColorGreen_Value= 233;
		
		private const string _stoppedBackgroundColorBlue	= "StoppedBackgroundColorBlue";
		private const int _stoppedBackgroundColorBlue_Value	= 216;

		private const string _startedTextColorRed			= "StartedTextColorRed";
		private const int _startedTextColorRed_Value		= 0;
		
		private const string _startedTextColorGreen			= "StartedTextColorGreen";
		private const int _startedTextColorGreen_Value		= 0;
		
		private const string _startedTextColorBlue			= "StartedTextColorBlue";
		private const int _startedTextColorBlue_Value		= 0;
		
		private const string _stoppedTextColorRed			= "StoppedTextColorRed";
		private const int _stoppedTextColorRed_Value		= 0;

		private const string _stoppedTextColorGreen			= "StoppedTextColorGreen";
		private const int _stoppedTextColorGreen_Value		= 0;
		
		private const string _stoppedTextColorBlue			= "StoppedTextColorBlue";
		private const int _stoppedTextColorBlue_Value		= 0;

		/// <summary>
		/// The task color defaults repeat the window color defaults channel for channel, but they
		/// are separate keys, so once set they can differ.
		/// </summary>
		private const string _startedTaskBackgroundColorRed		= "StartedTaskBackgroundColorRed";
		private const int _startedTaskBackgroundColorRed_Value	= 198;

		private const string _startedTaskBackgroundColorGreen	= "StartedTaskBackgroundColorGreen";
		private const int _startedTaskBackgroundColorGreen_Value= 210;

		private const string _startedTaskBackgroundColorBlue	= "StartedTaskBackgroundColorBlue";
		private const int _startedTaskBackgroundColorBlue_Value	= 162;

		private const string _stoppedTaskBackgroundColorRed		= "StoppedTaskBackgroundColorRed";
		private const int _stoppedTaskBackgroundColorRed_Value	= 236;
		
		private const string _stoppedTaskBackgroundColorGreen	= "StoppedTaskBackgroundColorGreen";
		private const int _stoppedTaskBackgroundColorGreen_Value= 233;
		
		private const string _stoppedTaskBackgroundColorBlue	= "StoppedTaskBackgroundColorBlue";
		private const int _stoppedTaskBackgroundColorBlue_Value	= 216;

		private const string _startedTaskTextColorRed			= "StartedTaskTextColorRed";
		private const int _startedTaskTextColorRed_Value		= 0;
		
		private const string _startedTaskTextColorGreen			= "StartedTaskTextColorGreen";
		private const int _startedTaskTextColorGreen_Value		= 0;
		
		private const string _startedTaskTextColorBlue			= "StartedTaskTextColorBlue";
		private const int _startedTaskTextColorBlue_Value		= 0;
		
		private const string _stoppedTaskTextColorRed			= "StoppedTaskTextColorRed";
		private const int _stoppedTaskTextColorRed_Value		= 0;

		private const string _stoppedTaskTextColorGreen			= "StoppedTaskTextColorGreen";
		private const int _stoppedTaskTextColorGreen_Value		= 0;
		
		private const string _stoppedTaskTextColorBlue			= "StoppedTaskTextColorBlue";
		private const int _stoppedTaskTextColorBlue_Value		= 0;

		private const string _opacityFocused				= "OpacityFocused";
		private const double _opacityFocused_Value			= 1.0;

		private const string _opacityUnfocused				= "OpacityUnfocused";
		private const double _opacityUnfocused_Value		= .5;
		
		/// <summary>
		/// Path given to the constructor; OpenSettings, SaveSettings and CreateSettingsFile all use
		/// it, so reads and writes always target the same file.
		/// </summary>
		private string _filename;
		/// <summary>
		/// Table of string keys to string values that every property reads and writes through.
		/// OpenSettings and CreateSettingsFile replace it with a new table instead of clearing it.
		/// </summary>
		private Hashtable _settings;

		/// <summary>
		/// Each setter updates the table and then rewrites the whole file. Setting several
		/// properties in a row therefore writes the file once per property; changing one RGB color,
		/// for example, writes it three times.
		/// </summary>
		public bool AskToStopBeforeClosing{
			// bool.ToString() writes "True" or "False", and Convert.ToBoolean reads these back
			// without regard to case. Other text, such as "yes", throws FormatException, and a
			// missing key reads as false.
			get{ return Convert.ToBoolean(GetValue(_askToStopBeforeClosing)); }
			set{ 
				SetValue(_askToStopBeforeClosing, value.ToString()); 
				SaveSettings();
			}
		}

		public bool AllowOneRunningTask{
			get{ return Convert.ToBoolean(GetValue(_allowOneRunningTask)); }
			set{ 
				SetValue(_allowOneRunningTask, value.ToString()); 
				SaveSettings();
			}
		}

		/// <summary>
		/// Convert.ToInt32 throws FormatException for non-numeric text in the file. It returns 0
		/// when the key is missing, because GetValue then yields null.
		/// </summary>
		public int WindowLocationX{
			get{ return Convert.ToInt32(GetValue(_windowLocationX)); }
			set{ 
				SetValue(_windowLocationX, value.ToString()); 
				SaveSettings();
			}
		}
		public int WindowLocationY{
			get{ return Convert.ToInt32(GetValue(_windowLocationY)); }
			set{ 
				SetValue(_windowLocationY, value.ToString()); 
				SaveSettings();
			}
		}

		/// <summary>
		/// String settings pass through with no conversion, and a missing key returns null. A value
		/// that contains a line break would split into separate lines when the file is next loaded.
		/// </summary>
		public string WindowSize{
			get{ return GetValue(_windowSize); }
			set{ 
				SetValue(_windowSize, value); 
				SaveSettings();
			}
		}
		
		public string IdleAlarmTimeFile{
			get{ return GetValue(_idleAlarmTimeFile); }
			set{ 
				SetValue(_idleAlarmTimeFile, value); 
				SaveSettings();
			}
		}

		public int IdleAlarmTime{
			get{ return Convert.ToInt32(GetValue(_idleAlarmTime)); }
			set{ 
				SetValue(_idleAlarmTime, value.ToString()); 
				SaveSettings();
			}
		}

		public bool IdleAlarmTimeEnabled{
			get{ return Convert.ToBoolean(GetValue(_idleAlarmTimeEnabled)); }
			set{ 
				SetValue(_idleAlarmTimeEnabled, value.ToString()); 
				SaveSettings();
			}
		}

		public string DefaultDBFilename{
			get{ return GetValue(_defaultDBFilename); }
			set{ 
				SetValue(_defaultDBFilename, value); 
				SaveSettings();
			}
		}

		public string DefaultDBUserName	{
			get{ return GetValue(_defaultDBUserName); }
			set{ 
				SetValue(_defaultDBUserName, value); 
				SaveSettings();
			}
		}

		public int StartedBackgroundColorRed{
			get{ return Convert.ToInt32(GetValue(_startedBackgroundColorRed));}
			set{ 
				SetValue(_startedBackgroundColorRed, value.ToString()); 
				SaveSettings();
			}
		}

		public int StartedBackgroundColorGreen{
			get{ return Convert.ToInt32(GetValue(_startedBackgroundColorGreen)); }
			set{ 
				SetValue(_startedBackgroundColorGreen, value.ToString()); 
				SaveSettings();
			}
		}

		public int StartedBackgroundColorBlue{
			get{ return Convert.ToInt32(GetValue(_startedBackgroundColorBlue)); }
			set{ 
				SetValue(_startedBackgroundColorBlue, value.ToString()); 
				SaveSettings();
			}
		}

		public int StoppedBackgroundColorRed{
			get{ return Convert.ToInt32(GetValue(_stoppedBackgroundColorRed)); }
			set{ 
				SetValue(_stoppedBackgroundColorRed, value.ToString()); 
				SaveSettings();
			}
		}
		public int StoppedBackgroundColorGreen{
			get{ return Convert.ToInt32(GetValue(_stoppedBackgroundColorGreen)); }
			set{ 
				SetValue(_stoppedBackgroundColorGreen, value.ToString()); 
				SaveSettings();
			}
		}
		public int StoppedBackgroundColorBlue{
			get{ return Convert.ToInt32(GetValue(_stoppedBackgroundColorBlue)); }
			set{ 
				SetValue(_stoppedBackgroundColorBlue, value.ToString()); 
				SaveSettings();
			}
		}

		public int StartedTextColorRed{
			get{ return Convert.ToInt32(GetValue(_startedTextColorRed)); }
			set{ 
				SetValue(_startedTextColorRed, value.ToString()); 
				SaveSettings();
			}
		}
		public int StartedTextColorGreen{
			get{ return Convert.ToInt32(GetValue(_startedTextColorGreen)); }
			set{ 
				SetValue(_startedTextColorGreen, value.ToString()); 
				SaveSettings();
			}
		}
		public int StartedTextColorBlue{
			get{ return Convert.ToInt32(GetValue(_startedTextColorBlue)); }
			set{ 
				SetValue(_startedTextColorBlue, value.ToString()); 
				SaveSettings();
			}
		}

		public int StoppedTextColorRed{
			get{ return Convert.ToInt32(GetValue(_stoppedTextColorRed)); }
			set{ 
				SetValue(_stoppedTextColorRed, value.ToString()); 
				SaveSettings();
			}
		}
		public int StoppedTextColorGreen{
			get{ return Convert.ToInt32(GetValue(_stoppedTextColorGreen)); }
			set{ 
				SetValue(_stoppedTextColorGreen, value.ToString()); 
				SaveSettings();
			}
		}
		public int StoppedTextColorBlue{
			get{ return Convert.ToInt32(GetValue(_stoppedTextColorBlue)); }
			set{ 
				SetValue(_stoppedTextColorBlue, value.ToString()); 
				SaveSettings();
			}
		}
		
		public int StartedTaskBackgroundColorRed{
			get{ return Convert.ToInt32(GetValue(_startedTaskBackgroundColorRed));}
			set{ 
				SetValue(_startedTaskBackgroundColorRed, value.ToString()); 
				SaveSettings();
			}
		}

		public int StartedTaskBackgroundColorGreen{
			get{ return Convert.ToInt32(GetValue(_startedTaskBackgroundColorGreen)); }
			set{ 
				SetValue(_startedTaskBackgroundColorGreen, value.ToString()); 
				SaveSettings();
			}
		}

		public int StartedTaskBackgroundColorBlue{
			get{ return Convert.ToInt32(GetValue(_startedTaskBackgroundColorBlue)); }
			set{ 
				SetValue(_startedTaskBackgroundColorBlue, value.ToString()); 
				SaveSettings();
			}
		}

		public int StoppedTaskBackgroundColorRed{
			get{ return Convert.ToInt32(GetValue(_stoppedTaskBackgroundColorRed)); }
			set{ 
				SetValue(_stoppedTaskBackgroundColorRed, value.ToString()); 
				SaveSettings();
			}
		}
		public int StoppedTaskBackgroundColorGreen{
			get{ return Convert.ToInt32(GetValue(_stoppedTaskBackgroundColorGreen)); }
			set{ 
				SetValue(_stoppedTaskBackgroundColorGreen, value.ToString()); 
				SaveSettings();
			}
		}
		public int StoppedTaskBackgroundColorBlue{
			get{ return Convert.ToInt32(GetValue(_stoppedTaskBackgroundColorBlue)); }
			set{ 
				SetValue(_stoppedTaskBackgroundColorBlue, value.ToString()); 
				SaveSettings();
			}
		}

		public int StartedTaskTextColorRed{
			get{ return Convert.ToInt32(GetValue(_startedTaskTextColorRed)); }
			set{ 
				SetValue(_startedTaskTextColorRed, value.ToString()); 
				SaveSettings();
			}
		}
		public int StartedTaskTextColorGreen{
			get{ return Convert.ToInt32(GetValue(_startedTaskTextColorGreen)); }
			set{ 
				SetValue(_startedTaskTextColorGreen, value.ToString()); 
				SaveSettings();
			}
		}
		public int StartedTaskTextColorBlue{
			get{ return Convert.ToInt32(GetValue(_startedTaskTextColorBlue)); }
			set{ 
				SetValue(_startedTaskTextColorBlue, value.ToString()); 
				SaveSettings();
			}
		}

		public int StoppedTaskTextColorRed{
			get{ return Convert.ToInt32(GetValue(_stoppedTaskTextColorRed)); }
			set{ 
				SetValue(_stoppedTaskTextColorRed, value.ToString()); 
				SaveSettings();
			}
		}
		public int StoppedTaskTextColorGreen{
			get{ return Convert.ToInt32(GetValue(_stoppedTaskTextColorGreen)); }
			set{ 
				SetValue(_stoppedTaskTextColorGreen, value.ToString()); 
				SaveSettings();
			}
		}
		public int StoppedTaskTextColorBlue{
			get{ return Convert.ToInt32(GetValue(_stoppedTaskTextColorBlue)); }
			set{ 
				SetValue(_stoppedTaskTextColorBlue, value.ToString()); 
				SaveSettings();
			}
		}

		/// <summary>
		/// A missing key reads as 0.0, and text that cannot be parsed in the current culture throws
		/// FormatException.
		/// </summary>
		public double OpacityFocused{
			get{ return Convert.ToDouble(GetValue(_opacityFocused)); }
			set{ 
				SetValue(_opacityFocused, value.ToString()); 
				SaveSettings();
			}
		}

		public double OpacityUnfocused{
			get{ return Convert.ToDouble(GetValue(_opacityUnfocused)); }
			set{ 
				SetValue(_opacityUnfocused, value.ToString()); 
				SaveSettings();
			}
		}
				
		/// <summary>
		/// The Hashtable indexer returns null for a missing key instead of throwing. Callers
		/// therefore receive null, which the Convert methods turn into false, 0 or 0.0.
		/// </summary>
		private string GetValue(string fieldname){
			return (string)this._settings[fieldname];
		}

		/// <summary>
		/// Adds a new key or overwrites an existing one, so the last write for a key wins. When
		/// OpenSettings loads a file with two "WindowSize=" lines, the table ends up with the value
		/// from the later line.
		/// </summary>
		private void SetValue(string fieldName, string fieldValue){
			if(_settings.ContainsKey(fieldName))
				_settings[fieldName]=fieldValue;
			else
				_settings.Add(fieldName, fieldValue);
		}
		
		/// <summary>
		/// Leaves the table loaded from disk, first creating the file with defaults when none
		/// exists.
		/// </summary>
		public SettingsManager(string filename)
		{
			_filename=filename;
						
			if(File.Exists(filename))
				OpenSettings();			
			else{
				// CreateSettingsFile already fills the table, but OpenSettings then reloads it
				// from the file just written. Both paths therefore end with the table matching
				// what is on disk.
				CreateSettingsFile();
				OpenSettings();
			}
		}

		/// <summary>
		/// Loads every key=value line into a fresh table, so no keys remain from earlier state.
		/// Only the first '=' splits a line, which keeps values that themselves contain '=' intact.
		/// A line with no '=', such as a blank one, is skipped. The file is closed even if a read
		/// fails.
		/// </summary>
		private void OpenSettings(){
			
			_settings=new Hashtable();

			// The table is reset before the file is opened. If opening throws, _settings stays
			// empty rather than keeping any earlier values.
			TextReader tr = new StreamReader(_filename);
		
			string line="";

			try{
				while((line=tr.ReadLine())!=null){
					// For "AskToStopBeforeClosing=True" (27 characters), the '=' is at index 22.
					// The key is the first 22 characters, and the value is Substring(23, 27-1-22 =
					// 4), which is "True".
					int index=line.IndexOf('=');
					if(index<0) continue;
					// Key and value are kept exactly as they appear, with no trimming. "
					// WindowSize" with a leading space is therefore a different key from
					// "WindowSize", and its getter will not see it.
					string field=line.Substring(0,index);
					string val = line.Substring(index+1,line.Length-1-index);
					SetValue(field, val);
				}
			}
			finally{
				tr.Close();	
			}
		}

		/// <summary>
		/// Replaces the table with one entry per setting at its default value and writes it out,
		/// discarding any values held in memory.
		/// </summary>
		private void CreateSettingsFile(){
			_settings=new Hashtable();

			SetValue(_askToStopBeforeClosing				, _askToStopBeforeClosing_Value.ToString());			
			SetValue(_allowOneRunningTask					, _allowOneRunningTask_Value.ToString());			
			SetValue(_windowLocationX						, _windowLocationX_Value.ToString());			
			SetValue(_windowLocationY						, _windowLocationY_Value.ToString());			
			SetValue(_windowSize							, _windowSize_Value);			
			SetValue(_idleAlarmTimeFile						, _idleAlarmTimeFile_Value);			
			SetValue(_idleAlarmTime							, _idleAlarmTime_Value.ToString());
			SetValue(_idleAlarmTimeEnabled					, _idleAlarmTimeEnabled_Value.ToString());
			SetValue(_defaultDBFilename						, _defaultDBFilename_Value);
			SetValue(_defaultDBUserName						, _defaultDBUserName_Value);
			
			SetValue(_startedBackgroundColorRed				, _startedBackgroundColorRed_Value.ToString());		
			SetValue(_startedBackgroundColorGreen			, _startedBackgroundColorGreen_Value.ToString());		
			SetValue(_startedBackgroundColorBlue			, _startedBackgroundColorBlue_Value.ToString());		

			SetValue(_stoppedBackgroundColorRed				, _stoppedBackgroundColorRed_Value.ToString());		
			SetValue(_stoppedBackgroundColorGreen			, _stoppedBackgroundColorGreen_Value.ToString());		
			SetValue(_stoppedBackgroundColorBlue			, _stoppedBackgroundColorBlue_Value.ToString());

			SetValue(_startedTextColorRed					, _startedTextColorRed_Value.ToString());			
			SetValue(_startedTextColorGreen					, _startedTextColorGreen_Value.ToString());			
			SetValue(_startedTextColorBlue					, _startedTextColorBlue_Value.ToString());			
			
			SetValue(_stoppedTextColorRed					, _stoppedTextColorRed_Value.ToString());			
			SetValue(_stoppedTextColorGreen					, _stoppedTextColorGreen_Value.ToString());			
			SetValue(_stoppedTextColorBlue					, _stoppedTextColorBlue_Value.ToString());			

			SetValue(_startedTaskBackgroundColorRed			, _startedTaskBackgroundColorRed_Value.ToString());		
			SetValue(_startedTaskBackgroundColorGreen		, _startedTaskBackgroundColorGreen_Value.ToString());		
			SetValue(_startedTaskBackgroundColorBlue		, _startedTaskBackgroundColorBlue_Value.ToString());		

			SetValue(_stoppedTaskBackgroundColorRed			, _stoppedTaskBackgroundColorRed_Value.ToString());		
			SetValue(_stoppedTaskBackgroundColorGreen		, _stoppedTaskBackgroundColorGreen_Value.ToString());		
			SetValue(_stoppedTaskBackgroundColorBlue		, _stoppedTaskBackgroundColorBlue_Value.ToString());

			SetValue(_startedTaskTextColorRed				, _startedTaskTextColorRed_Value.ToString());			
			SetValue(_startedTaskTextColorGreen				, _startedTaskTextColorGreen_Value.ToString());			
			SetValue(_startedTaskTextColorBlue				, _startedTaskTextColorBlue_Value.ToString());			
			
			SetValue(_stoppedTaskTextColorRed				, _stoppedTaskTextColorRed_Value.ToString());			
			SetValue(_stoppedTaskTextColorGreen				, _stoppedTaskTextColorGreen_Value.ToString());			
			SetValue(_stoppedTaskTextColorBlue				, _stoppedTaskTextColorBlue_Value.ToString());			

			SetValue(_opacityFocused						, _opacityFocused_Value.ToString());
			SetValue(_opacityUnfocused						, _opacityUnfocused_Value.ToString());
			
			// Writes the defaults so that the file exists before the constructor reopens it.
			SaveSettings();		
		}
		/// <summary>
		/// Writes the whole table as key=value lines, one per entry. A StreamWriter created on a
		/// path truncates the existing file, so keys that are not in the table disappear from disk.
		/// </summary>
		private void SaveSettings(){
			
			TextWriter tw = new StreamWriter(_filename);

			// Hashtable enumeration order is unspecified, so the order of lines in the file can
			// change between saves. Loading depends on order only for duplicate keys, and a
			// Hashtable never holds two entries with the same key.
			IDictionaryEnumerator ide = this._settings.GetEnumerator();

			while(ide.MoveNext()){
				string key = (string)ide.Key;
				string val = (string)ide.Value;
				tw.WriteLine(key + "=" + val);
			}
			tw.Close();
		
		}
	
	}
}
