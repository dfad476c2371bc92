/*
 * Appends one mail message to an IMAP folder and returns a status code, retrying failed appends
 * with timed pauses in between. The message is first saved into memory as EML to check its size,
 * and too-small messages are never sent. Each failed append is logged. A server IO error ends the
 * attempts at once. Otherwise the method waits on a caller-supplied flag before retrying. Once
 * enough attempts have failed, the message is written to a file under the user's Documents folder
 * instead.
 */
using System;
using Aspose.Email.Clients.Imap;
using Aspose.Email;
using System.Threading;
using System.IO;

namespace AppleMail
{

    public partial class MailExporter
    {
        #region AppendMessageToImap
        /// <summary>
        /// this is for the subfolder that is selected
        /// </summary>
        public Int32 AppendMessageToImap(MailMessage mailMessageObj, ref ImapClient imapClient, string strDestFilePath, ref int IMAPAppendAlertReturnFlag)
        {
            // Stays 9999 unless the append succeeds, so the caller gets it for a skipped small
            // message, a server IO error, a disk fallback, an abort through the flag or any caught
            // exception.
            Int32 intReturn = 9999;

            try
            {
                try
                {
                    bool isValidMessage = true;
                    //this is to validate that the msg is valid

                    try
                    {
                        // The stream is only used to measure the saved EML size; under 1000 bytes
                        // the append is skipped. If saving throws, the flag stays true and the
                        // append is still tried.
                        MemoryStream msg = new MemoryStream();
                        mailMessageObj.Save(msg, SaveOptions.DefaultEml);
                        if (msg.Length < 1000)
                        {
                            isValidMessage = false;
                        }

                    }
                    catch (Exception ex)
                    {
                        string strException = String.Format(ConstantsDll.MESSAGEFORWEBEXCEPTIONFORMAT, ex);
                        LogDll.WriteErrorLog(ConstantsDll.EXCEPTIONERROR + strException + ConstantsDll.MSGWITHEXCEPTION);
                    }


                    Int32 intSleepTimeInFloor = ConstantsDll.ZERO;
                    Int32 intSleepTimeInCeiling = ConstantsDll.FIVE;

                    while (true)
                    {
                        intSleepTimeInFloor = intSleepTimeInFloor + ConstantsDll.ONE;


                        try
                        {
                            // An invalid message reaches the break below without any append, so
                            // the method returns 9999.
                            if (isValidMessage == true)
                            {
                                AppendMessagesResult appendmessresult = imapClient.AppendMessages(strDestFilePath, mailMessageObj);
                                intReturn = ConstantsDll.SUCCESS;
                            }
                            break;
                        }
                        catch (Exception ex)
                        {
                            string strException = String.Format(ConstantsDll.MESSAGEFORWEBEXCEPTIONFORMAT, ex);
                            bool boolErrorLogging = LogDll.WriteErrorLog(ConstantsDll.EXCEPTIONERROR + strException + ConstantsDll.MSGNEWLINE);

                            // Server IO errors stop at once, with no wait and no file fallback.
                            if (strException.Contains(ConstantsDll.SERVERIOEXCEPTION))
                            {
                                break;
                            }
                            else
                            {
                                // The ceiling starts at ConstantsDll.FIVE and grows by
                                // ConstantsDll.ONE per failed pass. If FIVE and TEN hold 5 and 10,
                                // failures one to five each go through the wait and the sixth
                                // saves the message to disk.
                                if (intSleepTimeInCeiling >= ConstantsDll.TEN)
                                {
                                    // this is to get dir of my documents
                                    string strDirPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + ConstantsDll.FiveEight + ConstantsDll.PRODUCTNAMEDIR + ConstantsDll.FiveEight +
                                    strDestFilePath;

                                    if (!Directory.Exists(strDirPath))
                                    {
                                        DirectoryInfo di = Directory.CreateDirectory(strDirPath);
                                    }

                                    // A null subject becomes empty. The string that joins path
                                    // parts is replaced by OF, and each invalid file name
                                    // character becomes UNDERSCORE, so the subject forms a single
                                    // file name.
                                    string strSubject = mailMessageObj.Subject ?? string.Empty;
                                    strSubject = strSubject.Replace(ConstantsDll.FiveEight, ConstantsDll.OF);
                                    strSubject = string.Join(ConstantsDll.UNDERSCORE, strSubject.Split(Path.GetInvalidFileNameChars()));

                                    string strFileNameWithPath = strDirPath + ConstantsDll.FiveEight + strSubject + ConstantsDll.TXTFILEDOT;
                                    // If the plain name exists, UNDERSCORE plus 2 is tried, then 3
                                    // and so on, until a free name is found, so earlier files are
                                    // never overwritten.
                                    int intCtr = ConstantsDll.TWO;
                                    while (File.Exists(strFileNameWithPath))
                                    {
                                        strFileNameWithPath = strDirPath + ConstantsDll.FiveEight + strSubject + ConstantsDll.UNDERSCORE + intCtr.ToString() + ConstantsDll.TXTFILEDOT;
                                        intCtr = intCtr + ConstantsDll.ONE;
                                    }
                                    mailMessageObj.Save(strFileNameWithPath, SaveOptions.DefaultEml);

                                    // The message is kept on disk, but the return value stays
                                    // 9999.
                                    break;
                                }


                                intSleepTimeInCeiling = intSleepTimeInCeiling + ConstantsDll.ONE;


                                // The flag is a ref parameter, so the wait below reads the
                                // caller's variable. Any change to it away from EIGHT while the
                                // loop sleeps ends the wait early.
                                IMAPAppendAlertReturnFlag =ConstantsDll. EIGHT;
                                // The counter is incremented before the flag check. With ZERO and
                                // THREE at 0 and 3, that gives up to four 5-second sleeps (20
                                // seconds) before the next append attempt.
                                for (Int32 intAlertBoxWaitLoop = ConstantsDll.ZERO; intAlertBoxWaitLoop <= ConstantsDll.THREE;)
                                {
                                    intAlertBoxWaitLoop = intAlertBoxWaitLoop + ConstantsDll.ONE;

                                    if (IMAPAppendAlertReturnFlag != ConstantsDll.EIGHT)
                                    {
                                        break;
                                    }

                                    Thread.Sleep(5000);
                                }

                                // A flag of TEN ends the attempts with 9999. Any other value goes
                                // back to the top of the loop for another append.
                                if (IMAPAppendAlertReturnFlag ==ConstantsDll.TEN)
                                {
                                    break;
                                }
                            }




                        }
                    }


                }
                catch (Exception ex)
                {
                    string strException = String.Format(ConstantsDll.MESSAGEFORWEBEXCEPTIONFORMAT, ex);
                    bool boolErrorLogging = LogDll.WriteErrorLog(ConstantsDll.EXCEPTIONERROR + strException + ConstantsDll.MSGWITHEXCEPTION);
                }
            }
            catch (Exception ex)
            {
                string strException = String.Format(ConstantsDll.MESSAGEFORWEBEXCEPTIONFORMAT, ex);
                bool boolErrorLogging = LogDll.WriteErrorLog(ConstantsDll.EXCEPTIONERROR + strException + ConstantsDll.MSGWITHEXCEPTION);
            }
            return intReturn;
        }
        #endregion
    }
}
