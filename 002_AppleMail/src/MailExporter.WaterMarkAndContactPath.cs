/*
 * Adds a watermark to a PDF in place, and finds the largest matching contacts file under the local
 * application data folder. WaterMarkPdf writes a stamped copy next to the input, then swaps it in
 * for the original. FindAppleContactPath reports its result through its ref parameters and a
 * status code, and logs any exception instead of rethrowing it.
 */
using Aspose.Email.Mapi;
using iText.Html2pdf;
using iText.Kernel.Pdf;
using iText.Kernel.Pdf.Canvas;
using iText.Kernel.Pdf.Extgstate;
using iText.Layout;
using iText.Layout.Element;
using iText.Layout.Properties;
using NReco.PdfGenerator;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
namespace AppleMail
{
    public partial class MailExporter
    {

        #region PDF WaterMark
        public void WaterMarkPdf(string strFile)
        {
            // Swaps the last three characters for "tmp", so "mail.pdf" becomes "mail.tmp"; the
            // reader and writer then use different files.
            string strFileTemp = strFile.Remove((strFile.Length - 3));
            strFileTemp = strFileTemp + "tmp";
            PdfDocument pdfDoc = new PdfDocument(new iText.Kernel.Pdf.PdfReader(strFile), new iText.Kernel.Pdf.PdfWriter(strFileTemp));
            PdfCanvas cb = new PdfCanvas(pdfDoc.GetFirstPage().NewContentStreamBefore(), new iText.Kernel.Pdf.PdfResources(), pdfDoc);

            iText.Kernel.Font.PdfFont Helvetiva = iText.Kernel.Font.PdfFontFactory.CreateFont(iText.IO.Font.FontProgramFactory.CreateFont(iText.IO.Font.Constants.StandardFonts.HELVETICA));
            
            int n = pdfDoc.GetNumberOfPages();
            // Steps by two, so only pages 1, 3, 5 and so on are stamped.
            for (int i = 1; i <= n; i += 2)
            {
                PdfCanvas under = new PdfCanvas(pdfDoc.GetPage(i));
                under.SetFillColor(iText.Kernel.Colors.ColorConstants.RED);

                Paragraph p = new Paragraph("Premium Version - Software Licensing").SetFont(Helvetiva).SetFontSize(20);
                // Saving first and restoring at the end keeps the 0.2 fill opacity set below from
                // carrying over to other drawing on this canvas.
                PdfCanvas check1 = under.SaveState();
                PdfExtGState gState = new PdfExtGState();
                PdfExtGState gState2 = gState.SetFillOpacity(0.2f);
                PdfCanvas check2 = under.SetExtGState(gState);
                // Places the text at point (298, 421), centred both ways, using the angle argument
                // 45.
                iText.Layout.Canvas canvas = new iText.Layout.Canvas(under, pdfDoc.GetDefaultPageSize()).ShowTextAligned(p, 298, 421, 1, TextAlignment.CENTER, VerticalAlignment.MIDDLE, 45);
                check1 = under.RestoreState();
            }
            // Closing writes the temporary file and releases both files, which must happen before
            // the original can be deleted and replaced.
            pdfDoc.Close();
            File.Delete(strFile);
            // After the move the temporary name no longer exists, so the original path now holds
            // the watermarked PDF.
            File.Move(strFileTemp, strFile);
            File.Delete(strFileTemp);
        }
        #endregion

        #region Find Contacts
        public int FindAppleContactPath(ref List<string> AppleContactsList, ref int Tab1DiskAccessFlag1, ref string strAppleContactsPath, ref bool AppleContactInstallFlag)
        {
            int FindContactsSucess = ConstantsDll.ZERO;
            Int64 LargestFileSize1 = ConstantsDll.Five;
            // Resets the outputs so earlier results don't remain if nothing is found or an
            // exception is thrown.
            AppleContactsList.Clear(); Tab1DiskAccessFlag1 = ConstantsDll.ZERO;
            try
            {
                strAppleContactsPath = ConstantsDll.TenThreeZero;
                string packageFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + ConstantsDll.TenThreeThree;
                // Only sets the install flag; the search below still runs when the folder is
                // missing, and any exception from it goes to the catch block.
                if(Directory.Exists(packageFolder) == true)
                {
                    AppleContactInstallFlag = true;
                }
                else
                {
                    AppleContactInstallFlag = false;
                }
                foreach (var subdir in Directory.EnumerateFiles(@packageFolder, ConstantsDll.TenThreeFour, SearchOption.AllDirectories))
                {
                    int ind1 = ConstantsDll.ZERO;
                    ind1 = subdir.LastIndexOf(ConstantsDll.FiveEight);
                    if(ind1 != -ConstantsDll.One)
                    {
                        // Compares the text after the last separator, the file name, to the
                        // expected name.
                        if(subdir.Substring(ind1 + ConstantsDll.One,subdir.Length - ind1 - ConstantsDll.One) == ConstantsDll.TenThreeFive)
                        {
                            FileInfo fi = new FileInfo(subdir);
                            Int64 LargestFileSize2 = fi.Length;
                            // A strict comparison keeps the list to one path, the largest so far.
                            // For sizes 40, 90, 90 the first 90-byte file stays, since the second
                            // is not larger.
                            if (LargestFileSize2 > LargestFileSize1)
                            {
                                if (AppleContactsList.Count > ConstantsDll.ZERO)
                                {
                                    AppleContactsList.Clear();
                                }
                                AppleContactsList.Add(subdir);
                                FindContactsSucess = ConstantsDll.One;
                                LargestFileSize1 = LargestFileSize2;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only an exception whose message contains both strings sets the disk access flag
                // and the special status code; every exception is logged.
                if (ex.Message.Contains(ConstantsDll.TenThreeNine))
                {
                    if (ex.Message.Contains(ConstantsDll.TenFourZero))
                    {
                        Tab1DiskAccessFlag1 = ConstantsDll.One;
                        FindContactsSucess = ConstantsDll.TwoOneThree;
                    }
                }
                string ErrorMessage = string.Format(ConstantsDll.TenFourOne, ex);
                LogDll.WriteErrorLog(ConstantsDll.TenFourTwo + ErrorMessage + ConstantsDll.TenFourThree);
            }
            return FindContactsSucess;
        }
        #endregion
    }
}
