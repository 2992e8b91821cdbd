/// <summary>
/// Keeps a static pool of travelers in five parallel arrays sharing one index, where a negative
/// m_swDI marks a free slot. m_sdwFT holds each traveler's state: zero or more is time elapsed on
/// the current step, int.MinValue is waiting at a station, and -1-ti is riding train ti. advance
/// moves time forward, takeTrain and trainGetOff switch travelers between waiting and riding, and
/// the renew methods rebuild the Station waiting lists and Train passenger counts from the arrays.
/// </summary>
internal class Traveler {
	/// <summary>
	/// Upper bound on the slot count; getNewIndex stops growing the arrays once size reaches it.
	/// </summary>
	public static int m_max;
	public static int m_timesc;
	
	

	/****** public static short[] m_*[], int[] m_*[] ******/
	
	public static short[] m_swDI;  // Destination.m_*[]
	public static sbyte[] m_sbDTI; // Destination.m_*[]
	public static sbyte[] m_sbTRI; // (api)Transfer.m_*[]

	public static int[] m_sdwFT; // Train.m_*[]/Station.m_*[]
	public static short[] m_swNP; // Train.m_iPassenger[]/Station.m_wrT[]
	
	/****** public static short[] m_ (end) ******/
	
	public static int add(int di, int ft, int np) {
		int index;

		// A negative di is refused with -1 because it would read as a free slot, and -2 means the
		// pool is full.
		if (di < 0) {
		    return -1;
			
		} else {
			index = getNewIndex();
			if (index < 0) {
				return -2;
				
			} else {
				m_swDI[index] = (short) di;
				// A new traveler starts on the first transfer and route step, with ft as its
				// elapsed time.
				m_sbDTI[index] = (sbyte) 0;
				m_sbTRI[index] = (sbyte) 0;
				m_sdwFT[index] = ft;
				m_swNP[index] = (short) np;

				return index;
			}
		}
	}

	public static int count() {
		int count = 0;

		int n;
		for (n = size() - 1; n >= 0; n--) {
			if (isValid(n) != 0) {count += 1;}
		}

		return count;
	}

	public static int getNewIndex() {
		int n;

		// Reuses the first free slot, otherwise grows by one: with 3 valid slots and m_max 5,
		// resize(4) runs and 3 is returned.
		for (n = 0; n < size(); n++) {
		    if (isValid(n) == 0) {return n;}
		}
		if (n >= m_max) {
		    return -1;
		} else {
			resize(n + 1);
			return n;
		}
	}

	public static int[] advance(int aft) {
		int n;
		// The returned array holds a flat pair {di, np} for each traveler whose trip ended during
		// this call.
		int[] move = null; // int {index_r_x4,sec_total_s,dti,np,tri,page}*x

		move = new int[0];

		for (n = size() - 1; n >= 0; n--) {
			if (isValid(n) == 0) {continue;}
			
			if (Destination.isTrain(m_swDI[n],m_sbDTI[n]) != 0) { // 待鉄道客
				// A traveler on a train leg joins the waiting list of its first route station
				// once; int.MinValue then stops a second join, and riders are skipped because
				// their value is negative.
				if (m_sdwFT[n] >= 0) { // 列車待合室
					int ri = getRoute(n,0) & Rail.IFC;
					Station.addWaitingRide(ri,n);
					
					m_sdwFT[n] = int.MinValue;
				} //if
				
			} else { // 経過時間加算
				int scs;

				m_sdwFT[n] += aft;
				
				while (true) { // 経過時間処理

					// Each route step costs speed*125; with speed 2 and 600 elapsed, two steps are
					// consumed (600 to 350 to 100) and the loop stops at 100 < 250.
					scs = Destination.getScheduledSpeedRoute(m_swDI[n],m_sbDTI[n],m_sbTRI[n]) * 125;
					if (m_sdwFT[n] < scs){break;}
					
					m_sdwFT[n] -= scs;
					m_sbTRI[n] += (sbyte) 1;
					
					// Until the route ends the loop keeps consuming steps with the leftover time.
					if(Destination.isEndRoute(m_swDI[n],m_sbDTI[n],m_sbTRI[n]) == 0){continue;}
					
					m_sbTRI[n] = (sbyte) 0;
					m_sbDTI[n] += (sbyte) 1;
					
					// When a route ends the traveler moves to the next transfer at step 0; if more
					// transfers follow, the loop stops, and later calls handle that transfer.
					if(Destination.isEndTransfer(m_swDI[n],m_sbDTI[n]) == 0){
						break;
					}
					
					// The trip is over, so di and np are recorded before the slot is freed.
					move = TUJLib.arrayadd(move,m_swDI[n]);
					move = TUJLib.arrayadd(move,m_swNP[n]);

					m_swDI[n] = (short) -1;
					break;
				} //for
			} //if
		} //for

		return move;
	}

