/*
 * Copies length bytes from offset into the stream's own buffer, so reads never touch a file
 * handle.
 */
using System;

class ByteArrayInputStream:InputStream
{
	/*constructor*/
	public ByteArrayInputStream(sbyte[]buf,int offset,int length)
	{
		m_ca=new sbyte[length];
		System.Array.Copy(buf,offset,m_ca,0,length);
	}
}
