/// <summary>
/// Keeps a table of built track segments as parallel static arrays, with one slot per segment
/// holding its form, rail, start and end Z/Y/X, a yard-or-home type and an m_gym month. A slot
/// whose m_fo is -1 is free: isValid rejects it, add reuses the lowest such slot before growing
/// every array by one through resize, and remove or removeAll free slots by writing -1. Lookups
/// scan every slot linearly, matching points either on a segment's Y/X line or exactly at its
/// endpoints. getFI and getRZYX decode an int whose low 14 bits hold a slot and whose 0x4000 bit
/// selects the end point.
/// </summary>
class FoBuild {
	public static sbyte[] m_typ ; // [] 0:車庫 1:ホーム

	public static short[] m_fo  ;// フォーム[]
	public static short[] m_ri  ;// レール[]
	public static short[] m_fz  ;// 起点Z[]
	public static int[] m_fy  ;// 起点Y[]
	public static int[] m_fx  ;// 起点X[]
	public static short[] m_tz  ;// 終点Z[]
	public static int[] m_ty  ;// 終点Y[]
	public static int[] m_tx  ;// 終点X[]
	public static short[] m_gym  ;// 工YM[]

	/// <summary>
	/// Nonzero entries pick which m_bDL flags the parameterless clearDL resets; it is reallocated
	/// zero-filled by init_ary.
	/// </summary>
	public static uint[] m_uiDL ;

	/// <summary>
	/// Per-slot flag reset by clearDL(n); remove(n) clears it, removeAll does not.
	/// </summary>
	public static byte[] m_bDL;

	/// <summary>
	/// Returns the slot used, or -1 when a valid segment already has the same rail and the same
	/// start and end Y/X; Z is not compared. A nonzero yard stores type 0, zero stores type 1.
	/// </summary>
	public static int add(byte yard, int fo,int ri, int fz,int fy,int fx, int tz,int ty,int tx,int gym){
		int ai;
		int ret;

		// Leaves ai at the first free slot, or at size() when all slots are in use.
		for(ai=0;ai<size();ai++){
			if(isValid(ai)!=0){
				continue;
			}
			break;
		}

		for(int fb=0;fb<size();fb++){
			if(isValid(fb)!=0){
					if(m_ri[fb]==ri && m_fy[fb]==fy && m_fx[fb]==fx && m_ty[fb]==ty && m_tx[fb]==tx	){
						ret=-1;
						return ret;
					}
			}
		}

		// Grows by exactly one slot; resize gives the new m_fo entry the -1 free marker.
		if (ai==size()){
			resize(ai+1);				// 配列再定義
		}

		if(yard!=0){
			m_typ[ai]=0;
		}else{
			m_typ[ai]=1;
		}

		m_fo[ai]=(short)fo;
		m_ri[ai]=(short)ri;
		m_fz[ai]=(short)fz;
		m_fy[ai]=fy;
		m_fx[ai]=fx;
		m_tz[ai]=(short)tz;
		m_ty[ai]=ty;
		m_tx[ai]=tx;
		m_gym[ai]=(short)gym;
		ret=ai;

		return ret;
	}
	public static void clearDL(int n) {
		m_bDL [n] = TUJConst.FALSE;
	}

		/// <summary>
		/// Walks m_uiDL from the top down and clears m_bDL only where m_uiDL is nonzero; does
		/// nothing before m_uiDL exists.
		/// </summary>
		public static void clearDL(){
			if(m_uiDL == null){
				return;
			}
			for (int j = m_uiDL.Length - 1; j >= 0; j--) {
				if (m_uiDL[j] != 0) {
					clearDL (j);
				}
			}
		}

		/// <summary>
		/// Must run after the table has its final size: it clears flags in the old arrays first,
		/// then replaces both with zeroed arrays of size().
		/// </summary>
		public static void init_ary(){
			clearDL ();
			m_uiDL = new uint[size()];
			m_bDL = new byte[size()];
		}

