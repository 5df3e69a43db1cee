/*
 * Measures frame rate by counting frames over a fixed interval; the owner calls Update once per
 * frame, and Fps, LastFPS and TotalFrameCount expose the results.
 */
using UnityEngine;

public class CFPS
{
	private float m_fCurrFPS = 0;
	private float m_fLastFPS = 0;
	
	private float m_fTimeLeft = 0;
	private int m_nFrameCount = 0;
	private int m_nTotalFrameCount = 0;
	
	private bool m_bUseFPS = true;

	private float m_fCheckStepTime = 1.0f;
	
	public CFPS()
	{
	
	}
	
	private void Start()
	{
	}
	
	public void Update()
	{
		CalFPS();
	}
	
	private void CalFPS()
	{
		if (false == m_bUseFPS)
		{
			return;
		}
		
		m_fTimeLeft += Time.deltaTime;
		m_nFrameCount++;

		m_nTotalFrameCount++;
		
		if (m_fTimeLeft > m_fCheckStepTime)
		{
			// Uses the nominal step, not the measured time: 31 frames with a 0.5 s step gives 62,
			// which LastFPS then clamps to 60; any time past the step is discarded by the reset
			// below.
			m_fCurrFPS = m_nFrameCount * (1.0f / m_fCheckStepTime);
			m_fTimeLeft = 0.0f;
			m_nFrameCount = 0;
			
			m_fLastFPS = (m_fCurrFPS <= 60f) ? m_fCurrFPS : 60f;
		}
	}
	
	public bool UseFPS
	{
		get { return m_bUseFPS; }
		set { m_bUseFPS = value; }
	}
	
	public float Fps
	{
		get { return m_fCurrFPS; }
		set { m_fCurrFPS = value; }
	}
	
	public float LastFPS
	{
		get { return m_fLastFPS; }
		set { m_fLastFPS = value; }
	}
	
	public float CheckStepTime
	{
		get { return m_fCheckStepTime; }
		set { m_fCheckStepTime = value; }
	}
	
	public int TotalFrameCount
	{
		get { return m_nTotalFrameCount; }
		set { m_nTotalFrameCount = value; }
	}
}
