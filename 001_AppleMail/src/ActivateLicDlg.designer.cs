using Foundation;

namespace AppleMail
{
	[Register("ActivateLicDlg")]
	partial class ActivateLicDlg
	{
		[Outlet]
		AppKit.NSTextField EmailText { get; set; }

		[Outlet]
		AppKit.NSTextField LicText { get; set; }

		[Outlet]
		AppKit.NSTextField ProdNameLabelText { get; set; }

		void ReleaseDesignerOutlets()
		{
			if (EmailText != null)
			{
				EmailText.Dispose();
				EmailText = null;
			}

			if (LicText != null)
			{
				LicText.Dispose();
				LicText = null;
			}

			if (ProdNameLabelText != null)
			{
				ProdNameLabelText.Dispose();
				ProdNameLabelText = null;
			}
		}
	}
}
