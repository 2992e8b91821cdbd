partial class Rail
{
	/// <summary>
	/// A rail reference is an index below 16384, plus the flag 16384 for the reversed direction;
	/// resize refuses 16384 rails or more.
	/// </summary>
	public const int IFC=16383;		//レール番号のマスク
	public const int LFC0000=16384;	//向き・駅のフラグ
	//型
	//0…地上
	//1…高架
	public static sbyte[] m_typ;
	//速度
	public static sbyte[] m_spd;

	//座標
	public static short[] m_iFZ;
	public static int[] m_iFY;
	public static int[] m_iFX;
	public static short[] m_iTZ;
	public static int[] m_iTY;
	public static int[] m_iTX;

	//兵站線の番号
	public static short[] m_iHS;

	//信号
	public static short[] m_iSS;
	public static short[] m_iSE;

	//長さのキャッシュ。
	public static int[] m_iLenC;

	//入り口。
	//i = n * 4 + b * 2 + i
	//n…レール番号
	//b…始点か終点か
	//iは一つずつの方。
	//v…繋がっているレール
	public static int[] m_ia4Con;


	//地図データに引き渡すリスト
	public static int[] m_iaPutList;

	public static void init_ary()
	{
		// checkSize rebuilds both caches at the current size, with connections at -2, meaning not
		// yet computed.
		m_iLenC = null;
		m_ia4Con = null;
		checkSize();
	}
}