	public static int createClone(int n,int p) {
		// Copies the state of n into a new slot with p people; returns -1 when no slot is free.
		int index = getNewIndex();
		if (index < 0) {
		    return -1;
		} else {
			m_swDI[index] = m_swDI[n];
			m_sbDTI[index] = m_sbDTI[n];
			m_sbTRI[index] = m_sbTRI[n];
			m_sdwFT[index] = m_sdwFT[n];
			m_swNP[index] = (short) p;

			return index;
		}
	}

	public static float getAngle(int n) {
		return Destination.getAngle(m_swDI[n],m_sbDTI[n],m_sbTRI[n]);
	}

	public static int getAngleZ(int n) {
	    return 0;
	}

	public static int[] getTakeTrainList(int ti) {
		int n;
		int[] list = null;

		list = new int[0];

		for (n = 0; n < size(); n++) {
			if (Destination.isTrain(m_swDI[n],m_sbDTI[n]) == 0){continue;} // 途中下車data用
			if (m_sdwFT[n] == (-1 - ti)) {list = TUJLib.arrayadd(list,n);}
		}

		return list;
	}

	public static int getStationIndex(int n,int tri) {
		return Transfer.getRI(getTransferIndex(n),tri) - Rail.LFC0000;
	}

	public static int getStationIndexEnd(int n) {
		return Transfer.getRIEnd(getTransferIndex(n)) - Rail.LFC0000;
	}

	public static J_String getStationName(int n,int tri) {
		return Station.getName(getStationIndex(n,tri));
	}

	public static J_String getStationNameEnd(int n) {
		return Station.getName(getStationIndexEnd(n));
	}

	public static int getTypeStart(int n) {return Destination.getTypeStart(m_swDI[n]);}

	public static int getTypeEnd(int n) {return Destination.getTypeEnd(m_swDI[n]);}

	public static int[] getStationWaitingList(int si) { // {si,np}xN
		int n;
		int i;
		int[] sw = null;
	    int[] tp = null;
		int[] swtp = null;

		// Counts, per final station, the travelers waiting at si, then packs {station, count}
		// pairs and drops stations with no count before sorting.
		sw = new int[Station.size()];

		for (n = size() - 1; n >= 0; n--) { // 終着地集計
			if (isValid(n) == 0){continue;}

			if (m_sdwFT[n] != int.MinValue){continue;} // 輸送中と待機者のみ
			if (si != (getRoute(n,m_sbTRI[n]) & Rail.IFC)){continue;} // 出発駅

			sw[getRouteEnd(n) & Rail.IFC] += m_swNP[n];
		} //for

		tp = new int[Station.size() * 2];
		i = 0;

		for (n = 0; n < Station.size(); n++) {
			if (sw[n] <= 0){continue;} // no data

			tp[i] = n; i += 1;
			tp[i] = sw[n]; i += 1;
		}

		swtp = TUJLib.arrayresize(tp,i);
		return TUJLib.sortAry(swtp,2,1,1);
	}

	public static void init() {
	    // Empties the pool and clears the station and train tallies so that none point at the old
	    // travelers.
	    resize(0);
		
		Station.clearWaitingRide();
		Train.clearPassenger();
	}

