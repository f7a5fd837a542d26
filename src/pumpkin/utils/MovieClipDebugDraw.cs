/*
 * Debug helpers that overlay translucent bounds rectangles on a display tree and dump the tree as
 * indented text.
 */
using System.Collections.Generic;
using UnityEngine;
using pumpkin.events;
using pumpkin.display;
using pumpkin.geom;
using pumpkin.text;
using pumpkin.swf;

namespace pumpkin.utils
{
	public class MovieClipDebugDraw
	{
		public class DebugDrawOptions
		{
			public Color  boundsColor = new Color(1,0,0,0.10f);
			public bool   drawRegistration = false;
			public Color  registrationColor = Color.white;
			public bool   drawTextFieldBounds = true;
			public Color  textFieldColor = new Color(0.0f, 1, 0, 0.30f);

		}

		public class DebugDrawSprite : Sprite
		{
			public DebugDrawSprite() { }
		}

		/// <summary>
		/// Recurses through every container under parent, giving each one its own DebugDrawSprite
		/// overlay.
		/// </summary>
		public static void drawBounds(DisplayObjectContainer parent, DebugDrawOptions options = null)
		{
			if (options == null) options = new DebugDrawOptions();

			// The outer bounds rectangle is drawn at these bounds, while the optional registration
			// marker is an 8x8 square at the container's origin.
			Rectangle bounds = parent.getBounds(null);
			Sprite debugDraw = new DebugDrawSprite();
			debugDraw.graphics.drawSolidRectangle(options.boundsColor, bounds.x, bounds.y, bounds.width, bounds.height);
			if (options.drawRegistration)
				debugDraw.graphics.drawSolidRectangle(options.registrationColor, 0, 0, 8, 8);
			
			//
			// @NOTE: draw bitmap text field bounds
			//
			if (parent is BitmapTextField && options.drawTextFieldBounds) {
				var btfield = parent as BitmapTextField;
				debugDraw.graphics.drawSolidRectangle(options.textFieldColor, bounds.x, bounds.y, btfield.srcWidth, btfield.srcHeight);
			}

			// Child containers are collected before any recursion or addChild, so the loop over
			// parent's children does not see this call's overlay.
			List<DisplayObjectContainer> childContainers = new List<DisplayObjectContainer>();
			for (int i = 0; i < parent.numChildren; i++)
			{
				DisplayObject obj = parent.getChildAt(i);
				if (obj is DisplayObjectContainer)
					childContainers.Add(obj as DisplayObjectContainer);
			}

			for (int i = 0; i < childContainers.Count; i++)
				drawBounds(childContainers[i], options);

			// The overlay is added after the recursion, so it is appended after every other child
			// of parent.
			parent.addChild(debugDraw);
		}
		
		
		
		//
		// DEBUG tools
		//
		public static string dumpHierarchy(DisplayObjectContainer parent, int depth, bool detailed, bool renderOps)
		{
			// Indents two spaces per depth level; the detailed fields go on the same line as the
			// header, with no separator between them.
			string s = string.Empty;
			string tabs = string.Empty;
			for (int t = 0; t < depth; t++) tabs += "  ";
			s += tabs+"["+depth+"] "+parent;
			if (detailed) {
				s += tabs+"x="+parent.x+", y="+parent.y+", width="+parent.width+", height="+parent.height+", scaleX="+parent.scaleX+", scaleY="+parent.scaleY+", matrix="+parent.getMatrix();
			}
			
			if (renderOps && parent is Sprite) {
				s += "\n";
				Sprite spr = parent as Sprite;
				for (int r = 0; r < spr.graphics.drawOPs.Count; ++r) {
					GraphicsDrawOP op = spr.graphics.drawOPs[r];
					s += tabs + " OP["+r+"] color="+op.color+", drawWidth="+op.drawWidth+", drawHeight="+op.drawHeight;
				}
				s += "\n";
			}
			
			s += "\n";

			// Without renderOps a TextField's children are left out of the dump.
			if (parent is TextField && ! renderOps)
				return s;
			
			for (int i = 0; i < parent.numChildren; i++)
			{
				DisplayObject obj = parent.getChildAt(i);
				if (obj is DisplayObjectContainer)
					s += dumpHierarchy(obj as DisplayObjectContainer, depth + 1, detailed, renderOps);
			}
			
			return s;
		}
	}
}
