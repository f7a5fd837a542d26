/*
 * Moves a keyboard or gamepad focus among clips inside a display container. Candidates come from
 * the buttons list when it is set, and from the screen's children otherwise. moveInteractionDir
 * scores each eligible clip by how far it strays from the requested direction plus how far away it
 * is, then selects the lowest score; a per-clip hint can force a named target instead. setSelected
 * unhighlights the old clip, highlights the new one and raises onSelectionChange. update polls
 * Unity input once per call and drives both moves and clicks.
 */
using UnityEngine;
using System;
using pumpkin.display;
using pumpkin.events;
using System.Collections;
using System.Collections.Generic;

public class ScreenAutoDirInteractionManager {
	public List<MovieClip> buttons;
	public string defaultBtnNameFilter = "btn";

	/// <summary>
	/// Scales the direction offset so that it outweighs distance. An offset of 0.1 at distance 40
	/// weighs 140, which beats an offset of 0 at distance 150.
	/// </summary>
	public float weightFactor = 1000;
	public float maxDotOffset = 0.2f;

	protected string m_DefaultBtnName;
	protected MovieClip m_DefaultFocus;

	protected MovieClip m_Selected;
	protected Vector2 m_LastAxis = Vector2.zero;

	protected DisplayObjectContainer m_Screen;

	/// <summary>
	/// Keyed by clip name, "_" and the direction's Vector2 string form, so a lookup matches only a
	/// direction that formats the same as the one given to addAbsDirHint.
	/// </summary>
	Dictionary<string,DispDirHint> m_Hints = new Dictionary<string, DispDirHint>();
	
	/// <summary>
	/// Number of update calls left to skip.
	/// </summary>
	protected int m_DelayUpdate = 0;

	protected bool m_Enabled = true;

	public Action<ScreenAutoDirInteractionManager> onSelectionChange;
	
	class DispDirHint {
		public bool useAbsDir = false;
		public Vector2 dir;
		public string target;	
	}

	class DispAngleState
	{
		public MovieClip child;
		public float dot;
		public float dist;
		public float weight;
		
		public DispAngleState(MovieClip child, float dot, float dist, float weightFactor) {
			this.child = child;
			this.dot = dot;
			this.dist = dist;
			// Lower weight is better. For example, an offset of 0.05 at distance 120 gives 50 +
			// 120 = 170 with the default factor.
			this.weight = dot * weightFactor + dist;
		}
	}
	
	/// <summary>
	/// Sorts in ascending order of weight, so the best candidate comes first.
	/// </summary>
	class DispAngleStateComparer : IComparer<DispAngleState> {
		public int Compare(DispAngleState a, DispAngleState b) {
			if (a.weight > b.weight) return 1;
			if (a.weight < b.weight) return -1;
			return 0;
		}
	}
	
	/// <summary>
	/// Names that are not found on the screen are skipped. The default is then selected without a
	/// highlight.
	/// </summary>
	public ScreenAutoDirInteractionManager (DisplayObjectContainer screen, string defaultBtnName = null, string[] buttonNames = null) {


		m_Screen = screen;
		m_DefaultBtnName = defaultBtnName;

		if( buttonNames != null && buttonNames.Length > 0 ) {

			buttons = new List<MovieClip>();
			for( int i=0; i < buttonNames.Length; i++ ) {
				MovieClip btn = screen.getChildByName<MovieClip>(buttonNames[i]);
				if( btn == null ) continue;
				buttons.Add(btn);
			}
		}

		setDefaultSelection();
		
	}

	/// <summary>
	/// Unlike addButton, this does not check for duplicates, so calling it twice on the same screen
	/// adds every clip twice.
	/// </summary>
	public void addScreenToButtons( DisplayObjectContainer screen ) {
		if( this.buttons == null ) {
			buttons = new List<MovieClip>();
		}
		for( int i=0; i < screen.numChildren; i++ ) {
			DisplayObject child = screen.getChildAt(i);
			if( !_filterChild(child) ) {
				continue;
			}
			
			if( child is MovieClip ) {
				buttons.Add( child as MovieClip );
			}
		}
	}

	public void addButton( MovieClip btn ) {
		if( this.buttons == null ) {
			buttons = new List<MovieClip>();
		}

		if( !buttons.Contains( btn ) ) {
			buttons.Add(btn);
		}

	}

