/*
 * Holds the settings and results of one calibration point as plain fields behind internal get/set
 * pairs, and turns some of those settings into one readable description line. Many values are kept
 * twice, as text and as a separate double, and each is set on its own; nothing here keeps the two
 * in agreement. makeContents reads the function, ranges, levels, external-range options, frequency
 * and power factor, then caches the line. getContents returns that cached line, so makeContents
 * must run again after any setting changes, and clearContents empties it.
 */
using System;
using System.Collections.Generic;

[assembly: CLSCompliant(true)]
namespace CalibrationClassLibrary
{
    /// <summary>
    /// The class is public but its constructor and members are internal, so only code in this
    /// assembly can create a point and fill it in.
    /// </summary>
    public class cCalibrationPoint
    {
        /// <summary>
        /// AC is the first member, so a new point reports AC until setAcDc is called.
        /// </summary>
        internal enum eAcDc
        {
            AC,
            DC
        };

        /// <summary>
        /// The function decides which parts makeContents prints: V prints only voltage parts, A
        /// only current parts, and every power wiring value prints both. V is the default for a new
        /// point.
        /// </summary>
        internal enum eFunction
        {
            V,
            A,
            P1W2,
            P1W3T,
            P1W3S,
            P3W3T,
            P3W3S,
            P3W4
        };

        /// <summary>
        /// LAG is the default, and makeContents prints the member name itself, so renaming a member
        /// changes the description text.
        /// </summary>
        internal enum ePFDirection
        {
            LAG,
            LEAD
        };

        /// <summary>
        /// Members run from the largest multiplier down to the smallest, with NONE between KILO and
        /// MILLI. The point stores its prefix in the string field siPrefix and keeps a separate int
        /// exponent rather than using this enum.
        /// </summary>
        internal enum eSiPrefix
        {
            EXA,
            PETA,
            TERA,
            GIGA,
            MEGA,
            KILO,
            NONE,
            MILLI,
            MICRO,
            NANO,
            PICO,
            FEMTO
        };

        /// <summary>
        /// VOLTAGE is the first member, so it is the measurement unit of a new point.
        /// </summary>
        internal enum eMeasurementUnit
        {
            VOLTAGE,
            CURRENT,
            ACTIVE_POWER,
            REACTIVE_POWER,
            APPARENT_POWER,
            PHASE_DIFFERENCE
        };

        internal enum eMeasurementItem
        {
            RMS,
            MEAN,
            DC
        };

        /// <summary>
        /// NONE is the first member, so a new point has no error style until setErrorStyle is
        /// called.
        /// </summary>
        internal enum eErrorStyle
        {
            NONE,
            ABSOLUTE,
            RELATIVE,
            PERCENT
        };

        /// <summary>
        /// NONE is the first member, so a new point has no result until setResult is called.
        /// </summary>
        internal enum eResult
        {
            NONE,
            GOOD,
            WARNING,
            FAIL
        };

        private cCalibrationPoint.eAcDc acDc;
        private cCalibrationPoint.eFunction function;