	public static byte isMax() {
		return (byte)((size() == m_max) ? 1 : 0);
	}

	public static void renewStationWaitingRide() { // 駅の待機者補正
		int n;

		Station.clearWaitingRide();

		for (n = size() - 1; n >= 0; n--) {
			if (isValid(n) != 0 && m_sdwFT[n] == int.MinValue) { //  有効 && 待機者
				Station.addWaitingRide(getRoute(n,m_sbTRI[n]) & Rail.IFC,n); // 始発駅,待機者Index
			}
		}
	}

	public static void renewTrainPassenger() { // 列車の乗客補正 - 駅の乗客処理してから
		int n;
		int ti;

		Train.clearPassenger();

		for (n = size() - 1; n >= 0; n--) {
			if (isValid(n) != 0) {
				// Decodes the train: -3 gives ti 2. Zero or more gives a negative ti, and
				// int.MinValue wraps to int.MaxValue, so walkers and waiters fail the range check.
				ti = -m_sdwFT[n] - 1;

				if ((ti >= 0) && (ti < Train.size())) {
					Train.addPassenger(ti,m_swNP[n]);
				}
			}
		}
	}

	public static int[] takeTrain(int ti) {
		int n;
		int sum;
		int fs;
		int ts;
		int ci;
		int[] a = null;

		a = new int[3];
		
		// Gets the station where train ti boards, then takes waiting travelers there whose next
		// stop ts is first reached by ti.
		int si = Form.m_st[Train.m_NF[ti]]; // 乗車駅

		for (n = size() - 1; n >= 0; n--) {
			if (isValid(n) == 0){continue;}
			if (m_sdwFT[n] != int.MinValue){continue;} // 待機者
			fs = getRoute(n,m_sbTRI[n]) & Rail.IFC; // 乗車駅
			if (fs != si) {continue;}
			
			ts = getRoute(n,m_sbTRI[n] + 1) & Rail.IFC; // 降車駅
			if (Train.searchFirstArrive(fs,ts) != ti) {continue;}
			
			// The code reads the return as how many fit: zero means the train is full, and a
			// smaller number splits the group.
			sum = Train.addPassenger(ti,m_swNP[n]); // 乗務可能人数設定
			if (sum == 0) { // 定員多
				break;
				
			} else if (sum != m_swNP[n]) { // 乗れない奴はやりきれねえ
				// The rest of the group waits at fs in a clone; if no clone can be made, the seats
				// just added are taken back and boarding stops.
				ci = createClone(n,m_swNP[n] - sum);
				if (ci < 0) { // 新規できねえ
					Train.m_iPassenger[ti] -= sum;
					break;
				}

				m_swNP[n] = (short) sum; // 乗れない奴はまだ待ってもらう
				Station.addWaitingRide(fs,ci);
			}

			Station.delWaitingRide(fs,n);

			// a[0] counts all who boarded; people on their first step go to a[1] or a[2] by
			// whether the start type is a house.
			a[0] += m_swNP[n];
			if (m_sbTRI[n] == (sbyte) 0) { // 出発待ちの場合
				if (Map.isHouse(getTypeStart(n)) != 0) {
					a[1] += m_swNP[n]; // 出発待合室
				} else {
					a[2] += m_swNP[n]; // 出発ホーム(渡り廊下
				}
			}

			m_sdwFT[n] = -1 - ti;     // 乗客
			// Boarding advances the step, so the current route entry is now the station to get off
			// at, as trainGetOff expects.
			m_sbTRI[n] += (sbyte) 1;
		} //for

		return a;
	}

