/// <summary>
/// Static mesh-grid helpers that share their state through fields: init must run before the mesh
/// functions, which divide by m_iMS and clip to m_iMY and m_iMX. Mesh lists are flat int arrays of
/// (y,x) pairs, joined with TUJLib.arrayadd and deduplicated with eraseRepeat2.
/// </summary>
class Sub {
static public  int m_iMY,m_iMX;//メッシュ
static public  int m_iMS;//メッシュの大きさ[m]
static public  int m_iBY,m_iBX,m_iBM;//ブロック
static public  sbyte[] m_sba;
static public  short[] m_swa;
static public  int[] m_sdwa;
static public  long[] m_la;
static public  int RND_seed,RND_count;
public const int dDay=86400000;//1日[ms]
public const int dWeek=604800000;//7日間[ms]
static public  void create(sbyte[] sba,short[] swa,int[] sdwa,long[] la){
    m_sba	= sba;
    m_swa	= swa;
    m_sdwa	= sdwa;
    m_la	= la;
}
/// <summary>
/// Cuts the segment at each mesh boundary it crosses and returns flat (z,y,x) triples from the
/// start point to the end point. Each pass finds the next y and x grid lines, picks the nearer one
/// by comparing ady*avx with adx*avy, and interpolates the other coordinates.
/// </summary>
static public  int[] divisionMesh(int fz,int fy,int fx,int tz,int ty,int tx){
	int[] tia1=null;
		tia1=new int[3];
		tia1[0]=fz;
		tia1[1]=fy;
		tia1[2]=fx;
	int vx,vy,gx,gy,gxy,cx,cy,adx,dx,gyx,cz,dy,ady,avx,avy;
	int[] tia2;
	int vz=(tz-fz);
		vy=ty-fy;
		vx=tx-fx;
		avy=(int)FastMath.abs(vy);
		avx=(int)FastMath.abs(vx);
	int sx;
	int sy= TUJLib.getSign(vy);
		sx= TUJLib.getSign(vx);
		cz=fz;
		cy=fy;
		cx=fx;
	while(true){
		gy= cy+m_iMS*sy;
		gy=gy/m_iMS*m_iMS;
		dy=gy-fy;
		ady=(int)FastMath.abs(dy);
		gyx=fx;
		if(vy!=0){
			gyx+=vx*dy/vy;
		}
		gx= cx+m_iMS*sx;
		gx=gx/m_iMS*m_iMS;
		dx=gx-fx;
		adx=(int)FastMath.abs(dx);
		gxy=fy;
		if(vx!=0){
			gxy+=vy*dx/vx;
		}
		// With m_iMS=100 and a segment from (0,0,0) to (0,150,50), 5000<15000 picks the y line and
		// adds (0,100,33); on the next pass both spans are covered, so (0,150,50) ends the list.
		if( avy<=ady && avx<=adx ){
			tia2	= TUJLib.arrayadd(tia1,tz,ty,tx);
			break;
		}else if(vx==0 || ady*avx<adx*avy){
			cz=fz+vz*dy/vy;
			cy=gy;
			cx=gyx;
		}else{
			cz=fz+vz*dx/vx;
			cy=gxy;
			cx=gx;
		}
		tia1	= TUJLib.arrayadd(tia1,cz,cy,cx);
		if( avy<=ady && avx<=adx ){
			tia2=tia1;
			break;
		}
	}
	return tia2;
}
static public  long getBrakingDistance(int ac,int sp,int ts){
	// sp/ac and ts/ac are integer divisions made before multiplying: ac=3, sp=10, ts=4 gives
	// 10*3/2-4*1/2 = 15-2 = 13.
	long t1= (long)sp *(long)(sp / ac)/2L;
		t1-=(long)ts *(long)(ts / ac)/2L;
	return t1;
}
static public  void init(int my,int mx,int ms){
	m_iMY	= my;
	m_iMX	= mx;
	m_iMS	= ms;
	// Block side is 800/ms meshes and block counts round up: my=10, ms=100 gives m_iBM=8 and
	// m_iBY=2. With ms above 800, m_iBM is 0 and the next two divisions throw.
	m_iBM	= 800/ms;
	m_iBY	= (my+m_iBM-1)/m_iBM;
	m_iBX	= (mx+m_iBM-1)/m_iBM;
}
/// <summary>
/// A point on a mesh corner lies in up to four meshes, on a horizontal grid line in up to two, and
/// otherwise in one or two; out-of-grid neighbours are skipped and the 8-slot buffer is trimmed to
/// n.
/// </summary>
static public  int[] getAllMesh_RYX(int y,int x){
	int n=0;
	int[] tia1=null;
		tia1=new int[4*2];
	n=0;
	int t1=y/m_iMS;
	int t2	= x/m_iMS;
	if(y%m_iMS==0 && x%m_iMS==0){
		if(t1>0 && t2>0){
			tia1[n]=t1-1;
			n++;
			tia1[n]=t2-1;
			n++;
		}
		if(t1<m_iMY && t2>0){
			tia1[n]=t1;
			n++;
			tia1[n]=t2-1;
			n++;
		}
		if(t1>0 && t2<m_iMX){
			tia1[n]=t1-1;
			n++;
			tia1[n]=t2;
			n++;
		}
		if(t1<m_iMY && t2<m_iMX){
			tia1[n]=t1;
			n++;
			tia1[n]=t2;
			n++;
		}
	}else if(y%m_iMS==0){
		if(t1>0){
			tia1[n]=t1-1;
			n++;
			tia1[n]=t2;
			n++;
		}
		if(t1<m_iMY){
			tia1[n]=t1;
			n++;
			tia1[n]=t2;
			n++;
		}
	}else{
		if(t2>0 && x%m_iMS==0){
			tia1[n]=t1;
			n++;
			tia1[n]=t2-1;
			n++;
		}
		if(t2<m_iMX){
			tia1[n]=t1;
			n++;
			tia1[n]=t2;
			n++;
		}
	}
	return TUJLib.arrayresize(tia1,n);
}
static public  int[] extendMesh9(int my,int mx){
	int[] tia1=null;
	
	tia1=null;
	tia1=TUJLib.arrayadd(tia1,my,mx);
	if(my>0 && mx>0){
		tia1=TUJLib.arrayadd(tia1,my-1,mx-1);
	}
	if(my>0){
		tia1=TUJLib.arrayadd(tia1,my-1,mx);
	}
	if(my>0 && mx<m_iMX-1){
		tia1=TUJLib.arrayadd(tia1,my-1,mx+1);
	}
	if(mx>0){
		tia1=TUJLib.arrayadd(tia1,my,mx-1);
	}
	if(mx<m_iMX-1){
		tia1=TUJLib.arrayadd(tia1,my,mx+1);
	}
	if(my<m_iMY-1 && mx>0){
		tia1=TUJLib.arrayadd(tia1,my+1,mx-1);
	}
	if(my<m_iMY-1){
		tia1=TUJLib.arrayadd(tia1,my+1,mx);
	}
	if(my<m_iMY-1 && mx<m_iMX-1){
		tia1=TUJLib.arrayadd(tia1,my+1,mx+1);
	}
	return tia1;
}
static public  int[] extendMesh9(int[] a){
	int t1;
	int[] t2=null;
	int[] tia3;
	t2=null;
	t1=0;
	while(t1<a.Length){
		t2=TUJLib.arrayadd(t2,extendMesh9(a[t1],a[t1+1]));
		t1+=2;
	}
	tia3	= TUJLib.eraseRepeat2(t2);
	return tia3;
}
static public  int getDiaIndex(){
	// Ten-minute slot of the day, 0..143 for non-negative m_la[0]: 3,600,000 gives 6.
	return (int)(m_la[0]/1000/60/10%(24*6));
}
static public  long getLength_um(int fy,int fx,int ty,int tx){
	return (long)TUJLib.getLength_f(fy,fx,ty,tx)*1000*60*10/10*30;
}
/// <summary>
/// A point gives the four meshes around it. A segment is extended by len at each end, outlined by
/// getPolygon_LineD as four corners, and the meshes crossed by the outline's edges are
/// deduplicated.
/// </summary>
static public  int[] getUseMeshRail(int fy,int fx,int ty,int tx,int len){
	int[] tia1=null;
	int[] tia2=null;
	int[] tia3=null;
	tia2=null;
	tia1=null;
	if(fy==ty && fx==tx){
		tia1=TUJLib.arrayadd(tia1,fy/m_iMS,fx/m_iMS);
		tia1=TUJLib.arrayadd(tia1,fy/m_iMS,(fx-1)/m_iMS);
		tia1=TUJLib.arrayadd(tia1, (fy-1)/m_iMS, fx /m_iMS);
		tia1=TUJLib.arrayadd(tia1,(fy-1)/m_iMS,(fx-1)/m_iMS);
		tia3	= TUJLib.eraseRepeat2(tia1);
	}else{
		int t3;
		int t1	= ty-fy;
		t3=tx-fx;
		tia3=TUJLib.getVector_Len(t1,t3,len);
		fy-=tia3[0];
		fx-=tia3[1];
		ty+=tia3[0];
		tx+=tia3[1];
		tia2	= TUJLib.getPolygon_LineD(fy,fx,ty,tx,len+19);
		tia1	= getUseMeshLine(tia2[0],tia2[1],tia2[2],tia2[3]);
		tia1	= TUJLib.arrayadd(tia1,getUseMeshLine(tia2[2],tia2[3],tia2[4],tia2[5]));
		tia1	= TUJLib.arrayadd(tia1,getUseMeshLine(tia2[4],tia2[5],tia2[6],tia2[7]));
		tia1	= TUJLib.arrayadd(tia1,getUseMeshLine(tia2[6],tia2[7],tia2[0],tia2[1]));
		tia3	= TUJLib.eraseRepeat2(tia1);
	}
	return tia3;
	
}
/// <summary>
/// Samples max(|vy|,|vx|) integer steps from the start, end point excluded, and appends a mesh only
/// when it differs from the last in-grid one; a zero-length segment returns an empty array.
/// </summary>
static public  int[] getUseMeshLine(int fy,int fx,int ty,int tx){
	int lmx;
	int[] tia1	= null;
		tia1=new int[0];
	int vx;
	int vy;
	vy	= ty-fy;
		vx=tx-fx;
	int cnt;
	int lmy;
	float fl;
	if(FastMath.abs(vy)>FastMath.abs(vx)){
		fl=FastMath.abs(vy);
	}else{
		fl=FastMath.abs(vx);
	}
	cnt	= (int)fl;
		lmy=-1;
		lmx=-1;
	for(int i=0;i<cnt;i++){
		int my	= (fy+vy*i/cnt)/m_iMS;
		int mx=(fx+vx*i/cnt)/m_iMS;
		if( my<0 || my>=m_iMY || mx<0 || mx>=m_iMX ){
			continue;
		}
		if( lmy!=my || lmx!=mx ){
			tia1	= TUJLib.arrayadd(tia1,my,mx);
			lmy=my;
			lmx=mx;
		}
	}
	return tia1;
}
/// <summary>
/// Falls linearly as m grows and is 0 once m exceeds l*12: v=1200, l=5, m=30 gives 1200-36000/60 =
/// 600.
/// </summary>
static public  int getAssets(int v,int l,int m){
	int t1;
	if(l*12<m){
		t1=0;
	}else{
		t1 =v-v*m/(l*12);
	}
	return t1;
}
static public  int getVY4(int d4){
	int t1;
	if(d4==1){
		t1=+1;
	}else if(d4==3){
		t1=-1;
	}else{
		t1=0;
	}
	return t1;
}
static public  int getVX4(int d4){
	int t1;
	if(d4==0){
		t1=+1;
	}else if(d4==2){
		t1=-1;
	}else{
		t1=0;
	}
	return t1;
}
static public  int getVY360(int d){
	int t1;
	if(d==90){
		t1=+1;
	}else if(d==270){
		t1=-1;
	}else{
		t1=0;
	}
	return t1;
}
static public  int getVX360(int d){
	int t1;
	if(d==0){
		t1=+1;
	}else if(d==180){
		t1=-1;
	}else{
		t1=0;
	}
	return t1;
}
/// <summary>
/// Starts with the mesh holding (y,x), adds the upper and left meshes when y or x sits on a grid
/// line, and adds the diagonal one when both were added (length 6); upper bounds aren't checked.
/// </summary>
static public  int[] RtoM(int y,int x){
	int[] tia1=null;
		tia1=new int[0];
	int t1;
	int t2=y/m_iMS;;
	t1=x/m_iMS;
	tia1=TUJLib.arrayadd(tia1,t2,t1);
	if(t2*m_iMS==y && t2>0){
		tia1=TUJLib.arrayadd(tia1,t2-1,t1);
	}
	if(t1*m_iMS==x && t1>0){
		tia1=TUJLib.arrayadd(tia1,t2,t1-1);
	}
	if(tia1.Length==6){
		tia1=TUJLib.arrayadd(tia1,t2-1,t1-1);
	}
	return tia1;
}
static public  int toDark(int c,float r){
	int t1,t2,t3;
	int t4	= c>>16;
		t3=c>>8&0x00FF;
		t1=c&0x00FF;
	int t5	= (int)(t4*r)<<16;
		t5+=(int)(t3*r)<<8;
		t5+=(int)(t1*r);
	return t5;
}
static public  int pow_2(int n){
	int t2=1;
	while(true){
		n--;
		if(n<0){
			break;
		}
		t2*=2;
	}
	return t2;
}

/// <summary>
/// n=10 gives pow_2(1)*256 = 512, then remainder 2 selects 44/37, so 512*44/37 = 608 in integer
/// arithmetic.
/// </summary>
static public  int pow_2_8(int n){
	int t2	= pow_2(n/8)*256;
	int t1	= n%8;
	int t3;
	if(t1==1){
		t3=t2*253/232;
	}else if(t1==2){
		t3=t2*44/37;
	}else if(t1==3){
		t3=t2*83/64;
	}else if(t1==4){
		t3=t2*239/169;
	}else if(t1==5){
		t3=t2*128/83;
	}else if(t1==6){
		t3=t2*37/22;
	}else if(t1==7){
		t3=t2*255/139;
	}else{
		t3=t2;
	}
	return t3;
}
static public  int pow_2_16(int n){
	float f3	= 1;
	if((n&0x0001)!=0){
		f3=1.04427375122f;
	}
	return (int)(pow_2_8(n/2)*f3);
}
/// <summary>
/// Shared state makes each result depend on earlier calls: the counter is reduced modulo 2047 and n
/// is added to the seed when the counter leaves 1..2047, then a fixed constant minus the seed,
/// divided by the counter, is taken modulo n; n=0 throws.
/// </summary>
static public  int RND_get(int n){
	if(RND_count<1 || RND_count>2047){
		RND_count%=2047;
		RND_seed+=n;
	}
	if(RND_seed<0 || RND_seed>65535){
		RND_seed%=65535;
	}
	RND_count++;
	int t1	= (1561650090-RND_seed)/RND_count;
		RND_count+=n;
	return t1%n;
}
static public  int[] RND_getAry(int n){
	int[] tia2=null;
		tia2=new int[n];
	int t1;
	for(t1=0;t1<n;t1++){
		tia2[t1]=t1;
	}
	// Swaps only exchange values, so the result stays a permutation of 0..n-1.
	for(t1=0;t1<n;t1++){
		int t2=RND_get(n);
		int t3=tia2[t2];
		tia2[t2]=tia2[t1];
		tia2[t1]=t3;
	}
	return tia2;
}
}
