/// <summary>
/// Sends a byte body with HTTP POST and builds the form-style field string that such a body
/// carries.
/// </summary>
class TUFile
{
public static void write(HttpConnection hc,sbyte[] b)
{
OutputStream w;
w=null;
w=hc.openOutputStream();
w.write(b);
w.close();
}
public static unsafe HttpConnection connectHttp(sbyte* s,sbyte[] b)
{
HttpConnection hc;
hc=Connector.open(s,Connector.READ_WRITE,1);
hc.setRequestMethod(HttpConnection.POST);
write(hc,b);
// The body is written and its stream closed before connect is called.
hc.connect();
return hc;
}
//id=..&pass=..&apl=..&cmd=..&prm=..
public static void getPostHed(ref J_String a,J_String id,J_String pass,J_String apl,J_String cmd,J_String prm)
{
// Values are appended as given, with no escaping, and a newline ends the string.
a=new J_String();
a.op_AdditionAssignment("id=");
a.op_AdditionAssignment(id);
a.op_AdditionAssignment("&pass=");
a.op_AdditionAssignment(pass);
a.op_AdditionAssignment("&apl=");
a.op_AdditionAssignment(apl);
a.op_AdditionAssignment("&cmd=");
a.op_AdditionAssignment(cmd);
a.op_AdditionAssignment("&prm=");
a.op_AdditionAssignment(prm);
a.op_AdditionAssignment("\n");
}
}
