/*
 * Parses a calibration pattern CSV file section by section and hands the results to the manager
 * objects. The file is read in a fixed order: a format header and version, a target instrument
 * block, a reference instrument block, and then calibration point rows up to a result header. One
 * TextFieldParser is shared across the steps, and each step consumes exactly the lines it needs,
 * so their order matters. Problems are collected as text lines in errorLogList rather than thrown.
 * Only a parse that leaves the log empty pushes the collected instruments, points, raw rows and
 * column positions to the managers. makePatternFile is a lighter scan that reads only the target
 * block to fill a cPatternFile with model and contents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Microsoft.VisualBasic.FileIO;
using TmctlAPINet;
using System.Text;

namespace CalibrationClassLibrary
{
    internal class cFileAnalyzer
    {
        /// <summary>
        /// Index of the version field in the format column row; its value 0 means the first field.
        /// </summary>
        private enum eColumn { VERSION };
        /// <summary>
        /// Index of the marker field in the format header row; its value 0 means the first field.
        /// </summary>
        private enum eHeader { HEADER };

        /// <summary>
        /// One step of the parse. It reads from the shared parser and returns false to stop every
        /// later step, having already logged why.
        /// </summary>
        private delegate bool pAnalyzer(TextFieldParser parser);

        private const int NO_ERROR = 0;

        /// <summary>
        /// Result codes the analyzers' setData may return. ERROR_CONVERTER turns them into the log
        /// text; any other nonzero code is logged with an empty message.
        /// </summary>
        private const int HEADER_MISSING = -700;
        private const int COLUMN_MISSING = -701;
        private const int INVALID_HEADER = -702;
        private const int INVALID_COLUMN = -703;
        private const int INVALID_PARAMETER = -704;
        private const int UNDEFINED_OPTION = -705;
        private const int SETTING_CONFLICT = -706;
        private const int PARAMETER_OUT_OF_RANGE = -707;
        private const int ILLEGAL_PARAMETER = -708;
        private const int PARAMETER_MISSING = -709;

        private const string HEADER_MISSING_MESSAGE = "Header missing.";
        private const string COLUMN_MISSING_MESSAGE = "Column missing.";
        private const string INVALID_HEADER_MESSAGE = "Invalid header.";
        private const string INVALID_COLUMN_MESSAGE = "Invalid column.";
        private const string INVALID_PARAMETER_MESSAGE = "Invalid parameter.";
        private const string UNDEFINED_OPTION_MESSAGE = "Undefined option.";
        private const string SETTING_CONFLICT_MESSAGE = "Setting conflict.";
        private const string PARAMETER_OUT_OF_RANGE_MESSAGE = "Parameter out of range.";
        private const string ILLEGAL_PARAMETER_MESSAGE = "Illegal parameter.";
        private const string PARAMETER_MISSING_MESSAGE = "Parameter missing.";

        private const string CSV_FILE_DATA_SPLITTER = ",";
        private const string FORMAT_NUMBER_REGEX = "^F=(0|[1-9][0-9]*)$";
        private const string REMOVED_FORMAT_NUMBER = "F=";
        private const string STRING_SPLITTER = ",";

        /// <summary>
        /// Appended to the pattern file path with its extension removed, so a pattern file
        /// "pattern.csv" gets a backup list path ending in "pattern_Backup.txt".
        /// </summary>
        private const string BACKUP_FILE_NAME_SUFFIX = "_Backup.txt";

        private const string FORMAT_HEADER = "# Format #";
        private const string FORMAT_VERSION_COLUMN = "<Version>";

        /// <summary>
        /// Built by makePatternFile and kept until clearPatternFile or the next makePatternFile
        /// call.
        /// </summary>
        private cPatternFile patternFile;
        /// <summary>
        /// The three analyzers are filled row by row during the parse. Their results are read back
        /// when the parse succeeds.
        /// </summary>
        private cTargetInstrumentAnalyzer targetInstrumentAnalyzer;
        private cReferenceInstrumentAnalyzer referenceInstrumentAnalyzer;
        private cCalibrationPointAnalyzer calibrationPointAnalyzer;

        private cReferenceManager referenceManager;
        private cTargetManager targetManager;
        private cCalibrationManager calibrationManager;
        private cBackupManager backupManager;

        private cResultManager resultManager;

        /// <summary>
        /// Maps a setData result code to the message written to the error log; lookups that miss
        /// fall back to an empty message.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<int, string> ERROR_CONVERTER = new System.Collections.Generic.Dictionary<int, string>()
            {
                { HEADER_MISSING, HEADER_MISSING_MESSAGE },
                { COLUMN_MISSING, COLUMN_MISSING_MESSAGE },
                { INVALID_HEADER, INVALID_HEADER_MESSAGE },
                { INVALID_COLUMN, INVALID_COLUMN_MESSAGE },
                { INVALID_PARAMETER, INVALID_PARAMETER_MESSAGE },
                { UNDEFINED_OPTION, UNDEFINED_OPTION_MESSAGE },
                { SETTING_CONFLICT, SETTING_CONFLICT_MESSAGE },
                { PARAMETER_OUT_OF_RANGE, PARAMETER_OUT_OF_RANGE_MESSAGE },
                { ILLEGAL_PARAMETER, ILLEGAL_PARAMETER_MESSAGE },
                { PARAMETER_MISSING, PARAMETER_MISSING_MESSAGE }
            };

        /// <summary>
        /// Each entry is one error line, such as "Row:12 Column:3 Invalid column.". Entries are
        /// only removed by clearPatternFileErrorLog, so stale entries from an earlier file also
        /// block the next handoff to the managers.
        /// </summary>
        private List<string> errorLogList = new List<string>();

        /// <summary>
        /// The only format version accepted in the first field of the format data row.
        /// </summary>
        string DEFAULT_FORMAT_VERSION = "0";

        //--- Format --------------------------------
        string formatHeader = string.Empty;
        /// <summary>
        /// The header, column and data rows of each section are kept as comma-joined text and
        /// passed to resultManager unchanged.
        /// </summary>
        string formatColumnHeader = string.Empty;
        string formatData = string.Empty;

        //--- Target Model --------------------------------
        string targetInstrumentHeader = string.Empty;
        string targetInstrumentColumnHeader = string.Empty;
        string targetInstrumentData = string.Empty;

        /// <summary>
        /// Zero-based column positions found in the column header rows. They stay -1 when the
        /// column is absent, and resultManager receives -1 in that case.
        /// </summary>
        int targetInstrumentSerialNumberColumnNumber = -1;
        int targetInstrumentDateColumnNumber = -1;

        //--- Reference Model --------------------------
        string referenceInstrumentHeader = string.Empty;
        string referenceInstrumentColumnHeader = string.Empty;
        /// <summary>
        /// One comma-joined entry per reference row that was stored; rows that
        /// checkIgnoredReference accepts are left out.
        /// </summary>
        List<string> referenceInstrumentDataList = new List<string>();

        int referenceInstrumentSerialNubmerColumnNumber = -1;

        //--- Calibration Point Table ------------------------
        string pointHeader = string.Empty;
        string pointColumnHeader = string.Empty;
        /// <summary>
        /// One comma-joined entry per calibration point row, added only while the error log is
        /// still empty.
        /// </summary>
        List<string> pointDataList = new List<string>();

        int pointGeneratedValueColumnNumber = -1;
        int pointMeasuredValueColumnNumber = -1;
        int pointMinToleranceColumnNumber = -1;
        int pointMaxToleranceColumnNumber = -1;
        int pointPercentOfSpecColumnNumber = -1;
        int pointErrorRateColumnNumber = -1;
        int pointResultColumnNumber = -1;

        internal cFileAnalyzer() { }

        /// <summary>
        /// Must be called before makePatternFile or analyzePatternData, because every step
        /// dereferences these objects without a null check.
        /// </summary>
        internal void setManager(cTargetInstrumentAnalyzer targetAnalyzer, cReferenceInstrumentAnalyzer referenceAnalyzer, cCalibrationPointAnalyzer calibrationAnalyzer,
            cReferenceManager reference, cTargetManager target, cCalibrationManager calibration, cBackupManager backup, cResultManager result)
        {
            referenceInstrumentAnalyzer = referenceAnalyzer;
            targetInstrumentAnalyzer = targetAnalyzer;
            calibrationPointAnalyzer = calibrationAnalyzer;

            referenceManager = reference;
            targetManager = target;
            calibrationManager = calibration;
            backupManager = backup;

            resultManager = result;
        }

        //----------------------------------

        private int writePatternFileErrorLog(long row, string factor)
        {
            // Row only, for problems that concern a whole line. A row of -1 means no specific
            // line, for example when the file ends early.
            errorLogList.Add("Row:" + row.ToString() + " " + factor + "\n");
            return NO_ERROR;
        }

        private int writePatternFileErrorLog(long row, int column, string factor)
        {
            errorLogList.Add("Row:" + row.ToString() + " Column:" + column.ToString() + " " + factor + "\n");
            return NO_ERROR;
        }

        /// <summary>
        /// Writes one output line per logged entry, overwriting any existing file at filePath.
        /// </summary>
        internal int makePatternFileErrorLog(string filePath)
        {
            System.IO.File.WriteAllLines(filePath, errorLogList.ToArray());
            return NO_ERROR;
        }

        internal int getPatternFileErrorLogCount() { return errorLogList.Count; }

        internal void clearPatternFileErrorLog() { errorLogList.Clear(); }
        //----------------------------

        private TextFieldParser takeCsvFileParser(string filePath)
        {
            // Any failure to open the file, such as a missing file or a bad path, is swallowed
            // here and reported to callers as a null parser.
            TextFieldParser parser = null;

            try
            {
                // Fields are comma separated and trimmed. That is why the checks below compare
                // fields directly against markers and string.Empty.
                parser = new TextFieldParser(filePath, Encoding.Default);
                parser.TextFieldType = FieldType.Delimited;
                parser.SetDelimiters(CSV_FILE_DATA_SPLITTER);
                parser.TrimWhiteSpace = true;
            }
            catch { parser = null; }

            return parser;
        }

        private void releaseCsvFileParser(TextFieldParser parser) { parser.Close(); }

        /// <summary>
        /// LineNumber is read before ReadFields, so it is the number of the line about to be read,
        /// which the error messages report. At end of data TextFieldParser reports -1. Blank lines
        /// are skipped by ReadFields.
        /// </summary>
        private void readCsvLine(TextFieldParser parser, ref string[] data, ref long lineNumber, ref bool isEndOfData)
        {
            isEndOfData = parser.EndOfData;
            lineNumber = parser.LineNumber;

            if (parser.EndOfData)
            {
                // At end of data an empty array is returned. Callers must test isEndOfData before
                // indexing it.
                data = new string[] { };
                return;
            }

            data = parser.ReadFields();
        }

        // 列見出しより短い行は、足りない列を空欄として補う
        private string[] padCsvLine(string[] data, int length)
        {
            // Example: a data row "a,b" under a three-column header becomes { "a", "b", "" }.
            // Longer rows are returned as they are, because the loops that follow index only up to
            // the header length.
            if (data.Length >= length) { return data; }
            return data.Concat(Enumerable.Repeat(string.Empty, length - data.Length)).ToArray();
        }

        /// <summary>
        /// The very first non-blank line must carry the format header marker in its first field. No
        /// earlier lines are skipped, unlike the target and reference searches.
        /// </summary>
        private bool searchFormatHeaderOrTerminate(TextFieldParser parser)
        {
            long lineNumber = 0;
            bool isEndOfData = false;
            string[] data = new string[] { };

            readCsvLine(parser, ref data, ref lineNumber, ref isEndOfData);

            if (isEndOfData == true)
            {
                writePatternFileErrorLog(-1, HEADER_MISSING_MESSAGE);
                return false;
            }

            if (data[(int)eHeader.HEADER] != FORMAT_HEADER)
            {
                writePatternFileErrorLog(-1, HEADER_MISSING_MESSAGE);
                return false;
            }

            // Keeps the whole header row text for resultManager.
            formatHeader = String.Join(STRING_SPLITTER, data);

            return true;
        }

        /// <summary>
        /// Reads two lines: the column row, whose first field must be the version column marker,
        /// and the data row, whose first field must equal DEFAULT_FORMAT_VERSION. Errors in a field
        /// are reported as column 1.
        /// </summary>
        private bool takeFormatDataOrTerminate(TextFieldParser parser)
        {
            long lineNumber = 0;
            bool isEndOfData = false;
            string[] data = new string[] { };
            
            readCsvLine(parser, ref data, ref lineNumber, ref isEndOfData);

            if (isEndOfData == true)
            {
                writePatternFileErrorLog(lineNumber, HEADER_MISSING_MESSAGE);
                return false;
            }

            // An empty first field is reported as a missing column; any other text that is not the
            // version marker is reported as an invalid column.
            if (data[0] == string.Empty)
            {
                writePatternFileErrorLog(lineNumber, COLUMN_MISSING_MESSAGE);
                return false;
            }

            if (data[(int)eColumn.VERSION] != FORMAT_VERSION_COLUMN)
            {
                writePatternFileErrorLog(lineNumber, 1, INVALID_COLUMN_MESSAGE);
                return false;
            }

            formatColumnHeader = String.Join(STRING_SPLITTER, data);

            // The same buffers are reused for the version value row right after the column row.
            readCsvLine(parser, ref data, ref lineNumber, ref isEndOfData);

            if (isEndOfData == true)
            {
                writePatternFileErrorLog(lineNumber, INVALID_PARAMETER_MESSAGE);
                return false;
            }

            if (data[0] == string.Empty)
            {
                writePatternFileErrorLog(lineNumber, 1, INVALID_PARAMETER_MESSAGE);
                return false;
            }

            // A version that differs from "0", even "00" or "1", is rejected as an illegal
            // parameter.
            if (data[0] != DEFAULT_FORMAT_VERSION)
            {
                writePatternFileErrorLog(lineNumber, 1, ILLEGAL_PARAMETER_MESSAGE);
                return false;
            }

            formatData = String.Join(STRING_SPLITTER, data);

            return true;
        }

        /// <summary>
        /// Skips any number of lines after the format data until the target analyzer recognises its
        /// header. Reaching the end of the file first fails with a header-missing entry at row -1.
        /// </summary>
        private bool searchTargetHeaderOrTerminate(TextFieldParser parser)
        {
            long lineNumber = 0;
            bool isEndOfData = false;
            string[] data = new string[] { };

            do
            {
                // The locals are reset each pass so that a failed pass does not leave the previous
                // line's data in place.
                lineNumber = 0;
                isEndOfData = false;
                data = new string[] { };

                readCsvLine(parser, ref data, ref lineNumber, ref isEndOfData);

                if (isEndOfData == true)
                {
                    writePatternFileErrorLog(lineNumber, HEADER_MISSING_MESSAGE);
                    return false;
                }
            } while (!targetInstrumentAnalyzer.checkHeader(data)); //ヘッダが見つからない限り、繰返し

            targetInstrumentHeader = String.Join(STRING_SPLITTER, data);

            return true;
        }

        /// <summary>
        /// Maps each column of the target column row to the analyzer's own field index, then feeds
        /// the single data row to setData in that index order.
        /// </summary>
        private bool sortTargetColumnOrTerminate(TextFieldParser parser)   //Target使用機器パターンファイルのコラム名での並べ替え
        {
            bool isNoError = true;
            int data_count = 0;
            long lineNumber = 0;

            bool isEndOfData = false;
            string[] data = new string[] { };

            readCsvLine(parser, ref data, ref lineNumber, ref isEndOfData);

            // data_sort[j] holds the analyzer index for file column j, and stays -1 for blank
            // headers. Example: if sortColumnHeader gives 1 for column 0 and 0 for column 2 of
            // "B,,A", data_sort is { 1, -1, 0 }.
            int[] data_sort = Enumerable.Repeat<int>(-1, data.Length).ToArray();

            if (isEndOfData == true)
            {
                writePatternFileErrorLog(lineNumber, COLUMN_MISSING_MESSAGE);
                return false;

            }

            for (int column_number = 0; column_number < data.Length; column_number++)
            {
                // Blank header cells are not counted and keep -1, so values under them are never
                // passed to setData.
                if (data[column_number] != string.Empty)
                {
                    data_count++;

                    // Every bad column header is logged before returning, so one pass reports all
                    // of them.
                    if (targetInstrumentAnalyzer.sortColumnHeader(data[column_number], ref data_sort[column_number]) == false)
                    {
                        isNoError = false;
                        writePatternFileErrorLog(lineNumber, column_number + 1, INVALID_COLUMN_MESSAGE);
                    }
                    else
                    {
                        if (targetInstrumentAnalyzer.isSerialNumberColumn(data[column_number]))
                        {
                            targetInstrumentSerialNumberColumnNumber = column_number;
                        }
                        else if (targetInstrumentAnalyzer.isDateColumn(data[column_number]))
                        {
                            targetInstrumentDateColumnNumber = column_number;
                        }
                    }
                }
            }

            // Fewer named columns than the analyzer expects is only logged here and does not by
            // itself stop this step. The nonempty log still stops the handoff to the managers at
            // the end of analyzePatternData.
            if (data_count < targetInstrumentAnalyzer.getMaxColumnLength())
            {
                writePatternFileErrorLog(lineNumber, COLUMN_MISSING_MESSAGE);
            }

            if (isNoError == false) { return false; }

            targetInstrumentColumnHeader = String.Join(STRING_SPLITTER, data);

            readCsvLine(parser, ref data, ref lineNumber, ref isEndOfData);

            if (isEndOfData == true)
            {
                writePatternFileErrorLog(lineNumber, 1, INVALID_PARAMETER_MESSAGE);
                return false;
            }

            // Short rows are padded so that data[j] exists for every header column.
            data = padCsvLine(data, data_sort.Length);

            // Values are set in the analyzer's index order, not file order. With data_sort { 1,
            // -1, 0 } and row "x,,y", setData(0, "y") runs before setData(1, "x"). If two headers
            // map to the same index, setData runs for each of them, in column order.
            for (int i = 0; i < targetInstrumentAnalyzer.getMaxColumnLength(); i++)
            {
                for (int j = 0; j < data_sort.Length; j++)
                {
                    if (i == data_sort[j])
                    {
                        int resCode = targetInstrumentAnalyzer.setData(i, data[j]);
                        if (resCode != NO_ERROR)
                        {
                            isNoError = false;
                            string errorMessage = string.Empty;
                            if (ERROR_CONVERTER.TryGetValue(resCode, out errorMessage) == false)
                            {
                                errorMessage = string.Empty;    //検知されたエラーコードとコンバータが一致しなかった場合、エラーログの詳細を空にする
                            }
                            // Column numbers in the log are one-based file columns (j + 1). The
                            // first failing value ends the step.
                            writePatternFileErrorLog(lineNumber, j + 1, errorMessage);
                            return false;
                        }
                    }
                }
            }

            // Stores the padded row, so it can hold more fields than the file line had.
            targetInstrumentData = String.Join(STRING_SPLITTER, data);

            return true;
        }

        /// <summary>
        /// Works like the target header search but uses the reference analyzer. Any lines between
        /// the target data row and the reference header are skipped.
        /// </summary>
        private bool searchReferenceHeaderOrTerminate(TextFieldParser parser)
        {
            long lineNumber = 0;
            bool isEndOfData = false;
            string[] data = new string[] { };

            do
            {
                lineNumber = 0;
                isEndOfData = false;
                data = new string[] { };

                readCsvLine(parser, ref data, ref lineNumber, ref isEndOfData);

                if (isEndOfData == true)
                {
                    writePatternFileErrorLog(lineNumber, HEADER_MISSING_MESSAGE);
                    return false;
                }
            } while (!referenceInstrumentAnalyzer.checkHeader(data));

            referenceInstrumentHeader = String.Join(STRING_SPLITTER, data);

            return true;
        }

        /// <summary>
        /// Same column mapping as the target section, but it then reads many data rows, one per
        /// reference instrument. It ends when the calibration point header appears, and consumes
        /// that header line itself.
        /// </summary>
        private bool sortReferenceColumnOrTerminate(TextFieldParser parser)   //Reference使用機器パターンファイルのコラム名での並べ替え
        {
            bool isNoError = true;
            int data_count = 0;
            long lineNumber = 0;

            bool isEndOfData = false;
            string[] data = new string[] { };

            readCsvLine(parser, ref data, ref lineNumber, ref isEndOfData);

            // See the target section: the file column maps to the analyzer index, or -1 for a
            // blank header.
            int[] data_sort = Enumerable.Repeat<int>(-1, data.Length).ToArray();

            if (isEndOfData == true)
            {
                writePatternFileErrorLog(lineNumber, COLUMN_MISSING_MESSAGE);
                return false;
            }

            for (int column_number = 0; column_number < data.Length; column_number++)
            {
                if (data[column_number] != string.Empty)
                {
                    data_count++;

                    if (referenceInstrumentAnalyzer.sortColumnHeader(data[column_number], ref data_sort[column_number]) == false)
                    {
                        isNoError = false;
                        writePatternFileErrorLog(lineNumber, column_number + 1, INVALID_COLUMN_MESSAGE);
                    }
                    else
                    {
                        if (referenceInstrumentAnalyzer.isSerialNumberColumn(data[column_number]))
                        {
                            referenceInstrumentSerialNubmerColumnNumber = column_number;
                        }
                    }
                }
            }

            if (data_count < referenceInstrumentAnalyzer.getMaxColumnLength())  //使用リファレンス機器情報列,重要度記号列,機器分類が全部あるか否か
            {
                writePatternFileErrorLog(lineNumber, COLUMN_MISSING_MESSAGE);
            }
            
            if (isNoError == false) { return false; }

            referenceInstrumentColumnHeader = String.Join(STRING_SPLITTER, data);
            
            // The loop has no exit condition of its own. It leaves only on the point header, on
            // end of data, or on the first setData error.
            for (int referenceDataCount = 0; ; referenceDataCount++)
            {
                readCsvLine(parser, ref data, ref lineNumber, ref isEndOfData);

                if (isEndOfData == true)
                {
                    writePatternFileErrorLog(lineNumber, HEADER_MISSING_MESSAGE);
                    return false;
                }

                // The point header line is consumed here. It is stored as pointHeader, so the next
                // step starts directly at the point column row.
                if (calibrationPointAnalyzer.checkHeader(data)) //Calibration項目の探知
                {
                    // referenceDataCount counts every row read before the header, ignored ones
                    // included, while the list length counts only the instruments the analyzer
                    // kept. Either being zero fails with a missing-parameter entry.
                    if ((referenceDataCount == 0) || (referenceInstrumentAnalyzer.getReferenceInstrumentListLength() < 1))
                    {
                        writePatternFileErrorLog(lineNumber, PARAMETER_MISSING_MESSAGE);
                        return false;
                    }

                    pointHeader = String.Join(STRING_SPLITTER, data);

                    break;
                }
                else　//なにも見つからなかったら読み込み続行
                {
                    data = padCsvLine(data, data_sort.Length);
                    // Ignored rows are neither passed to setData nor stored in
                    // referenceInstrumentDataList.
                    if (!referenceInstrumentAnalyzer.checkIgnoredReference(data)) //特定(Ignore)されたデータ列を除去する
                    {
                        for (int i = 0; i < referenceInstrumentAnalyzer.getMaxColumnLength(); i++)
                        {
                            for (int j = 0; j < data_sort.Length; j++)
                            {
                                if (i == data_sort[j])
                                {
                                    // Whether each setData call adds to the instrument list or
                                    // updates the current instrument is up to the reference
                                    // analyzer. This loop only supplies the values in index order.
                                    int resCode = referenceInstrumentAnalyzer.setData(i, data[j]);
                                    if (resCode != NO_ERROR)
                                    {
                                        isNoError = false;
                                        string errorMessage = string.Empty;
                                        if (ERROR_CONVERTER.TryGetValue(resCode, out errorMessage) == false)

                                        {
                                            errorMessage = string.Empty;    //検知されたエラーコードとコンバータが一致しなかった場合、エラーログの詳細を空にする
                                        }
                                        writePatternFileErrorLog(lineNumber, j + 1, errorMessage);
                                        return false;
                                    }
                                }
                            }
                        }
                        referenceInstrumentDataList.Add(String.Join(STRING_SPLITTER, data));
                    }
                }
            }

            return true;
        }

        private bool searchPointHeader(TextFieldParser parser)
        {
            return true;
        }

        /// <summary>
        /// Maps the point column row and then reads calibration point rows until the result header.
        /// Rows that checkUserCommand accepts go to setUserCommand instead of becoming points.
        /// </summary>
        private bool sortPointColumnOrTerminate(TextFieldParser parser)   //Calibration使用機器パターンファイルのコラム名での並べ替え
        {
            bool isNoError = true;
            int data_count = 0;
            long lineNumber = 0;

            bool isEndOfData = false;
            string[] data = new string[] { };

            readCsvLine(parser, ref data, ref lineNumber, ref isEndOfData);

            // See the target section: the file column maps to the analyzer index, or -1 for a
            // blank header.
            int[] data_sort = Enumerable.Repeat<int>(-1, data.Length).ToArray();

            if (isEndOfData == true)
            {
                writePatternFileErrorLog(lineNumber, COLUMN_MISSING_MESSAGE);
                return false;
            }

            for (int column_number = 0; column_number < data.Length; column_number++)
            {
                if (data[column_number] != string.Empty)
                {
                    data_count++;

                    if (calibrationPointAnalyzer.sortColumnHeader(data[column_number], ref data_sort[column_number]) == false)
                    {
                        isNoError = false;
                        writePatternFileErrorLog(lineNumber, column_number + 1, INVALID_COLUMN_MESSAGE);
                    }
                    else
                    {
                        // Only the first matching role is recorded for a header. If the same role
                        // appears in two columns, the later column wins.
                        if (calibrationPointAnalyzer.isGeneratedValueColumn(data[column_number]))
                        {
                            pointGeneratedValueColumnNumber = column_number;
                        }
                        else if (calibrationPointAnalyzer.isMeasuredValueColumn(data[column_number]))
                        {
                            pointMeasuredValueColumnNumber = column_number;
                        }
                        else if (calibrationPointAnalyzer.isMinToleranceColumn(data[column_number]))
                        {
                            pointMinToleranceColumnNumber = column_number;
                        }
                        else if (calibrationPointAnalyzer.isMaxToleranceColumn(data[column_number]))
                        {
                            pointMaxToleranceColumnNumber = column_number;
                        }
                        else if (calibrationPointAnalyzer.isPercentOfSpecColumn(data[column_number]))
                        {
                            pointPercentOfSpecColumnNumber = column_number;
                        }
                        else if (calibrationPointAnalyzer.isErrorRateColumn(data[column_number]))
                        {
                            pointErrorRateColumnNumber = column_number;
                        }
                        else if (calibrationPointAnalyzer.isResultColumn(data[column_number]))
                        {
                            pointResultColumnNumber = column_number;
                        }
                    }
                }
            }

            if (data_count < calibrationPointAnalyzer.getMaxColumnLength())
            {
                writePatternFileErrorLog(lineNumber, COLUMN_MISSING_MESSAGE);
            }

            if (isNoError == false) { return false; }

            pointColumnHeader = String.Join(STRING_SPLITTER, data);

            // The point analyzer gets the instruments parsed by the two earlier steps, so this
            // step must run after both of them.
            calibrationPointAnalyzer.setTargetInstrument(targetInstrumentAnalyzer.getTargetInstrument());
            calibrationPointAnalyzer.setReferenceInstrumentList(referenceInstrumentAnalyzer.getReferenceInstrumentList());
            
            for (;;)
            {
                readCsvLine(parser, ref data, ref lineNumber, ref isEndOfData);
                
                // At end of data the error is logged and the loop breaks instead of returning
                // false. The step still returns true, and the nonempty log later stops the
                // handoff.
                if (isEndOfData == true)
                {
                    writePatternFileErrorLog(lineNumber, HEADER_MISSING_MESSAGE);
                    break;
                }

                if (resultManager.checkHeader(data))
                {
                    // A result header that arrives before any calibration point was built fails
                    // with a missing-parameter entry.
                    if (calibrationPointAnalyzer.getCalibrationPointListLength() < 1)
                    {
                        writePatternFileErrorLog(lineNumber, PARAMETER_MISSING_MESSAGE);
                        return false;
                    }

                    break;
                }

                if (calibrationPointAnalyzer.checkUserCommand(data))
                {
                    calibrationPointAnalyzer.setUserCommand(data);
                }
                else
                {
                    data = padCsvLine(data, data_sort.Length);
                    // A new point is started before its fields are set. setData then fills that
                    // point.
                    calibrationPointAnalyzer.makeCalibrationPoint();

                    for (int i = 0; i < calibrationPointAnalyzer.getMaxColumnLength(); i++)
                    {
                        for (int j = 0; j < data_sort.Length; j++)
                        {
                            if (i == data_sort[j])
                            {
                                int resCode = calibrationPointAnalyzer.setData(i, data[j]);
                                // Unlike the other sections, a bad value does not end the step.
                                // Every failing field of every row gets logged and reading
                                // continues.
                                if (resCode != NO_ERROR)
                                {
                                    string errorMessage = string.Empty;
                                    if (ERROR_CONVERTER.TryGetValue(resCode, out errorMessage) == false)
                                    {
                                        errorMessage = string.Empty;    //検知されたエラーコードとコンバータが一致しなかった場合、エラーログの詳細を空にする
                                    }
                                    writePatternFileErrorLog(lineNumber, j + 1, errorMessage);
                                }
                            }
                        }
                    }

                    // Once the log holds any entry, from this file or left over from earlier,
                    // later rows are still parsed. They are no longer finalised with makeContents
                    // and calcurateErrorGeneratedValue, and they are not stored.
                    if (getPatternFileErrorLogCount() == 0)
                    {
                        calibrationPointAnalyzer.makeContents();
                        calibrationPointAnalyzer.calcurateErrorGeneratedValue();
                        pointDataList.Add(String.Join(STRING_SPLITTER, data));
                    }
                }
            }

            return true;
        }
        //----------------------------

        internal bool makePatternFile(string filePath)
        {
            // Quick scan for listing purposes. It reads only the target block, logs nothing, and
            // returns false on any problem.
            TextFieldParser parser = takeCsvFileParser(filePath);

            // The cPatternFile is created, and given its path, before the parser is checked. A
            // failed scan therefore still leaves a pattern file that carries only the path.
            patternFile = new cPatternFile();
            patternFile.setFilePath(filePath);

            if (parser == null) { return false; }

            long lineNumber = 0;
            bool isEndOfData = false;
            string[] data = new string[] { };

            // Lines are skipped until the target analyzer recognises its header. The format
            // section is not checked in this scan.
            do
            {
                readCsvLine(parser, ref data, ref lineNumber, ref isEndOfData);
                
                if (isEndOfData == true)
                {
                    releaseCsvFileParser(parser);
                    return false;
                }

            } while (!targetInstrumentAnalyzer.checkHeader(data)); //ヘッダが見つからない限り、繰返し

            readCsvLine(parser, ref data, ref lineNumber, ref isEndOfData);

            int[] data_sort = Enumerable.Repeat<int>(-1, data.Length).ToArray();

            if (isEndOfData == true)
            {
                releaseCsvFileParser(parser);
                return false;
            }

            for (int column_number = 0; column_number < data.Length; column_number++)
            {
                if (data[column_number] != string.Empty)
                {
                    // Any unrecognised column header fails the scan at once; missing columns are
                    // not checked here.
                    if (targetInstrumentAnalyzer.sortColumnHeader(data[column_number], ref data_sort[column_number]) == false)
                    {
                        releaseCsvFileParser(parser);
                        return false;
                    }
                }
            }

            readCsvLine(parser, ref data, ref lineNumber, ref isEndOfData);

            if (isEndOfData == true)
            {
                releaseCsvFileParser(parser);
                return false;
            }

            data = padCsvLine(data, data_sort.Length);

            // Uses the same data_sort index mapping as the full parse. The analyzer decides which
            // index is the model and which is the contents; other columns are ignored.
            for (int i = 0; i < data_sort.Length; i++)
            {
                if (targetInstrumentAnalyzer.isModelColumn(data_sort[i]))
                {
                    patternFile.setModel(data[i]);
                }
                else if (targetInstrumentAnalyzer.isContentsColumn(data_sort[i]))
                {
                    patternFile.setContents(data[i]);
                }
            }

            patternFile.setFilePath(filePath);

            releaseCsvFileParser(parser);

            return true;
        }

        internal cPatternFile getPatternFile() { return patternFile; }

        internal void clearPatternFile() { patternFile = null; }
        //----------------------------

        private void analyzePatternData(TextFieldParser parser)
        {
            // The order is fixed because each step starts on the line after the one where the
            // previous step stopped. Reordering, or adding a step that reads lines, would shift
            // every later section.
            pAnalyzer[] analyzeOrder = new pAnalyzer[]
            {
                new pAnalyzer(searchFormatHeaderOrTerminate),
                new pAnalyzer(takeFormatDataOrTerminate),
                new pAnalyzer(searchTargetHeaderOrTerminate),
                new pAnalyzer(sortTargetColumnOrTerminate),
                new pAnalyzer(searchReferenceHeaderOrTerminate),
                new pAnalyzer(sortReferenceColumnOrTerminate),
                new pAnalyzer(sortPointColumnOrTerminate)
            };

            foreach(pAnalyzer analyzer in analyzeOrder)
            {
                // The first false stops the parse. Later sections are not read, and their fields
                // keep their previous values.
                if(!analyzer(parser))
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Runs the full parse and, only if the error log stays empty, hands the results to the
        /// managers. Call clearPatternData, and clearPatternFileErrorLog, before parsing another
        /// file, because the row lists and analyzer contents accumulate.
        /// </summary>
        internal void analyzePatternData(string filePath)
        {
            TextFieldParser parser = takeCsvFileParser(filePath);

            if (parser == null)
            {
                // An unopenable file is logged as a missing header at row -1, which is also what
                // blocks the handoff.
                writePatternFileErrorLog(-1, HEADER_MISSING_MESSAGE);
                return;
            }

            try
            {
                analyzePatternData(parser);
            }
            catch (MalformedLineException)
            {
                // ReadFields throws this when a line cannot be parsed, for example because of an
                // unclosed quoted field. ErrorLineNumber gives the offending line.
                writePatternFileErrorLog(parser.ErrorLineNumber, INVALID_PARAMETER_MESSAGE);
            }
            finally
            {
                // The parser is closed on every path out of the try, including other exceptions,
                // which still propagate to the caller.
                releaseCsvFileParser(parser);
            }

            if (errorLogList.Count > 0) { return; }

            // Path.ChangeExtension with null removes the extension and its dot before the suffix
            // is added.
            backupManager.setBackupListFilePath(Path.ChangeExtension(filePath, null) + BACKUP_FILE_NAME_SUFFIX);

            // Both the target analyzer and the calibration manager use the pattern file's folder
            // as their directory.
            targetInstrumentAnalyzer.setDirectoryPath(Path.GetDirectoryName(filePath));
            targetManager.setInstrument(targetInstrumentAnalyzer.getTargetInstrument());
            referenceManager.setReferenceInstrumentTable(referenceInstrumentAnalyzer.getReferenceInstrumentList());
            calibrationManager.setCalibrationPointTable(calibrationPointAnalyzer.getCalibrationPointList());
            calibrationManager.setDirectoryPath(Path.GetDirectoryName(filePath));

            resultManager.setFormatHeader(formatHeader);
            resultManager.setFormatColumnHeader(formatColumnHeader);
            resultManager.setFormatData(formatData);

            resultManager.setTargetInstrumentHeader(targetInstrumentHeader);
            resultManager.setTargetInstrumentColumnHeader(targetInstrumentColumnHeader);
            resultManager.setTargetInstrumentDateColumnNumber(targetInstrumentDateColumnNumber);
            resultManager.setTargetInstrumentData(targetInstrumentData);
            resultManager.setTargetInstrumentSerialNumberColumnNumber(targetInstrumentSerialNumberColumnNumber);

            resultManager.setReferenceInstrumentHeader(referenceInstrumentHeader);
            resultManager.setReferenceInstrumentColumnHeader(referenceInstrumentColumnHeader);
            resultManager.setReferenceInstrumentData(referenceInstrumentDataList.ToArray());
            resultManager.setReferenceInstrumentSerialNumberColumnNumber(referenceInstrumentSerialNubmerColumnNumber);

            resultManager.setPointHeader(pointHeader);
            resultManager.setPointColumnHeader(pointColumnHeader);
            resultManager.setPointData(pointDataList.ToArray());
            resultManager.setPointGeneratedValueColumnNumber(pointGeneratedValueColumnNumber);
            resultManager.setPointMeasuredValueColumnNumber(pointMeasuredValueColumnNumber);
            resultManager.setPointPercentOfSpecColumnNumber(pointPercentOfSpecColumnNumber);
            resultManager.setPointMinToleranceColumnNumber(pointMinToleranceColumnNumber);
            resultManager.setPointMaxToleranceColumnNumber(pointMaxToleranceColumnNumber);
            resultManager.setPointErrorRateColumnNumber(pointErrorRateColumnNumber);
            resultManager.setPointResultColumnNumber(pointResultColumnNumber);
        }

        internal void clearPatternData()
        {
            // Resets the column positions and clears the stored rows and the analyzer contents so
            // the next parse starts fresh. The error log is cleared separately.
            targetInstrumentSerialNumberColumnNumber = -1;
            targetInstrumentDateColumnNumber = -1;

            referenceInstrumentSerialNubmerColumnNumber = -1;

            pointGeneratedValueColumnNumber = -1;
            pointMeasuredValueColumnNumber = -1;
            pointPercentOfSpecColumnNumber = -1;
            pointErrorRateColumnNumber = -1;
            pointResultColumnNumber = -1;

            referenceInstrumentDataList.Clear();
            pointDataList.Clear();

            targetInstrumentAnalyzer.clearTargetInstrument();
            referenceInstrumentAnalyzer.clearReferenceInstrument();
            referenceInstrumentAnalyzer.clearReferenceInstrumentList();
            referenceInstrumentAnalyzer.initializeAnalyzerProperty();

            calibrationPointAnalyzer.clearTargetInstrument();
            calibrationPointAnalyzer.clearReferenceInstrumentList();
            calibrationPointAnalyzer.clearCalibrationPoint();
            calibrationPointAnalyzer.clearCalibrationPointList();
        }

        //---------------------------

        internal string getTimeStamp()
        {
            // The text comes from the current culture's DateTime format with slashes, colons and
            // spaces removed, so its layout and length depend on that culture.
            return DateTime.Now.ToString().Replace("/", "").Replace(":", "").Replace(" ", "");
        }

        /// <summary>
        /// A missing file gives an empty array and false instead of an exception.
        /// </summary>
        internal bool readTextDataList(string filePath, ref string[] data)
        {
            if (!File.Exists(filePath))
            {
                data = new string[] { };
                return false;
            }

            data = File.ReadAllLines(filePath);

            return true;
        }

        internal bool makeTextDataList(string directoryPath, string fileName, ref string[] data)
        {
            return makeTextDataList(Path.Combine(directoryPath, fileName), ref data);
        }

        /// <summary>
        /// Overwrites any existing file, one line per array element, in the platform default
        /// encoding. Always returns true; write failures surface as exceptions.
        /// </summary>
        internal bool makeTextDataList(string filePath, ref string[] data)
        {
            File.WriteAllLines(filePath, data, Encoding.Default);
            return true;
        }

        //---------------------------

        internal string[] searchFile(string directoryPath, string fileName)
        {
            // fileName is used as a search pattern, so wildcards such as "*" apply. Only the top
            // level of directoryPath is searched.
            return Directory.EnumerateFiles(directoryPath, fileName).ToArray();
        }

        internal void deleteFile(string filePath)
        {
            // File.Delete does not throw when the file does not exist, but it does throw for a
            // missing directory or a file in use.
            File.Delete(filePath);
        }
    }
}
