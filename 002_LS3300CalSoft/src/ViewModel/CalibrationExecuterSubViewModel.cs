/*
 * Backs the sub-page shown while calibration runs, listing the reference instruments and the
 * target instrument beside a guide image. On activation it blanks five display rows and loads the
 * image path from the calibration manager. It copies the non-null reference instruments into a
 * fixed array, then flattens each instrument's units into those rows, each holding a model name on
 * the instrument's first row, a unit or function label, and a serial number. A header label is
 * chosen from the first row's model. Abort tells the calibration manager to abort, and both
 * commands return to the main page.
 */
using System.Collections.Generic;
using System.Windows;
using LS3300CalSoft.Properties;
using CalibrationClassLibrary;

namespace LS3300CalSoft.ViewModel {
	/// <summary>
	/// 校正実行時のサブ画面「キャリブレーション実行中」を表すクラスです
	/// </summary>
	public class CalibrationExecuterSubViewModel :ViewModelBase {
		
		/// <summary>
		/// Capacity of the instrument array and the three per-row display arrays. More than five
		/// non-null instruments, or more than five unit rows in total, throws
		/// IndexOutOfRangeException.
		/// </summary>
		private const int SIZEOFMAXINSTRUMENT             =  5;
		private const int SIZEOFMAXUNIT                   =  5;

		/// <summary>
		/// Keys for ReferenceDefiendFuncitonTable; getFunctionString picks one from the functions
		/// an instrument has.
		/// </summary>
		protected enum eReferenceFunc{
			Reference_Voltage        ,
			Reference_Current        ,
			Reference_VoltageOrCurrent ,
		}

		private cCalibrationManager information;
		private cReferenceInstrument reference;
		private cTargetInstrument target;

		/// <summary>
		/// Number of valid leading entries in instrument. Entries past it may be left from an
		/// earlier activation and are never read.
		/// </summary>
		private int instrumentCount;

		private System.Windows.Visibility visibilityAbortExecuteFlag;

		private DelegateCommand abortCommand;
		private DelegateCommand oKCommand;

		private Dictionary<eReferenceFunc,string> ReferenceDefiendFuncitonTable = new Dictionary<eReferenceFunc,string>{
			{eReferenceFunc.Reference_Voltage         ,Properties.Resources.titleOfVoltage},
			{eReferenceFunc.Reference_Current         ,Properties.Resources.titleOfCurrent},
			{eReferenceFunc.Reference_VoltageOrCurrent  ,Properties.Resources.titleOfVoltageorCurrent},
		};

		/// <summary>
		/// Filled compactly from index 0 by calibrationUpdateProperty and not cleared between
		/// activations.
		/// </summary>
		private cReferenceInstrument[] instrument = new cReferenceInstrument[SIZEOFMAXINSTRUMENT];

		/// <summary>
		/// Shown until calibrationUpdateProperty replaces it with the manager's image path.
		/// </summary>
		private string imageSourcePath = "Image/2_TargetGuide2.jpg";

		private string referanceModel = "";
		private string referenceHeader = "";
		private string referanceSerialNumber = "";
		private string targetModel = "";
		private string targetSerialNumber = "";
		
		/// <summary>
		/// Indexed by display row, not by instrument. There is one row per unit, so a three-unit
		/// instrument takes three consecutive slots.
		/// </summary>
		private string[] referenceModel = new string[SIZEOFMAXINSTRUMENT];
		private string[] referenceFunction = new string[SIZEOFMAXINSTRUMENT];
		private string[] referenceSerialNumber = new string[SIZEOFMAXINSTRUMENT];

		private bool canAbortExecuteFlag = true;

		/// <summary>
		/// オブジェクトを初期化します
		/// </summary>
		/// <param name="main">メイン画面ビューモデル</param>
		public CalibrationExecuterSubViewModel(MainWindowViewModel main) : base (main) {
		}

