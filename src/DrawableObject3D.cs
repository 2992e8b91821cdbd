/// <summary>
/// Holds the drawing data that Primitive allocates and Graphics3D reads when rendering, plus the
/// blend mode and transparency.
/// </summary>
class DrawableObject3D:Object3D
{
	public static int BLEND_ALPHA=32;
	public static int BLEND_NORMAL=0;
	public static int BLEND_ADD=64;
	/*constructor*/
      public DrawableObject3D()
	  {
	  }
	public int m_iBlendMode;
	public int m_iCnt;
	/// <summary>
	/// A percentage: Graphics3D turns 25 into alpha 0.75.
	/// </summary>
	public float m_fTransparency;
	public int[]m_color;
	public int[]m_normal;

	public float[]m_normal_f;
	public byte m_normal_b;
	public int[]m_vertex;
	public int[]m_pointsprite;

}
