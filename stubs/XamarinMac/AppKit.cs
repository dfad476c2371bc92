// Stands in for Xamarin.Mac (AppKit) on this machine: controls only hold state (no drawing, no layout);
// Host.cs loads Main.storyboard into them and drives them with commands from standard input.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using CoreGraphics;
using Foundation;

namespace AppKit
{
    public enum NSAlertStyle { Warning, Informational, Critical }

    public enum NSAlertButtonReturn : long { First = 1000, Second = 1001, Third = 1002 }

    public enum NSModalResponse : long { Cancel = 0, OK = 1 }

    public enum NSApplicationTerminateReply : ulong { Cancel = 0, Now = 1 }

    public enum NSButtonType { MomentaryLight = 0, Switch = 3, Radio = 4 }

    public enum NSCellStateValue : long { Mixed = -1, Off = 0, On = 1 }

    public enum NSLineBreakMode { TruncatingTail = 4 }

    public enum NSViewResizingMask { WidthSizable = 2 }

    public enum NSWindowButton { CloseButton = 0, MiniaturizeButton = 1, ZoomButton = 2, FullScreenButton = 7 }

    public static class NSImageName
    {
        public const string Caution = "NSCaution";
        public const string Computer = "NSComputer";
        public const string Info = "NSInfo";
        public const string StatusAvailable = "NSStatusAvailable";
    }

    public class NSImage : NSObject
    {
        public static NSImage ImageNamed(string name) => new NSImage();
    }

    public class NSColor : NSObject
    {
        public static NSColor Black { get; } = new NSColor();
        public static NSColor Clear { get; } = new NSColor();
        public static NSColor LightGray { get; } = new NSColor();
        public static NSColor White { get; } = new NSColor();
    }

    public class NSFont : NSObject
    {
        public static NSFont SystemFontOfSize(nfloat fontSize) => new NSFont();
    }

    public class NSCell : NSObject
    {
        public NSLineBreakMode LineBreakMode { get; set; }
        public NSFont Font { get; set; }
    }

    public class NSButtonCell : NSCell
    {
    }

    public class NSPopUpButtonCell : NSButtonCell
    {
    }

    public class NSView : NSObject
    {
        internal string name;
        internal NSView superview;
        internal readonly List<NSView> subviews = new List<NSView>();

        public NSView() { }

        public NSView(CGRect frameRect) { Frame = frameRect; }

        public bool Hidden { get; set; }
        public string ToolTip { get; set; }
        public string Identifier { get; set; }
        public CGRect Frame { get; set; }
        public NSViewResizingMask AutoresizingMask { get; set; }
        public NSWindow Window { get; internal set; }
        public NSView[] Subviews => subviews.ToArray();

        public void AddSubview(NSView aView)
        {
            aView.superview = this;
            subviews.Add(aView);
        }
    }

    public class NSControl : NSView
    {
        // The storyboard's action (and segue) for this control, bound by the host.
        internal string selector;
        internal Action<NSObject> action;

        public NSControl() { }

        public NSControl(CGRect frameRect) : base(frameRect) { }

        public event EventHandler Activated;

        public string StringValue { get; set; } = "";
        public bool Enabled { get; set; } = true;
        public nint Tag { get; set; }
        public NSCell Cell { get; } = new NSCell();

        public double DoubleValue
        {
            get { double.TryParse(StringValue, out double value); return value; }
            set { StringValue = value.ToString(); }
        }

        internal void Activate()
        {
            Activated?.Invoke(this, EventArgs.Empty);
            action?.Invoke(this);
        }
    }

    public class NSButton : NSControl
    {
        internal NSButtonType type;

        public NSButton() { }

        public NSButton(CGRect frameRect) : base(frameRect) { }

        public string Title { get; set; } = "";
        public NSCellStateValue State { get; set; }
        public bool AllowsMixedState { get; set; }

        public void SetButtonType(NSButtonType aType) => type = aType;

        // A click as Cocoa makes it: check boxes step On, Off, (Mixed); a radio turns on and its
        // group (same superview and action) off; then the action is sent.
        public void PerformClick(NSObject sender)
        {
            if (type == NSButtonType.Switch)
                State = State == NSCellStateValue.On ? NSCellStateValue.Off : State == NSCellStateValue.Off && AllowsMixedState ? NSCellStateValue.Mixed : NSCellStateValue.On;
            if (type == NSButtonType.Radio)
            {
                foreach (var b in superview?.subviews.OfType<NSButton>() ?? Enumerable.Empty<NSButton>())
                    if (b.type == NSButtonType.Radio && b.selector == selector)
                        b.State = NSCellStateValue.Off;
                State = NSCellStateValue.On;
            }
            Activate();
        }
    }

