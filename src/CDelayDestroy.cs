using UnityEngine;

public class CDelayDestroy : MonoBehaviour
{
	float		m_fR;


	void Start()
	{
		m_fR = Time.time;
	}

	// Update is called once per frame
	public void Update()
	{
		// Removes its object about 3 seconds after Start.
		if (Time.time - m_fR > 3.0f)
		{
			Destroy(transform.gameObject);
		}
	}
}
