/*
 * Collects an email address and a license key, checks the key against a value derived from the
 * email, and activates the license. ViewWillAppear creates the MailExporter and has it read its
 * config entry, and the Apply action later uses that same object to derive the expected key and
 * record the activation. The entered key is compared first with the value derived using HASHCODE1
 * and then with the one derived using HASHCODE2. On a match, an external process is started, and
 * its exit code decides whether activation goes ahead. After a successful activation,
 * HideActButton subscribers are notified and the dialog dismisses itself.
 */
using System;
namespace AppleMail
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Diagnostics;
	using System.IO;
	using Foundation;
	using AppKit;

public partial class ActivateLicDlg : NSViewController
{
	/// <summary>
	/// Raised through RaiseHideActButton only after a successful activation, with this dialog as
	/// sender.
	/// </summary>
	public EventHandler HideActButton;
	/// <summary>
	/// Backing field for Presentor; OKButtonClick dismisses through it, so the presenting code must
	/// set it.
	/// </summary>
	private NSViewController _presentor;
	/// <summary>
	/// Assigned in ViewWillAppear; ApplyButtonClick relies on it, so Apply depends on the view
	/// having appeared first.
	/// </summary>
	MailExporter class1Obj;

	public NSViewController Presentor {
		get { return this._presentor; }
		set { this._presentor = value; }
	}


	/// <summary>
	/// Constructor taking the native object handle, used when the controller is loaded from an
	/// Interface Builder file.
	/// </summary>
	public ActivateLicDlg(IntPtr handle) : base(handle)
	{
	}


	public override void AwakeFromNib()
	{
		base.AwakeFromNib();
		try
		{
			// The product-name label turns white only when the mode global equals NineNine; any
			// exception is logged, not rethrown.
			if (ConstantsDll.iBKModeG == ConstantsDll.NineNine)
				ProdNameLabelText.TextColor = NSColor.White;
		}
		catch (Exception e)
		{
			string strException = string.Format("{0} exception caught", e);
			Log.WriteErrorLog(" " + strException + " in VC.AFN0102");
		}
	}

    string strConfigBasePath;
    string CONFIGFILEPATH;
    string CONFIGFILENAMEWITHPATH;
    public override void ViewDidLoad()
    {
        base.ViewDidLoad();
        // Sizes the presented dialog to the view's frame as laid out in the interface file.
        PreferredContentSize = View.Frame.Size;
    }

    public override void ViewWillAppear()
    {
        base.ViewWillAppear();
        try
        {
            ProdNameLabelText.StringValue = ConstantsDll.PRODUCTNAMEFORIMAGE1;
            // Hides the hosting window's zoom button, so the dialog cannot be zoomed.
            View.Window.StandardWindowButton(NSWindowButton.ZoomButton).Hidden = true;
            try
            {
                // A failing constructor is only logged here, so class1Obj keeps its earlier value;
                // any exception from the next line is caught by the outer handler.
                class1Obj = new MailExporter();
            }
            catch (Exception e)
            {
                string strException = string.Format("{0} exception caught", e);
                LogDll.WriteErrorLog(" " + strException + " in VC.VWA04512");
            }
            class1Obj.ReadEntryFromConfigFile();
        }
        catch (Exception ex)
        {
            string strException = string.Format("{0} exception caught", ex);
            Log.WriteErrorLog(" " + strException + " in ActivateLicDlg.ViewWillAppear");
        }
        
    }
    internal void RaiseHideActButton()
    {
        // Copies the delegate to a local first, so a subscriber removed between the null check and
        // the call cannot cause a null invocation.
        EventHandler handler = HideActButton;
        if (handler != null)
        {
            handler(this, EventArgs.Empty);
        }
    }

