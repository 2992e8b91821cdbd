/// <summary>
/// Extends TUWnd with screen-relative windows: each window keeps virtual position and size values
/// that _wm_size_main scales into TUWnd's pixel arrays, and owns up to 256 text slots created
/// through TUW_Text2. As a choice list, m_ia2Pos holds the highlighted row, and the cmd methods
/// move it by calling swapTextColor before and after each change.
/// </summary>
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
	return add(y,x,w,v,-1);
}
static public  int add(int y,int x,int w,int v,int c){
	int n=TUWnd.add(y,x,w,v,c);
	m_ia2Pos[n]=0;
	m_iaVY[n]=y;
	m_iaVX[n]=x;
	m_iaVW[n]=w;
	m_iaVV[n]=v;
	m_iaF[n]=-1;
	_wm_size_main(n);
	return n;
}
static public  unsafe void addText(int n,int y,int x,int c,sbyte *cp){
	addText(n,y,x,c,-1,cp);
}
static public  void addText(int n,int y,int x,int c,J_String s){
	addText(n,y,x,c,-1,s);
}
static public  unsafe void addText(int n,int y,int x,int fc,int bc,sbyte *cp){
	J_String s=null;
	s=new J_String(cp);
	addText(n,y,x,fc,bc,s);
}
/// <summary>
/// Stores the new text id in the slot given by countText(n), with width six units per byte and
/// height 12, both marked font-relative by 0x2000.
/// </summary>
static public  void addText(int n,int y,int x,int fc,int bc,J_String s){
	m_iaT[n*256+countText(n)]=TUW_Text2.add(y,x,0x2000+0x000C,s.getBytes().Length*6|0x2000,fc,bc,s);
}
static public  void addTextChoice_main(int n,int y,int x,int fc,int bc,J_String s){
	addText(n,y,x,fc,bc,s);
}
/// <summary>
/// Grows the window before adding a row, to width six units per byte plus 4 and height 13 per
/// existing row plus 16; rows stack at 13-unit steps.
/// </summary>
static public  void addTextChoice(int n,J_String s){
	int len=s.getBytes().Length;
	int w;
	J_String str;
	int v=len*6+4;
	if((m_iaVV[n]&0x0FFF)<len*6){
		m_iaVV[n]=v|0x2000;
		_wm_size_main(n);
	}
	w=countText(n)*13+16;
	if((m_iaVW[n]&0x0FFF)<w){
		m_iaVW[n]=w|0x2000;
		_wm_size_main(n);
	}
	str=new J_String(s);
	addTextChoice_main(n,countText(n)*13+2|0x2000,0x2000+0x0002,0xFFFFFF,0,str);
}
static public  void cmdDown(int n){
	swapTextColor(n);
	m_ia2Pos[n]++;
	// A -1 text id marks the end of the rows, so moving past the last row wraps to row 0.
	if(getText(n,m_ia2Pos[n])==-1){
	    m_ia2Pos[n]=0;
	}
	swapTextColor(n);
}
static public  void cmdUp(int n){
	swapTextColor(n);
	// The post-decrement keeps the old row in pos, so from row 0 the highlight wraps to the last
	// row.
	int pos=m_ia2Pos[n]--;
	if(pos==0){
	    m_ia2Pos[n]=getTextCount(n)-1;
	}
	swapTextColor(n);
}
static public  void endCmd(int n){
	swapTextColor(n);
}
static public  void erase(int n){
	int i=0;
	while(i<256){
		TUW_Text2.erase(getText(n,i));
		m_iaT[n*256+i]=-1;
		i++;
	}
	// -2 marks the window as unused, and _wm_size then skips it.
	m_iaC[n]= -2;
}
static public  void put(int n){
	TUWnd.put(n);
	// m_iaF is -1 after add, so this frame, drawn one pixel inside the edges, only appears once a
	// colour is set.
	if(m_iaF[n]!=-1){
		int y,x,w;
		int v = m_iaV[n];
		w=m_iaW[n];
		x=m_iaX[n];
		y=m_iaY[n];
		TUWnd.m_tug.setColor(m_iaF[n]);
		TUWnd.m_tug.m_g.drawLine(x+2,y+1,x+v-3,y+1);
		TUWnd.m_tug.m_g.drawLine(x+1,y+2,x+1,y+w-3);
		TUWnd.m_tug.m_g.drawLine(x+v-2,y+2,x+v-2,y+w-3);
		TUWnd.m_tug.m_g.drawLine(x+2,y+w-2,x+v-3,y+w-2);
	}
}
static public  void setTextFont(int n,int fs){
	int i=0;
	while(i<256){
		TUW_Text2.setFS(getText(n,i),fs);
		i++;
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
	int i=0;
	while(i<256){
		if(m_iaC[i]!=-2){
			_wm_size_main(i);
		}
		i++;
	}
	TUW_Text2._wm_size(y,x);
}
/// <summary>
/// Bit 0x2000 scales the low 12 bits by font size over 12, otherwise by screen size over 480; for y
/// and x, 0x1000 negates and 0x4000 adds half the screen. m_iaVX=0x4000|100 with m_iRX=960 gives
/// 200+480=680.
/// </summary>
static public  void _wm_size_main(int n,int fs){
	int val=m_iaVY[n]&0x0FFF;
	int valV;
	if((m_iaVY[n]&0x2000)!=0){
	        m_iaY[n]=val*fs/12;
	}else{
	        m_iaY[n]=val*m_iRY/480;
	}
	if((m_iaVY[n]&0x1000)!=0){
	    m_iaY[n]= -m_iaY[n];
	}
	if((m_iaVY[n]&0x4000)!=0){
	    m_iaY[n]+=m_iRY/2;
	}
	val=m_iaVX[n]&0x0FFF;
	if((m_iaVX[n]&0x2000)!=0){
	        m_iaX[n]=val*fs/12;
	}else{
	    m_iaX[n]=val*m_iRX/480;
	}
	if((m_iaVX[n]&0x1000)!=0){
	        m_iaX[n]= -m_iaX[n];
	}
	if((m_iaVX[n]&0x4000)!=0){
	    m_iaX[n]+=m_iRX/2;
	}
	val=m_iaVW[n]&0x0FFF;
	if((m_iaVW[n]&0x2000)!=0){
	        m_iaW[n]=val*fs/12;
	}else{
	        m_iaW[n]=val*m_iRY/480;
	}
	valV=m_iaVV[n]&0x0FFF;
	if((m_iaVV[n]&0x2000)!=0){
	        m_iaV[n]=valV*fs/12;
	}else{
	    m_iaV[n]=valV*m_iRX/480;
	}
}
static public  void _wm_size_main(int n){
	_wm_size_main(n,m_iFont);
}
static public  byte cmdSet(int n,int y,int x){
	byte ret;
	if(y<m_iaY[n]){
		ret=0;
	}else if(y>=m_iaY[n]+m_iaW[n]){
		ret=0;
	}else if(x<m_iaX[n]){
		ret=0;
	}else if(x>=m_iaX[n]+m_iaV[n]){
		ret=0;
	}else{
		int idx	= searchTextIndex(n,y,x);
		// Returns 1 only when the point hits a row other than the current one, moving the
		// highlight there.
		if(idx==-1 || idx==m_ia2Pos[n]){
			ret=0;
		}else{
			swapTextColor(n);
			m_ia2Pos[n]=idx;
			swapTextColor(n);
			ret=1;
		}
	}
	return ret;
}
static public  int searchTextIndex(int n,int y,int x){
	int ret=-1;
	int k=0;
	while(k<256){
		int text	= getText(n,k);
		if(text==-1){
			break;
		}
		if(TUW_Text2.isRegion(text,y-m_iaY[n],x-m_iaX[n])!=0){
			ret=k;
			break;
		}
		k++;
	}
	return ret;
}
}
