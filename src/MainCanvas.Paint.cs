partial class MainCanvas : Canvas
{
    /// <summary>
    /// Sets up a loaded or new game and enters the running state. It resets ground IDs and the
    /// building list, sets the primitive-building flag, sums train values into m_lAssetsT and caps
    /// the four pools. It refreshes crossings, block size and the date and balance labels. If
    /// m_sXML is set, it scatters random buildings and loads the map files. It then fast-forwards
    /// while m_la[0] is below a fixed limit. Last, it sets m_iState to 15, which prePaint and paint
    /// test for.
    /// </summary>
    public unsafe void startGame_main2()
	{
		int i;
		long lt;
		long ps;
		clearGroundID();
		Building.clearDL();
		byte b;
		// b is 1 only when both conditions hold: m_sba[21] is nonzero and m_sba[5] is above 2.
		if(m_sba[21]!=0&&m_sba[5]>2){
			b=1;
		}else{
			b=0;
		}
		setPrimitiveBuilding(b);
		initTimeScale();
		m_lAssetsT=0;
		// Only valid trains add to m_lAssetsT, each valued at the current getYM().
		for(i=Train.size()-1;i>=0;i--){
			if(Train.isValid(i)!=0){
				m_lAssetsT+=Train.getValue(i,getYM());
			}
		}
		// The chained assignments give all four pools the same cap: 7000 when Map.m_my is 256,
		// otherwise 32768.
		if(Map.m_my==256){
			Route.m_max=7000;
			Traveler.m_max=Route.m_max;
			Transfer.m_max=Traveler.m_max;
			Destination.m_max=Transfer.m_max;
		}else{
			Traveler.m_max=32768;
			Route.m_max=Traveler.m_max;
			Transfer.m_max=Route.m_max;
			Destination.m_max=Transfer.m_max;
		}
		// These checks only shrink a pool; arrays already at or under the cap stay as they are.
		if(Destination.m_swaP.Length>Destination.m_max){
			Destination.resize(Destination.m_max);
		}
		if(Transfer.m_swaP.Length>Transfer.m_max){
			Transfer.resize(Transfer.m_max);
		}
		if(Route.m_sw.Length>Route.m_max){
			Route.resize(Route.m_max);
		}
		Crossing.setRoadCrossingAll();
		renewBlockSize(0);
		putDT();
		putBalanceName();
		if(m_sXML.length()!=0){
			// Counting down to 0 inclusive gives N+1 buildings. For a 256 by 256 map, 65536/200 is
			// 327, so 328 buildings are placed. Their types are 25 or 26, plus 0 or 12, which
			// gives 25, 26, 37 or 38. These fall in the house (25 to 36) and office (37 to 48)
			// ranges.
			for(i=m_swa[0]*m_swa[1]/200;i>=0;i--){
				constructBuilding(RND_get(m_swa[0]),RND_get(m_swa[1]),RND_get(2)+25+RND_get(2)*12,-1);
			}
			// A second, sparser pass: 65536/5000 is 13, so 14 buildings with any type from 25 to
			// 48.
			for(i=m_swa[0]*m_swa[1]/5000;i>=0;i--){
				constructBuilding(RND_get(m_swa[0]),RND_get(m_swa[1]),RND_get(24)+25,-1);
			}
			// The topography is loaded after the random buildings. The rail and station files are
			// loaded only when their strings are non-empty.
			loadTopogr(m_sXML._toCP(),0);
			if(m_sDXF.length()!=0){
				loadRail(m_sDXF._toCP());
			}
			if(m_sCSV.length()!=0){
				loadStation(m_sCSV._toCP());
			}
			m_b3DView=1;
			m_swa[2]=10;
			m_bCursorR=0;
			m_sba[9]=0;
			m_bPutDateTime=0;
			to3D();
		}
		// Each pass moves time forward by at most one Sub.dDay through nextFrame and repaints. The
		// loop exits only once m_la[0] is no longer below the limit, so it depends on nextFrame
		// advancing m_la[0].
		if(7808400000L-m_la[0]>0){
			while(true){
				lt=7808400000L-m_la[0];
				if(lt<=0){
					break;
				}
				// m_iIdx is the number of whole days left, minus 32. With 40 days left it is 8.
				m_iIdx=(int)(lt/Sub.dDay)-32;
				if(lt<Sub.dDay){
					ps=lt;
				}else{
					ps=Sub.dDay;
				}
				nextFrame((int)(ps/8),1);
				repaint();
			}
			// The starting fund drops by 300000 for each step of m_sba[6]: 400000 at 0, 100000 at
			// 1, -200000 at 2.
			setFund((long)(400000-m_sba[6]*300000));
			m_iAccountWait=0;
			m_bAccount=0;
			m_bCStatus=0;
		}
		Rail.renewPutList();
		m_iState=15;
		wm_size();
		m_iNextCount=0;
		m_dwLastRefresh=Module1.timeGetTime();
		if(m_sba[5]>=2){
			m_iVA=8000;
		}else{
			m_iVA=0;
		}
		m_bRepaint=1;
	}
	/// <summary>
	/// Returns 0 when the map width m_swa[0] or the frame is zero. Otherwise it zooms by a,
	/// recomputes m_iBlockSize from the frame's shorter side and shifts the scroll position. It
	/// returns 1 when the block size changed, sits at its floor while zooming with a above 0, or
	/// m_swa[2] is at its 116 cap.
	/// </summary>
	public byte renewBlockSize(int a)
	{
		if(m_swa[0]==0){
			return 0;
		}
		int j;
		if(Frame.getHeight()<Frame.getWidth()){
			j=Frame.getHeight();
		}else{
			j=Frame.getWidth();
		}
		int i=j;
		if(i==0){
			return 0;
		}
		// Both dia sizes are the shorter frame side divided by 80.
		m_iDiaSizeY=i/0x50;
		m_iDiaSizeX=i/0x50;
		int blo=m_iBlockSize;
		m_swa[2]=(short)(m_swa[2]+a);
		// m_swa[2] has a floor of 3. The 116 ceiling applies only when m_sba[5] is above 1.
		if(m_swa[2]<=3){
			m_swa[2]=3;
		}
		if(m_swa[2]>116){
			if(m_sba[5]>1){
				m_swa[2]=116;
			}
		}
		int mini;
		if(2>i/m_swa[0]){
			mini=2;
		}else{
			mini=i/m_swa[0];
		}
		int w2=mini;
		// The screen position of the point (m_sdwa[13], m_sdwa[14]) is captured before the resize.
		// The shift it makes is then turned back into scroll units through m_swa[6]/m_iBlockSize.
		int sly=getSYfromRY(m_sdwa[13]);
		int slx=getSXfromRX(m_sdwa[14]);
		int v;
		// The block size is the larger of i*8/m_swa[2]/10 and the fit-to-map minimum. For example,
		// with i=800 and m_swa[2]=10 this gives 64. A 256-wide map gives a minimum of 3, so 64 is
		// used.
		if(i*0x8/m_swa[2]/10>w2){
			v=i*0x8/m_swa[2]/10;
		}else{
			v=w2;
		}
		m_iBlockSize=v;
		m_sdwa[15]+=(getSYfromRY(m_sdwa[13])-sly)*m_swa[6]/m_iBlockSize;
		m_sdwa[16]+=(getSXfromRX(m_sdwa[14])-slx)*m_swa[6]/m_iBlockSize;
		// m_la[15] and m_la[16] mirror the scroll values times 1000, the scale that setPutArea
		// divides back out in 3D modes.
		m_la[15]=m_sdwa[15]*1000;
		m_la[16]=m_sdwa[16]*1000;
		if(a>0){
			clearGroundID();
		}
		byte f;
		if(blo!=m_iBlockSize||m_iBlockSize==w2&&a>0||m_swa[2]==116&&m_sba[5]>1){
			f=1;
		}else{
			f=0;
		}
		return f;
	}
	public void renewDiaPos()
	{
		m_iDiaPos=getDiaTime();
	}
	/// <summary>
	/// When force is 0, one removal is tried, and only if RND_get returns 0 for the bound
	/// 2686321/n. More blocks give a smaller bound. When force is nonzero, removals are retried
	/// until one succeeds.
	/// </summary>
	public void renewDestination(byte force)
	{
		if(force==0){
			int n=Sub.m_iBY*Sub.m_iBX;
			if(RND_get(2686321/n)>0){
				return;
			}
		}
		while(renewDestination_main()==0){
			if(force==0){
				break;
			}
		}
	}
	/// <summary>
	/// Picks a random block and one of its two destination slots. It deletes that destination only
	/// if one exists and no traveler uses it, and returns 1 only on deletion.
	/// </summary>
	public byte renewDestination_main()
	{
		int i=Sub.m_iBY*Sub.m_iBX;
		int j=RND_get(i);
		checkMapVal(j);
		int bi=Block.getDestination(j,RND_get(2));
		byte v;
		if(bi<0){
			v=0;
		}else if(Traveler.isUseDestination(bi)!=0){
			v=0;
		}else{
			Destination.del(bi);
			Block.eraseDestination(bi);
			v=1;
		}
		return v;
	}
	/// <summary>
	/// Block index of building bu, or -1 when bu is negative. With m_bms=8 and m_iBX=32, a building
	/// at my=20, mx=50 is in block 2*32+6=70.
	/// </summary>
	public int toBl_Bu(int bu)
	{
		int v;
		if(bu<0){
			v=-1;
		}else{
			v=Building.m_my[bu]/Map.m_bms*Sub.m_iBX+Building.m_mx[bu]/Map.m_bms;
		}
		return v;
	}
	/// <summary>
	/// Sends up to p travelers from house block i over at most 4 rounds. Each round's
	/// createTraveler count is subtracted from p. A failed traveler add returns 0, so p stays the
	/// same and only the round limit ends the loop.
	/// </summary>
	public void departH(int i,int p,int ha)
	{
		int k;
		for(int h=0;h<4&&p>0;p=p-createTraveler(k,p,ha),h++){
			k=Block.getDestinationH(i);
			// Values below -1 are a countdown that blocks new departures. After a failure sets -8,
			// seven calls see -8 to -2 and step it up. The eighth call sees -1 and searches again.
			if(k<-1){
				Block.setDestinationH(i,k+1);
				break;
			}else{
				if(k<0){
					int j=Block.getDestinationIdxH(i);
					// After the first round, only destination kinds 0 to 2 are tried. Kind 3
					// targets a house and halves p.
					if(h>0&&j>2){
						break;
					}else{
						int n;
						if(j==3){
							n=rndHouse();
							p=p/2+1;
						}else{
							n=rndOffice();
						}
						k=searchDestinationH(i,toBl_Bu(n));
						if(k<0){
							byte f;
							byte g;
							if(j==0&&Block.isHouse(i)!=0){
								g=1;
							}else{
								g=0;
							}
							if(j==1){
								f=1;
							}else{
								f=0;
							}
							// A new destination is created only when searchDestinationH finds
							// none. If creation fails, the countdown starts.
							k=createDestination(rndHouse(i),n,f,g);
							if(k<0){
								Block.setDestinationH(i,-8);
								break;
							}else{
								Block.setDestinationH(i,k);
							}
						}
					}
				}
				// Destinations that are not train trips keep only p/2+1 travelers, so 10 becomes
				// 6.
				if(Destination.isTrain(k)==0){
					p=p/2+1;
				}
			}
		}
	}
	/// <summary>
	/// Works the same way as departH for office block i, but allows 8 rounds. House and office
	/// roles are swapped, and g is set when the block is not a house.
	/// </summary>
	public void departO(int i, int p,int ha)
	{
		int k;
		for(int h=0;h<8&&p>0;p=p-createTraveler(k,p,ha),h++){
			k=Block.getDestinationO(i);
			if(k<-1){
				Block.setDestinationO(i,k+1);
				break;
			}else{
				if(k<0){
					int j=Block.getDestinationIdxO(i);
					if(h>0&&j>2){
						break;
					}else{
						int n;
						if(j==3){
							n=rndOffice();
							p=p/2+1;
						}else{
							n=rndHouse();
						}
						k=searchDestinationO(i,toBl_Bu(n));
						if(k<0){
							byte f;
							byte g;
							if(j==0&&Block.isHouse(i)==0){
								g=1;
							}else{
								g=0;
							}
							if(j==1){
								f=1;
							}else{
								f=0;
							}
							k=createDestination(rndOffice(i),n,f,g);
							if(k<0){
								Block.setDestinationO(i,-8);
								break;
							}else{
								Block.setDestinationO(i,k);
							}
						}
					}
				}
				if(Destination.isTrain(k)==0){
					p=p/2+1;
				}
			}
		}
	}
	// 終着diへ旅行者を出す。一度に出すのはha人まで。出した人数を返す
	public int createTraveler(int di,int p,int ha)
	{
		// np is min(p, ha). On failure nothing is recorded and 0 is returned, which leaves the
		// caller's count unchanged.
		int np=p<ha?p:ha;
		if(Traveler.add(di,0,np)<0){
			return 0;
		}
		int f=Destination.getBI(di,0);
		int t=Destination.getBI(di,1);
		// The outflow is booked on the start block and the inflow on the end block. Each is split
		// by house or office type.
		if(Map.isHouse(Destination.getTypeStart(di))!=0){
			Block.addHOut(f,np);
		}else{
			Block.addOOut(f,np);
		}
		if(Map.isHouse(Destination.getTypeEnd(di))!=0){
			Block.addHIn(t,np);
		}else{
			Block.addOIn(t,np);
		}
		return np;
	}
	/// <summary>
	/// Checks the m_bms by m_bms cells of block bi in the order of Sub.RND_getAry. It returns the
	/// first house building found, or -1. With m_iBX=32 and m_bms=8, block 70 starts at my=16,
	/// mx=48, and entry 19 maps to cell (18, 51).
	/// </summary>
	public int rndHouse(int bi)
	{
		int[] x=null;
		int k=Map.m_bms;
		x=Sub.RND_getAry(k*k);
		int my=bi/Sub.m_iBX*Map.m_bms;
		int mx=bi%Sub.m_iBX*Map.m_bms;
		int j;
		for(j=0;j<Map.m_bms*Map.m_bms;j++){
			int l=my+x[j]/Map.m_bms;
			int i=mx+x[j]%Map.m_bms;
			if(Map.isHouse(l,i)!=0){
				return Building.searchIndex(l,i);
			}
		}
		return -1;
	}
	public int rndHouse()
	{
		return Building.nextHouse();
	}
	public int rndOffice(int bi)
	{
		int[] x=null;
		int l=Map.m_bms;
		x=Sub.RND_getAry(l*l);
		int my=bi/Sub.m_iBX*Map.m_bms;
		int mx=bi%Sub.m_iBX*Map.m_bms;
		int j;
		for(j=0;j<Map.m_bms*Map.m_bms;j++){
			int k=my+x[j]/Map.m_bms;
			int i=mx+x[j]%Map.m_bms;
			if(Map.isOffice(k,i)!=0){
				return Building.searchIndex(k,i);
			}
		}
		return -1;
	}
	public int rndOffice()
	{
		return Building.nextOffice();
	}
	/// <summary>
	/// 25 to 36 is the same house range used by getMeshColor and getConstructionCost.
	/// </summary>
	public byte isHouse(int t)
	{
		byte v;
		if(t>=25&&t<=36){
			v=1;
		}else{
			v=0;
		}
		return v;
	}
	public byte isOffice(int t)
	{
		byte v;
		if(t>=37&&t<=48){
			v=1;
		}else{
			v=0;
		}
		return v;
	}
	public void getTimeString(ref J_String a, long t)
	{
		Calendar c=null;
		c=Calendar.getInstance();
		c.setTimeInMillis(t);
		getTimeString_main(ref a,c);
	}
	/// <summary>
	/// Wider text shows more fields. A width of 25 or more adds tenths of a second, 23 or 24 adds
	/// seconds, and below that only hours and minutes are shown.
	/// </summary>
	public void getTimeString_main(ref J_String a, Calendar c)
	{
		int i=getTextWidth();
		if(i>=25){
			createTimeString(ref a,c.get(4),c.get(5),c.get(6),c.get(7));
		}else if(i>=23){
			createTimeString(ref a,c.get(4),c.get(5),c.get(6));
		}else{
			createTimeString(ref a,c.get(4),c.get(5));
		}
	}
	/// <summary>
	/// Only one digit of ms is kept: 750 becomes ".7".
	/// </summary>
	public void createTimeString(ref J_String a, int h, int m, int s, int ms)
	{
		J_String x=null;
		createTimeString(ref x,h,m,s);
		x.op_AdditionAssignment(".");
		J_String x2=null;
		IntToString(ref x2,ms/100,1,48);
		x.op_AdditionAssignment(x2);
		a=new J_String(x);
	}
	public void createTimeString(ref J_String a, int h, int m, int s)
	{
		J_String x=null;
		createTimeString(ref x,h,m);
		x.op_AdditionAssignment(":");
		J_String x2=null;
		IntToString(ref x2,s,2,48);
		x.op_AdditionAssignment(x2);
		a=new J_String(x);
	}
	/// <summary>
	/// The hour is padded with spaces and the minute with zeros, so 9:05:03 reads " 9:05:03" at the
	/// three-field level.
	/// </summary>
	public void createTimeString(ref J_String a, int h, int m)
	{
		J_String x=null;
		IntToString(ref x,h,2,32);
		x.op_AdditionAssignment(":");
		J_String x2=null;
		IntToString(ref x2,m,2,48);
		x.op_AdditionAssignment(x2);
		a=new J_String(x);
	}
	/// <summary>
	/// PadLeft never truncates, so values wider than k keep all their digits. c is a character
	/// code: 48 is '0' and 32 is a space.
	/// </summary>
	public void IntToString(ref J_String a, int v, int k, int c)
	{
		a=toJ_String(v.ToString().PadLeft(k,(char)c));
	}
	public void IntToHex(ref J_String a, int v, int k, int c)
	{
		// Uppercase hex: 10 with k=2 and c=48 gives "0A".
		a=toJ_String(v.ToString("X").PadLeft(k,(char)c));
	}
	public void LongToFundString(ref J_String a, long v, int k)
	{
		// Invariant-culture thousands separators plus the yen sign, padded to k-1 characters. For
		// example, 1234567 becomes "1,234,567円".
		a=toJ_String((v.ToString("#,0",System.Globalization.CultureInfo.InvariantCulture)+"円").PadLeft(k-1));
	}
	public J_String toJ_String(string s)
	{
		J_String x=new J_String();
		x.op_Assign(s);
		return x;
	}
	public void putDT()
	{
		Calendar c=Calendar.getInstance();
		c.setTimeInMillis(m_la[0]);
		m_iBeforeYear=c.get(1);
		// get(2) is zero-based, hence the +1. The year is shown offset by 1969.
		m_iBeforeMonth=c.get(2)+1;
		m_iBeforeDay=c.get(3);
		m_iBeforeHour=c.get(4);
		m_iBeforeMinute=c.get(5);
		m_iBeforeSecond=c.get(6);
		TUWnd.setString(m_iWndDate,0,toJ_String((m_iBeforeYear-1969)+"年"+m_iBeforeMonth.ToString().PadLeft(2)+"月"+m_iBeforeDay.ToString().PadLeft(2)+"日"));
		TUWnd.setString(m_iWndDate,1,toJ_String(m_sba[2]!=0?"停止":"x"+pow_2(m_sba[3]-1)));
		J_String t=null;
		getTimeString_main(ref t,c);
		TUWnd.setString(m_iWndTime,0,t);
	}
	/// <summary>
	/// Income window rows 0 to 8 hold labels in groups of three (income, expense, train balance)
	/// for day, month and year. putInfo fills the matching figures at rows 9 to 17.
	/// </summary>
	public void putBalanceName()
	{
		string[] n={"日","月","年"};
		for(int i=0;i<3;i++){
			TUWnd.setString(m_iWndIncome,i*3,toJ_String("今"+n[i]+"の収入"));
			TUWnd.setString(m_iWndIncome,i*3+1,toJ_String("今"+n[i]+"の支出"));
			TUWnd.setString(m_iWndIncome,i*3+2,toJ_String("今"+n[i]+"の列車収支"));
		}
	}
	// 資産の窓（getAssetsの4項、資金は資本の状態の色）と収支の窓の数字
	public void putInfo()
	{
		int i;
		// The first four entries come from fixed m_la slots, the fifth is computed, and the last
		// is the fund in m_la[1].
		long[] l={m_la[4],m_la[6],m_la[8],m_la[10],getAssets(),m_la[1]};
		string[] n={"駅","土地","線路","列車","資産の計","資金"};
		for(i=0;i<6;i++){
			setFundRow(m_iWndAssets,i,n[i],l[i]);
		}
		// Row 5 (the fund) takes its colour from the text index of the fund window's row 1.
		TUWnd.setTextFC(m_iWndAssets,5,TUW_Text.m_iaFC[TUWnd.getText(m_iWndFund,1)]);
		TUWnd.setString(m_iWndAssets,6,toJ_String("自己資本比率"+(getEquityRatio()+"％").PadLeft(15)));
		long[] t=new long[3];
		for(i=0;i<Train.size();i++){
			if(Train.isValid(i)!=0){
				t[0]+=Train.m_IncomeD[i];
				t[1]+=Train.m_IncomeM[i];
				t[2]+=Train.m_IncomeY[i];
			}
		}
		J_String a=null;
		for(i=0;i<3;i++){
			// m_sdwa[0..2] and m_sdwa[6..8] are the income and expense per period. Train income
			// sums are divided by 300000 before display, as in putAccount.
			LongToFundString(ref a,m_sdwa[i],16);
			TUWnd.setString(m_iWndIncome,9+i*3,a);
			LongToFundString(ref a,m_sdwa[6+i],16);
			TUWnd.setString(m_iWndIncome,10+i*3,a);
			LongToFundString(ref a,t[i]/300000,16);
			TUWnd.setString(m_iWndIncome,11+i*3,a);
		}
	}
	// 月末の決算の窓（m月の数字を、次の月のために消す前に）
	public void putAccount(int m)
	{
		long t=0;
		for(int i=0;i<Train.size();i++){
			if(Train.isValid(i)!=0){
				t+=Train.m_IncomeM[i];
			}
		}
		// setFund runs before m_la[1] is read into the fund row below.
		setFund();
		TUWnd.setString(m_iWndAccount,0,toJ_String(m+"月の決算"));
		// Index 1 (m_sdwa[1], m_sdwa[7]) is the month slot of the period triples shown in putInfo.
		long[] l={m_sdwa[1],m_sdwa[7],t/300000,getAssets(),m_la[1]};
		string[] n={"収入","支出","列車収支","資産","資金"};
		for(int i=0;i<5;i++){
			setFundRow(m_iWndAccount,i+1,n[i],l[i]);
		}
		TUWnd.setTextFC(m_iWndAccount,5,TUW_Text.m_iaFC[TUWnd.getText(m_iWndFund,1)]);
	}
	// 窓wのr行に名前と金額
	public void setFundRow(int w, int r, string n, long l)
	{
		// The name is padded with full-width spaces to 6 characters, so the 16-wide amounts line
		// up.
		J_String a=toJ_String(n.PadRight(6,'　'));
		J_String b=null;
		LongToFundString(ref b,l,16);
		a.op_AdditionAssignment(b);
		TUWnd.setString(w,r,a);
	}
	// 機能の設定：f番目の項目（m_iWndCFunc）をvにする
	public void setFunction(int f, int v)
	{
		switch(f){
		case 0:
			m_sba[4]=(sbyte)v;
			break;
		case 1:
			m_sba[16]=(sbyte)v;
			// This option changes the layout, so wm_size is run again.
			wm_size();
			break;
		case 2:
			m_bRailGrid=(byte)v;
			break;
		case 3:
			m_sba[23]=(sbyte)v;
			break;
		case 4:
			m_sba[21]=(sbyte)v;
			if(m_sba[5]>2){
				setNormal(1);
			}
			break;
		case 5:
			// A three-way choice is split into two flags: v=1 sets only m_sba[14], v=2 sets only
			// m_sba[12], and any other value clears both.
			m_sba[14]=(sbyte)(v==1?1:0);
			m_sba[12]=(sbyte)(v==2?1:0);
			break;
		case 6:
			// The same v goes into m_bPutSketch and m_sba[11], which drawMesh reads together.
			m_bPutSketch=v;
			m_sba[11]=(sbyte)v;
			break;
		case 7:
			m_bPutDateTime=(byte)v;
			break;
		}
		m_bRepaint=1;
	}
	public void putCoordinateR()
	{
		J_String x=null;
		// Both coordinates are divided by m_swa[7]. The height in m_sdwa[12] is shown as is, each
		// right-aligned to 4 characters.
		IntToString(ref x,m_sdwa[14]/m_swa[7],4,32);
		x.op_AdditionAssignment(",");
		J_String y=null;
		IntToString(ref y,m_sdwa[13]/m_swa[7],4,32);
		x.op_AdditionAssignment(y);
		x.op_AdditionAssignment(" 高さ");
		IntToString(ref y,m_sdwa[12],4,32);
		x.op_AdditionAssignment(y);
		TUWnd.setString(m_iWndCoordinateR,0,x);
	}
	public void setWndCost(long l)
	{
		J_String x=null;
		// A negative cost shows a cross and uses text colour 16711680 instead of 16777215.
		if(l<0){
			x=toJ_String("　　　×");
			TUWnd.setTextFC(m_iWndCost,1,16711680);
		}else{
			LongToFundString(ref x,l,16);
			TUWnd.setTextFC(m_iWndCost,1,16777215);
		}
		TUWnd.setString(m_iWndCost,1,x);
	}
	/// <summary>
	/// Runs only when m_sba[5] is 2 or more and m_poa exists. It refreshes each slot of m_poa whose
	/// stored position no longer matches its 8-unit cell in the current put area.
	/// </summary>
	public void checkPutObj()
	{
		if(m_sba[5]<2){
			return;
		}
		if(m_poa==null){
		}else{
			int k=getMYfromRY(Map.m_rfy);
			int j=getMXfromRX(Map.m_rfx);
			int i=getMYfromRY(Map.m_rty);
			int h=getMXfromRX(Map.m_rtx);
			// Corners are turned into 8-unit cells and clamped to 0..m_puy-1 and 0..m_pux-1.
			k=k/8;
			j=j/8;
			i=i/8;
			h=h/8;
			int fy;
			if(k>0){
				fy=k;
			}else{
				fy=0;
			}
			k=fy;
			int fx;
			if(j>0){
				fx=j;
			}else{
				fx=0;
			}
			j=fx;
			int ty;
			if(i<Map.m_puy-1){
				ty=i;
			}else{
				ty=Map.m_puy-1;
			}
			i=ty;
			int tx;
			if(h<Map.m_pux-1){
				tx=h;
			}else{
				tx=Map.m_pux-1;
			}
			h=tx;
			int py;
			for(py=k;py<=i;py++){
				int my=py*8;
				int ry=getRYfromMY(my);
				int px;
				for(px=j;px<=h;px++){
					int mx=px*8;
					int rx=getRXfromMX(mx);
					int pi=py*Map.m_pux+px;
					// Cells share the 2401 slots by remainder. With m_pux=100, cell (30, 5) is
					// index 3005, which uses slot 604. A slot is renewed when its stored position
					// differs.
					int pn=pi%2401;
					PutObj po=m_poa[pn];
					if(po.isRYX(ry,rx)==0){
						renewPutObj(pn,ry,rx);
					}
				}
			}
		}
	}
	/// <summary>
	/// Outside state 15 it repaints at once. In the game it repaints only when the put area needs
	/// no renewal or renewPutArea succeeds. m_bWaitingPaint then holds off further renewals until
	/// paint clears it.
	/// </summary>
	public void prePaint()
	{
		m_bRepaint=0;
		if(m_iState!=15){
			repaint();
		}else{
			if(setPutArea()!=0){
				m_bRenewPutArea=1;
			}
			checkPutObj();
			if(m_bRenewPutArea==0||renewPutArea()!=0){
				m_bWaitingPaint=1;
				repaint();
			}
		}
	}
	/// <summary>
	/// Computes the half-extent a of the drawing area from the zoom m_swa[2] and the frame's
	/// aspect, then the covered 8-unit cell rectangle around the view centre. Returns 1 if the
	/// rectangle moved.
	/// </summary>
	public byte setPutArea()
	{
		int a;
		int i=m_swa[2]*100;
		int j=m_swa[2]*100;
		if(Frame.getWidth()<Frame.getHeight()){
			i=i*Frame.getHeight()/Frame.getWidth();
		}else{
			j=j*Frame.getWidth()/Frame.getHeight();
		}
		int v;
		if(i>j){
			v=i;
		}else{
			v=j;
		}
		// Example: m_swa[2]=10 on an 800 by 600 frame gives i=1000 and j=1333. With m_swa[6]=10, a
		// is 134. m_sba[5] of 4 makes it 201, which the clamp cuts to 190.
		a=v/m_swa[6]+1;
		if(m_sba[5]==4){
			a=a*3/2;
		}else if(m_sba[5]<2){
			a=a*3/4;
		}
		int lo;
		if(a>2){
			lo=a;
		}else{
			lo=2;
		}
		a=lo;
		int hi;
		if(a<190){
			hi=a;
		}else{
			hi=190;
		}
		a=hi;
		int y;
		int x;
		// 2D modes use the m_sdwa scroll values; other modes use m_la scaled back from 1000.
		if(m_sba[5]<2){
			y=m_sdwa[15];
			x=m_sdwa[16];
		}else{
			y=(int)(m_la[15]/1000);
			x=(int)(m_la[16]/1000);
		}
		int k=(y/m_swa[6]-a)/8;
		int h=(x/m_swa[6]-a)/8;
		int s=(y/m_swa[6]+a)/8;
		int z=(x/m_swa[6]+a)/8;
		byte u;
		if(m_iPFY==k&&m_iPFX==h&&m_iPTY==s&&m_iPTX==z){
			u=0;
		}else{
			u=1;
		}
		byte r=u;
		m_iPFY=k;
		m_iPFX=h;
		m_iPTY=s;
		m_iPTX=z;
		Map.m_rfy=getRYfromMY(m_iPFY*8);
		Map.m_rfx=getRXfromMX(m_iPFX*8);
		// The far edges are the start of the next cell minus 1, so the real-coordinate range is
		// inclusive.
		Map.m_rty=getRYfromMY(m_iPTY*8+8)-1;
		Map.m_rtx=getRXfromMX(m_iPTX*8+8)-1;
		return r;
	}
	public byte renewPutArea()
	{
		byte v;
		// Renewal is refused while painting or while a paint is pending. m_bRenewPutArea stays
		// set, so the next prePaint tries again.
		if(m_bPaint!=0||m_bWaitingPaint!=0){
			v=0;
		}else{
			renewPutArea_All();
			m_bRenewPutArea=0;
			v=1;
		}
		return v;
	}
	public void renewPutArea_All()
	{
		Rail.renewPutList();
	}
	/// <summary>
	/// Screen position of a map row: its offset from the scroll centre m_sdwa[15]/m_swa[6] in
	/// cells, times m_iBlockSize, plus half the frame height. Three cells below centre at block
	/// size 64 is 192 past the middle.
	/// </summary>
	public int getCursorY(int y)
	{
		int h=(y-m_sdwa[15]/m_swa[6])*m_iBlockSize+Frame.getHeight()/2;
		return h;
	}
	public int getCursorX(int x)
	{
		int h=(x-m_sdwa[16]/m_swa[6])*m_iBlockSize+Frame.getWidth()/2;
		return h;
	}
	/// <summary>
	/// Draws nothing when m_sba[5] is 0 or m_iPutChar is 2. In 2D modes it draws the cursor box and
	/// crosshair. When a start point is set (m_iFY not -1), it draws the pending operation chosen
	/// by the code in m_iFT.
	/// </summary>
	public void putCursorR(Graphics g)
	{
		if(m_sba[5]==0){
			return;
		}
		if(m_iPutChar==2){
		}else{
			if(m_sba[5]<2){
				int y=getPYfromRY(m_sdwa[13]);
				int x=getSXfromRX(m_sdwa[14]);
				m_tug.setColor(0);
				g.drawRect(x-4,y-4,9,9);
				g.drawRect(x-2,y-2,5,5);
				m_tug.setColor(16777215);
				g.drawRect(x-3,y-3,7,7);
				if(m_sba[5]==0){
					m_tug.setColor(0x99FF99);
				}
				g.drawLine(0,y,Frame.getWidth(),y);
				g.drawLine(x,0,x,Frame.getHeight());
			}
			if(m_iFY==-1){
				putCoordinateR();
			}else{
				if(m_sba[5]<2){
					int y=getPYfromRY(m_iFY);
					int x=getSXfromRX(m_iFX);
					m_tug.setColor(16711680);
					g.drawRect(x-5,y-5,11,11);
					g.drawRect(x-3,y-3,7,7);
					m_tug.setColor(0);
					g.drawRect(x-4,y-4,9,9);
				}
				// Codes 0 to 2 extend rail and show the resulting cost, 50 and 60 preview rail,
				// 100 and 101 select a mesh region, and 210 draws a rubber-band rectangle.
				if(m_iFT==0||m_iFT==1||m_iFT==2){
					extendRail(0,m_iFT);
					setWndCost(m_sqwCost);
				}
				byte v;
				// v is 1 when either end of the rail sits above height 0.
				if(m_iFZ>0||m_sdwa[12]>0){
					v=1;
				}else{
					v=0;
				}
				if(m_iFT==50||m_iFT==60){
					putRail(m_iFZ,m_iFY,m_iFX,m_sdwa[12],m_sdwa[13],m_sdwa[14],255,v);
				}
				if(m_iFT==100){
					selectRegion(m_iFY,m_iFX,m_swa[4],m_swa[5],-1);
				}
				if(m_iFT==101){
					selectRegion(m_iFY,m_iFX,m_swa[4],m_swa[5],-2);
				}
				if(m_iFT==210){
					selectRegionR(m_iFY,m_iFX,m_sdwa[13],m_sdwa[14]);
				}
				if(m_iFT==300){
					int clr=16776960;
					// A cost of -1 switches the preview colour.
					if(m_sqwCost==-1){
						clr=16711680;
					}
					putRail(m_iFZ,m_iFY,m_iFX,m_sdwa[12],m_sdwa[13],m_sdwa[14],clr,0);
				}
				if(m_iFT==301){
					int clr=255;
					if(m_sqwCost==-1){
						clr=16711680;
					}
					putRail(m_iFZ,m_iFY,m_iFX,m_sdwa[12],m_sdwa[13],m_sdwa[14],clr,0);
				}
				putCoordinateR();
			}
		}
	}
	/// <summary>
	/// Types 2 and 6 cost nothing, type 5 costs its land value plus 100, and house or office types
	/// add their construction cost. Any other type costs just the land value.
	/// </summary>
	public long getPrice(int my, int mx)
	{
		long v;
		int i=getMapTyp(my,mx);
		long l=getLandValue_myx(my,mx);
		if(i==2){
			v=0;
		}else if(i==6){
			v=0;
		}else if(i==5){
			v=l+100;
		}else{
			long c=getConstructionCost(i);
			if(c>=0){
				v=l+c;
			}else{
				v=l;
			}
		}
		return v;
	}
	public long getConstructionCost(int tp)
	{
		long v;
		// The tier is 0 to 11 within each range, and the cost is pow_2(tier)*(tier+2)*500. Type 25
		// and type 37 both give pow_2(0)*2*500.
		if(tp>=25&&tp<=36){
			tp=tp-25;
			v=pow_2(tp)*(tp+2)*500;
		}else if(tp>=37&&tp<=48){
			tp=tp-37;
			v=pow_2(tp)*(tp+2)*500;
		}else{
			v=-1;
		}
		return v;
	}
	/// <summary>
	/// Walks every cell from (y,x) to (w,v) inclusive, in either direction, one getSign step at a
	/// time. s picks the mode. From -1 up it adds buyable land: price into m_sqwCost, land value
	/// into the returned q, and s&gt;=0 also sets the type. From -9 to -2 it takes type-2 cells at
	/// land value, and -3 turns them into type 3. At -10 it takes type-6 cells at 20 each. Below
	/// -10 it lists cells of types 1, 3, 4 and 5 in m_iaMeshList.
	/// </summary>
	public long selectRegion(int y, int x, int w, int v, int s)
	{
		int my;
		int h;
		int k;
		int i;
		long q=0;
		m_iaMeshList=null;
		// In modes where m_sba[5] is above 1, selected cells are marked in m_sbaSelectRegion,
		// which is cleared first. Otherwise their outlines are drawn directly.
		if(m_sba[5]>1){
			for(h=0;h<m_swa[0]*m_swa[1];h++){
				m_sbaSelectRegion[h]=0;
			}
		}
		m_sqwCost=0;
		m_tug.setColor(0x666666);
		my=y;
		while(true){
			k=x;
			while(true){
				if(s>=-1){
					if(isBuyLand(my,k)!=0){
						if(m_sba[5]>1){
							m_sbaSelectRegion[my*m_swa[1]+k]=1;
						}else{
							m_tug.m_g.drawRect(getSXfromMX(k),getPYfromMY(my)-m_iBlockSize,m_iBlockSize,m_iBlockSize);
						}
						m_sqwCost=m_sqwCost+getPrice(my,k);
						q=q+getLandValue_myx(my,k);
						if(s>=0){
							setMapTyp(my,k,s);
						}
					}
				}else if(s>-10){
					if(getMapTyp(my,k)==2){
						if(m_sba[5]>1){
							m_sbaSelectRegion[my*m_swa[1]+k]=1;
						}else{
							m_tug.m_g.drawRect(getSXfromMX(k),getPYfromMY(my)-m_iBlockSize,m_iBlockSize,m_iBlockSize);
						}
						m_sqwCost=m_sqwCost+getLandValue_myx(my,k);
						if(s==-3){
							setMapTyp(my,k,3);
						}
					}
				}else if(s==-10){
					if(getMapTyp(my,k)==6){
						if(m_sba[5]>1){
							m_sbaSelectRegion[my*m_swa[1]+k]=1;
						}else{
							m_tug.m_g.drawRect(getSXfromMX(k),getPYfromMY(my)-m_iBlockSize,m_iBlockSize,m_iBlockSize);
						}
						m_sqwCost=m_sqwCost+20;
					}
				}else{
					i=getMapTyp(my,k);
					if(i==1||i==3||i==4||i==5){
						m_iaMeshList=TUJLib.arrayadd(m_iaMeshList,my,k);
						if(m_sba[5]>1){
							m_sbaSelectRegion[my*m_swa[1]+k]=1;
						}else{
							m_tug.m_g.drawRect(getSXfromMX(k),getPYfromMY(my)-m_iBlockSize,m_iBlockSize,m_iBlockSize);
						}
					}
				}
				if(k==v){
					break;
				}
				// The step direction comes from the start x and stays fixed. The k==v test runs
				// before the step, so a single-column range ends after one cell.
				k=k+getSign(v-x);
			}
			if(my==w){
				break;
			}
			my=my+getSign(w-y);
		}
		return q;
	}
	public void selectRegionR(int fy, int fx, int ty, int tx)
	{
		if(m_sba[5]<2){
			m_tug.setColor(0x666666);
			fy=getPYfromRY(fy);
			fx=getSXfromRX(fx);
			ty=getPYfromRY(ty);
			tx=getSXfromRX(tx);
			// The corners are swapped where needed so drawRect always gets a non-negative width
			// and height.
			int v=ty-fy;
			int w=tx-fx;
			if(v<0){
				v=-v;
				fy=ty;
			}
			if(w<0){
				w=-w;
				fx=tx;
			}
			m_tug.m_g.drawRect(fx,fy,w,v);
		}
	}
	/// <summary>
	/// Types 2, 6 and 24 cannot be bought; every other type can.
	/// </summary>
	public byte isBuyLand(int y, int x)
	{
		byte v;
		int t=getMapTyp(y,x);
		if(t==2){
			v=0;
		}else if(t==6){
			v=0;
		}else if(t==24){
			v=0;
		}else{
			v=1;
		}
		return v;
	}
	public byte isPlugin(int n)
	{
		int i=0;
		while(true){
			if(i<Plugin.Length){
				if(Plugin[i]==n){
					return 1;
				}
				i++;
			}else{
				return 0;
			}
		}
	}
	/// <summary>
	/// Plugin 4 raises the composition limit from 8 to 99.
	/// </summary>
	public int getMaxCompose()
	{
		int n;
		if(isPlugin(4)!=0){
			n=99;
		}else{
			n=8;
		}
		return n;
	}
	public void putBuyTrainPrm()
	{
		J_String f=null;
		J_String a=null;
		J_String h=null;
		int i;
		int[] b=null;
		int n=getMaxCompose();
		// Rows 12 and 13 use 0x666666 instead of 16777215 at the limits of m_iBuyTrainCom, which
		// runs from 0 to n-1. The displayed count is m_iBuyTrainCom+1.
		if(m_iBuyTrainCom>0){
			TUWnd.setTextFC(m_iWndBuyTrainPrm,12,16777215);
		}else{
			TUWnd.setTextFC(m_iWndBuyTrainPrm,12,0x666666);
		}
		if(m_iBuyTrainCom<n-1){
			TUWnd.setTextFC(m_iWndBuyTrainPrm,13,16777215);
		}else{
			TUWnd.setTextFC(m_iWndBuyTrainPrm,13,0x666666);
		}
		IntToString(ref h,m_iBuyTrainCom+1,2,32);
		TUWnd.setString(m_iWndBuyTrainPrm,7,h);
		int v=m_iBuyTrainS+m_iBuyTrainC;
		int c=Train.m_BuyColor[v];
		b=new int[3];
		b[0]=getClrR(c);
		b[1]=getClrG(c);
		b[2]=getClrB(c);
		// For each colour component, row 14+2i dims at 0 and row 15+2i dims at 255. Rows 8 to 10
		// show the value as two hex digits.
		for(i=0;i<3;i++){
			if(b[i]>0){
				TUWnd.setTextFC(m_iWndBuyTrainPrm,i*2+14,16777215);
			}else{
				TUWnd.setTextFC(m_iWndBuyTrainPrm,i*2+14,0x666666);
			}
			if(b[i]<255){
				TUWnd.setTextFC(m_iWndBuyTrainPrm,i*2+15,16777215);
			}else{
				TUWnd.setTextFC(m_iWndBuyTrainPrm,i*2+15,0x666666);
			}
			IntToHex(ref a,b[i],2,48);
			TUWnd.setString(m_iWndBuyTrainPrm,i+8,a);
		}
		TUWnd.setTextFC(m_iWndBuyTrainPrm,6,c|0x2000000);
		TUWnd.setTextFC(m_iWndBuyTrainPrm,11,c|0x2000000);
		// Row 11 is overwritten with the total price, the unit price times the displayed count.
		LongToFundString(ref f,(long)Train.getPrice(v)*(m_iBuyTrainCom+1),13);
		TUWnd.setString(m_iWndBuyTrainPrm,11,f);
	}
	// WM_PAINT
	public void paint(Graphics g)
	{
		// m_bPaint stays 1 for the whole draw, which makes renewPutArea wait. Clearing
		// m_bWaitingPaint lets the next renewal through after this paint.
		m_bPaint=1;
		m_bWaitingPaint=0;
		g.@lock();
		m_tug.m_g=g;
		m_tug.setFont(getDJFont());
		Win32.glClear(Win32.GL_COLOR_BUFFER_BIT|Win32.GL_DEPTH_BUFFER_BIT);
		Win32.glDisable(Win32.GL_DEPTH_TEST);
		// States below 15 show title windows. State 14 shows the map-building message instead of
		// the menu.
		if(m_iState<15){
			TUWnd2.put(m_iWndBG);
			TUWnd2.put(m_iWndTitleBG);
			if(m_iState<14){
				TUWnd2.put(m_iWndTitleMenu);
			}
			if(m_iState==1){
				TUWnd2.put(m_iWndTitleHajime);
			}
			if(m_iState==2){
				TUWnd2.put(m_iWndTitleLogin);
			}
			if(m_iState<14&&m_iMsgWait>0){
				TUWnd2.put(m_iWndMsg);
			}
			if(m_iState==14){
				TUWnd.setString(m_iWndMsg,0,toJ_String("マップを作っています"));
				TUWnd2.put(m_iWndMsg);
			}
		}else{
			if(m_bPutMap!=0){
				putMapS(g);
			}else if(m_sba[5]>=2){
				paint3D(g);
			}else{
				paint2D(g);
			}
			paintWnd(g);
		}
		g.unlock(1);
		// The depth test, turned off for this flat drawing, is turned back on before returning.
		Win32.glEnable(Win32.GL_DEPTH_TEST);
		m_bPaint=0;
		m_bWaitNF=0;
		m_dwLastRefresh=Module1.timeGetTime();
	}
	// 2Dの地図：メッシュ、線路、信号、列車、カーソル
	public void paint2D(Graphics g)
	{
		int my,mx,i;
		int s=m_iBlockSize;
		// The visible cell range has a margin of one cell on each side and is clamped to the map
		// bounds.
		int fy=getMYfromSY(0)-1;
		int ty=getMYfromSY(Frame.getHeight())+1;
		int fx=getMXfromSX(0)-1;
		int tx=getMXfromSX(Frame.getWidth())+1;
		for(my=(fy>0?fy:0);my<=ty&&my<m_swa[0];my++){
			for(mx=(fx>0?fx:0);mx<=tx&&mx<m_swa[1];mx++){
				drawMesh(g,getSXfromMX(mx),getPYfromMY(my)-s,s,getMeshColor(getMapTyp(my,mx)));
			}
			g.@lock();
		}
		// Rail.m_iaPutList holds 12 entries per rail, and the first entry is passed to
		// putSignal2D.
		for(i=0;i<Rail.m_iaPutList.Length;i+=12){
			putRail2D(i);
			putSignal2D(Rail.m_iaPutList[i]);
			g.@lock();
		}
		for(i=0;i<Train.size();i++){
			if(Train.isArrange(i)==0){
				continue;
			}
			m_tug.setColor(Train.m_Clr[i]);
			// Each car is a square about a third of a block wide, centred on its position. Drawing
			// stops at the first negative getRSIndex.
			for(int m=0;Train.getRSIndex(i,m)>=0;m++){
				g.fillRect(getSXfromRX(Train.getRCX(i,m))-s/6,getPYfromRY(Train.getRCY(i,m))-s/6,s/3+1,s/3+1);
			}
			g.@lock();
		}
		if(m_iCmdNow!=0){
			putCursorR(g);
		}
		if(m_iCmdNow==4104||m_bBunkiDia!=0){
			drawArrow();
		}
		m_tug.setColor(16777215);
		g.drawRect(getSXfromMX_AX(),getPYfromMY_AY()-s,s,s);
		m_tug.setColor(0);
		g.drawRect(getSXfromMX_AX()+1,getPYfromMY_AY()-s+1,s-2,s-2);
	}
	// 窓：下の状態の行（m_sba[4]の行数）、メッセージ、開いている窓
	public void paintWnd(Graphics g)
	{
		g.@lock();
		int[][] rows={new int[]{m_iWndDate,m_iWndTime,m_iWndFund},new int[]{m_iWndCoordinateM,m_iWndCoordinateH},new int[]{m_iWndCoordinateR}};
		TUWnd.setString(m_iWndCoordinateM,0,toJ_String("X"+m_swa[5].ToString().PadLeft(4)+" Y"+m_swa[4].ToString().PadLeft(4)));
		TUWnd.setString(m_iWndCoordinateH,0,toJ_String("高さ"+Map.getZ(m_swa[4],m_swa[5]).ToString().PadLeft(5)));
		// m_sba[4]&3 gives 0 to 3 status rows, each placed up from the bottom by
		// fontSize*(r+1)*13/6. With font size 12, row 0 sits 26 above the bottom. In row 0, only
		// the fund window is shown unless m_bPutDateTime is set.
		for(int r=0;r<(m_sba[4]&3);r++){
			foreach(int w in rows[r]){
				if(r==0&&w!=m_iWndFund&&m_bPutDateTime==0){
					continue;
				}
				TUWnd.m_iaY[w]=Frame.getHeight()-getFontSize()*(r+1)*13/6;
				TUWnd2.put(w);
			}
		}
		if(m_bCCost!=0){
			setWndCost(m_sqwCost);
			TUWnd2.put(m_iWndCost);
		}
		if(m_bRailTyp!=0){
			TUWnd.setString(m_iWndRailTyp,2,toJ_String("速度"+(m_iRailSpd*5).ToString().PadLeft(4)+"km/h"));
			TUWnd2.put(m_iWndRailTyp);
		}
		if(m_bPutTrainStC!=0){
			TUWnd2.put(m_iWndTrainStateC);
		}
		if(m_bCmd!=0){
			TUWnd2.put(m_iWndCmd);
		}
		if(m_iSubCmdPos!=0){
			TUWnd2.put(m_iSubCmdPos);
		}
		if(m_bWndChoice!=0){
			TUWnd2.put(m_iWndChoice);
		}
		if(m_bStation!=0){
			putStationWait();
			putStation();
		}
		if(m_bFormCmd!=0){
			putFormDia();
		}
		if(m_bBunkiCmd!=0){
			putPointDia();
		}
		if(m_bFormCmd!=0||m_bBunkiCmd!=0){
			TUWnd2.put(m_iWndDiaTime);
		}
		if(m_bTravelerCmd!=0){
			putTravelerPrm();
			TUWnd2.put(m_iWndTravelerPrm);
			TUWnd2.put(m_iWndTravelerCmd);
		}
		if(m_iCmdNow==4106){
			TUWnd2.put(m_iWndTrainNameA);
		}
		// ---- 情報：選んでいる項目の窓
		if(m_iSubCmdPos==m_iWndCInfo){
			putInfo();
			// The info submenu shows the assets window when its position is 0, otherwise the
			// income window.
			TUWnd2.put(TUWnd2.m_ia2Pos[m_iWndCInfo]==0?m_iWndAssets:m_iWndIncome);
		}
		// ----
		if(m_bTrain!=0){
			TUWnd2.put(m_iWndTrainList);
		}
		if(m_bBuyTrainList!=0){
			TUWnd2.put(m_iWndBuyTrainList);
		}
		if(m_bBuyTrainPrm!=0){
			TUWnd2.put(m_iWndBuyTrainPrm);
		}
		if(m_bTrainCmd!=0){
			putTrainPrm();
			TUWnd2.put(m_iWndTrainPrm);
			TUWnd2.put(m_iWndTrainCmd);
			if(m_iaTrainPassenger!=null){
				TUWnd2.put(m_iWndTrainPassenger);
			}
		}
		if(m_iCmdNow==4105){
			TUWnd2.put(m_iWndTrainNameA);
		}
		if(m_bDrive!=0){
			TUWnd.setString(m_iWndDriveStateA,0,toJ_String("速度"+(m_iDriveSpeed/10).ToString().PadLeft(5)+"km/h"));
			TUWnd.setString(m_iWndDriveStateA,1,toJ_String("上限"+(m_iDriveMaxSpeed/10).ToString().PadLeft(5)+"km/h"));
			TUWnd.setString(m_iWndDriveStateA,2,toJ_String("ハンドル"+m_iDriveHandle.ToString().PadLeft(6)));
			TUWnd2.put(m_iWndDriveStateA);
		}
		if(m_bYesNo!=0){
			TUWnd2.put(m_iWndYesNo);
		}
		if(m_bCSystem!=0){
			TUWnd2.put(m_iWndSystem);
		}
		// ---- 月末の決算
		if(m_iAccountWait>0){
			TUWnd2.put(m_iWndAccount);
		}
		// ----
		if(m_iMsgWait>0){
			TUWnd2.put(m_iWndMsg);
		}
	}
	// 地図の種類の色（全体図と同じ色）
	public int getMeshColor(int t)
	{
		// House and office types use the same ranges as isHouse and isOffice. Types 0 to 7 come
		// from the table, and anything unmatched gets 16777215.
		if(t>=8&&t<=23){
			return 0x999999;
		}
		if(t>=25&&t<=36){
			return 12303359;
		}
		if(t>=37&&t<=48){
			return 16759739;
		}
		int[] c={0x3366CC,10092543,14535782,11180339,0x448833,1131554,12630160,0x886644};
		return (t>=0&&t<8)?c[t]:16777215;
	}
	public void drawMesh(Graphics g, int x, int y, int s, int c)
	{
		m_tug.setColor(c);
		// Cells are filled unless m_bPutSketch is set. With m_bPutSketch set, outlines are drawn
		// only when m_sba[11] is also nonzero. Blocks wider than 14 are inset by 1, and blocks
		// wider than 10 get a second inner outline.
		if(m_bPutSketch==0){
			g.fillRect(x,y,s,s);
		}else if(m_sba[11]!=0){
			if(m_iBlockSize>14){
				x=x+1;
				y=y+1;
				s=s-2;
			}
			g.drawRect(x,y,s,s);
			if(m_iBlockSize>10){
				g.drawRect(x+1,y+1,s-2,s-2);
			}
		}
	}
}