    public class NSMenuItem : NSObject
    {
        public string Title { get; internal set; }
    }

    public class NSPopUpButton : NSButton
    {
        internal readonly List<NSMenuItem> items = new List<NSMenuItem>();
        int selected = -1;

        public NSPopUpButton() { }

        public NSPopUpButton(CGRect buttonFrame, bool pullsDown) : base(buttonFrame) { }

        public bool Bordered { get; set; }
        public NSMenuItem SelectedItem => selected >= 0 ? items[selected] : null;
        public nint IndexOfSelectedItem => selected;

        // Cocoa selects the item with this title, adding it when there is none.
        public new string Title
        {
            get { return SelectedItem?.Title ?? ""; }
            set { if (items.All(i => i.Title != value)) AddItem(value); SelectItem(value); }
        }

        public void AddItem(string title)
        {
            RemoveItem(title);
            items.Add(new NSMenuItem { Title = title });
            if (selected < 0)
                selected = 0;
        }

        public void RemoveItem(string title)
        {
            int index = items.FindIndex(i => i.Title == title);
            if (index < 0)
                return;
            items.RemoveAt(index);
            if (index < selected || selected >= items.Count)
                selected--;
        }

        public void RemoveAllItems()
        {
            items.Clear();
            selected = -1;
        }

        public void SelectItem(nint index) => selected = (int)index;

        public void SelectItem(string title) => selected = items.FindIndex(i => i.Title == title);

        public void SizeToFit() { }
    }

    public class NSTextField : NSControl
    {
        public NSTextField() { }

        public NSTextField(CGRect frameRect) : base(frameRect) { }

        public event EventHandler EditingEnded;

        public NSColor BackgroundColor { get; set; }
        public NSColor TextColor { get; set; }
        public bool Bordered { get; set; }
        public bool Editable { get; set; }
        public bool Selectable { get; set; }

        internal void EndEditing() => EditingEnded?.Invoke(this, EventArgs.Empty);
    }

    public class NSSecureTextField : NSTextField
    {
    }

    public class NSComboBox : NSTextField
    {
    }

    public class NSImageView : NSControl
    {
        public NSImageView() { }

        public NSImageView(CGRect frameRect) : base(frameRect) { }

        public NSImage Image { get; set; }
    }

    public class NSBox : NSView
    {
    }

    public class NSProgressIndicator : NSView
    {
        public double DoubleValue { get; set; }

        public void StartAnimation(NSObject sender) { }

        public void StopAnimation(NSObject sender) { }
    }

    public class NSTabViewItem : NSObject
    {
        internal string label;
        internal NSView view = new NSView();
    }

    public class NSTabView : NSView
    {
        internal readonly List<NSTabViewItem> items = new List<NSTabViewItem>();

        public NSTabViewItem Selected { get; private set; }

        public NSTabViewItem Item(nint index) => items[(int)index];

        public void Select(NSTabViewItem tabViewItem) => Selected = tabViewItem;
    }

    public class NSTableColumn : NSObject
    {
        public string Title { get; internal set; } = "";
    }

    public class NSTableCellView : NSView
    {
        public NSTextField TextField { get; set; }
        public NSImageView ImageView { get; set; }
    }

    public class NSTableViewDataSource : NSObject
    {
        public virtual nint GetRowCount(NSTableView tableView) => 0;
    }

    public class NSTableViewDelegate : NSObject
    {
        public virtual NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row) => null;

