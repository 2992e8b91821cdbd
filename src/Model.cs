/// <summary>
/// Builds a Group of up to four Primitives from packed polygon data, where pol holds records of a
/// vertex count followed by that many x,y,z triples and lig holds one value per polygon. A polygon
/// with a negative lig while nor is nonzero goes into a per-face-normal primitive, and every other
/// polygon goes into a plain one, each split into triangles and quads. Colors and texture
/// coordinates are filled with the same filter, so entry dst in every array refers to the same
/// polygon.
/// </summary>
class Model
{
public Group m_gr;
public Primitive m_prTN;
public Primitive m_prQN;
public Primitive m_prTP;
public Primitive m_prQP;
public int[] m_clr;
public Model(int[] pol,int[] lig,byte nor,int[] coo,Texture tex):base()
{
int[] counts;
counts=null;
counts=addPrimitive(pol,lig,nor,0x3110);
m_gr=new Group();
if(counts[0]!=0)
{
setTextureCoord(m_prTN,pol,lig,nor,coo,3,0);
m_prTN.setTexture(tex);
m_gr.addElement(m_prTN);
}
if(counts[1]!=0)
{
setTextureCoord(m_prQN,pol,lig,nor,coo,4,0);
m_prQN.setTexture(tex);
m_gr.addElement(m_prQN);
}
if(counts[2]!=0)
{
setTextureCoord(m_prTP,pol,lig,nor,coo,3,1);
m_prTP.setTexture(tex);
m_gr.addElement(m_prTP);
}
if(counts[3]!=0)
{
setTextureCoord(m_prQP,pol,lig,nor,coo,4,1);
m_prQP.setTexture(tex);
m_gr.addElement(m_prQP);
}
}
public Model(int[] pol,int[] lig,byte nor,int[] col):base()
{
int[] counts;
counts=null;
counts=addPrimitive(pol,lig,nor,Primitive.COLOR_PER_FACE);
m_gr=new Group();
if(counts[0]!=0)
{
setColor(m_prTN,pol,lig,nor,col,3,0);
m_gr.addElement(m_prTN);
}
if(counts[1]!=0)
{
setColor(m_prQN,pol,lig,nor,col,4,0);
m_gr.addElement(m_prQN);
}
if(counts[2]!=0)
{
setColor(m_prTP,pol,lig,nor,col,3,1);
m_gr.addElement(m_prTP);
}
if(counts[3]!=0)
{
setColor(m_prQP,pol,lig,nor,col,4,1);
m_gr.addElement(m_prQP);
}
}
public Model():base()
{
}
/// <summary>
/// Counts are indexed 0 and 1 for plain triangles and quads, and 2 and 3 for per-face ones; a
/// primitive field stays null when its count is 0.
/// </summary>
public int[] addPrimitive(int[] pol,int[] lig,byte nor,int param)
{
int[] counts;
counts=null;
counts=countPrimitive(pol,lig,nor);
if(counts[0]!=0)
{
m_prTN=createPrimitive(pol,lig,nor,Primitive.PRIMITIVE_TRIANGLES,param,counts[0]);
}
if(counts[1]!=0)
{
m_prQN=createPrimitive(pol,lig,nor,Primitive.PRIMITIVE_QUADS,param,counts[1]);
}
if(counts[2]!=0)
{
m_prTP=createPrimitive(pol,lig,nor,Primitive.PRIMITIVE_TRIANGLES,param|Primitive.NORMAL_PER_FACE,counts[2]);
}
if(counts[3]!=0)
{
m_prQP=createPrimitive(pol,lig,nor,Primitive.PRIMITIVE_QUADS,param|Primitive.NORMAL_PER_FACE,counts[3]);
}
return counts;
}
public static int[] countPrimitive(int[] pol,int[] lig,byte nor)
{
int[] counts;
counts=null;
counts=new int[4];
int pos;
pos=0;
int poly;
poly=0;
// Each record spans count*3+1 ints, so for a triangle followed by a quad, pos goes 0, 10, 23; any
// count other than 3 is tallied as a quad.
for(;pos<pol.Length;pos+=pol[pos]*3+1,poly+=1)
{
if(pol[pos]==3)
{
if(lig[poly]<0&&nor!=0){counts[2]+=1;}
else{counts[0]+=1;}
}
else if(lig[poly]<0&&nor!=0){counts[3]+=1;}
else{counts[1]+=1;}
}
return counts;
}
public static Primitive createPrimitive(int[] pol,int[] lig,byte nor,int type,int param,int n)
{
int vertexCount;
Primitive p=null;
int dst;
int poly;
int[] vertices=null;
p=new Primitive(type,param,n);
vertexCount=3;
// Uses 4 vertices per polygon when type has bit value 4 set, and 3 otherwise.
if((type&4)>0){vertexCount=4;}
vertices=p.getVertexArray();
int pos;
pos=0;
poly=0;
dst=0;
for(;pos<pol.Length;pos+=pol[pos]*3+1,poly+=1)
{
if(pol[pos]!=vertexCount)continue;
// Keeps only polygons whose normal kind matches param, in source order, which is the order
// setColor and setTextureCoord also follow.
if(lig[poly]<0&&nor!=0)
{if((param&Primitive.NORMAL_PER_FACE)==0)continue;}
else
{if((param&Primitive.NORMAL_PER_FACE)!=0)continue;}
int j;
for(j=0;j<vertexCount*3;j+=1)vertices[j+dst*vertexCount*3]=pol[pos+1+j];
dst+=1;
}
if(nor!=0&&(param&Primitive.NORMAL_PER_FACE)!=0)
{createNormalArray(p);}
return p;
}
public static Vector3D createNormalArray(int[] ia,int idx)
{
Vector3D v0=null;
Vector3D v1=null;
// The edges run from the first vertex to the second and to the third; for (0,0,0),(1,0,0),(0,1,0)
// the cross product is (0,0,1).
v0=new Vector3D((float)(ia[idx+3]-ia[idx]),(float)(ia[idx+4]-ia[idx+1]),(float)(ia[idx+5]-ia[idx+2]));
v1=new Vector3D((float)(ia[idx+6]-ia[idx]),(float)(ia[idx+7]-ia[idx+1]),(float)(ia[idx+8]-ia[idx+2]));
v0.cross(v1);
return v0;
}
public static void createNormalArray(Primitive pri)
{
int poly;
int stride;
int[] normals=null;
Vector3D v=null;
stride=9;
// Only the first three vertices of a quad feed its face normal.
if(pri.getPrimitiveType()==Primitive.PRIMITIVE_QUADS)stride=12;
normals=pri.getNormalArray();
for(poly=0;poly<pri.size();poly+=1)
{
v=createNormalArray(pri.getVertexArray(),poly*stride);
// Each component is multiplied by 4096 and truncated before Primitive.normalize, so (0,0,0.5) is
// first stored as (0,0,2048).
normals[poly*3]=(int)(v.getX()*4096.0D);
normals[poly*3+1]=(int)(v.getY()*4096.0D);
normals[poly*3+2]=(int)(v.getZ()*4096.0D);
Primitive.normalize(normals,poly*3);
}
}
public void setColor(int[] ia)
{
m_clr=ia;
}
public static void setColor(Primitive pri,int[] pol,int[] lig,byte nor,int[] col,int ptp,byte pno)
{
int pos;
int poly;
int dst;
int count;
int[] colors=null;
colors=pri.getColorArray();
count=0;
dst=0;
pos=0;
poly=0;
// pos steps over the count and then count*3 coordinates, the same record size that countPrimitive
// uses; col is read by source polygon index poly, not by dst.
for(;pos<pol.Length;pos+=count*3,poly+=1)
{
count=pol[pos];
pos+=1;
if(count!=ptp)continue;
if(lig[poly]<0&&nor!=0)
{if(pno==0)continue;}
else
{if(pno!=0)continue;}
colors[dst]=col[poly];
dst+=1;
}
}
public static void setTextureCoord(Primitive pri,int[] pol,int[] lig,byte nor,int[] coo,int ptp,byte pno)
{
int pos;
int j;
int dst;
int count;
int coord;
int poly;
int[] coords=null;
coords=pri.getTextureCoordArray();
count=0;
dst=0;
pos=0;
poly=0;
coord=0;
// coord advances count*2 for every polygon, matched or not, so coo needs two values per vertex of
// all polygons; after a triangle, a quad's coordinates start at 6.
for(;pos<pol.Length;pos+=count*3,poly+=1,coord+=count*2)
{
count=pol[pos];
pos+=1;
if(count!=ptp)continue;
if(lig[poly]<0&&nor!=0)
{if(pno==0)continue;}
else
{if(pno!=0)continue;}
for(j=0;j<count*2;j+=1){coords[dst*ptp*2+j]=coo[coord+j];}
dst+=1;
}
}
/// <summary>
/// Treats n as one index across m_prTP, m_prQP, m_prTN and m_prQN in that order; when m_prQP
/// exists, every n past m_prTP is written there and the plain primitives are not reached.
/// </summary>
public void useColor(int n,int c)
{
if(m_prTP!=null)
{
int size;
size=m_prTP.size();
if(n>=size)
{
n-=size;
}
else
{
m_prTP.getColorArray()[n]=c;
return;
}
}
if(m_prQP!=null)
{
m_prQP.getColorArray()[n]=c;
return;
}
if(m_prTN!=null){if(n<m_prTN.size()){m_prTN.getColorArray()[n]=c;return;}n-=m_prTN.size();}
if(m_prQN!=null){m_prQN.getColorArray()[n]=c;}
}
public void useColor(int d)
{
int k;
// m_clr holds (color, flag) pairs, and only pairs with a negative flag are applied, to polygon
// k/2; with {0xff0000,-1,0x00ff00,0}, only polygon 0 changes.
for(k=0;k<m_clr.Length;k+=2)
{
int flag;
int color;
color=m_clr[k];
flag=m_clr[k+1];
if(flag<0)
{
useColor(k/2,color);
}
}
}
}
