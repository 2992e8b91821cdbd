#if PC
using Microsoft.VisualC;
#else
#endif
class FastMath
{
	static public float abs(float a)		//<! 
	{
		float	w;
		if(a<0f)
			w=-a;
		else
			w=a;
		return w;
	}
	static public float acos(float a)		//<! 
	{
		float w = (float)(Module1.acosf(a)*180.0/System.Math.PI);
		return w;
	}
	static public float asin(float a)		//<! 
	{
		float w = (float)(Module1.asinf(a)*180.0/System.Math.PI);
		return w;
	}
	static public float cos(float a)		//<! 
	{
		float w = (float)(Module1.cos(a*System.Math.PI/180.0));

		return w;
	}
	static public float sin(float a)		//<! 
	{
		float w = (float)(Module1.sin(a*System.Math.PI/180.0));
		return w;
	}
	static public float sqrt(float x)		//<! 
	{
		float	w=Module1.sqrt(x);
		return w;
	}
	static public float atan2(float a, float b)		//<! 
	{
		float	w=(float)(Module1.atan2f(b,a)*180.0/3.14159265);
		return w;
	}
}
