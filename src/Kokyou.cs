// 構内の定数
class Kokyou
{
	public const int dKokyouSpeed=150;		// 構内速度 [0.1km/h]
	public const short dBuildNijoukido=-3;	// 列車未配置（m_NF の -1:駅なし、-2:発車中 とは別）
}
