/*
 * Writes a calibration result CSV built from template text given through the setters. Selected
 * columns are swapped for live values taken from the target, reference and calibration managers.
 * The file is written in this order: format header, target instrument section, one row per
 * reference instrument, one row per calibration point, then the comment marker and the comment
 * text. Each column index tells which comma-separated field to overwrite, and a negative index
 * keeps the template value. The default file name is model-serial-timestamp.csv, using the
 * timestamp fixed by confirmTimeStamp.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace CalibrationClassLibrary
{
	public class cResultManager
	{
		#region 定数
		/// <summary>
		/// Text for the Result column: NONE and GOOD give an empty field. A result value missing
		/// from the table would throw KeyNotFoundException at the indexer.
		/// </summary>
		private readonly Dictionary<cCalibrationManager.eResult, string> RESULT_CONVERTER
			= new Dictionary<cCalibrationManager.eResult, string>()
			{
					{ cCalibrationManager.eResult.NONE,	""},
					{ cCalibrationManager.eResult.GOOD, ""},
					{ cCalibrationManager.eResult.WARNING, "Warning"},
					{ cCalibrationManager.eResult.FAIL,	"Fail"}
			};
		/// <summary>
		/// Joins the serial numbers of the units of one reference instrument inside a single CSV
		/// field.
		/// </summary>
		private const string SERIAL_NUMBER_SPLITTER = ";";
		/// <summary>
		/// Column separator used both to split the template rows and to join them again.
		/// </summary>
		private const string STRING_SPLITTER = ",";
		/// <summary>
		/// Written in place of a serial number for a unit that the reference instrument marks as
		/// ignored.
		/// </summary>
		private const string SERIAL_NUMBER_IGNORE = "IGNORE";
		/// <summary>
		/// Marker line written before the comment text and expected as the first line by
		/// checkHeader.
		/// </summary>
		private const string HEADER = "# Comments #";
		#endregion
		#region 共通で使う場所
		private cReferenceManager referenceManager;
		private cTargetManager targetManager;
		private cCalibrationManager calibrationManager;
		private cFileAnalyzer fileAnalyzer;
		#endregion

		#region リザルトファイルの保存先
		/// <summary>
		/// Returned unchanged by getDefaultResultFilePath.
		/// </summary>
		private string resultDirectoryPath = string.Empty;
		#endregion		

		#region リザルトヘッダ
		private string formatHeader = string.Empty;
		private string formatColumnHeader = string.Empty;
		private string formatData = string.Empty;
		#endregion

		#region 測定対象器ヘッダー
		private string targetInstrumentHeader = string.Empty;
		private string targetInstrumentColumnHeader = string.Empty;
		private string targetInstrumentData = string.Empty;
		/// <summary>
		/// These two indexes start at 0, not -1 as the point columns do, so column 0 is overwritten
		/// unless a negative index is set.
		/// </summary>
		private int targetInstrumentSerialNumberColumnNumber;
		private int targetInstrumentDateColumnNumber;
		#endregion
		#region 標準器ヘッダー
		private string referenceInstrumentHeader = string.Empty;
		private string referenceInstrumentColumnHeader = string.Empty;
		/// <summary>
		/// One template row per reference instrument, in the same order as referenceManager.
		/// </summary>
		private string[] referenceInstrumentData = new string[0];
		private int referenceInstrumentSerialNubmerColumnNumber;
		#endregion
		#region ポイントヘッダー
		private string pointHeader = string.Empty;
		private string pointColumnHeader = string.Empty;
		/// <summary>
		/// One template row per calibration point, in the same order as calibrationManager.
		/// </summary>
		private string[] pointData = new string[0];
		/// <summary>
		/// -1 keeps the template field for that column.
		/// </summary>
		private int pointGeneratedValueColumnNumber = -1;
		private int pointMeasuredValueColumnNumber = -1;
		private int pointMinToleranceColumnNumber = -1;
		private int pointMaxToleranceColumnNumber = -1;
		private int pointPercentOfSpecColumnNumber = -1;
		private int pointErrorRateColumnNumber = -1;
		private int pointResultColumnNumber = -1;
		#endregion
		private string commentsHeader = string.Empty;
		private string comments = string.Empty;

		/// <summary>
		/// Fixed by confirmTimeStamp so that repeated calls for the default file name return the
		/// same name.
		/// </summary>
		private string timeStamp = string.Empty;

		internal void setManager(cReferenceManager reference, cTargetManager target, cCalibrationManager calibration)
		{
			referenceManager = reference; targetManager = target; calibrationManager = calibration;
		}

		#region 操作対象の記載項目設定
		internal void setTool(cFileAnalyzer fA)
		{
			fileAnalyzer = fA;
		}
		internal void setDirectoryPath(string result)
		{
			resultDirectoryPath = result;
		}
		internal void setFormatHeader(string data)
		{
			formatHeader = data;
		}
		internal void setFormatColumnHeader(string data)
		{
			formatColumnHeader = data;
		}
		internal void setFormatData(string data)
		{
			formatData = data;
		}
		internal void setTargetInstrumentHeader(string data)
		{
			targetInstrumentHeader = data;
		}
		internal void setTargetInstrumentColumnHeader(string data)
		{
			targetInstrumentColumnHeader = data;
		}
		internal void setTargetInstrumentData(string data)
		{
			targetInstrumentData = data;
		}
		internal void setTargetInstrumentSerialNumberColumnNumber(int data)
		{
			targetInstrumentSerialNumberColumnNumber = data;
		}
		internal void setTargetInstrumentDateColumnNumber(int data)
		{
			targetInstrumentDateColumnNumber = data;
		}
		internal void setReferenceInstrumentHeader(string data)
		{
			referenceInstrumentHeader = data;
		}
		internal void setReferenceInstrumentColumnHeader(string data)
		{
			referenceInstrumentColumnHeader = data;
		}
		internal void setReferenceInstrumentData(string[] data)
		{
			referenceInstrumentData = data;
		}
		internal void setReferenceInstrumentSerialNumberColumnNumber(int data)
		{
			referenceInstrumentSerialNubmerColumnNumber = data;
		}
		internal void setPointHeader(string data)
		{
			pointHeader = data;
		}
		internal void setPointColumnHeader(string data)
		{
			pointColumnHeader = data;
		}
		internal void setPointData(string[] data)
		{
			pointData = data;
		}
		internal void setPointGeneratedValueColumnNumber(int data)
		{
			pointGeneratedValueColumnNumber = data;
		}
		internal void setPointMeasuredValueColumnNumber(int data)
		{
			pointMeasuredValueColumnNumber = data;
		}
		internal void setPointMinToleranceColumnNumber(int data)
		{
			pointMinToleranceColumnNumber = data;
		}
		internal void setPointMaxToleranceColumnNumber(int data)
		{
			pointMaxToleranceColumnNumber = data;
		}
		internal void setPointPercentOfSpecColumnNumber(int data)
		{
			pointPercentOfSpecColumnNumber = data;
		}
		internal void setPointErrorRateColumnNumber(int data)
		{
			pointErrorRateColumnNumber = data;
		}
		internal void setPointResultColumnNumber(int data)
		{
			pointResultColumnNumber = data;
		}
		/// <summary>
		/// True when the first line equals the comment marker. An empty array throws
		/// IndexOutOfRangeException.
		/// </summary>
		internal bool checkHeader(string[] data)
		{
			return data[0] == HEADER;
		}
		internal void setCommentsHeader(string data)
		{
			commentsHeader = data;
		}
		public void confirmTimeStamp()
		{
			timeStamp = fileAnalyzer.getTimeStamp();
		}
		public void clearTimeStamp()
		{
			timeStamp = string.Empty;
		}
		public void setComment(string com)
		{
			comments = com;
		}
		/// <summary>
		/// 結果ディレクトリのパスを返す
		/// </summary>
		public string getDefaultResultFilePath()
		{
			return resultDirectoryPath;
		}
		/// <summary>
		/// Model "M1", serial "S1" and timestamp T give "M1-S1-T.csv".
		/// </summary>
		private string makeCommonDefaultResultFileName(string targetSerialNumber)
		{
			cTargetInstrument target = targetManager.getTargetInstrument();

			return target.getDefinedModel() + "-" +
				targetSerialNumber + "-" +
				timeStamp + ".csv";
		}
		/// <summary>
		/// 規定の結果ファイル名を返す
		/// （直接機器の記載パラメータに由来すると不正な文字を含む場合があるので、
		/// 準備を済ませて置く）
		/// </summary>
		public string getDefaultResultFileName()
		{
			// Returns an empty string until confirmTimeStamp has run. The raw serial is used, so
			// the name may hold invalid characters; callers can test with
			// isUnavailableFileNameInConnectedSerialNumber and use the cleaned variant.
			if (timeStamp == string.Empty) { return string.Empty; }
			cTargetInstrument target = targetManager.getTargetInstrument();
			return makeCommonDefaultResultFileName(target.getConnectedSerialNumber());
		}
		/// <summary>
		/// 規定の結果ファイル名を不正な文字が除去された状態で返す
		/// </summary>
		public string getDefaultRemovedUnavailableCharactorResultFileName()
		{
			// This variant does not check the timestamp, so before confirmTimeStamp the name ends
			// in "-.csv", as in "M1-S1-.csv".
			return makeCommonDefaultResultFileName(getConnectedSerialNumberForFileName());
		}
		/// <summary>
		/// ファイル名に適合可能な接続済みシリアル番号を返す
		/// </summary>
		public string getConnectedSerialNumberForFileName()
		{
			cTargetInstrument target = targetManager.getTargetInstrument();
			string serialNumber = target.getConnectedSerialNumber();

			// Each invalid file-name character is removed, e.g. "AB/12" becomes "AB12".
			foreach (char c in Path.GetInvalidFileNameChars())
				serialNumber = serialNumber.Replace(c.ToString(), string.Empty);

			return serialNumber;
		}
		/// <summary>
		/// ファイル名に不正な文字が含まれているかを返す
		/// </summary>
		public bool isUnavailableFileNameInConnectedSerialNumber()
		{
			cTargetInstrument target = targetManager.getTargetInstrument();

			return (target.getConnectedSerialNumber().IndexOfAny(Path.GetInvalidFileNameChars()) >= 0);
		}
		/// <summary>
		/// Builds the whole file in memory as lines and writes it with one makeTextDataList call at
		/// the end.
		/// </summary>
		public void saveResultFile(string directoryPath, string fileName)
		{
			List<string> dat = new List<string>();

			#region ファイルフォーマットヘッダ
			dat.Add(formatHeader);
			dat.Add(formatColumnHeader);
			dat.Add(formatData);
			#endregion

			#region 測定対象機器情報ヘッダ
			dat.Add(targetInstrumentHeader);
			dat.Add(targetInstrumentColumnHeader);
			// The date field takes a fresh getTimeStamp value, not the confirmed timeStamp, so it
			// can differ from the time in the file name.
			string[] splitTarget = targetInstrumentData.Split(Convert.ToChar(STRING_SPLITTER));
			cTargetInstrument targetInstrument = targetManager.getTargetInstrument();
			if (targetInstrumentSerialNumberColumnNumber >= 0) { splitTarget[targetInstrumentSerialNumberColumnNumber] = targetInstrument.getConnectedSerialNumber(); }
			if (targetInstrumentDateColumnNumber >= 0) { splitTarget[targetInstrumentDateColumnNumber] = fileAnalyzer.getTimeStamp(); }
			dat.Add(string.Join(STRING_SPLITTER, splitTarget));
			#endregion

			#region 標準器情報ヘッダ
			dat.Add(referenceInstrumentHeader);
			dat.Add(referenceInstrumentColumnHeader);
			// The loop count comes from referenceManager, so referenceInstrumentData must hold at
			// least that many rows.
			for (int i = 0; i < referenceManager.getReferenceInstrumentCount(); i++)
			{
				string[] splitData = referenceInstrumentData[i].Split(Convert.ToChar(STRING_SPLITTER));

				cReferenceInstrument referenceInstrument = referenceManager.getReferenceInstrument(i);
				List<string> list = new List<string>();
				// The serials of each unit are collected in order, so units A, an ignored one and
				// C give "A;IGNORE;C" in the serial column.
				for (int j = 0; j < referenceInstrument.getMaxUnit(); j++)
				{
					if (referenceInstrument.isIgnored(j)) { list.Add(SERIAL_NUMBER_IGNORE); }
					else { list.Add(referenceInstrument.getConnectedSerialNumber(j)); }
				}
				if (referenceInstrumentSerialNubmerColumnNumber >= 0) { splitData[referenceInstrumentSerialNubmerColumnNumber] = string.Join(SERIAL_NUMBER_SPLITTER, list); }
				list.Clear();
				dat.Add(string.Join(STRING_SPLITTER, splitData));
			}
			#endregion

			#region 測定ポイント存報へっだ
			dat.Add(pointHeader);
			dat.Add(pointColumnHeader);
			// The loop count comes from calibrationManager, so pointData must hold at least that
			// many rows. Each column with an index of 0 or more is replaced by the value for point
			// i.
			for (int i = 0; i < calibrationManager.getCalibrationPointCount(); i++)
			{
				string[] splitData = pointData[i].Split(Convert.ToChar(STRING_SPLITTER));

				if (pointGeneratedValueColumnNumber >= 0) { splitData[pointGeneratedValueColumnNumber] = calibrationManager.getGeneratedValue(i); }
				if (pointMeasuredValueColumnNumber >= 0) { splitData[pointMeasuredValueColumnNumber] = calibrationManager.getMeasuredValue(i); }
				if (pointMinToleranceColumnNumber >= 0) { splitData[pointMinToleranceColumnNumber] = calibrationManager.getMinToreranceValue(i); }
				if (pointMaxToleranceColumnNumber >= 0) { splitData[pointMaxToleranceColumnNumber] = calibrationManager.getMaxToreranceValue(i); }
				if (pointPercentOfSpecColumnNumber >= 0) { splitData[pointPercentOfSpecColumnNumber] = calibrationManager.getPercentOfSpec(i); }
				if (pointErrorRateColumnNumber >= 0) { splitData[pointErrorRateColumnNumber] = calibrationManager.getErrorRate(i); }
				if (pointResultColumnNumber >= 0) { splitData[pointResultColumnNumber] = RESULT_CONVERTER[calibrationManager.getResult(i)]; }
				dat.Add(string.Join(STRING_SPLITTER, splitData));
			}
			#endregion

			#region コメント情報
			// The comment text is written as a single line after the marker.
			dat.Add(HEADER);
			dat.Add(comments);
			#endregion

			string[] result = dat.ToArray();
			dat.Clear();
			fileAnalyzer.makeTextDataList(directoryPath, fileName, ref result);
		}
		#endregion
	}
}
