/*
 * Mirrors Unity's log output into a file under the persistent data path, but only when logging is
 * enabled in the inspector. Awake opens the file and OnEnable hooks
 * Application.logMessageReceived. Each received message is tagged with its level and Time.time and
 * written through writeMessage, and OnDestroy writes a closing line and closes the file. The
 * public methods only forward to Debug, so their messages reach the file through the same hook.
 */
using System.IO;
using ZalveTec.Systems;
using ZalveTec.Utils;
using UnityEngine;


namespace ZalveTec.Logging {
	[CBScriptOrder(-99)]
	[DisallowMultipleComponent]
	[RequireComponent(typeof(SystemManager))]
	public class LogSystem : CBSystem {
		/// <summary>
		/// Checked at the start of each lifecycle method; when false, no file is opened and no
		/// listener is attached.
		/// </summary>
		[SerializeField]
		private bool enableLogging = false;

		private StreamWriter logFile;


		#region internal methods

		// Use this for initialization
		private void Awake( ) {
			if ( !enableLogging ) return;
			// StreamWriter given a path overwrites any existing logfile.log, so each run starts a
			// fresh file.
			logFile = new StreamWriter(Application.persistentDataPath + "/logfile.log");
			if ( logFile != null )
				logFile.AutoFlush = true;

			logMessage(string.Format("Logging System initialized. ({0})", "version not found"));
		}

		private void OnEnable( ) {
			if ( !enableLogging ) {
				return;
			}

			Application.logMessageReceived += OnUnityMessageReceived;
		}

		private void OnDisable( ) {
			if ( !enableLogging ) {
				return;
			}

			Application.logMessageReceived -= OnUnityMessageReceived;
		}

		private void OnDestroy( ) {
			if ( !enableLogging || logFile == null ) return;
			logMessage("Closed file!");
			logFile.Flush();
			logFile.Close();
		}

		/// <summary>
		/// Any LogType not listed, such as Assert, is dropped.
		/// </summary>
		private void OnUnityMessageReceived( string condition, string stackTrace, LogType type ) {
			switch ( type ) {
				case LogType.Log:
					logMessage(condition);
					break;

				case LogType.Warning:
					logWarning(condition);
					break;

				case LogType.Error:
					logError(condition);
					break;

				case LogType.Exception:
					logException(condition, stackTrace);
					break;

				default:
					return;
			}
		}

		#endregion


		public void LogMessage( string msg ) {
			Debug.Log(msg);
		}

		public void LogWarning( string msg ) {
			Debug.LogWarning(msg);
		}

		public void LogError( string msg ) {
			Debug.LogError(msg);
		}

		private void logMessage( string msg ) {
			writeMessage(string.Format("{0}\tMESSAGE: {1}\r\n", Time.time, msg));
		}

		private void logWarning( string warning ) {
			writeMessage(string.Format("{0}\tWARNING: {1}\r\n", Time.time, warning));
		}

		private void logError( string error ) {
			writeMessage(string.Format("{0}\tERROR: {1}\r\n", Time.time, error));
		}

		/// <summary>
		/// The stack trace goes on its own lines between the exception line and the EXCEPTION END
		/// marker.
		/// </summary>
		private void logException( string exception, string stackTrace = "" ) {
			writeMessage(string.Format("{0}\tEXCEPTION: {1}\r\n{2}EXCEPTION END\r\n", Time.time, exception, stackTrace));
		}

		/// <summary>
		/// Flushing after every write keeps the file complete up to the last message if the app
		/// stops abruptly.
		/// </summary>
		private void writeMessage( string completeMessage ) {
			if ( logFile == null ) return;
			logFile.Write(completeMessage);
			logFile.Flush();
		}
	}
}
