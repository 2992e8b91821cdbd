/// <summary>
/// Collects up to 256 child objects in insertion order for Graphics3D to draw recursively; adding a
/// 257th throws IndexOutOfRangeException.
/// </summary>
class Group:DrawableObject3D
{
	/*constructor*/
	public Group()
	{
		m_oa=new Object3D[256];
		m_iNum=0;
		m_iType=TYPE_GROUP;
	}

	public void addElement(Object3D obj)
	{
		m_oa[m_iNum]=obj;
		m_iNum++;
	}

	public Object3D getElement(int index)
	{
		return m_oa[index];
	}

	public int getNumElements()
	{
		return m_iNum;
	}

	public Object3D[] m_oa;
	public int m_iNum;
}
