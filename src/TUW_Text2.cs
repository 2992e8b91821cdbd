/// <summary>
/// Adds resolution-independent positions to the TUW_Text entries. The values given to add are kept
/// as virtual values and converted into the base arrays whenever the screen size or a font size
/// changes.
/// </summary>
class TUW_Text2:TUW_Text
{
public static int[] m_iaVY;
public static int[] m_iaVX;
public static int[] m_iaVW;
public static int[] m_iaVV;
public static int[] m_iaFS;
public static int m_iRY;
public static int m_iRX;
public static void init()
{
m_iaVY=new int[1024];
m_iaVX=new int[1024];
m_iaVW=new int[1024];
m_iaVV=new int[1024];
m_iaFS=new int[1024];
m_iRY=480;
m_iRX=480;
}
public static int add(int y,int x,int w,int v,int fc,int bc,J_String s)
{
int index;
// If the base table is full, index is -1 and the writes below throw IndexOutOfRangeException.
index=TUW_Text.add(y,x,w,v,fc,bc,s);
m_iaVY[index]=y;
m_iaVX[index]=x;
m_iaVW[index]=w;
m_iaVV[index]=v;
_wm_size_main(index);
return index;
}
public static void erase(int n)
{
if(n<0)return;
if(n>=1024)return;
TUW_Text.m_iaFC[n]=-1;
}
public static void setFS(int n,int fs)
{
if(n<0){return;}
m_iaFS[n]=fs;
_wm_size_main(n,fs);
}
public static void setFS(int fs)
{
int k;
for(k=0;k<1024;k+=1)
{
m_iaFS[k]=fs;
}
}
public static void _wm_size(int y,int x)
{
int k;
m_iRY=y;
m_iRX=x;
for(k=0;k<1024;k+=1)
{
if(TUW_Text.m_iaFC[k]!=-1)
{
_wm_size_main(k);
}
}
}
public static void _wm_size_main(int n,int fs)
{
int vw;
int vx;
int vv;
int vy;
// The low 12 bits are the value; bit 0x2000 scales it by font size (24 with fs 18 gives 36), and
// otherwise it is scaled by screen size against 480 (240 at size 960 gives 480). Y and W use
// m_iRY, X and V use m_iRX.
vy=m_iaVY[n]&0xfff;
if((m_iaVY[n]&0x2000)>0)
{
TUW_Text.m_iaY[n]=vy*fs/12;
}
else
{
TUW_Text.m_iaY[n]=vy*m_iRY/480;
}
vx=m_iaVX[n]&0xfff;
if((m_iaVX[n]&0x2000)>0)
{
TUW_Text.m_iaX[n]=vx*fs/12;
}
else
{
TUW_Text.m_iaX[n]=vx*m_iRX/480;
}
vw=m_iaVW[n]&0xfff;
if((m_iaVW[n]&0x2000)>0)
{
TUW_Text.m_iaW[n]=vw*fs/12;
}
else
{
TUW_Text.m_iaW[n]=vw*m_iRY/480;
}
vv=m_iaVV[n]&0xfff;
if((m_iaVV[n]&0x2000)>0)
{
TUW_Text.m_iaV[n]=vv*fs/12;
}
else
{
TUW_Text.m_iaV[n]=vv*m_iRX/480;
}
}
public static void _wm_size_main(int n)
{
_wm_size_main(n,m_iaFS[n]);
}
public static byte isRegion(int n,int y,int x)
{
if(y<TUW_Text.m_iaY[n])return 0;
if(y>=TUW_Text.m_iaY[n]+TUW_Text.m_iaW[n])return 0;
if(x<TUW_Text.m_iaX[n])return 0;
if(x>=TUW_Text.m_iaX[n]+TUW_Text.m_iaV[n])return 0;
return 1;
}
}
