using Foundation;

namespace AppleMail
{
	[Register("AboutUsDlg")]
	partial class AboutUsDlg
	{
		[Outlet]
		AppKit.NSTextField ProdNameLabelText { get; set; }

		[Outlet]
		AppKit.NSTextField Text1 { get; set; }

		[Outlet]
		AppKit.NSTextField Text2 { get; set; }

		[Outlet]
		AppKit.NSTextField Text3 { get; set; }

		void ReleaseDesignerOutlets()
		{
			if (ProdNameLabelText != null)
			{
				ProdNameLabelText.Dispose();
				ProdNameLabelText = null;
			}

			if (Text1 != null)
			{
				Text1.Dispose();
				Text1 = null;
			}

			if (Text2 != null)
			{
				Text2.Dispose();
				Text2 = null;
			}

			if (Text3 != null)
			{
				Text3.Dispose();
				Text3 = null;
			}
		}
	}
}
