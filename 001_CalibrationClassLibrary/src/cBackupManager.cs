/*
 * Backs up and restores a connected target instrument by sending it a list of text commands and
 * storing the answers. The setters must be called first, because every step goes through the
 * shared target manager, file analyzer and paths. To back up, readBackupCommandFile loads the
 * command list, sendCommandList sends it and collects the answers into mResponseList, and
 * makeBackupFile writes those answers to a model-serial-timestamp text file. To restore,
 * readBackupFile loads the file written by makeBackupFile back into mCommandList, and
 * sendCommandList sends it again. A background send reports its end through the observer and
 * leaves its result in returnValue.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace CalibrationClassLibrary
{
	public class cBackupManager : iLibrarySubject
	{
		/// <summary>
		/// Status codes returned by the public methods; NO_ERROR also serves as the COMPLETE notice
		/// value.
		/// </summary>
		internal const int NO_ERROR = 0;
		internal const int INTERNAL_ERROR = -15;
		internal const int NOT_FOUND_FILE = -600;
		internal const int COMMAND_ERROR = -603;
		internal const int ABORT_PROCESSING = -19;

		private cTargetManager targetManager;
		private cFileAnalyzer fileAnalyzer;
		internal cBackupManager() { }
		internal void setManager(cTargetManager target)
		{
			targetManager = target;
		}
		internal void setTool(cFileAnalyzer analyzer)
		{
			fileAnalyzer = analyzer;
		}
		internal void setDirectoryPath(string backup)
		{
			backupDirectoryPath = backup;
		}
		internal void setBackupListFilePath(string filePath)
		{
			backupListFilePath = filePath;
		}

		/// <summary>
		/// The only notice raised is COMPLETE, sent when a background send finishes, whatever its
		/// result.
		/// </summary>
		public enum eNoticeFactor : int
		{
			COMPLETE = NO_ERROR,
		}
		#region 通知オブジェクト動作条項
		private iLibraryObserver backupObserver;
		private uint userNumber;
		/// <summary>
		/// n is handed back with every notification, so one observer can tell several senders
		/// apart.
		/// </summary>
		public void setObserver(iLibraryObserver observer, uint n) 
		{
			backupObserver = observer;
			userNumber = n;
		}
		public void clearObserver() 
		{
			backupObserver = null;
		}
		public void notifyObserver(int factor)
		{
			// The field is read once into a local, so a clearObserver call between the null check
			// and notify cannot leave a null reference.
			iLibraryObserver observer = backupObserver;
			if (observer == null) { return; }
			observer.notify(factor, userNumber);
		}
		#endregion
		#region コマンドファイル作成
		private string backupDirectoryPath = string.Empty;
		private string backupListFilePath = string.Empty;
		#endregion
		#region バックアップ（もしくはリストア
		private string[] mCommandList = new string[0];
		private string[] mResponseList = new string[0];
		#endregion
		#region 処理中断
		private bool isAborted = false;
		#endregion

		#region 返却用
		private int returnValue = NO_ERROR;
		public int getCommandCount()
		{
			return mCommandList.Length;
		}
		public int getReturnValue()
		{
			return returnValue;
		}
		#endregion

		public int readBackupCommandFile()
		{
			if (!fileAnalyzer.readTextDataList(backupListFilePath, ref mCommandList))
			{
				return NOT_FOUND_FILE;
			}

			return NO_ERROR;
		}

		/// <summary>
		/// Every character that Path.GetInvalidFileNameChars reports is removed, e.g. serial
		/// "AB/12" becomes "AB12".
		/// </summary>
		public string getConnectedSerialNumberForFileName()
		{
			cTargetInstrument target = targetManager.getTargetInstrument();
			string serialNumber = target.getConnectedSerialNumber();

			foreach (char c in Path.GetInvalidFileNameChars())
				serialNumber = serialNumber.Replace(c.ToString(), string.Empty);

			return serialNumber;
		}
		/// <summary>
		/// True when the raw serial contains any character that getConnectedSerialNumberForFileName
		/// would strip.
		/// </summary>
		public bool isUnavailableFileNameInConnectedSerialNumber()
		{
			cTargetInstrument target = targetManager.getTargetInstrument();

			return (target.getConnectedSerialNumber().IndexOfAny(Path.GetInvalidFileNameChars()) >= 0);
		}

		/// <summary>
		/// The pattern is "model-serial-*.txt" built from the cleaned serial. Only the name of the
		/// first match is returned, and an empty string when nothing matches.
		/// </summary>
		public string findBackupFile()
		{
			cTargetInstrument targetInstrument = targetManager.getTargetInstrument();

			string[] files = fileAnalyzer.searchFile(
				backupDirectoryPath,
				targetInstrument.getDefinedModel() + "-" +
				getConnectedSerialNumberForFileName() + "-" +			// ファイル名に使えない文字を除去した新機能を使う
				"*.txt");
			if (files.Length == 0) { return string.Empty; }

			return Path.GetFileName(files[0]);
		}

		/// <summary>
		/// The answers from the last sendCommandList are written first. Only after that is the
		/// named older file, usually the result of findBackupFile, deleted. An empty name skips the
		/// deletion.
		/// </summary>
		public int makeBackupFile(string overwroteFileName)
		{
			cTargetInstrument targetInstrument = targetManager.getTargetInstrument();

			backupFilePath = Path.Combine(
				backupDirectoryPath,
				targetInstrument.getDefinedModel() + "-" +
				getConnectedSerialNumberForFileName() + "-" +			// ファイル名に使えない文字を除去した新機能を使う
				fileAnalyzer.getTimeStamp() +
				".txt");

			fileAnalyzer.makeTextDataList(backupFilePath, ref mResponseList);
			if (overwroteFileName != string.Empty)
			{
				fileAnalyzer.deleteFile(Path.Combine(backupDirectoryPath, overwroteFileName));
			}

			return NO_ERROR;
		}

		/// <summary>
		/// Set only by makeBackupFile, so readBackupFile reads the file this instance last wrote.
		/// </summary>
		private string backupFilePath = string.Empty;
		public int readBackupFile()
		{
			if (!fileAnalyzer.readTextDataList(backupFilePath, ref mCommandList))
			{
				return NOT_FOUND_FILE;
			}

			return NO_ERROR;
		}

		/// <summary>
		/// With background true the work runs on the thread pool and the caller gets NO_ERROR at
		/// once. The real result must be read with getReturnValue after the COMPLETE notice.
		/// </summary>
		public int sendCommandList(bool background)
		{
			if (background)
			{
				if (Task.Run(() =>
				{
					returnValue = sendCommandList();
					notifyObserver((int)eNoticeFactor.COMPLETE);
				}) == null) { return INTERNAL_ERROR; }
				return NO_ERROR;
			}

			return sendCommandList();
		}

		/// <summary>
		/// Even after awaiting, the background branch returns NO_ERROR; the send result is in
		/// returnValue.
		/// </summary>
		public async Task<int> sendCommandListAwait(bool background)
		{
			if (background)
			{
				await Task.Run(() =>
				{
					returnValue = sendCommandList();
					notifyObserver((int)eNoticeFactor.COMPLETE);
				});
				return NO_ERROR;
			}

			return sendCommandList();
		}

		public int sendCommandList()
		{
			int ret = NO_ERROR;
			cTargetInstrument targetInstrument = targetManager.getTargetInstrument();
			// With no remote interface selected nothing is sent and the call counts as a success.
			if (targetInstrument.getRemoteInterface() == cInstrument.eRemoteInterface.NONE) { return NO_ERROR; }

			ret = targetInstrument.backupStandby();
			if (ret != NO_ERROR) { return ret; }

			// backupStandby must succeed first. mResponseList is replaced even when a command
			// fails part way.
			ret = sendCommandList(targetInstrument, mCommandList, out mResponseList);
			if (ret != NO_ERROR) { return ret; }

			return NO_ERROR;
		}

		/// <summary>
		/// The responses hold one entry per command sent before the first failure. Non-query
		/// commands add an empty string, so {"A","B?"} gives {"", answer}, with index i matching
		/// command i.
		/// </summary>
		private int sendCommandList(
			cTargetInstrument targetInstrument,
			string[] commandList,
			out string[] responseList)
		{
			int ret = NO_ERROR;
			List<string> list = new List<string>();
			foreach (string command in commandList)
			{
				string bufferResponse = string.Empty;
				ret = sendCommand(targetInstrument, command, ref bufferResponse);
				if (ret != NO_ERROR) { break; }
				list.Add(bufferResponse);
			}
			responseList = list.ToArray();
			list.Clear();

			return ret;
		}

		private int sendCommand(
			cTargetInstrument targetInstrument,
			string command,
			ref string response)
		{
			if (targetInstrument.send(command) != NO_ERROR)
			{
				return COMMAND_ERROR;
			}
			// The abort flag is checked after each send and after each receive, and it is reset as
			// it is consumed so the next run starts clean.
			if (isAborted)
			{
				isAborted = false;
				return ABORT_PROCESSING;
			}
			// Only commands ending in "?" are treated as queries that expect an answer.
			if (command.EndsWith("?"))
			{
				if (targetInstrument.receive(ref response) != NO_ERROR)
				{
					return COMMAND_ERROR;
				}
				if (isAborted)
				{
					isAborted = false;
					return ABORT_PROCESSING;
				}
			}
			return NO_ERROR;
		}

		/// <summary>
		/// The command in flight still finishes; the abort takes effect at the next check in
		/// sendCommand.
		/// </summary>
		public int abort()
		{
			isAborted = true;
			return NO_ERROR;
		}
		/// <summary>
		/// Clears an abort that no command consumed, so it cannot stop the next run.
		/// </summary>
		public void clearAbort()
		{
			isAborted = false;
		}
	}
}