	/// <summary>
	/// With an empty name, m_DefaultFocus keeps its previous value, which may be null. A null focus
	/// clears the selection and still fires onSelectionChange. With a buttons list, the last clip
	/// whose name matches wins.
	/// </summary>
	public void setDefaultSelection(bool hilite = false) {
		if( string.IsNullOrEmpty( m_DefaultBtnName ) ) {
			m_DefaultBtnName = null;
		} else if( buttons == null ) {
			if( m_Screen != null ) {
				m_DefaultFocus = m_Screen.getChildByName<MovieClip>( m_DefaultBtnName );
			}
		} else {
			for( int i=0; i < buttons.Count; i++ ) {
				if( m_DefaultBtnName == buttons[i].name ) {
					m_DefaultFocus = buttons[i];
				}
			}
		}
		setSelected(m_DefaultFocus, hilite);
	}

	public DisplayObject getCurrentFocus() {
		return m_Selected;
	}

	public void click() {
		if( m_Selected != null && m_Selected.mouseEnabled ) {
			m_Selected.fireEvent(new MouseEvent(MouseEvent.CLICK,true,true));
		}
		
	}
	
	/// <summary>
	/// With a null filter, every child passes. With "btn", a child named "btnPlay" passes and one
	/// named "play" does not.
	/// </summary>
	virtual protected bool _filterChild( DisplayObject child ) {
		if( defaultBtnNameFilter == null ) return true;
		if( child.name == null || !child.name.Contains( defaultBtnNameFilter ) ) {
			return false;
		}
		
		return true;
	}
	
	public void moveInteractionDir(Vector2 dir) {
        
        MovieClip foundBtn = null;

        if( !enabled ) {
            return;
        } else if( m_Screen == null && buttons == null ) {
            return;
        } else if( m_Selected == null && m_DefaultFocus != null ) {
            setSelected(m_DefaultFocus, true);
            return;
        }

		float minWeight = -1f;
		List<DispAngleState> states = new List<DispAngleState>();
		// The bound follows the same source as the loop body: buttons when it is set, the screen's
		// children otherwise.
		for (int i = 0; i < (buttons != null ? buttons.Count : m_Screen.numChildren); i++) {
			var child = buttons != null ? buttons[i] : m_Screen.getChildAt(i);
			if (!(child is MovieClip)) {
				continue;
			} else if ( !child.visible || child.alpha == 0) {
			    continue;
			} else if (child.stage == null) {
				Debug.Log("ingoring removed " + child);
			    continue;
            } else if ( string.IsNullOrEmpty(child.name) )
    			continue;
			
			MovieClip movieClip = child as MovieClip;
			
			if( !_filterChild( child ) ) {
				continue;
			}
			
			// With nothing selected and no default, the first eligible clip is chosen and the scan
			// stops.
			if (m_Selected == null) {
				states.Add(new DispAngleState(movieClip, 0, 0, 0));
				break;
			} else if (m_Selected == child) {
				continue;
			}

			// Clip origins are compared in global coordinates, so clips in different containers
			// line up correctly.
			Vector2 selectedPos = m_Selected.localToGlobal( Vector2.zero );
			Vector2 candidatePos = child.localToGlobal( Vector2.zero );

			Vector2 candidate = new Vector2(candidatePos.x - selectedPos.x,
				candidatePos.y - selectedPos.y).normalized;
			
			float newDot = Vector2.Dot(candidate, dir.normalized);
			
			// The hint check runs inside the candidate loop, so it takes effect only once some
			// eligible candidate reaches this point. When it does, the scored states are discarded
			// and the target is selected directly.
			if( m_Hints.ContainsKey( m_Selected.name + "_" + dir ) ) {
				DispDirHint hint = m_Hints[ m_Selected.name + "_" + dir ];
				if( hint.useAbsDir && hint.dir == dir ) {
					var dest = findTarget( hint.target );
					if( dest != null ) {
						states.Clear();
						foundBtn = dest;
						break;
					}
				}
			}
				
			
			// Offset = |1 - dot|: 0 when the candidate lies exactly along dir, 2
			// when exactly opposite it. With maxDotOffset 0.2, only dot >= 0.8 passes.
			newDot = Mathf.Abs(1 - newDot);

			
			if (newDot > maxDotOffset)
				continue;
			
			// Among candidates that are equally on-axis, the nearer one wins through this
			// distance.
			float dist = Vector2.Distance( selectedPos, candidatePos );

			DispAngleState state = new DispAngleState(movieClip, newDot, dist, weightFactor);
			states.Add(state);
		}

		states.Sort(new DispAngleStateComparer());
		
		// After sorting, the first entry already has the lowest weight. The -1 sentinel marks that
		// nothing has been picked yet.
		for (int k = 0; k < states.Count; k++) {
			DispAngleState s = states[k];
			
			float weight = s.weight;
			
			if (minWeight == -1 || weight < minWeight) {
				foundBtn = s.child;
				minWeight = weight;
			}
		}
			
			
		// If no candidate falls inside the offset cone, the current selection stays as it is.
		if ( foundBtn != null) {
			setSelected(foundBtn, true);
		}
	}

