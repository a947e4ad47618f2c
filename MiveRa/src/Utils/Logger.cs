/*
 * Writes timestamped text lines to one log file per category. Loggers are kept in a static table,
 * so every GetLogger call with the same category returns the same instance. The file is
 * <application base directory><category>.log, opened for appending. Each Log call locks the
 * instance, writes the line and any exception details, then flushes. CloseAll closes every cached
 * logger and empties the table, so a later GetLogger opens the file again.
 */
namespace MiveRa.Utils {
	using System;
	using System.Collections;
	using System.IO;
	using System.Text;

	public class Logger {
		private static Hashtable _hash = new Hashtable();

		public static Logger GetLogger(string category) {
			Logger logger = null;
			// The lookup and the insert run under one lock, so two threads asking for a new
			// category cannot both create it.
			lock (_hash) {
				logger = (Logger)_hash[category];
				if (logger == null) {
					logger = new Logger();
					logger.Init(System.AppDomain.CurrentDomain.BaseDirectory + category + ".log", false);
					_hash.Add(category, logger);
				}
			}
			return logger;
		}

		StreamWriter _sw;

		private void Init(FileStream fs) {
			_sw = new StreamWriter(new BufferedStream(fs));
		}

		private void Init(string strLogFileName, bool bOverride) {
			FileStream fs = new FileStream(strLogFileName, bOverride ? FileMode.Create : FileMode.Append,
				FileAccess.Write);
			_sw = new StreamWriter(new BufferedStream(fs));
		}

		/// <summary>
		/// Replaces the writer with one on the given file, truncating that file.
		/// </summary>
		public void Init(string strLogFileName) {
			FileStream fs = new FileStream(strLogFileName, FileMode.Create, FileAccess.Write);
			_sw = new StreamWriter(new BufferedStream(fs));
		}

		public void Log(LogLevel level, string strMsg) {
			// Locking the instance keeps a message and its exception lines together when threads
			// share a logger.
			lock (this) {
				this._Log(level, strMsg);
				this._sw.Flush();
			}
		}

		public void Log(LogLevel level, string strMsg, Exception e) {
			lock (this) {
				_Log(level, strMsg);
				_LogException(e);
				this._sw.Flush();
			}
		}

		public void Trace(string strMsg) {
			Log(LogLevel.TRACE, strMsg);
		}

		public void Trace(string strMsg, Exception e) {
			Log(LogLevel.TRACE, strMsg, e);
		}

		public void Debug(string strMsg) {
			Log(LogLevel.DEBUG, strMsg);
		}

		public void Debug(string strMsg, Exception e) {
			Log(LogLevel.DEBUG, strMsg, e);
		}

		public void Info(string strMsg) {
			Log(LogLevel.INFO, strMsg);
		}

		public void Info(string strMsg, Exception e) {
			Log(LogLevel.INFO, strMsg, e);
		}

		public void Warn(string strMsg) {
			Log(LogLevel.WARN, strMsg);
		}

		public void Warn(string strMsg, Exception e) {
			Log(LogLevel.WARN, strMsg, e);
		}

		public void Error(string strMsg) {
			Log(LogLevel.ERROR, strMsg);
		}

		public void Error(string strMsg, Exception e) {
			Log(LogLevel.ERROR, strMsg, e);
		}

		public void Fatal(string strMsg) {
			Log(LogLevel.FATAL, strMsg);
		}

		public void Fatal(string strMsg, Exception e) {
			Log(LogLevel.FATAL, strMsg, e);
		}

		/// <summary>
		/// Writes the message, source and stack trace as separate timestamped lines. Of the inner
		/// exceptions, only the first one's message is recorded. Failures go to standard error
		/// instead of propagating.
		/// </summary>
		void _LogException(Exception e) {
			try {
				_Log(e.Message);
				_Log(e.Source);
				_Log(e.StackTrace);
				if (e.InnerException != null) {
					_Log(" caused by " + e.InnerException.Message);
				}
				this._sw.Flush();
			} catch (Exception ex) {
				Console.Error.WriteLine(ex.Message);
			}
		}

		public void Close() {
			try {
				this._sw.Close();
			} catch (Exception ex) {
				Console.Error.WriteLine(ex.Message);
			}
		}

		public static void CloseAll() {
			lock (_hash) {
				foreach (object o in _hash.Values) {
					if (o != null) {
						((Logger)o).Close();
					}
				}
				_hash.Clear();
			}
		}

		/// <summary>
		/// Each line has the form &lt;DateTime.Now.ToString()&gt;: [LEVEL] message. Write errors
		/// are caught here and printed to standard error.
		/// </summary>
		private void _Log(LogLevel level, string strMsg) {
			try {
				DateTime dt = DateTime.Now;

				StringBuilder sb = new StringBuilder();
				sb.Append(dt.ToString());
				sb.Append(": [");
				sb.Append(level.ToString());
				sb.Append("] ");
				sb.Append(strMsg);

				_sw.WriteLine(sb.ToString());
			} catch (Exception ex) {
				Console.Error.WriteLine(ex.Message);
			}
		}

		void _Log(string strMsg) {
			try {
				DateTime dt = DateTime.Now;
				StringBuilder sb = new StringBuilder();
				sb.Append(dt.ToString());
				sb.Append(": ");
				sb.Append(strMsg);

				this._sw.WriteLine(sb.ToString());
			} catch (Exception ex) {
				Console.Error.WriteLine(ex.Message);
			}
		}
	}
}
