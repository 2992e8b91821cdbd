partial class Graphics3D
{
	/// <summary>
	/// Viewport size stored by the last setParallelView or setPerspectiveView call, shared by all
	/// instances.
	/// </summary>
	public static int m_iSY,m_iSX;
	/*constructor*/
	public Graphics3D(float red, float green, float blue)
	{
	Win32.glEnable(Win32.GL_DEPTH_TEST);
	Win32.glDisable(Win32.GL_CULL_FACE);
	Win32.glClearColor(red,green,blue,0);
	Win32.glClearDepth(1);

	// Light 0 is enabled here, but lighting itself is switched on only for primitives that carry
	// normals.
	Win32.glEnable(Win32.GL_LIGHT0);
	Win32.glClear(Win32.GL_COLOR_BUFFER_BIT|Win32.GL_DEPTH_BUFFER_BIT);
	Win32.glLoadIdentity();
	}

	/*constructor*/
	public Graphics3D()
	{
		// GL state belongs to the current context, so building an instance with clear colour (0.8,
		// 0.9, 1) sets it up for this one as well.
		Graphics3D initializer=new Graphics3D(0.8f, 0.9f, 1);
	}

	public void flushBuffer()
	{
		m_bLightAMBIENT=0;
		m_bLightDIRECTIONAL=0;
	}

	//グラフィックサブルーチン
	public static void m_glNormal3iv(int[]v,int i)
	{

		// Normals are fixed point with 4096 as 1.0, the scale Primitive.normalize produces, so
		// 2048 becomes 0.5.
		Win32.glNormal3f((float)(v[i]/4096.0),(float)(v[i+1]/4096.0),(float)(v[i+2]/4096.0));
	}
	public static void m_glNormal3fv(float[]v,int i)
	{

		Win32.glNormal3f(v[i],v[i+1],v[i+2]);
	}
	public static void m_glColor3f(int rgb)
	{
		Win32.glColor3f((rgb>>16&0xff)/255f,(rgb>>8&0xff)/255f,(rgb&0xff)/255f);
	}
	public static void m_glColor4f(int rgb,float transparency)
	{
		// Transparency is a percentage turned into alpha: 25 gives 0.75, and 100 gives 0.
		Win32.glColor4f((rgb>>16&0xff)/255f,(rgb>>8&0xff)/255f,(rgb&0xff)/255f,1-transparency/100);
	}
	public static void m_glMaterialfv(int rgb)
	{
		// With lighting on, the colour goes into the material for both faces so lit primitives
		// keep their colour; alpha is fixed at 1.
		Win32.glMaterialfv(Win32.GL_FRONT_AND_BACK,Win32.GL_AMBIENT_AND_DIFFUSE,new float[]{(rgb>>16&0xff)/255f,(rgb>>8&0xff)/255f,(rgb&0xff)/255f,1});
	}
	public static void m_glVertex3iv(int[]v,int i)
	{
		Win32.glVertex3i(v[i],v[i+1],v[i+2]);
	}

	/// <summary>
	/// Groups are walked recursively, passing the same transform to every child; objects of any
	/// other type draw nothing.
	/// </summary>
	public void renderObject3D(DrawableObject3D obj,Transform transform)
	{
		int i;
		Group group=null;

		if(obj.m_iType==Object3D.TYPE_PRIMITIVE)
		{
			renderObject3D_Primitive((Primitive)obj,transform);
		}
		else if(obj.m_iType==Object3D.TYPE_GROUP)
		{
			group=(Group)obj;
			for(i=0;i<group.getNumElements();i++)
			{
				renderObject3D((DrawableObject3D)group.getElement(i),transform);
			}
		}
	}

	public void renderObject3D_Primitive(Primitive obj,Transform transform)
	{
		int i;
		
		if(transform!=null)
		{
			Win32.glPushMatrix();
			Win32.glTranslatef(transform.m_fTranslateX,
			transform.m_fTranslateY,
			transform.m_fTranslateZ);
			
			// Rotations run in the order rotate() appended them, four floats each: angle, then
			// axis x, y, z. Translate comes first and scale last, so each vertex is scaled, then
			// rotated, then moved.
			for(i=0;i<transform.m_fRotate.Length;i+=4)
			Win32.glRotatef(transform.m_fRotate[i],
			transform.m_fRotate[i+1],
			transform.m_fRotate[i+2],
			transform.m_fRotate[i+3]);
			
			Win32.glScalef(transform.m_fScaleX,transform.m_fScaleY,transform.m_fScaleZ);
		}
		
		if(obj.m_texture!=null)
		{
			// Rebuilds the flipped coordinate copy if the caller fetched the source coordinates
			// since the last draw.
			obj.checkTextureCoord();
			Win32.glBindTexture(Win32.GL_TEXTURE_2D,obj.m_iTex);
			Win32.glEnable(Win32.GL_ALPHA_TEST);
			// Discards texels whose alpha is 0, as Object3D.createInstance produces for palette
			// index 0; alpha 255 passes.
			Win32.glAlphaFunc(Win32.GL_GREATER,0.5f);
			Win32.glTexParameteri(Win32.GL_TEXTURE_2D,Win32.GL_TEXTURE_MIN_FILTER,Win32.GL_LINEAR);
			Win32.glTexParameteri(Win32.GL_TEXTURE_2D,Win32.GL_TEXTURE_MAG_FILTER,Win32.GL_LINEAR);
			Win32.glTexParameteri(Win32.GL_TEXTURE_2D,Win32.GL_TEXTURE_WRAP_S,Win32.GL_CLAMP_TO_EDGE);
			Win32.glTexParameteri(Win32.GL_TEXTURE_2D,Win32.GL_TEXTURE_WRAP_T,Win32.GL_CLAMP_TO_EDGE);
			Win32.glEnable(Win32.GL_TEXTURE_2D);
		}
		
		if(obj.m_normal!=null)
		{
			Win32.glEnable(Win32.GL_LIGHTING);
		}

		for(i=0;i<obj.m_iCnt;i++)
		{
			int c_id;
			c_id=0;
			// A colour array with more than one entry is per face; a single entry serves every
			// face.
			if(obj.m_color!=null&&obj.m_color.Length>1)
			{
				c_id=i;
			}
			if(obj.m_iPrimitiveType==Primitive.PRIMITIVE_LINES)
			{
				m_glColor3f(obj.m_color!=null?obj.m_color[c_id]:0xffffff);
				Win32.glBegin(Win32.GL_LINES);
				for(int j=0;j<2;j++)m_glVertex3iv(obj.m_vertex,i*2*3+j*3);
				Win32.glEnd();
			}
			else if(obj.m_iPrimitiveType==Primitive.PRIMITIVE_TRIANGLES)
			{
				if(obj.m_normal!=null)
				{
					// One normal per face, read from the float copy, which is rebuilt only after
					// getNormalArray was called.
					m_glNormal3fv(obj.getNormalArray_f(),i*3);
					if(obj.m_color!=null)
					{
						m_glMaterialfv(obj.m_color[c_id]);
					}
					else m_glMaterialfv(0xffffff);
				}
				else if(obj.m_color!=null)m_glColor3f(obj.m_color[c_id]);
				Win32.glBegin(Win32.GL_TRIANGLES);
				for(int j=0;j<3;j++)
				{
					if(obj.m_texture!=null)
					{
					// Texel indices map to 0..1 by dividing by size minus 1: with a width of 64,
					// texel 63 gives 1.0.
					Win32.glTexCoord2f(
							(float)(obj.m_texture[i*3*2+j*2+0]/(float)(obj.m_iTexW-1))
						,	(float)(obj.m_texture[i*3*2+j*2+1]/(float)(obj.m_iTexH-1))
						);
					}
					m_glVertex3iv(obj.m_vertex,i*3*3+j*3);
				}
				Win32.glEnd();
			}
            else if(obj.m_iPrimitiveType==Primitive.PRIMITIVE_QUADS)
			{
				if(obj.m_normal!=null)
				{
					m_glNormal3fv(obj.getNormalArray_f(),i*3);
					if(obj.m_color!=null)
					{m_glMaterialfv(obj.m_color[c_id]);}
					else m_glMaterialfv(0xffffff);

				}
				else if(obj.m_iBlendMode!=Primitive.BLEND_NORMAL)
				{
					Win32.glEnable(Win32.GL_BLEND);
					// Depth writes stay off while a translucent quad is drawn, so it doesn't hide
					// geometry drawn after it; both settings are restored after glEnd.
					Win32.glDepthMask(0);
					Win32.glBlendFunc(Win32.GL_SRC_ALPHA,Win32.GL_ONE_MINUS_SRC_ALPHA);
					m_glColor4f(obj.m_color!=null?obj.m_color[c_id]:0xffffff,obj.m_fTransparency);
				}
				else if(obj.m_color!=null)m_glColor3f(obj.m_color[c_id]);
				else m_glColor3f(0xffffff);
				Win32.glBegin(Win32.GL_QUADS);
				for(int j=0;j<4;j+=1)
				{
					if(obj.m_texture!=null)
					{
					Win32.glTexCoord2f(
							(float)(obj.m_texture[i*4*2+j*2+0]/(float)(obj.m_iTexW-1))
						,	(float)(obj.m_texture[i*4*2+j*2+1]/(float)(obj.m_iTexH-1))
						);
					}
					m_glVertex3iv(obj.m_vertex,i*4*3+j*3);
				}
				Win32.glEnd();
				if(obj.m_iBlendMode!=Primitive.BLEND_NORMAL)
				{
					Win32.glDepthMask(1);
					Win32.glDisable(Win32.GL_BLEND);
				}
			}
		}
		// Lighting and texture state are switched off again so the next primitive starts from
		// plain colour.
		if(obj.m_normal!=null)
		{
			Win32.glDisable(Win32.GL_LIGHTING);
		}

        if(obj.m_texture!=null)
        {
            Win32.glDisable(Win32.GL_TEXTURE_2D);
            Win32.glBindTexture(Win32.GL_TEXTURE_2D,0);
            Win32.glDisable(Win32.GL_ALPHA_TEST);
        }

        if(transform!=null)
		{

			Win32.glPopMatrix();
		}
	}

	public void setParallelView(int width,int height)
	{
		m_iSY=height;
		m_iSX=width;
		Win32.glMatrixMode(Win32.GL_PROJECTION);
        Win32.glLoadIdentity();
		// The origin sits at the centre: a width of 240 spans -120 to 120, and integer division
		// drops the half for odd sizes.
		Win32.glOrtho(-width/2,width/2,-height/2,height/2,0,32767.0);
		Win32.glMatrixMode(Win32.GL_MODELVIEW);
		Win32.glLoadIdentity();
	}

	public void setPerspectiveView(float zNear, float zFar, int width, int height)
	{
		m_iSY=height;
		m_iSX=width;
		Win32.glMatrixMode(Win32.GL_PROJECTION);
        Win32.glLoadIdentity();
		// Uses a 30-degree vertical field of view. The casts keep the aspect ratio fractional, so
		// 240 by 320 gives 0.75.
		Win32.gluPerspective(30,(double)width/(double)height,zNear,zFar);
		Win32.glMatrixMode(Win32.GL_MODELVIEW);
		Win32.glLoadIdentity();
	}

	public void setTransform(Transform t)
	{
	}
 /*field*/
	private int m_bLightAMBIENT;
	private float m_fLightAMBIENT;
	private int m_iLightAMBIENT;
	private int m_bLightDIRECTIONAL;
	private float m_fLightDIRECTIONAL;
	private readonly Vector3D m_vLightDIRECTIONAL=new Vector3D();

}