	/// <summary>
	/// Uses the same source and eligibility checks as moveInteractionDir, except visibility, alpha
	/// and _filterChild. Returns the first clip with that name.
	/// </summary>
	MovieClip findTarget( string name ) {
		for (int i = 0; i < (buttons != null ? buttons.Count : m_Screen.numChildren); i++) {
			var child = buttons != null ? buttons[i] : m_Screen.getChildAt(i);
			if (!(child is MovieClip)) {
				continue;
			} else if (child.stage == null) {
				Debug.Log("ingoring removed " + child);
			    continue;
            } else if ( string.IsNullOrEmpty(child.name) )
    			continue;
			
			var mc = child as MovieClip;
			if( mc.name == name ) {
				return mc;
			}
		}
		return null;
	}

	/// <summary>
	/// Clips with a single frame are highlighted by a translucent cyan overlay, which is reused if
	/// already present. Clips with more frames use frame 2 for highlighted and frame 1 for normal.
	/// The listener fires even when the new value is null or unchanged.
	/// </summary>
	public void setSelected( MovieClip newSelected, bool hilite = true ) {
		if( m_Selected != null ) {
			MovieClip mc = m_Selected;
			if (mc.totalFrames == 1) {
				var auto = mc.getChildByName<Sprite>( "__auto_dummy_autohilite" );
				if (auto != null) {
					mc.removeChild(auto);
				}
				
			} else {
				mc.gotoAndStop( 1 );
			}
		}
		
		m_Selected = newSelected;
		
		if( m_Selected != null && hilite ) 
		{
			MovieClip mc = m_Selected;
			if( mc.totalFrames == 1 ) {
				Sprite auto = mc.getChildByName<Sprite>( "__auto_dummy_autohilite" );
				if( auto == null ) {
					// The bounds are read before the overlay is added, so the overlay does not
					// count toward them.
					var rect = mc.getBounds(null).rect;
					auto = new Sprite();
					auto.name = "__auto_dummy_autohilite";
					auto.graphics.drawSolidRectangle( new Color(0,1,1,0.2f), rect.x, rect.y, rect.width, rect.height );
					ButtonUtils.bounceAnim( auto, -1 );
					mc.addChild(auto);
				}
				
				auto.visible = true;
			} else {
				mc.gotoAndStop( 2 );
			}
		}
		
		if( onSelectionChange != null ) {
			onSelectionChange(this);
		}
	}
	
	/// <summary>
	/// Called each frame. An axis that leaves zero moves the selection once, the way it points on
	/// the stage, whose y grows downward; a confirm clicks. Skips one call after being disabled.
	/// </summary>
	public void update() {
		if( m_DelayUpdate > 0 ) {
			m_DelayUpdate--;
			return;
		}

		Vector2 ui = new Vector2( Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical") );
		// Moves are edge-triggered. Holding right keeps both ui.x and m_LastAxis.x at 1, so no
		// second move happens until the axis returns to zero.
		if( (ui.x != 0 && m_LastAxis.x == 0) || (ui.y != 0 && m_LastAxis.y == 0) ) {
			moveInteractionDir( new Vector2(ui.x, -ui.y) );
		}
		m_LastAxis = ui;

		if( inputDown ) {
			click();
		}
	}

	/// <summary>
	/// A confirm counts only on the frame its button goes down, and only while no mouse button 0 or
	/// touch is held, so a tap is not also treated as a keyboard confirm.
	/// </summary>
	public bool inputDown {
		get {
			bool touch = Input.GetMouseButton(0) || Input.touchCount > 0;
			
			return (Input.GetButtonDown("Fire1")
					|| Input.GetButtonDown("Jump")
					|| Input.GetKeyDown(KeyCode.Return)
					|| Input.GetKeyDown(KeyCode.KeypadEnter)
					) && !touch;
		}
	}

	/// <summary>
	/// Disabling clears and unhighlights the selection. Enabling restores nothing; the next move
	/// reselects the default.
	/// </summary>
	public bool enabled {
		get { return m_Enabled; }
		set { 
			m_Enabled = value;
			if( !m_Enabled ) {
				m_DelayUpdate = 1;
				setSelected(null);
			}
		}
	}

	/// <summary>
	/// Replaces any earlier hint for the same clip and direction.
	/// </summary>
	public void addAbsDirHint( string disp, Vector2 dir, string target ) {
		DispDirHint hint = new DispDirHint();
		hint.useAbsDir = true;
		hint.dir = dir;
		hint.target = target;
		
		m_Hints[disp + "_" + dir] = hint;
	}
}
