/*
 * Backs the sub-page that shows the target instrument's configuration during a calibration step.
 * On activation it takes the shared calibration manager and target instrument from App.manager,
 * blanks the eight bound setting strings, then refills them from the manager's current target
 * configuration. Three lookup tables turn the manager's wiring, measured-unit and measured-item
 * enums into display text. The Abort and OK commands both leave the sub-page through the main view
 * model; Abort first tells the calibration manager to abort.
 */
using System.Collections.Generic;
using System.Windows;
using LS3300CalSoft.Properties;
using CalibrationClassLibrary;

namespace LS3300CalSoft.ViewModel {
	/// <summary>
	/// 校正実行時のサブ画面「キャリブレーション実行中(ユーザマニュアルタイプ)」を表すクラスです
	/// </summary>
	public class CalibrationExecuterSubManualGuideViewModel : ViewModelBase {

		/// <summary>
		/// Calibration manager fetched in calibrationInitialize. Every value this page shows is
		/// read from it, and AbortExecute calls abort on it.
		/// </summary>
		private cCalibrationManager information;
		private cTargetInstrument target;

		/// <summary>
		/// Starts as Visibility.Visible, the enum's zero value; only the public setter changes it.
		/// </summary>
		private Visibility visibilityAbortExecuteFlag;

		private DelegateCommand abortCommand;
		private DelegateCommand oKCommand;

		/// <summary>
		/// Backing fields start empty, so bindings show blank text before the first activation.
		/// </summary>
		private string targetWiring = "";
		private string targetElemenet = "";
		private string targetVoltageRange = "";
		private string targetCurrentRange = "";
		private string targetSensorRatio = "";
		private string targetMeasurementItem = "";
		private string targetMeasurementMethod = "";
		private string targetDecimal = "";

		/// <summary>
		/// Starts true and only the public setter changes it; the AbortCommand's can-execute check
		/// does not read it.
		/// </summary>
		private bool canAbortExecuteFlag = true;

		/// <summary>
		/// Maps the manager's wiring enum to the label shown in TargetWiring, e.g. P3W4 gives
		/// "3P4W". The indexer throws KeyNotFoundException for any value not listed.
		/// </summary>
		private readonly Dictionary<cCalibrationManager.eFunction,string> POINT_FUNCTION_CONVERTER = new Dictionary<cCalibrationManager.eFunction,string>{
			{cCalibrationManager.eFunction.V           , "V"}
			,{cCalibrationManager.eFunction.A          , "A"}
			,{cCalibrationManager.eFunction.P1W2 , "1P2W"}
			,{cCalibrationManager.eFunction.P1W3 , "1P3W"}
			,{cCalibrationManager.eFunction.P3W3 , "3P3W"}
			,{cCalibrationManager.eFunction.P3W4 , "3P4W"}
		};

		/// <summary>
		/// オブジェクトを初期化します
		/// </summary>
		/// <param name="main">メイン画面ビューモデル</param>
		public CalibrationExecuterSubManualGuideViewModel(MainWindowViewModel main) : base (main) {
		}

		/// <summary>
		/// Resource strings are read when the instance is created, so the labels follow the UI
		/// culture at that moment. A unit missing from this table makes calibrationUpdateProperty
		/// throw.
		/// </summary>
		private readonly Dictionary<cTargetInstrument.eMeasurementUnit, string> MEASUREMENT_UNIT_CONVERTER = new Dictionary<cTargetInstrument.eMeasurementUnit, string>{
			{cTargetInstrument.eMeasurementUnit.VOLTAGE,      Properties.Resources.titleOfVoltage},
			{cTargetInstrument.eMeasurementUnit.CURRENT,      Properties.Resources.titleOfCurrent},
			{cTargetInstrument.eMeasurementUnit.ACTIVE_POWER,  Properties.Resources.titleOfActivePower},
			{cTargetInstrument.eMeasurementUnit.REACTIVE_POWER,Properties.Resources.titleOfReactivePower},
			{cTargetInstrument.eMeasurementUnit.APPARENT_POWER,Properties.Resources.titleOfApparentPower},
			{cTargetInstrument.eMeasurementUnit.PHASE_DIFFERENCE  , Properties.Resources.titleOfPhaseDifference},
		};
		/// <summary>
		/// Turns the measured-item enum into the text shown in TargetMeasurementMethod; it has the
		/// same throw-on-missing rule as the tables above.
		/// </summary>
		private readonly Dictionary<cTargetInstrument.eMeasurementItem, string> MEASUREMENT_ITEM_CONVERTER = new Dictionary<cTargetInstrument.eMeasurementItem, string>{
			{cTargetInstrument.eMeasurementItem.RMS,"RMS"},
			{cTargetInstrument.eMeasurementItem.MEAN,          "MEAN"},
			{cTargetInstrument.eMeasurementItem.DC, "DC"},
		};

