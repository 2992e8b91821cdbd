using System.IO;

class ComLib {
static public  unsafe J_String connectHttp(sbyte *s,sbyte[] b){
	HttpConnection hc=null;
	sbyte[] t2=null;
	InputStream is2=null;
	int t3=0;
	J_String sj1=null;
	try{
		hc = TUFile.connectHttp(s,b);
		t2=new sbyte[1024];
		is2	= hc.openInputStream();
		t3=is2.read(t2);
		is2.close();
		sj1=new J_String(t2,0,t3);
		hc.close();
	}catch(IOException){
		return null;
	}
	return sj1;
}
}