		/// <summary>
		/// Ascending indices of valid segments whose Y/X line contains the point; Z is ignored.
		/// </summary>
		public static int[] getAll_RYX(int y,int x){
			int[] a_fb=null;

			a_fb=new int[0];
			for(int fb=0;fb<size();fb++){
				if(isValid(fb)==0){
					continue;
				}
				if (isPointOnLine (fb,y,x)!=0) {
					a_fb=TUJLib.arrayadd (a_fb,fb);
				}
			}
			return a_fb;
		}

		public static float getCZ(int n){
			float z=((m_fz[n]+(float)m_tz[n])/2);
			return z;
		}
		/// <summary>
		/// The sum is taken in double before halving.
		/// </summary>
		public static float getCY(int n){
			return (float)(((double)(float)m_fy[n]+(float)m_ty[n])/2);
		}
		public static float getCX(int n){
			return (float)(((double)(float)m_fx[n]+(float)m_tx[n])/2);
		}

		/// <summary>
		/// Same filter as searchFoBuild_Form plus a validity check, but scans downward and returns
		/// an empty array, not null, when nothing matches.
		/// </summary>
		public static int[] getAll_Form(int fo){
			int[] fb_list=null;

			fb_list=new int[0];
			for(int i=size()-1;i>=0;i--){
				if(isValid(i)!=0 && m_fo[i]==fo){
					fb_list=TUJLib.arrayadd (fb_list,i);
				}
			}
			return fb_list;
		}

		/// <summary>
		/// Earliest m_gym among valid segments of the form, or int.MaxValue when the form has none.
		/// </summary>
		public static int getGYM_fi(int fi){
			int ym=int.MaxValue;
			for(int fb=0;fb<size();fb++){
				if(isValid(fb)!=0 && m_fo[fb]==fi && m_gym[fb]<ym){
					ym=m_gym[fb];
				}
			}
			return ym;
		}

		/// <summary>
		/// A yard segment costs its length; a home segment costs 100 times its length.
		/// </summary>
		public static int getCost(int n){
			int price;
			if(m_typ[n]==0){
				price=getLength (n);
			}else{
				price=getLength (n)*100;
			}
			return price;
		}

		/// <summary>
		/// Negative values pass through unchanged; otherwise the low 14 bits pick the slot, so the
		/// 0x4000 end flag is ignored.
		/// </summary>
		public static int getFI(int nb){
			int fi;
			if(nb<0){
				fi=nb;
				return fi;
			}
			fi=m_fo[nb&0x3FFF];
			return fi;
		}
		public static int getPassageMonth(int n,int ym){
			return ym-m_gym[n];
		}
		public static int getRI(int n){
			return m_ri[n];
		}
		/// <summary>
		/// Empty array for a negative argument; otherwise Z, Y, X of the start point, or of the end
		/// point when bit 0x4000 is set.
		/// </summary>
		public static int[] getRZYX(int nb){
			int[] RZYX=null;
			if(nb<0){
				RZYX=new int[0];
				return RZYX;
			}
			RZYX=new int[]{0,0,0};


			int fb=nb&0x3FFF;
			bool bEnd = (nb&0x4000)!=0;
			if(bEnd){
				RZYX[0]=m_tz[fb];
				RZYX[1]=m_ty[fb];
				RZYX[2]=m_tx[fb];
			}else{
				RZYX[0]=m_fz[fb];
				RZYX[1]=m_fy[fb];
				RZYX[2]=m_fx[fb];
			}
			return RZYX;
		}
		public static int getValue(int n,int ym){
			int passageM=getPassageMonth (n,ym);
			int cost=getCost (n);
			return Sub.getAssets(cost,40,passageM);
		}

		/// <summary>
		/// Sums getValue over every slot whose m_fo equals fi, at month ym.
		/// </summary>
		public static int getValue_fi(int fi,int ym){
			int value=0;
			for(int fb=0;fb<size();fb++){
				if(m_fo[fb]==fi){
					value+=getValue (fb,ym);
				}
			}
			return value;
		}

