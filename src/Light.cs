/// <summary>
/// Stores a light's mode, intensity, colour and direction through setters; setVector copies the
/// components rather than keeping the caller's object.
/// </summary>
class Light
{
	public static int AMBIENT=128;
	public static int DIRECTIONAL=129;
	/*field*/
	public readonly Vector3D m_v=new Vector3D();
	public int m_iMode;
	public float m_fIntensity;
	public int m_iColor;

	/*assignment*/
	public void op_Assign(Light obj)
	{
	}

	public void setColor(int rgb)
	{
		m_iColor=rgb;
	}

	public void setIntensity(float intensity)
	{
		m_fIntensity=intensity;
	}

	public void setMode(int mode)
	{
			m_iMode=mode;
	}

	public void setVector(Vector3D v)
	{
		m_v.op_Assign(v);
	}

	/*constructor*/
	public Light(){}}
