/// <summary>
/// Records a model transform that Graphics3D applies to each primitive. Translations add up, scale
/// replaces the previous value, and each rotate call appends an angle and axis to a growing list.
/// </summary>
class Transform
{
	/*copy constructor*/
	public Transform(Transform obj)
	{
	}

	/*constructor*/
	public Transform()
	{
		m_fScaleX=m_fScaleY=m_fScaleZ=1;
		m_fRotate=new float[0];
	}

	/*field*/
	public float[] m_fRotate;
	public float m_fScaleX;
	public float m_fScaleY;
	public float m_fScaleZ;
	public float m_fTranslateX;
	public float m_fTranslateY;
	public float m_fTranslateZ;
	/*member*/
	/*assignment*/
	public void op_Assign(Transform t)
	{
	}

	public void lookAt(Vector3D position,Vector3D look,Vector3D up)
	{
		// Applies the camera to the current GL matrix at once; nothing is stored in the Transform.
		Win32.gluLookAt(position.m_x,position.m_y,position.m_z,
						look.m_x,look.m_y,look.m_z,up.m_x,up.m_y,up.m_z);
	}

	public void rotate(float x,float y,float z,float angle)
	{
			m_fRotate=TUJLib.arrayadd(m_fRotate,angle);
			m_fRotate=TUJLib.arrayadd(m_fRotate,x);
			m_fRotate=TUJLib.arrayadd(m_fRotate,y);
			m_fRotate=TUJLib.arrayadd(m_fRotate,z);
	}

	public void scale(float x,float y,float z)
	{
		m_fScaleX=x;
		m_fScaleY=y;
		m_fScaleZ=z;
	}

	public void translate(float x,float y,float z)
	{
		m_fTranslateX+=x;
		m_fTranslateY+=y;
		m_fTranslateZ+=z;
	}

}
