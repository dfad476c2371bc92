/*
 * Asks the user to confirm quitting. With a main window, the alert runs as a sheet and the quit is
 * cancelled for now; the sheet's callback then sets the confirmed flag and calls Terminate again.
 * Without a main window, a modal alert decides at once.
 */
using AppKit;
using Foundation;
using static AppleMail.ConstantsDll;


namespace AppleMail
{
    [Register("AppDelegate")]
    public class AppDelegate : NSApplicationDelegate
    {
        public AppDelegate()
        {
        }

        public override void DidFinishLaunching(NSNotification notification)
        {
        }

        public override void WillTerminate(NSNotification notification)
        {
        }
		public override NSApplicationTerminateReply ApplicationShouldTerminate(NSApplication sender)
		{
			// The sheet callback sets this flag, so the second Terminate call passes without
			// asking again.
			if (_quitConfirmed)
				return NSApplicationTerminateReply.Now;

			var alert = new NSAlert
			{
				AlertStyle = NSAlertStyle.Warning,
				MessageText = "Exit Application",
				InformativeText = "Are you sure, you want to exit the application?",
				Icon = NSImage.ImageNamed(NSImageName.Caution)
			};

			alert.AddButton("No");
			// Added second, so Exit maps to NSAlertButtonReturn.Second.
			alert.AddButton("Exit");

			var window = NSApplication.SharedApplication.MainWindow;
			if (window != null)
			{
				alert.BeginSheet(window, OnAlertEnded);
			}
			else if (alert.RunModal() == (long)NSAlertButtonReturn.Second)
			{
				return NSApplicationTerminateReply.Now;
			}

			return NSApplicationTerminateReply.Cancel;
		}

		private void OnAlertEnded(NSModalResponse response)
		{
			if ((long)response == (long)NSAlertButtonReturn.Second)
			{
				_quitConfirmed = true;
				NSApplication.SharedApplication.Terminate(this);
			}
		}
	}
}
