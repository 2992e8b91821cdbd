/// <summary>
/// Declares an empty type that has no fields or methods of its own.
/// </summary>
class Integer
{
}
