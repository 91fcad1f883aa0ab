// Stand-in for the MonoMac Cocoa bindings (MonoMac.Foundation), which exist only on macOS.
// Only the members that the app and MELVOLIN.Common call are here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;

namespace MonoMac.Foundation
{
	public delegate void NSAction ();

	[AttributeUsage (AttributeTargets.Class)]
	public class RegisterAttribute : Attribute
	{
		public RegisterAttribute (string name) { Name = name; }
		public string Name { get; private set; }
	}

	[AttributeUsage (AttributeTargets.All)]
	public class ExportAttribute : Attribute
	{
		public ExportAttribute (string selector) { Selector = selector; }
		public string Selector { get; private set; }
	}

	[AttributeUsage (AttributeTargets.Property)]
	public class OutletAttribute : Attribute { }

	public class NSCoder { }

	public class NSObject : IDisposable
	{
		/// <summary>The outlet name the XIB connected to this object, used by the event source.</summary>
		internal string OutletName;

		public NSObject () { }
		public NSObject (IntPtr handle) { }
		public NSObject (NSCoder coder) { }

		/// <summary>Runs the action on the main loop and waits for it, as Cocoa does.</summary>
		public void InvokeOnMainThread (NSAction action)
		{
			MainLoop.Invoke (action);
		}

		public void Dispose () { }
	}

	/// <summary>The main thread's queue of work, served by the event source.</summary>
	internal static class MainLoop
	{
		static readonly Queue<Action> work = new Queue<Action> ();
		internal static Thread Thread;

		internal static void Invoke (NSAction action)
		{
			if (Thread == null || Thread.CurrentThread == Thread) {
				action ();
				return;
			}
			var done = new ManualResetEventSlim ();
			lock (work) {
				work.Enqueue (() => { try { action (); } finally { done.Set (); } });
				Monitor.PulseAll (work);
			}
			done.Wait ();
		}

		/// <summary>Runs queued work; waits up to timeout for some when none is queued.</summary>
		internal static void Serve (int timeout)
		{
			Action next;
			lock (work) {
				if (work.Count == 0)
					Monitor.Wait (work, timeout);
				if (work.Count == 0)
					return;
				next = work.Dequeue ();
			}
			next ();
		}
	}

	public class NSString : NSObject
	{
		readonly string value;

		public NSString (string value) { this.value = value ?? string.Empty; }

		public static explicit operator NSString (string value) { return new NSString (value); }

		public override string ToString () { return value; }
		public override bool Equals (object obj) { return obj is NSString && ((NSString)obj).value == value; }
		public override int GetHashCode () { return value.GetHashCode (); }
	}

	/// <summary>A property-list dictionary of strings, read from and written to XML plists.</summary>
	public class NSDictionary : NSObject
	{
		internal readonly Dictionary<NSObject, NSObject> items = new Dictionary<NSObject, NSObject> ();

		public static NSDictionary FromFile (string path) { return Load (path, new NSDictionary ()); }

		internal static T Load<T> (string path, T result) where T : NSDictionary
		{
			if (!File.Exists (path))
				return null;
			XElement dict;
			using (var reader = System.Xml.XmlReader.Create (path, new System.Xml.XmlReaderSettings { DtdProcessing = System.Xml.DtdProcessing.Ignore }))
				dict = XDocument.Load (reader).Root.Element ("dict");
			if (dict != null) {
				foreach (var key in dict.Elements ("key"))
					result.items [new NSString (key.Value)] = new NSString (key.ElementsAfterSelf ().First ().Value);
			}
			return result;
		}

		public bool TryGetValue (NSObject key, out NSObject value) { return items.TryGetValue (key, out value); }

		public bool ContainsKey (NSObject key) { return items.ContainsKey (key); }

		/// <summary>An immutable dictionary has no setter for its keys: key-value coding raises NSUnknownKeyException.</summary>
		public virtual void SetValueForKey (NSObject value, NSString key)
		{
			throw new InvalidOperationException ("NSUnknownKeyException: this class is not key value coding-compliant for the key " + key);
		}

		/// <summary>Returns false when the file can't be written, as Cocoa does.</summary>
		public bool WriteToFile (string path, bool useAuxiliaryFile)
		{
			var dict = new XElement ("dict", items.SelectMany (i => new [] { new XElement ("key", i.Key.ToString ()), new XElement ("string", i.Value.ToString ()) }));
			try {
				new XDocument (new XElement ("plist", new XAttribute ("version", "1.0"), dict)).Save (path);
				return true;
			} catch (Exception e) when (e is IOException || e is UnauthorizedAccessException) {
				return false;
			}
		}
	}

	public class NSMutableDictionary : NSDictionary
	{
		public static new NSMutableDictionary FromFile (string path) { return Load (path, new NSMutableDictionary ()); }

		public override void SetValueForKey (NSObject value, NSString key) { items [key] = value; }
	}

	public class NSBundle : NSObject
	{
		static readonly NSBundle main = new NSBundle ();

		public static NSBundle MainBundle { get { return main; } }

		/// <summary>The bundle's Contents/Resources, beside the Contents/MacOS folder the program runs from.</summary>
		public string ResourcePath {
			get { return Path.GetFullPath (Path.Combine (AppDomain.CurrentDomain.BaseDirectory, "..", "Resources")); }
		}
	}

	public class NSUrl : NSObject
	{
		public NSUrl (string url) { AbsoluteString = url; }

		internal static NSUrl FromPath (string path)
		{
			var full = System.IO.Path.GetFullPath (path);
			return new NSUrl (full == "/" ? "file:///" : new Uri (full).AbsoluteUri);
		}

		public string AbsoluteString { get; private set; }
		public string Path { get { return new Uri (AbsoluteString).LocalPath; } }
	}

	public class NSError : NSObject
	{
		public string LocalizedDescription { get; internal set; }
	}

	public class NSNotification : NSObject { }

	public class NSData : NSObject
	{
		internal byte[] Bytes;

		/// <summary>Returns false with the error when the file can't be written, as Cocoa does.</summary>
		public bool Save (string file, bool auxiliaryFile, out NSError error)
		{
			error = null;
			try {
				File.WriteAllBytes (file, Bytes);
				return true;
			} catch (Exception e) when (e is IOException || e is UnauthorizedAccessException) {
				error = new NSError { LocalizedDescription = e.Message };
				return false;
			}
		}
	}
}
