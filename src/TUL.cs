#if PC
#endif
// TUL//////////////////////////////
// なにかと使用する関数

class TUL
{
	static public int RND_seed;		// 乱数ジェネレータの種
	static public int RND_count;		// 呼ばれた回数
	static public int RND_get(int n)		//<! 
	{
		int		ret;
		if(n<=1) {
			ret=0;
		}else{
			// 関数が呼ばれた数を数え
			// 一定を超えると、n の除数を加算
			if(RND_count<1||RND_count>2047) {
				RND_count=RND_count%2047;
				RND_seed=RND_seed+n;
			}
			// type の増減が一定を超えると、65535で除算し調整
			if(RND_seed<0||RND_seed>65535) {
				RND_seed=RND_seed%65535;
			}
			RND_count=RND_count+1;
			int y=(1561650090-RND_seed)/RND_count;
			RND_count=RND_count+n;
			ret=y%n;
		}
		return ret;
	}
	static public int[] RND_getAry(int n)	//<! 
	{
		int[]	w=null;			// 順番をランダムに入れ替えた配列を返す
		w=new int[n];			// その配列を格納＝return される
		int		i=0;
		while(i<n){
			w[i]=i;
			i=i+1;
		}
		i=0;
		while(i<n){
			int		p=RND_get(n);
			int		q=w[p];
			w[p]=w[i];
			w[i]=q;
			i=i+1;
		}
		return w;
	}
	static public ulong swapHighLow(ulong v)		//<! 
	{
		ulong ret=((ulong)swapHighLow((int)(v>>32)))|(((ulong)swapHighLow((int)(v&0xFFFFFFFF)))<<32);
		return ret;
	}
	static public ulong swapHighLow(long v)		//<! 
	{
		int		n=(int)((ulong)v>>32);
		int		n1=(int)((ulong)v&0xFFFFFFFF);
		ulong	ret=(((ulong)swapHighLow(n))|(((ulong)swapHighLow(n1))<<32));
		return ret;
	}
	static public uint swapHighLow(int v)		//<! 
	{
		short	n=(short)((uint)v>>16);
		short	n1=(short)((uint)v&0xFFFF);
		uint	ret=(((uint)swapHighLow(n))|(((uint)swapHighLow(n1))<<16));
		return ret;
	}
	static public ushort swapHighLow(short v)		//<! 
	{
		ushort	ret=(ushort)(((uint)(((ushort)v)>>8))|(((ushort)v&0xFF)<<8));
		return ret;
	}
    // 全角判定
    static public int isZen(sbyte c)    //<! 
    {
        byte  b = 0;
        b = (byte)c;
        int a = 0;
        if(b>=0x81&&b<=0x9F||b>=0xE0&&b<=0xFC) {
            a=1;
        }else{
            a=0;
        }
        return a;
    }
}
