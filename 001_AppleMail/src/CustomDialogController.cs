/*
 * Shows a dialog view that closes itself when its button is clicked. It does this by asking the
 * controller in Presentor to dismiss it, so whoever presents the dialog must set Presentor first.
 */
using Foundation;
using System;
using AppKit;

namespace AppleMail
{
    [Register("CustomDialogController")]
    public class CustomDialogController : NSViewController
    {
        /// <summary>
        /// Holds the controller that presented this dialog. It is only ever assigned through
        /// Presentor and is read when the button action runs.
        /// </summary>
        NSViewController _presentor;

        //---------------------------------------------------------------
        //
        public CustomDialogController(IntPtr handle) : base(handle)
        {
        }

        //---------------------------------------------------------------
        //
        public NSViewController Presentor
        {
            get
            {
                return _presentor;
            }
            set
            {
                _presentor = value;
            }
        }

        //---------------------------------------------------------------
        //
        public override void ViewWillAppear()
        {
            base.ViewWillAppear();
        }

        //---------------------------------------------------------------
        //
        [Action("ButtonClick:")]
        private void ButtonClick(NSObject sender)
        {
            // This dismisses through the presenting controller rather than through this controller
            // itself. If Presentor was never assigned, this line has no object to call on.
            Presentor.DismissViewController(this);
        }

        private void ReleaseDesignerOutlets()
        {

        }
    }
}
