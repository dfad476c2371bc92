namespace AppleMail
{
	using System.Collections.Generic;
	using AppKit;

	public class Constants
	{
		/// <summary>
		/// The buttons list with seletion.
		/// </summary>
		public static List<NSView> ButtonList=new List<NSView> { };

		/// <summary>
		///  public object for the library, MailExporter
		/// </summary>
		public static MailExporter class1Obj;

		/// <summary>
		///  texts used by the library when saving eml, emlx and msg files
		/// </summary>
		public const string CATCH = "{0} exception caught", EML = ".eml", EMLX = ".emlx", MSG = ".msg", HYPEN = "-", STRIKE = @"\";
	}
}
