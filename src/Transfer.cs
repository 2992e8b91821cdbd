/*
 * Keeps a growable table of transfer entries in static arrays: a type per entry in m_typ, where -1
 * marks a free slot, four coordinates in m_swaP, and up to eight route numbers in m_swaR, padded
 * with -1. add reuses an identical entry or the first free slot below m_max. Removing an entry
 * also removes each of its routes that no other valid entry references, through Route.remove.
 * Route numbers at or above Rail.LFC0000 are treated as station references and are never passed to
 * Route.remove. Getters pass route numbers to Route, and invalid input comes back as -1 or null.
 */
using System;

/// <summary>
/// 乗り継ぎ情報の管理クラス
/// </summary>
class Transfer
{
    /// <summary>
    /// Cap on the number of slots; add returns -1 once no free slot exists below it.
    /// </summary>
    public static int m_max; // 乗り継ぎの最大登録数
    /// <summary>
    /// Type per entry; a negative value marks the slot free. Type 6 is tested by isTrain, and
    /// values below 2 by isWalk.
    /// </summary>
    public static sbyte[] m_typ;  // 種類
    public static short[] m_swaP; // 出発地点の座標
    /// <summary>
    /// Eight route numbers per entry at n*8, padded with -1.
    /// </summary>
    public static short[] m_swaR; // 利用経路配列 経路番号
    public static short[] m_swaC; // 圧縮データー
    // ==========================================================
    /// <summary>
    /// 乗り継ぎを登録する
    /// </summary>
    /// <param name="typ">乗換の種類</param>
    /// <param name="fgy">出発Y座標</param>
    /// <param name="fgx">出発X座標</param>
    /// <param name="tgy">到着Y座標</param>
    /// <param name="tgx">到着X座標</param>
    /// <param name="ra">経路配列</param>
    /// <returns>乗り継ぎ情報のインデックス</returns>
    public static int add(int typ, int fgy, int fgx, int tgy, int tgx, int[] ra)
    {
        // 経路は8本まで
        if (ra.Length > 8)
        {
            // More than eight routes cannot fit in one entry. The same -1 is also returned when
            // the table is full. ra must not be null.
            return -1;
        }
        // 同じ乗り継ぎデーターがないか調べる
        int i;
        for (i = 0; i < size(); i++)
        {
            // A match needs the same type as well as the same points and route list.
            if (isValid(i) == 1 && typ == m_typ[i])
            {
                int addrP = i * 4;
                int addrR = i * 8;
                // 出発地点 、 到着地点 が一致しているとき
                if (fgy == m_swaP[addrP] && fgx == m_swaP[addrP + 1] && tgy == m_swaP[addrP + 2] && tgx == m_swaP[addrP + 3])
                {
                    // 経路データーのチェック
                    int j;
                    for (j = 0; j < ra.Length; j++)
                    {
                        if (ra[j] != m_swaR[addrR + j])
                        {
                            break;
                        }
                    }
                    // The stored list must end where ra ends: ra=[4] does not match a stored
                    // [4,9,-1,…].
                    if (j == ra.Length && (j == 8 || m_swaR[addrR + j] < 0))
                    {
                        return i;
                    }
                }
            }
        }
        // 同じ乗り継ぎデーターが無いとき。
        // 空きスペースを探す
        for (i = 0; i < size(); i++)
        {
            if (isValid(i) == 0)
            {
                break;
            }
        }
        // Fails when the first free slot index reaches m_max.
        if (i >= m_max)
        {
            // 空きスペースなし
            // データー領域が最大値以上ならば
            return -1;
        }
        else
        {
            // 領域を広げる
            if (i == size())
            {
                // Appends one slot; resize pads m_typ with -1.
                resize(i + 1);
            }
            // ためておく場所
            int addrP = i * 4;
            int addrR = i * 8;
            m_typ[i] = (sbyte)typ;
            m_swaP[addrP] = (short)fgy;
            m_swaP[addrP + 1] = (short)fgx;
            m_swaP[addrP + 2] = (short)tgy;
            m_swaP[addrP + 3] = (short)tgx;
            // 経路のデフォは空
            for (int j = 0; j < 8; j++)
            {
                // All eight route slots are cleared so no routes from the slot's earlier occupant
                // remain.
                m_swaR[addrR + j] = -1;
            }
            // 経路の初期化
            for (int j = 0; j < ra.Length; j++)
            {
                m_swaR[addrR + j] = (short)ra[j];
            }
            //データー登録OK
            return i;
        }
    }
    public static int add(int typ, int fgy, int fgx, int tgy, int tgx, int st0, int st1)
    {
        int[] ra = null;
        // Wraps the two route numbers into an array and uses the general add.
        ra = new int[2];
        ra[0] = st0;
        ra[1] = st1;
        return add(typ, fgy, fgx, tgy, tgx, ra);
    }
    /// <summary>
    /// 利用者のいる乗り継ぎの数
    /// </summary>
    public static int count()
    {
        int cou = 0;
        // データー登録数をチェック
        for (int i = size() - 1; i >= 0; i--)
        {
            if (isValid(i) == 1)
            {
                cou++;
            }
        }
        return cou;
    }
    /// <summary>
    /// 乗り継ぎ経路の利用乗り物数
    /// </summary>
    public static int countRoute(int n)
    {
        // Reads m_swaR without isValid, so n must be below size(); the result is the number of
        // leading non-negative routes.
        int ki = n * 8;
        for (int i = 0; i < 8; i++)
        {
            if (m_swaR[ki + i] < 0)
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
        // Compresses only the route table.
        m_swaC = TUJLib.compressSW(m_swaR);
    }
    /// <summary>
    /// データーを解凍する
    /// </summary>
    public static void decompress()
    {
        // Requires an earlier compress since the last resize, because resize empties m_swaC.
        m_swaR = TUJLib.decompressSW(m_swaC);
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
    /// 使われていない乗り継ぎ経路を削除する
    /// </summary>
    public static void del(int n)
    {
        int i;
        int[] ri = null;
        // Route numbers are copied first, because after remove(n) getRI returns -1 for every slot
        // of n.
        ri = new int[8];
        for (i = 0; i < 8; i++)
        {
            ri[i] = getRI(n, i);
        }
        // remove already tries removeRoute on each slot, and the loop below calls Route.remove for
        // routes that are still unreferenced.
        remove(n);
        for (i = 0; i < 8 && ri[i] >= 0; i++)
        {
            if (isUseRoute(ri[i]) == 0)
            {
                Route.remove(ri[i]);
            }
        }
    }
    /// <summary>
    /// その経路が使われているかどうか
    /// </summary>
    public static byte isUseRoute(int rn)
    {
        // Returns 1 at the first valid entry that references rn.
        int i,j;
        for (i = 0; i < size(); i++)
        {
            if (isValid(i) == 0)
            {
                continue;
            }
            for (j = 0; j < 8; j++)
            {
                if (getRI(i, j) == rn)
                {
                    return 1;
                }
            }
        }
        return 0;
    }
    /// <summary>
    /// 指定乗継線ポイント個の角度
    /// </summary>
    public static float getAngle(int n, int tri)
    {
        float ret;
        if (isValid(n) == 0)
        {
            ret = -1;
        }
        else
        {
            // The tri index is not range-checked here, unlike in getRI.
            ret = Route.getAngle(m_swaR[n * 8 + tri]);
        }
        return ret;
    }
    /// <summary>
    /// 指定乗継線の連続した経路で指定距離上のY,X座標を取得
    /// </summary>
    public static int[] getRYX(int n, int tri, int ms)
    {
        int[] ret;
        if (isValid(n) == 0)
        {
            // Returns null for a free or out-of-range entry.
            ret = null;
        }
        else
        {
            ret = Route.getRYX(m_swaR[n * 8 + tri], ms);
        }
        return ret;
    }
    /// <summary>
    /// 指定乗継線の連続した経路で指定距離上のY,X座標を取得  浮動小数点型
    /// </summary>
    public static float[] getRYXf(int n, int tri, int ms)
    {
        float[] ret;
        if (isValid(n) == 0)
        {
            ret = null;
        }
        else
        {
            ret = Route.getRYXf(m_swaR[n * 8 + tri], ms);
        }
        return ret;
    }
    /// <summary>
    /// 出だし
    /// </summary>
    public static int[] getRYXStart(int n)
    {
        // Position at distance 0 on the first route.
        return Route.getRYX(getRI(n, 0), 0);
    }
    /// <summary>
    /// 終わり
    /// </summary>
    public static int[] getRYXEnd(int n)
    {
        // Position at distance 0 on the last non-negative route.
        return Route.getRYX(getRIEnd(n), 0);
    }
    /// <summary>
    /// 乗継線の経路番号の取得
    /// </summary>
    public static int getRI(int n, int tri)
    {
        int ret;
        // Returns -1 for a free entry, an n outside size(), or a tri outside 0 to 7.
        if (isValid(n) == 0 || tri < 0 || tri >= 8)
        {
            ret = -1; //エラー
        }
        else
        {
            ret = m_swaR[n * 8 + tri];
        }
        return ret;
    }
    /// <summary>
    /// 乗継線の最後にある経路番号の取得
    /// </summary>
    public static int getRIEnd(int n)
    {
        // Scans from slot 7 down, returning the last stored route or -1.
        for (int i = 7; i >= 0; i--)
        {
            int ri = getRI(n, i);
            if (ri >= 0)
            {
                return ri;
            }
        }
        return -1;
    }
    /// <summary>
    /// 指定乗換と指定経路の終点座標のアドレスの取得
    /// </summary>
    public static int getRouteTYXAddress(int n, int tri)
    {
        return Route.getTYXAddress(getRI(n, tri));
    }
    /// <summary>
    /// 指定乗換と指定経路の予定速度の取得[km/h]
    /// </summary>
    public static int getScheduledSpeedRoute(int n, int tri)
    {
        return Route.getScheduledSpeed(getRI(n, tri));
    }
    /// <summary>
    /// 乗継線の最初の種別
    /// </summary>
    public static int getTypeStart(int n)
    {
        // Reads the first route with argument 0; getTypeEnd reads the last route with argument 1.
        return Route.getType(getRI(n, 0), 0);
    }
    /// <summary>
    /// 乗継線の最後の種別
    /// </summary>
    public static int getTypeEnd(int n)
    {
        return Route.getType(getRIEnd(n), 1);
    }
    /// <summary>
    /// 乗り継ぎ初期化
    /// </summary>
    public static void init()
    {
        // Empties all arrays; m_max is left unchanged.
        resize(0);
    }
    /// <summary>
    /// 終わり経路番号が有るかどうか
    /// </summary>
    public static byte isEndRoute(int n, int tri)
    {
        byte flg;
        // Returns 1 for an empty slot, a bad index or an invalid entry.
        flg = (getRI(n, tri) < 0)?(byte)1:(byte)0;
        return flg;
    }
    /// <summary>
    /// 有効なデーターかを調べる
    /// </summary>
    public static byte isValid(int n)
    {
        if(n < 0 || n >= size())
        {
            return 0; //エラー
        }
        else
        {
            return (m_typ[n] < 0)?(byte)0:(byte)1;
        }
    }
    /// <summary>
    /// 列車の乗継線かどうか
    /// </summary>
    public static byte isTrain(int n)
    {
        byte flg;
        // Valid entries of type 6 only.
        flg = (isValid(n) == 1 && m_typ[n] == 6)?(byte)1:(byte)0;
        return flg;
    }
    /// <summary>
    /// 徒歩の乗継線かどうか
    /// </summary>
    public static byte isWalk(int n)
    {
        if(isValid(n) == 0)
        {
            return 0; //エラー
        }
        else
        {
            // Because valid types are non-negative, only types 0 and 1 count.
            return (m_typ[n] < 2)?(byte)1:(byte)0;
        }
    }
    /// <summary>
    /// 指定乗継線を削除する
    /// </summary>
    public static void remove(int n)
    {
        // 乗換削除
        m_typ[n] = -1;
        // 経路削除
        int i;
        // n is already free, so its own references do not keep a route alive. Padding of -1 and
        // station numbers are rejected by removeRoute's bounds check.
        for (i = 0; i < 8; i++)
        {
            removeRoute(m_swaR[n* 8 + i]);
        }
    }
    /// <summary>
    /// 指定経路を削除する   配列
    /// </summary>
    public static byte removeRoute(int[] ra)
    {
        int i;
        byte flg = 1;
        // Combines results with AND, so it returns 1 only if every route was removed; an empty
        // array returns 1.
        for (i = 0; i < ra.Length; i++)
        {
            flg &= removeRoute(ra[i]);
        }
        return flg;
    }
    /// <summary>
    /// 指定経路を削除する
    /// </summary>
    public static byte removeRoute(int rn)
    {
        // 経路の境界チェック
        if(rn < 0 || rn >= Rail.LFC0000)
        {
            // Negative values and station-coded numbers at or above Rail.LFC0000 are never removed
            // here.
            return 0;
        }
        // 指定経路を利用している乗り継ぎを探す
        for (int i = 0; i < size(); i++)
        {
            if (isValid(i) == 0)
            {
                continue;
            }
            for (int j = 0; j < 8; j++)
            {
                int ii = i*8+j;
                if (m_swaR[ii] < 0)
                {
                    // Stops at the end of the entry's route list.
                    break;
                }
                if (m_swaR[ii] == rn)
                {
                    return 0; // 利用していれば、戻る
                }
            }
        }
        // ここまで来れば経路は使われていない
        Route.remove(rn);
        return 1;
    }
    /// <summary>
    /// 指定駅 を削除する 配列にして返す
    /// </summary>
    public static int[] remove_Station(int si)
    {
        int[] ra = null;
        ra = new int[0];
        // 指定経路を利用している乗り継ぎを探す
        for (int i = size() - 1; i >= 0; i--)
        {
            if (isValid(i) == 0)
            {
                continue;
            }
            for (int j = 0; j < 8; j++)
            {
                int ii = i * 8 + j;
                // Only leading station-coded slots are checked. For example, [LFC0000+3, 12, …] is
                // checked for station 3 and then stops at 12; an entry that starts with an
                // ordinary route is never matched.
                if (m_swaR[ii] < Rail.LFC0000)
                {
                    break;
                }
                if (m_swaR[ii] - Rail.LFC0000 == si)
                {
                    ra = TUJLib.arrayadd(ra, i);
                    // Records the index, frees the entry, and breaks so the same entry is not
                    // added twice; indices come out in descending order.
                    remove(i);
                    break;
                }
            }
        }
        return ra;
    }
    /// <summary>
    /// 乗り継ぎデーター領域をリサイズ
    /// </summary>
    public static void resize(int i)
    {
        // New type slots are set to -1 so appended entries start out free; m_swaR gets no fill
        // value, and add writes all eight slots anyway.
        m_typ = TUJLib.arrayresize(m_typ, i, -1);
        m_swaP = TUJLib.arrayresize(m_swaP, i*4);
        m_swaR = TUJLib.arrayresize(m_swaR, i * 8);
        m_swaC = new short[0];
    }
    /// <summary>
    /// 乗り継ぎデーター数
    /// </summary>
    public static int size()
    {
        // The entry count comes from m_typ, so all three arrays must be resized together.
        return m_typ.Length;
    }
}