		public static int[] getPosRZYX(int n, int l){
			return TUJLib.addVector (getStartZYX (n),getVectorZYX (n),l);
		}
		/// <summary>
		/// Returns -1 for an invalid slot, 1 when the point is the start, 2 when it is the end, and
		/// 0 otherwise; the start is tested first, so a zero-length segment reports 1.
		/// </summary>
		public static int getPosRZYX(int n,int z,int y,int x){
			if(isValid(n)==0){
				return -1;
			}
			if (m_fz[n]==z && m_fy[n]==y && m_fx[n]==x) {
				return 1;
			}else if (m_tz[n]==z && m_ty[n]==y && m_tx[n]==x) {
				return 2;
			}

			return 0;
		}
		public static int[] getStartZYX(int n){
			int gz,gy,gx;
			if(isValid(n)==0){
				return null;
			}
			gz = m_fz [n];
			gy = m_fy [n];
			gx = m_fx [n];

			return new int[]{gz,gy,gx};
		}

		public static int[] getVectorZYX(int n){
			int rz,ry,rx;
			if(isValid(n)==0){
				return null;
			}
			rz = getVectorZ(n);
			ry = getVectorY(n);
			rx = getVectorX(n);

			return new int[]{rz,ry,rx};
		}
		public static int getVectorZ(int n){
			int rz;
			rz = m_tz [n] - m_fz [n];
			return rz;
		}
		public static int getVectorY(int n){
			int ry;
			ry = m_ty [n] - m_fy [n];
			return ry;
		}
	public static int getVectorX(int n){
			int rx;
			rx = m_tx [n] - m_fx [n];
			return rx;
	}


	/// <summary>
	/// Exact endpoint matches including Z; the list stays null, not empty, when no slot matches.
	/// </summary>
	public static int[] getAll_RZYX(int z,int y,int x){
		int[] list_RZYX=null;

		list_RZYX=null;
		for(int n=0;n<size();n++){
			if(getPosRZYX(n,z,y,x)>0){
				list_RZYX=TUJLib.arrayadd (list_RZYX,n);
			}
		}

		return list_RZYX;
	}


	/// <summary>
	/// For each valid segment whose Y/X line crosses the query segment, the crossing point is
	/// work_cross[1]/work_cross[0], work_cross[2]/work_cross[0]; the segment's interpolated Z there
	/// must lie within lo..hi inclusive. i_cross is sized to size(), so it cannot overflow before
	/// being trimmed to index.
	/// </summary>
	public static int[] getAll_Cross(int fy,int fx,int ty,int tx,int lo,int hi){
		int[] cross;
		long[] work_cross;
		int[] i_cross;
		int z;
		int i;
		int index;

		cross=null;
		i_cross=new int[size ()];
		index=0;

		for(i=0;i<size();i++){
			if(isValid(i)==0){
				continue;
			}
			work_cross=TUJLib.getCrossOfSegment (
				fy,fx,ty,tx,
				m_fy[i],m_fx[i],m_ty[i],m_tx[i]
				);
			if(work_cross!=null){
				z=getZ (i,(int)(work_cross[1]/work_cross[0]),(int)(work_cross[2]/work_cross[0]));
				if(lo<=z && z<=hi){
					i_cross[index]=i;
					index++;
				}
			}
		}
		return TUJLib.arrayresize (i_cross, index);
	}
	/// <summary>
	/// Tests the four rectangle edges in turn: left, top, right, bottom. A segment crossing two
	/// edges is listed once per edge.
	/// </summary>
	public static int[] getAll_Region(int fy,int fx,int ty,int tx,int lo,int hi){
		int[] ret_v=null;

		ret_v=getAll_Cross(fy,fx,ty,fx,lo,hi);
		ret_v=TUJLib.arrayadd(ret_v,getAll_Cross(fy,fx,fy,tx,lo,hi));
		ret_v=TUJLib.arrayadd(ret_v,getAll_Cross(fy,tx,ty,tx,lo,hi));
		ret_v=TUJLib.arrayadd(ret_v,getAll_Cross(ty,fx,ty,tx,lo,hi));

		return ret_v;
	}

	/// <summary>
	/// Mesh cell my, mx covers Y from my*m_ms to (my+1)*m_ms and X likewise; for my=2, mx=3 that is
	/// Y 2*m_ms..3*m_ms and X 3*m_ms..4*m_ms.
	/// </summary>
	public static int[] getAllM_main(int my,int mx,int lo, int hi){
		int[] fb_list=getAll_Region (	my*Map.m_ms,mx*Map.m_ms,
			my*Map.m_ms+Map.m_ms,mx*Map.m_ms+Map.m_ms,		lo,hi);
		return fb_list;
	}

