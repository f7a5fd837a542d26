// Stand-in for the SWF display-list runtime's text fields, geometry, layout, tables and texture
// caches (pumpkin.text, pumpkin.geom, pumpkin.ui, pumpkin.utils, pumpkin.swf).
using System.Collections.Generic;
using pumpkin.display;
using pumpkin.utils;

namespace pumpkin.text
{
	public class TextField : DisplayObjectContainer
	{
		public string text = string.Empty;
	}

	public class BitmapTextField : TextField
	{
		public float srcWidth;
		public float srcHeight;
	}
}

namespace pumpkin.geom
{
	public class Rectangle
	{
		public float x, y, width, height;

		public Rectangle(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public UnityEngine.Rect rect { get { return new UnityEngine.Rect(x, y, width, height); } }

		internal static Rectangle union(Rectangle r, float x, float y, float width, float height)
		{
			if (r == null) return new Rectangle(x, y, width, height);
			float right = System.Math.Max(r.x + r.width, x + width), bottom = System.Math.Max(r.y + r.height, y + height);
			float left = System.Math.Min(r.x, x), top = System.Math.Min(r.y, y);
			return new Rectangle(left, top, right - left, bottom - top);
		}
	}

	public class Matrix
	{
		public float a, b, c, d, tx, ty;

		public Matrix(float a, float b, float c, float d, float tx, float ty)
		{
			this.a = a; this.b = b; this.c = c; this.d = d; this.tx = tx; this.ty = ty;
		}

		public override string ToString()
		{
			return "(a=" + a + ", b=" + b + ", c=" + c + ", d=" + d + ", tx=" + tx + ", ty=" + ty + ")";
		}
	}
}

namespace pumpkin.ui
{
	public class MovieClipLayout
	{
		public enum LayoutVersion { V1 }

		Dictionary<DisplayObject, SafeHashtable> m_OriginalProps = new Dictionary<DisplayObject, SafeHashtable>();

		public MovieClipLayout(LayoutVersion version)
		{
		}

		/// <summary>
		/// One table per child, kept.
		/// </summary>
		public SafeHashtable getOriginalProps(DisplayObject child)
		{
			if (!m_OriginalProps.ContainsKey(child))
				m_OriginalProps[child] = new SafeHashtable();
			return m_OriginalProps[child];
		}
	}
}

namespace pumpkin.utils
{
	public class SafeHashtable
	{
		Dictionary<string, object> m_Values = new Dictionary<string, object>();

		public bool hasKey(string key)
		{
			return m_Values.ContainsKey(key);
		}

		/// <summary>
		/// 0 when the key is missing.
		/// </summary>
		public float getFloat(string key)
		{
			return hasKey(key) ? (float)m_Values[key] : 0;
		}

		public void setFloat(string key, float value)
		{
			m_Values[key] = value;
		}
	}
}

namespace pumpkin.swf
{
	public static class TextureManager
	{
		public static bool allowEditorUnload;
	}

	public static class ZombieRenderableComponent
	{
		/// <summary>
		/// Renderables kept after their owners went away.
		/// </summary>
		public static List<object> cache = new List<object>();

		public static void clearCache()
		{
			cache.Clear();
		}
	}
}
