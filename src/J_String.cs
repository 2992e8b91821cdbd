#if PC
using System;
using System.Runtime.InteropServices;
#else
using System;					// Pc用ヘッダー
#endif
class J_String
{
	public sbyte[]	m_ca;		// 文字列
    // コンストラクタ1
	public J_String(sbyte[] bytes, int offset, int length)		//<! 
	{
		int		wrklength=length;
		if(length<bytes.Length-offset)		// 配列のサイズよりも大きな値は使わない
			wrklength=length;
		else
			wrklength=bytes.Length-offset;
		length=wrklength;
		int		i;
		if(0>length-0)
			length=0;
		m_ca=new sbyte[length-0];
		for(i=0;i<length;i = i+1)
			m_ca[i]=bytes[offset+i];
	}
    // コンストラクタ2
	public J_String(J_String obj)		//<! 
	{
		m_ca=obj.m_ca;
	}
    public J_String(sbyte[] ca)
    {
        m_ca = ca;
    }
    // コンストラクタ3
    unsafe public J_String(sbyte* s)
    {
        m_ca = new sbyte[Module1.lstrlenA(s)];
        for (int i = 0; *(s + i) != 0; ++i) {
            m_ca[i] = *(s + i);
        }
    }
    // コンストラクタ4
    public J_String()
    {
        m_ca = new sbyte[]{};
    }
    // 文字列代入
    [System.Runtime.CompilerServices.SpecialName]
    unsafe public void op_Assign(sbyte* s)		//<! 
    {
        m_ca = new sbyte[Module1.lstrlenA(s)];
        for (int i = 0; *(s + i) != 0; ++i) {
            m_ca[i] = *(s + i);
        }
    }
    // 文字列代入（Shift-JIS に変換）
    [System.Runtime.CompilerServices.SpecialName]
    public void op_Assign(string s)
    {
        byte[] b = System.Text.Encoding.GetEncoding(932).GetBytes(s);
        m_ca = new sbyte[b.Length];
        System.Buffer.BlockCopy(b, 0, m_ca, 0, b.Length);
    }
    // オブジェクト代入
    [System.Runtime.CompilerServices.SpecialName]
    public void op_Assign(J_String obj)		//<! 
    {
        m_ca = obj.m_ca;
    }
    // 文字列加算代入（左辺が文字列バージョン）
    [System.Runtime.CompilerServices.SpecialName]
    unsafe public void op_AdditionAssignment(sbyte* s)		//<! 
    {
        addString(s);
    }
    // 文字列加算代入（左辺が文字列バージョン）
    [System.Runtime.CompilerServices.SpecialName]
    unsafe public void op_AdditionAssignment(string s)		//<! 
    {
        J_String s2 = new J_String();
        s2.op_Assign(s);
        op_AdditionAssignment(s2);
    }
    // 数値加算代入（10進数）
    [System.Runtime.CompilerServices.SpecialName]
    public void op_AdditionAssignment(int n)
    {
        op_AdditionAssignment(n.ToString());
    }

