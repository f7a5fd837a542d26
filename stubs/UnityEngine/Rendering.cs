// Stand-in for the engine's screen, textures and cameras (UnityEngine). Not a renderer: a camera
// fills its target, or the screen, with its background colour; pixels are kept so they can be read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextureFormat { RGB24 }
	public enum RenderTextureFormat { ARGB32 }
	public enum RenderTextureReadWrite { Default }

	public static class Screen
	{
		public static int width { get; private set; }
		public static int height { get; private set; }
		internal static Color[] pixels;

		static Screen()
		{
			SetResolution(640, 480, false);
		}

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			pixels = new Color[width * height];
		}
	}

	public class Texture2D : Object
	{
		public int width { get; private set; }
		public int height { get; private set; }
		Color[] m_Pixels;

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			m_Pixels = new Color[width * height];
		}

		/// <summary>
		/// Copies the part of source that lies on both the active render texture (or the screen)
		/// and this texture, to destX, destY.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
		{
			RenderTexture rt = RenderTexture.active;
			Color[] src = rt != null ? rt.pixels : Screen.pixels;
			int srcWidth = rt != null ? rt.width : Screen.width;
			int srcHeight = rt != null ? rt.height : Screen.height;
			for (int j = 0; j < (int)source.height; j++) {
				for (int i = 0; i < (int)source.width; i++) {
					int sx = (int)source.x + i, sy = (int)source.y + j, dx = destX + i, dy = destY + j;
					if (sx >= 0 && sy >= 0 && sx < srcWidth && sy < srcHeight && dx >= 0 && dy >= 0 && dx < width && dy < height)
						m_Pixels[dy * width + dx] = src[sy * srcWidth + sx];
				}
			}
		}

		public void Apply()
		{
		}

		public Color GetPixel(int x, int y)
		{
			return m_Pixels[y * width + x];
		}
	}

	public class RenderTexture : Object
	{
		public static RenderTexture active;
		static List<RenderTexture> g_Pool = new List<RenderTexture>();

		public int width { get; private set; }
		public int height { get; private set; }
		Color[] m_Pixels;

		/// <summary>
		/// Created on first use, and again after Release.
		/// </summary>
		internal Color[] pixels {
			get { return m_Pixels ?? (m_Pixels = new Color[width * height]); }
		}

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite)
		{
			this.width = width;
			this.height = height;
		}

		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format, RenderTextureReadWrite readWrite)
		{
			RenderTexture rt = g_Pool.Find(t => t.width == width && t.height == height);
			if (rt == null)
				return new RenderTexture(width, height, depthBuffer, format, readWrite);
			g_Pool.Remove(rt);
			return rt;
		}

		public static void ReleaseTemporary(RenderTexture temp)
		{
			g_Pool.Add(temp);
		}

		public void Release()
		{
			m_Pixels = null;
		}
	}

	public class Camera : Behaviour
	{
		public RenderTexture targetTexture;
		public Color backgroundColor;

		public void Render()
		{
			Array.Fill(targetTexture != null ? targetTexture.pixels : Screen.pixels, backgroundColor);
		}
	}
}
