// Stands in for Xamarin.Mac (Foundation) on this machine: plain objects, no Objective-C runtime.
// NSDictionary.FromFile really parses an XML property list.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace Foundation
{
    [AttributeUsage(AttributeTargets.Class)]
    public class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name) { Name = name; }

        public string Name { get; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class OutletAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ActionAttribute : Attribute
    {
        public ActionAttribute(string selector) { Selector = selector; }

        public string Selector { get; }
    }

    public class NSObject
    {
        public NSObject() { }

        protected NSObject(IntPtr handle) { }

        public void Dispose() { }

        // The host's main thread is one UI lock: the action runs under it.
        public void BeginInvokeOnMainThread(Action action)
        {
            lock (AppKit.Host.UILock)
                action();
        }

        public NSDictionary GetDictionaryOfValuesFromKeys(NSString[] keys)
        {
            var values = new NSDictionary();
            foreach (var key in keys)
                values.items[key.ToString()] = ((NSDictionary)this)[key];
            return values;
        }
    }

    public class NSString : NSObject
    {
        readonly string value;

        public NSString() : this("") { }

        public NSString(string str) { value = str; }

        public static explicit operator NSString(string str) => str == null ? null : new NSString(str);

        public override string ToString() => value;
    }

    public class NSDictionary : NSObject
    {
        internal readonly Dictionary<string, NSObject> items = new Dictionary<string, NSObject>();

        public NSObject this[NSObject key] => this[key.ToString()];

        public NSObject this[string key] => items.TryGetValue(key, out var value) ? value : null;

        // Null when the file is missing, unreadable or not an XML property list, as Cocoa answers nil.
        public static NSDictionary FromFile(string path)
        {
            try
            {
                using (var reader = XmlReader.Create(path, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore }))
                    return Parse(XDocument.Load(reader).Root.Elements().First()) as NSDictionary;
            }
            catch (Exception)
            {
                return null;
            }
        }

        static NSObject Parse(XElement e)
        {
            switch (e.Name.LocalName)
            {
                case "dict":
                    var dict = new NSDictionary();
                    foreach (var key in e.Elements("key"))
                        dict.items[key.Value] = Parse(key.ElementsAfterSelf().First());
                    return dict;
                case "array":
                    return new NSObject();
                default:
                    return new NSString(e.IsEmpty ? e.Name.LocalName : e.Value);
            }
        }
    }

    public class NSNotification : NSObject
    {
    }

    public class NSNotificationCenter : NSObject
    {
        readonly List<(string name, Action<NSNotification> notify)> observers = new List<(string, Action<NSNotification>)>();

        public static NSNotificationCenter DefaultCenter { get; } = new NSNotificationCenter();

        public NSObject AddObserver(NSString aName, Action<NSNotification> notify)
        {
            lock (observers)
                observers.Add((aName.ToString(), notify));
            return new NSObject();
        }

        public void PostNotificationName(string aName, NSObject anObject)
        {
            Action<NSNotification>[] notify;
            lock (observers)
                notify = observers.Where(o => o.name == aName).Select(o => o.notify).ToArray();
            foreach (var n in notify)
                n(new NSNotification());
        }
    }

    public class NSUrl : NSObject
    {
        public NSUrl(string path) { Path = path; }

        public string Path { get; }
    }

    public class NSIndexSet : SortedSet<nuint>
    {
    }
}
