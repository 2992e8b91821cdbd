/// <summary>
/// Keeps up to 1024 text entries in static parallel arrays and draws one at a time through the
/// shared m_tug, offset by an origin the caller passes. A slot is free while its foreground color
/// is -1, so init must run before add, and erasing means setting that value back.
/// </summary>
class TUW_Text
{
public static int[] m_iaY;
public static int[] m_iaX;
public static int[] m_iaW;
public static int[] m_iaV;
public static int[] m_iaFC;
public static int[] m_iaBC;
public static J_String[] m_sa;
public static TUGrph m_tug;
public static void init()
{
int k;
m_iaY=new int[1024];
m_iaX=new int[1024];
m_iaW=new int[1024];
m_iaV=new int[1024];
m_iaFC=new int[1024];
m_iaBC=new int[1024];
m_sa=new J_String[1024];
for(k=0;k<1024;k+=1)m_iaFC[k]=-1;
}
public static int add(int y,int x,int w,int v,int fc,int bc,J_String s)
{
int k;
for(k=0;k<1024&&m_iaFC[k]!=-1;k+=1);
if(k==1024){return -1;}
m_iaY[k]=y;
m_iaX[k]=x;
m_iaW[k]=w;
m_iaV[k]=v;
m_iaFC[k]=fc;
m_iaBC[k]=bc;
m_sa[k]=s;
return k;
}
public static void put(int n,int y,int x)
{
if(n<0){return;}
y+=m_iaY[n];
x+=m_iaX[n];
int height;
int off;
int baseY;
baseY=y+m_tug.m_iAscent;
height=m_tug.m_f.getHeight();
int width;
width=height*m_sa[n].getBytes().Length/2;
// Bit 0x2000000 in either color adds an underline; the background one sits at height-1 and the
// foreground one at height-2.
if(m_iaBC[n]!=-1&&(m_iaBC[n]&0x2000000)>0)
{
m_tug.setColor(m_iaBC[n]&16777215);
m_tug.m_g.drawLine(x+1,y+height-1,x+width,y+height-1);
}
if((m_iaFC[n]&0x2000000)>0)
{
m_tug.setColor(m_iaFC[n]&16777215);
m_tug.m_g.drawLine(x,y+height-2,x+width-1,y+height-2);
}
if(m_iaBC[n]!=-1)
{
m_tug.setColor(m_iaBC[n]&16777215);
// Bit 0x1000000 draws the text three times, offset by max(1, height/24), in the background color
// as a shadow instead of filling a box.
if((m_iaBC[n]&0x1000000)>0)
{
int step;
if(1>height/24){step=1;}
else{step=height/24;}
off=step;
m_tug.drawStringML(m_sa[n],x+off,baseY+off,m_iaV[n],m_iaW[n]);
m_tug.drawStringML(m_sa[n],x,baseY+off,m_iaV[n],m_iaW[n]);
m_tug.drawStringML(m_sa[n],x+off,baseY,m_iaV[n],m_iaW[n]);
}
else
{
m_tug.m_g.fillRect(x,y,width,height);
}
}
m_tug.setColor(m_iaFC[n]&16777215);
m_tug.drawStringML(m_sa[n],x,baseY,m_iaV[n],m_iaW[n]);
}
public static void setBC(int n,int c)
{
m_iaBC[n]=c;
}
public static void setFC(int n,int c)
{
m_iaFC[n]=c;
}
public static void setX(int n,int x)
{
m_iaX[n]=x;
}
public static void swapColor(int n)
{
int fc;
fc=m_iaFC[n];
// If the background was -1, the slot then reads as free.
m_iaFC[n]=m_iaBC[n];
m_iaBC[n]=fc;
}
}
