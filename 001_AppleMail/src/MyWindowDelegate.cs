/*
 * Window delegate that asks an optional callback whether the window may close; with no callback,
 * or when the callback throws, closing is allowed.
 */
using System;
using AppKit;
using Foundation;

namespace AppleMail
{
	public class MyWindowDelegate : NSWindowDelegate
	{
		readonly Func<bool> _shouldClose;

		public MyWindowDelegate(Func<bool> shouldClose = null)
		{
			_shouldClose = shouldClose;
		}
		public override bool WindowShouldClose(NSObject sender)
		{
			if (_shouldClose != null)
			{
				try
				{
					return _shouldClose();
				}
				catch (Exception)
				{
                    return true;
				}
			}
            else
            {
				return true;
            }
		}

		public override void WillClose(NSNotification notification)
		{
		}
	}
}
