/*
 * Appends text lines to two log files in a fixed folder under the user's desktop: one plain, one
 * with a timestamp before each line. Each static method creates the folder, opens its file in
 * append mode, writes one line and closes it. It returns true on success and false on any
 * exception, so callers never see an error thrown.
 */
using System.IO;
using System;

namespace AppleMail
{
    public class Log
    {
        //---------------------------------------------------------------
        //
        public Log()
        {

        }

        //---------------------------------------------------------------
        //
        public static bool WriteLog(string strMessage)
        {
            try
            {
                // CreateDirectory does nothing if the folder already exists, so calling it on
                // every write is harmless.
                Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Desktop, Environment.SpecialFolderOption.Create) + "/TalsaTix/AMConverter");
                // Append mode creates the file when it is absent and keeps earlier lines.
                FileStream fs = new FileStream(Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "/TalsaTix/AMConverter/SavingLog.txt", FileMode.Append, FileAccess.Write);
                StreamWriter m_streamWriter = new StreamWriter(fs);
                m_streamWriter.WriteLine(strMessage);
                // Closing the writer flushes the buffered line to the file.
                m_streamWriter.Close();
                fs.Close();
                return true;
            }
            catch (Exception ex)
            {
                // Any failure, such as an unwritable desktop path, is reported only through the
                // false result.
                return false;
            }
        }

        //---------------------------------------------------------------
        //
        public static bool WriteErrorLog(string strMessage)
        {
            try
            {
                Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Desktop, Environment.SpecialFolderOption.Create) + "/TalsaTix/AMConverter");
                FileStream fs = new FileStream(Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "/TalsaTix/AMConverter/AMConverterErrorLog.txt", FileMode.Append, FileAccess.Write);
                StreamWriter m_streamWriter = new StreamWriter(fs);
                // DateTime.Now.ToString uses the current culture's format, so the timestamp layout
                // depends on machine settings.
                m_streamWriter.WriteLine(DateTime.Now.ToString() + " " + strMessage);
                m_streamWriter.Close();
                fs.Close();
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
    }

    // the library's name for this log (LogDll.WriteErrorLog)
    public class LogDll : Log { }
}