        /// <summary>
        /// Every text field starts as string.Empty, which makeContents treats as not set and leaves
        /// out of the description.
        /// </summary>
        private string element = string.Empty;
        private bool elementSigma;
        private string targetVoltageRange = string.Empty;
        private string referenceVoltageRange = string.Empty;   // T&M実器対応
        private string voltageLevel = string.Empty;
        private string targetCurrentRange = string.Empty;
        private string referenceCurrentRange = string.Empty;    // T&M実器対応
        /// <summary>
        /// This flag does two things in makeContents: it puts EXT before the current range, and it
        /// allows the sensor ratio or scaling constant to be printed.
        /// </summary>
        private bool externalRange;
        private string currentLevel = string.Empty;
        private string sensorRatio = string.Empty;       // TM4000追加仕様
        /// <summary>
        /// The numeric partner of sensorRatio. makeContents prints only the text, so this value
        /// does not affect the description.
        /// </summary>
        private double sensorRatioValue;       
        private string scalingConstant = string.Empty;   // TM4000追加仕様
        private double scalingConstantValue;
        private string frequency = string.Empty;
        private cCalibrationPoint.ePFDirection pFDirection;
        /// <summary>
        /// When this is not empty, it must parse as a double in the current culture, or
        /// makeContents throws FormatException.
        /// </summary>
        private string pFValue = string.Empty;
        private string resolution = string.Empty;
        private int exponent;
        private string siPrefix = string.Empty;
        private string unit = string.Empty;
        private eMeasurementUnit measurementUnit;
        private eMeasurementItem measurementItem;
        private cCalibrationPoint.eErrorStyle errorStyle;
        private string errorParameter1 = string.Empty;
        private string errorParameter2 = string.Empty;
        private string errorParameter3 = string.Empty;
        /// <summary>
        /// The tolerance limits are kept both as doubles and as text. Only the setters below change
        /// them.
        /// </summary>
        private double maxAbsoluteToleranceValueDouble;
        private double minAbsoluteToleranceValueDouble;
        private string maxAbsoluteToleranceValue = string.Empty;
        private string minAbsoluteToleranceValue = string.Empty;
        private string tolerance = string.Empty;
        private string imageFilePath = string.Empty;

        /// <summary>
        /// The generated and measured values, and the fields after them, hold the outcome of
        /// running the point rather than its setup.
        /// </summary>
        private string generatedValue = string.Empty;
        private double generatedValueDouble;
        private string measuredValue = string.Empty;
        private double measuredValueDouble;
        private string percentOfSpec = string.Empty;
        private string errorRate = string.Empty;
        private cCalibrationPoint.eResult result;

        /// <summary>
        /// It is appended as the plain text "EXT" before the current range and is not used as a
        /// pattern here.
        /// </summary>
        const string EXT_PREFIX_REGEX = "EXT";
        private const string POWER_FACTOR_STRING = "PF";

        private const string FUNCTION_VOLTAGE_STRING = "Voltage";
        private const string FUNCTION_CURRENT_STRING = "Current";
        private const string FUNCTION_POWER_STRING = "Power";

        /// <summary>
        /// Gives the first word of the description. Each eFunction member has an entry, so the
        /// lookup in makeContents finds any defined value. All six power wirings share "Power", so
        /// the description does not tell them apart.
        /// </summary>
        private readonly Dictionary<eFunction, string> DIC_FUNCTION_STRING =
            new Dictionary<eFunction, string>
            {
                {eFunction.V, FUNCTION_VOLTAGE_STRING},
                {eFunction.A, FUNCTION_CURRENT_STRING},
                {eFunction.P1W2, FUNCTION_POWER_STRING},
                {eFunction.P1W3T, FUNCTION_POWER_STRING},
                {eFunction.P1W3S, FUNCTION_POWER_STRING},
                {eFunction.P3W3T, FUNCTION_POWER_STRING},
                {eFunction.P3W3S, FUNCTION_POWER_STRING},
                {eFunction.P3W4, FUNCTION_POWER_STRING}
            };

        /// <summary>
        /// A new point starts enabled.
        /// </summary>
        private bool enabled = true;
        private string userCommand = string.Empty;

        /// <summary>
        /// The cached description, written only by makeContents and clearContents.
        /// </summary>
        private string contents = string.Empty;

        internal cCalibrationPoint() { }

        internal void setAcDc(cCalibrationPoint.eAcDc data) { acDc = data; }
        internal cCalibrationPoint.eAcDc getAcDc() { return acDc; }

        internal void setFunction(cCalibrationPoint.eFunction data) { function = data; }
        internal cCalibrationPoint.eFunction getFunction() { return function; }

        internal void setElement(string data) { element = data; }
        internal string getElement() { return element; }

        /// <summary>
        /// The name isElementSigma is both the setter, with a bool argument, and the getter,
        /// without one. isExternalRange below follows the same pattern.
        /// </summary>
        internal void isElementSigma(bool data) { elementSigma = data; }
        internal bool isElementSigma() { return elementSigma; }

        internal void setTargetVoltageRange(string data) { targetVoltageRange = data; }
        internal string getTargetVoltageRange() { return targetVoltageRange; }

