/*
 * Turns mail and contact data into export files. GetEmailCSVString renders one MapiMessage as a
 * quoted CSV row. ReadSQLData copies a SQLite contacts database, queries each contact's fields,
 * and appends one CSV line per contact through AddAppleContactToCSV. ConvertCSVVCF rereads a CSV
 * file and writes one block of prefixed property lines per row, and GetRow splits a CSV line into
 * a fixed number of fields. FindAppleMailPath probes the user's profile for the mail folder and a
 * readable file inside it, setting the paths and flags the first tab relies on. The export methods
 * share lists and counters with the rest of the partial class, and after each contact they queue
 * UI refreshes with BeginInvokeOnMainThread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
using AppKit;
using Aspose.Email.Mapi;
using Foundation;
using Mono.Data.Sqlite;

namespace AppleMail
{
    public partial class ViewController : NSViewController
    {
        #region MacOS Apple Mail Converter Tab 1 functions

        /// <summary>
        /// Builds six quoted fields, each followed by a comma, so the row ends with a comma:
        /// delivery time, subject, body, sender address, the To display list and the Cc display
        /// list. Each field has its own try, so one unreadable or null property gives an empty ""
        /// field and the column count stays at six. If the outer block fails, it returns whatever
        /// was built so far, or an empty string.
        /// </summary>
        private string GetEmailCSVString(MapiMessage mapiMessageItem)
        {
            string mailStr = string.Empty;

            try
            {
                // c is the quote character and c1 the field separator; every field is wrapped in c
                // and closed with c1.
                char c = '"';
                char c1 = ',';
                try
                {
                    DateTime dDate = mapiMessageItem.DeliveryTime;
                    // DateTime.ToString() with no format follows the current culture. The date's
                    // text is not passed through the quote-doubling Replace used for the other
                    // fields.
                    mailStr += c + dDate.ToString() + c + c1;
                }
                catch (Exception)
                {
                    // c.ToString() is needed here. char + char would add the two character codes
                    // and give an int, but a string on the left makes every + a concatenation,
                    // which yields "" followed by a comma.
                    mailStr += c.ToString() + c + c1;
                }

                try
                {
                    // Doubling inner quotes keeps the text inside one CSV cell: a subject He said
                    // "hi" becomes "He said ""hi""",. A null Subject throws on Replace and lands
                    // in the catch, which writes an empty field.
                    mailStr += c + mapiMessageItem.Subject.Replace("\"", "\"\"") + c + c1;
                }
                catch (Exception)
                {
                    mailStr += c.ToString() + c + c1;
                }

                try
                {
                    string strMsgBody = mapiMessageItem.Body;
                    // The body keeps any commas and line breaks, because they sit inside the
                    // quoted field; only its quotes are doubled.
                    strMsgBody = strMsgBody.Replace("\"", "\"\"");
                    mailStr += c + strMsgBody + c + c1;
                }
                catch (Exception)
                {
                    mailStr += c.ToString() + c + c1;
                }
                try
                {
                    mailStr += c + mapiMessageItem.SenderEmailAddress.Replace("\"", "\"\"") + c + c1;
                }
                catch (Exception)
                {
                    mailStr += c.ToString() + c + c1;
                }
                try
                {
                    mailStr += c + mapiMessageItem.DisplayTo.Replace("\"", "\"\"") + c + c1;
                }
                catch (Exception)
                {
                    mailStr += c.ToString() + c + c1;
                }
                try
                {
                    // Of the field catches, only the one for the Cc field logs its exception; the
                    // others just write an empty field.
                    mailStr += c + mapiMessageItem.DisplayCc.Replace("\"", "\"\"") + c + c1;
                }
                catch (Exception ex)
                {
                    var strConversionException = string.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + strConversionException + " in VC.GECSVS01");
                    mailStr += c.ToString() + c + c1;
                }
            }
            catch (Exception ex)
            {
                var strConversionException = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strConversionException + " in VC.GECSVS02");
            }
            return mailStr;
        }

        /// <summary>
        /// Works on a copy of the database at strDestFilePath plus a constant name, so queries
        /// never open the source file itself. It returns 2 when the copy, connection or command
        /// fails, 1 when the first query yields no rows, and 0 after the rows are processed. The
        /// first query fills DBTempList1 and DBTempList2 with two integer columns per row. For each
        /// row it then runs up to four more queries keyed by the DBTempList2 value and appends one
        /// CSV line to CSVFile.
        /// </summary>
        public int ReadSQLData(string CSVFile, string file)
        {
            string wcFileName = strDestFilePath + ConstantsDll.TenEightThree;
            SqliteConnection m_dbConnection = null;
            try
            {
                // Overwrites any earlier copy. If the copy fails, nothing has been opened yet, so
                // the method returns 2 without any cleanup.
                File.Copy(file, wcFileName, true);
                // From here on, file names the copy, so every cleanup block below builds its
                // companion names from the copy's path.
                file = wcFileName;
            }
            catch (Exception ex)
            {
                var strConversionException = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strConversionException + " in VC.RSD.0918");
                return 2;
            }
            m_dbConnection = null;
            try
            {
                string strState, strResult, strPath = "";
                string strLine = "";
                int result = 0;

                try
                {
                    // The connection string is a constant prefix followed by the copy's path.
                    m_dbConnection = new SqliteConnection(ConstantsDll.TenEightTwo + file);
                    if (m_dbConnection != null)
                    {
                        m_dbConnection.Open();
                        if (m_dbConnection.State != System.Data.ConnectionState.Open)
                        {
                            Log.WriteErrorLog("SQLite open command failed in RSQLD00");
                            // The cleanup block, repeated on every exit, deletes the copy, then
                            // the copy's name with one constant suffix appended, then file with
                            // another suffix. Each delete is guarded by File.Exists, and IO errors
                            // are only logged, so the return code still goes out.
                            try
                            {
                                if (File.Exists(wcFileName))
                                {
                                    File.Delete(wcFileName);
                                }
                                wcFileName += ConstantsDll.TenEightZero;
                                if (File.Exists(wcFileName))
                                {
                                    File.Delete(wcFileName);
                                }
                                wcFileName = file + ConstantsDll.TenSevenNine;
                                if (File.Exists(wcFileName))
                                {
                                    File.Delete(wcFileName);
                                }
                            }
                            catch (Exception ex)
                            {
                                var strConversionException = string.Format("{0} exception caught", ex);
                                Log.WriteErrorLog(" " + strConversionException + " in VC.RSD.0919");
                            }
                            return 2;
                        }
                        var cmd = m_dbConnection.CreateCommand();
                        if (cmd != null)
                        {
                            // This first query returns one row per contact; columns 0 and 1 must
                            // both parse as Int32.
                            cmd.CommandText = ConstantsDll.TenEightOne;
                            using (var reader1 = cmd.ExecuteReader())
                            {
                                while (reader1.Read())
                                {
                                    result++;
                                    strResult = reader1[0].ToString();
                                    // A DBNull cell turns into "" and makes Int32.Parse throw. The
                                    // exception leaves the reader loop and reaches the catch
                                    // below, which logs it and lets processing go on with the rows
                                    // counted so far.
                                    DBTempList1.Add(Int32.Parse(strResult));
                                    strResult = reader1[1].ToString();
                                    DBTempList2.Add(Int32.Parse(strResult));
                                }
                            }

                            // The connection is closed after each query; every later query reopens
                            // it only when its State is not Open.
                            m_dbConnection.Close();
                        }
                        else
                        {
                            Log.WriteErrorLog("SQLite create command failed in RSQLD02");
                            if (m_dbConnection != null)
                            {
                                m_dbConnection.Close();
                            }
                            try
                            {
                                if (File.Exists(wcFileName))
                                {
                                    File.Delete(wcFileName);
                                }
                                wcFileName += ConstantsDll.TenEightZero;
                                if (File.Exists(wcFileName))
                                {
                                    File.Delete(wcFileName);
                                }
                                wcFileName = file + ConstantsDll.TenSevenNine;
                                if (File.Exists(wcFileName))
                                {
                                    File.Delete(wcFileName);
                                }
                            }
                            catch (Exception ex)
                            {
                                var strConversionException = string.Format("{0} exception caught", ex);
                                Log.WriteErrorLog(" " + strConversionException + " in VC.RSD.0919");
                            }
                            return 2;
                        }
                    }
                    else
                    {
                        Log.WriteErrorLog("SQLite connextion initialize in RSQLD01");
                        if (m_dbConnection != null)
                        {
                            m_dbConnection.Close();
                        }
                        try
                        {
                            if (File.Exists(wcFileName))
                            {
                                File.Delete(wcFileName);
                            }
                            wcFileName += ConstantsDll.TenEightZero;
                            if (File.Exists(wcFileName))
                            {
                                File.Delete(wcFileName);
                            }
                            wcFileName = file + ConstantsDll.TenSevenNine;
                            if (File.Exists(wcFileName))
                            {
                                File.Delete(wcFileName);
                            }
                        }
                        catch (Exception ex)
                        {
                            var strConversionException = string.Format("{0} exception caught", ex);
                            Log.WriteErrorLog(" " + strConversionException + " in VC.RSD.0919");
                        }
                        return 2;
                    }
                }
                catch (Exception ex)
                {
                    // Only the exception message is logged here, and execution falls through, so
                    // the contact loop still runs for the rows already collected.
                    var strConversionException = string.Format("{0} exception caught", ex.Message);
                    Log.WriteErrorLog(" " + strConversionException + " in RSQLD03");
                }
                // Records the total row count for the current input, before the cap below can stop
                // the loop.
                TotContactCountList[iInputListForIndexGlobal] = result;
                // No rows: the method cleans up and returns 1 without creating or touching the CSV
                // file.
                if (result == 0)
                {
                    if (m_dbConnection != null)
                    {
                        m_dbConnection.Close();
                    }
                    try
                    {
                        if (File.Exists(wcFileName))
                        {
                            File.Delete(wcFileName);
                        }
                        wcFileName += ConstantsDll.TenEightZero;
                        if (File.Exists(wcFileName))
                        {
                            File.Delete(wcFileName);
                        }
                        wcFileName = file + ConstantsDll.TenSevenNine;
                        if (File.Exists(wcFileName))
                        {
                            File.Delete(wcFileName);
                        }
                    }
                    catch (Exception ex)
                    {
                        var strConversionException = string.Format("{0} exception caught", ex);
                        Log.WriteErrorLog(" " + strConversionException + " in VC.RSD.0919");
                    }
                    return 1;
                }
                // result is at least 1 here, so the division never divides by zero. For example,
                // ProgressVal1 of 100 over 4 contacts adds 25 to ProgressDisplay per contact.
                ProgressVal2 = ProgressVal1 / result;
                for (var i = 0; i < result; i++)
                {
                    // When the export type is 7 and the product type equals ConstantsDll.SixOne,
                    // the loop stops once iTotContactConverted reaches 25. That counter is not
                    // reset in this method, so contacts converted earlier count toward the cap.
                    if (iExportType == 7 && strProductType == ConstantsDll.SixOne && iTotContactConverted >= 25)
                    {
                        break;
                    }

                    try
                    {
                        if (m_dbConnection.State != System.Data.ConnectionState.Open)
                        {
                            m_dbConnection.Open();
                        }
                        var cmd1 = m_dbConnection.CreateCommand();
                        strState = "";
                        if (cmd1 != null)
                        {
                            // Each per-contact query is a constant text with this row's
                            // DBTempList2 value appended.
                            var strCMD = ConstantsDll.TenSevenEight;
                            strCMD += DBTempList2[i].ToString();
                            cmd1.CommandText = strCMD;
                            using (var reader1 = cmd1.ExecuteReader())
                            {
                                while (reader1.Read())
                                {
                                    // If the query returns several rows, the value from the last
                                    // row wins.
                                    strState = reader1[0].ToString();
                                }
                            }
                            m_dbConnection.Close();
                            // The fallback query runs only when the first lookup found nothing or
                            // an empty value. A hit from it is stored as ConstantsDll.TenSevenSix
                            // followed by the value.
                            if (strState == "")
                            {
                                if (m_dbConnection.State != System.Data.ConnectionState.Open)
                                {
                                    m_dbConnection.Open();
                                }
                                var cmd2 = m_dbConnection.CreateCommand();
                                strCMD = ConstantsDll.TenSevenFive;
                                strCMD += DBTempList2[i].ToString();
                                cmd2.CommandText = strCMD;
                                using (var reader2 = cmd2.ExecuteReader())
                                {
                                    while (reader2.Read())
                                    {
                                        strState = ConstantsDll.TenSevenSix;
                                        strState += reader2[0].ToString();
                                    }
                                }

                                m_dbConnection.Close();
                            }
                        }
                        else
                        {
                            Log.WriteErrorLog(ConstantsDll.TenSevenSeven);
                            strState = "";
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed lookup leaves the value empty instead of skipping the contact,
                        // so the contact still gets a CSV line.
                        strState = "";
                        var strConversionException = string.Format("{0} exception caught", ex);
                        Log.WriteErrorLog(" " + strConversionException + " in RSQLD05");
                    }
                    // The names are reset for every contact, so a failed lookup never carries over
                    // the previous contact's names.
                    string firstName = "", lastName = "";
                    try
                    {
                        strPath = "";
                        if (m_dbConnection.State != System.Data.ConnectionState.Open)
                        {
                            m_dbConnection.Open();
                        }
                        var cmd1 = m_dbConnection.CreateCommand();
                        if (cmd1 != null)
                        {
                            var strCMD = ConstantsDll.TenSevenThree;
                            strCMD += DBTempList2[i].ToString();
                            cmd1.CommandText = strCMD;
                            using (var reader1 = cmd1.ExecuteReader())
                            {
                                while (reader1.Read())
                                {
                                    firstName = reader1[0].ToString();
                                    // As with the other lookups, the last returned row supplies
                                    // both names.
                                    lastName = reader1[1].ToString();
                                }
                            }
                            m_dbConnection.Close();
                        }
                        else
                        {
                            Log.WriteErrorLog(ConstantsDll.TenSevenFour);
                            firstName = "";
                            lastName = "";
                        }
                    }
                    catch (Exception ex)
                    {
                        var strConversionException = string.Format("{0} exception caught", ex);
                        Log.WriteErrorLog(" " + strConversionException + " in RSQLD07");
                        firstName = "";
                        lastName = "";
                    }
                    try
                    {
                        // The path query runs only when this row's DBTempList1 value is not 1;
                        // otherwise strPath stays empty.
                        if (DBTempList1[i] != 1)
                        {
                            strPath = "";
                            if (m_dbConnection.State != System.Data.ConnectionState.Open)
                            {
                                m_dbConnection.Open();
                            }
                            var cmd1 = m_dbConnection.CreateCommand();
                            if (cmd1 != null)
                            {
                                var strCMD = ConstantsDll.TenSevenOne;
                                strCMD += DBTempList2[i].ToString();
                                cmd1.CommandText = strCMD;
                                // The connection is not closed after this query. The next
                                // iteration's State check and the Close after the loop handle it.
                                using (var reader1 = cmd1.ExecuteReader())
                                {
                                    while (reader1.Read())
                                    {
                                        strPath = reader1[0].ToString();
                                    }
                                }
                            }
                            else
                            {
                                Log.WriteErrorLog(ConstantsDll.TenSevenTwo);
                                strPath = "";
                            }
                        }
                        else
                        {
                            strPath = "";
                        }
                    }
                    catch (Exception ex)
                    {
                        var strConversionException = string.Format("{0} exception caught", ex);
                        Log.WriteErrorLog(" " + strConversionException + " in RSQLD09");
                        strPath = "";
                    }
                    // All four values, even empty ones, go to GetCSVStringForAppleContact, so
                    // every processed contact produces one line.
                    strLine = Constants.class1Obj.GetCSVStringForAppleContact(strState, firstName, lastName, strPath);
                    AddAppleContactToCSV(CSVFile, strLine);

                    // Progress and status updates happen only for export type 7. Each UI refresh
                    // is queued as its own block via BeginInvokeOnMainThread, and those blocks
                    // read the shared status fields when they run.
                    if (iExportType == 7)
                    {
                        ProgressDisplay += ProgressVal2;
                        iTotContactConverted++;
                        TotConvertedContactCountList[iInputListForIndexGlobal] = iTotContactConverted;
                        // The status text is a constant prefix followed by the contact's first
                        // name.
                        Tab4ItemStatusUpdateStr = ConstantsDll.TenSevenZero + firstName;
                        BeginInvokeOnMainThread(() =>
                        {
                            UpdateExportStatus();
                        });
                        BeginInvokeOnMainThread(() =>
                        {
                            UpdateProgressBar();
                        });
                        Tab4ItemCountStatusUpdateStr = iTotContactConverted.ToString();

                        BeginInvokeOnMainThread(() =>
                        {
                            Tab4ItemStatusUpdate();
                        });
                    }
                }
                // Closes the connection left open by the last path query, or by any query that
                // threw before its own Close.
                if (m_dbConnection != null)
                {
                    m_dbConnection.Close();
                }
                if (result == 0)
                {
                    try
                    {
                        if (File.Exists(wcFileName))
                        {
                            File.Delete(wcFileName);
                        }
                        // "-shm" and "-wal" are the SQLite shared-memory and write-ahead-log
                        // companion files. Since file holds the copy's path, both names refer to
                        // the copy.
                        wcFileName += "-shm";
                        if (File.Exists(wcFileName))
                        {
                            File.Delete(wcFileName);
                        }
                        wcFileName = file + "-wal";
                        if (File.Exists(wcFileName))
                        {
                            File.Delete(wcFileName);
                        }
                    }
                    catch (Exception ex)
                    {
                        var strConversionException = string.Format("{0} exception caught", ex);
                        Log.WriteErrorLog(" " + strConversionException + " in VC.RSD.0919");
                    }
                    return 1;
                }
                // Normal exit: deletes the copy and its companion files, then returns 0.
                try
                {
                    if (File.Exists(wcFileName))
                    {
                        File.Delete(wcFileName);
                    }
                    wcFileName += "-shm";
                    if (File.Exists(wcFileName))
                    {
                        File.Delete(wcFileName);
                    }
                    wcFileName = file + "-wal";
                    if (File.Exists(wcFileName))
                    {
                        File.Delete(wcFileName);
                    }
                }
                catch (Exception ex)
                {
                    var strConversionException = string.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + strConversionException + " in VC.RSD.0919");
                }
                return 0;
            }
            catch (Exception ex)
            {
                // Any exception that escapes the contact loop lands here: the connection is
                // closed, the copy and its companions are removed, and the method returns 2.
                var strConversionException = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strConversionException + " in RSQLD10");
                if (m_dbConnection != null)
                {
                    m_dbConnection.Close();
                }
                try
                {
                    if (File.Exists(wcFileName))
                    {
                        File.Delete(wcFileName);
                    }
                    wcFileName += "-shm";
                    if (File.Exists(wcFileName))
                    {
                        File.Delete(wcFileName);
                    }
                    wcFileName = file + "-wal";
                    if (File.Exists(wcFileName))
                    {
                        File.Delete(wcFileName);
                    }
                }
                catch (Exception ex1)
                {
                    var strConversionException1 = string.Format("{0} exception caught", ex1);
                    Log.WriteErrorLog(" " + strConversionException1 + " in VC.RSD.0919");
                }
                return 2;
            }
        }

        #region Methods / Functions
        /// <summary>
        /// On the first call for a file, it creates the file with the header
        /// ConstantsDll.strContents. Each call then appends a newline followed by the row, so rows
        /// are separated by newlines and the file has no trailing newline. If writing fails, the
        /// error is logged and that row is lost.
        /// </summary>
        void AddAppleContactToCSV(string fileName, string data)
        {
            try
            {
                string targetPath = string.Empty;
                targetPath = fileName;
                if (!File.Exists(targetPath))
                {
                    // The header is written with Encoding.UTF8, which puts a byte-order mark at
                    // the start of the file. The later AppendAllText calls use the default UTF-8
                    // without one.
                    File.WriteAllText(targetPath, ConstantsDll.strContents, System.Text.Encoding.UTF8);
                }
                File.AppendAllText(targetPath, "\n");
                File.AppendAllText(targetPath, data);
                // Queues a status refresh on the main thread after each appended row.
                BeginInvokeOnMainThread(() =>
                {
                    UpdateExportStatus();
                });
            }
            catch (Exception ex)
            {
                var strConversionException = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strConversionException + " in VC.AACTCSV01");
            }
        }

        public void FindAppleMailPath()
        {
            try
            {
                // Starts from the constant default, so a failed probe leaves the default rather
                // than an earlier result.
                strAppleMailPath = ConstantsDll.TenThreeZero;
                string strPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile);
                // The probe path is the user's home folder followed by a constant relative path; a
                // file inside it is checked next.
                strPath += ConstantsDll.TenThreeOne;

                try
                {
                    if (Directory.Exists(strPath))
                    {
                        string strPath1 = strPath + ConstantsDll.TenThreeTwo;
                        if (File.Exists(strPath1))
                        {

                            try
                            {
                                // An empty file is treated the same as a missing one: mail is
                                // marked not installed.
                                if (new FileInfo(strPath1).Length > 0)
                                {
                                    // NSDictionary.FromFile returns null when the file cannot be
                                    // read or parsed as a property list. The code logs this as
                                    // denied access, sets Tab1DiskAccessFlag to 1 and shows the
                                    // help icon with its tooltip. It still keeps the folder path
                                    // and marks mail as installed.
                                    if (NSDictionary.FromFile(strPath1) == null)
                                    {
                                        Tab1DiskAccessFlag = 1;
                                        this.Tab1Radio1Help.Hidden = false;
                                        this.Tab1Radio1Help.ToolTip = ConstantsDll.TAB1_RADIO1_HELP_TEXT1 + ConstantsDll.TAB1_RADIO1_HELP_TEXT2;
                                        strAppleMailPath = strPath;

                                        Log.WriteErrorLog("Apple mail folder access is denied VC.FAMP00");
                                    }
                                    else
                                    {
                                        // The file is readable: the flag is cleared and the help
                                        // icon hidden.
                                        Tab1DiskAccessFlag = 0;
                                        this.Tab1Radio1Help.Hidden = true;
                                        strAppleMailPath = strPath;

                                    }
                                    strAppleMailPathForDisplay = strPath;
                                    AppleMailInstallFlag = true;
                                }
                                else
                                {
                                    // Every failure path sets the same three values: the display
                                    // path goes back to the default constant, the install flag to
                                    // false, and Tab1NextFlag to 1. The success paths leave
                                    // Tab1NextFlag unchanged.
                                    strAppleMailPathForDisplay = ConstantsDll.TenThreeZero;
                                    AppleMailInstallFlag = false;
                                    Tab1NextFlag = 1;
                                }
                            }
                            catch (Exception ex)
                            {
                                var strConversionException = string.Format("{0} exception caught", ex);
                                Log.WriteErrorLog(" " + strConversionException + " in VC.FAMP01");
                                strAppleMailPathForDisplay = ConstantsDll.TenThreeZero;
                                AppleMailInstallFlag = false;
                                Tab1NextFlag = 1;
                            }
                        }
                        else
                        {
                            strAppleMailPathForDisplay = ConstantsDll.TenThreeZero;
                            AppleMailInstallFlag = false;
                            Tab1NextFlag = 1;
                        }
                    }
                    else
                    {
                        strAppleMailPathForDisplay = ConstantsDll.TenThreeZero;
                        AppleMailInstallFlag = false;
                        Tab1NextFlag = 1;
                    }
                }
                catch (Exception ex)
                {
                    var strConversionException = string.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + strConversionException + " in VC.FAMP02");
                    strAppleMailPathForDisplay = ConstantsDll.TenThreeZero;
                    AppleMailInstallFlag = false;
                    Tab1NextFlag = 1;
                }

            }
            catch (Exception ex)
            {
                var strConversionException = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strConversionException + " in VC.FAMP03");
                strAppleMailPathForDisplay = ConstantsDll.TenThreeZero;
                AppleMailInstallFlag = false;
                Tab1NextFlag = 1;
            }
        }
        #endregion

        #region Migrate CSV to VCF Methods

        /// <summary>
        /// Reads the source twice. The first pass fills CSVToVCFList with one entry per column
        /// (name, detected type, prefix); the second writes the output file. It returns false when
        /// the CSV cannot be read, has no rows, the first data row yields no property lines, or the
        /// second pass throws. Otherwise it returns true. flag 1 selects UTF-16 output.
        /// </summary>
        bool ConvertCSVVCF(string strSourceFile, string strOutputFile, int flag)
        {
            string strParamValue = "";
            try
            {
                // dataTable is a shared field, so it is disposed and cleared before each read.
                if (dataTable != null)
                {
                    dataTable.Dispose();
                    dataTable = null;
                }
                dataTable = ReadCsv(strSourceFile, false, true);
                if (dataTable == null)
                {
                    return false;
                }
                // An empty table returns false before CSVToVCFList is cleared, so the list keeps
                // its previous contents.
                if (dataTable.Rows.Count == 0)
                {
                    return false;
                }

                CSVToVCFList.Clear();
                for (int ii = 0; ii < dataTable.Columns.Count; ii++)
                {
                    // getProperty with a column name returns the detected type, or an empty string
                    // when the name is not recognized.
                    string strTempColumn = getProperty(dataTable.Columns[ii].ColumnName);

                    ConstantsDll.structCVC stCSVToVCF = new ConstantsDll.structCVC();
                    stCSVToVCF.col0 = dataTable.Columns[ii].ColumnName;   // CSV Column Name
                    stCSVToVCF.col1 = strTempColumn;                      // Type Detected
                    stCSVToVCF.col2 = ConstantsDll.TenThreeEight;   // Prefix if any
                    // An unrecognized column after index 1 gets a second chance. Its type comes
                    // from row 1's value in the column to its left, but only when the two column
                    // names match a numbered pattern for a number from 1 to 9.
                    if (strTempColumn == "" && dataTable.Rows.Count > 0 && ii > 1)
                    {
                        try
                        {
                            if ((dataTable.Rows.Count > 1) == true)
                            {
                                // Row 1, column ii-1: the cell just left of the current column in
                                // the table's second row.
                                string strValue = dataTable.Rows[1][ii - 1].ToString();
                                for (int ij = 1; ij < 10; ij++)
                                {
                                    // For example, with ij = 2, column ii must be named
                                    // TenThreeNine + "2" + TenFourZero and column ii-1 must be
                                    // named TenThreeNine + "2" + TenFourOne.
                                    if (dataTable.Columns[ii].ColumnName == (ConstantsDll.TenThreeNine + ij.ToString() + ConstantsDll.TenFourZero) && dataTable.Columns[ii - 1].ColumnName == (ConstantsDll.TenThreeNine + ij.ToString() + ConstantsDll.TenFourOne))
                                    {
                                        // The comparisons ignore case, and each match overwrites
                                        // col1.
                                        if (string.Equals(strValue, ConstantsDll.TenFourTwo, StringComparison.OrdinalIgnoreCase) == true)
                                        {
                                            stCSVToVCF.col1 = ConstantsDll.TenFourThree;
                                        }
                                        if (string.Equals(strValue, ConstantsDll.TenFourFour, StringComparison.OrdinalIgnoreCase) == true)
                                        {
                                            stCSVToVCF.col1 = ConstantsDll.TenFourFive;
                                        }
                                        if (string.Equals(strValue, ConstantsDll.TenFourSix, StringComparison.OrdinalIgnoreCase) == true)
                                        {
                                            stCSVToVCF.col1 = ConstantsDll.TenFourSeven;
                                        }
                                        if (string.Equals(strValue, ConstantsDll.TenFourEight, StringComparison.OrdinalIgnoreCase) == true)
                                        {
                                            // This value is used as its own type.
                                            stCSVToVCF.col1 = ConstantsDll.TenFourEight;
                                        }
                                        if (string.Equals(strValue, ConstantsDll.TenFourNine, StringComparison.OrdinalIgnoreCase) == true)
                                        {
                                            stCSVToVCF.col1 = ConstantsDll.TenFiveZero;
                                        }
                                    }
                                }
                                for (int ij = 1; ij < 10; ij++)
                                {
                                    // In the second numbered pattern, a value equal to TenFiveFour
                                    // gives TenFiveFive. Any other value gives TenFiveSix, but
                                    // only for number 1.
                                    if (dataTable.Columns[ii].ColumnName == (ConstantsDll.TenFiveOne + ij.ToString() + ConstantsDll.TenFiveTwo) && dataTable.Columns[ii - 1].ColumnName == (ConstantsDll.TenFiveOne + ij.ToString() + ConstantsDll.TenFiveThree ))
                                    {
                                        if (string.Equals(strValue, ConstantsDll.TenFiveFour, StringComparison.OrdinalIgnoreCase) == true)
                                        {
                                            stCSVToVCF.col1 = ConstantsDll.TenFiveFive;
                                        }
                                        else if (ij == 1)
                                        {
                                            stCSVToVCF.col1 = ConstantsDll.TenFiveSix;
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            var strConversionException = string.Format("{0} exception caught", ex);
                            Log.WriteErrorLog(" " + strConversionException + " in CCSV.01 ");
                        }
                    }
                    // After Clear, inserting at ii appends, so each list position equals the
                    // column index.
                    CSVToVCFList.Insert(ii, stCSVToVCF);
                }
            }
            catch (Exception ex)
            {
                // A failure in the mapping pass is only logged; the output pass below still runs.
                var strConversionException = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strConversionException + " in CCSV.02 ");
            }
            try
            {
                if (dataTable != null)
                {
                    dataTable.Dispose();
                    dataTable = null;
                }
                dataTable = ReadCsv(strSourceFile, false, false);
                if (dataTable != null)
                {
                    string strPropertyValue;
                    var finalLines = new List<string>();
                    // Rows start at index 1, so row 0 of this read is never written out.
                    for (int ii = 1; ii < dataTable.Rows.Count; ii++)
                    {
                        // The same 25-contact cap as the SQLite export, here for export type 17.
                        if (iExportType == 17 && strProductType == ConstantsDll.SixOne && iTotContactConverted >= 25)
                        {
                            break;
                        }
                        finalLines.Add(ConstantsDll.TenFiveNine);
                        // Each output block opens with these two constant lines.
                        finalLines.Add(ConstantsDll.TenSixZero);
                        // strStatic holds the prefix of a pending compound line, and strDynamic
                        // holds its components joined with ';'.
                        string strStatic = "", strDynamic = "";
                        // arrayProperty is a table: column 0 is a kind, column 1 a source key for
                        // getProperty, and column 2 an output prefix. Rows are handled in order,
                        // so the table's order decides the output order and which components
                        // belong together.
                        for (int jj = 0; jj < arrayProperty.GetLength(0); jj++)
                        {
                            // A row that is not a component flushes any pending compound line
                            // first. The flush happens only when the components are not blank
                            // after quotes are removed, so a compound whose components are all
                            // empty is dropped.
                            if (arrayProperty[jj, 0] != ConstantsDll.SixTwo && strStatic != "" && (strDynamic.Replace("\"", "").Trim()) != "")
                            {
                                finalLines.Add(strStatic + strDynamic);
                                strStatic = ""; strDynamic = "";
                            }
                            // A kind-Ten193 row with a prefix produces a single-value line: the
                            // prefix followed by the row's value.
                            if (arrayProperty[jj, 0] == ConstantsDll.Ten193 && arrayProperty[jj, 2] != "")
                            {
                                strPropertyValue = getProperty(dataTable.Rows[ii], arrayProperty[jj, 1]);
                                if (strPropertyValue != "")
                                {
                                    // Semicolons become spaces, which keeps ';' for the component
                                    // separator used in compound lines.
                                    strPropertyValue = (strPropertyValue.Replace(";", " ")).Trim();
                                    // Two specific prefix and value pairs are treated as empty and
                                    // produce no line.
                                    if (arrayProperty[jj, 2] == ConstantsDll.TenSixTwo && strPropertyValue == ConstantsDll.TenSixThree)
                                    {
                                        strPropertyValue = "";
                                    }
                                    if (arrayProperty[jj, 2] == ConstantsDll.TenSixFour && strPropertyValue == ConstantsDll.TenSixFive)
                                    {
                                        strPropertyValue = "";
                                    }
                                    if (strPropertyValue != "")
                                    {
                                        finalLines.Add(arrayProperty[jj, 2] + strPropertyValue);
                                    }
                                }
                                else
                                {
                                    // When the value is missing and the key equals TenSixSix, a
                                    // substitute is built. It joins the values for
                                    // arrayProperty[3,1], TenSixEight, and arrayProperty[2,1] (or
                                    // TenSixSeven if that is empty), separated by spaces.
                                    if (arrayProperty[jj, 1] == ConstantsDll.TenSixSix)
                                    {
                                        strPropertyValue = getProperty(dataTable.Rows[ii], arrayProperty[2, 1]);
                                        if (strPropertyValue == "")
                                        {
                                            strPropertyValue = getProperty(dataTable.Rows[ii], ConstantsDll.TenSixSeven);
                                        }
                                        strPropertyValue = getProperty(dataTable.Rows[ii], arrayProperty[3, 1]) + " " + getProperty(dataTable.Rows[ii], ConstantsDll.TenSixEight) + " " + strPropertyValue;
                                        strPropertyValue = strPropertyValue.Trim();
                                        if (strPropertyValue != "")
                                        {
                                            // Repeated double-space replacement closes gaps left
                                            // by empty parts: "A" + " " + "" + " " + "C" gives "A
                                            // C", which becomes "A C".
                                            strPropertyValue = (strPropertyValue.Replace(";", " ").Replace("  ", " ").Replace("  ", " ")).Trim();
                                            finalLines.Add(arrayProperty[jj, 2] + strPropertyValue);
                                        }
                                    }
                                }
                            }
                            // A kind-SixOne row opens a new compound line. Any pending one was
                            // already flushed above, because this kind differs from SixTwo.
                            if (arrayProperty[jj, 0] == ConstantsDll.SixOne && arrayProperty[jj, 2] != "")
                            {
                                strStatic = arrayProperty[jj, 2];
                                strDynamic = "";
                            }
                            // Component rows add nothing unless a compound line is open.
                            if (arrayProperty[jj, 0] == ConstantsDll.SixTwo && strStatic != "")
                            {
                                strPropertyValue = getProperty(dataTable.Rows[ii], arrayProperty[jj, 1]);
                                // The value from arrayProperty row 3 feeds the status text.
                                // strParamValue changes only when that row is a component of an
                                // open compound, and it is not reset between CSV rows.
                                if (jj == 3)
                                {
                                    strParamValue = strPropertyValue;
                                }
                                // A separator is added only once strDynamic is non-empty, so
                                // leading empty components leave no separators. Components "", "",
                                // "x" give x, while "x", "", "y" give x;;y.
                                if (strDynamic != "")
                                {
                                    strDynamic += ";";
                                }
                                strDynamic += strPropertyValue;
                            }
                        }
                        // Flushes a compound line still pending after the last table row, under
                        // the same blank check.
                        if (strStatic != "" && (strDynamic.Replace("\"", "").Trim()) != "")
                        {
                            finalLines.Add(strStatic + strDynamic);
                            strStatic = ""; strDynamic = "";
                        }
                        // If the first data row added nothing beyond the two opening lines, the
                        // whole conversion returns false and no file is written. A later row with
                        // no properties is still closed and counted.
                        if (ii != 1 || finalLines.Count != 2)
                        {
                            finalLines.Add(ConstantsDll.TenSixNine);
                            // For export type 17, progress, the converted count and the status
                            // text are updated per block, and the UI refreshes are queued on the
                            // main thread.
                            if (iExportType == 17)
                            {
                                ProgressDisplay += ProgressVal2;
                                iTotContactConverted++;
                                TotConvertedContactCountList[iInputListForIndexGlobal] = iTotContactConverted;
                                Tab4ItemStatusUpdateStr = ConstantsDll.TenSevenZero + strParamValue;
                                BeginInvokeOnMainThread(() =>
                                {
                                    UpdateExportStatus();
                                });
                                BeginInvokeOnMainThread(() =>
                                {
                                    UpdateProgressBar();
                                });
                                Tab4ItemCountStatusUpdateStr = iTotContactConverted.ToString();

                                BeginInvokeOnMainThread(() =>
                                {
                                    Tab4ItemStatusUpdate();
                                });
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    // Encoding.Default is used unless flag is 1, which selects Encoding.Unicode
                    // (UTF-16 little-endian).
                    Encoding encode = Encoding.Default;
                    if (flag == 1)
                    {
                        encode = Encoding.Unicode;
                    }
                    // The file is created only here, after every row is built, so an early false
                    // return leaves any existing output file unchanged.
                    var writer = new StreamWriter(strOutputFile, false, encode);
                    foreach (string line in finalLines)
                    {
                        writer.WriteLine(line);
                    }
                    writer.Close();
                    finalLines.Clear();
                }
                else
                {
                    return false;
                }
            }
            catch(Exception ex)
            {
                var strConversionException = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strConversionException + " in CCSV.03");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Splits line on commas into cnt fields, rejoining quoted pieces that the split broke
        /// apart. The result goes through RemoveQuotes on both paths.
        /// </summary>
        static string[] GetRow(string line, int cnt)
        {
            String[] lineArr = line.Split(',');
            // When the plain comma split already gives exactly cnt pieces, no quote handling is
            // done.
            if (lineArr.Length == cnt)
            {
                return RemoveQuotes(lineArr);
            }

            var strList = new List<string>();
            int i = 0;
            int startQuote = 0;
            bool inQuotes = false;

            for (int n = 0; n < lineArr.Length; n++)
            {
                try
                {
                    // A piece with no quote, or one that does not start with a quote while no
                    // quoted field has been seen, is taken as a plain field.
                    if (lineArr[n].IndexOf("\"", StringComparison.OrdinalIgnoreCase) == -1 || (!inQuotes && lineArr[n][0] != '"'))
                    {
                        // Pieces are kept only while their index in the split array is below cnt.
                        if (n < cnt)
                        {
                            strList.Add(lineArr[n]);
                        }
                    }
                    else
                    {
                        i = 0;
                        var s = lineArr[n];
                        var characters = s.ToCharArray();
                        foreach (char c in characters)
                        {
                            if (c == '"')
                            {
                                i++;
                            }
                        }
                        // An odd quote count means the piece opens a quoted field that continued
                        // past a comma, so the following pieces are scanned until it closes.
                        if (i % 2 != 0)
                        {
                            inQuotes = true;
                            startQuote = n;
                            n++;
                            n = startQuote + 1;
                            // i carries on from the opening piece's count, so it totals the quotes
                            // across all pieces seen so far. For example, "b has 1 and c" adds 1,
                            // giving 2.
                            for (; n < lineArr.Length; n++)
                            {
                                // Get Number of quotes in each substring
                                var s1 = lineArr[n];
                                var characters1 = s1.ToCharArray();
                                foreach (var c in characters1)
                                {
                                    if (c == '"')
                                    {
                                        i++;
                                    }
                                }
                                // The field closes at a piece that ends with a quote once the
                                // running total is even.
                                if (lineArr[n][(lineArr[n].Length - 1)] == '"' && i % 2 == 0)
                                {
                                    var currStrArr = new StringBuilder();
                                    // Rejoins pieces startQuote through n, putting back the commas
                                    // the split removed.
                                    for (; startQuote <= n; startQuote++)
                                    {
                                        currStrArr.Append(lineArr[startQuote]);
                                        if (startQuote != n)
                                        {
                                            currStrArr.Append(",");
                                        }
                                    }
                                    // A merged field whose last piece's index reaches cnt is not
                                    // added.
                                    if (n >= cnt)
                                    {
                                        break;
                                    }
                                    strList.Add(currStrArr.ToString());
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // A piece with an even quote count, such as "x""y" with four quotes,
                            // is already a complete field.
                            if (n < cnt)
                            {
                                strList.Add(lineArr[n]);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failure on one piece is logged and the loop moves on to the next piece.
                    var strConversionException = string.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + strConversionException + " in GROW.01");
                }
            }
            // The collected fields go through RemoveQuotes before returning.
            return RemoveQuotes(strList.ToArray());
        }
        #endregion
        #endregion
    }
}
