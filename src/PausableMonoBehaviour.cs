/*
 * Turns the component off on pause and on resume puts back whatever enabled state it had at the
 * moment of pausing.
 */
using UnityEngine;

public class PausableMonoBehaviour : MonoBehaviour
{
	protected bool m_Paused;
	protected bool m_EnabledOnGamePaused = true;
	
	public void OnPauseGame()
	{
		if (m_Paused)
			return;
		
		m_Paused = true;
		
		// Saving the enabled state first means a component that was already disabled stays
		// disabled after OnResumeGame.
		m_EnabledOnGamePaused = this.enabled;
		this.enabled = false;
	}
	
	public void OnResumeGame()
	{
		if ( ! m_Paused)
			return;
		
		m_Paused = false;
		
		this.enabled = m_EnabledOnGamePaused;
	}

}
