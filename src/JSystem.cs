#if PC
using System;
#endif
// JSystem//////////////////////////////
class JSystem
{
	static public void arraycopy(ValueType[] src, int src_position, ValueType[] dst, int dst_position, int length)		//<! 
	{
		ValueType[] temp=null;
		temp=new ValueType[length];
		int		i;
		for(i=0;i<length;i = i+1)
			temp[i]=src[src_position++];
		for(i=0;i<length;i = i+1)
			dst[dst_position++]=temp[i];
	}
	static public void arraycopy(byte[] src, int src_position, byte[] dst, int dst_position, int length)		//<! 
	{
		byte[] temp=null;
		temp=new byte[length];
		int		i;
		for(i=0;i<length;i = i+1)
			temp[i]=src[src_position++];
		for(i=0;i<length;i = i+1)
			dst[dst_position++]=temp[i];
	}
	static public void arraycopy(float[] src, int src_position, float[] dst, int dst_position, int length)		//<! 
	{
		float[] temp=null;
		temp=new float[length];
		int		i;
		for(i=0;i<length;i = i+1)
			temp[i]=src[src_position++];
		for(i=0;i<length;i = i+1)
			dst[dst_position++]=temp[i];
	}
	static public void arraycopy(uint[] src, int src_position, uint[] dst, int dst_position, int length)		//<! 
	{
		uint[]	temp=null;
		temp=new uint[length];
		int		i;
		for(i=0;i<length;i = i+1)
			temp[i]=src[src_position++];
		for(i=0;i<length;i = i+1)
			dst[dst_position++]=temp[i];
	}
	static public void arraycopy(int[] src, int src_position, int[] dst, int dst_position, int length)		//<! 
	{
		int[]	temp=null;
		temp=new int[length];
		int		i;
		for(i=0;i<length;i = i+1)
			temp[i]=src[src_position++];
		for(i=0;i<length;i = i+1)
			dst[dst_position++]=temp[i];
	}
	static public void arraycopy(long[] src, int src_position, long[] dst, int dst_position, int length)		//<! 
	{
		long[]	temp=null;
		temp=new long[length];
		int		i;
		for(i=0;i<length;i = i+1)
			temp[i]=src[src_position++];
		for(i=0;i<length;i = i+1)
			dst[dst_position++]=temp[i];
	}
	static public void arraycopyInt(int[] src, int src_position, int[] dst, int dst_position, int length)		//<! 
	{
		int[]	temp=null;
		temp=new int[length];
		int		i;
		for(i=0;i<length;i = i+1)
			temp[i]=src[src_position++];
		for(i=0;i<length;i = i+1)
			dst[dst_position++]=temp[i];
	}
	static public void arraycopy(short[] src, int src_position, short[] dst, int dst_position, int length)		//<! 
	{
		short[]	temp=null;
		temp=new short[length];
		int		i;
		for(i=0;i<length;i = i+1)
			temp[i]=src[src_position++];
		for(i=0;i<length;i = i+1)
			dst[dst_position++]=temp[i];
	}
	static public void arraycopy(sbyte[] src, int src_position, sbyte[] dst, int dst_position, int length)		//<! 
	{
		sbyte[] temp=null;
		temp=new sbyte[length];
		int		i;
		for(i=0;i<length;i = i+1)
			temp[i]=src[src_position++];
		for(i=0;i<length;i = i+1)
			dst[dst_position++]=temp[i];
	}
}
