/// <summary>
/// Manages up to 256 rectangular windows, each with an optional fill color and up to 256 texts
/// stored as TUW_Text slot numbers in row n*256 of m_iaT. init also initializes TUW_Text, and both
/// this class's m_tug and TUW_Text.m_tug must be set before put draws.
/// </summary>
class TUWnd
{
public static int[] m_iaY;
public static int[] m_iaX;
public static int[] m_iaW;
public static int[] m_iaV;
public static int[] m_iaC;
public static int[] m_iaT;
public static TUGrph m_tug;
public static void init()
{
int k;
int j;
m_iaY=new int[256];
m_iaX=new int[256];
m_iaW=new int[256];
m_iaV=new int[256];
m_iaC=new int[256];
m_iaT=new int[256*256];
for(k=0;k<256;k+=1)
{
// -2 marks a free window slot and -1 a window without fill, while -1 in m_iaT marks an empty text
// slot.
m_iaC[k]=-2;
for(j=0;j<256;j+=1)
{
m_iaT[k*256+j]=-1;
}
}
TUW_Text.init();
}
public static int add(int y,int x,int w,int v)
{
int result;
result=add(y,x,w,v,-1);
return result;
}
public static int add(int y,int x,int w,int v,int c)
{
int k;
for(k=0;k<256&&m_iaC[k]!=-2;k+=1);
if(k==256){return -1;}
m_iaY[k]=y;
m_iaX[k]=x;
m_iaW[k]=w;
m_iaV[k]=v;
m_iaC[k]=c;
return k;
}
public static unsafe void addText(int n,int y,int x,int c,sbyte* cp)
{
addText(n,y,x,c,-1,cp);
}
public static void addText(int n,int y,int x,int c,J_String s)
{
addText(n,y,x,c,-1,s);
}
public static unsafe void addText(int n,int y,int x,int fc,int bc,sbyte* cp)
{
J_String s=null;
s=new J_String(cp);
addText(n,y,x,fc,bc,s);
}
public static void addText(int n,int y,int x,int fc,int bc,J_String s)
{
int k;
int slot;
for(k=0;k<256;k+=1)
{
slot=n*256+k;
if(m_iaT[slot]==-1)
{
// The text's height and width run from its offset to the window's far edge; if TUW_Text is full it
// returns -1, so this slot stays empty.
m_iaT[slot]=TUW_Text.add(y,x,m_iaW[n]-y,m_iaV[n]-x,fc,bc,s);
return;
}
}
}
public static int countText(int n)
{
int k;
for(k=0;k<256;k+=1)
{
if(m_iaT[n*256+k]<0)return k;
}
return 256;
}
public static int getText(int n,int i)
{
int result;
result=m_iaT[n*256+i];
return result;
}
public static int getTextCount(int n)
{
int k;
for(k=0;getText(n,k)!=-1;k+=1);
return k;
}
public static void put(int n)
{
int k;
if(m_iaC[n]>=0)
{
m_tug.setColor(m_iaC[n]&16777215);
int top;
top=m_iaY[n];
int height;
height=m_iaW[n];
// Bit 0x4000000 fills only the bottom quarter, so a height of 100 gives top+75 and height 25.
if((m_iaC[n]&0x4000000)>0)
{
top+=height*3/4;
height/=4;
}
m_tug.m_g.fillRect(m_iaX[n],top,m_iaV[n],height);
}
for(k=0;k<256;k+=1)
{
int text;
text=getText(n,k);
// Texts are drawn in slot order relative to the window origin, stopping at the first empty slot.
if(text==-1)break;
TUW_Text.put(getText(n,k),m_iaY[n],m_iaX[n]);
}
}
public static void setY(int n,int y)
{
m_iaY[n]=y;
}
public static unsafe void setString(int n,int i,sbyte* cp)
{
J_String str=null;
str=new J_String(cp);
TUW_Text.m_sa[getText(n,i)]=str;
}
public static void setString(int n,int i,J_String s)
{
TUW_Text.m_sa[getText(n,i)]=s;
}
public static void setString_ForRenewal(int n,int i,J_String s)
{
TUW_Text.m_sa[getText(n,i)]=s;
}
public static void setTextBC(int n,int i,int c)
{
TUW_Text.setBC(getText(n,i),c);
}
public static void setTextFC(int n,int i,int c)
{
TUW_Text.setFC(getText(n,i),c);
}
public static void setTextX(int n,int i,int x)
{
TUW_Text.setX(getText(n,i),x);
}
public static void swapTextColor(int n,int i)
{
TUW_Text.swapColor(getText(n,i));
}
}