	public static int[] trainGetOff(int ti) {
		int n;
		int ts;
		int[] a = null;
		int si = Form.m_st[Train.m_NF[ti]]; // 降車駅

		a = new int[3];

		for (n = 0; n < size(); n++) {
			if (isValid(n) == 0){continue;}
			if (m_sdwFT[n] != (-1 - ti)){continue;} // 乗車者
			
			ts = getRoute(n,m_sbTRI[n]) & Rail.IFC; // 降車者 - 降車駅
			if (ts != si){continue;}
			
			a[0] += m_swNP[n];
			Train.addPassenger(ti,-m_swNP[n]);

			// With route left, the traveler waits at ts for another train; otherwise the transfer
			// ends, a[1] or a[2] counts it by end type, and it walks the next transfer from time
			// 0.
			if (Destination.isEndRoute(m_swDI[n],m_sbDTI[n],m_sbTRI[n] + 1) == 0) { // 降車継続
				Station.addWaitingRide(ts,n);
				m_sdwFT[n] = int.MinValue;
				continue; // 降車
			}
			
			if (Map.isHouse(getTypeEnd(n)) != 0) { // 降車終了
				a[1] += m_swNP[n];
			} else {
				a[2] += m_swNP[n];
			}

			m_sbTRI[n] = (sbyte) 0;
			m_sbDTI[n] += (sbyte) 1;
			m_sdwFT[n] = 0;
		} //for

		return a;
	}

	public static int[] getPassengerList(int ti) {
		int n;
		int[] list = null;

		list = new int[0];

		for(n = size() - 1; n >= 0; n--) {
			if ((isValid(n) != 0) && (ti == (-1 - m_sdwFT[n]))) {list = TUJLib.arrayadd(list,n);}
		}
		return list;
	}

	public static int[] getPassengerListSort(int ti) { // 降車駅の順
		int n;
		int i;
		int j;
		int[] a = null;
		int[] b = null;

		b = getPassengerList(ti);
		a = new int[0];
		for (j = b.Length - 1; j >= 0; j--) {
			n = b[j];
			int si = getStationIndexEnd(n);

			// Builds {end station, people} pairs for riders of ti, adding to a pair when the
			// station is already there.
			i = TUJLib.searchIndexColumn(a,2,0,si);
			if (i < 0) {
				a = TUJLib.arrayadd(a,si,m_swNP[n]);
			} else {
				a[i*2+1] += m_swNP[n]; // np添え字
			}
		} //for
		return TUJLib.sortAry(a,2,1,1);
	}

	public static int getRoute(int n,int tri) {return Destination.getRoute(m_swDI[n],m_sbDTI[n],tri);}

	public static int getRouteEnd(int n) {return Destination.getRouteEnd(m_swDI[n],m_sbDTI[n]);}

	public static int getTransferIndex(int n) {return Destination.getTI(m_swDI[n],m_sbDTI[n]);}

	public static int getTransferEnd(int n) {return Destination.getTIEnd(m_swDI[n]);}

	public static int[] getRYX(int n) {
		// Riders take the train's position; all others get a position from their route step and
		// elapsed time.
		if ((m_sdwFT[n] < 0)
			&& (m_sdwFT[n] != int.MinValue)
			&& (Destination.isTrain(m_swDI[n],m_sbDTI[n]) != 0)) {
			return Train.getRCYX(-m_sdwFT[n] - 1,0);
		} else {
			return Destination.getRYX(m_swDI[n],m_sbDTI[n],m_sbTRI[n],m_sdwFT[n]);
		}
	}
	
	public static float[] getRYXf(int n) {
		if ((m_sdwFT[n] < 0)
			&& (m_sdwFT[n] != int.MinValue)
			&& (Destination.isTrain(m_swDI[n],m_sbDTI[n]) != 0)) {
			return Train.getRCYXf(-m_sdwFT[n] - 1,0);
		} else {
			return Destination.getRYXf(m_swDI[n],m_sbDTI[n],m_sbTRI[n],m_sdwFT[n]);
		}
	}

	public static byte isStart(int n) {
		// Gives 1 only for valid travelers with elapsed time zero or more, so not waiting and not
		// riding.
		return (byte)((m_swDI[n] >= 0) && (m_sdwFT[n] >= 0) ? 1 : 0); // 出発(待機/輸送)していない
	}

