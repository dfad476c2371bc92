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
		///  public object for class1.cs
		/// </summary>
		public static Class1 class1Obj;
	}
}
