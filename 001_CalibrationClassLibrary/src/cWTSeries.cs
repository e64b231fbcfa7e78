/*
 * Base class for one instrument family on top of cTargetInstrument. It narrows the GPIB and RS-232
 * settings the base class offers to fixed tables: one GPIB delimiter, three RS-232 formats and two
 * RS-232 delimiters. It also narrows the USB device list the base search finds. open checks the
 * identity and option strings the instrument reports against the defined model and option, and
 * close clears them again. Over RS-232 each non-query send is followed by an identify read. Two
 * tables map measurement items to the command words used for this family.
 */
using System;
using System.Collections.Generic;

namespace CalibrationClassLibrary
{
	/// <summary>
	/// WTSeriesの汎用化指定クラス
	/// </summary>
	public abstract class cWTSeries : cTargetInstrument
	{
		#region コンストラクタ処理
		/// <summary>
		/// コンストラクタ
		/// </summary>
		protected cWTSeries() : base()
		{
			#region ユーザー処理（必要に応じて記載、要素やデバイスの初期設定等）
			#endregion
		}
		#endregion

		#region 追加メソッド
		#endregion

		#region オーバーライドメソッド

		#region GPIBのインタフェース上の限定条件を返す
		// 継承クラス実装に当たって明示的な記載表現が好ましい部分だが、
		// 制限条件が同じになる場合はオーバーライドしていただかなくても問題ありません。
		// なぜならこの継承クラスの元となる値は基底クラスの値なので。
		private readonly eDelimiterEoi[] ENABLED_GPIB_DELIMITER_EOI = new eDelimiterEoi[] { eDelimiterEoi.LF };
		/// <summary>
		/// GPIBのインタフェースで使用可能な数を返す
		/// </summary>
		/// <returns>使用可能な数</returns>
		public override int getEnabledGpibDelimiterCount()
		{
			#region User's code （このクラスで使用する可能性があるGPIB上の使用可能な区切り文字）
			// 他にも存在するかもしれないが、
			// ここに記載されているのは、たしかにこの測定器で使っているのを眼で見て確認したもののみ記載
			return ENABLED_GPIB_DELIMITER_EOI.Length;
			#endregion
		}
		/// <summary>
		/// GPIBインタフェースで使用可能な区切り文字を得る
		/// </summary>
		/// <param name="index">外部指定</param>
		/// <returns>機器へ見せた文字の定義</returns>
		public override eDelimiterEoi getEnabledGpibDelimiter(int index)
		{
			#region User's code（区切り文字を刈り込んで得る方法を記述）
			// The index is not range-checked; callers are expected to loop from 0 to
			// getEnabledGpibDelimiterCount() - 1, and any other value throws
			// IndexOutOfRangeException.
			return ENABLED_GPIB_DELIMITER_EOI[index];
			#endregion
		}
		#endregion

		#region RS−232Cのインタフェース上配慮すべき事項

		#region 通信フォーマット
		// 継承クラス実装に当たって明示的な記載表現が好ましい部分だが、
		// 制限条件が同じになる場合はオーバーライドしていただかなくても問題ありません。
		// なぜならこの継承クラスの元となる値は基底クラスの値なので。
		private readonly cInstrumentSub.eRS232Format[] ENABLED_RS232_FORMAT_TABLE
			= new cInstrumentSub.eRS232Format[] {  cInstrumentSub.eRS232Format._8BIT___NO_PARITY_1______STOP_BIT,
										cInstrumentSub.eRS232Format._7BIT_EVEN_PARITY_1______STOP_BIT,
										cInstrumentSub.eRS232Format._7BIT__ODD_PARITY_1______STOP_BIT, };
		/// <summary>
		/// RS-232Cのインタフェースにて使用可能な組合わせ数を返す
		/// </summary>
		/// <returns>使用可能な組合わせ数</returns>
		public override int getEnabledRS232FormatCount()
		{
			#region User's Code（この機器がRS-232C経由で使用可能となっている組合せ数）
			// 他にも存在するかもしれないが、
			// ここに記載されているのは、たしかにこの測定器で使っているのを眼で見て確認したもののみ記載
			return ENABLED_RS232_FORMAT_TABLE.Length;
			#endregion
		}

