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
		}
		//BMP（パレット形式または24bit）からテクスチャを作る。パレット番号0は透明
		public static Object3D createInstance(InputStream @is,int[]texSize,int[]palette)
		{
			BMP bmp=new BMP(@is._getPtr());
			int i,x,y;
			// Overwrites the file's palette bytes in the shared stream buffer before any pixel is
			// decoded.
			if(palette!=null)for(i=0;i<palette.Length;i++)bmp.setPalette(i,palette[i]);
			int w=bmp.getWidth(),h=bmp.getHeight(),bits=bmp.getBitsPixel();
			// Rows are padded to 4 bytes, so 10 pixels at 24 bits take 32 bytes. Offset 10 holds
			// where the pixel data starts.
			int line=(w*bits+31)/32*4,off=bmp.toInt(10);
			byte[]rgba=new byte[w*h*4];
			// Rows are copied in file order; the first stored row is the image's bottom, which is
			// also GL's first texture row.
			for(y=0;y<h;y++)for(x=0;x<w;x++)
			{
				int p=off+y*line,o=(y*w+x)*4;
				if(bits<=8)
				{
					// The index is read from the left of the byte: at 4 bits, pixel 2 is the high
					// nibble of byte 1 and pixel 3 its low nibble.
					int c=bmp.toUnsigned(p+x*bits/8)>>(8-bits-x*bits%8)&((1<<bits)-1);
					for(i=0;i<3;i++)rgba[o+i]=(byte)bmp.getPalette(c,2-i);
					rgba[o+3]=(byte)(c==0?0:255);
				}
				else
				{
					// Pixels are stored blue, green, red, so 2-i writes them out as red, green,
					// blue.
					for(i=0;i<3;i++)rgba[o+i]=(byte)bmp.toUnsigned(p+x*bits/8+2-i);
					rgba[o+3]=255;
				}
			}
			Texture t=new Texture();
			uint[]tex=new uint[1];
			Win32.glGenTextures(1,tex);
			Win32.glBindTexture(Win32.GL_TEXTURE_2D,tex[0]);
			Win32.glTexImage2D(Win32.GL_TEXTURE_2D,0,(int)Win32.GL_RGBA,w,h,0,Win32.GL_RGBA,Win32.GL_UNSIGNED_BYTE,rgba);
			Win32.glBindTexture(Win32.GL_TEXTURE_2D,0);
			t.m_iTex=tex[0];
			t.m_iTexW=texSize[0]=w;
			t.m_iTexH=texSize[1]=h;
			texSize[2]=bits;
			return t;
		}
	public uint m_iTex;
	public int m_iTexH;
	public int m_iTexW;
	public int[]m_texOrg;
	public int[]m_texture;
	public byte m_bTextureCoord;

}
