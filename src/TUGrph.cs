/// <summary>
/// Wraps a Graphics surface with helpers for polygons given as interleaved y,x pairs, for colors as
/// 0xRRGGBB ints, and for text with an optional shadow or background that wraps by an estimated
/// byte width. setFont must be called before any string drawing, because heights come from m_f.
/// </summary>
class TUGrph
{
public Graphics m_g;
public Graphics3D m_g3;
public DJFont m_f;
public int m_iAscent;
public TUGrph(TUGrph obj):base()
{
m_g=obj.m_g;
m_g3=obj.m_g3;
}
public TUGrph():base()
{
m_g3=new Graphics3D();
}
public void drawLineD(float x1,float y1,float x2,float y2,float d)
{
int[] ia;
ia=null;
ia=TUJLib.getPolygon_LineD(y1,x1,y2,x2,d);
fillPolygon(ia);
}
public void drawPolyline(int[] ia)
{
int k;
int count;
int[] xs;
int[] ys;
xs=null;
ys=null;
if(ia==null)return;
count=ia.Length/2;
ys=new int[count];
xs=new int[count];
for(k=0;k<count;k+=1)
{
// Even entries are y and odd entries are x, which is the reverse of the xs, ys order Graphics
// takes.
ys[k]=ia[k*2];
xs[k]=ia[k*2+1];
}
m_g.drawPolyline(xs,ys,count);
}
public void fillPolygon(int[] ia)
{
int k;
int count;
int[] xs;
int[] ys;
xs=null;
ys=null;
if(ia==null)return;
count=ia.Length/2;
ys=new int[count];
xs=new int[count];
for(k=0;k<count;k+=1)
{
ys[k]=ia[k*2];
xs[k]=ia[k*2+1];
}
m_g.fillPolygon(xs,ys,count);
}
public void drawStringEx(J_String str,int x,int y,int v,int w,int iFC,int iBC)
{
drawStringWithBack(str,x,y,v,w,iFC,iBC);
}
public void drawStringWithBack(J_String str,int x,int y,int v,int w,int iFC,int iBC)
{
int height;
height=m_f.getHeight();
if(iBC>=0x1000000)
{
int off;
// The shadow offset is height/16 but at least 1, so a 40-pixel font gives 2.
if(1>height/16){off=1;}
else{off=height/16;}
int shift;
shift=off;
setColor(iBC&16777215);
drawStringML(str,x+shift,y+m_iAscent+shift,v,w);
}
else if(iBC!=-1)
{
setColor(iBC);
// The width is estimated as half the font height per byte.
m_g.fillRect(x,y,height*str.getBytes().Length/2,height);
}
setColor(iFC);
drawStringML(str,x,y+m_iAscent,v,w);
}
public void drawStringML(J_String str,int x,int y,int v,int w)
{
int pos;
sbyte[] bytes=null;
bytes=str.getBytes();
J_String line=default;
int byteCount;
byteCount=bytes.Length;
if(v==0||byteCount*m_f.getHeight()/2<=v)
{
m_g.drawString(str,x,y);
return;
}
int perLine;
// Bytes per line come from the width limit v, so v=120 with a 24-pixel font gives 10; w is the
// height left, and drawing stops once less than one line remains.
perLine=v*2/m_f.getHeight();
pos=0;
while(pos<str.length())
{
int n;
n=getCountOfByte(str,pos,perLine);
str.substring(ref line,pos,pos+n);
m_g.drawString(line,x,y);
pos+=n;
y+=m_f.getHeight();
w-=m_f.getHeight();
if(w<m_f.getHeight())break;
}
}
public int getCountOfByte(J_String str,int sc,int nb)
{
int bytes;
int chars;
chars=0;
bytes=0;
while(sc<str.length()&&bytes<nb)
{
// A character at or above 256 counts as two bytes, and one that would end past nb is left out;
// with nb=10 and 9 bytes already used, it is not counted.
if(str.charAt(sc)>=256)
{
bytes+=1;
if(bytes==nb)
{
chars-=1;
}
}
sc+=1;
chars+=1;
bytes+=1;
}
return chars;
}
public void setColor(int c)
{
m_g.setColor(Graphics.getColorOfRGB(c>>16,c>>8&0xff,c&0xff));
}
public void setFont(DJFont f)
{
m_f=f;
m_g.setFont(f);
m_iAscent=0;
}
public void setPixel(int x,int y,int color)
{
setColor(color);
setPixel(x,y);
}
public void setPixel(int x,int y)
{
m_g.setPixel(x,y);
}
}
