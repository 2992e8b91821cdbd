class TUWnd2 : TUWnd {
static public  int[] m_ia2Pos;
static public  int[] m_iaVY;
static public  int[] m_iaVX;
static public  int[] m_iaVW;
static public  int[] m_iaVV;
static public  int[] m_iaF;
static public  int m_iRY,m_iRX,m_iFont;
static public  void init(){
	TUWnd.init();
	m_ia2Pos= new int[256];
	m_iaVY	= new int[256];
	m_iaVX	= new int[256];
	m_iaVW	= new int[256];
	m_iaVV	= new int[256];
	m_iaF	= new int[256];
	m_iRY	= 480;
	m_iRX	= 480;
	TUW_Text2.init();
}
static public  int add(int y,int x,int w,int v){
	int t1=add(y,x,w,v,-1);
	return t1;
}
static public  int add(int y,int x,int w,int v,int c){
	int t1=TUWnd.add(y,x,w,v,c);
	m_ia2Pos[t1]=0;
	m_iaVY[t1]=y;
	m_iaVX[t1]=x;
	m_iaVW[t1]=w;
	m_iaVV[t1]=v;
	m_iaF[t1]=-1;
	_wm_size_main(t1);
	return t1;
}
static public  unsafe void addText(int n,int y,int x,int c,sbyte *cp){
	addText(n,y,x,c,-1,cp);
}
static public  void addText(int n,int y,int x,int c,J_String s){
	addText(n,y,x,c,-1,s);
}
static public  unsafe void addText(int n,int y,int x,int fc,int bc,sbyte *cp){
	J_String sj1=null;
	sj1=new J_String(cp);
	addText(n,y,x,fc,bc,sj1);
}
static public  void addText(int n,int y,int x,int fc,int bc,J_String s){
	m_iaT[n*256+countText(n)]=TUW_Text2.add(y,x,0x2000+0x000C,s.getBytes().Length*6|0x2000,fc,bc,s);
}
static public  void afw(int n,int y,int x,int fc,int bc,J_String s){
	addText(n,y,x,fc,bc,s);
}
static public  void addTextChoice(int n,J_String s){
	int t1=s.getBytes().Length;
	int t2;
	J_String sj1;
	int t3=t1*6+4;
	if((m_iaVV[n]&0x0FFF)<t1*6){
		m_iaVV[n]=t3|0x2000;
		_wm_size_main(n);
	}
	t2=countText(n)*13+16;
	if((m_iaVW[n]&0x0FFF)<t2){
		m_iaVW[n]=t2|0x2000;
		_wm_size_main(n);
	}
	sj1=new J_String(s);
	afw(n,countText(n)*13+2|0x2000,0x2000+0x0002,0xFFFFFF,0,sj1);
}
static public  void cmdDown(int n){
	swapTextColor(n);
	m_ia2Pos[n]++;
	if(getText(n,m_ia2Pos[n])==-1){
	    m_ia2Pos[n]=0;
	}
	swapTextColor(n);
}
static public  void cmdUp(int n){
	swapTextColor(n);
	int t1=m_ia2Pos[n]--;
	if(t1==0){
	    m_ia2Pos[n]=getTextCount(n)-1;
	}
	swapTextColor(n);
}
static public  void endCmd(int n){
	swapTextColor(n);
}
static public  void erase(int n){
	int t1=0;
	while(t1<256){
		TUW_Text2.erase(getText(n,t1));
		m_iaT[n*256+t1]=-1;
		t1++;
	}
	m_iaC[n]= -2;
}
static public  void put(int n){
	TUWnd.put(n);
	if(m_iaF[n]!=-1){
		int t1,t2,t3;
		int t5 = m_iaV[n];
		t3=m_iaW[n];
		t2=m_iaX[n];
		t1=m_iaY[n];
		TUWnd.m_tug.setColor(m_iaF[n]);
		TUWnd.m_tug.m_g.drawLine(t2+2,t1+1,t2+t5-3,t1+1);
		TUWnd.m_tug.m_g.drawLine(t2+1,t1+2,t2+1,t1+t3-3);
		TUWnd.m_tug.m_g.drawLine(t2+t5-2,t1+2,t2+t5-2,t1+t3-3);
		TUWnd.m_tug.m_g.drawLine(t2+2,t1+t3-2,t2+t5-3,t1+t3-2);
	}
}
static public  void setTextFont(int n,int fs){
	int t1=0;
	while(t1<256){
		TUW_Text2.setFS(getText(n,t1),fs);
		t1++;
	}
}
static public  void setTextFont(int fs){
	m_iFont = fs;
	TUW_Text2.setFS(fs);
}
static public  void startCmd(int n){
	swapTextColor(n);
}
static public  void swapTextColor(int n){
	swapTextColor(n,m_ia2Pos[n]);
}
static public  void _wm_size(int y,int x,int f){
	m_iRY=y;
	m_iRX=x;
	setTextFont(f);
	int t1=0;
	while(t1<256){
		if(m_iaC[t1]!=-2){
			_wm_size_main(t1);
		}
		t1++;
	}
	TUW_Text2._wm_size(y,x);
}
static public  void _wm_size_main(int n,int fs){
	int t1=m_iaVY[n]&0x0FFF;
	int t2;
	if((m_iaVY[n]&0x2000)!=0){
	        m_iaY[n]=t1*fs/12;
	}else{
	        m_iaY[n]=t1*m_iRY/480;
	}
	if((m_iaVY[n]&0x1000)!=0){
	    m_iaY[n]= -m_iaY[n];
	}
	if((m_iaVY[n]&0x4000)!=0){
	    m_iaY[n]+=m_iRY/2;
	}
	t1=m_iaVX[n]&0x0FFF;
	if((m_iaVX[n]&0x2000)!=0){
	        m_iaX[n]=t1*fs/12;
	}else{
	    m_iaX[n]=t1*m_iRX/480;
	}
	if((m_iaVX[n]&0x1000)!=0){
	        m_iaX[n]= -m_iaX[n];
	}
	if((m_iaVX[n]&0x4000)!=0){
	    m_iaX[n]+=m_iRX/2;
	}
	t1=m_iaVW[n]&0x0FFF;
	if((m_iaVW[n]&0x2000)!=0){
	        m_iaW[n]=t1*fs/12;
	}else{
	        m_iaW[n]=t1*m_iRY/480;
	}
	t2=m_iaVV[n]&0x0FFF;
	if((m_iaVV[n]&0x2000)!=0){
	        m_iaV[n]=t2*fs/12;
	}else{
	    m_iaV[n]=t2*m_iRX/480;
	}
}
static public  void _wm_size_main(int n){
	_wm_size_main(n,m_iFont);
}
static public  byte cmdSet(int n,int y,int x){
	byte t1;
	if(y<m_iaY[n]){
		t1=0;
	}else if(y>=m_iaY[n]+m_iaW[n]){
		t1=0;
	}else if(x<m_iaX[n]){
		t1=0;
	}else if(x>=m_iaX[n]+m_iaV[n]){
		t1=0;
	}else{
		int t2	= searchTextIndex(n,y,x);
		if(t2==-1 || t2==m_ia2Pos[n]){
			t1=0;
		}else{
			swapTextColor(n);
			m_ia2Pos[n]=t2;
			swapTextColor(n);
			t1=1;
		}
	}
	return t1;
}
static public  int searchTextIndex(int n,int y,int x){
	int t1=-1;
	int t2=0;
	while(t2<256){
		int t3	= getText(n,t2);
		if(t3==-1){
			break;
		}
		if(TUW_Text2.isRegion(t3,y-m_iaY[n],x-m_iaX[n])!=0){
			t1=t2;
			break;
		}
		t2++;
	}
	return t1;
}
}
