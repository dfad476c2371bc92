// Stands in for Xamarin.Mac's application host on this machine: NSApplication.Main reads Main.storyboard
// from the program's folder, builds its scenes as plain controls, then runs commands from standard input:
//   show | click NAME | type NAME TEXT | select NAME TITLE | check TABLE ROW | choose PATH... | answer N
//   | select TABLE ROW TITLE | wait TEXT [SECONDS] | quit
// NAME is the control's outlet property (else its storyboard id). Everything printed goes to standard output
// line by line; `wait` watches those lines, the program's own included.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;
using Foundation;

namespace AppKit
{
    static class Host
    {
        internal static readonly object UILock = new object();
        internal static readonly List<NSWindow> windows = new List<NSWindow>();
        internal static readonly ConcurrentQueue<long> answers = new ConcurrentQueue<long>();
        internal static readonly ConcurrentQueue<string[]> choices = new ConcurrentQueue<string[]>();
        static readonly List<string> lines = new List<string>();
        static int waited;
        static XDocument storyboard;
        static NSApplicationDelegate appDelegate;

        static readonly Dictionary<string, Func<NSObject>> kinds = new Dictionary<string, Func<NSObject>>
        {
            ["view"] = () => new NSView(), ["customView"] = () => new NSView(), ["scrollView"] = () => new NSView(),
            ["clipView"] = () => new NSView(), ["box"] = () => new NSBox(), ["imageView"] = () => new NSImageView(),
            ["button"] = () => new NSButton(), ["popUpButton"] = () => new NSPopUpButton(),
            ["textField"] = () => new NSTextField(), ["secureTextField"] = () => new NSSecureTextField(),
            ["comboBox"] = () => new NSComboBox(), ["progressIndicator"] = () => new NSProgressIndicator(),
            ["tabView"] = () => new NSTabView(), ["tabViewItem"] = () => new NSTabViewItem(),
            ["tableView"] = () => new NSTableView(), ["outlineView"] = () => new NSOutlineView(),
            ["tableColumn"] = () => new NSTableColumn(), ["menuItem"] = () => new NSMenuItem(),
            ["buttonCell"] = () => new NSButtonCell(), ["popUpButtonCell"] = () => new NSPopUpButtonCell(),
        };

        internal static void Print(string line) => Console.WriteLine(line.Replace("\r", "").Replace("\n", " "));

        internal static void Run()
        {
            Console.SetOut(new LineWriter(Console.Out));
            lock (UILock)
            {
                storyboard = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Main.storyboard"));
                var type = Assembly.GetEntryAssembly().GetTypes().First(t => t.IsSubclassOf(typeof(NSApplicationDelegate)) && t.IsDefined(typeof(RegisterAttribute)));
                appDelegate = (NSApplicationDelegate)Activator.CreateInstance(type);
                appDelegate.DidFinishLaunching(new NSNotification());
                string initial = (string)storyboard.Root.Attribute("initialViewController");
                Present(initial != null ? ById(initial) : storyboard.Descendants("viewController").First(), null, null, null);
            }
            string line;
            while ((line = Console.In.ReadLine()) != null)
                Command(line.Trim());
            Environment.Exit(0);
        }

        static XElement ById(string id) => storyboard.Descendants().First(e => (string)e.Attribute("id") == id);

        static string Attr(XElement e, string name) =>
            (string)e.Attribute(name) ?? e.Elements().Where(c => c.Name.LocalName.EndsWith("Cell")).Select(c => (string)c.Attribute(name)).FirstOrDefault(v => v != null);

