/*
 * Copies the full screen into an RGB texture and passes it in a CaptureResult to a callback.
 * captureFrame stores the callback on the component, then either waits for the end of the frame in
 * a coroutine or reads the pixels immediately.
 */
using System;
using System.Collections;
using UnityEngine;

public class CaptureResult
{
	public Action<CaptureResult> complete;
	public Texture2D[] frames;
	
	public CaptureResult () {

	}
}

public class ScreenCaptureSession : MonoBehaviour {
	public Action<CaptureResult> onComplete;
	
	public bool captureNextFrame = true;
	
	public ScreenCaptureSession() {}

	/// <summary>
	/// The callback is stored in a field. A second call made before a pending coroutine resumes
	/// replaces the callback that the first capture will invoke.
	/// </summary>
	public void captureFrame( Action<CaptureResult> onComplete = null ){

		CaptureResult result = new CaptureResult();
		this.onComplete = onComplete;
			
		if(captureNextFrame){
			StartCoroutine(OnCaptureFrame(result));
		} else {
			captureFrameNow(result);
		}
	}

	IEnumerator OnCaptureFrame(CaptureResult result)
	{
	    // Waiting for the end of the frame reads the pixels after rendering has finished for that
	    // frame.
	    yield return new WaitForEndOfFrame();

	    int width = Screen.width;
	    int height = Screen.height;
	    Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);

	    tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
	    // Apply uploads the pixels that were read so the texture can be drawn.
	    tex.Apply();

		result.frames = new Texture2D[] {tex};
	    if( this.onComplete != null ) {
	    	this.onComplete(result);
	    }
	}
	
	void captureFrameNow(CaptureResult result)
	{

	    int width = Screen.width;
	    int height = Screen.height;
	    Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);

	    tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
	    tex.Apply();

		result.frames = new Texture2D[] {tex};
	    if( this.onComplete != null ) {
	    	this.onComplete(result);
	    }
	}
}
