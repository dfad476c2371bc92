/*
 * Drives the About dialog. Once the nib is loaded, it sets the color of the product label for one
 * display mode. Each time the view appears, it fills the labels from ConstantsDll values and hides
 * the zoom button. Three link actions open web addresses with the system's default handler, and OK
 * asks the presenting controller to dismiss the dialog. Failures in AwakeFromNib and the link
 * actions are written to the error log instead of being raised.
 */
using System;
namespace AppleMail
{
	using System.Diagnostics;
	using System.Runtime.CompilerServices;
	using AppKit;
	using CoreGraphics;
	using Foundation;
	using System.Drawing;

	public partial class AboutUsDlg : NSViewController
	{
		/// <summary>
		/// Controller that presented this dialog. OkButtonClick dismisses the dialog through it, so
		/// it must be assigned before OK is clicked.
		/// </summary>
		private NSViewController _presentor;

		public NSViewController Presentor {
			get { return this._presentor; }
			set { this._presentor = value; }
		}


		// Called when created from unmanaged code
		public AboutUsDlg(IntPtr handle) : base(handle)
		{
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
			try
			{
				// The label is recolored only when iBKModeG equals 2; any other value keeps the
				// color set in the nib.
				if (ConstantsDll.iBKModeG == 2)
					ProdNameLabelText.TextColor = NSColor.White;
			}
			catch (System.Exception e)
			{
				string strException = string.Format("{0} exception caught", e);
				Log.WriteErrorLog(" " + strException + " in VC.AFN0102");
			}
		}
		public override void ViewWillAppear()
        {
            base.ViewWillAppear();
			try
			{
                ProdNameLabelText.StringValue = ConstantsDll.PRODUCTNAMEFORIMAGE1;

                // This reads View.Window, so it relies on the view already being placed in a
                // window by the time it is about to appear.
                View.Window.StandardWindowButton(NSWindowButton.ZoomButton).Hidden = true;
                // The demo name is the default. strProdTypeG values "1", "2" and "3" pick the
                // demo, standard and pro names, and any other value, including null, keeps the
                // demo name.
                string which_product = ConstantsDll.PRODUCTNAMEDEMO;
                if (ConstantsDll.strProdTypeG == "1")
                {
                    which_product = ConstantsDll.PRODUCTNAMEDEMO;
                }
                if (ConstantsDll.strProdTypeG == "2")
                {
                    which_product = ConstantsDll.STANDARD_PRODUCTNAME;
                }
                if (ConstantsDll.strProdTypeG == "3")
                {
                    which_product = ConstantsDll.PRO_PRODUCTNAME;
                }
                Text1.StringValue = which_product;
                Text2.StringValue = ConstantsDll.ABOUTUS_TEXT2;
            }
			catch
			{
			}
            

        }

        public override void ViewWillDisappear()
        {
            base.ViewWillDisappear();
        }
		public override void ViewDidLoad()
		{
			base.ViewDidLoad();
			// Sets the preferred content size to the view's frame as laid out in the nib, so a
			// presenting controller shows the dialog at that size.
			PreferredContentSize = View.Frame.Size;
		}

		[Action("AboutBoxURL1:")]
		void AboutBoxURL1(NSObject sender)
		{
			try
			{
				// Opens the address with the system's default handler. All three link actions log
				// failures under the same tag.
				Process.Start(ConstantsDll.WEBSITE);
			}
			catch (System.Exception e)
			{
				string strException = string.Format("{0} exception caught", e);
				Log.WriteErrorLog(" " + strException + " in AUD.001 func");
			}
		}

		[Action("AboutBoxURL2:")]
		void AboutBoxURL2(NSObject sender)
		{
			try
			{
				Process.Start(ConstantsDll.SUPPORTURL);
			}
			catch (System.Exception e)
			{
				string strException = string.Format("{0} exception caught", e);
				Log.WriteErrorLog(" " + strException + " in AUD.001 func");
			}
		}

		[Action("AboutBoxURL3:")]
		void AboutBoxURL3(NSObject sender)
		{
			try
			{
				Process.Start(ConstantsDll.BUYURL);
			}
			catch (System.Exception e)
			{
				string strException = string.Format("{0} exception caught", e);
				Log.WriteErrorLog(" " + strException + " in AUD.001 func");
			}
		}

		[Action("OkButtonClick:")]
		void OkButtonClick(NSObject sender)
		{
			this.Presentor.DismissViewController(this);
		}
	}
}