        // Creates the scene's controller through its (IntPtr) constructor, its controls, outlets, actions and
        // segues, then shows it as the window that commands act on.
        static void Present(XElement scene, NSViewController presenter, string identifier, NSObject sender)
        {
            string title = (string)scene.Attribute("title");
            if (scene.Name.LocalName == "windowController")
            {
                title = (string)scene.Descendants("window").First().Attribute("title");
                scene = ById((string)scene.Descendants("segue").First(s => (string)s.Attribute("kind") == "relationship").Attribute("destination"));
            }
            string cls = (string)scene.Attribute("customClass");
            var type = Assembly.GetEntryAssembly().GetTypes().FirstOrDefault(t => t.GetCustomAttribute<RegisterAttribute>()?.Name == cls || t.Name == cls) ?? typeof(NSViewController);
            var vc = (NSViewController)(type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, new[] { typeof(IntPtr) })?.Invoke(new object[] { IntPtr.Zero }) ?? Activator.CreateInstance(type));
            vc.scene = scene;
            var ids = new Dictionary<string, NSObject> { [(string)scene.Attribute("id")] = vc };
            Build(scene, vc.View, ids);
            foreach (var connections in scene.Descendants("connections"))
            {
                var owner = connections.Parent == scene ? vc : ids.GetValueOrDefault((string)connections.Parent.Attribute("id") ?? "");
                foreach (var c in connections.Elements())
                {
                    string dest = (string)c.Attribute("destination");
                    if (c.Name.LocalName == "outlet" && owner == vc)
                    {
                        string property = (string)c.Attribute("property");
                        var p = type.GetProperty(property, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                        if (p == null)
                            Print("ERROR: no outlet " + property + " in " + type.Name);
                        p?.SetValue(vc, ids.GetValueOrDefault(dest));
                        if (ids.GetValueOrDefault(dest) is NSView v)
                            v.name = property;
                    }
                    else if (c.Name.LocalName == "action" && owner is NSControl control)
                    {
                        var target = ids.GetValueOrDefault((string)c.Attribute("target") ?? "") ?? vc;
                        control.selector = (string)c.Attribute("selector");
                        var method = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                            .FirstOrDefault(m => m.GetCustomAttribute<ActionAttribute>()?.Selector == control.selector);
                        if (method != null)
                            control.action += s => method.Invoke(target, new object[] { s });
                    }
                    else if (c.Name.LocalName == "segue" && owner is NSControl segueControl)
                        segueControl.action += s => Segue(vc, c, s);
                }
            }
            vc.AwakeFromNib();
            var window = new NSWindow { Title = title ?? "", controller = vc };
            vc.View.Window = window;
            vc.PresentingViewController = presenter;
            presenter?.PrepareForSegue(new NSStoryboardSegue(identifier, vc), sender);
            windows.Add(window);
            vc.ViewDidLoad();
            vc.ViewWillAppear();
            vc.ViewDidAppear();
        }

        static void Build(XElement e, NSView parent, Dictionary<string, NSObject> ids)
        {
            foreach (var c in e.Elements().Where(c => c.Name.LocalName != "connections" && c.Name.LocalName != "prototypeCellViews"))
            {
                if (!kinds.TryGetValue(c.Name.LocalName, out var make))
                {
                    Build(c, parent, ids);
                    continue;
                }
                var o = make();
                if (c.Attribute("id") != null)
                    ids[(string)c.Attribute("id")] = o;
                switch (o)
                {
                    case NSTabViewItem item when parent is NSTabView tabView:
                        item.label = Attr(c, "label") ?? Attr(c, "title");
                        tabView.items.Add(item);
                        Build(c, item.view, ids);
                        break;
                    case NSTableColumn column when parent is NSTableView table:
                        column.Title = Attr(c, "title") ?? "";
                        table.columns.Add(column);
                        break;
                    case NSMenuItem menuItem when parent is NSPopUpButton popUp:
                        popUp.AddItem(Attr(c, "title"));
                        if (Attr(c, "state") == "on")
                            popUp.SelectItem(popUp.items.Count - 1);
                        break;
                    case NSView view:
                        parent.AddSubview(view);
                        Apply(c, view);
                        Build(c, view, ids);
                        break;
                    default:
                        Build(c, parent, ids);
                        break;
                }
            }
            if (parent is NSTabView tabs && tabs.Selected == null && tabs.items.Count > 0)
                tabs.Select(tabs.items[0]);
        }

