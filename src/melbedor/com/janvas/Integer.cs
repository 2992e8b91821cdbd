class Integer
{
}
