class EOFException
{
	/*constructor*/
	public EOFException()
	{
	}
}