        static void Apply(XElement e, NSView v)
        {
            v.name = (string)e.Attribute("id");
            v.Hidden = Attr(e, "hidden") == "YES";
            if (v is NSControl control)
            {
                control.Enabled = Attr(e, "enabled") != "NO";
                control.Tag = (nint)long.Parse(Attr(e, "tag") ?? "0");
            }
            if (v is NSButton button)
            {
                button.Title = Attr(e, "title") ?? "";
                button.State = Attr(e, "state") == "on" ? NSCellStateValue.On : Attr(e, "state") == "mixed" ? NSCellStateValue.Mixed : NSCellStateValue.Off;
                button.type = Attr(e, "type") == "check" ? NSButtonType.Switch : Attr(e, "type") == "radio" ? NSButtonType.Radio : NSButtonType.MomentaryLight;
            }
            else if (v is NSTextField field)
                field.StringValue = Attr(e, "title") ?? "";
        }

        internal static void Segue(NSViewController source, XElement segue, NSObject sender) =>
            Present(ById((string)segue.Attribute("destination")), source, (string)segue.Attribute("identifier"), sender);

        internal static void Dismiss(NSViewController vc)
        {
            int index = windows.FindIndex(w => w.controller == vc);
            if (index < 1)
                return;
            vc.ViewWillDisappear();
            windows.RemoveRange(index, windows.Count - index);
        }

        internal static void Quit()
        {
            if (appDelegate.ApplicationShouldTerminate(NSApplication.SharedApplication) != NSApplicationTerminateReply.Now)
                return;
            appDelegate.WillTerminate(new NSNotification());
            Environment.Exit(0);
        }

