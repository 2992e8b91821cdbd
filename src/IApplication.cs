/// <summary>
/// getCurrentApp builds a fresh instance per call, and no state is kept between calls.
/// </summary>
class IApplication
{
public static int LAUNCH_BROWSER=1;
public static IApplication getCurrentApp()
{
IApplication r;
r=new IApplication();
return r;
}
public IApplication():base()
{
}
}