		/// <summary>
		/// RS-232Cのインタフェースで使用可能な組合せを得る
		/// </summary>
		/// <param name="index">外部指定</param>
		/// <returns>機器へ見せた組合わせの定義</returns>
		public override cInstrumentSub.eRS232Format getEnabledRS232Format(int index)
		{
			#region User's Code（この機器がRS-232Cを使う場合の通信フォーマット刈り込み方法を記述）
			// Valid indexes are 0 to 2, matching getEnabledRS232FormatCount.
			return ENABLED_RS232_FORMAT_TABLE[index];
			#endregion
		}
		#endregion

		#region 区切り文字
		// 継承クラス実装に当たって明示的な記載表現が好ましい部分だが、
		// 制限条件が同じになる場合はオーバーライドしていただかなくても問題ありません。
		// なぜならこの継承クラスの元となる値は基底クラスの値なので。
		private readonly eDelimiterEoi[] ENABLED_RS232_DELIMITER_EOI = new eDelimiterEoi[] { eDelimiterEoi.CRLF, eDelimiterEoi.LF };
		/// <summary>
		/// RS-232Cのインタフェースで使用可能な区切り文字の数を返す
		/// </summary>
		/// <returns>区切り文字の数</returns>
		public override int getEnabledRs232DelimiterCount()
		{
			#region User's Code（この機器がRS-232Cを使う場合の区切り文字数）
			// 他にも存在するかもしれないが、
			// ここに記載されているのは、たしかにこの測定器で使っているのを眼で見て確認したもののみ記載
			return ENABLED_RS232_DELIMITER_EOI.Length;
			#endregion
		}
		/// <summary>
		/// RS-232Cのインタフェースで使用可能な区切り文字を返す
		/// </summary>
		/// <param name="index">外部指定</param>
		/// <returns>区切り文字定義</returns>
		public override eDelimiterEoi getEnabledRs232Delimiter(int index)
		{
			#region User's Code（この機器がRS-232Cを使う場合の区切り文字刈り込み方法を記述）
			// Valid indexes are 0 and 1, CRLF before LF, matching getEnabledRs232DelimiterCount.
			return ENABLED_RS232_DELIMITER_EOI[index];
			#endregion
		}
		#endregion
		#endregion


		#region USBのインタフェース上配慮すべき事項

		/// <summary>
		/// Filtered result of searchUsbInstrument; the overridden count and serial getters read
		/// from this array, not from the base list.
		/// </summary>
		private string[] serialNumberArray = new string[0];
		/// <summary>
		/// 機器情報を検索し実行に支障があるものは除外する
		/// </summary>
		/// <returns>実行結果（0:正常終了 他：異常終了）</returns>
		public override int searchUsbInstrument()
		{
			int ret = 0;

			#region 基底クラスの処理を呼ぶ
			// The base search fills the unfiltered list. It is read through
			// base.getUsbSerialNumberCount and base.getUsbSerialNumber, because the overrides in
			// this class return the filtered array.
			ret = base.searchUsbInstrument();
			if (ret != NO_ERROR) { return ret; }
			#endregion

			List<string> list = new List<string>();
			for (int i = 0; i < base.getUsbSerialNumberCount(); i++)
			{
				// Entries whose vendor and product id are both 0 are skipped, and so are product
				// ids 79 and 98. Each remaining serial is converted with
				// convertSerialNumber2Parameter before it is stored.
				if ((getUsbVendorId(i) == 0) && (getUsbProductId(i) == 0)) { continue; }

				if (getUsbProductId(i) != 79 && getUsbProductId(i) != 98)
						list.Add(convertSerialNumber2Parameter(base.getUsbSerialNumber(i)));
			}
			serialNumberArray = list.ToArray();
			list.Clear();

			return NO_ERROR;
		}
		/// <summary>
		/// 機器情報の数を返す
		/// </summary>
		/// <returns>数</returns>
		public override int getUsbSerialNumberCount()
		{
			return serialNumberArray.Length;
		}
		/// <summary>
		/// 機器を区別するシリアル番号を返す
		/// </summary>
		/// <returns>シリアル番号　要素外は空文字</returns>
		public override string getUsbSerialNumber(int index)
		{
			// Out-of-range indexes give an empty string instead of throwing.
			if (index < 0 || index >= serialNumberArray.Length)
				return string.Empty;

			return serialNumberArray[index];
		}

