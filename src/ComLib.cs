using System.IO;

class ComLib {
static public  unsafe J_String connectHttp(sbyte *s,sbyte[] b){
	HttpConnection hc=null;
	sbyte[] t2=null;
	sbyte[] t4=new sbyte[0];
	InputStream is2=null;
	int t3=0;
	J_String sj1=null;
	try{
		hc = TUFile.connectHttp(s,b);
		t2=new sbyte[1024];
		is2	= hc.openInputStream();
		while((t3=is2.read(t2))>0){t4=TUJLib.arrayresize(t4,t4.Length+t3);System.Array.Copy(t2,0,t4,t4.Length-t3,t3);}
		is2.close();
		sj1=new J_String(t4);
		hc.close();
	}catch(IOException){
		return null;
	}
	return sj1;
}
}
