/*
 * Applies licences to the Aspose email and word libraries from an encoded string, derives
 * MD5-based digests, and keeps an encrypted per-user config file for product licensing.
 * ActivateLic builds the config path and calls CreateNewConfigFileWithLicKey, which calls
 * CreateConfigFile to write a header line and then AddEntryInToConfigFile once for each of the
 * type, email and key lines. When a config file already exists, the new one is written under a
 * free backup name and then swapped in. The read methods decrypt the file line by line and pick
 * values either by a marker string or by line position, so the read side depends on the order in
 * which lines were written. Most methods rebuild the same folder path from a special folder, a
 * separator and product constants, and they log failures through LogDll instead of throwing.
 */
using Aspose.Email;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace AppleMail
{
    public partial class MailExporter
    {
        /// <summary>
        /// Empty constructor; no method here needs setup, and each one builds its own paths and
        /// streams.
        /// </summary>
        public MailExporter()
        { }


        /// <summary>
        /// Feeds the same decoded licence bytes to two licence objects, first for Aspose.Email and
        /// then for Aspose.Words. Each attempt has its own empty catch, so a failure in the first
        /// does not stop the second, and no error reaches the caller or the log.
        /// </summary>
        public void ReadEncodedLic()
        {
            try
            {
                byte[] data = Convert.FromBase64String(Lookups.StringTable.Get(1));
                string decodedString = Encoding.UTF8.GetString(data);
                MemoryStream ose = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(decodedString));
                new License().SetLicense(ose);
            }
            catch { }
            try
            {
                // The second block decodes the string again and builds a fresh stream instead of
                // reusing the first one.
                byte[] data = Convert.FromBase64String(Lookups.StringTable.Get(1));
                string decodedString = Encoding.UTF8.GetString(data);
                MemoryStream ose = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(decodedString));
                new Aspose.Words.License().SetLicense(ose);
            }
            catch { }
        }

        /// <summary>
        /// Hashes the bytes with MD5, which always gives a 16-byte digest, and turns chosen digest
        /// bytes into text with a format string from the string table. Which bytes are used depends
        /// on the loop start and step taken from the int table. Any exception is logged and turned
        /// into an empty string, and GetEncryptedEmail relies on that empty value.
        /// </summary>
        public string GetMD5Hash(byte[] byteInput)
        {
            try
            {
                MD5 md5Object = new MD5CryptoServiceProvider();
                byte[] md5HashBytes = md5Object.ComputeHash(byteInput);
                StringBuilder sb = new StringBuilder();
                // The loop start and step come from the int table, so the result's length depends
                // on both entries and on the format string.
                for (int iCount = Lookups.IntTable.Get(0); iCount < md5HashBytes.Length; iCount += Lookups.IntTable.Get(4))
                {
                    sb.Append(md5HashBytes[iCount].ToString(Lookups.StringTable.Get(2683)));
                }
                return sb.ToString();
            }
            catch (Exception exp)
            {
                // Every catch in this class follows this pattern: it formats the exception with a
                // shared format string, adds a common prefix and a method-specific suffix, and
                // writes the result through LogDll.
                string str = string.Format(Lookups.StringTable.Get(2688), exp);
                bool b = LogDll.WriteErrorLog(Lookups.StringTable.Get(2729) + str + Lookups.StringTable.Get(2732));
                return "";
            }
        }

        /// <summary>
        /// String overload. ASCII encoding turns each non-ASCII character into '?', so two inputs
        /// that differ only in such characters give the same digest. A null input makes GetBytes
        /// throw, and the catch then returns an empty string.
        /// </summary>
        public string GetMD5Hash(string strInput)
        {
            try
            {
                byte[] bytes = System.Text.Encoding.ASCII.GetBytes(strInput);
                MD5 md5Object = new MD5CryptoServiceProvider();
                byte[] md5HashBytes = md5Object.ComputeHash(bytes);
                StringBuilder sb = new StringBuilder();
                // Start and step use different int-table entries from the byte overload, so the
                // two overloads give the same text for the same bytes only if those entries match.
                for (int iCount = Lookups.IntTable.Get(8); iCount < md5HashBytes.Length; iCount += Lookups.IntTable.Get(12))
                {
                    sb.Append(md5HashBytes[iCount].ToString(Lookups.StringTable.Get(2683)));
                }
                return sb.ToString();
            }
            catch (Exception exp)
            {
                string str = string.Format(Lookups.StringTable.Get(2688), exp);
                bool b = LogDll.WriteErrorLog(Lookups.StringTable.Get(2729) + str + Lookups.StringTable.Get(2793));
                return "";
            }
        }

        /// <summary>
        /// Encrypted Email address
        /// </summary>
        /// <param name="strEmailAdd"></param>
        /// <returns></returns>
        public string GetEncryptedEmail(string strEmailAdd, int iHashCode)
        {
            // Scrambles the address character by character, UTF-8 encodes the result and returns
            // its MD5 text. A null address causes an exception inside the try, which is logged and
            // returns an empty string.
            try
            {
                // The cast keeps only the low 16 bits of the hash code; for example, 65541 becomes
                // char 5.
                char ccode = (char)iHashCode;
                int iLength = strEmailAdd.Length;
                char[] newEmail = new char[iLength];

                // Positions the loop does not visit keep their default '\0' in newEmail, and those
                // zero characters are still hashed.
                for (int i = Lookups.IntTable.Get(16); i < iLength; i += Lookups.IntTable.Get(20))
                {
                    // Each character is XORed with the key char and then offset by newKeyChar. For
                    // example, 'a' (97) XOR 5 gives 100, and with an offset of k the stored char
                    // is 100 + k, taken modulo 65536 by the cast.
                    int code = strEmailAdd[i] ^ ccode;
                    code = code + ConstantsDll.newKeyChar;
                    newEmail[i] = (char)code;
                }
                byte[] realkey = Encoding.UTF8.GetBytes(newEmail);
                string strKey = GetMD5Hash(realkey);
                // A digest at or below this length threshold counts as failed and becomes an empty
                // string, the same value that the catch returns.
                if (strKey.Length <= Lookups.IntTable.Get(24))
                {
                    return "";
                }
                return strKey;
            }
            catch (Exception exp)
            {
                string str = string.Format(Lookups.StringTable.Get(2688), exp);
                bool b = LogDll.WriteErrorLog(Lookups.StringTable.Get(2729) + str + Lookups.StringTable.Get(2852));
                return "";
            }
        }

        #region  PRODUCT LICENSE METHODS
        /// <summary>
        /// Writes the licence type, email and key into the config file. If no config exists, it is
        /// created directly. Otherwise the new content goes to a free backup name, the current file
        /// is moved aside, and the new file is moved into its place. Return values are int-table
        /// entries tested against zero, so which paths report success depends on those entries.
        /// </summary>
        public bool ActivateLic(int iLicType, string em, string li)
        {

            // The special folder is chosen by an int-table entry. CreateConfigFile and
            // AddEntryInToConfigFile pick their folder with other entries, so they reach the same
            // directory only if those entries hold the same folder.
            string ro = Environment.GetFolderPath((Environment.SpecialFolder)Lookups.IntTable.Get(28)) + Lookups.StringTable.Get(2879) + ConstantsDll.PRODUCTROOTDIR;
            string psus = ro + Lookups.StringTable.Get(2879) + ConstantsDll.PRODUCTNAMEDIR;

            string configFile = psus + Lookups.StringTable.Get(2879) + ConstantsDll.CONFIGFILE;
            if (!File.Exists(configFile))
            {
                //'create new file
                if (CreateNewConfigFileWithLicKey(ConstantsDll.CONFIGFILE, iLicType, em, li) == Lookups.IntTable.Get(32))
                {
                    //'activated
                    return Lookups.IntTable.Get(36) != 0;
                }
            }
            else
            {
                // Find a backup file name that is not taken yet.
                int i = Lookups.IntTable.Get(40);
                string newBak = configFile;
                string bakName = "";
                // newBak starts as configFile, which exists in this branch, so the loop runs at
                // least once and bakName is never empty when it is used below.
                while ((File.Exists(newBak)))
                {
                    // The counter sits between a fixed prefix and suffix, and it grows until it
                    // gives a name that does not exist in the product folder.
                    bakName = Lookups.StringTable.Get(2882) + i.ToString() + Lookups.StringTable.Get(2895);
                    newBak = psus + Lookups.StringTable.Get(2879) + bakName;
                    i = i + Lookups.IntTable.Get(44);
                }
                //'create new file
                if (CreateNewConfigFileWithLicKey(bakName, iLicType, em, li) == 0)
                {
                    //'rename old config file
                    try
                    {
                        // Any earlier moved-aside copy is removed first, because File.Move throws
                        // when the destination already exists.
                        if (File.Exists(configFile + Lookups.StringTable.Get(2908)))
                        {
                            File.Delete(configFile + Lookups.StringTable.Get(2908));
                        }
                    }
                    catch (Exception exp)
                    {
                        string str = string.Format(Lookups.StringTable.Get(2688), exp);
                        LogDll.WriteErrorLog(Lookups.StringTable.Get(2729) + str + Lookups.StringTable.Get(2917));
                        return Lookups.IntTable.Get(48) != 0;
                    }
                    // This move is outside any try, so an IO error here escapes ActivateLic
                    // instead of being logged.
                    File.Move(configFile, configFile + Lookups.StringTable.Get(2908));
                    //''rename new file
                    if (!File.Exists(configFile))
                    {
                        // The freshly written backup file becomes the live config file.
                        File.Move(psus + Lookups.StringTable.Get(2879) + bakName, configFile);
                    }
                    else
                    {
                        try
                        {
                            // This branch runs only if a file is found at the config path again
                            // after it was moved aside. That file is deleted, and the config is
                            // rewritten in place.
                            File.Delete(configFile);
                        }
                        catch (Exception exp)
                        {
                            string str = string.Format(Lookups.StringTable.Get(2688), exp);
                            bool b = LogDll.WriteErrorLog(Lookups.StringTable.Get(2729) + str + Lookups.StringTable.Get(2946));
                            return Lookups.IntTable.Get(52) != 0;
                        }
                        //'create new configfile
                        if (CreateNewConfigFileWithLicKey(ConstantsDll.CONFIGFILE, iLicType, em, li) != 0)
                        {
                            //'activated
                            return Lookups.IntTable.Get(56) != 0;
                        }
                    }
                }
            }
            return Lookups.IntTable.Get(60) != 0;
        }

        /// <summary>
        /// Creates strFile with its header line and then appends three encrypted lines in a fixed
        /// order: type marker, email and key. ReadLicFromConfigFile reads the values back by that
        /// line order. Success and failure codes come from the int table.
        /// </summary>
        public Int32 CreateNewConfigFileWithLicKey(string strFile, int iLicType, string em, string li)
        {
            try
            {
                //'create file
                if (CreateConfigFile(strFile) == Lookups.IntTable.Get(64))
                {
                    return Lookups.IntTable.Get(68);
                }
                string strData = "";
                // This if is not chained to the if/else below it, so two type checks can both run.
                // When iLicType matches none of them, strData stays empty and an encrypted empty
                // line is still written, keeping the email and key on their expected lines.
                if (iLicType == Lookups.IntTable.Get(72))
                {
                    strData = Lookups.StringTable.Get(2975);
                }
                if (iLicType == Lookups.IntTable.Get(76))
                {
                    strData = Lookups.StringTable.Get(2990);
                }
                else if (iLicType == Lookups.IntTable.Get(80))
                {
                    strData = Lookups.StringTable.Get(3005);
                }
                if (AddEntryInToConfigFile(strFile, strData) == Lookups.IntTable.Get(84))
                {
                    return Lookups.IntTable.Get(88);
                }

                // The results of the email and key writes are stored but never checked, so the
                // method returns the same code whether or not those two lines were written.
                int ib = AddEntryInToConfigFile(strFile, em);
                int ic = AddEntryInToConfigFile(strFile, li);

                return Lookups.IntTable.Get(92);
            }
            catch (Exception exp)
            {
                string str = string.Format(Lookups.StringTable.Get(2688), exp);
                LogDll.WriteErrorLog(Lookups.StringTable.Get(2729) + str + Lookups.StringTable.Get(3020));
                return Lookups.IntTable.Get(96);
            }
        }

        /// <summary>
        /// Makes sure the product folder exists, opens strFileName there with a mode and access
        /// taken from the int table, and writes one encrypted header line: the product folder name
        /// plus a suffix from the string table.
        /// </summary>
        public Int32 CreateConfigFile(string strFileName)
        {
            try
            {
                String strFilePath = Environment.GetFolderPath((Environment.SpecialFolder)Lookups.IntTable.Get(100)) + Lookups.StringTable.Get(2879) + ConstantsDll.PRODUCTROOTDIR + Lookups.StringTable.Get(2879) + ConstantsDll.PRODUCTNAMEDIR;

                if (!Directory.Exists(strFilePath))
                {
                    // CreateDirectory also creates any missing parent folders, so the root and
                    // product folders are set up in one call.
                    System.IO.DirectoryInfo objDir = Directory.CreateDirectory(strFilePath);
                }
                System.IO.FileStream fs = new System.IO.FileStream(strFilePath + Lookups.StringTable.Get(2879) + strFileName, (FileMode)Lookups.IntTable.Get(112), (FileAccess)Lookups.IntTable.Get(116));

                StreamWriter fOut = new System.IO.StreamWriter(fs);
                string FolderName = Security.Encrypt(ConstantsDll.PRODUCTNAMEDIR + Lookups.StringTable.Get(3059), ConstantsDll.ENC_DEC_KEY);
                fOut.WriteLine(FolderName);
                fOut.Close();
                fs.Close();

            }
            catch (Exception exp)
            {
                string str = string.Format(Lookups.StringTable.Get(2688), exp);
                bool b = LogDll.WriteErrorLog(Lookups.StringTable.Get(2729) + str + Lookups.StringTable.Get(3084));
                return Lookups.IntTable.Get(120);
            }
            return Lookups.IntTable.Get(124);
        }

        /// <summary>
        /// Opens the named file in the product folder with a mode and access from the int table and
        /// writes strData as one line encrypted with ENC_DEC_KEY. It does not create the folder, so
        /// CreateConfigFile has to run first.
        /// </summary>
        public Int32 AddEntryInToConfigFile(string strFileName, string strData)
        {
            try
            {
                String strFilePath = Environment.GetFolderPath((Environment.SpecialFolder)Lookups.IntTable.Get(128)) + Lookups.StringTable.Get(2879) + ConstantsDll.PRODUCTROOTDIR + Lookups.StringTable.Get(2879) + ConstantsDll.PRODUCTNAMEDIR;

                System.IO.FileStream fs = new System.IO.FileStream(strFilePath + Lookups.StringTable.Get(2879) + strFileName, (FileMode)Lookups.IntTable.Get(140), (FileAccess)Lookups.IntTable.Get(144));

                StreamWriter fOut = new System.IO.StreamWriter(fs);
                string FolderName = Security.Encrypt(strData, ConstantsDll.ENC_DEC_KEY);
                fOut.WriteLine(FolderName);
                fOut.Close();
                fs.Close();
            }
            catch (Exception exp)
            {
                string str = string.Format(Lookups.StringTable.Get(2688), exp);
                bool b = LogDll.WriteErrorLog(Lookups.StringTable.Get(2729) + str + Lookups.StringTable.Get(3115));
                return Lookups.IntTable.Get(148);
            }
            return Lookups.IntTable.Get(152);
        }

        /// <summary>
        /// Decrypts the main config file line by line and returns the text that follows the marker
        /// on the first line containing it. If the file is missing or an error occurs, it returns a
        /// fixed string-table value; if no line matches, it returns an empty string.
        /// </summary>
        public String ReadEntryFromConfigFile()
        {
            String strFind = Lookups.StringTable.Get(3152);
            string strResult = "";
            try
            {
                string filePath = Environment.GetFolderPath((Environment.SpecialFolder)Lookups.IntTable.Get(156)) + Lookups.StringTable.Get(2879) + ConstantsDll.PRODUCTROOTDIR + Lookups.StringTable.Get(2879) + ConstantsDll.PRODUCTNAMEDIR + Lookups.StringTable.Get(2879) + ConstantsDll.CONFIGFILE;
                if (!File.Exists(filePath))
                {
                    return Lookups.StringTable.Get(3165);
                }

                System.IO.FileStream fs = new System.IO.FileStream(filePath, (FileMode)Lookups.IntTable.Get(160), (FileAccess)Lookups.IntTable.Get(164));

                StreamReader fIn = new System.IO.StreamReader(fs);
                string line;
                while ((line = fIn.ReadLine()) != null)
                {
                    string FolderName = Security.Decrypt(line, ConstantsDll.ENC_DEC_KEY);
                    if (FolderName.Contains(strFind))
                    {
                        // The substring starts at the marker's length, not at where the marker was
                        // found. So the returned text follows the marker only when the marker
                        // begins the line; with a 5-character marker at index 2, the result would
                        // start at index 5.
                        strResult = FolderName.Substring(strFind.Length);
                        break;
                    }
                }
            }
            catch (Exception exp)
            {
                string str = string.Format(Lookups.StringTable.Get(2688), exp);
                bool b = LogDll.WriteErrorLog(Lookups.StringTable.Get(2729) + str + Lookups.StringTable.Get(3168));
                strResult = Lookups.StringTable.Get(3165);

            }
            return strResult;
        }

        /// <summary>
        /// Clears all three outputs first, so a missing file or an error never leaves values from
        /// an earlier call in them. The outputs are then filled by line position, matching the
        /// write order in CreateNewConfigFileWithLicKey.
        /// </summary>
        public Int32 ReadLicFromConfigFile(ref string type, ref string email, ref string lic)
        {
            email = string.Empty;
            lic = string.Empty;
            type = string.Empty;

            String strFind = Lookups.StringTable.Get(3152);
            try
            {
                string filePath = Environment.GetFolderPath((Environment.SpecialFolder)Lookups.IntTable.Get(168)) + Lookups.StringTable.Get(2879) + ConstantsDll.PRODUCTROOTDIR + Lookups.StringTable.Get(2879) + ConstantsDll.PRODUCTNAMEDIR + Lookups.StringTable.Get(2879) + ConstantsDll.CONFIGFILE;
                if (!File.Exists(filePath))
                {
                    return Lookups.IntTable.Get(172);
                }
                System.IO.FileStream fs = new System.IO.FileStream(filePath, (FileMode)Lookups.IntTable.Get(176), (FileAccess)Lookups.IntTable.Get(180));

                StreamReader fIn = new System.IO.StreamReader(fs);
                string line;
                int index = Lookups.IntTable.Get(184);
                while ((line = fIn.ReadLine()) != null)
                {
                    string strLine = Security.Decrypt(line, ConstantsDll.ENC_DEC_KEY);
                    // Only the line at the type index is checked for the marker; the email and key
                    // lines are taken whole after decryption.
                    if (index == Lookups.IntTable.Get(188))
                    {
                        if (strLine.Contains(strFind))
                        {
                            type = strLine.Substring(strFind.Length);
                        }
                    }
                    if (index == Lookups.IntTable.Get(192))
                    {
                        email = strLine;
                    }
                    if (index == Lookups.IntTable.Get(196))
                    {
                        lic = strLine;
                    }
                    index = index + Lookups.IntTable.Get(200);
                }
                // Reports success only when a type value longer than the int-table threshold was
                // found. Otherwise, including after a logged exception, it falls through to the
                // final code.
                if (type.Length > Lookups.IntTable.Get(204))
                {
                    return Lookups.IntTable.Get(208);
                }
            }
            catch (Exception exp)
            {
                string strError = string.Format(Lookups.StringTable.Get(2688), exp);
                bool b = LogDll.WriteErrorLog(Lookups.StringTable.Get(2729) + strError + Lookups.StringTable.Get(3201));
            }
            return Lookups.IntTable.Get(212);
        }
        /// <summary>
        /// Finds the first marker line whose value, read from a fixed offset, equals one of two
        /// known strings, and returns the code tied to that string. If no line matches, it returns
        /// the starting code. A missing file and an exception each return their own code.
        /// </summary>
        public Int32 CheckProductType()
        {
            try
            {
                string filePath = Environment.GetFolderPath((Environment.SpecialFolder)Lookups.IntTable.Get(216)) + Lookups.StringTable.Get(2879) + ConstantsDll.PRODUCTROOTDIR + Lookups.StringTable.Get(2879) + ConstantsDll.PRODUCTNAMEDIR + Lookups.StringTable.Get(2879) + ConstantsDll.CONFIGFILE;
                int bRes = Lookups.IntTable.Get(220);
                if (!File.Exists(filePath))
                {
                    return Lookups.IntTable.Get(224);
                }

                System.IO.FileStream fs = new System.IO.FileStream(filePath, (FileMode)Lookups.IntTable.Get(228), (FileAccess)Lookups.IntTable.Get(232));

                StreamReader fIn = new System.IO.StreamReader(fs);
                string line;
                while ((line = fIn.ReadLine()) != null)
                {
                    // Lines are decrypted here with SECURITY_KEY, the key used by the one-argument
                    // AddEntryInToConfigFile, while the header, type, email and key lines are
                    // encrypted with ENC_DEC_KEY.
                    string FolderName = Security.Decrypt(line, ConstantsDll.SECURITY_KEY);
                    if (FolderName.Contains(Lookups.StringTable.Get(3152)))
                    {
                        // The value starts at a fixed int-table offset instead of the marker's
                        // length, so it lines up with the marker only when that offset equals the
                        // marker length.
                        string strValue = FolderName.Substring(Lookups.IntTable.Get(236));
                        if (strValue == Lookups.StringTable.Get(3165))
                        {
                            bRes = Lookups.IntTable.Get(240);
                            break;
                        }
                        else if (strValue == Lookups.StringTable.Get(3234))
                        {
                            bRes = Lookups.IntTable.Get(244);
                            break;
                        }
                    }
                }
                return bRes;
            }
            catch (Exception exp)
            {
                string str = string.Format(Lookups.StringTable.Get(2688), exp);
                bool b = LogDll.WriteErrorLog(Lookups.StringTable.Get(2729) + str + Lookups.StringTable.Get(3237));
            }
            return Lookups.IntTable.Get(248);
        }

        /// <summary>
        /// Writes one line encrypted with SECURITY_KEY to the main config file rather than to a
        /// named file. Failures are only logged, because this overload returns nothing.
        /// </summary>
        public void AddEntryInToConfigFile(string strData)
        {
            try
            {
                String strFilePath = Environment.GetFolderPath((Environment.SpecialFolder)Lookups.IntTable.Get(252)) + Lookups.StringTable.Get(2879) + ConstantsDll.PRODUCTROOTDIR + Lookups.StringTable.Get(2879) + ConstantsDll.PRODUCTNAMEDIR + Lookups.StringTable.Get(2879) + ConstantsDll.CONFIGFILE;
                System.IO.FileStream fs = new System.IO.FileStream(strFilePath, (FileMode)Lookups.IntTable.Get(256), (FileAccess)Lookups.IntTable.Get(260));

                StreamWriter fOut = new System.IO.StreamWriter(fs);

                string FolderName = Security.Encrypt(strData, ConstantsDll.SECURITY_KEY);
                fOut.WriteLine(FolderName);
                fOut.Close();
                fs.Close();
            }
            catch (Exception exp)
            {
                string str = string.Format(Lookups.StringTable.Get(2688), exp);
                LogDll.WriteErrorLog(Lookups.StringTable.Get(2729) + str + Lookups.StringTable.Get(3268));
            }
        }
        #endregion
    }
}
