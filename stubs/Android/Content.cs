// Stand-in for Mono.Android's Android.Content, Android.Content.Res, Android.Graphics and
// Android.Net: contexts, intents, the content resolver over local files, colours and URIs.
using System;
using System.Collections.Generic;
using System.IO;

namespace Android.Content
{
	[Flags]
	public enum ActivityFlags
	{
		GrantReadUriPermission = 1
	}

	public class Context
	{
		public ContentResolver ContentResolver { get; } = new ContentResolver();
	}

	public class ContentResolver
	{
		/// <summary>
		/// Documents here are local files: a grant is refused for one that does not exist.
		/// </summary>
		public void TakePersistableUriPermission(Net.Uri uri, ActivityFlags modeFlags)
		{
			// Grants hang only on the path naming an existing local file, whereas Android throws
			// this when the app was given no persistable grant for the URI.
			if (!File.Exists(uri.Path))
			{
				throw new System.Security.SecurityException("No persistable permission grants found for " + uri);
			}
		}
	}

	public class Intent
	{
		public const string ActionOpenDocument = "android.intent.action.OPEN_DOCUMENT";
		public const string CategoryOpenable = "android.intent.category.OPENABLE";
		public const string ExtraMimeTypes = "android.intent.extra.MIME_TYPES";

		public Intent(string action)
		{
			Action = action;
		}

		public string Action { get; }
		public string Type { get; private set; }
		public Net.Uri Data { get; set; }
		public List<string> Categories { get; } = new List<string>();
		public Dictionary<string, string[]> Extras { get; } = new Dictionary<string, string[]>();

		public Intent SetType(string type)
		{
			Type = type;
			return this;
		}

		public Intent AddCategory(string category)
		{
			Categories.Add(category);
			return this;
		}

		public Intent PutExtra(string name, string[] value)
		{
			Extras[name] = value;
			return this;
		}
	}
}

namespace Android.Graphics
{
	public enum Format
	{
		Rgb565 = 4
	}

	public struct Color
	{
		public Color(int argb)
		{
			Argb = argb;
		}

		public int Argb { get; }

		public override string ToString() => "#" + Argb.ToString("X8");
	}
}

namespace Android.Content.Res
{
	public class ColorStateList
	{
		public Graphics.Color DefaultColor { get; private set; }

		public static ColorStateList ValueOf(Graphics.Color color) => new ColorStateList { DefaultColor = color };
	}

	public class Resources
	{
		public static Resources System { get; } = new Resources();

		readonly Dictionary<string, int> _ids = new Dictionary<string, int>();

		public int GetIdentifier(string name, string defType, string defPackage)
		{
			var key = defPackage + ":" + defType + "/" + name;
			if (!_ids.TryGetValue(key, out var id))
			{
				// Any name not seen before gets a new id counting up by one from 0x01020000,
				// whereas Android returns 0 for a resource that does not exist.
				_ids[key] = id = 0x01020000 + _ids.Count;
			}
			return id;
		}
	}
}

namespace Android.Net
{
	/// <summary>
	/// A URI as Android parses it; a plain path has that path.
	/// </summary>
	public class Uri
	{
		readonly System.Uri _uri;
		readonly string _text;

		Uri(string text)
		{
			_text = text;
			System.Uri.TryCreate(text, UriKind.Absolute, out _uri);
		}

		public static Uri Parse(string uriString) => new Uri(uriString);

		public string Path => _uri != null && !_uri.IsFile ? _uri.AbsolutePath : (_uri?.LocalPath ?? _text);

		public string LastPathSegment => System.IO.Path.GetFileName(Path);

		public override string ToString() => _text;
	}
}
