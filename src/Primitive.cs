/*
 * Holds one batch of lines, triangles, quads or point sprites as flat int arrays, sized from the
 * count and the flag bits in param. Callers fill the arrays through the getters, and Graphics3D
 * reads them when drawing. Normals and texture coordinates each keep a source array plus a derived
 * copy; the getter marks the copy stale, and it is rebuilt at the next draw.
 */
using System;

class Primitive:DrawableObject3D
{
	public static int PRIMITIVE_LINES=2;
	public static int PRIMITIVE_TRIANGLES=3;
	public static int PRIMITIVE_QUADS=4;
	public static int PRIMITIVE_POINT_SPRITES=5;
	public static int TEXTURE_COLORKEY=16;
	public static int COLOR_PER_PRIMITIVE=0x0400;
	public static int COLOR_PER_FACE=0x0800;
	public static int NORMAL_NONE=0x0000;
	public static int NORMAL_PER_FACE=0x0200;
	public static int TEXTURE_COORD_PER_VERTEX=12288;
	public static int POINT_SPRITE_PER_PRIMITIVE=0x1000;
	public static int POINT_SPRITE_PER_VERTEX=0x3000;
    public Primitive(int type,int param,int n)
	{
		m_iPrimitiveType=type;
		m_iCnt=n;
		m_iType=TYPE_PRIMITIVE;

		// Per-primitive colour keeps one shared entry and per-face colour keeps one per element;
		// with neither flag, m_color stays null.
		if((param&COLOR_PER_PRIMITIVE)!=0)m_color=new int[1];
	    else if((param&COLOR_PER_FACE)!=0)m_color=new int[n];

		if(type==PRIMITIVE_LINES)
		{
			m_vertex=new int[n*2*3];
		}
		else if(type==PRIMITIVE_TRIANGLES)
		{
			// Each triangle has three vertices of x, y, z, so 2 triangles take 18 ints.
			m_vertex=new int[n*3*3];
			if((param&NORMAL_PER_FACE)!=0)
			{m_normal=new int[n*3];m_normal_f=new float[n*3];}
			if((param&TEXTURE_COORD_PER_VERTEX)!=0)
			{m_texOrg=new int[n*3*2];m_texture=new int[n*3*2];}
		}
		else if(type==PRIMITIVE_QUADS)
		{
			m_vertex=new int[n*4*3];
			if((param&NORMAL_PER_FACE)!=0)
			{m_normal=new int[n*3];m_normal_f=new float[n*3];}
			if((param&TEXTURE_COORD_PER_VERTEX)!=0)
			{m_texOrg=new int[n*4*2];m_texture=new int[n*4*2];}
		}
		else if(type==PRIMITIVE_POINT_SPRITES)
		{
			m_vertex=new int[n*3];
			m_pointsprite=new int[n*4*2];
		}
	}

	/*constructor*/
	public Primitive(){}

	/*assignment*/
	public void op_Assign(Primitive p)
	{
	}

	public void setTexture(Texture texture)
	{
		m_iTex=texture.m_iTex;
		m_iTexH=texture.m_iTexH;
		m_iTexW=texture.m_iTexW;
	}

	public int[]getColorArray(){return m_color;}
	public int[]getNormalArray(){m_normal_b=0;return m_normal;}
	public float[]getNormalArray_f()
	{
		// Converts from fixed point, with 4096 as 1.0, only after getNormalArray has marked a
		// change.
		if(m_normal_b==0)
		{
			m_normal_b=1;
			for(int i=m_normal.Length-1;i>=0;i--)
			{
				m_normal_f[i]=(float)(m_normal[i]/4096.0);
			}
		}
		return m_normal_f;
	}

	public int[]getPointSpriteArray(){return m_pointsprite;}

	public int getPrimitiveType(){return m_iPrimitiveType;}
	public int[]getVertexArray(){return m_vertex;}

	public void checkTextureCoord()
	{
		if(m_bTextureCoord==0)return;
		m_bTextureCoord=0;
		for(int i=m_texOrg.Length-1;i>=0;i--)
		{
			m_texture[i]=m_texOrg[i];
			// The v coordinate is flipped: with a height of 64, v 0 becomes 63, which the renderer
			// then turns into 1.0.
			if(i%2!=0)m_texture[i]=m_iTexH-m_texture[i]-1;
		}
	}

	public int[]getTextureCoordArray()
	{
		m_bTextureCoord=1;
		return m_texOrg;
	}

	public static void normalize(int[]ary,int index)
	{
		Int64 x,y,z;
		float len;

		x=ary[index];
		y=ary[index+1];
		z=ary[index+2];

		// Squares are 64-bit so large components don't overflow.
		len=x*x+y*y+z*z;
		// The factor scales the vector to length 4096: (3,4,0) gives a factor of 819.2 and becomes
		// (2457,3276,0) after truncation.
		len=(float)System.Math.Sqrt(4096*4096/len);

		ary[index]=(int)(x*len);
		ary[index+1]=(int)(y*len);
		ary[index+2]=(int)(z*len);
	}

	public void setBlendMode(int mode) {m_iBlendMode = mode;}
	public void setTransparency(float v) {m_fTransparency = v;}
	public int m_iPrimitiveType;
	public int size(){return m_iCnt;}
}
