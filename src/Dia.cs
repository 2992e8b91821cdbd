// 列車ダイヤの定数
class Dia
{
	public const int LFD=256;	// 列車1本あたりのダイヤ記録数
	public const int LSZ=18;	// 列車名のバイト数（駅名と同じ）
	/// <summary>
	/// A negative value never equals a zero-based index, so it marks an empty entry.
	/// </summary>
	public const int dNull=-1;	// ダイヤの空き
}
