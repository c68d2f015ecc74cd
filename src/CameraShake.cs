/*
 * Moves a camera's local position through a short table of offsets, then puts it back. initialize
 * stores the camera, the pattern type and the resting position, and sets step 1; update must then
 * run each frame, advancing one step every 0.04 s (0.02 s for type 2) and returning true once the
 * sequence ends.
 */
using UnityEngine;

public class CameraShake {

	Camera m_camera;
	Vector3 m_camposition;
	int m_type;
	int m_camshake;
	float m_timer_shake;

	float[] fshake0 = new float[] {-4, 4, -3, 3,-3, 3,-3, 3};
	float[] fshake1 = new float[] {-4, -1, 2};

	void Start() {

	}
	
	public bool update () {

		if( this.m_camshake == 0)
		{
			return false;
		}

		Vector3 v = m_camposition;
		if( this.m_type == 0)
		{
			if( m_camshake > 0) {
				v.y += fshake0[m_camshake-1];
				v.x += fshake0[m_camshake-1];

				this.m_timer_shake += Time.deltaTime;
				if( m_timer_shake > 0.04f)
				{
					m_timer_shake = 0;
					// Past the last table entry the step drops to 0, so the check below restores
					// the saved position.
					if ( ++m_camshake > 8)
						m_camshake = 0;
				}
			}
			
		}else if( this.m_type == 1)
		{
			if( m_camshake > 0) {
				v.y += fshake1[m_camshake-1];
				// For type 1, step 1 moves the camera by y -4 and x -2.
				v.x += fshake1[m_camshake-1]/2;

				this.m_timer_shake += Time.deltaTime;
				if( m_timer_shake > 0.04f)
				{
					m_timer_shake = 0;
					if ( ++m_camshake > 3)
						m_camshake = 0;
				}
			}
		}else if( this.m_type == 2)
		{
			if( m_camshake > 0) {
				v.x += fshake1[m_camshake-1]/3;
				v.y += fshake1[m_camshake-1]/3;
				
				this.m_timer_shake += Time.deltaTime;
				if( m_timer_shake > 0.02f)
				{
					m_timer_shake = 0;
					if ( ++m_camshake > 3)
						m_camshake = 0;
				}
			}
		}

		if( m_camshake <= 0)
		{
			v = m_camposition;
		}

		m_camera.transform.localPosition = v;

		return m_camshake<=0;
	}

	public void initialize( Camera cam1, int type) {

		m_camera = cam1;
		m_type = type;
		m_camposition = m_camera.transform.localPosition;
		m_camshake = 1;
	}

}
