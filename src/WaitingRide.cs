/// <summary>
/// Holds traveler ids in a short array where -1 marks a freed slot: addTraveler reuses the first
/// negative slot before growing, and getNum sums Traveler.m_swNP over live entries.
/// </summary>
class WaitingRide {
public  short[] m_swT;
public  void addTraveler(int tr){
	if(m_swT!=null){
		int i	= 0;
		while(i<m_swT.Length){
			if(m_swT[i]<0){
				m_swT[i]=(short)tr;
				return;
			}
			i++;
		}
	}
	m_swT	= TUJLib.arrayadd(m_swT,(short)tr);
}
public  void clearTraveler(){
	m_swT=null;
}
public  void delTraveler(int tr){
	int i	= size();
	while(--i>=0){
		if(m_swT[i]==tr){
			m_swT[i]=(short)-1;
			break;
		}
	}
}
public  int getNum(){
	int sum;
	int ret;
	if(m_swT==null){
		ret=0;
	}else{
		sum=0;
		int i=m_swT.Length;
		while(--i>=0){
			if(m_swT[i]>=0){
				sum+=Traveler.m_swNP[m_swT[i]];
			}
		}
		ret=sum;
	}
	return ret;
}
public  int size(){
	return m_swT.Length;
}

}
