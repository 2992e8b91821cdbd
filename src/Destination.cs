/*
 * Keeps a growable table of destination entries in static arrays. Each entry takes four start/end
 * coordinates in m_swaP and eight transfer numbers in m_swaT, padded with -1. An entry counts as
 * present only while its first transfer slot is non-negative. add reuses an identical entry or the
 * first free one, and del frees an entry and then asks Transfer to delete transfers no other entry
 * still uses. Most getters look up a transfer number with getTI and pass it to Transfer, where
 * invalid input comes back as -1 or null. compress and decompress move m_swaT to and from m_swaC,
 * and any resize discards m_swaC.
 */
using System;

/// <summary>
/// 終着情報
/// </summary>
class Destination
{
    /// <summary>
    /// Cap on the number of slots, not on valid entries; add returns -2 once no free slot exists
    /// below it.
    /// </summary>
    public static int m_max;  // 終着の最大登録数 
    /// <summary>
    /// Four shorts per entry at n*4: start Y, start X, end Y, end X. Its length divided by 4 gives
    /// size().
    /// </summary>
    public static short[] m_swaP; // ブロック座標
    /// <summary>
    /// Eight shorts per entry at n*8, with unused slots set to -1; slot 0 &lt; 0 means the entry is
    /// free.
    /// </summary>
    public static short[] m_swaT; // 利用乗り継ぎ配列 乗り継ぎ番号配列
    /// <summary>
    /// Holds the TUJLib.compressSW form of m_swaT between compress and decompress; resize and
    /// freeCompressArea empty it.
    /// </summary>
    public static short[] m_swaC; // 圧縮データー
    /// <summary>
    /// 終着情報を登録する
    /// </summary>
    /// <param name="fgy">出発Y座標</param>
    /// <param name="fgx">出発X座標</param>
    /// <param name="tgy">到着Y座標</param>
    /// <param name="tgx">到着X座標</param>
    /// <param name="ta">乗り継ぎ配列</param>
    /// <returns>終着情報のインデックス</returns>
    public static int add(int fgy, int fgx, int tgy, int tgx, int[] ta)
    {
        // 同じ終着データーがないか調べる
        int i;
        // Free slots are skipped, so a deleted entry whose stale coordinates still match is never
        // returned.
        for (i = 0; i < size(); i++)
        {
            if (isValid(i) == 0)
            {				
				continue;
            }
            int addrP = i * 4;
            int addrT = i * 8;
            // 形状座標が一致しているとき
            if (fgy == m_swaP[addrP] && fgx == m_swaP[addrP + 1] && tgy == m_swaP[addrP + 2] && tgx == m_swaP[addrP + 3])
            {
                // 乗り継ぎ配列を比較
                int j;
                // A null ta is compared as an empty list.
                int n = (ta == null) ? 0 : ta.Length;
                for (j = 0; j < n; j++)
                {
                    if (ta[j] != m_swaT[addrT + j])
                    {
                        break;
                    }
                }
                // The stored list must end exactly where ta ends. For example, stored [3,5,-1,…]
                // with ta=[3] gives j=1, but slot 1 holds 5, so no match; ta=[3,5] matches.
                if (j == n && (n == 8 || m_swaT[addrT + n] < 0))
                {
                    return i;
                }
            }
        }
        // 同じ終着が無いとき。
        // 空きスペースを探す
        for (i = 0; i < size(); i++)
        {
            // Stops at the first free slot; if none is found, i equals size() and the table must
            // grow.
            if (isValid(i) == 0)
            {
                break;
            }
        }
        // Returns -2 when the chosen slot index would reach m_max.
        if (i >= m_max)
        {
            // 空きスペースなし
            // データー領域が最大値以上ならば
            return -2;  // 空きスペースなし
        }
        else
        {
            // 領域を広げる
            if (i == size())
            {
                // Grows by one entry; resize pads m_swaT with -1 and also empties m_swaC.
                resize(i + 1);
			}
			// ためておく場所
			int addrP = i * 4;
			int addrT = i * 8;

            m_swaP[addrP] = (short)fgy;
            m_swaP[addrP + 1] = (short)fgx;
            m_swaP[addrP + 2] = (short)tgy;
            m_swaP[addrP + 3] = (short)tgx;

            // 乗り継ぎの初期化
            for (int j = 0; j < 8; j++)
            {
                // All eight slots are cleared first so a shorter ta leaves no transfers from the
                // slot's earlier occupant.
                m_swaT[addrT + j] = -1;
            }

            // 乗り継ぎのデフォは空
            if (ta == null)
            {
                m_swaT[addrT] = -1;
            }
            else // 乗り継ぎの初期化
            {
                for (int j = 0; j < ta.Length; j++)
                {
                    m_swaT[addrT + j] = (short)(ta[j]);
                }
            }
            //データー登録OK
            return i;
        }
	}
    /// <summary>
    /// 利用者のいる終着情報の数
    /// </summary>
    public static int count()
    {
        // Counts valid entries only; freed slots inside the table are not included.
        int cou=0;
        // データー登録数をチェック
		for(int i = size() -1; i >= 0; i--)
        {
            if (isValid(i) != 0 )
            {
				cou++;
            }
        }
        return cou;
    }
    /// <summary>
    /// ブロック終着の乗換数
    /// </summary>
    public static int countTI(int n)
    {
        // Counts leading non-negative transfer slots. Because getTI returns -1 for an invalid n, a
        // free or out-of-range entry gives 0.
        for (int i = 0; i < 8; i++)
        {
            if (getTI(n, i) < 0)
            {
                return i;
            }
        }
        return 8;
    }
    /// <summary>
    /// データーを圧縮する
    /// </summary>
    public static void compress()
    {
        // Compresses only m_swaT; m_swaP stays uncompressed.
        m_swaC = TUJLib.compressSW(m_swaT);
    }
    /// <summary>
    /// データーを解凍する
    /// </summary>
    public static void decompress()
    {
        // Replaces m_swaT with the decompressed copy and then drops m_swaC, so compress must have
        // run since the last resize.
        m_swaT = TUJLib.decompressSW(m_swaC);
        freeCompressArea();
    }
    /// <summary>
    /// 圧縮領域を開放する 
    /// </summary>
    public static void freeCompressArea()
    {
        // Swaps in an empty array and forces a full garbage collection.
        m_swaC = new short[0];
        GC.Collect();
    }
    /// <summary>
    /// 不使用乗り継ぎ情報を削除する
    /// </summary>
    public static void del(int n)
    {
        int i;
        int[] ti = null;
        // The transfer numbers are copied before remove(n): once slot 0 is -1, getTI reports -1
        // for every slot of n.
        ti = new int[8];
        for (i = 0; i < 8; i++)
        {
            ti[i] = getTI(n, i);
        }
        // Freeing n first means its own references no longer count in isUseTransfer, so transfers
        // only it used get deleted.
        remove(n);
        // Stops at the first empty slot.
        for (i = 0; i < 8 && ti[i] >= 0; i++)
        {
            if (isUseTransfer(ti[i]) == 0)
            {
                Transfer.del(ti[i]);
            }
        }
    }
    /// <summary>
    /// 指定 ブロックY,X 番目の座標取得
    /// </summary>
    public static int getPB(int n, int i)
    {
        // i from 0 to 3 picks start Y, start X, end Y or end X, divided by Map.m_bms with integer
        // truncation.
        return m_swaP[n * 4 + i] / Map.m_bms;
    }
    /// <summary>
    /// ブロックインデックス
    /// </summary>
    public static int getBI(int n, int i)
    {
        int ret;
        if (isValid(n) == 0)
        {
            ret = -1; //エラー
        }
        else
        {
            // i=0 uses the start point and i=1 the end point. For example, with Map.m_bms=32 and
            // Sub.m_iBX=10, Y=70 and X=40 give 2*10+1=21.
            ret = getPB(n, i * 2) * Sub.m_iBX + getPB(n, i * 2 + 1);
        }
        return ret;
    }
    /// <summary>
    /// 出発Y座標
    /// </summary>
    public static int getSY(int n)
    {
        int ret = (int)m_swaP[n * 4];  // 出発地点のピクセルY座標
        return ret;
    }
    /// <summary>
    /// 出発X座標
    /// </summary>
    public static int getSX(int n)
    {
        int ret = (int)m_swaP[n * 4 + 1]; // 出発地点のピクセルX座標
        return ret;
    }
    /// <summary>
    /// 目的地Y座標
    /// </summary>
    public static int getEY(int n)
    {
        int ret = (int)m_swaP[n * 4 + 2];  // 目的地点のピクセルY座標
        return ret;
    }
    /// <summary>
    /// 目的地X座標
    /// </summary>
    public static int getEX(int n)
    {
        int ret = (int)m_swaP[n * 4 + 3]; // 目的地点のピクセルX座標
        return ret;
    }
    /// <summary>
    /// ブロック車両を指定すると駅序列を返す
    /// </summary>
    public static int getStationIndex(int n, int dti, int tri)
    {
        // Subtracts the Rail.LFC0000 offset, the same offset Transfer.remove_Station compares
        // against.
        return Transfer.getRI(getTI(n, dti), tri) - Rail.LFC0000;
    }
	/// <summary>
	/// 指定した乗継線配列がある
    /// </summary>
    public static byte isUseTransfer(int n, int[] ta)
    {
		// Returns 1 if entry n holds any of the numbers in ta; ta must not be null.
		for(int i = ta.Length -1;i >= 0;i--)
		{
			if(isUseTransfer(n,ta[i]) == 1)
			{
				return 1;
			}
		}
		return 0;
    }
    /// <summary>
    /// 指定した終着が指定した乗継線を使ったかどうか
    /// </summary>
    public static byte isUseTransfer(int n, int ti)
    {
        int i;
        // Reads m_swaT directly without isValid, so n must be below size(). A negative ti matches
        // the -1 padding of any entry with fewer than eight transfers.
        for (i = 0; i < 8; i++)
        {
            if (m_swaT[n*8 + i] == ti)
            {
                return 1;
            }
        }
        return 0;
    }
    /// <summary>
    /// 指定した乗換が使われているかどうか
    /// </summary>
    public static byte isUseTransfer(int tn)
    {
        int i, j;
        // Looks only at valid entries; returns 1 at the first reference to tn.
        for (i = 0; i < size(); i++)
        {
            if (isValid(i) == 0)
            {
                continue;
            }
            for (j = 0; j < 8; j++)
            {
                if (getTI(i, j) == tn)
                {
                    return 1;
                }
            }
        }
        return 0;
    }
    /// <summary>
    /// 乗継線の経路番号の取得
    /// </summary>
    public static int getRoute(int n, int dti, int tri)
    {
        // An invalid n or dti gives getTI -1, and Transfer.getRI then also returns -1.
        return Transfer.getRI(getTI(n, dti), tri);
    }
    /// <summary>
    /// 乗継線の最後にある経路番号の取得
    /// </summary>
    public static int getRouteEnd(int n, int dti)
    {
        return Transfer.getRIEnd(getTI(n, dti));
    }
    /// <summary>
    /// 指定乗換と指定経路と指定乗継線ポイントの角度
    /// </summary>
    public static float getAngle(int n, int dti, int tri)
    {
        // Transfer.getAngle returns -1 when the transfer number is invalid.
        return Transfer.getAngle(getTI(n, dti), tri);
    }
    /// <summary>
    /// 指定乗継線の連続した経路で指定距離上のY,X座標を取得
    /// </summary>
    public static int[] getRYX(int n, int dti, int tri, int ms)
    {
        // Returns null when getTI yields -1, because Transfer.getRYX checks isValid.
        return Transfer.getRYX(getTI(n, dti), tri, ms);
    }
    /// <summary>
    /// 指定乗継線の連続した経路で指定距離上のY,X座標を取得  浮動小数点型
    /// </summary>
    public static float[] getRYXf(int n, int dti, int tri, int ms)
    {
        return Transfer.getRYXf(getTI(n, dti), tri, ms);
    }
    /// <summary>
    /// 出だし
	/// </summary>
    public static int[] getRYXStart(int n)
    {
        // Uses the first transfer of the entry.
        return Transfer.getRYXStart(getTI(n, 0));
    }
    /// <summary>
    /// 終わり
	/// </summary>
	public static int[] getRYXEnd(int n)
	{
		// Uses the last non-negative transfer, found by getTIEnd.
		return Transfer.getRYXEnd(getTIEnd(n));
    }
    /// <summary>
    /// 乗継線の経路番号の取得
    /// </summary>
    public static int getRouteIndex(int n, int dti, int tri)
    {
        // Gives the same result as getRoute.
        return Transfer.getRI(getTI(n, dti), tri);
    }
    /// <summary>
    /// 指定乗換と指定経路の終点座標のアドレスの取得
    /// </summary>
    public static int getRouteTYXAddress(int n, int dti, int tri)
    {
        return Transfer.getRouteTYXAddress(getTI(n, dti), tri);
    }
    /// <summary>
    /// 指定乗換と指定経路の予定速度の取得[km/h]
    /// </summary>
    public static int getScheduledSpeedRoute(int n, int dti, int tri)
    {
        return Transfer.getScheduledSpeedRoute(getTI(n, dti), tri);
    }
    /// <summary>
    /// 乗り換え経路の種類
    /// </summary>
    public static int getTransferTyp(int n, int dti)
    {
        int ret;
        int ti = getTI(n, dti);
        // Covers both an empty slot (-1) and a transfer that has since been freed.
        if (Transfer.isValid(ti) == 0)
        {
            ret = -1; //エラー
        }
        else
        {
            ret = Transfer.m_typ[ti];
        }
        return ret;
    }
    /// <summary>
    /// 乗継線の最初の種別
    /// </summary>
    public static int getTypeStart(int n)
    {
        return Transfer.getTypeStart(getTI(n, 0));
    }
    /// <summary>
    /// 乗継線の最後の種別
    /// </summary>
    public static int getTypeEnd(int n)
    {
        return Transfer.getTypeEnd(getTIEnd(n));
    }
    /// <summary>
    /// 乗継線の乗継番号の取得
    /// </summary>
    public static int getTI(int n, int dti)
    {
        int ret;
        // Returns -1 for a free entry, an n outside size(), or a dti outside 0 to 7.
        if (isValid(n) == 0 || dti < 0 || dti >= 8)
        {
            ret = -1; //エラー
        }
        else
        {
            ret = m_swaT[n * 8 + dti];
        }
        return ret;
    }
    /// <summary>
    /// 乗継線の最後に有る乗継の取得
    /// </summary>
    public static int getTIEnd(int n)
    {
        // Scans from slot 7 down and returns the last stored transfer, or -1 for an invalid or
        // empty entry.
        for (int i = 7; i >= 0; i--)
        {
            int ti = getTI(n, i);
            if (ti >= 0)
            {
                return ti;
            }
		}
		return -1;
    }
    /// <summary>
    /// 乗り継ぎ初期化
    /// </summary>
    public static void init()
    {
        // Empties all three arrays; m_max is left unchanged.
        resize(0);
    }
    /// <summary>
    /// 終わり乗継番号が有るかどうか
    /// </summary>
    public static byte isEndRoute(int n, int dti, int tri)
    {
        return Transfer.isEndRoute(getTI(n, dti), tri);
    }
    /// <summary>
    /// 終わり乗継番号が有るかどうか
    /// </summary>
    public static byte isEndTransfer(int n, int dti)
    {
        byte flg;
        // Returns 1 when the slot is empty, out of range, or the entry is invalid.
        flg = (getTI(n, dti) < 0)?(byte)1:(byte)0;
        return flg;
    }
    /// <summary>
    /// 列車の乗継線かどうか
    /// </summary>
    public static byte isTrain(int n, int dti)
    {
        return Transfer.isTrain(getTI(n, dti));
    }
    /// <summary>
    /// 列車の乗継線かどうか
    /// </summary>
    public static byte isTrain(int n)
    {
        // Checks slot 1, the second transfer, unlike isWalk, which checks slot 0.
        return Transfer.isTrain(getTI(n, 1));
    }
    /// <summary>
    /// 有効なデーターかを調べる
    /// </summary>
    public static byte isValid(int n)
    {
        if (n < 0 || n >= size())
        {
            return 0; //エラー
        }
        else
        {
            // Only slot 0 decides validity; coordinates and slots 1 to 7 of a freed entry keep
            // their old values.
            return (m_swaT[n * 8] < 0)?(byte)0:(byte)1;
        }
    }
    /// <summary>
    /// 徒歩の乗継線かどうか
    /// </summary>
    public static byte isWalk(int n)
    {
        return Transfer.isWalk(getTI(n, 0));
    }
    /// <summary>
    /// 指定終着情報を削除する  
    /// </summary>
    public static void remove(int n)
    {
        // 終着情報削除
        m_swaT[n * 8] = -1;
    }
    /// <summary>
    /// 指定乗換を削除する
    /// </summary>
    public static byte removeTransfer(int tn)
    {
        // Returns 0 without deleting while any valid entry still references tn; otherwise it calls
        // Transfer.remove and returns 1.
        int i, j;
        for (i = 0; i < size(); i++)
        {
            if (isValid(i) == 0)
            {
                continue;
            }
            for (j = 0; j < 8; j++)
            {
                if (m_swaT[i * 8 + j] == tn)
                {
                    return 0; // 利用中ならば戻る
                }
            }
        }
        // ここまで来たら使われていない
        Transfer.remove(tn);
        return 1;
    }
    /// <summary>
    /// 有効なブロック行先を駅配列に登録
    /// </summary>
    public static void renewBlockDestination()
    {
        // Each valid entry is sent to the block that contains its start point.
        for (int i = 0; i < size(); i++)
        {
            if (isValid(i) == 0)
            {
                continue;
            }
            // The start type of the first transfer decides whether the entry is sent as a house
            // destination or as another destination.
            if (Map.isHouse(getTypeStart(i)) == 1)
            {
                // ブロックに行先を送る☆家番号
                Block.addDestinationH(getSY(i) / Map.m_bms, getSX(i) / Map.m_bms, i);
            }
            else
            {
                // ブロックに行先を送る☆終着番号
                Block.addDestinationO(getSY(i) / Map.m_bms, getSX(i) / Map.m_bms, i);
            }
        }
    }
    /// <summary>
    /// 指定乗替を使った終着を削除する 配列にして返す
    /// </summary>
    public static int[] remove_Transfer(int[] ta)
    {
        int[] ra = null;
        ra = new int[0];
        // 指定経路を利用している乗り継ぎを探す
        for (int i = size() - 1; i >= 0; i--)
        {
            if (isUseTransfer(i, ta) == 1)
            {
                remove(i);
                ra = TUJLib.arrayadd(ra, i);
            }
        }
		return ra;
	}
    /// <summary>
    /// 乗り継ぎデーター領域をリサイズ
    /// </summary>
    public static void resize(int n)
    {
        m_swaP = TUJLib.arrayresize(m_swaP, n * 4);
        // New transfer slots are filled with -1, so appended entries start out free.
        m_swaT = TUJLib.arrayresize(m_swaT, n * 8, -1);
        // Any compressed copy is discarded because it no longer matches the table size.
        m_swaC = new short[0];
    }
    /// <summary>
    /// 乗り継ぎデーター数
    /// </summary>
    public static int size()
    {
        // The entry count comes from m_swaP, so m_swaP and m_swaT must always be resized together.
        return m_swaP.Length / 4;
    }
}