        internal void setReferenceVoltageRange(string data) { referenceVoltageRange = data; }
        internal string getReferenceVoltageRange() { return referenceVoltageRange; }

        internal void setVoltageLevel(string data) { voltageLevel = data; }
        internal string getVoltageLevel() { return voltageLevel; }

        internal void setTargetCurrentRange(string data) { targetCurrentRange = data; }
        internal string getTargetCurrentRange() { return targetCurrentRange; }
        internal void setReferenceCurrentRange(string data) { referenceCurrentRange = data; }
        internal string getReferenceCurrentRange() { return referenceCurrentRange; }

        internal void isExternalRange(bool data) { externalRange = data; }
        internal bool isExternalRange() { return externalRange; }

        internal void setCurrentLevel(string data) { currentLevel = data; }
        internal string getCurrentLevel() { return currentLevel; }

        internal void setSensorRatio(string data) { sensorRatio = data; }
        internal string getSensorRatio() { return sensorRatio; }
        internal void setSensorRatioValue(double data) { sensorRatioValue = data; }
        internal double getSensorRatioValue() { return sensorRatioValue; }

        internal void setScalingConstant(string data) { scalingConstant = data; }
        internal string getScalingConstant() { return scalingConstant; }
        internal void setScalingConstantValue(double data) { scalingConstantValue = data; }
        internal double getScalingConstantValue() { return scalingConstantValue; }

        internal void setFrequency(string data) { frequency = data; }
        internal string getFrequency() { return frequency; }

        internal void setPFDirection(ePFDirection data) { pFDirection = data; }
        internal ePFDirection getPFDirection() { return pFDirection; }

        internal void setPFValue(string data) { pFValue = data; }
        internal string getPFValue() { return pFValue; }

        internal void setResolution(string data) { resolution = data; }
        internal string getResolution() { return resolution; }

        internal void setSiPrefix(string data) { siPrefix = data; }
        internal string getSiPrefix() { return siPrefix; }

        internal void setExponent(int exp) { exponent = exp; }
        internal int getExponent() { return exponent; }

        internal void setUnit(string data) { unit = data; }
        internal string getUnit() { return unit; }

        internal void setMeasurementUnit(eMeasurementUnit data) { measurementUnit = data; }
        internal eMeasurementUnit getMeasurementUnit() { return measurementUnit; }

        internal void setMeasurementItem(eMeasurementItem data) { measurementItem = data; }
        internal eMeasurementItem getMeasurementItem() { return measurementItem; }

        internal void setErrorStyle(eErrorStyle data) { errorStyle = data; }
        internal eErrorStyle getErrorStyle() { return errorStyle; }

        internal void setErrorParameter1(string data) { errorParameter1 = data; }
        internal string getErrorParameter1() { return errorParameter1; }

        internal void setErrorParameter2(string data) { errorParameter2 = data; }
        internal string getErrorParameter2() { return errorParameter2; }

        internal void setErrorParameter3(string data) { errorParameter3 = data; }
        internal string getErrorParameter3() { return errorParameter3; }

        internal void setMaxAbsoluteToleranceValue(string data) { maxAbsoluteToleranceValue = data; }
        internal string getMaxAbsoluteToleranceValue() { return maxAbsoluteToleranceValue; }
        internal void setMinAbsoluteToleranceValue(string data) { minAbsoluteToleranceValue = data; }
        internal string getMinAbsoluteToleranceValue() { return minAbsoluteToleranceValue; }
        internal void setMaxAbsoluteToleranceValueDouble(double data) { maxAbsoluteToleranceValueDouble = data; }
        internal double getMaxAbsoluteToleranceValueDouble() { return maxAbsoluteToleranceValueDouble; }
        internal void setMinAbsoluteToleranceValueDouble(double data) { minAbsoluteToleranceValueDouble = data; }
        internal double getMinAbsoluteToleranceValueDouble() { return minAbsoluteToleranceValueDouble; }