	public static byte isUseDestination(int n,int[] da) { // d[]に含まれるか
		int i;

		for (i = da.Length - 1; i >= 0; i--) { // sort不要
			if (m_swDI[n] == da[i]) {return 1;}
		}
		return 0;
	}

	public static byte isUseDestination(int di) { // diに含まれるか
		int n;

		for (n = size() - 1; n >= 0; n--) { // sort不要
			if ((isValid(n) != 0) && (m_swDI[n] == di)) {return 1;}
		}
		return 0;
	}

	public static byte isValid(int n) { // 有効なTravelerか
		// An index past the end counts as invalid instead of throwing.
		return (byte)((n >= size()) ? 0 : (m_swDI[n] >= 0) ? 1 : 0);
	}

	public static void remove(int n) {m_swDI[n] = -1;}

	public static void remove_Destination(int[] da) {
		int n;

		for (n = size() - 1; n >= 0; n--) { // sort不要
			if (isUseDestination(n,da) != 0) {remove(n);} // 旅行者削除
		}
	}

	public static void remove_Station(int si) {
	    // Removal cascades from station to transfers to destinations to travelers, then both
	    // tallies are rebuilt, train passengers first.
	    remove_Destination(Destination.remove_Transfer(Transfer.remove_Station(si)));

		// 旅客取集
		renewTrainPassenger();
		renewStationWaitingRide();
	}

	public static void resize(int n) {
		// All five arrays are resized together so one index names one traveler in each.
		m_swDI = TUJLib.arrayresize(m_swDI,n);
		m_sbDTI = TUJLib.arrayresize(m_sbDTI,n);
		m_sbTRI = TUJLib.arrayresize(m_sbTRI,n);
		m_sdwFT = TUJLib.arrayresize(m_sdwFT,n);
		m_swNP = TUJLib.arrayresize(m_swNP,n);
	}

	public static int[] searchIndex(int y,int x,int s) {
		int n;
		int[] rgn = null;
		int[] a = null;

		rgn = new int[0];

		for (n = size() - 1; n >= 0; n--) {
			if (isValid(n) == 0){continue;}
			if (isStart(n) == 0){continue;}

			a = getRYX(n);
			if (a == null){continue;}

			// The test is an inclusive square: y 10 and s 2 accept rows 8 to 12.
			if ((a[0] >= (y - s)) && (a[0] <= (y + s)) && (a[1] >= (x - s)) && (a[1] <= (x + s))) {
				rgn = TUJLib.arrayadd(rgn,n);
			}
		}
		return rgn;
	}

	public static void setTrainNonPlacement(int ti) {
		int n;

		for (n = 0; n < size(); n++) {
			if (isValid(n) == 0){continue;}
			if (m_sdwFT[n] != (-1 - ti)){continue;}
			
			// Frees every rider of ti before the train itself is taken off.
			m_swDI[n] = -1;
		}
		Train.setNonPlacement(ti);
	}

	public static void setTrainNonPlacement_RZYX(int rz,int ry,int rx) {setTrainNonPlacement_Rail(Rail.getAll_RZYX(rz,ry,rx));}

	public static void setTrainNonPlacement_Rail(int rn) {
		int n;
		int trs;
		
		for (n = 0; n < Train.size(); n++) {
			if (Train.isValid(n) == 0){continue;}

			// Walks each train's chain of segments until -1 and matches either rail end against
			// rn; a train with several matching segments is processed each time.
			for (trs = Train.m_rs[n];trs != -1;trs = Train_rs.m_ac[trs * 2 + 1]) {
				if (((Train_rs.m_ari[trs * 2] & Rail.IFC) == rn) || ((Train_rs.m_ari[trs * 2 + 1] & Rail.IFC) == rn)) {
					setTrainNonPlacement(n);
				}
			}
		}
	}

	public static void setTrainNonPlacement_Rail(int[] rn) {
	    int n;

		// Uses every fifth element of rn as the rail index.
		for (n = 0; n < rn.Length; n += 5) {
		    setTrainNonPlacement_Rail(rn[n]);
		}
	}

	public static int size() {return m_swDI.Length;}
}
