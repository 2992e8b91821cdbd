// Replacement of the Windows API for Linux/Mono: WinINet (InternetOpenA, InternetConnectA, HttpOpenRequestA,
// HttpSendRequestA, InternetReadFile, InternetCloseHandle) through System.Net.HttpWebRequest. The request is sent
// synchronously by HttpSendRequestA; the reply body is kept and read back by InternetReadFile.
using System;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;

unsafe static partial class Win32
{
	sealed class W32Internet { public string Agent, Proxy; public uint AccessType; }
	sealed class W32Connect { public W32Internet Session; public string Server; public ushort Port; }
	sealed class W32Request { public W32Connect Connect; public string Verb, Object; public bool Secure; public byte[] Reply; public int Pos; }

	public static void* InternetOpenA(sbyte* agent, uint accessType, sbyte* proxy, sbyte* bypass, uint flags)
	{
		// The bypass list and the flags are ignored here, unlike WinINet, where the bypass list
		// exempts hosts from the proxy.
		return W32Handles.Add(new W32Internet { Agent = FromSJIS(agent), AccessType = accessType, Proxy = FromSJIS(proxy) });
	}

	public static void* InternetConnectA(void* hInternet, sbyte* server, ushort port, sbyte* user, sbyte* pass, uint service, uint flags, void* context)
	{
		W32Internet s = W32Handles.Get<W32Internet>(hInternet);
		string host = FromSJIS(server);
		// The user name, password, service and flags are ignored here.
		if(s == null || string.IsNullOrEmpty(host)) return null;
		return W32Handles.Add(new W32Connect { Session = s, Server = host, Port = port });
	}

	public static void* HttpOpenRequestA(void* hConnect, sbyte* verb, sbyte* objectName, sbyte* version, sbyte* referrer, sbyte** acceptTypes, uint flags, void* context)
	{
		W32Connect c = W32Handles.Get<W32Connect>(hConnect);
		if(c == null) return null;
		// Of the flags only INTERNET_FLAG_SECURE is kept, and the HTTP version, referrer and
		// accept types are dropped, whereas WinINet sends the referrer and accept types as request
		// headers.
		string v = FromSJIS(verb), o = FromSJIS(objectName);
		return W32Handles.Add(new W32Request { Connect = c, Verb = string.IsNullOrEmpty(v) ? "GET" : v,
			Object = string.IsNullOrEmpty(o) ? "/" : o[0] == '/' ? o : "/" + o, Secure = (flags & 0x00800000/*INTERNET_FLAG_SECURE*/) != 0 });
	}

	// Sends verb http://server:port/object with the optional body; returns 0 when no reply came.
	public static int HttpSendRequestA(void* hRequest, sbyte* headers, uint headersLength, void* optional, uint optionalLength)
	{
		W32Request r = W32Handles.Get<W32Request>(hRequest);
		if(r == null) return 0;
		W32Connect c = r.Connect;
		int port = c.Port != 0 ? c.Port : r.Secure ? 443 : 80;
		try
		{
			HttpWebRequest q = (HttpWebRequest)WebRequest.Create((r.Secure ? "https://" : "http://") + c.Server + ":" + port + r.Object);
			q.Method = r.Verb;
			if(!string.IsNullOrEmpty(c.Session.Agent)) q.UserAgent = c.Session.Agent;
			if(c.Session.AccessType == 1/*INTERNET_OPEN_TYPE_DIRECT*/) q.Proxy = null;
			else if(c.Session.AccessType == 3/*INTERNET_OPEN_TYPE_PROXY*/ && !string.IsNullOrEmpty(c.Session.Proxy)) q.Proxy = new WebProxy(c.Session.Proxy);
			if(headers != null)
			{
				string hs = headersLength == 0xFFFFFFFF ? FromSJIS(headers) : SJIS.GetString((byte*)headers, (int)headersLength);
				foreach(string line in hs.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries))
				{
					int i = line.IndexOf(':');
					if(i <= 0) continue;
					string k = line.Substring(0, i).Trim(), v = line.Substring(i + 1).Trim();
					switch(k.ToLowerInvariant())
					{
						case "content-type": q.ContentType = v; break;
						case "accept": q.Accept = v; break;
						case "referer": q.Referer = v; break;
						case "user-agent": q.UserAgent = v; break;
						case "content-length": case "host": case "connection": break;
						default: q.Headers[k] = v; break;
					}
				}
			}
			if(optional != null && optionalLength > 0)
			{
				byte[] body = new byte[optionalLength];
				Marshal.Copy((IntPtr)optional, body, 0, body.Length);
				q.ContentLength = body.Length;
				using(Stream s = q.GetRequestStream()) s.Write(body, 0, body.Length);
			}
			else if(r.Verb != "GET" && r.Verb != "HEAD") q.ContentLength = 0;
			HttpWebResponse p;
			try { p = (HttpWebResponse)q.GetResponse(); }
			catch(WebException e) { p = e.Response as HttpWebResponse; if(p == null) throw; }	// an HTTP error status still is a reply
			using(p)
			using(Stream s = p.GetResponseStream())
			using(MemoryStream m = new MemoryStream())
			{
				s.CopyTo(m);
				r.Reply = m.ToArray();
				r.Pos = 0;
			}
			return 1;
		}
		catch(System.Exception) { r.Reply = null; return 0; }
	}

	public static int InternetReadFile(void* hFile, void* buffer, uint toRead, uint* read)
	{
		W32Request r = W32Handles.Get<W32Request>(hFile);
		if(read != null) *read = 0;
		if(r == null || r.Reply == null) return 0;
		int n = (int)System.Math.Min(toRead, (uint)(r.Reply.Length - r.Pos));
		if(n > 0) { Marshal.Copy(r.Reply, r.Pos, (IntPtr)buffer, n); r.Pos += n; }
		if(read != null) *read = (uint)n;
		return 1;
	}

	public static int InternetCloseHandle(void* h)
	{
		object o = W32Handles.Get(h);
		if(!(o is W32Internet || o is W32Connect || o is W32Request)) return 0;
		W32Handles.Remove(h);
		return 1;
	}
}
