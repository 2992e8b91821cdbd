class Sub {
static public  int m_iMY,m_iMX;//メッシュ
static public  int m_iMS;//メッシュの大きさ[m]
static public  int m_iBY,m_iBX,m_iBM;//ブロック
static public  sbyte[] m_sba;
static public  short[] m_swa;
static public  int[] m_sdwa;
static public  long[] m_la;
static public  int RND_type,RND_count;
public const int dDay=86400000;//1日[ms]
public const int dWeek=604800000;//7日間[ms]
static public  void create(sbyte[] sba,short[] swa,int[] sdwa,long[] la){
    m_sba	= sba;
    m_swa	= swa;
    m_sdwa	= sdwa;
    m_la	= la;
}
static public  int[] divisionMesh(int fz,int fy,int fx,int tz,int ty,int tx){
	int[] tia1=null;
		tia1=new int[3];
		tia1[0]=fz;
		tia1[1]=fy;
		tia1[2]=fx;
	int t0,t1,t2,t3,t4,t5,t6,t7,t8,t9,t10,t11,t12,t13,t14;
	int[] tia2;
	int t99=(tz-fz);
		t1=ty-fy;
		t0=tx-fx;
		t14=(int)FastMath.abs(t1);
		t13=(int)FastMath.abs(t0);
	int t98;
	int t97= TUJLib.getSign(t1);
		t98= TUJLib.getSign(t0);
		t10=fz;
		t6=fy;
		t5=fx;
	while(true){
		t3= t6+m_iMS*t97;
		t3=t3/m_iMS*m_iMS;
		t11=t3-fy;
		t12=(int)FastMath.abs(t11);
		t9=fx;
		if(t1!=0){
			t9+=t0*t11/t1;
		}
		t2= t5+m_iMS*t98;
		t2=t2/m_iMS*m_iMS;
		t8=t2-fx;
		t7=(int)FastMath.abs(t8);
		t4=fy;
		if(t0!=0){
			t4+=t1*t8/t0;
		}
		if( t14<=t12 && t13<=t7 ){
			tia2	= TUJLib.arrayadd(tia1,tz,ty,tx);
			break;
		}else if(t0==0 || t12*t13<t7*t14){
			t10=fz+t99*t11/t1;
			t6=t3;
			t5=t9;
		}else{
			t10=fz+t99*t8/t0;
			t6=t4;
			t5=t2;
		}
		tia1	= TUJLib.arrayadd(tia1,t10,t6,t5);
		if( t14<=t12 && t13<=t7 ){
			tia2=tia1;
			break;
		}
	}
	return tia2;
}
static public  long getBrakingDistance(int ac,int sp,int ts){
	long t1= (long)sp *(long)(sp / ac)/2L;
		t1-=(long)ts *(long)(ts / ac)/2L;
	return t1;
}
static public  void init(int my,int mx,int ms){
	m_iMY	= my;
	m_iMX	= mx;
	m_iMS	= ms;
	m_iBM	= 800/ms;
	m_iBY	= (my+m_iBM-1)/m_iBM;
	m_iBX	= (mx+m_iBM-1)/m_iBM;
}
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
	int[] tia2=TUJLib.arrayresize(tia1,n);
	return tia2;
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
	int[] tia2=tia1;
	return tia2;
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
	int t1	= (int)(m_la[0]/1000/60/10%(24*6));
	return t1;
}
static public  long getLength_um(int fy,int fx,int ty,int tx){
	long t2=(long)TUJLib.getLength_f(fy,fx,ty,tx)*1000*60*10/10*30;
	return t2;
}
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
static public  int[] getUseMeshLine(int fy,int fx,int ty,int tx){
	int t1;
	int[] tia1	= null;
		tia1=new int[0];
	int t2;
	int t3;
	t3	= ty-fy;
		t2=tx-fx;
	int t4;
	int t5;
	float f6;
	if(FastMath.abs(t3)>FastMath.abs(t2)){
		f6=FastMath.abs(t3);
	}else{
		f6=FastMath.abs(t2);
	}
	t4	= (int)f6;
		t5=-1;
		t1=-1;
	for(int t6=0;t6<t4;t6++){
		int t7	= (fy+t3*t6/t4)/m_iMS;
		int t8=(fx+t2*t6/t4)/m_iMS;
		if( t7<0 || t7>=m_iMY || t8<0 || t8>=m_iMX ){
			continue;
		}
		if( t5!=t7 || t1!=t8 ){
			tia1	= TUJLib.arrayadd(tia1,t7,t8);
			t5=t7;
			t1=t8;
		}
	}
	return tia1;
}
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
	int[] tia2=tia1;
	return tia2;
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
	int t3=(int)(pow_2_8(n/2)*f3);
	return t3;
}
static public  int RND_get(int n){
	if(RND_count<1 || RND_count>2047){
		RND_count%=2047;
		RND_type+=n;
	}
	if(RND_type<0 || RND_type>65535){
		RND_type%=65535;
	}
	RND_count++;
	int t1	= (1561650090-RND_type)/RND_count;
		RND_count+=n;
	int t2	= t1%n;
	return t2;
}
static public  int[] RND_getAry(int n){
	int[] tia2=null;
		tia2=new int[n];
	int t1;
	for(t1=0;t1<n;t1++){
		tia2[t1]=t1;
	}
	for(t1=0;t1<n;t1++){
		int t2=RND_get(n);
		int t3=tia2[t2];
		tia2[t2]=tia2[t1];
		tia2[t1]=t3;
	}
	int[] tia3=tia2;
	return tia3;
}
}