		/// <summary>
		/// View層からデータバインディングで参照されるメソッドです
		/// </summary>
		/// <returns>アクティブ化の成否</returns>
		public override bool Active() {
			// Returns false without touching any property when the base class refuses activation.
			if (!CanActive()) {
				return false;
			}
			initialize();
			return true;
		}

		/// <summary>
		/// オブジェクトの初期化を行います
		/// </summary>
		protected override void initialize() {
			// calibrationInitialize must run first because calibrationUpdateProperty dereferences
			// information. The clear step blanks every field and the report message before the
			// refill.
			calibrationInitialize();
			calibrationInitializeProperty();
			calibrationUpdateProperty();
			calibrationFinalize();
			setInstructionMessage(Properties.Resources.InfomationMessageOfTargetConfig + Properties.Resources.InfomationMessageOfOutputOnBotton);
		}

		/// <summary>
		/// オブジェクトの終了化を行います
		/// </summary>
		protected override void finalize() {
		}

		/// <summary>
		/// 中断を実行します
		/// </summary>
		private void AbortExecute() {
			// The manager is sent abort before the page navigates back; OKExecute performs only
			// the navigation.
			information.abort();
			mainViewModel.ReturnFromSubPage();
		}

		/// <summary>
		/// OKを実行します
		/// </summary>
		private void OKExecute() {
			mainViewModel.ReturnFromSubPage();
		}

		/// <summary>
		/// mainViewModel.Activeメソッドの初期化を行います
		/// </summary>
		protected void calibrationInitialize() {
			// Re-read on each activation, so the page shows whatever manager instances App.manager
			// holds at that time.
			this.information = App.manager.getCalibrationManager();
			this.target      = App.manager.getTargetManager().getTargetInstrument();
		}

		/// <summary>
		/// プロパティの初期化を行います
		/// </summary>
		protected void calibrationInitializeProperty() {
			// Each setter raises PropertyChanged, so the view shows the blanks at once; the report
			// message is cleared with the false flag.
			this.TargetWiring                = "";
			this.TargetElemenet              = "";
			this.TargetVoltageRange          = "";
			this.TargetCurrentRange          = "";
			this.TargetSensorRatio           = "";
			this.TargetMeasurementItem       = "";
			this.TargetMeasurementMethod     = "";
			this.TargetDecimal               = "";
			this.setReportMessage("",false);
		}

		/// <summary>
		/// プロパティの更新を行います
		/// </summary>
		protected void calibrationUpdateProperty() {
			// Each table lookup throws if the manager reports a value not listed. Fields after the
			// failing line then keep the blanks from calibrationInitializeProperty.
			this.TargetWiring = POINT_FUNCTION_CONVERTER[information.getTargetWiring()];
			this.TargetElemenet              = information.getTargetConfigurationElement();
			this.TargetVoltageRange          = information.getTargetConfigurationVoltageRange();
			this.TargetCurrentRange          = information.getTargetConfigurationCurrentRange();
			this.TargetSensorRatio           = information.getTargetConfigurationSensorRatio();
			this.TargetMeasurementItem       = MEASUREMENT_UNIT_CONVERTER[information.getTargetConfigurationMeasuredUnit()];
			this.TargetMeasurementMethod     = MEASUREMENT_ITEM_CONVERTER[information.getTargetConfigurationMeasuredItem()];
			this.TargetDecimal               = information.getTargetConfigurationResolution();
		}
		/// <summary>
		/// mainViewModel.Activeメソッドの終了化を行います
		/// </summary>
		protected void calibrationFinalize() {
		}