        static void Command(string line)
        {
            var m = Regex.Match(line, @"^(\S*)\s*(\S*)\s*(.*)$");
            string cmd = m.Groups[1].Value, name = m.Groups[2].Value, rest = m.Groups[3].Value;
            if (cmd == "wait")
            {
                var w = Regex.Match((name + " " + rest).Trim(), @"^(.*?)(?:\s+(\d+))?$");
                string text = Unquote(w.Groups[1].Value);
                if (!Wait(text, w.Groups[2].Success ? int.Parse(w.Groups[2].Value) : 60))
                {
                    Print("ERROR: timed out waiting for " + text);
                    Environment.Exit(1);
                }
                return;
            }
            lock (UILock)
            {
                try
                {
                    switch (cmd)
                    {
                        case "":
                            break;
                        case "show":
                            Show();
                            break;
                        case "click":
                            Control<NSButton>(name, b => b.PerformClick(b));
                            break;
                        case "type":
                            Control<NSTextField>(name, f => { f.StringValue = Unquote(rest); f.EndEditing(); });
                            break;
                        case "select":
                            Control<NSControl>(name, c =>
                            {
                                var p = c is NSTableView t ? RowPopUp(t, ref rest) : c as NSPopUpButton;
                                if (p == null)
                                    Print("ERROR: no popup " + name);
                                else if (p.items.All(i => i.Title != Unquote(rest)))
                                    Print("ERROR: no item " + Unquote(rest) + " in " + name);
                                else
                                {
                                    p.SelectItem(Unquote(rest));
                                    p.PerformClick(p);
                                }
                            });
                            break;
                        case "check":
                            Control<NSTableView>(name, t => Check(t, int.Parse(rest)));
                            break;
                        case "choose":
                            choices.Enqueue(Regex.Matches(name + " " + rest, "\"([^\"]*)\"|(\\S+)").Select(x => x.Groups[1].Success ? x.Groups[1].Value : x.Value).ToArray());
                            break;
                        case "answer":
                            answers.Enqueue(long.Parse(name));
                            break;
                        case "quit":
                            Quit();
                            break;
                        default:
                            Print("ERROR: unknown command " + cmd);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    Print("ERROR: " + (ex.InnerException ?? ex));
                }
            }
        }

        static string Unquote(string s) => s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"' ? s.Substring(1, s.Length - 2) : s;

        static void Control<T>(string name, Action<T> act) where T : NSView
        {
            var v = Visible(windows.Last().controller.View).FirstOrDefault(x => x.name == name);
            if (v == null)
                Print("ERROR: no visible control " + name);
            else if (!(v is T t))
                Print("ERROR: " + name + " is not a " + typeof(T).Name);
            else if (!((NSControl)v).Enabled)
                Print("ERROR: " + name + " is disabled");
            else
                act(t);
        }

        static IEnumerable<NSView> Visible(NSView view)
        {
            foreach (var v in view.subviews.ToArray().Where(v => !v.Hidden))
            {
                yield return v;
                foreach (var s in Visible(v is NSTabView tabView ? tabView.Selected?.view ?? new NSView() : v))
                    yield return s;
            }
        }

        static void Show()
        {
            var window = windows.Last();
            Print("WINDOW: " + window.Title);
            foreach (var v in Visible(window.controller.View))
            {
                string shown = Describe(v);
                if (shown == null)
                    continue;
                Print("  " + (v.name ?? "-") + " " + shown + (v is NSControl c && !c.Enabled ? " disabled" : ""));
                if (v is NSTableView table)
                    foreach (var row in Rows(table))
                        Print("    row " + row.index + ": " + new string(' ', 2 * row.depth)
                            + string.Join(" | ", Columns(table).Select(col => col.Title + ": " + Cell(Cell(table, col, row))))
                            + (table.SelectedRows.Contains((nuint)row.index) ? " (selected)" : ""));
            }
        }

        // kind "value" [items] state
        static string Describe(NSView v) => v switch
        {
            NSPopUpButton p => "popUpButton \"" + p.Title + "\" [" + string.Join("|", p.items.Select(i => i.Title)) + "]",
            NSButton b => (b.type == NSButtonType.Switch ? "check" : b.type == NSButtonType.Radio ? "radio" : "button") + " \"" + b.Title + "\""
                + (b.type != NSButtonType.MomentaryLight ? " " + b.State.ToString().ToLower() : ""),
            NSSecureTextField s => "secureTextField \"" + new string('*', s.StringValue.Length) + "\"",
            NSComboBox c => "comboBox \"" + c.StringValue + "\"",
            NSTextField f => "textField \"" + f.StringValue + "\"",
            NSProgressIndicator p => "progressIndicator \"" + p.DoubleValue + "\"",
            NSTabView t => "tabView \"" + t.Selected?.label + "\"",
            NSOutlineView o => "outlineView \"" + Rows(o).Count + "\"",
            NSTableView t => "tableView \"" + Rows(t).Count + "\"",
            _ => null,
        };

        static List<(NSObject item, int index, int depth)> Rows(NSTableView table)
        {
            var rows = new List<(NSObject, int, int)>();
            if (table is NSOutlineView outline)
                AddItems(outline, null, 0, rows);
            else
                for (int i = 0; i < (table.DataSource?.GetRowCount(table) ?? 0); i++)
                    rows.Add((null, i, 0));
            return rows;
        }

        static void AddItems(NSOutlineView outline, NSObject parent, int depth, List<(NSObject, int, int)> rows)
        {
            for (int i = 0; outline.DataSource != null && i < outline.DataSource.GetChildrenCount(outline, parent); i++)
            {
                var item = outline.DataSource.GetChild(outline, i, parent);
                rows.Add((item, rows.Count, depth));
                if (outline.DataSource.ItemExpandable(outline, item))
                    AddItems(outline, item, depth + 1, rows);
            }
        }

        static List<NSTableColumn> Columns(NSTableView table) => table.columns.Count > 0 ? table.columns : new List<NSTableColumn> { new NSTableColumn() };

        static object Cell(NSTableView table, NSTableColumn column, (NSObject item, int index, int depth) row) =>
            table is NSOutlineView outline
                ? (object)outline.Delegate?.GetView(outline, column, row.item) ?? outline.DataSource.GetObjectValue(outline, column, row.item)
                : table.Delegate?.GetViewForItem(table, column, row.index);

        static string Cell(object cell) => cell switch
        {
            NSPopUpButton p => "\"" + p.Title + "\"",
            NSButton b => "[" + b.State.ToString().ToLower() + "]",
            NSTextField f => "\"" + f.StringValue + "\"",
            NSView v => string.Join(" ", v.subviews.Select(Cell).Where(s => s != "")),
            null => "",
            _ => "\"" + cell + "\"",
        };

        // The check box in that row (as a click on it), else the row's selection toggles.
        static void Check(NSTableView table, int index)
        {
            var rows = Rows(table);
            if (index < 0 || index >= rows.Count)
            {
                Print("ERROR: no row " + index + " in " + table.name);
                return;
            }
            var box = Columns(table).Select(col => Cell(table, col, rows[index]) as NSView)
                .SelectMany(v => v == null ? new NSView[0] : v.subviews.Prepend(v)).OfType<NSButton>().FirstOrDefault(b => b.type == NSButtonType.Switch);
            if (box != null)
                box.PerformClick(box);
            else if (!table.SelectedRows.Remove((nuint)index) && (table.Delegate?.ShouldSelectRow(table, index) ?? true))
                table.SelectedRows.Add((nuint)index);
        }

        // `select TABLE ROW TITLE`: the popup in that row of the table
        static NSPopUpButton RowPopUp(NSTableView table, ref string rest)
        {
            var m = Regex.Match(rest, @"^(\d+)\s+(.*)$");
            var rows = Rows(table);
            if (!m.Success || int.Parse(m.Groups[1].Value) >= rows.Count)
                return null;
            rest = m.Groups[2].Value;
            return Columns(table).Select(col => Cell(table, col, rows[int.Parse(m.Groups[1].Value)]) as NSView)
                .SelectMany(v => v == null ? new NSView[0] : v.subviews.Prepend(v)).OfType<NSPopUpButton>().FirstOrDefault();
        }

        // until a printed line, or the window's title or a text field of it, holds the text
        static bool Wait(string text, int seconds)
        {
            var end = DateTime.UtcNow.AddSeconds(seconds);
            while (true)
            {
                lock (lines)
                {
                    for (; waited < lines.Count; waited++)
                        if (lines[waited].Contains(text))
                        {
                            waited++;
                            return true;
                        }
                    var left = end - DateTime.UtcNow;
                    if (left <= TimeSpan.Zero)
                        return false;
                    Monitor.Wait(lines, left < TimeSpan.FromMilliseconds(200) ? left : TimeSpan.FromMilliseconds(200));
                }
                lock (UILock)
                    if (windows.Last().Title.Contains(text) || Visible(windows.Last().controller.View).Any(v => v is NSTextField f && (f.StringValue ?? "").Contains(text)))
                        return true;
            }
        }

        // Standard output, line by line and flushed, remembering each line for `wait`.
        class LineWriter : TextWriter
        {
            readonly TextWriter output;
            readonly StringBuilder line = new StringBuilder();

            public LineWriter(TextWriter output) { this.output = output; }

            public override Encoding Encoding => output.Encoding;

            public override void Write(char value)
            {
                lock (lines)
                {
                    if (value == '\n')
                    {
                        output.WriteLine(line);
                        output.Flush();
                        lines.Add(line.ToString());
                        line.Clear();
                        Monitor.PulseAll(lines);
                    }
                    else if (value != '\r')
                        line.Append(value);
                }
            }
        }
    }
}