    // オブジェクト加算代入（左辺がオブジェクトバージョン）
    [System.Runtime.CompilerServices.SpecialName]
    public void op_AdditionAssignment(J_String s)		//<! 
    {
        int		i,j;
        sbyte[]	wrkstr=null;
        wrkstr=new sbyte[m_ca.Length+s.m_ca.Length];
        for(i=0;i<m_ca.Length && m_ca[i] != 0;i = i+1)
            wrkstr[i]=m_ca[i];
        for(j=0;j<s.m_ca.Length && s.m_ca[j] != 0;j = j+1) {
            wrkstr[i]=s.m_ca[j];
            i=i+1;
        }
        m_ca=wrkstr;
    }
    // 1文字加算代入
    [System.Runtime.CompilerServices.SpecialName]
    public void op_AdditionAssignment(sbyte c)
    {
        int		i;
        sbyte[]	wrkstr=null;
        wrkstr=new sbyte[m_ca.Length+1];
        for(i=0;i<m_ca.Length;i = i+1)
            wrkstr[i]=m_ca[i];
        wrkstr[i]=c;
        m_ca=wrkstr;
    }
    // 文字列の連結
    unsafe public void addString(sbyte* s)
    {
        int		i,j;
        sbyte[]	wrkstr=null;
        wrkstr=new sbyte[m_ca.Length+Module1.lstrlenA(s)];
        for(i=0;i<m_ca.Length && m_ca[i] != 0;i = i+1)
            wrkstr[i]=m_ca[i];
        for(j=0;j<Module1.lstrlenA(s);j = j+1) {
            wrkstr[i]=*(s + j);
            i=i+1;
        }
        m_ca=wrkstr;
    }
    // 0 で終わる文字列へのポインタ
    unsafe public sbyte* _toCP()
    {
        sbyte* p = (sbyte*)Marshal.AllocHGlobal(m_ca.Length + 1);
        for (int i = 0; i < m_ca.Length; i = i+1)
            p[i] = m_ca[i];
        p[m_ca.Length] = 0;
        return p;
    }
    // charAt
	public ushort charAt(int index)		//<! 
	{
		int		wk;
		if(length()<=index)
			return (ushort)0;
		wk=_toIndex(index);
		if(_isZenB(wk)!=0) {
			return  (ushort)((((ushort)m_ca[wk])<<8)|(byte)m_ca[wk+1]);
		}else{
#if PC
			return  (ushort)m_ca[wk];
#else
			return  (ushort)m_ca[wk];
#endif
		}
	}
	public sbyte[] getBytes()		//<! 
	{
		sbyte[]	w=m_ca;
		return w;
	}
	unsafe public int indexOf(sbyte* str, int fromIndex)		//<! 
	{
		J_String	s=null;
		s=new J_String(str);
		int		w=indexOf(new J_String(s),fromIndex);
		return w;
	}
	public int indexOf(J_String str, int fromIndex)		//<! 
	{
		int		i;
		J_String	wk;
		int		maxidx=str.length()-1;
		for(i=fromIndex;i<length()-maxidx;i = i+1)
		{
			wk=new J_String(str);
			if(startsWith(wk,i)!=0)
				return i;
		}
		return -1;
	}
	unsafe public int indexOf(sbyte* str)		//<! 
	{
		int		w=indexOf(str,0);
		return w;
	}
	public int indexOf(J_String str)		//<! 
	{
		int		w;
		w=indexOf(new J_String(str),0);
		return w;
	}
	public int lastIndexOf(int ch)		//<! 
	{
		int		i;
		for(i=m_ca.Length-1;i>=0;i = i-1)
		{
			if(m_ca[i]==ch)
				return i;
		}
		return i;
	}
	public int length()		//<! 
	{
		int		i;
		int		len=0;
		for(i=0;i<m_ca.Length;i = i+1)
		{
			if(m_ca[i]==0)
				break;
			if(_isZenB(i)!=0) {
				i=i+1;
			}
			len=len+1;
		}
        int w = len;
		return w;
	}
	public byte startsWith(J_String prefix, int toffset)		//<! 
	{
		int		i;
		for(i=0;i<prefix.length();i = i+1)
		{
			if(charAt(toffset+i)!=prefix.charAt(i))
				return 0;
		}
		return 1;
	}
	public byte startsWith(J_String prefix)		//<! 
	{
		byte	w;
		w=startsWith(new J_String(prefix),0);
		return w;
	}
	public void substring(ref J_String a, int beginIndex, int endIndex)		//<! 
	{
		J_String	w=null;
		beginIndex=_toIndex(beginIndex);
		endIndex=_toIndex(endIndex);
		w=new J_String(m_ca,beginIndex,endIndex-beginIndex);
		a=new J_String(w);
	}
	public void substring(ref J_String a, int beginIndex)		//<! 
	{
		J_String	w=null;
		w=new J_String(m_ca,_toIndex(beginIndex),65535);
		a=new J_String(w);
	}
	public void trim(ref J_String a)		//<! 
	{
		a=new J_String(this);
	}
	public int _toIndex(int n)		//<! 
	{
		int		i=0;
		while(n--!=0) {
			int		c=i;
			int		zen=_isZenB(c);
			i=i+1;
			if(zen!=0)
				i=i+1;
		}
		int		w=i;
		return w;
	}
	public int _isZenB(int nb)		//<! 
	{
		int		w=_isZen(m_ca[nb]);
		return w;
	}
	public int _isZenC(int n)		//<! 
	{
		int		w=_isZen(m_ca[_toIndex(n)]);
		return w;
	}
	public int _isZen(sbyte c)		//<! 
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
