/*
 * Opens the platform touch keyboard when a text field gains focus, and copies the typed text back
 * into that field on each Update. Focus events come from the stage and from fields bound
 * explicitly. Focus-in replaces any open keyboard; focus-out closes the keyboard only when it
 * belongs to the field that lost focus.
 */
using UnityEngine;
using System.Collections.Generic;
using pumpkin.events;
using pumpkin.display;
using pumpkin.text;

public class TouchInputHelper : MonoBehaviour {

	/// <summary>
	/// Unity's object check treats a destroyed component as false, so a destroyed instance is
	/// looked up again.
	/// </summary>
	private static TouchInputHelper _instance;	
	private Stage stageRef;
	private TouchScreenKeyboard keyboard;
	private TextField keyboardField;
	private List<TextField> boundFields = new List<TextField>();

	 
	public static TouchInputHelper instance {
		get {
			if ( !_instance) {
				_instance = (TouchInputHelper)FindObjectOfType(typeof (TouchInputHelper));
			}
			return _instance;
		}
	}
	
	/// <summary>
	/// Closes the keyboard of every helper in the scene, not only this one.
	/// </summary>
	public void releaseAll() {
		TouchInputHelper[] list = FindObjectsOfType(typeof (TouchInputHelper)) as TouchInputHelper[];
		for (int i = 0; i < list.Length; i++) {
			list[i].closeKeyboard();
		}
	}
	
	/// <summary>
	/// Requires the overlay camera's instance and stage to exist by Start.
	/// </summary>
	void Start(){
		listenForAllFocusEvents(MovieClipOverlayCameraBehaviour.instance.stage);
	}
	
	public void listenForAllFocusEvents(Stage stage) {
		stageRef = stage;
		stage.addEventListener(FocusEvent.FOCUS_IN, onTouchKeyboardFocusIn);
		stage.addEventListener(FocusEvent.FOCUS_OUT, onTouchKeyboardFocusOut);		
			
	}
	
	/// <summary>
	/// Remove the stage and field listeners so they stop calling into this destroyed component.
	/// </summary>
	void OnDestroy() {
		if( stageRef != null ) {
			stageRef.removeEventListener(FocusEvent.FOCUS_IN, onTouchKeyboardFocusIn);
			stageRef.removeEventListener(FocusEvent.FOCUS_OUT, onTouchKeyboardFocusOut);
		}
		for (int i = 0; i < boundFields.Count; i++) {
			boundFields[i].removeEventListener(FocusEvent.FOCUS_IN, onTouchKeyboardFocusIn);
			boundFields[i].removeEventListener(FocusEvent.FOCUS_OUT, onTouchKeyboardFocusOut);
		}
	}
	
	public void bindTextFieldTouchInputEvents( TextField txt )  
	{
		txt.addEventListener(FocusEvent.FOCUS_IN, onTouchKeyboardFocusIn);
		txt.addEventListener(FocusEvent.FOCUS_OUT, onTouchKeyboardFocusOut);
		// Kept so that OnDestroy can detach these listeners.
		boundFields.Add(txt);
	}
	
	protected void onTouchKeyboardFocusIn(CEvent e)
	{
		TextField txt = e.target as TextField;
		if (txt != null)
			handleTouchKeyboardFocusIn(txt);
	}
	
	protected void handleTouchKeyboardFocusIn(TextField txt) {
		// Only one keyboard is tracked at a time. The new keyboard opens prefilled with the
		// field's current text.
		closeKeyboard();
		keyboardField = txt;
		keyboard = TouchScreenKeyboard.Open(txt.text);
	}
	
	protected void onTouchKeyboardFocusOut(CEvent e)
	{
		// target is the field that lost focus, even when the event is caught on the stage.
		TextField txt = e.target as TextField;
		if (txt != null)
			handleTouchKeyboardFocusOut(txt);
	}
	
	protected void handleTouchKeyboardFocusOut(TextField txt) {
		if (txt == keyboardField)
			closeKeyboard();
	}
		
	/// <summary>
	/// What is typed goes into the field; the keyboard closes once it is done.
	/// </summary>
	void Update() {
		if (keyboard == null)
			return;
		// Overwrites the field with the keyboard's text while the keyboard is open.
		keyboardField.text = keyboard.text;
		if (keyboard.done)
			closeKeyboard();
	}

	void closeKeyboard() {
		if (keyboard != null)
			keyboard.active = false;
		keyboard = null;
		keyboardField = null;
	}
}
