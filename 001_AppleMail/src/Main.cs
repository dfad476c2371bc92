/*
 * Initialises AppKit, then hands control to the application's main event loop.
 */
using AppKit;
using Foundation;

namespace AppleMail
{
    static class MainClass
    {
        static void Main(string[] args)
        {
            NSApplication.Init();
            NSApplication.Main(args);
        }
    }
}
