using Aspose.Email;
using System;
namespace AppleMail
{
  public partial class MailExporter
  {
    public string GetCSVStringFromEmail(Aspose.Email.Mapi.MapiMessage
    mapiMessageObj, Aspose.Email.MailMessage mailMessageObj, string
    strFolderPath)
    {
      string str = string.Empty;
      try
      {
        char ch1 = (char) 34;
        char ch2 = (char) 44;
        try
        {
          DateTime deliveryTime = mapiMessageObj.DeliveryTime;
          str = str + ch1.ToString() + deliveryTime.ToString()
          + ch1.ToString() + ch2.ToString();
        }
        catch
        {
          str = str + ch1.ToString() + ch1.ToString() + ch2.ToString();
        }
        try
        {
          str = str + ch1.ToString() + mapiMessageObj.Subject.Replace("\"", "\"\"") + ch1.ToString()
          + ch2.ToString();
        }
        catch
        {
          str = str + ch1.ToString() + ch1.ToString() + ch2.ToString();
        }
        try
        {
          string body = mapiMessageObj.Body;
          string oldValue = "\0";
          string newValue = "";
          string str1 = body.Replace(oldValue, newValue);
          if (str1.Length > 254)
          {
            str1 = str1.Remove(254);
          }
          str = str + ch1.ToString() + str1.Replace("\"", "\"\"") + ch1.ToString() + ch2.ToString();
        }
        catch
        {
          str = str + ch1.ToString() + ch1.ToString() + ch2.ToString();
        }
        try
        {
          string senderEmailAddress = mapiMessageObj.SenderEmailAddress;
          string oldValue1 = "\0";
          string newValue1 = "";
          string str2 = senderEmailAddress.Replace(oldValue1, newValue1);
          string oldValue2 = "\"";
          string newValue2 = "'";
          string str3 = str2.Replace(oldValue2, newValue2);
          str = str + ch1.ToString() + str3 + ch1.ToString() + ch2.ToString();
        }
        catch
        {
          str = str + ch1.ToString() + ch1.ToString() + ch2.ToString();
        }
        try
        {
          string senderName = mapiMessageObj.SenderName;
          str = str + ch1.ToString() + senderName.Replace("\"", "\"\"") + ch1.ToString() + ch2.ToString();
        }
        catch
        {
          str = str + ch1.ToString() + ch1.ToString() + ch2.ToString();
        }
        try
        {
          string str4 = "";
          string str5 = "";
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
                if (num == 0)
                {
                  str4 = address.Address;
                  str5 = address.DisplayName;
                }
                else
                {
                  str4 = str4 + ";" + address.Address;
                  str5 = str5 + ";" + address.DisplayName;
                }
                checked{ ++index; ++num; }
              }
            }
          }
          else
          {
            str4 = mapiMessageObj.DisplayTo;
            str5 = mapiMessageObj.DisplayTo;
          }
          string oldValue3 = "\0";
          string newValue3 = "";
          string str6 = str4.Replace(oldValue3, newValue3);
          string oldValue4 = "\"";
          string newValue4 = "'";
          string str7 = str6.Replace(oldValue4, newValue4);
          str = str + ch1.ToString() + str7 + ch1.ToString() + ch2.ToString();
          str = str + ch1.ToString() + str5.Replace("\"", "\"\"") + ch1.ToString() + ch2.ToString();
        }
        catch
        {
          str = str + ch1.ToString() + ch1.ToString() + ch2.ToString();
        }
        try
        {
          string displayCc = mapiMessageObj.DisplayCc;
          string oldValue5 = "\0";
          string newValue5 = "";
          string str8 = displayCc.Replace(oldValue5, newValue5);
          string oldValue6 = "\"";
          string newValue6 = "'";
          string str9 = str8.Replace(oldValue6, newValue6);
          str = str + ch1.ToString() + str9 + ch1.ToString() + ch2.ToString();
        }
        catch
        {
          str = str + ch1.ToString() + ch1.ToString() + ch2.ToString();
        }
        string str10 = string.Empty;
        try
        {
          foreach (Aspose.Email.Mapi.MapiAttachment attachment in
                  mapiMessageObj.Attachments)
          {
            string str11 = string.Empty;
            if (attachment.LongFileName != null)
              str11 = attachment.LongFileName;
            else if (attachment.DisplayName != null)
              str11 = attachment.DisplayName;
            else if (attachment.FileName != null)
              str11 = attachment.FileName;
            if (str11.Length > 0)
            {
              str10 += str11;
              str10 += ";";
              char oldValue9 = '\\';
              char newValue9 = '_';
              str11 = str11.Replace(oldValue9, newValue9);
              char oldValue10 = '/';
              char newValue10 = '_';
              str11 = str11.Replace(oldValue10, newValue10);
              char oldValue11 = ':';
              char newValue11 = '_';
              str11 = str11.Replace(oldValue11, newValue11);
              char oldValue12 = '*';
              char newValue12 = '_';
              str11 = str11.Replace(oldValue12, newValue12);
              char oldValue13 = '(';
              char newValue13 = '_';
              str11 = str11.Replace(oldValue13, newValue13);
              char oldValue14 = ')';
              char newValue14 = '_';
              str11 = str11.Replace(oldValue14, newValue14);
              char oldValue15 = '\'';
              char newValue15 = '_';
              str11 = str11.Replace(oldValue15, newValue15);
              char oldValue16 = '?';
              char newValue16 = '_';
              str11 = str11.Replace(oldValue16, newValue16);
              char oldValue17 = '<';
              char newValue17 = '_';
              str11 = str11.Replace(oldValue17, newValue17);
              char oldValue18 = '>';
              char newValue18 = '_';
              str11 = str11.Replace(oldValue18, newValue18);
              char oldValue19 = '|';
              char newValue19 = '_';
              str11 = str11.Replace(oldValue19, newValue19);
              try
              {
                string fileName = strFolderPath + ConstantsDll.FiveEight + str11;
                attachment.Save(fileName);
              }
              catch (Exception ex)
              {
                string str26 = string.Format("エラー：{0}",ex);
                bool isSuccess = LogDll.WriteErrorLog("FiveEight\r\n" 
                + str26 + "\r\n");
              }
            }
          }
          str = str + ch1.ToString() + str10.Replace("\"", "\"\"") + ch1.ToString() + ch2.ToString();
        }
        catch (Exception ex)
        {
          str = str + ch1.ToString() + ch1.ToString() + ch2.ToString();
          string str27 = string.Format("エラー：{0}",ex);
          bool isSuccess = LogDll.WriteErrorLog("FiveEight\r\n" + str27 + "\r\n");
        }
        try
        {
          if (str10.Length > 0)
            str = str + ch1.ToString() + strFolderPath.Replace("\"", "\"\"") + ch1.ToString() + ch2.ToString();
        }
        catch (Exception ex)
        {
          string str28 = string.Format("エラー：{0}", ex);
          LogDll.WriteErrorLog("FiveEight\r\n" + str28 + "\r\n");
        }
      }
      catch (Exception ex)
      {
        string str29 = string.Format("エラー：{0}", ex);
        bool isSuccess = LogDll.WriteErrorLog("FiveEight\r\n" + str29 + "\r\n");
      }
      return str;
    }
    public int AppendMessageToCsv(string strCsvFileName, Aspose.Email.Mapi.MapiMessage
    mapiMessageObj, Aspose.Email.MailMessage mailMessageObj, string strCsvAttDir)
    {
      try
      {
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
      string str1 = string.Empty;
      try
      {
        str1 = GetCSVStringFromEmail(mapiMessageObj, mailMessageObj, strCsvAttDir);
      }
      catch (Exception ex)
      {
        string str = string.Format("エラー：{0}", ex);
        LogDll.WriteErrorLog("FiveEight\r\n" + str + "\r\n");
        if ((mapiMessageObj != null))
          mapiMessageObj.Dispose();
        if ((mailMessageObj != null))
          mailMessageObj.Dispose();
        return 16;
      }
      try
      {
        System.IO.File.AppendAllText(strCsvFileName, str1);
        System.IO.File.AppendAllText(strCsvFileName, "\r\n");
        return 0;
      }
      catch (Exception ex)
      {
        string str = string.Format("エラー：{0}", ex);
        LogDll.WriteErrorLog("FiveEight\r\n" + str + "\r\n");
      }
      return 1;
    }
  }
}
