partial class Object3D
{
	public static int TYPE_PRIMITIVE=6;
	public static int TYPE_GROUP=7;
	public int m_iType;

	/*constructor*/
	public Object3D(){}

		public static Object3D createInstance(InputStream @is)
		{
			int[]texSize;texSize=new int[3];
			Object3D it=createInstance(@is,texSize,null);
			return it;
		}	public uint m_iTex;
	public int m_iTexH;
	public int m_iTexW;
	public int[]m_texOrg;
	public int[]m_texture;
	public byte m_bTextureCoord;

}
