/// <summary>
/// Mutable three-float vector; cross replaces it with the cross product of itself and v.
/// </summary>
class Vector3D
{
	/*copy constructor*/
	public Vector3D(Vector3D v)
	{
		m_x=v.m_x;
		m_y=v.m_y;
		m_z=v.m_z;
	}

	/*constructor*/
	public Vector3D(){}

	/*constructor*/
	public Vector3D(float x,float y,float z)
	{
		m_x=x;
		m_y=y;
		m_z=z;
	}

	/*field*/
	public float m_x;
	public float m_y;
	public float m_z;
//----------
		/*member*/
		/*assignment*/
		public void op_Assign(Vector3D v)
		{
			m_x=v.m_x;
			m_y=v.m_y;
			m_z=v.m_z;
		}

public void cross(Vector3D v)
{
    float x,y,z;
    // The original components are kept because m_x and m_y are overwritten before the later terms
    // use them.
    x=m_x;
    y=m_y;
    z=m_z;

    // For example, (1,0,0) crossed with (0,1,0) gives (0,0,1).
    m_x=(float)(y*v.m_z-z*v.m_y);
    m_y=(float)(z*v.m_x-x*v.m_z);
    m_z=(float)(x*v.m_y-y*v.m_x);
}

public float getX(){return m_x;}
public float getY(){return m_y;}
public float getZ(){return m_z;}
}