	public static int getAngleYX360(int n){
		return (int)TUJLib.getAngle(getVY(n),getVX(n));
	}
	public static float getAngleYX360f(int n){
		return TUJLib.getAngle(getVY(n),getVX(n));
	}
	public static int getVY(int n){
		return m_ty[n]-m_fy[n];
	}
	public static int getVX(int n){
		return m_tx[n]-m_fx[n];
	}
	public static int getLength(int fb){
		return TUJLib.getLength (
			m_fz[fb],m_fy[fb],m_fx[fb],
			m_tz[fb],m_ty[fb],m_tx[fb]);
	}
	/// <summary>
	/// The long literal makes the product long, so large lengths do not overflow int.
	/// </summary>
	public static long getLength_um(int fb){
		return TUJLib.getLength (
			m_fz[fb],m_fy[fb],m_fx[fb],
			m_tz[fb],m_ty[fb],m_tx[fb])*1800000L;
	}

	public static int getFormTotalLength(int fo){
		int sum;

		sum=0;

		for(int i=m_fo.Length-1;i>=0;i--){
			if(isValid(i)!=0 && m_fo[i]==fo){
				sum+=getLength (i);
			}
		}

		return sum;
	}
	public static long getFormTotalLength_um(int fo){
		long sum;

		sum=0;

		for(int i=size()-1;i>=0;i--){
			if(isValid(i)!=0 && m_fo[i]==fo){
				sum+=getLength_um (i);
			}
		}
		return sum;
	}

	/// <summary>
	/// Same-form segments whose start or end point equals, with Z, one of n's endpoints, excluding
	/// n itself. A segment touching both of n's endpoints is listed twice.
	/// </summary>
	public static int[] getNeighbor(int n){
		int i;
		int[] sp_node;

		int[] ret_j;
		sp_node=null;
		int j;

		ret_j=new int[0];
		sp_node=getAll_RZYX(m_fz[n],m_fy[n],m_fx[n]);
			if(sp_node!=null){
				for(j=0;j<sp_node.Length;j++){
					if(sp_node[j]!=n){
						if(m_fo[sp_node[j]]==m_fo[n]){
							ret_j=TUJLib.arrayadd (ret_j,sp_node[j]);
						}
					}
				}
			}
		sp_node=getAll_RZYX(m_tz[n],m_ty[n],m_tx[n]);
			if(sp_node!=null){
				for(i=0;i<sp_node.Length;i++){
					if(sp_node[i]!=n){
						if(m_fo[sp_node[i]]==m_fo[n]){
							ret_j=TUJLib.arrayadd (ret_j,sp_node[i]);
						}
					}
				}
			}
		return ret_j;
	}
	/// <summary>
	/// Returns -2 for an invalid slot, else the first other segment of any form starting or ending
	/// at n's start point, or -1 if none.
	/// </summary>
	public static int getNeighbor_F(int n){
		int[] gyx_node;

		if(isValid(n)==0){
			return -2;
		}

		gyx_node =  getAll_RZYX (m_fz[n],m_fy[n],m_fx[n]);
		for(int i = 0;i < gyx_node.Length;i++){
			if(gyx_node[i]!=n){
				return gyx_node[i];
			}
		}

		return -1;
	}
	public static int getNeighbor_T(int n){
		int[] gyx_node = getAll_RZYX (m_tz[n],m_ty[n],m_tx[n]);
		for(int i = 0;i < gyx_node.Length;i++){
			if(gyx_node[i]!=n){
				return gyx_node[i];
			}
		}

		return -1;
	}
	public static int getNeighborCount(int n){
		int[] neighbor = getNeighbor (n);
		if(neighbor==null){
			return 0;
		}
		return neighbor.Length;
	}
	public static byte isForm(int n,int fo){
		if(m_fo [n] == fo){
			return TUJConst.TRUE;
		}
		return TUJConst.FALSE;
	}

