class WaitingRide {
public  short[] m_swT;
public  void addTraveler(int tr){
	if(m_swT!=null){
		int t1	= 0;
		while(t1<m_swT.Length){
			if(m_swT[t1]<0){
				m_swT[t1]=(short)tr;
				return;
			}
			t1++;
		}
	}
	m_swT	= TUJLib.arrayadd(m_swT,(short)tr);
}
public  void clearTraveler(){
	m_swT=null;
}
public  void delTraveler(int tr){
	int t1	= size();
	while(--t1>=0){
		if(m_swT[t1]==tr){
			m_swT[t1]=(short)-1;
			break;
		}
	}
}
public  int getNum(){
	int t1;
	int t2;
	if(m_swT==null){
		t2=0;
	}else{
		t1=0;
		int t3=m_swT.Length;
		while(--t3>=0){
			if(m_swT[t3]>=0){
				t1+=(int) Traveler.m_swNP[m_swT[t3]];
			}
		}
		t2=t1;
	}
	return t2;
}
public  int size(){
	int t1	= m_swT.Length;
	return t1;
}

}