        internal void setTolerance(string data) { tolerance = data; }
        /// <summary>
        /// getTorelance returns the value stored by setTolerance.
        /// </summary>
        internal string getTorelance() { return tolerance; }

        internal void setImageFilePath(string data) { imageFilePath = data; }
        internal string getImageFilePath() { return imageFilePath; }

        internal void setGeneratedValue(string data) { generatedValue = data; }
        internal string getGeneratedValue() { return generatedValue; }
        internal void setGeneratedValueDouble(double data) { generatedValueDouble = data; }
        internal double getGeneratedValueDouble() { return generatedValueDouble; }

        internal void setMeasuredValue(string data) { measuredValue = data; }
        internal string getMeasuredValue() { return measuredValue; }
        internal void setMeasuredValueDouble(double data) { measuredValueDouble = data; }
        internal double getMeasuredValueDouble() { return measuredValueDouble; }

        internal void setPercentOfSpec(string data) { percentOfSpec = data; }
        internal string getPercentOfSpec() { return percentOfSpec; }
        internal void setErrorRate(string data) { errorRate = data; }
        internal string getErrorRate() { return errorRate; }
        internal void setResult(eResult data) { result = data; }
        internal eResult getResult() { return result; }

        internal void setEnabled(bool e) { enabled = e; }
        internal bool getEnabled() { return enabled; }

        internal void setUserCommand(string com) { userCommand = com; }
        internal string getUserCommand() { return userCommand; }

        // 表記用
        internal void makeContents()
        {
            // Builds the line from space-separated parts in a fixed order: function word, voltage
            // range and level, current range and level, sensor ratio or scaling, frequency, power
            // factor. For example, P1W2 with voltage range "100V", level "100V", current range
            // "5A", level "5A", frequency "50Hz", PF "0.5" and LAG gives "Power 100V Range 100V 5A
            // Range 5A 50Hz PF LAG 0.5000".
            string content = string.Empty;

            content = DIC_FUNCTION_STRING[function];
            // Voltage parts are left out only for the current function A.
            if (function != eFunction.A)
            {
                if (targetVoltageRange != string.Empty)
                {
                    content = content + " " + targetVoltageRange + " Range";
                }
                if (voltageLevel != string.Empty)
                {
                    content = content + " " + voltageLevel;
                }
            }
            // Current parts are left out only for the voltage function V.
            if (function != eFunction.V)
            {
                if (targetCurrentRange != string.Empty)
                {
                    // EXT appears only when a current range is set, just before it.
                    if (externalRange == true)
                    {
                        content = content + " " + EXT_PREFIX_REGEX;
                    }
                    content = content + " " + targetCurrentRange + " Range";
                }
                if (currentLevel != string.Empty)
                {
                    content = content + " " + currentLevel;
                }
            }

            // This check does not depend on the function, so even a V point prints these parts
            // when the flag is set. A non-empty sensor ratio wins, and the scaling constant is
            // printed only when the sensor ratio is empty.
            if (isExternalRange())
            {
                if (sensorRatio != string.Empty)
                {
                    content = content + " " + "SensorRatio" + " " + sensorRatio;
                }
                else if (scalingConstant != string.Empty)
                {
                    content = content + " " + "Scaling" + " " + scalingConstant;
                }
            }

            // The frequency is printed as stored, with no unit added.
            if (frequency != string.Empty)
            {
                content = content + " " + frequency;
            }
            if (pFValue != string.Empty)
            {
                // The PF text is parsed and printed again with four decimals, so "0.5" becomes
                // "0.5000". Both steps use the current culture.
                content = content + " " + POWER_FACTOR_STRING + " " + pFDirection.ToString() + " " + double.Parse(pFValue).ToString("F4");
            }

            // contents is assigned only here, so if PF parsing throws, the earlier cached line is
            // kept.
            contents = content;
        }

        /// <summary>
        /// Returns the line from the last makeContents call. The setters do not refresh it.
        /// </summary>
        internal string getContents() { return contents; }
        /// <summary>
        /// After this, getContents returns an empty string until makeContents runs again.
        /// </summary>
        internal void clearContents() { contents = string.Empty; }
    }
}
