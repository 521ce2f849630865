// Stand-in for Xamarin.Mac's Foundation value classes: strings, dictionaries, numbers, data, URLs, attributed strings and the main bundle.
using System;
using System.Collections.Generic;
using System.IO;
using AppKit;
using CoreGraphics;

namespace Foundation
{
	public class NSString : NSObject, INSPasteboardWriting
	{
		private readonly string _value;

		/// <summary>
		/// A null string becomes empty in this stub, whereas Xamarin.Mac's NSString constructor
		/// throws ArgumentNullException.
		/// </summary>
		public NSString(string str) { _value = str ?? String.Empty; }

		public static implicit operator string(NSString str) { return str == null ? null : str._value; }
		public static explicit operator NSString(string str) { return str == null ? null : new NSString(str); }

		public override string ToString() { return _value; }
		public override bool Equals(object obj) { return obj is NSString s && s._value == _value; }
		public override int GetHashCode() { return _value.GetHashCode(); }
	}

	public class NSNumber : NSObject
	{
		public NSNumber(float value) { DoubleValue = value; }

		public double DoubleValue { get; private set; }

		public override string ToString() { return DoubleValue.ToString(); }
	}

	public struct NSRange
	{
		public nint Location;
		public nint Length;

		public NSRange(nint start, nint len) { Location = start; Length = len; }
	}

	public class NSDictionary : NSObject
	{
		internal readonly Dictionary<NSObject, NSObject> _items = new Dictionary<NSObject, NSObject>();

		public NSDictionary() { }

		public static NSDictionary FromObjectsAndKeys(NSObject[] objects, NSObject[] keys) {
			return Fill(new NSDictionary(), objects, keys);
		}

		internal static T Fill<T>(T d, NSObject[] objects, NSObject[] keys) where T : NSDictionary {
			if(objects.Length != keys.Length)
				throw new ArgumentException("objects and keys differ in length");
			for(int i = 0; i < keys.Length; i++)
				d._items[keys[i]] = objects[i];
			return d;
		}

		public NSObject this[NSObject key] {
			// A null key gives null here; Xamarin.Mac's indexer throws ArgumentNullException.
			get { NSObject v; return key != null && _items.TryGetValue(key, out v) ? v : null; }
		}

		public nint Count { get { return _items.Count; } }
	}

	public class NSMutableDictionary : NSDictionary
	{
		public NSMutableDictionary() { }

		public static new NSMutableDictionary FromObjectsAndKeys(NSObject[] objects, NSObject[] keys) {
			return Fill(new NSMutableDictionary(), objects, keys);
		}
	}

	public class NSAttributedString : NSObject
	{
		public NSAttributedString(string str) { Value = str ?? String.Empty; }

		public string Value { get; private set; }

		/// <summary>
		/// Draws nothing in this stub, unlike AppKit, which renders the string in the rectangle.
		/// </summary>
		public void DrawInRect(CGRect rect) { }

		public override string ToString() { return Value; }
	}

	public class NSMutableAttributedString : NSAttributedString
	{
		private readonly List<KeyValuePair<NSRange, NSDictionary>> _attributes = new List<KeyValuePair<NSRange, NSDictionary>>();

		public NSMutableAttributedString(string str) : base(str) { }

		public void SetAttributes(NSDictionary attrs, NSRange range) {
			// Only records the pair, whereas Cocoa replaces the attributes over that range.
			_attributes.Add(new KeyValuePair<NSRange, NSDictionary>(range, attrs));
		}
	}

	public class NSData : NSObject
	{
		private NSData(byte[] bytes) { Bytes = bytes; }

		internal byte[] Bytes { get; private set; }

		// null when the file cannot be read, like Cocoa's dataWithContentsOfFile:.
		public static NSData FromFile(string path) {
			try {
				return new NSData(File.ReadAllBytes(path));
			}
			catch(Exception) {
				return null;
			}
		}
	}

	public class NSUrl : NSObject
	{
		private NSUrl(string path) { Path = path; }

		public string Path { get; private set; }

		public static NSUrl FromFilename(string path) { return new NSUrl(path); }

		public override string ToString() { return "file://" + Path; }
	}

	public class NSAutoreleasePool : NSObject
	{
		public NSAutoreleasePool() { }
	}

	// The program's bundle: its resources are the files under the Resources folder beside the running program.
	public class NSBundle : NSObject
	{
		private static readonly NSBundle _main = new NSBundle(Path.Combine(AppContext.BaseDirectory, "Resources"));

		private NSBundle(string resourcePath) { ResourcePath = resourcePath; }

		public static NSBundle MainBundle { get { return _main; } }

		public string ResourcePath { get; private set; }

		public string PathForResource(string name, string ofType) {
			return PathForResource(name, ofType, null);
		}

		public string PathForResource(string name, string ofType, string subpath) {
			// An empty name gives null here, whereas Cocoa then returns the first resource of that
			// type.
			if(String.IsNullOrEmpty(name))
				return null;
			string file = String.IsNullOrEmpty(ofType) ? name : name + "." + ofType;
			string path = String.IsNullOrEmpty(subpath) ? Path.Combine(ResourcePath, file) : Path.Combine(ResourcePath, subpath, file);
			return File.Exists(path) ? path : null;
		}
	}
}