		/// <summary>
		/// 被校正器の配線プロパティを取得・設定します
		/// </summary>
		public string TargetWiring {
			get {
				return targetWiring;
			}
			// Raises PropertyChanged even when the value is unchanged. The name string must match
			// the property name exactly, as in every setter here, or bound controls won't update.
			set {
				targetWiring = value;
				RaisePropertyChanged("TargetWiring");
			}
		}

		/// <summary>
		/// 被校正器の要素プロパティを取得・設定します
		/// </summary>
		public string TargetElemenet {
			get {
				return targetElemenet;
			}
			set {
				targetElemenet = value;
				RaisePropertyChanged("TargetElemenet");
			}
		}

		/// <summary>
		/// 被校正器の電圧レンジプロパティを取得・設定します
		/// </summary>
		public string TargetVoltageRange {
			get {
				return targetVoltageRange;
			}
			set {
				targetVoltageRange = value;
				RaisePropertyChanged("TargetVoltageRange");
			}
		}

		/// <summary>
		/// 被校正器の電流レンジプロパティを取得・設定します
		/// </summary>
		public string TargetCurrentRange {
			get {
				return targetCurrentRange;
			}
			set {
				targetCurrentRange = value;
				RaisePropertyChanged("TargetCurrentRange");
			}
		}

		/// <summary>
		/// 被校正器のセンサー比プロパティを取得・設定します
		/// </summary>
		public string TargetSensorRatio {
			get {
				return targetSensorRatio;
			}
			set {
				targetSensorRatio = value;
				RaisePropertyChanged("TargetSensorRatio");
			}
		}

		/// <summary>
		/// 被校正器の測定項目プロパティを取得・設定します
		/// </summary>
		public string TargetMeasurementItem {
			get {
				return targetMeasurementItem;
			}
			set {
				targetMeasurementItem = value;
				RaisePropertyChanged("TargetMeasurementItem");
			}
		}

		/// <summary>
		/// 被校正器の測定方式プロパティを取得・設定します
		/// </summary>
		public string TargetMeasurementMethod {
			get {
				return targetMeasurementMethod;
			}
			set {
				targetMeasurementMethod = value;
				RaisePropertyChanged("TargetMeasurementMethod");
			}
		}

		/// <summary>
		/// 被校正器の桁プロパティを取得・設定します
		/// </summary>
		public string TargetDecimal {
			get {
				return targetDecimal;
			}
			set {
				targetDecimal = value;
				RaisePropertyChanged("TargetDecimal");
			}
		}

		/// <summary>
		/// 中断ボタン表示フラグプロパティを取得・設定します
		/// </summary>
		public Visibility VisibilityAbortExecuteFlag {
			get {
				return visibilityAbortExecuteFlag;
			}
			set {
				visibilityAbortExecuteFlag = value;
				RaisePropertyChanged("VisibilityAbortExecuteFlag");
			}
		}

		/// <summary>
		/// 中断ボタン有効フラグプロパティを取得・設定します
		/// </summary>
		public bool CanAbortExecuteFlag {
			get { 
				return this.canAbortExecuteFlag;
			}
			set { 
				this.canAbortExecuteFlag = value;
				RaisePropertyChanged("CanAbortExecuteFlag");
			}
		}


		/// <summary>
		/// 中断ボタンを表すプロパティです
		/// </summary>
		public DelegateCommand AbortCommand {
			get {
				// Built on first access and then reused, so every binding gets the same command
				// instance.
				if(abortCommand == null) {
					abortCommand = new DelegateCommand(AbortExecute, CanAbortExecute);
				}
				return abortCommand;
			}
		}

		/// <summary>
		/// 中断ボタンの実行可否プロパティです 
		/// </summary>
		/// <returns>無条件にtrue</returns>
		private bool CanAbortExecute() {
			// Always true; CanAbortExecuteFlag is not consulted here.
			return true;
		}

		/// <summary>
		/// OKボタンを表すプロパティです
		/// </summary>
		public DelegateCommand OKCommand {
			get {
				if(oKCommand == null) {
					oKCommand = new DelegateCommand(OKExecute, CanOKExecute);
				}
				return oKCommand;
			}
		}

		/// <summary>
		/// OKボタンの実行可否プロパティです 
		/// </summary>
		/// <returns>無条件にtrue</returns>
		private bool CanOKExecute() {
			// Always true, so OK can be executed at any time.
			return true;
		}
	}
}