		#endregion

		/// <summary>
		/// USBの場合接続完了後機器へ自身の固有文字列を要求し、接続machine符合可能だと確認できる場合は正常終了する
		/// タイムアウトなどで反応が得られようにない場合は異常終了する
		/// </summary>
		/// <returns>実行結果（0:正常終了 他：異常終了）</returns>
		public override int open()
		{
			int ret = NO_ERROR;
			ret = base.open();
			if (ret != NO_ERROR) { return ret; }

			#region User's code（プロジェクト実行開始する前に必要な機材接続チェック等を行う）

			string vendor = string.Empty;
			string model = string.Empty;
			string sn = string.Empty;
			string option = string.Empty;
			// A failure to read the identity ends open at once, leaving the connection fields
			// unchanged.
			ret = recvIdentify(ref vendor, ref model, ref sn);
			if (ret != NO_ERROR) { return ret; }

			setConnectedVendor(vendor);
			setConnectedModel(model);
			// A serial the user can set is kept, and only otherwise is the reported serial stored.
			// Vendor and model are stored before the model check, so they stay readable after a
			// mismatch.
			if (!isSettableConnectedSerialNumber()) { setConnectedSerialNumber(sn); }
			if (getDefinedModel() != model) { return NOT_MATCHED_INSTRUMENT; }

			// オプション情報の存在を確認
			ret = recvOption(ref option);
			// The option string is stored even when recvOption fails, before the error is
			// returned.
			setConnectedOption(option);
			if (ret != NO_ERROR) { return ret; }

			// Substring test: defined option "X1" matches a reported option of "X1,X2".
			if (option.IndexOf(getDefinedOption()) < 0) { return NOT_MATCHED_OPTION; }

			#endregion

			return NO_ERROR;
		}

		/// <summary>
		/// 主にUSBの場合に接続完了から切断実行へ移る前に、
		///  内部で実行している登録を解除したり、何かしら終了手続きを行う時に実装する
		/// </summary>
		/// <returns>実行結果（0:正常終了 他：異常終了）</returns>
		public override int close()
		{
			int ret = NO_ERROR;
			ret = base.close();
			if (ret != NO_ERROR) { return ret; }

			#region User's code（プロジェクト停止する前に必要な接続解除チェック等を行う）

			// Clears what open stored, but only after the base close has succeeded; the serial is
			// kept when it is user-settable.
			setConnectedVendor(string.Empty);
			setConnectedModel(string.Empty);
			if (!isSettableConnectedSerialNumber()) { setConnectedSerialNumber(string.Empty); }
			setConnectedOption(string.Empty);

			#endregion

			return NO_ERROR;
		}

		internal override int send(string message)
		{
			int ret = NO_ERROR;
			string tmpVendor = string.Empty;

			ret = base.send(message);
			if (ret != NO_ERROR) { return ret; }

			#region User's code

			// Only non-query RS-232 commands lead to an identify read. Unlike the backup code, a
			// "?" anywhere in the message counts as a query, not only at the end.
			if (getRemoteInterface() != cInstrument.eRemoteInterface.RS232) { return 0; }
			if (message.IndexOf("?") >= 0) { return 0; }

			ret = recvIdentify(ref tmpVendor);
			if (ret != NO_ERROR) { return ret; }

			return 0;

			#endregion
		}

		#region 基底では現れてこない、WTSeries独自の対象外測定方式
		/// <summary>
		/// Maps each measurement item to the short word for this family, with MEAN sent as "VME";
		/// the next table gives the formula names.
		/// </summary>
		internal readonly Dictionary<eMeasurementItem, string> MEASUREMENT_ITEM_CONVERTER = new Dictionary<eMeasurementItem, string>()
		{
			{ eMeasurementItem.RMS,		"RMS"},
			{ eMeasurementItem.MEAN,		"VME"},
			{ eMeasurementItem.DC,		"DC"}
		};
		internal readonly Dictionary<eMeasurementItem, string> MEASUREMENT_ITEM_2_S_FORMULA_TABLE = new Dictionary<eMeasurementItem, string>()
		{
			{ eMeasurementItem.RMS,	"RMS"},
			{ eMeasurementItem.MEAN,	"MEAN"},
			{ eMeasurementItem.DC,	"DC"}
		};
		#endregion
		#endregion
	}
}