	public static byte isPointOnLine(int n,int y,int x){
		return TUJLib.isPointOnLine_yx(y,x,m_fy[n],m_fx[n],m_ty[n],m_tx[n]);
	}
	/// <summary>
	/// True when the mesh list that Sub.getUseMeshRail builds for the segment's Y/X line contains
	/// the pair my, mx.
	/// </summary>
	public static byte isUseMesh(int n,int my,int mx){
		int[] g;
		g=Sub.getUseMeshRail (
			m_fy[n],m_fx[n],
			m_ty[n],m_tx[n],19
			);
		if(TUJLib.searchIndex2(
			g,my,mx)>=0){
			return TUJConst.TRUE;
		}
		return TUJConst.FALSE;
	}
	/// <summary>
	/// Only the low 14 bits of the stored rail are compared with ri.
	/// </summary>
	public static byte isUseRail(int n,int ri){
		if(isValid(n)!=0){
			if((m_ri [n] & 0x3FFF)==ri){
				return TUJConst.TRUE;
			}
		}
		return TUJConst.FALSE;
	}
	/// <summary>
	/// A slot is in use when it is within range and its m_fo is not -1.
	/// </summary>
	public static byte isValid(int i){
		if(i<0 || size()<=i){
			return TUJConst.FALSE;
		}
		if (m_fo[i] == -1) {
			return TUJConst.FALSE;
		}
		return TUJConst.TRUE;
	}


	/// <summary>
	/// Removes or trims the segment spanning both given points. When no such segment exists, exists
	/// is -1, both end checks give -1, and every path ends in remove(-1), which returns -1.
	/// </summary>
	public static int remove(int fz, int fy, int fx, int tz, int ty, int tx) {
		// 既存路線チェック
		int exists = searchIndex(fz, fy, fx, tz, ty, tx);

		// 既存路線の端部リストでの接続状態
		int eStart = checkStartEnd (exists, fz, fy, fx);
		int eEnd = checkStartEnd (exists, tz, ty, tx);

		int ret;
		// 終点
		if(eStart>0 && eEnd>0){
			ret=remove (exists);
			return ret;
		}

		// A point shared with another segment drops the whole segment instead of trimming it.
		if(searchIndex(fz,fy,fx).Length>1 || searchIndex(tz,ty,tx).Length>1){
			ret=remove (exists);
			return ret;
		}

		// 結合
		if(eStart==1){
			m_fz[exists]=(short)tz;m_fy[exists]=ty;m_fx[exists]=tx;
			return m_fo[exists];
		}
		if(eStart==2){
			m_tz[exists]=(short)tz;m_ty[exists]=ty;m_tx[exists]=tx;
			return m_fo[exists];
		}
		if(eEnd==1){
			m_fz[exists]=(short)fz;m_fy[exists]=fy;m_fx[exists]=fx;
			return m_fo[exists];
		}
		if(eEnd==2){
			m_tz[exists]=(short)fz;m_ty[exists]=fy;m_tx[exists]=fx;
			return m_fo[exists];
		}

		// The given points lie strictly inside the segment, so it is removed whole.
		ret=remove (exists);
		return ret;
	}

	/// <summary>
	/// Returns -1 for an invalid slot. With more than one same-form neighbour every slot of the
	/// form is freed; the result is the form id, with 0x4000 added unless there is exactly one
	/// neighbour. For example, form 5 with no neighbours returns 0x4005.
	/// </summary>
	public static int remove(int n){
		int fo;
		if (isValid (n) == 0) {
			return -1;
		}

		fo = m_fo [n];

		int neighborCount=getNeighborCount (n);

		// 禁じ手が複数
			if (neighborCount > 1) {
				removeAll (fo);
			}

			if(neighborCount!=1){
				fo+= 0x4000;	// 端点 ⇔
			}
		m_fo [n] = -1;
		clearDL (n);
		return fo;
	}
	public static int remove_rail(int ri){
		int ret;
		ret = remove (searchIndex_rail (ri));
		return ret;
	}

	/// <summary>
	/// Returns -1 for an invalid slot, 1 for the start point, 2 for the end point and 0 otherwise.
	/// </summary>
	public static int checkStartEnd(int n, int z, int y, int x) {
		if(isValid(n)==0){
			return -1;
		}
		if (isStart(n, z, y, x)!=0) return 1;	// 格納ﾃﾞｰﾀが始点と等しい
		if (isEnd(n, z, y, x)!=0) return 2;	// 格納ﾃﾞｰﾀが終点と等しい
		return 0;
	}

