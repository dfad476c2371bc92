/*
 * Turns one mail message into a quoted CSV row and appends it to a CSV file, writing a header
 * first when the file is absent. GetCSVStringFromEmail builds the row field by field, each inside
 * its own try block, so a property that throws yields an empty quoted field instead of aborting
 * the row. It also saves every named attachment into the given folder. AppendMessageToCsv calls it
 * and reports the outcome as 0, 16 or 1, logging errors through LogDll instead of rethrowing.
 */
using Aspose.Email;
using System;
namespace AppleMail
{
  public partial class MailExporter
  {
    /// <summary>
    /// Builds the row by plain concatenation: every field is wrapped in double quotes and followed
    /// by a comma, so the row ends with a trailing comma, matching the header. Any exception
    /// escaping a field block is caught at the outer level, and the partial row built so far is
    /// returned.
    /// </summary>
    public string GetCSVStringFromEmail(Aspose.Email.Mapi.MapiMessage
    mapiMessageObj, Aspose.Email.MailMessage mailMessageObj, string
    strFolderPath)
    {
      string row = string.Empty;
      try
      {
        char quote = '"';
        char comma = ',';
        try
        {
          DateTime deliveryTime = mapiMessageObj.DeliveryTime;
          row = row + quote.ToString() + deliveryTime.ToString()
          + quote.ToString() + comma.ToString();
        }
        catch
        {
          // An empty quoted field keeps the following columns in their header positions when the
          // property cannot be read.
          row = row + quote.ToString() + quote.ToString() + comma.ToString();
        }
        try
        {
          // Inner quotes are doubled, as CSV requires, so He said "hi" becomes "He said ""hi""". A
          // null Subject makes Replace throw, and the catch writes an empty field.
          row = row + quote.ToString() + mapiMessageObj.Subject.Replace("\"", "\"\"") + quote.ToString()
          + comma.ToString();
        }
        catch
        {
          row = row + quote.ToString() + quote.ToString() + comma.ToString();
        }
        try
        {
          // NUL characters are removed before truncating, so they do not count toward the
          // 254-character limit. A 300-character body keeps its first 254 characters. Quotes are
          // doubled afterward, so the written field can exceed 254 characters.
          string body = mapiMessageObj.Body.Replace("\0", "");
          if (body.Length > 254)
          {
            body = body.Remove(254);
          }
          row = row + quote.ToString() + body.Replace("\"", "\"\"") + quote.ToString() + comma.ToString();
        }
        catch
        {
          row = row + quote.ToString() + quote.ToString() + comma.ToString();
        }
        try
        {
          // Address fields turn double quotes into single quotes instead of doubling them, so they
          // never need CSV escaping.
          string senderEmailAddress = mapiMessageObj.SenderEmailAddress.Replace("\0", "").Replace("\"", "'");
          row = row + quote.ToString() + senderEmailAddress + quote.ToString() + comma.ToString();
        }
        catch
        {
          row = row + quote.ToString() + quote.ToString() + comma.ToString();
        }
        try
        {
          string senderName = mapiMessageObj.SenderName;
          row = row + quote.ToString() + senderName.Replace("\"", "\"\"") + quote.ToString() + comma.ToString();
        }
        catch
        {
          row = row + quote.ToString() + quote.ToString() + comma.ToString();
        }
        try
        {
          string toAddresses = "";
          string toNames = "";
          // Without a semicolon in DisplayTo, the address and name columns are built from
          // mailMessageObj.To joined with ";". For example, recipients a@x and b@y give "a@x;b@y".
          // Otherwise both columns receive DisplayTo unchanged. If To is empty, both stay empty
          // strings.
          if (mapiMessageObj.DisplayTo.IndexOf(";") < 0)
          {
            if (mailMessageObj.To.Count > 0)
            {
              int num = 0;
              MailAddressCollection mailAddressCollection = mailMessageObj.To;
              int index = 0;
              while (index < mailAddressCollection.Count)
              {
                MailAddress address = mailAddressCollection[index];
                // num and index advance together, so num == 0 identifies the first recipient,
                // which is written without a leading separator.
                if (num == 0)
                {
                  toAddresses = address.Address;
                  toNames = address.DisplayName;
                }
                else
                {
                  toAddresses = toAddresses + ";" + address.Address;
                  toNames = toNames + ";" + address.DisplayName;
                }
                checked{ ++index; ++num; }
              }
            }
          }
          else
          {
            toAddresses = mapiMessageObj.DisplayTo;
            toNames = mapiMessageObj.DisplayTo;
          }
          row = row + quote.ToString() + toAddresses.Replace("\0", "").Replace("\"", "'") + quote.ToString() + comma.ToString();
          row = row + quote.ToString() + toNames.Replace("\"", "\"\"") + quote.ToString() + comma.ToString();
        }
        catch
        {
          row = row + quote.ToString() + quote.ToString() + comma.ToString();
        }
        try
        {
          string displayCc = mapiMessageObj.DisplayCc.Replace("\0", "").Replace("\"", "'");
          row = row + quote.ToString() + displayCc + quote.ToString() + comma.ToString();
        }
        catch
        {
          row = row + quote.ToString() + quote.ToString() + comma.ToString();
        }
        string attachmentNames = string.Empty;
        try
        {
          foreach (Aspose.Email.Mapi.MapiAttachment attachment in
                  mapiMessageObj.Attachments)
          {
            // The name is taken from LongFileName, then DisplayName, then FileName. An attachment
            // with none of these is neither listed nor saved.
            string attachmentName = string.Empty;
            if (attachment.LongFileName != null)
              attachmentName = attachment.LongFileName;
            else if (attachment.DisplayName != null)
              attachmentName = attachment.DisplayName;
            else if (attachment.FileName != null)
              attachmentName = attachment.FileName;
            if (attachmentName.Length > 0)
            {
              // The name is added to the CSV list before the characters are replaced, so the CSV
              // shows the original name while the saved file uses the underscored one.
              attachmentNames += attachmentName;
              attachmentNames += ";";
              attachmentName = attachmentName.Replace('\\', '_');
              attachmentName = attachmentName.Replace('/', '_');
              attachmentName = attachmentName.Replace(':', '_');
              attachmentName = attachmentName.Replace('*', '_');
              attachmentName = attachmentName.Replace('(', '_');
              attachmentName = attachmentName.Replace(')', '_');
              attachmentName = attachmentName.Replace('\'', '_');
              attachmentName = attachmentName.Replace('?', '_');
              attachmentName = attachmentName.Replace('<', '_');
              attachmentName = attachmentName.Replace('>', '_');
              attachmentName = attachmentName.Replace('|', '_');
              try
              {
                // The path is the plain concatenation of strFolderPath, ConstantsDll.FiveEight and
                // the sanitized name; no separator is inserted here. A failed save is logged, and
                // the loop continues with the next attachment.
                string fileName = strFolderPath + ConstantsDll.FiveEight + attachmentName;
                attachment.Save(fileName);
              }
              catch (Exception ex)
              {
                string message = string.Format("エラー：{0}",ex);
                bool isSuccess = LogDll.WriteErrorLog("FiveEight\r\n" 
                + message + "\r\n");
              }
            }
          }
          row = row + quote.ToString() + attachmentNames.Replace("\"", "\"\"") + quote.ToString() + comma.ToString();
        }
        catch (Exception ex)
        {
          row = row + quote.ToString() + quote.ToString() + comma.ToString();
          string message = string.Format("エラー：{0}",ex);
          bool isSuccess = LogDll.WriteErrorLog("FiveEight\r\n" + message + "\r\n");
        }
        try
        {
          // The folder column is appended only when at least one attachment was listed, so rows
          // without attachments have one field fewer.
          if (attachmentNames.Length > 0)
            row = row + quote.ToString() + strFolderPath.Replace("\"", "\"\"") + quote.ToString() + comma.ToString();
        }
        catch (Exception ex)
        {
          string message = string.Format("エラー：{0}", ex);
          LogDll.WriteErrorLog("FiveEight\r\n" + message + "\r\n");
        }
      }
      catch (Exception ex)
      {
        string message = string.Format("エラー：{0}", ex);
        bool isSuccess = LogDll.WriteErrorLog("FiveEight\r\n" + message + "\r\n");
      }
      return row;
    }
    public int AppendMessageToCsv(string strCsvFileName, Aspose.Email.Mapi.MapiMessage
    mapiMessageObj, Aspose.Email.MailMessage mailMessageObj, string strCsvAttDir)
    {
      try
      {
        // The header is written only when the file does not exist yet, using WriteAllText with
        // Encoding.UTF8. Later rows are appended below it.
        if (!System.IO.File.Exists(strCsvFileName))
        {
          string str = "\"" + "受信日時" + "\",\"" + "件名" + "\",\"" + "本文"
          + "\",\"" + "送信者アドレス" + "\",\"" + "送信者名" + "\",\"" + "宛先アドレス"
          + "\",\"" + "宛先名" + "\",\"" + "CCアドレス" + "\",\"" + "添付ファイル1"
          + "\",\"" + "添付ファイル2" + "\",\r\n";
          System.IO.File.WriteAllText(strCsvFileName, str, System.Text.Encoding.UTF8);
        }
      }
      catch (Exception ex)
      {
        string str = string.Format("エラー：{0}", ex);
        bool isSuccess = LogDll.WriteErrorLog("FiveEight\r\n" + str + "\r\n");
      }
      string row = string.Empty;
      try
      {
        row = GetCSVStringFromEmail(mapiMessageObj, mailMessageObj, strCsvAttDir);
      }
      catch (Exception ex)
      {
        string str = string.Format("エラー：{0}", ex);
        LogDll.WriteErrorLog("FiveEight\r\n" + str + "\r\n");
        // On failure both messages are disposed here before returning 16. On the other paths they
        // are left undisposed.
        if ((mapiMessageObj != null))
          mapiMessageObj.Dispose();
        if ((mailMessageObj != null))
          mailMessageObj.Dispose();
        return 16;
      }
      try
      {
        // The row and its CRLF terminator are appended in two separate calls, so a failure in the
        // second call leaves the row without a line break.
        System.IO.File.AppendAllText(strCsvFileName, row);
        System.IO.File.AppendAllText(strCsvFileName, "\r\n");
        return 0;
      }
      catch (Exception ex)
      {
        string str = string.Format("エラー：{0}", ex);
        LogDll.WriteErrorLog("FiveEight\r\n" + str + "\r\n");
      }
      // Reached only when appending threw; 1 tells the caller the row was not fully written.
      return 1;
    }
  }
}