		/// <summary>
		/// View層からデータバインディングで参照されるメソッドです
		/// </summary>
		/// <returns>アクティブ化の成否</returns>
		public override bool Active() {
			// Returns false without touching any property when the base class refuses activation.
			if(!CanActive()) {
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
			// information and target.
			calibrationInitialize();
			calibrationInitializeProperty();
			calibrationUpdateProperty();
			calibrationFinalize();
			setInstructionMessage(Properties.Resources.InfomationMessageOfWiring + Properties.Resources.InfomationMessageOfOKBotton);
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
			// Re-read from App.manager on each activation; the reference field takes instrument 0
			// from the reference manager.
			this.information = App.manager.getCalibrationManager();
			this.reference   = App.manager.getReferenceManager().getReferenceInstrument(0);
			this.target      = App.manager.getTargetManager().getTargetInstrument();
		}

		/// <summary>
		/// プロパティの初期化を行います
		/// </summary>
		protected void calibrationInitializeProperty() {
			// Blanks all five rows first. instrumentsUpdateProperty writes the model only on an
			// instrument's first row and skips the function slot of ignored units, so otherwise
			// text from a previous activation would remain.
			for(int i=0; i<SIZEOFMAXINSTRUMENT; i++){
				setReferenceFunction(i,"");
				setReferenceModel(i,"");
				setReferenceSerialNumber(i,"");
			}
			this.setReportMessage("",false);
		}

		/// <summary>
		/// プロパティの更新を行います
		/// </summary>
		protected void calibrationUpdateProperty() {
			this.ImageSourcePath =  information.getImageFilePath();
			instrumentCount = 0;
			cReferenceInstrument instrumentBuf;
			int count = 0;
			// The loop bound comes from the reference manager's count, but each entry is read
			// through the calibration manager. Null entries are skipped and the rest packed to the
			// front, e.g. A, null, B gives instrument[0]=A, instrument[1]=B and a count of 2.
			for(int i=0;i<App.manager.getReferenceManager().getReferenceInstrumentCount();i++){
				instrumentBuf = information.getReferenceInstrument(i);
				if(instrumentBuf != null){
					instrument[count++] = instrumentBuf;
				}
			}
			instrumentCount = count;
			instrumentsUpdateProperty();
			
			TargetModel                      = target.getDefinedModel();
			TargetSerialNumber               = target.getConnectedSerialNumber();
		}

		/// <summary>
		/// プロパティの終了化を行います
		/// </summary>
		protected void calibrationFinalize() {

		}

		/// <summary>
		/// 校正に使用する標準器のプロパティを更新します
		/// </summary>
		protected void instrumentsUpdateProperty() {
			bool firstFlag;
			// This local shadows the field of the same name; the loop bound this.instrumentCount
			// is the field.
			int instrumentCount = 0;
			// Display row index, advanced once per unit across all instruments.
			int modelIdx = 0;
			for( ; instrumentCount < this.instrumentCount ; instrumentCount++ ){
				firstFlag = true;
				for(int unit = 0; unit < instrument[instrumentCount].getMaxUnit() ; unit++ ){
					// Only an instrument's first unit row gets the model name; later rows keep the
					// blank set by calibrationInitializeProperty.
					if(firstFlag){
						firstFlag = false;
						setReferenceModel( modelIdx , instrument[instrumentCount].getDefinedModel() );
					}

					// Multi-unit instruments label each non-ignored unit by number, and ignored
					// units leave the function slot blank. Single-unit instruments get a
					// voltage/current label instead.
					if(instrument[instrumentCount].getMaxUnit() > 1){	//機種がユニットを有していれば
						if(!instrument[instrumentCount].isIgnored(unit)){
							setReferenceFunction(modelIdx,getUnitNumberString(unit));
						}
					}else{
						setReferenceFunction(modelIdx,getFunctionString(instrument[instrumentCount]));
					}
					// Serial precedence: an ignored unit shows blank, a defined unit shows its
					// defined serial, otherwise the serial read from the connected device is
					// shown.
					if(instrument[instrumentCount].isIgnored(unit)){
						setReferenceSerialNumber(modelIdx,"");
					}else if(instrument[instrumentCount].isDefined(unit)){
						setReferenceSerialNumber(modelIdx,instrument[instrumentCount].getDefinedSerialNumber(unit));
					}else{
						setReferenceSerialNumber(modelIdx,instrument[instrumentCount].getConnectedSerialNumber(unit));
					}
					// Example: A with three units, unit 1 ignored, followed by single-unit B
					// having voltage and current, gives these rows: 0 (A, Unit1, serial), 1
					// (blank, blank, blank), 2 (blank, Unit3, serial), 3 (B, voltage-or-current
					// label, serial).
					modelIdx++;
				}
			}
			// The header depends only on row 0, the first instrument's model. With no instruments
			// that row is blank, so the function header is used.
			setReferenceHeader(getReferenceModel(0));
		}


		private void setReferenceHeader(string model){
			// Exact, case-sensitive string comparison; any other model, or a blank row, gets the
			// function header.
			if(model == "LS3300"){
				this.ReferenceHeader = Properties.Resources.titleOfUnit;
			}else{
				this.ReferenceHeader = Properties.Resources.titleOfFunction;
			}
		}
		/// <summary>
		/// Only indices 0 to 2 are valid; a unit index of 3 or more throws
		/// IndexOutOfRangeException.
		/// </summary>
		private string getUnitNumberString(int i){
			return new string[]{Properties.Resources.titleOfUnit1,Properties.Resources.titleOfUnit2,Properties.Resources.titleOfUnit3}[i];
		}

		/// <summary>
		/// Both functions give the voltage-or-current label and current alone gives current.
		/// Voltage alone, or neither, falls through to voltage.
		/// </summary>
		private string getFunctionString(cReferenceInstrument instrument){
			bool voltage = instrument.hasFunction(cReferenceInstrument.eFunction.VOLTAGE);
			bool current = instrument.hasFunction(cReferenceInstrument.eFunction.CURRENT);
			eReferenceFunc functionIdx;
			if(voltage && current){
				functionIdx = eReferenceFunc.Reference_VoltageOrCurrent;
			}else if(current){
				functionIdx = eReferenceFunc.Reference_Current;
			}else{
				functionIdx = eReferenceFunc.Reference_Voltage;
			}
			return ReferenceDefiendFuncitonTable[functionIdx];
		}

		/// <summary>
		/// 被校正器画像のパスプロパティを取得・設定します
		/// </summary>
		public string ImageSourcePath {
			get {
				return imageSourcePath;
			}
			set {
				imageSourcePath = value;
				RaisePropertyChanged("ImageSourcePath");
			}
		}

		/// <summary>
		/// 標準器（共通）の装置名プロパティを取得・設定します
		/// </summary>
		public string ReferanceModel {
			get {
				return referanceModel;
			}
			set {
				referanceModel = value;
				RaisePropertyChanged("ReferanceModel");
			}
		}

		/// <summary>
		/// 標準器（共通）のサブの項目名プロパティを取得・設定します
		/// </summary>
		public string ReferenceHeader {
			get {
				return referenceHeader;
			}
			set {
				referenceHeader = value;
				RaisePropertyChanged("ReferenceHeader");
			}
		}
		/// <summary>
		/// 標準器（共通）の製造番号プロパティを取得・設定します
		/// </summary>
		public string ReferanceSerialNumber {
			get {
				return referanceSerialNumber;
			}
			set {
				referanceSerialNumber = value;
				RaisePropertyChanged("ReferanceSerialNumber");
			}
		}


		/// <summary>
		/// 被校正器の装置名プロパティを取得・設定します
		/// </summary>
		public string TargetModel {
			get {
				return targetModel;
			}
			set {
				targetModel = value;
				RaisePropertyChanged("TargetModel");
			}
		}

		/// <summary>
		/// 被校正器の製造番号プロパティを取得・設定します
		/// </summary>
		public string TargetSerialNumber {
			get {
				return targetSerialNumber;
			}
			set {
				targetSerialNumber = value;
				RaisePropertyChanged("TargetSerialNumber");
			}
		}

		/// <summary>
		/// 標準器の装置名プロパティを設定します
		/// </summary>
		/// <param name="i">設定する標準器</param>
		/// <param name="value">設定する値</param>
		private void setReferenceModel(int i, string value){
			// Writes into the array in place, so raising the property name is what prompts
			// bindings to re-read the same array instance.
			this.ReferenceModel[i] = value;
			RaisePropertyChanged("ReferenceModel");
		}

		/// <summary>
		/// 標準器の装置名プロパティを返却します
		/// </summary>
		/// <param name="i">返却する標準器</param>
		/// <returns>返却する値</returns>
		private string getReferenceModel(int i){
			return this.ReferenceModel[i];
		}

		/// <summary>
		/// 標準器のサブの項目名プロパティを設定します
		/// </summary>
		/// <param name="i">設定する標準器</param>
		/// <param name="value">設定する値</param>
		private void setReferenceFunction(int i, string value){
			this.ReferenceFunction[i] = value;
			RaisePropertyChanged("ReferenceFunction");
		}
		/// <summary>
		/// 標準器の製造番号プロパティを設定します
		/// </summary>
		/// <param name="i">設定する標準器</param>
		/// <param name="value">設定する値</param>
		private void setReferenceSerialNumber(int i, string value){
			this.ReferenceSerialNumber[i] = value;
			RaisePropertyChanged("ReferenceSerialNumber");
		}

		/// <summary>
		/// 標準器の装置名プロパティを取得・設定します
		/// </summary>
		public string[] ReferenceModel {
			// Replacing the whole array through this setter raises no notification, unlike the
			// per-slot setters above.
			get {
				return referenceModel;
			}
			set {
				referenceModel = value;
			}
		}
		
		/// <summary>
		/// 標準器1のサブの項目名プロパティを取得・設定します
		/// </summary>
		public string ReferenceFunction0 {
			// Exposes slot 0 of the same array that ReferenceFunction returns and
			// setReferenceFunction writes.
			get {
				return this.referenceFunction[0];
			}
			set {
				this.referenceFunction[0] = value;
				RaisePropertyChanged("ReferenceFunction0");
			}
		}

		/// <summary>
		/// 標準器のサブの項目名プロパティを取得・設定します
		/// </summary>
		public string[] ReferenceFunction {
			get {
				return referenceFunction;
			}
			set {
				referenceFunction = value;
			}
		}


		/// <summary>
		/// 標準器の製造番号プロパティを取得・設定します
		/// </summary>
		public string[] ReferenceSerialNumber {
			get {
				return referenceSerialNumber;
			}
			set {
				referenceSerialNumber = value;
			}
		}


		/// <summary>
		/// 中断ボタン表示フラグプロパティを取得・設定します
		/// </summary>
		public System.Windows.Visibility VisibilityAbortExecuteFlag {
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
				if( abortCommand == null ) {
					abortCommand = new DelegateCommand( AbortExecute, CanAbortExecute );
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
				if( oKCommand == null ) {
					oKCommand = new DelegateCommand( OKExecute, CanOKExecute );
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
