/// <summary>
/// Byte values 1 and 0, used where the code keeps flags as bytes.
/// </summary>
class TUJConst
{
	public const byte TRUE=1;
	public const byte FALSE=0;
}