        public virtual bool ShouldSelectRow(NSTableView tableView, nint row) => true;
    }

    public class NSOutlineViewDataSource : NSObject
    {
        public virtual nint GetChildrenCount(NSOutlineView outlineView, NSObject item) => 0;

        public virtual NSObject GetChild(NSOutlineView outlineView, nint childIndex, NSObject item) => null;

        public virtual bool ItemExpandable(NSOutlineView outlineView, NSObject item) => false;

        public virtual NSObject GetObjectValue(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item) => null;
    }

    public class NSOutlineViewDelegate : NSObject
    {
        public virtual NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item) => null;
    }

    // Rows are asked of the data source and delegate each time the host shows them.
    public class NSTableView : NSControl
    {
        internal readonly List<NSTableColumn> columns = new List<NSTableColumn>();

        public NSTableViewDataSource DataSource { get; set; }
        public NSTableViewDelegate Delegate { get; set; }
        public NSIndexSet SelectedRows { get; } = new NSIndexSet();

        public NSView MakeView(string identifier, NSObject owner) => null;

        public void ReloadData() { }

        public void ScrollRowToVisible(nint row) { }
    }

    public class NSOutlineView : NSTableView
    {
        public new NSOutlineViewDataSource DataSource { get; set; }
        public new NSOutlineViewDelegate Delegate { get; set; }

        public void ExpandItem(NSObject item, bool expandChildren) { }
    }

    public class NSAlert : NSObject
    {
        readonly List<string> buttons = new List<string>();

        public NSAlertStyle AlertStyle { get; set; }
        public NSImage Icon { get; set; }
        public string MessageText { get; set; }
        public string InformativeText { get; set; }

        public void AddButton(string title) => buttons.Add(title);

        // Prints the alert and answers with the next queued `answer`, else the first button (1000).
        public nint RunModal()
        {
            Host.Print("ALERT: " + MessageText + " | " + InformativeText + " [" + string.Join(", ", buttons.Count > 0 ? buttons : new List<string> { "OK" }) + "]");
            return Host.answers.TryDequeue(out long answer) ? (nint)answer : 1000;
        }

        public void BeginSheet(NSWindow sheetWindow, Action<NSModalResponse> completionHandler) =>
            completionHandler((NSModalResponse)(long)RunModal());
    }

    // Answers with the next queued `choose` paths, else Cancel.
    public class NSOpenPanel : NSObject
    {
        public static NSOpenPanel OpenPanel => new NSOpenPanel();

        public bool CanChooseFiles { get; set; }
        public bool CanChooseDirectories { get; set; }
        public bool AllowsMultipleSelection { get; set; }
        public bool CanSelectHiddenExtension { get; set; }
        public bool ShowsHiddenFiles { get; set; }
        public NSUrl[] Urls { get; private set; } = new NSUrl[0];
        public NSUrl Url => Urls.FirstOrDefault();

        public nint RunModal()
        {
            Host.choices.TryDequeue(out string[] paths);
            Urls = (paths ?? new string[0]).Select(p => new NSUrl(p)).ToArray();
            Host.Print("OPEN PANEL: " + (Urls.Length > 0 ? string.Join(" ", paths) : "cancelled"));
            return Urls.Length > 0 ? 1 : 0;
        }
    }

    public class NSWindow : NSObject
    {
        internal NSViewController controller;

        public string Title { get; set; } = "";

        public NSButton StandardWindowButton(NSWindowButton b) => new NSButton();

        public void Close() => Host.Dismiss(controller);
    }

    public class NSWindowDelegate : NSObject
    {
        public virtual bool WindowShouldClose(NSObject sender) => true;

        public virtual void WillClose(NSNotification notification) { }
    }

    public class NSStoryboardSegue : NSObject
    {
        internal NSStoryboardSegue(string identifier, NSObject destinationController)
        {
            Identifier = identifier;
            DestinationController = destinationController;
        }

        public string Identifier { get; }
        public NSObject DestinationController { get; }
    }

    public class NSViewController : NSObject
    {
        internal XElement scene;

        public NSViewController() { }

        protected NSViewController(IntPtr handle) : base(handle) { }

        public NSView View { get; internal set; } = new NSView();
        public NSViewController PresentingViewController { get; internal set; }
        public CGSize PreferredContentSize { get; set; }
        public virtual NSObject RepresentedObject { get; set; }

        public virtual void AwakeFromNib() { }

        public virtual void ViewDidLoad() { }

        public virtual void ViewWillAppear() { }

        public virtual void ViewDidAppear() { }

        public virtual void ViewWillDisappear() { }

        public virtual void PrepareForSegue(NSStoryboardSegue segue, NSObject sender) { }

        public virtual void PerformSegue(string identifier, NSObject sender) =>
            Host.Segue(this, scene.Descendants("segue").First(s => (string)s.Attribute("identifier") == identifier), sender);

        public void DismissViewController(NSViewController viewController) => Host.Dismiss(viewController);
    }

    public class NSApplicationDelegate : NSObject
    {
        public virtual void DidFinishLaunching(NSNotification notification) { }

        public virtual void WillTerminate(NSNotification notification) { }

        public virtual NSApplicationTerminateReply ApplicationShouldTerminate(NSApplication sender) => NSApplicationTerminateReply.Now;
    }

    public class NSApplication : NSObject
    {
        public static NSApplication SharedApplication { get; } = new NSApplication();

        public NSWindow MainWindow => Host.windows.FirstOrDefault();

        public static void Init() { }

        public static void Main(string[] args) => Host.Run();

        public void ActivateIgnoringOtherApps(bool flag) { }

        public void Terminate(NSObject sender) => Host.Quit();
    }
}