	public static byte isStart(int n, int z,int y,int x) {
		if (m_fz [n]==z && m_fy[n]==y && m_fx[n]==x) {
			return TUJConst.TRUE;
		}
		return TUJConst.FALSE;
	}
	public static byte isEnd(int n, int z,int y,int x) {
		if (m_tz [n]==z && m_ty[n]==y && m_tx[n]==x) {
			return TUJConst.TRUE;
		}
		return TUJConst.FALSE;
	}


	public static byte isYard(int n){
		if(m_typ[n]==0){
			return TUJConst.TRUE;
		}
		return TUJConst.FALSE;
	}

	/// <summary>
	/// Frees every slot of the form without the validity check or the m_bDL reset that remove(n)
	/// does.
	/// </summary>
	public static void removeAll(int fo){
		for(int i=0;i<size();i++){
			if(m_fo[i]==fo){
				m_fo[i]=-1;
			}
		}
	}

	public static void resize(int i){
		m_typ=TUJLib.arrayresize(m_typ,i);

		// m_fo is filled with -1 so that grown slots start out free.
		m_fo=TUJLib.arrayresize (m_fo, i, -1);
		m_ri=TUJLib.arrayresize (m_ri, i);
		m_fz=TUJLib.arrayresize (m_fz, i);
		m_fy=TUJLib.arrayresize(m_fy, i);
		m_fx=TUJLib.arrayresize(m_fx, i);
		m_tz=TUJLib.arrayresize (m_tz, i);
		m_ty=TUJLib.arrayresize(m_ty, i);
		m_tx=TUJLib.arrayresize(m_tx, i);
		m_gym=TUJLib.arrayresize (m_gym, i);
		m_uiDL=TUJLib.arrayresize (m_uiDL, i);
		m_bDL=TUJLib.arrayresize (m_bDL, i);
	}

 
	/// <summary>
	/// Unlike getAll_Form, it does not check validity, scans upward, and returns null when nothing
	/// matches.
	/// </summary>
	public static int[] searchFoBuild_Form(int fo){
		int[] fb_list=null;

		fb_list=new int[size()];

		int fb_list_idx=0;

		for(int n=0;n<size();n++){
			if(isForm (n,fo)!=0){
				fb_list[fb_list_idx]=n;
				fb_list_idx++;
			}
		}

		int[] ret_fb;
		if (fb_list_idx == 0) {
			ret_fb=null;
		} else {
			ret_fb=TUJLib.arrayresize(fb_list,fb_list_idx);
		}
		return ret_fb;
	}

	public static int getPos_h_cm(int n, int y,int x){
		return TUJLib.getLength(m_fy [n],m_fx [n] ,y,x);
	}

	/// <summary>
	/// Interpolates Z linearly by horizontal distance from the start, rounding half away from zero.
	/// For fz=0, tz=10, horizontal length 100 and a point 25 from the start: (10*25+50)/100=3,
	/// giving 3. With fz=10, tz=0: (-250-50)/100=-3, giving 7.
	/// </summary>
	public static int getZ(int n, int y, int x){
		if(isValid(n)==0){
			return -1;
		}
		int wa_length_h = length_h_cm (n);
		int wa_tz_h = m_tz [n] - m_fz [n];			// 終点Z-始点Z
			return m_fz [n] +  ( ( wa_tz_h*getPos_h_cm(n,y,x) + wa_length_h/2*TUJLib.getSign(wa_tz_h) ) / wa_length_h );
	}

	/// <summary>
	/// Integer midpoint, truncated toward zero; searchIndex compares against this, not the
	/// interpolated height.
	/// </summary>
	public static int getZ(int n){
		return (m_fz [n]+m_tz[n])/2;
	}

	public static int length_h_cm(int n){
		if(isValid(n)==0){
			return -1;
		}
		return TUJLib.getLength(m_fy [n],m_fx [n], m_ty [n],m_tx [n]);
	}

