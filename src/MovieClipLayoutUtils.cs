/*
 * Reads and records the layout properties (position and scale) of MovieClips through the
 * MovieClipLayout attached to each clip's parent. The read helpers return the values stored in
 * that layout, or the clip's live values when the parent has no layout. cacheScreenOriginalProps
 * fires the layout event on a container and then records every MovieClip child once. Recorded
 * values are written only when their key is missing, so later moves or scales never overwrite what
 * was first stored.
 */
using UnityEngine;
using pumpkin.geom;
using pumpkin.display;
using pumpkin.events;
using pumpkin.utils;
using pumpkin.ui;

public class MovieClipLayoutUtils : MonoBehaviour
{
	/// <summary>
	/// Returns the x stored in the parent's layout record, or the current x when the parent is not
	/// a MovieClip or has no layout.
	/// </summary>
	public static float getSrcX(MovieClip mc)
	{
		var layout = getMovieClipLayoutFromChild(mc);
		
		if (layout == null)
			return mc.x;
		
		return layout.getOriginalProps(mc).getFloat("x");
	}
	
	public static float getSrcY(MovieClip mc)
	{
		var layout = getMovieClipLayoutFromChild(mc);
		
		if (layout == null)
			return mc.y;
		
		return layout.getOriginalProps(mc).getFloat("y");
	}
	
	public static float getScaleX(MovieClip mc)
	{
		var layout = getMovieClipLayoutFromChild(mc);
		
		if (layout == null)
			return mc.scaleX;
		
		return layout.getOriginalProps(mc).getFloat("scaleX");
	}
	
	public static float getScaleY(MovieClip mc)
	{
		var layout = getMovieClipLayoutFromChild(mc);
		
		if (layout == null)
			return mc.scaleY;
		
		return layout.getOriginalProps(mc).getFloat("scaleY");
	}
	
	/// <summary>
	/// Layouts live on the parent, so a clip's recorded properties are keyed under its parent's
	/// layout and not its own.
	/// </summary>
	public static MovieClipLayout getMovieClipLayoutFromChild(DisplayObject childMc)
	{
		var parent = childMc.parent;
		
		// The `is` test is false for a null parent as well, so an unparented clip gives null.
		if ( ! (parent is MovieClip))
			return null;
		
		return (parent as MovieClip).movieClipLayout;
	}
	
	/// <summary>
	/// Pass childList to record only those objects; otherwise every direct child of mc is visited,
	/// and non-MovieClip entries are skipped in both cases.
	/// </summary>
	public static void cacheScreenOriginalProps(MovieClip mc, DisplayObject[] childList = null)
	{
		// The layout event is dispatched before any values are recorded, so whatever its handlers
		// change is what gets recorded.
		mc.dispatchEvent(new CEvent(LayoutGUIEvent.LAYOUT_GUI));
		
		if (childList != null) {
			for (int i = 0; i < childList.Length; i++) {
				var child = childList[i];
				if (child is MovieClip)
					getOriginalPropsAny(child as MovieClip);
			}
		} else {
			for (int i = 0; i < mc.numChildren; i++) {
				var child = mc.getChildAt(i);
				if (child is MovieClip)
					getOriginalPropsAny(child as MovieClip);
			}
		}
	}
	
	/// <summary>
	/// Returns the parent layout's property table for mc, first filling scaleX/scaleY and x/y from
	/// the live clip if they are absent.
	/// </summary>
	public static SafeHashtable getOriginalPropsAny(MovieClip mc)
	{
		var layout = getMovieClipLayoutFromChild(mc);
		
		// Expects mc's parent to be a MovieClip here, because the new V1 layout is stored on that
		// parent.
		if (layout == null) {
			layout = new MovieClipLayout(MovieClipLayout.LayoutVersion.V1);
			(mc.parent as MovieClip).movieClipLayout = layout;
		}
		
		var propsDict = layout.getOriginalProps(mc);
		if (propsDict == null) {
			Debug.LogWarning("getOriginalProps() returned null for: "+mc);
			return new SafeHashtable();
		}
		
		// Scale and position are checked as separate pairs, so a table that already has x but no
		// scaleX only gains the scale keys.
		if ( ! propsDict.hasKey("scaleX")) {
			propsDict.setFloat("scaleX", mc.scaleX);
			propsDict.setFloat("scaleY", mc.scaleY);
		}
		
		if ( ! propsDict.hasKey("x")) {
			propsDict.setFloat("x", mc.x);
			propsDict.setFloat("y", mc.y);
		}
		
		return propsDict;
	}
}
