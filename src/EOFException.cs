/// <summary>
/// DataInputStream.readByte throws this once the read position reaches the end of the buffer.
/// </summary>
class EOFException:IOException
{
	/*constructor*/
	public EOFException()
	{
	}
}