	[Action("ApplyButtonClick:")]
	void ApplyButtonClick(NSObject sender)
	{
		try
		{
			string EncryptedKey;
			string result;
			string EmailID = EmailText.StringValue;
			string liceneceKey;

			if (EmailID.Length <= 0 || EmailID.Any(c => char.IsWhiteSpace(c) || c == '"' || c == '\\'))
			{
				NSAlert alert1 = new NSAlert
				{
					AlertStyle = NSAlertStyle.Warning,
					Icon = NSImage.ImageNamed(NSImageName.Caution),
					MessageText = "Error",
					InformativeText = ConstantsDll.TwoEight
				};
				alert1.RunModal();
				return;
			}
			liceneceKey = LicText.StringValue;
			// An empty key is rejected; its characters are not otherwise checked.
			if (liceneceKey.Length <= 0)
			{
				NSAlert alert1 = new NSAlert
				{
					AlertStyle = NSAlertStyle.Warning,
					Icon = NSImage.ImageNamed(NSImageName.Caution),
					MessageText = "Error",
					InformativeText = ConstantsDll.TwoNine
				};
				alert1.RunModal();
				return;
			}
			// Only the typed key is upper-cased, and the derived value is compared exactly as
			// returned, so a match needs that value to be upper-case already.
			string Key = liceneceKey.ToUpper();
			// First attempt uses HASHCODE1; a mismatch falls through to the HASHCODE2 attempt in
			// the else branch.
			EncryptedKey = class1Obj.GetEncryptedEmail(EmailID, ConstantsDll.HASHCODE1);
			if (EncryptedKey == Key)
			{
				result = ConstantsDll.SixOne;
				ProcessStartInfo psi = new ProcessStartInfo();
				psi.CreateNoWindow = true;
				psi.UseShellExecute = false;
				psi.FileName = ConstantsDll.efl;
				psi.WindowStyle = ProcessWindowStyle.Hidden;
				psi.RedirectStandardOutput = true;
				string strcmdargus = ConstantsDll.SixOne;
				// Builds the arguments: SixOne, the email, the derived key, and the product
				// directory joined with TenTwoSeven, separated by single spaces.
				strcmdargus = strcmdargus + ' ' + EmailID + ' ' + EncryptedKey + ' ' + ConstantsDll.PRODUCTNAMEDIR + ConstantsDll.TenTwoSeven;

				psi.Arguments = strcmdargus;
				int exitCode = 1;
				// Removes these variables from the child's environment, so it starts without
				// inherited runtime option or diagnostics settings.
				psi.EnvironmentVariables.Remove("MONO_ENV_OPTIONS");
				psi.EnvironmentVariables.Remove("DOTNET_EnableDiagnostics");
				psi.EnvironmentVariables.Remove("COMPlus_EnableDiagnostics");
				using (Process process = Process.Start(psi))
				{
					// Standard output is read to the end before waiting; waiting first could
					// deadlock if the child filled the output pipe.
					result = process.StandardOutput.ReadToEnd().Trim();
					process.WaitForExit();
					try
					{
						process.WaitForExit();
					}
					catch { }

					exitCode = process.ExitCode;
				}
				// An exit code equal to TenOneOne, 4 or 6 counts as success, and ActivateLic then
				// records it with NineNine. If ActivateLic returns false, no message is shown and
				// the dialog stays open.
				if (exitCode == ConstantsDll.TenOneOne || exitCode == 4 || exitCode == 6)
				{
					if (class1Obj.ActivateLic(ConstantsDll.NineNine, EmailID, EncryptedKey))
					{
						NSAlert alert = new NSAlert
						{
							AlertStyle = NSAlertStyle.Informational,
							InformativeText = ConstantsDll.TwoThree,
							MessageText = ConstantsDll.TwoFour,
							Icon = NSImage.ImageNamed(NSImageName.StatusAvailable)
						};
						alert.RunModal();
						RaiseHideActButton();
						DismissViewController(this);
						return;
					}
				}
				else
				{
					// Exit codes 2, 3 and 5 select specific messages; any other failing code keeps
					// the TenTwo text.
					string strPopMsg = ConstantsDll.TenTwo;
					switch (exitCode)
					{
						case 2:
							strPopMsg = ConstantsDll.TwoFive;
							break;
						case 3:
							strPopMsg = ConstantsDll.TwoSix;
							break;
						case 5:
							strPopMsg = ConstantsDll.TwoSeven;
							break;
					}
					NSAlert alert1 = new NSAlert
					{
						AlertStyle = NSAlertStyle.Warning,
						Icon = NSImage.ImageNamed(NSImageName.Caution),
						InformativeText = strPopMsg,
						MessageText = "Activation failed"
					};
					alert1.RunModal();
				}
			}
			else
			{
				int exitCode1;
				// Second attempt uses HASHCODE2. It makes the same external call, but the
				// arguments put a double space before the product directory and end with
				// TenTwoEight, and activation passes TenOneSix.
				EncryptedKey = class1Obj.GetEncryptedEmail(EmailID, ConstantsDll.HASHCODE2);
				if (EncryptedKey == Key)
				{
					exitCode1 = 1;
					string strversion = ConstantsDll.SixOne, arguments;
					try
					{
						ProcessStartInfo process = new ProcessStartInfo
						{
							CreateNoWindow = true,
							UseShellExecute = false,
							WindowStyle = ProcessWindowStyle.Hidden,
							RedirectStandardOutput = true,
							FileName = ConstantsDll.efl
						};
						File.Exists(process.FileName);
						arguments = ConstantsDll.SixOne;
						arguments = arguments + ' ' + EmailID + ' ' + EncryptedKey+ "  " + ConstantsDll.PRODUCTNAMEDIR+ ConstantsDll.TenTwoEight;
						process.Arguments = arguments;

						process.EnvironmentVariables.Remove("MONO_ENV_OPTIONS");
						process.EnvironmentVariables.Remove("DOTNET_EnableDiagnostics");
						process.EnvironmentVariables.Remove("COMPlus_EnableDiagnostics");


						using (Process proc = Process.Start(process))
						{
							strversion = proc.StandardOutput.ReadToEnd().Trim();
							proc.WaitForExit();
							try
							{
								proc.WaitForExit();
							}
							catch { }

							exitCode1 = proc.ExitCode;
						}
					}
					catch (Exception ex)
					{
						// Unlike the first branch, a failure to start or read the process is
						// logged, and the method returns without showing any alert.
						string strException = string.Format("{0} exception caught", ex);
						LogDll.WriteErrorLog(" " + strException + " in ALDLG.ABC.001004");
						return;
					}

					if (exitCode1 == ConstantsDll.TenOneOne || exitCode1 == 4 || exitCode1 == 6)
					{
						if (class1Obj.ActivateLic(ConstantsDll.TenOneSix, EmailID, EncryptedKey))
						{
							NSAlert alert = new NSAlert
							{
								AlertStyle = NSAlertStyle.Informational,
								InformativeText = ConstantsDll.TwoThree,
								MessageText = ConstantsDll.TwoFour,
								Icon = NSImage.ImageNamed(NSImageName.StatusAvailable)
							};
							alert.RunModal();
							RaiseHideActButton();
							DismissViewController(this);
							return;
						}
					}
					else
					{
						string strPopMsg = ConstantsDll.TenTwo;
						switch (exitCode1)
						{
							case 2:
								strPopMsg = ConstantsDll.TwoFive;
								break;
							case 3:
								strPopMsg = ConstantsDll.TwoSix;
								break;
							case 5:
								strPopMsg = ConstantsDll.TwoSeven;
								break;
						}
						NSAlert alert1 = new NSAlert
						{
							AlertStyle = NSAlertStyle.Warning,
							Icon = NSImage.ImageNamed(NSImageName.Caution),
							InformativeText = strPopMsg,
							MessageText = "Activation failed"
						};
						alert1.RunModal();
					}
				}
				else
				{
					// Neither derived value matched the entered key.
					NSAlert alert1 = new NSAlert
					{
						AlertStyle = NSAlertStyle.Warning,
						Icon = NSImage.ImageNamed(NSImageName.Caution),
						MessageText = "Error",
						InformativeText = "Wrong Email id or License key. Please enter the correct details."
					};
					alert1.RunModal();
				}
			}
		}
		catch (Exception ex)
		{
			// Any other exception is only logged; the user sees no alert.
			string strException = string.Format("{0} exception caught", ex);
			Log.WriteErrorLog(" " + strException + " in ActivateLicDlg.Apply1");
		}
		}
	[Action("OKButtonClick:")]
	void OKButtonClick(NSObject sender)
	{
		// Requires Presentor to be set by whoever presented this dialog.
		Presentor.DismissViewController(this);
	}
}
}