	/// <summary>
	/// First slot present in both point lists, taken in start-list order, or -1.
	/// </summary>
	public static int searchIndex(int fz, int fy, int fx,
									int tz, int ty, int tx
									) {
		int[] s_node=null;
		int[] e_node=null;

		s_node =  searchIndex (fz,fy,fx);
		e_node = searchIndex (tz,ty,tx);
		for(int i=0;i<s_node.Length ;i++){
			for(int j=0;j<e_node.Length;j++){
				if(s_node[i]==e_node[j]){
					return s_node[i];
				}
			}
		}

		return -1;
	}

	/// <summary>
	/// z equal to int.MinValue matches any height; otherwise the segment's midpoint Z from getZ(n)
	/// must equal z exactly, and the Y/X point must lie on its line.
	/// </summary>
	public static int[] searchIndex(int z, int y, int x) {
		int[] la_n;

		la_n=new int[0];

		for(int n=0;n<size();n++){
				if(isValid (n)!=0){
					if(z==int.MinValue || getZ (n)==z){
						if(TUJLib.isPointOnLine_yx (y,x,m_fy [n],m_fx [n],m_ty [n],m_tx [n])!=0){
							la_n=TUJLib.arrayadd (la_n,n);
						}
					}
				}
			}

		return la_n;
	}
	public static int[] searchIndex(int y, int x) {
		return searchIndex (int.MinValue,y,x);
	}

	/// <summary>
	/// Compares the low 14 bits of both the stored rail and ri.
	/// </summary>
	public static int searchIndex_ri(int ri){
		for(int n=0;n<size();n++){
			if(isValid (n)!=0 && (m_ri[n]& 0x3FFF)==(ri & 0x3FFF)){
				return n;
			}
		}
		return -1;
	}

	public static int searchFormIndex_myx(int my,int mx){
		int ni =searchIndex_myx (my,mx);
		int fo;
		if(ni>=0){
			fo=m_fo [ni];
		}else{
			fo=-1;
		}
		return fo;
	}
		public static int searchIndex_myx(int my,int mx){
			for(int n=0;n<size();n++){
				if(isValid(n)!=0 && isUseMesh (n,my,mx)!=0){
					return n;
				}
			}
			return -1;
		}

		/// <summary>
		/// Exact match on the stored rail.
		/// </summary>
		public static int searchIndex_rail(int ri){
			for(int n=0;n<size();n++){
				if(isValid (n)!=0){
					if(m_ri [n]==ri){
						return n;
					}
				}
			}
			return -1;
		}
	public static int searchIndex_Rail(int ri){
		for(int n=0;n<size();n++){
			if(isValid (n)!=0){
				if(m_ri [n]==ri){
					return n;
				}
			}
		}

		return -1;
	}

	public static int getFo(int n){
		if(isValid (n)!=0){
			return m_fo [n];
		}
		return -1;
	}

	public static int searchFoIndex(int z, int y, int x){
		int[] fb;

		fb=searchIndex(z,y,x);
		if(fb.Length==0){
			return -1;
		}
		return getFo (fb[0]);
	}

	/// <summary>
	/// Converts the found slot indices into form ids in place, so the same form can appear more
	/// than once.
	/// </summary>
	public static int[] searchFoIndex(int y, int x){
		int[] fob;
		int i;

		fob=searchIndex(y,x);

		for(i=0;i<fob.Length;i++){
			fob[i]=getFo (fob[i]);
		}
		return fob;
	}

	/// <summary>
	/// Always returns null.
	/// </summary>
	public static int[] searchFoIndex_gyx(int gy,int gx){
		int[] fob = null;

		fob=null;
		return fob;
	}

	public static int searchForm(int fo) {
		for (int n=0; n<size(); n++) {
			if (isValid (n)!=0 && m_fo [n]==fo) {
				return n;
			}
		}
		return -1;
	}

	/// <summary>
	/// The value is cast to short, so anything outside the short range wraps.
	/// </summary>
	public static void setRI(int n,int v){
		m_ri[n]=(short)v;
	}

	/// <summary>
	/// Every member reads the slot count from m_fo, so m_fo must be allocated before any call.
	/// </summary>
	public static int size(){
		return m_fo.Length;
	}
}
