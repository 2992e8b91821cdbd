/*
 * Fetches an HTTP response body through TUFile.connectHttp, reading 1024-byte chunks into a
 * growing byte array, and returns it as a J_String, or null on IOException.
 */
using System.IO;

class ComLib {
static public  unsafe J_String connectHttp(sbyte *s,sbyte[] b){
	HttpConnection hc=null;
	sbyte[] buf=null;
	sbyte[] sba=new sbyte[0];
	InputStream is2=null;
	int n=0;
	J_String str=null;
	try{
		hc = TUFile.connectHttp(s,b);
		buf=new sbyte[1024];
		is2	= hc.openInputStream();
		while((n=is2.read(buf))>0){sba=TUJLib.arrayresize(sba,sba.Length+n);System.Array.Copy(buf,0,sba,sba.Length-n,n);}
		is2.close();
		str=new J_String(sba);
		hc.close();
	}catch(IOException){
		return null;
	}
	return str;
}
}
