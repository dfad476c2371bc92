/*
 * Converts an Aspose mail message into an unsent Microsoft Graph message, tests whether a file
 * starts like a SQLite database, splits slash-separated paths into folder names, maps
 * export-format numbers to their names, and creates nested IMAP folders one level at a time. The
 * methods share no state with each other. Each takes its inputs as parameters and reports failures
 * through LogDll error logging rather than by throwing. Only the IMAP routine depends on call
 * order: it walks a path from the top level down, so each parent exists before its child is
 * created, and it writes the final folder name back through its ref parameter only on success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Graph.Models;
using Aspose.Email.Clients.Imap;

namespace AppleMail
{
    public partial class MailExporter
    {
        /// <summary>
        /// Builds the Graph message in memory from the Aspose message; the returned object still
        /// has to be sent or saved elsewhere to reach a mailbox.
        /// </summary>
        public async Task<Microsoft.Graph.Models.Message> CreateMessageMSGraphInDraft(Aspose.Email.MailMessage mailMessage, bool flag, string folderID)
        {
            Microsoft.Graph.Models.Message msg = new Microsoft.Graph.Models.Message();

            string Body = "";

            string receiverAdd = mailMessage.To.ToString();
            string receiverAddpref = receiverAdd;
            var receiverAddpartsList = receiverAddpref.Split(',');

            string senderAdd = mailMessage.From.ToString();
            string senderAddpref = senderAdd;
            // Every occurrence of ProgramID.DefaultBJADs in the sender text is replaced by
            // "university.example"; senders without it pass through unchanged.
            if (senderAddpref.Contains(ProgramID.DefaultBJADs))
            {
                senderAdd = senderAdd.Replace(ProgramID.DefaultBJADs, "university.example");
            }

            // A missing body becomes a single space so the Graph body content is never null.
            if (mailMessage.Body == null)
            {
                Body = " ";
            }
            else
            {
                Body = mailMessage.Body.ToString();
            }
            System.Collections.Generic.List<Microsoft.Graph.Models.Recipient> toRecipientList = new System.Collections.Generic.List<Microsoft.Graph.Models.Recipient>();
            int toRecCount = 0;

            // An empty To string produces an empty recipient list instead of one recipient with an
            // empty address.
            if (receiverAdd.Length > 0)
            {
                foreach (string recipient in receiverAddpartsList)
                {
                    Microsoft.Graph.Models.Recipient recTo;

                    recTo = new Microsoft.Graph.Models.Recipient()
                    {
                        EmailAddress = new Microsoft.Graph.Models.EmailAddress
                        {
                            Address = recipient,
                        },
                    };
                    toRecipientList.Add(recTo);
                    toRecCount++;
                }
            }

            System.Collections.Generic.List<Microsoft.Graph.Models.Recipient> ccRecipientList = new System.Collections.Generic.List<Microsoft.Graph.Models.Recipient>();

            string ccReceiver = mailMessage.CC.ToString();
            string ccreceiverAddpref = ccReceiver;
            // This split and the later one run on the same string, so index i in the loop below
            // always falls inside ccreceiverAddList.
            var ccreceiverAddList = ccReceiver.Split(',');

            string[] ccreceiverAddpartsList;

            if (ccReceiver != null)
            {
                if (ccReceiver.Length > 0)
                {
                    ccreceiverAddpartsList = ccreceiverAddpref.Split(',');

                    if (ccreceiverAddpartsList.Length > 0)
                    {
                        for (int i = 0; i < ccreceiverAddpartsList.Length; i++)
                        {

                            Microsoft.Graph.Models.Recipient recTo;
                            recTo = new Microsoft.Graph.Models.Recipient()
                            {
                                EmailAddress = new Microsoft.Graph.Models.EmailAddress
                                {
                                    Address = ccreceiverAddList[i],
                                },
                            };

                            ccRecipientList.Add(recTo);
                        }
                    }
                }
            }

            // The body is always labelled HTML, even when the source body was plain text; the
            // empty message created earlier is replaced here.
            msg = new Microsoft.Graph.Models.Message
            {
                Subject = mailMessage.Subject.ToString(),
                Body = new Microsoft.Graph.Models.ItemBody
                {
                    ContentType = Microsoft.Graph.Models.BodyType.Html,
                    Content = Body,
                },
                From = new Microsoft.Graph.Models.Recipient { EmailAddress = new Microsoft.Graph.Models.EmailAddress { Address = senderAdd } },
                ToRecipients = toRecipientList,
                CcRecipients = ccRecipientList,
            };

            return msg;
        }

        /// <summary>
        /// Returns true when the text "SQLite format 3", which opens the header of a SQLite
        /// database file, appears anywhere in the first 500 bytes decoded as UTF-8.
        /// </summary>
        public bool CheckSignature(string fileName)
        {
            bool flag = false;
            try
            {
                byte[] fileBytes = null;
                System.IO.FileStream objfilestream = new System.IO.FileStream(@fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);

                if (objfilestream != null)
                {
                    System.IO.BinaryReader objbinaryreader = new System.IO.BinaryReader(objfilestream);
                    long numBytes = new System.IO.FileInfo(@fileName).Length;
                    // ReadBytes returns fewer bytes for files shorter than 500, so small files are
                    // still checked rather than failing.
                    fileBytes = objbinaryreader.ReadBytes(500);
                    string filestring = System.Text.Encoding.UTF8.GetString(fileBytes);
                    flag = filestring.Contains("SQLite format 3");
                    objfilestream.Close();
                }
            }
            catch (Exception ex)
            {
                // A missing or unreadable file ends here; the error is logged and the method
                // returns false.
                string str = string.Format("{0}", ex);
                var logerr = LogDll.WriteErrorLog("" + str + "ErrorAppleClass/CheckSignature");
            }

            return flag;
        }

        /// <summary>
        /// Strips the root and the one separator character after it from file, then splits the rest
        /// on '/'; for root "/data" (5 chars) and file "/data/Inbox/a.emlx" it removes 6 characters
        /// and returns ["Inbox", "a.emlx"].
        /// </summary>
        public string[] getSubDirInfo(string root, string file)
        {
            try
            {
                int rootCount = root.Length;
                string restStr = file.Remove(0, rootCount + 1);
                return restStr.Split('/');
            }
            catch (Exception ex)
            {
                // A file shorter than root plus one character, or a null argument, makes Remove or
                // Length throw, which ends here with a logged error and a null result that callers
                // must check.
                string str = string.Format("{0}", ex);
                var logerr = LogDll.WriteErrorLog("" + str + "ErrorAppleClass/getSubDirInfo");
                return null;
            }
        }

        /// <summary>
        /// Splits on '/' only; a null dir is logged and yields null, and a path with a leading
        /// slash yields an empty first element.
        /// </summary>
        public string[] getSubDirInfo(string dir)
        {
            try
            {
                return dir.Split('/');
            }
            catch (Exception ex)
            {
                string str = string.Format("{0}", ex);
                LogDll.WriteErrorLog("" + str + "ErrorAppleClass/getSubDirInfo");
                return null;
            }
        }

        /// <summary>
        /// Maps each known ExportFormatType number to its name; numbers matching no case fall
        /// through the switch and return an empty string.
        /// </summary>
        public string GetExportTypeString(int ExportType)
        {
            string exportTypeString = "";
            switch (ExportType)
            {
                case (int)ExportFormatType.Default:
                    exportTypeString = "Default";
                    break;
                case (int)ExportFormatType.CalendarOnly:
                    exportTypeString = "CalendarOnly";
                    break;
                case (int)ExportFormatType.ReplyIfDuplicate:
                    exportTypeString = "ReplyIfDuplicate";
                    break;
                case (int)ExportFormatType.Mbox:
                    exportTypeString = "Mbox";
                    break;
                case (int)ExportFormatType.MHTML:
                    exportTypeString = "MHTML";
                    break;
                case (int)ExportFormatType.ReadOnly:
                    exportTypeString = "ReadOnly";
                    break;
                case (int)ExportFormatType.DocSaveOptions:
                    exportTypeString = "DocSaveOptions";
                    break;
                case (int)ExportFormatType.HtmlFixedPosition:
                    exportTypeString = "HtmlFixedPosition";
                    break;
                case (int)ExportFormatType.Msg:
                    exportTypeString = "Msg";
                    break;
                case (int)ExportFormatType.NonDeliveryReport:
                    exportTypeString = "NonDeliveryReport";
                    break;
                case (int)ExportFormatType.OdtSaveOptions:
                    exportTypeString = "OdtSaveOptions";
                    break;
                case (int)ExportFormatType.OdtTemplate:
                    exportTypeString = "OdtTemplate";
                    break;
                case (int)ExportFormatType.PdfSaveOptions:
                    exportTypeString = "PdfSaveOptions";
                    break;
                case (int)ExportFormatType.PdfTemplate:
                    exportTypeString = "PdfTemplate";
                    break;
                case (int)ExportFormatType.Rtf:
                    exportTypeString = "Rtf";
                    break;
                case (int)ExportFormatType.RtfSaveOptions:
                    exportTypeString = "RtfSaveOptions";
                    break;
                case (int)ExportFormatType.RtfTemplate:
                    exportTypeString = "RtfTemplate";
                    break;
                case (int)ExportFormatType.ThreeColumns:
                    exportTypeString = "ThreeColumns";
                    break;
                case (int)ExportFormatType.TwoColumns:
                    exportTypeString = "TwoColumns";
                    break;

            }
            return exportTypeString;
        }

        /// <summary>
        /// Creates each level of dir on the IMAP server in turn, using the server's delimiter; for
        /// "A/B/C" with '/' it handles "A", then "A/B", then "A/B/C", creating only the levels that
        /// do not yet exist. Returns ConstantsDll.SUCCESS and replaces dir with the final full
        /// path, or ConstantsDll.FAILURE and leaves dir untouched.
        /// </summary>
        public int CreateIMAPFolder(ref string dir, ImapClient imapClient)
        {

            int currentIndex = ConstantsDll.ZERO;
            string tempDir = dir;
            string newDir = "";
            try
            {
                // The loop ends when IndexOf no longer finds a delimiter and the last segment has
                // been handled in the else branch, or earlier through break or return.
                while (currentIndex != ProgramID.InValidIndex)
                {
                    currentIndex = tempDir.IndexOf(imapClient.Delimiter);
                    //Check for folder level, else move the temp dir contents as created folder
                    if (currentIndex != ProgramID.InValidIndex)
                    {
                        string folderLevel = tempDir.Substring(0, currentIndex);

                        if (newDir.Length <= 0)
                        {
                            newDir = folderLevel;
                        }
                        else
                        {
                            // newDir builds up the full path from the top level down to the
                            // current segment.
                            newDir = newDir + imapClient.Delimiter + folderLevel;
                        }

                        var folderChangeState = imapClient.CurrentFolder;

                        if (!imapClient.ExistFolder(newDir))
                        {
                            try
                            {
                                imapClient.CreateFolder(newDir);
                            }
                            catch (Exception ex)
                            {
                                string str = string.Format("{0}", ex);
                                var logerr = LogDll.WriteErrorLog("" + str + "ErrorAppleClass/CreateIMAPFolder");

                                //Code created to handle the folder which already exists
                                if (str.ToUpper().Contains(HardCode.exist))
                                {
                                    try
                                    {

                                        newDir = newDir + ProgramID.IMapFolderExistsSuffix;
                                        imapClient.CreateFolder(newDir);
                                    }
                                    catch (Exception ex2)
                                    {
                                        string str2 = string.Format("{0}", ex2);
                                        var logerr2 = LogDll.WriteErrorLog("" + str2 + "ErrorAppleClass/CreateIMAPFolder");
                                        return ConstantsDll.FAILURE;
                                    }

                                }
                                else
                                {
                                    // Any other creation error aborts the whole path; levels
                                    // already created stay on the server.
                                    return ConstantsDll.FAILURE;
                                }
                            }

                        }
                        // Drops the handled segment and its delimiter, so "A/B/C" becomes "B/C"
                        // and then "C".
                        tempDir = tempDir.Remove(0, currentIndex + ConstantsDll.ONE);
                    }
                    else
                    {
                        if (newDir.Length <= 0)
                        {
                            newDir = tempDir;
                        }
                        else
                        {
                            newDir = newDir + imapClient.Delimiter + tempDir;
                        }

                        // An existing final folder counts as success and needs no creation.
                        if (imapClient.ExistFolder(newDir))
                        {
                            break;
                        }
                        try
                        {
                            imapClient.CreateFolder(newDir);
                            break;
                        }
                        catch (Exception ex)
                        {
                            string str = string.Format("{0}", ex);
                            var logerr = LogDll.WriteErrorLog("" + str + "ErrorAppleClass/CreateIMAPFolder");

                            //Code created to handle the folder which already exists
                            if (str.ToUpper().Contains(HardCode.exist))
                            {
                                try
                                {
                                    // Same fallback as for the intermediate levels; the suffixed
                                    // name is what dir receives on success.
                                    newDir = newDir + ProgramID.IMapFolderExistsSuffix;
                                    imapClient.CreateFolder(newDir);
                                    break;
                                }
                                catch (Exception ex2)
                                {
                                    string str2 = string.Format("{0}", ex2);
                                    var logerr2 = LogDll.WriteErrorLog("" + str2 + "ErrorAppleClass/CreateIMAPFolder");
                                    return ConstantsDll.FAILURE;
                                }

                            }
                            else
                            {
                                return ConstantsDll.FAILURE;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string str = string.Format("{0}", ex);
                var logerr = LogDll.WriteErrorLog("" + str + "ErrorAppleClass/CreateIMAPFolder");
                return ConstantsDll.FAILURE;
            }
            // Reached only through a break in the final-segment branch, so dir is updated only
            // after the last level exists or was created.
            dir = newDir;
            return ConstantsDll.SUCCESS;
        }
    }
}
