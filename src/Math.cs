#if PC
using System;
#endif
class Math
{
	static public int atan2(int a, int b)		//<! 
	{
		int		w=(int)(Module1.atan2f(a,b)*2048.0/3.14159265);
		if(w<0)
			w=w+4096;
		return w;
	}

	static public float sqrt(float x)		//<! 
	{
		float	w=Module1.sqrt(x);
		return w;
	}
	static public int sqrt(long x)		//<! 
	{
		int		w=(int)(Module1.sqrt((float)x)+0.5);
		return w;
	}
	static public int sqrt(int x)		//<! 
	{
		int		w=(int)(Module1.sqrt((float)x)+0.5);
		return w;
	}
}
