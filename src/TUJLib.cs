 /// <summary>
 /// Static helpers for integer-grid geometry, array building and searching, a run-length codec and
 /// C-style byte strings. None of them share any state. The append and resize helpers return the
 /// resized array, so callers must keep the returned reference. Several vector helpers write their
 /// result into an argument and return that same array, so a caller that still needs its input must
 /// pass a copy: addVector, addVector_f, subVector, reduction, arrayreverse and compareVector.
 /// Lines are held as long[3] {a, b, c} meaning a*y + b*x + c = 0, and getPointOfIntersection
 /// returns points in the homogeneous form {w, Y, X}, meaning (Y / w, X / w), which
 /// getCrossOfSegment, getPointOfSlant and isPointOnLine divide out. compressSB/compressSW and
 /// decompressSB/decompressSW encode and decode one shared format.
 /// </summary>
 internal class TUJLib {

    /// <summary>
    /// Negates negatives and passes zero and positives through; the int overload below does the
    /// same.
    /// </summary>
    static public long abs(long n) {

        long val;

        val = n;
        if (val < 0) {
            val = -val;
        }

        return val;

     }
    static public int abs(int n) {

        int val;

        val = n;
        if (val < 0) {
            val = -val;
        }

        return val;
    }
    /// <summary>
    /// Appends one value. The copy is one longer than a, or length 1 when a is null, and v goes in
    /// the last slot, so {4, 9} plus 7 gives {4, 9, 7}.
    /// </summary>
    static public short[] arrayadd(short[] a, short v) {

        int length = 1;
        if (a != null) {
            length = length+a.Length;
        }

        short[] a2 = null;
        a2 = arrayresize(a, length);

        a2[length-1] = v;

        return a2;

    }

    /// <summary>
    /// Appends four values in argument order by filling the last four slots from the end backwards,
    /// so {1} with 2, 3, 4, 5 gives {1, 2, 3, 4, 5}; a null a yields just the four values.
    /// </summary>
    static public int[] arrayadd(int[] a, int v0, int v1,int v2, int v3)
    {

        int length = 4;
        if (a != null) {
            length = length+a.Length;
        }

        int[] a2 = null;
        a2 = arrayresize(a, length);

        length--;a2[length] = v3;
        length--;a2[length] = v2;
        length--;a2[length] = v1;
        length--;a2[length] = v0;

        return a2;

    }

    /// <summary>
    /// Chains the one- and two-value overloads, reallocating once per value; the result is a with
    /// v0, v1, v2 appended in order.
    /// </summary>
    static public int[] arrayadd(int[] a, int v0, int v1,int v2)
    {
        int[] a2 = null;
        a2 = arrayadd(a, v0, v1);
        return arrayadd(a2, v2);
    }

    static public float[] arrayadd(float[] a, float v)
    {

        int length = 1;
        if (a != null) {
            length = length+a.Length;
        }

        float[] a2 = null;
        a2 = arrayresize(a, length);

        a2[length-1] = v;

        return a2;

    }


    static public int[] arrayadd(int[] a, int v0, int v1)
    {
        int[] a2 = null;
        a2 = arrayadd(a, v0);
        return arrayadd(a2, v1);
    }


    static public int[] arrayadd(int[] a, int v)
    {

        int length = 1;
        if (a != null) {
            length = length+a.Length;
        }

        int[] a2 = null;
        // A null a works here because System.Array.Resize creates a new zeroed array when handed
        // null.
        a2 = arrayresize(a, length);

        a2[length-1] = v;

        return a2;
    }


    /// <summary>
    /// Concatenates a then b. When either side is null the other array object itself is returned
    /// without copying, so the result can be the same object as an argument, and two nulls give
    /// null.
    /// </summary>
    static public long[] arrayadd(long[] a, long[] b) {

        long[] a2;
        long[] a3 = null;


        if (a == null) {
            a2 = b;
        } else if (b == null) {
            a2 = a;
        } else {
            a3 = arrayresize(a, a.Length+b.Length);
            JSystem.arraycopy(b, 0, a3, a.Length, b.Length);
            a2 = a3;
        }

        return a2;
    }

    /// <summary>
    /// Appends len values of b starting at b[idx]; a null b returns a as it is.
    /// </summary>
    static public int[] arrayadd(int[] a, int[] b, int idx, int len) {

        int[] a2;
        int[] a3 = null;


        if (a == null) {
            // With a null a the result comes from arrayresize_idx, which copies min(len, b.Length)
            // values; if b is null too, the result is len zeros.
            a2 = arrayresize_idx(b,idx,len);
        } else if (b == null) {
            a2 = a;
        } else {
            a3 = arrayresize(a, a.Length+len);
            JSystem.arraycopy(b, idx, a3, a.Length, len);
            a2 = a3;
        }

        return a2;
    }

    /// <summary>
    /// Same null rules as the long overload: a null side returns the other array object itself.
    /// </summary>
    static public int[] arrayadd(int[] a, int[] b) {

        int[] a2;
        int[] a3 = null;


        if (a == null) {
            a2 = b;
        } else if (b == null) {
            a2 = a;
        } else {
            a3 = arrayresize(a, a.Length+b.Length);
            JSystem.arraycopy(b, 0, a3, a.Length, b.Length);
            a2 = a3;
        }

        return a2;
    }

    static public uint[] arrayresize(uint[] src, int length) {

        // Array.Resize keeps the first min(old, new) elements and zero-fills any added slots.
        System.Array.Resize<uint>(ref src, length);
        uint[] a2 = src;

        return a2;
    }

    static public int[] arrayresize(int[] src, int length) {

        System.Array.Resize<int>(ref src, length);
        int[] a2 = src;

        return a2;
    }

    /// <summary>
    /// The copying resizes that follow share one pattern: allocate length slots, then copy the
    /// first min(length, src.Length) values of a non-null src, leaving the rest at the default
    /// value.
    /// </summary>
    static public System.ValueType[] arrayresize(System.ValueType[] src, int length) {

        int i;
        System.ValueType[] a = null;

        a = new System.ValueType[length];

        if (src != null) {

            if (length < src.Length) {
                i = length;
            } else {
                i = src.Length;
            }

            JSystem.arraycopy(src, 0, a, 0, i);

        }

        return a;

    }
    static public byte[] arrayresize(byte[] src, int length) {

        int i;
        byte[] a = null;

        a = new byte[length];

        if (src != null) {

            if (length < src.Length) {
                i = length;
            } else {
                i = src.Length;
            }

            JSystem.arraycopy(src, 0, a, 0, i);

        }

        return a;

    }

    /// <summary>
    /// Fills every slot with v before copying, so only the slots past src's length keep v: src {1,
    /// 2}, length 4, v 9 gives {1, 2, 9, 9}, and length 1 gives {1}.
    /// </summary>
    static public float[] arrayresize(float[] src, int length, float v) {

        int i;
        float[] a = null;

        a = new float[length];

        for(i = 0; i < length; i++) {
            a[i] = v;
        }

        if (src != null) {

            if (length < src.Length) {
                i = length;
            } else {
                i = src.Length;
            }

            JSystem.arraycopy(src, 0, a, 0, i);

        }

        return a;
    }

    static public float[] arrayresize(float[] src, int length) {

        int i;
        float[] a = null;

        a = new float[length];

        if (src != null) {

            if (length < src.Length) {
                i = length;
            } else {
                i = src.Length;
            }

            JSystem.arraycopy(src, 0, a, 0, i);

        }

        return a;
    }

    /// <summary>
    /// Same fill-then-copy order as the float overload, so v survives only past src's length.
    /// </summary>
    static public long[] arrayresize(long[] src, int length, long v) {

        int i;
        long[] a = null;

        a = new long[length];

        for(i = 0; i < length; i++) {
            a[i] = v;
        }

        if (src != null) {

            if (length < src.Length) {
                i = length;
            } else {
                i = src.Length;
            }

            JSystem.arraycopy(src, 0, a, 0, i);

        }

        return a;
    }

    static public long[] arrayresize(long[] src, int length) {

        int i;
        long[] a = null;

        a = new long[length];

        if (src != null) {

            if (length < src.Length) {
                i = length;
            } else {
                i = src.Length;
            }

            JSystem.arraycopy(src, 0, a, 0, i);

        }

        return a;
    }

    /// <summary>
    /// Same fill-then-copy order: v survives only in the slots past src's length.
    /// </summary>
    static public int[] arrayresize(int[] src, int length, int v) {

        int i;
        int[] a = null;

        a = new int[length];

        for(i = 0; i < length; i++) {
            a[i] = v;
        }

        if (src != null) {

            if (length < src.Length) {
                i = length;
            } else {
                i = src.Length;
            }

            JSystem.arraycopy(src, 0, a, 0, i);

        }

        return a;
    }

    /// <summary>
    /// Always allocates a new array, so the result never shares storage with src.
    /// </summary>
    static public int[] arrayresize_copy(int[] src, int length) {

        int i;
        int[] a = null;

        a = new int[length];

        if (src != null) {

            if (length < src.Length) {
                i = length;
            } else {
                i = src.Length;
            }

            JSystem.arraycopy(src, 0, a, 0, i);

        }

        return a;
    }

    /// <summary>
    /// v is cast to short for each slot, so values outside the short range wrap; 70000 is stored as
    /// 4464.
    /// </summary>
    static public short[] arrayresize(short[] src, int length, int v) {

        int i;
        short[] a = null;

        a = new short[length];

        for(i = 0; i < length; i++) {
            a[i] = (short)v;
        }

        if (src != null) {

            if (length < src.Length) {
                i = length;
            } else {
                i = src.Length;
            }

            JSystem.arraycopy(src, 0, a, 0, i);

        }

        return a;
    }


    static public short[] arrayresize(short[] src, int length) {

        int i;
        short[] a = null;

        a = new short[length];

        if (src != null) {

            if (length < src.Length) {
                i = length;
            } else {
                i = src.Length;
            }

            JSystem.arraycopy(src, 0, a, 0, i);

        }

        return a;
    }


    /// <summary>
    /// v is cast to sbyte, so 200 is stored as -56.
    /// </summary>
    static public sbyte[] arrayresize(sbyte[] src, int length, int v) {

        int i;
        sbyte[] a = null;

        a = new sbyte[length];

        for(i = 0; i < length; i++) {
            a[i] = (sbyte)v;
        }

        if (src != null) {

            if (length < src.Length) {
                i = length;
            } else {
                i = src.Length;
            }

            JSystem.arraycopy(src, 0, a, 0, i);

        }

        return a;
    }


    static public sbyte[] arrayresize(sbyte[] src, int length) {

        int i;
        sbyte[] a = null;

        a = new sbyte[length];

        if (src != null) {

            if (length < src.Length) {
                i = length;
            } else {
                i = src.Length;
            }

            JSystem.arraycopy(src, 0, a, 0, i);

        }

        return a;
    }


    /// <summary>
    /// Copies from src[idx] onward; the element count is min(length, src.Length), which does not
    /// subtract idx.
    /// </summary>
    static public int[] arrayresize_idx(int[] src, int idx, int length) {

        int i;
        int[] a = null;

        a = new int[length];

        if (src != null) {

            if (length < src.Length) {
                i = length;
            } else {
                i = src.Length;
            }

            JSystem.arraycopy(src, idx, a, 0, i);

        }

        return a;
    }

    /// <summary>
    /// Reverses a in place and returns the same array. The copy a2 is read while a is written;
    /// without it, the first half would be overwritten before it moved. {1, 2, 3} becomes {3, 2,
    /// 1}.
    /// </summary>
    static public int[] arrayreverse(int[] a) {

        int length;
        int value;
        int[] a2 = null;

        length = a.Length;

        a2 = new int[length];
        JSystem.arraycopy(a, 0, a2, 0, length);

        value = length-1;
        while(value >= 0) {
            a[value] = a2[length-value-1];
            value--;
        }

        return a;
    }

    /// <summary>
    /// Moves p by v rescaled to length l, each component rounded half away from zero. p is
    /// overwritten and returned; a null p or v gives null. v {0, 3, 4} with l 10 scales to {0, 6,
    /// 8}, so p {1, 1, 1} becomes {1, 7, 9}.
    /// </summary>
    static public int[] addVector(int[] p, int[] v, float l) {

        int[] a;

        if (p == null || v == null) {
            a = null;
        } else {
            a = addVector(p, getVector_Len(v, l));
        }

        return a;
    }

    /// <summary>
    /// Returns a new point. The int l converts to float, which selects the four-argument
    /// getVector_Len.
    /// </summary>
    static public int[] addVector(int pz, int py, int px, int vz, int vy, int vx, int l) {
        return addVector(pz, py, px, getVector_Len(vz, vy, vx, l));
    }

    /// <summary>
    /// The int l widens to float for getVector_Len(int[], float), so this behaves exactly like the
    /// float overload.
    /// </summary>
    static public int[] addVector(int[] p, int[] v, int l) {

        int[] a;

        if (p == null || v == null) {
            a = null;
        } else {
            a = addVector(p, getVector_Len(v, l));
        }

        return a;
    }

    /// <summary>
    /// Builds a new 3-element point; v must have at least three components.
    /// </summary>
    static public int[] addVector(int pz, int py, int px, int[] v) {

        int[] p = null;

        p = new int[3];
        p[0] = pz+v[0];
        p[1] = py+v[1];
        p[2] = px+v[2];

        return p;
    }

    /// <summary>
    /// Adds v into p component by component and returns p itself; the loop runs over p.Length, so v
    /// must be at least that long.
    /// </summary>
    static public int[] addVector(int[] p, int[] v) {

        int i;

        for(i = 0; i<p.Length; i++) {
            p[i] = p[i]+v[i];
        }

        return p;
    }

    /// <summary>
    /// The scaled vector is a new float array; p is added into it and that array is returned,
    /// leaving p unchanged.
    /// </summary>
    static public float[] addVector_f(int[] p, int[] v, float l) {

        float[] v2;

        if (p == null || v == null) {
            v2 = null;
        } else {
            v2 = addVector_f(p, getVector_Len_f(v, l));
        }

        return v2;
    }

    /// <summary>
    /// Writes into v and returns it, the opposite of addVector, which writes into p.
    /// </summary>
    static public float[] addVector_f(int[] p, float[] v) {


        int i;
        for(i = 0; i<v.Length; i++) {
            v[i] = (float)v[i]+p[i];
        }

        return v;
    }

    /*
     0:違う
     1:逆
     2:同じ
    */
    static public int compareVector(int[] a, int[] b) {

        // Both arguments are reduced in place by their GCD before comparing, so callers see their
        // arrays changed. {2, 4, 6} and {-1, -2, -3} become {1, 2, 3} and {-1, -2, -3}, giving 1.
        // Only the first three components are compared.
        a = reduction(a);
        b = reduction(b);

        if (a[0] == b[0] && a[1] == b[1] && a[2] == b[2]) {
            return 2;
        } else if (a[0] == -b[0] && a[1] == -b[1] && a[2] == -b[2]) {
            return 1;
        } else {
            return 0;
        }
    }



    /// <summary>
    /// Returns a followed by each value of b that is not already in a. Only a is searched, so
    /// duplicates inside b are kept: {1, 2} with {2, 3, 3} gives {1, 2, 3, 3}.
    /// </summary>
    static public int[] composeArray(int[] a, int[] b) {

        int i, i2;
        int[] a2 = null;

        a2 = new int[a.Length+b.Length];

        JSystem.arraycopy(a, 0, a2, 0, a.Length);
        i2 = a.Length;
        for(i = 0; i<b.Length; i++) {

            if (searchIndex(a, b[i]) == -1) {
                a2[i2] = b[i];
                i2++;
            }
        }

        return arrayresize(a2, i2);
    }

    /// <summary>
    /// Run-length encoding. Values are written as they come; once two equal values have been
    /// written, the next entry counts the further repeats (0 to 126), and each 127 entry means 127
    /// more with another count after it. {5, 5, 5, 5, 7} encodes as {5, 5, 2, 7}.
    /// </summary>
    static public sbyte[] compressSB(sbyte[] src) {

        int i, i2;
        int value, value2, srclen;
        int repeat;

        sbyte[] a2 = null;

        srclen = src.Length;
        // Twice the input length is enough, because a count entry appears only after two literal
        // entries and each extra 127 entry stands for 127 inputs. The buffer is trimmed to the
        // written length at the end.
        a2 = new sbyte[srclen*2];

        value = 0;
        repeat = 0;
        i2 = 0;
        // i holds the state: -2 before anything is written, -1 after a literal that does not
        // complete a pair, and 0 or more while counting repeats after a pair.
        i = -2;
        for(i2 = 0; i2<srclen; i2++) {

            value2 = src[i2];

            if (i >= 0) {

                // The run continues. Reaching 127 flushes a 127 entry and restarts the count at 0,
                // so counts never exceed the sbyte range.
                if (repeat == value2) {

                    i++;

                    if (i == 127) {
                        a2[value] = 127;
                        value++;
                        i = 0;
                    }

                    continue;
                }

                // The run has ended: its count is written, then the new value as a literal with
                // state -1, so that value can itself begin a new pair.
                a2[value] = (sbyte)i;
                value++;
                a2[value] = (sbyte)value2;
                value++;

                i = -1;

                continue;
            }

            // a2[value-1] is always the previous literal here, since a count is always followed by
            // a literal before this branch runs again. The -2 test stops the first value from
            // reading a2[-1].
            if (i != -2 && a2[value-1] == value2) {
                i = 0;
                repeat = value2;
            } else {
                i = -1;
            }

            a2[value] = (sbyte)value2;

            value++;
        }

        //最後が繰り返しているとき
        if (i > 0) {
            // A final count of 0 is not written. {5, 5} therefore stays {5, 5}, and the decoder
            // treats a pair at the very end as having no repeats.
            a2[value] = (sbyte)i;
            value++;
        }

        return arrayresize(a2, value);
    }

    /// <summary>
    /// Same format as compressSB on 16-bit values, with 32767 as the overflow entry and counts 0 to
    /// 32766.
    /// </summary>
    static public short[] compressSW(short[] src) {

        int i, i2;
        int value, value2, srclen;
        int repeat;

        short[] a2 = null;

        // Forces a full garbage collection before allocating a buffer twice the input size.
        System.GC.Collect();

        srclen = src.Length;
        a2 = new short[srclen*2];

        value = 0;
        repeat = 0;
        i2 = 0;
        i = -2;
        for(i2 = 0; i2<srclen; i2++) {

            value2 = src[i2];

            if (i >= 0) {

                if (repeat == value2) {

                    i++;

                    if (i == 32767) {
                        a2[value] = 32767;
                        value++;
                        i = 0;
                    }

                    continue;
                }

                a2[value] = (short)i;
                value++;
                a2[value] = (short)value2;
                value++;

                i = -1;

                continue;
            }

            if (i != -2 && a2[value-1] == value2) {
                i = 0;
                repeat = value2;
            } else {
                i = -1;
            }

            a2[value] = (short)value2;

            value++;
        }

        //最後が繰り返しているとき
        if (i > 0) {
            a2[value] = (short)i;
            value++;
        }

        return arrayresize(a2, value);
    }

    /// <summary>
    /// Decodes the compressSB format in two passes. The first only measures the output length, and
    /// the second fills an array of exactly that size.
    /// </summary>
    static public sbyte[] decompressSB(sbyte[] src)
    {
        int i, i2, i3;
        int length;

        int value;

        sbyte[] a2 = null;

        length = src.Length;
        value = 0;
        // i3 is -2 at the start and -1 right after a count, both meaning the current entry cannot
        // complete a pair; 0 means the previous entry was a literal that can.
        i3 = -2;
        for(i2 = 0;i2<length;i2++, value++) {

            // A literal adds 1 to value through the loop increment. An entry equal to the literal
            // before it is a pair's second value, and a count follows.
            if (i3 < 0 || src[i2-1] != src[i2]) {
                i3 = 0;
                continue;
            }

            // Each 127 adds 127 and means another count entry follows. The first entry that is not
            // 127 is the final count, and reaching the end means that count was omitted.
            while(true){

                i2++;

                if (i2 >= length || src[i2] != 127)
                    break;

                value += 127;
            }

            if (i2 < length)
                value += src[i2];

            // The entry after a count is a fresh literal; -1 stops it from being compared with the
            // count.
            i3 = -1;
        }

        // {5, 5, 2, 7} measures 1 + (1 + 2) + 1 = 5 and decodes to {5, 5, 5, 5, 7}.
        a2 = new sbyte[value];
        i3 = -2;

        value = 0;
        for(i2 = 0; i2<length;i2++) {

            // Every literal is copied once before its repeats are expanded, including a pair's
            // second value.
            a2[value] = src[i2];
            value++;

            if (i3 < 0 || src[i2-1] != src[i2]) {
                i3 = 0;
                continue;
            }

            sbyte wk;
            wk = src[i2];
            while(true){

                i2++;

                if (i2 >= length || src[i2] != 127)
                    break;

                for(i=0; i<127; i++) {
                    a2[value] = wk;
                    value++;
                }
            }

            // Input ended inside the counts, so no final count exists and decoding is complete.
            if (i2 >= length)
                break;

            for(i=0; i<src[i2]; i++) {
                a2[value] = wk;
                value++;
            }

            i3 = -1;
        }

        return a2;

    }

    /// <summary>
    /// Same two-pass decoding as decompressSB for the 16-bit format, with 32767 as the overflow
    /// entry.
    /// </summary>
    static public short[] decompressSW(short[] src)
    {
        int i, i2, i3;
        int length;

        int value;

        short[] a2 = null;

        length = src.Length;
        value = 0;
        i3 = -2;
        for(i2 = 0;i2<length;i2++, value++) {

            if (i3 < 0 || src[i2-1] != src[i2]) {
                i3 = 0;
                continue;
            }

            while(true){
                i2++;

                if (i2 >= length || src[i2] != 32767)
                    break;

                value += 32767;
            }

            if (i2 < length)
                value += src[i2];

            i3 = -1;
        }

        System.GC.Collect();
        a2 = new short[value];
        i3 = -2;

        value = 0;
        for(i2 = 0; i2<length;i2++) {

            a2[value] = src[i2];
            value++;

            if (i3 < 0 || src[i2-1] != src[i2]) {
                i3 = 0;
                continue;
            }

            short wk;
            wk = src[i2];
            while(true){

                i2++;

                if (i2 >= length || src[i2] != 32767)
                    break;

                for(i=0; i<32767; i++) {
                    a2[value] = wk;
                    value++;
                }
            }

            if (i2 >= length)
                break;

            for(i=0; i<src[i2]; i++) {
                a2[value] = wk;
                value++;
            }

            i3 = -1;
        }

        return a2;
    }

    /// <summary>
    /// Keeps the first occurrence of each value in original order, searching only the i2 values
    /// already kept; {3, 1, 3, 2, 1} gives {3, 1, 2}.
    /// </summary>
    static public int[] eraseRepeat(int[] a) {

        int i, i2;
        int[] a2 = null;

        a2 = new int[a.Length];

        i2 = 0;
        for(i = 0; i<a.Length; i++) {

            if (searchIndex(a2, a[i], i2) == -1) {
                a2[i2] = a[i];
                i2++;
            }
        }

        return arrayresize(a2, i2);
    }

    /// <summary>
    /// Treats the array as (y, x) pairs and drops any pair equal to one kept earlier; a null input
    /// gives null.
    /// </summary>
    static public int[] eraseRepeat2(int[] a) {

        int i, i2;
        int[] a2 = null;

        if (a == null) {
            return null;
        }

        a2 = new int[a.Length];

        i2 = 0;
        for(i = 0; i<a.Length; i = i+2) {

            if (searchIndex2(a2, a[i], a[i+1], i2) == -1) {
                a2[i2] = a[i];
                i2++;
                a2[i2] = a[i+1];
                i2++;
            }
        }

        return arrayresize(a2, i2);
    }

    /// <summary>
    /// Extends eraseRepeat2 to groups of n; searchIndexN compares each group with the groups
    /// already kept in a2.
    /// </summary>
    static public int[] eraseRepeatN(int[] a, int n) {

        int i, i2, i3;
        int[] a2 = null;

        a2 = new int[a.Length];

        i2 = 0;
        for(i = 0; i<a.Length; i = i+n) {

            if (searchIndexN(a2, a, i, n, i2) == -1) {
                for(i3 = 0; i3<n; i3++) {
                    a2[i2] = a[i+i3];
                    i2++;
                }
            }
        }

        return arrayresize(a2, i2);
    }

    /// <summary>
    /// Returns the values that occur at least cnt times, in order of first appearance. {3, 1, 3, 2,
    /// 1, 3} with cnt 2 collects {3, 1, 3, 1, 3}, and eraseRepeat shrinks that to {3, 1}. Counting
    /// once per element makes this quadratic.
    /// </summary>
    static public int[] getManyList(int[] a, int cnt) {

        int i;
        int[] a2 = null;

        a2 = new int[0];

        for(i = 0; i<a.Length; i++) {

            if (getCount(a, a[i]) >= cnt) {
                a2 = arrayadd(a2, a[i]);
            }

        }

        a2 = eraseRepeat(a2);

        return a2;
    }

    /// <summary>
    /// Counts elements equal to v by a full scan.
    /// </summary>
    static public int getCount(int[] a, int v) {
        int i, r;

        r = 0;
        for(i = 0; i<a.Length; i++) {
            if (a[i] == v) {
                r++;
            }
        }

        return r;
    }


    /// <summary>
    /// Linear search of only the first s elements; returns the first matching index or -1.
    /// </summary>
    static public int searchIndex(int[] a, int x, int s) {

        int i;

        for(i=0; i<s; i++) {
            if (a[i] == x) {
                return i;
            }
        }

        return -1;
    }

    static public int searchIndex(int[] a, int x) {

        return searchIndex(a, x, a.Length);
    }

    /// <summary>
    /// Steps by two and matches (y, x) pairs that start at even offsets below s. It returns the
    /// element index of y, not the pair number.
    /// </summary>
    static public int searchIndex2(int[] a, int y, int x, int s) {

        int i;

        for(i=0; i<s; i = i+2) {
            if (a[i] == y && a[i+1] == x) {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Unlike the bounded overload, a null array gives -2, which is distinct from -1 for not found.
    /// </summary>
    static public int searchIndex2(int[] a, int y, int x) {

        int i;

        if (a == null) {
            return -2;
        }

        for(i=0; i<a.Length; i = i+2) {
            if (a[i] == y && a[i+1] == x) {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Steps by four and matches whole quadruples that start at multiples of 4 below s.
    /// </summary>
    static public int searchIndex4(int[] a, int x0, int x1, int x2, int x3, int s) {

        int i;

        for(i=0; i<s; i = i+4) {
            if (a[i] == x0 && a[i+1] == x1 && a[i+2] == x2 && a[i+3] == x3) {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Compares the n values at b[bi] with each n-long group among a's first s values. It returns
    /// only after the last of the n values matched, giving the group's element index.
    /// </summary>
    static public int searchIndexN(int[] a, int[] b, int bi, int n, int s) {

        int i, i2;

        for(i=0; i<s; i = i+n) {
            for(i2=0; i2<n; i2++) {
                if (a[i+i2] != b[bi+i2]) {
                    break;
                }
                if (i2+1 == n) {
                    return i;
                }
            }
        }

        return -1;
    }

    /// <summary>
    /// Treats a as rows of size values and returns the row number, not the element index, of the
    /// first row whose column clm equals x.
    /// </summary>
    static public int searchIndexColumn(int[] a, int size, int clm, int x) {

        int i;

        for(i=0; i*size<a.Length; i++) {
            if (a[i*size+clm] == x) {
                return i;
            }
        }

        return -1;
    }

    // 0~90
    static public int diffAngle90(int a, int b) {

        int num1;
        int num2;

        // Folding by 180 treats two directions a half turn apart as the same line, and the smaller
        // of num1 and 180 - num1 is the angle between the lines. 10 and 200 differ by 170, which
        // gives 10.
        num1 = diffAngle360(a, b)%180;

        num2 = 180-num1;

        //num1が1に大きかったら、180から引いて2

        if (num1 < num2) {
            return num1;

        } else {
            return num2;
        }

    }



    // 0~180
    static public int diffAngle360(int a, int b) {

        int num1;
        int num2;

        // num1 is the direct difference; num2 is the difference after the smaller angle is lifted
        // by a full turn. For 10 and 350, num1 is 340 and num2 is 20, so 20 is returned. The 0 to
        // 180 range holds for inputs within 0 to 360.
        num1 = abs(a - b);

        if (a < b) {
            a += 360;
        } else {
            b += 360;
        }

        num2 = abs(a - b);

        if (num1 < num2) {
            return num1;
        }

        return num2;

    }

    //0~360
    static public float getAngle(int w, int v) {

        // Forwards to getAngle_f. In the four-argument overload below, w is the y difference and v
        // the x difference.
        return getAngle_f(w, v);


    }

    static public float getAngle(int y0, int x0, int y1, int x1) {
        // w receives the y difference and v the x difference from (y0, x0) to (y1, x1).
        return getAngle(y1-y0, x1-x0);
    }

    static public float getAngle_f(float w, float v) {

        float w2 = w;
        float v2 = v;

        // A zero w is handled without atan2: a positive v gives 0, and any other v, including
        // zero, gives 180.
        if (w2 == 0) {

            if (v2 > 0) {
                return 0;
            } else {
                return 180;
            }

        } else {

            // Negating both components turns the vector a half turn so that w becomes positive;
            // the added 180 accounts for that turn.
            if (w2 < 0) {
                w2 = -w2;
                v2 = -v2;
                return (float)FastMath.atan2(v2, w2)+180;
            } else {
                return (float)FastMath.atan2(v2, w2);
            }


        }


    }

    //360/16
    //11.25
    static public int getAngle16from360(int d) {
        // Integer division maps degrees to sectors 22.5 wide, and the 11 shifts their edges so
        // sector k is centred on k * 22.5. 0 to 11 give 0, and 12 to 33 give 1. Angles 349 to 359
        // give 16 rather than 0.
        return (d+11)*16/360;
    }

    //左向きが0
    static public int getAngleYX360(int y, int x) {

        // Truncates the float angle; a zero vector yields -1.
        return (int)getAngleYX360f(y,x);

    }

    //左向きが0
    static public int getAngleYX360(int[] v) {

      return getAngleYX360(v[0], v[1]);

    }


    //左向きが0
    static public float getAngleYX360f(float y, float x) {

        float size;
        float r;

        // A zero vector has no direction and returns -1. The size check below also catches
        // components so small that their float squares sum to zero.
        if (y == 0 && x == 0) {
            return -1;
        }
        size = (float)(y*y + x*x);
        if (size == 0) {
            return -1;
        }

        // x divided by the length is the cosine of the angle from the positive x direction. acos
        // covers only a half turn, so for negative y the result is mirrored to 360 - r.
        r = (float)((x) / sqrt_f(size));

        r = (float)FastMath.acos(r);

        if (y >= 0) {
            return r;
        } else {
            return (float)(360 - r);
        }

    }

    //左向きが0
    static public float getAngleYX360f(float[] v) {

        return getAngleYX360f(v[0], v[1]);

    }

    //左向きが0
    static public float getAngleYX360f(int y, int x) {

        float size;
        int gcd;
        float r;

        if (y == 0 && x == 0) {
            return -1;
        }
        // Dividing by the GCD keeps the direction but shrinks y*y + x*x, which is computed in int;
        // (0, -5) reduces to (0, -1).
        gcd = getGCD(y, x);
        y = y/gcd;
        x = x/gcd;
        size = (y*y + x*x);
        if (size == 0) {
            return -1;
        }


        r = (float)((x) / sqrt_f(size));

        r = (float)FastMath.acos(r);

        if (y >= 0) {
            return r;
        } else {
            return (float)(360 - r);
        }

    }

    //左向きが0
    static public float getAngleYX360f(int[] v) {

        return getAngleYX360f(v[0], v[1]);

    }

    /// <summary>
    /// Midpoint of the first two components. Both coordinates are widened to float before halving,
    /// so the fraction is kept: (1, 2) and (2, 5) give (1.5, 3.5).
    /// </summary>
    static public float[] getCenter(int[] a, int[] b) {

        float[] a2 = null;

        a2 = new float[2];

        a2[0] = (float)(((float)a[0]+(float)b[0])/2.0);
        a2[1] = (float)(((float)a[1]+(float)b[1])/2.0);

        return a2;
    }

    /// <summary>
    /// Uses the first two components, plus the third when the length is not 2; any later components
    /// are ignored.
    /// </summary>
    static public int getGCD(int[] a) {

        int num1;

        num1 = getGCD(a[0], a[1]);
        if(a.Length == 2) {
            return num1;
        } else {
            return getGCD(num1, a[2]);
        }

    }

    // 絶対値でGCD
    static public long getGCD(long a, long b) {

        long num1;

        // bを引いて小さい方がaの時だけ
        // a : 距離  b : 方向なので引いても小さくならないことがある

        a = abs(a);
        b = abs(b);

        // Zero and one are handled before the loop. Two zeros give 1, so a caller dividing by the
        // result never divides by zero, and a single zero gives the other value.
        if (a == 0) {
            if (b == 0) {
                return 1;
            } else {
                return b;
            }
        } else if (b == 0) {
            return a;
        } else if (a == 1 || b == 1) {
            return 1;
        } else if (a == b) {
            return a;
        } else {

            // Subtractive Euclid. getGCD_main returns |a - b| when it equals the smaller value,
            // which is then the GCD; otherwise it returns the negation, and the pair becomes
            // (smaller, difference). For 12 and 18, 6 is not 12, so the pair becomes (12, 6); then
            // 6 equals 6, and 6 is returned.
            while(true) {

                num1 = getGCD_main(a, b);

                if (num1 >= 0) {
                    break;
                }

                a = a < b ? a : b;
                b = -num1;

            }

            return num1;
        }

    }

    static public int getGCD(int a, int b) {

        return (int)getGCD((long)a, (long)b);

    }

    /// <summary>
    /// Expects positive a and b. The sign of the result tells getGCD whether to stop: positive
    /// means the GCD was found.
    /// </summary>
    static public long getGCD_main(long a, long b) {

        long num1;

        num1 = abs(a-b);

        if (num1 == (a < b ? a : b)) {
            return num1;
        } else {
            return -num1;
        }

    }

    /// <summary>
    /// Divides every component in place by the GCD of the first two or three. Then, when exactly
    /// one of the last two components is zero, the other is set to its sign. {2, 0, -6} becomes {1,
    /// 0, -3} and then {1, 0, -1}.
    /// </summary>
    static public int[] reduction(int[] a) {

        int length;
        int i;

        int vgcd;

        vgcd = getGCD(a);

        length = a.Length;
        for(i = 0; i<length; i++) {
            a[i] /= vgcd;
        }

        if (a[length-1] == 0 && a[length-2] != 0) {
            a[length-2] = a[length-2]/abs(a[length-2]);
        }

        if (a[length-2] == 0 && a[length-1] != 0) {
            a[length-1] = a[length-1]/abs(a[length-1]);
        }

        return a;
    }

    /// <summary>
    /// Returns {y0, x0, y1, x1} for a segment centred on (y, x). Each half is (w, v) rescaled
    /// towards length l, so the whole segment spans about 2l.
    /// </summary>
    static public int[] getLine_CenterVectorLen(int y, int x, int w, int v, int l) {

        int[] a;
        int[] a2 = null;

        // Three int arguments select the two-dimensional getVector_Len, which builds each
        // component from Math.sqrt and the signs of the inputs.
        a2 = getVector_Len(w, v, l);
        a = new int[4];
        a[0] = y+a2[0];
        a[1] = x+a2[1];
        a[2] = y-a2[0];
        a[3] = x-a2[1];

        return a;
    }

    /// <summary>
    /// Widens the centred segment into an eight-value quadrilateral d wide. getPolygon_LineD
    /// returns null for a zero-length segment.
    /// </summary>
    static public int[] getPolygon_CenterVectorLenD(int y, int x, int w, int v, int l, int d) {

        int[] a = null;

        a = getLine_CenterVectorLen(y, x, w, v, l);
        return getPolygon_LineD(a[0], a[1], a[2], a[3], d);
    }

    /// <summary>
    /// Returns four (y, x) corners of a band d wide around the segment, in the order start side
    /// one, start side two, end side two, end side one. For (0, 0) to (0, 10) with d 4 they are
    /// (-2, 0), (2, 0), (2, 10), (-2, 10).
    /// </summary>
    static public int[] getPolygon_LineD(float y0, float x0, float y1, float x1, float d) {    //点数は8

        int[] a = null;
        a = new int[4*2];

        float w;
        float v;
        int p;
        int q;
        float l;
        float k;
        float len;

        k = y1 - y0;
        l = x1 - x0;

        double myWk = (l*l) + (k*k);
        len = sqrt_f((float)myWk);

        if (len == 0) {
            return null;
        }

        // (v, w) is the half-width offset perpendicular to the segment. The x difference drives
        // the y offset and the y difference drives the x offset, each scaled by d / (2 * len).
        v = (l*d/len/2);
        w = (k*d/len/2);

        // q and p become 1 when the start corner's y or x has a fraction. The int cast truncates
        // toward zero, so adding 1 rounds positive coordinates up. The same q and p also shift the
        // end corners.
        q = 0;
        p = 0;

        // 小数点以下を四捨五入
        if ((float)(int)(y0 - (v)) != y0 - (v)) {
            q++;
        }
        if ((float)(int)(x0 - (w)) != x0 - (w)) {
            p++;
        }

        // Each opposite corner is placed from its rounded partner by adding twice the offset plus
        // 0.5 before truncation, so the two stay about d apart.
        a[0+0] = (int)((y0 - (v) + q));
        a[0+2] = (int)(a[0+0]+v*2+0.5);
        a[0+3] = (int)((x0 - (w) + p)  );
        a[0+1] = (int)(a[0+3]+w*2+0.5);

        a[2*2+2] = (int)((y1 - (v) + q));
        a[2*2+0] = (int)(a[2*2+2]+v*2+0.5);
        a[2*2+1] = (int)((x1 - (w) + p)  );
        a[2*2+3] = (int)(a[2*2+1]+w*2+0.5);

        return a;

    }

    /// <summary>
    /// Scales (vz, vy, vx) by l / g, where g is the vector's length, rounding each component with
    /// sisyagonyu. (0, 3, 4) has length 5, so l 10 gives (0, 6, 8).
    /// </summary>
    static public int[] getVector_Len(int vz, int vy, int vx, float l) {
        int[] v = null;

        v = new int[3];

        float g = getLength_f(vz, vy, vx);

        v[0] = sisyagonyu(vz*l/g);
        v[1] = sisyagonyu(vy*l/g);
        v[2] = sisyagonyu(vx*l/g);

        return v;

    }

    /// <summary>
    /// Works for an array of any length, but getLength_f measures only two components, or the first
    /// three otherwise.
    /// </summary>
    static public int[] getVector_Len(int[] v, float l) {

        int i;
        int[] v2 = null;

        v2 = new int[v.Length];

        float g = getLength_f(v);

        for(i = 0; i<v.Length; i++) {
            v2[i] = sisyagonyu(v[i]*l/g);
        }

        return v2;
    }

    /// <summary>
    /// Each component is Math.sqrt of its share of l squared, y*y*l*l/s truncated to int, with
    /// signs restored from the component and from l. For (3, 4) with l 10, the values passed are
    /// 900/25 = 36 and 1600/25 = 64.
    /// </summary>
    static public int[] getVector_Len(int y, int x, int l) {

        int[] v = null;

        v = new int[2];

        float l2 = (float)l*l;
        int s = y*y + x*x;

        v[0] = Math.sqrt((int)((float)(y*y)*l2/s))*getSign(y)*getSign(l);
        v[1] = Math.sqrt((int)((float)(x*x)*l2/s))*getSign(x)*getSign(l);

        return v;
    }

    /// <summary>
    /// Float version without rounding; (3, 4) with l 1 gives about (0.6, 0.8).
    /// </summary>
    static public float[] getVector_Len_f(int[] v, float l) {

        int i;
        float[] v2 = null;

        v2 = new float[v.Length];

        float g = getLength_f(v);

        for(i = 0; i<v.Length; i++) {
            v2[i] = ((float)v[i])*l/g;
        }

        return v2;
    }

    /// <summary>
    /// Rounds half away from zero: 2.5 gives 3, -2.5 gives -3 and 2.4 gives 2. The int cast
    /// truncates toward zero first, so the fraction f - a keeps f's sign.
    /// </summary>
    static public int sisyagonyu(float f) {

        int a = (int)f;
        int b;

        if ((f-a) >= 0.5) {
            b = a+1;
        } else if ((f-a) <= -0.5) {
            b = a-1;
        } else {
            b = a;
        }

        return b;
    }

    // 長さ
    static public int getLength(int z0, int y0, int x0, int z1, int y1, int x1) {

        int length;
        long s;
        long s2;

        s = (z1-z0);
        // The planar part comes back already rounded to an int by sqrt_sqw, and the 3D length is
        // built from that rounded value.
        s2 = getLength(y0, x0, y1, x1);

        length = sqrt_sqw(s*s + s2*s2);

        return length;
    }

    static public int getLength(int y0, int x0, int y1, int x1) {

        int length;
        long num1;
        long num2;

        // Differences are taken in int and stored as long, so the squares and their sum cannot
        // overflow int.
        num1 = (y1 - y0);
        num2 = (long)(x1 - x0);

        length = sqrt_sqw(num1 * num1 + num2 * num2);

        return length;
    }

    /// <summary>
    /// Length of the vector from the origin.
    /// </summary>
    static public float getLength_f(int vz, int vy, int vx) {

        return getLength_f(0, 0, 0, vz, vy, vx);
    }

    /// <summary>
    /// Length from the origin, measured against a zero array of the same size.
    /// </summary>
    static public float getLength_f(int[] v) {

        int[] a = null;
        a = new int[v.Length];

        return getLength_f(a, v);
    }

    /// <summary>
    /// Two components use Pythagoras directly. Otherwise the first difference is combined with the
    /// recursive length of components 1 and 2, so only three components count.
    /// </summary>
    static public float getLength_f(int[] a, int[] b) {

        int[] c;
        int[] d = null;
        c = null;

        float f1;
        float f2;
        float f3;
        if (a.Length == 2) {

            f1 = a[0] - b[0];

            f2 = a[1] - b[1];

            f3 = sqrt_f((f1*f1) + (f2*f2));

        } else {

            d = new int[2];
            c = new int[2];

            d[0] = a[1];
            d[1] = a[2];

            c[0] = b[1];
            c[1] = b[2];

            f1 = a[0] - b[0];

            f2 = getLength_f(d, c);

            f3 = sqrt_f((f1*f1) + (f2*f2));
        }

        return f3;
    }

    static public float getLength_f(int z0, int y0, int x0, int z1, int y1, int x1) {
        float f1;
        float f2;
        long l1;

        l1 = (z1-z0);
        f1 = getLength_f(y0, x0, y1, x1);

        // l1 is long; its square becomes float when added to the square of f1.
        f2 = sqrt_f(l1*l1 + f1*f1);

        return f2;
    }

    static public float getLength_f(int y0, int x0, int y1, int x1) {

        float length;
        long num1;
        long num2;

        num1 = (y1 - y0);
        num2 = x1 - x0;

        length = sqrt_f(num1 * num1 + num2 * num2);

        return length;
    }

    /// <summary>
    /// Values within 0.01 of zero count as zero, so 0.005 gives 0 and -0.02 gives -1.
    /// </summary>
    static public int getSign(float n) {
        if (n > 0.01f) {
            return 1;
        } else if (n < -0.01f){
            return -1;
        } else {
            return 0;
        }
    }

    static public int getSign(int n) {
        if (n > 0) {
            return 1;
        } else if (n < 0){
            return -1;
        } else {
            return 0;
        }
    }

    /// <summary>
    /// 2D dot product in int; zero means the two (y, x) vectors are perpendicular.
    /// </summary>
    static public int getInnerProduct(int y0, int x0, int y1, int x1) {
        return ((y0)*(y1) + (x0)*(x1));
    }

    // tx*y+ (-ty)*x + tx*fy-ty*fx = 0
    static public long[] getLineEquation_point_yx(int y0, int x0, int y1, int x1) {

        long[] a = null;

        // With a = x1 - x0, b = y0 - y1 and c = x0*y1 - x1*y0, a*y + b*x + c is 0 at both points;
        // (1, 2) and (3, 5) give {3, -2, 1}. The products are formed in long.
        a = new long[3];
        a[0] = ((long)x1-x0);
        a[1] = ((long)y0-y1);
        a[2] = (long)x0*y1-(long)x1*y0;
        // Flipping all three signs keeps the same line and makes a non-negative, so the segment
        // entered in either direction yields equal coefficients unless a is 0.
        if (a[0] < 0) {
            a[0] = -a[0];
            a[1] = -a[1];
            a[2] = -a[2];
        }

        return a;
    }


    // w*y + v*x - w*fy - v*fx = 0
    // 1*ax+2*bx+3=0
    static public long[] getLineEquation_slant_yx(int y, int x, long w, long v) {

        long[] a = null;

        a = new long[3];
        // c makes the line with normal (w, v) pass through (y, x). getPointOfSlant passes the
        // other line's direction here, which gives the perpendicular through a point.
        a[0] = w;
        a[1] = v;
        a[2] = (-w)*y-v*x;

        return a;
    }

    // 関数 ax + by + c = 0 と点 (x1, y1) に対し、
    // 直線垂線ベクトル  原点始点
    //|ax1 + by1 + c| / ( √(a^2 + b^2) )

    static public int[] getPerpendicularLength2(int y, int x, int[] a) {

        // Returns the signed numerator a*y + b*x + c and the squared denominator a*a + b*b of the
        // point-to-line distance; the distance is |b[0]| / sqrt(b[1]). Arithmetic is in int.
        int[] b = null;

        b = new int[2];
        b[0] = a[0]*y + a[1]*x + a[2];
        b[1] = a[0]*a[0] + a[1]*a[1];

        return b;
    }

    //交点
    static public long[] getPointOfIntersection(long[] a, long[] b) {

        // Cross product of the coefficient vectors, returned as {w, Y, X} with the point at (Y /
        // w, X / w). The lines y = 0 ({1, 0, 0}) and x = 0 ({0, -1, 0}) give {1, 0, 0}, the
        // origin. A zero w means the lines are parallel or the same.
        long[] c = null;

        c = new long[3];
        c[0] = (a[1]*b[0] - a[0]*b[1]);
        c[1] = (a[2]*b[1] - a[1]*b[2]);
        c[2] = (a[0]*b[2] - a[2]*b[0]);
        // null comes back only when w and both numerators are non-zero... that is, when w is 0 and
        // both numerators are not. y = 0 against 2y + 5 = 0 still returns {0, 0, 5}, so callers
        // must also test c[0].
        if (c[0] == 0 && c[1] != 0 && c[2] != 0) {
            return null;
        }

        return c;
    }

    /// <summary>
    /// Tests the segment against the rectangle edges at y = rfy, x = rfx, x = rtx and y = rty. Each
    /// hit is appended as a {w, Y, X} triple; arrayadd skips the null misses, so no hits give null.
    /// </summary>
    static public long[] getCrossOfRect(int rfy, int rfx, int rty, int rtx, int lfy, int lfx, int lty, int ltx) {

        long[] a = null;

        a = null;
        a = arrayadd(a, getCrossOfSegment(rfy, rfx, rfy, rtx, lfy, lfx, lty, ltx));
        a = arrayadd(a, getCrossOfSegment(rfy, rfx, rty, rfx, lfy, lfx, lty, ltx));
        a = arrayadd(a, getCrossOfSegment(rfy, rtx, rty, rtx, lfy, lfx, lty, ltx));
        a = arrayadd(a, getCrossOfSegment(rty, rfx, rty, rtx, lfy, lfx, lty, ltx));

        return a;
    }

    static public long[] getCrossOfSegment(int fy0, int fx0, int ty0, int tx0, int fy1, int fx1, int ty1, int tx1) {

        long[] p = null;
        p = getLineEquation_point_yx(fy0, fx0, ty0, tx0);

        long[] b = null;
        b = getLineEquation_point_yx(fy1, fx1, ty1, tx1);
        int vy;
        int vx;
        int py;
        int px;

        // Segments that share an endpoint return that point as {1, y, x} before any line maths.
        if (fy0 == fy1 && fx0 == fx1) {
            long[] v = new long[3];
            v[0] = 1;
            v[1] = fy0;
            v[2] = fx0;
            return v;
        }
        if (fy0 == ty1 && fx0 == tx1) {
            long[] v = new long[3];
            v[0] = 1;
            v[1] = fy0;
            v[2] = fx0;
            return v;
        }
        if (ty0 == fy1 && tx0 == fx1) {
            long[] v = new long[3];
            v[0] = 1;
            v[1] = ty0;
            v[2] = tx0;
            return v;
        }
        if (ty0 == ty1 && tx0 == tx1) {
            long[] v = new long[3];
            v[0] = 1;
            v[1] = ty0;
            v[2] = tx0;
            return v;
        }


        // b now holds the intersection of the two lines.
        b = getPointOfIntersection(p, b);

        if (b == null) {     //並行
            return null;
        }

        // 交点計算
        py = (fy0+ty0)/2;
        px = (fx0+tx0)/2;
        // Each segment gets a circle around its midpoint whose radius is half its length. A point
        // on a segment's line lies on the segment when it is inside that circle, so the two circle
        // tests limit the line intersection to both segments, up to integer rounding of midpoints,
        // radii and the division.
        int r = getLength(py, px, fy0, fx0);

        vy = (fy1+ty1)/2;
        vx = (fx1+tx1)/2;
        int r2 = getLength(vy, vx, fy1, fx1);

        //分母0
        if (b[0] == 0) {
            return null;
        }

        // Integer division truncates the point to the grid for the circle tests; the returned
        // array keeps the exact homogeneous values.
        int y = (int)((b[1]/(b[0])));
        int x = (int)((b[2]/(b[0])) );

        if (isPointInCircle(y, x, py, px, r) == 0) {
            return null;
        }

        if (isPointInCircle(y, x, vy, vx, r2) == 0) {
            return null;
        }

        return b;
    }

    /// <summary>
    /// Unpacks two {fy, fx, ty, tx} arrays.
    /// </summary>
    static public long[] getCrossOfSegment(int[] a0, int[] a1) {

        long[] a = getCrossOfSegment(a0[0], a0[1], a0[2], a0[3], a1[0], a1[1], a1[2], a1[3]);

        return a;
    }

    /// <summary>
    /// Counts the decimal digits of the magnitude: 0 gives 1, -12345 gives 5, and anything from
    /// 10^11 upward gives 12.
    /// </summary>
    static public int getKeta(long n) {

        if (n < 0) {
            n = -n;
        }

        if (n < 10) {
            return 1;
        }else if (n < 100) {
            return 2;
        } else if (n < 1000) {
            return 3;
        } else if (n < 10000) {
            return 4;
        } else if (n < 100000) {
            return 5;
        } else if (n < 1000000) {
            return 6;
        } else if (n < 10000000) {
            return 7;
        } else if (n < 100000000) {
            return 8;
        } else if (n < 1000000000) {
            return 9;
        } else if (n < 10000000000L) {
            return 10;
        } else if (n < 100000000000L) {
            return 11;
        } else {
            return 12;
        }
    }

    /// <summary>
    /// Returns the decimal digit k places from the right, so 4821 with k 2 gives 8. The C#
    /// remainder keeps the sign of n, so a negative n gives a negative digit.
    /// </summary>
    static public int getNumKeta(int n, int k) {

        int i;

        for(i = 0; i<k; i++) {
            n = n/10;
        }

        return n%10;
    }

    /// <summary>
    /// Builds lines through the origin along v0 and v1. Their c terms are 0, so
    /// getPointOfIntersection cannot return null here, and a zero w means the directions are
    /// parallel or opposite.
    /// </summary>
    static public byte isParallel(int[] v0, int[] v1) {

        long[] a = null;
        long[] b = null;

        a = getLineEquation_point_yx(0, 0, v0[0], v0[1]);
        b = getLineEquation_point_yx(0, 0, v1[0], v1[1]);

        if (getPointOfIntersection(a, b)[0] == 0) {
            return 1;
        }

        return 0;
    }

    /// <summary>
    /// Compares the integer distance from getLength with r, counting the boundary as inside.
    /// </summary>
    static public byte isPointInCircle(int y, int x, int cy, int cx, int r) {

        if (getLength(y, x, cy, cx) <= r) {
            return 1;
        } else {
            return 0;
        }
    }

    /// <summary>
    /// Returns the foot of the perpendicular from p to the line through f and t, as {w, Y, X}.
    /// (-a[1], a[0]) is that line's direction, used as the normal of the perpendicular through p.
    /// </summary>
    static public long[] getPointOfSlant(int[] p, int[] f, int[] t) {

        long[] a = null;
        long[] b = null;

        a = getLineEquation_point_yx(f[0], f[1], t[0], t[1]);
        b = getLineEquation_slant_yx(p[0], p[1], (-a[1]), a[0]);

        return getPointOfIntersection(a, b);

    }

    static public long[] getPointOfSlant_yx(int y, int x, int fy, int fx, int ty, int tx) {

        int[] p = null;
        int[] f = null;
        int[] t = null;

        p = new int[2];
        f = new int[2];
        t = new int[2];

        p[0] = y;
        p[1] = x;
        f[0] = fy;
        f[1] = fx;
        t[0] = ty;
        t[1] = tx;

        return getPointOfSlant(p, f, t);
    }

    /// <summary>
    /// Rejects the segment only when both endpoints lie beyond the same side of the rectangle, with
    /// rf the smaller corner and rt the larger. A 1 means the bounding boxes overlap, not that the
    /// segment touches the rectangle.
    /// </summary>
    static public byte isLineInRectangle_yx(int lfy, int lfx, int lty, int ltx, int rfy, int rfx, int rty, int rtx) {

        if (lfy < rfy && lty < rfy) {
            return 0;
        }
        if (lfy > rty && lty > rty) {
            return 0;
        }
        if (lfx < rfx && ltx < rfx) {
            return 0;
        }
        if (lfx > rtx && ltx > rtx) {
            return 0;
        }

        return 1;
    }

    //ライン上に一点でも含まれてたら1 一つでも交わってたら1
    static public byte isLineInRectangle2_yx(int lfy, int lfx, int lty, int ltx, int rfy, int rfx, int rty, int rtx) {

        // Returns 1 when either endpoint is inside the rectangle or the segment crosses an edge.
        // The endpoint checks run first, and && stops at the first one that is not 0.
        if (isPointInRectangle_yx(lfy, lfx, rfy, rfx, rty, rtx) == 0
        && isPointInRectangle_yx(lty, ltx, rfy, rfx, rty, rtx) == 0
        && isCrossOfRectangle(lfy, lfx, lty, ltx, rfy, rfx, rty, rtx) == 0) {
            return 0;
        }

        return 1;
    }

    static public byte isCrossOfRectangle(int lfy, int lfx, int lty, int ltx, int rfy, int rfx, int rty, int rtx) {

        // Uses the same four edges as getCrossOfRect, with the tested segment passed first; &&
        // stops at the first edge that is hit.
        if (getCrossOfSegment(lfy, lfx, lty, ltx, rfy, rfx, rfy, rtx) == null
        && getCrossOfSegment(lfy, lfx, lty, ltx, rfy, rfx, rty, rfx) == null
        && getCrossOfSegment(lfy, lfx, lty, ltx, rfy, rtx, rty, rtx) == null
        && getCrossOfSegment(lfy, lfx, lty, ltx, rty, rfx, rty, rtx) == null) {
            return 0;
        }

        return 1;
    }

    /// <summary>
    /// Checks each axis of p against the min and max of f and t, bounds included, so the corners
    /// may come in any order; p.Length sets how many axes are checked.
    /// </summary>
    static public byte isPointInRectangle(int[] p, int[] f, int[] t) {

        int i;

        for(i = 0; i<p.Length; i++) {

            if (((f[i] < t[i]) ? f[i] : t[i]) > p[i]) {
                return 0;
            }

            if (((f[i] > t[i]) ? f[i]: t[i]) < p[i]) {
                return 0;
            }
        }

        return 1;
    }

    static public byte isPointInRectangle_yx(int y, int x, int fy, int fx, int ty, int tx) {

        int[] p = null;
        int[] f = null;
        int[] t = null;

        p = new int[2];
        f = new int[2];
        t = new int[2];

        p[0] = y;
        p[1] = x;
        f[0] = fy;
        f[1] = fx;
        t[0] = ty;
        t[1] = tx;

        return isPointInRectangle(p, f, t);
    }

    static public byte isPointInRectangle_zyx(int z, int y, int x, int fz, int fy, int fx, int tz, int ty, int tx) {

        int[] p = null;
        int[] f = null;
        int[] t = null;

        p = new int[3];
        f = new int[3];
        t = new int[3];

        p[0] = z;
        p[1] = y;
        p[2] = x;
        f[0] = fz;
        f[1] = fy;
        f[2] = fx;
        t[0] = tz;
        t[1] = ty;
        t[2] = tx;

        return isPointInRectangle(p, f, t);
    }

    /// <summary>
    /// Reads an edge {fy, fx, ty, tx} from four consecutive values at idx. With vertices stored as
    /// (y, x) pairs, that is the edge from the vertex at idx to the next one.
    /// </summary>
    static public int getCrossPointVector2(int y, int x, int[] vyx, int idx) {

        return getCrossPointVector2(y, x, vyx[idx], vyx[idx+1], vyx[idx+2], vyx[idx+3]);
    }

    /// <summary>
    /// 2D cross product of the edge direction (t - f) with (p - f). Its sign tells which side of
    /// the directed edge the point is on; zero means the point is on the edge's line.
    /// </summary>
    static public int getCrossPointVector2(int y, int x, int fy, int fx, int ty, int tx) {

        return (tx-fx)*(y-fy) - (ty-fy)*(x-fx);
    }

     // trueになるとき、どっちも要素数にプラス0なら1 プラスとマイナスなら0 多角形判定用
    static public byte isPointInPolygon(int y, int x, int[] pyx, int idx, int len) {

        int i;
        int v;
        int v2;

        // Convex-polygon test over len vertices stored as (y, x) pairs from idx: the point is
        // inside when every edge gives the same sign, in either winding. For the square (0, 0),
        // (0, 10), (10, 10), (10, 0) and point (5, 5), all four edges give 50, so the result is 1.
        v = getCrossPointVector2(y, x, pyx, idx);

        // A zero cross product returns 1 at once, without checking the other edges.
        if (v == 0) {
            return 1;
        }

        // Edges 1 to len - 2 come from consecutive vertices; any sign opposite to the first edge's
        // means the point is outside.
        for(i = 1; i<len-1; i++) {

            v2 = getCrossPointVector2(y, x, pyx, idx+i*2);

            if (v2 == 0) {
                return 1;
            }

            if (((v > 0) && (v2 < 0)) || ((v < 0) && (v2 > 0))) {
                return 0;
            }


        }

        // The closing edge runs from the last vertex back to the first, which the consecutive
        // reads above do not cover.
        v2 = getCrossPointVector2(y, x, pyx[idx+len*2-2], pyx[idx+len*2-1], pyx[idx+0], pyx[idx+1]);

        if (((v > 0) && (v2 < 0)) || ((v < 0) && (v2 > 0))) {
            return 0;
        }

        return 1;
    }

    /// <summary>
    /// A point is on segment f-t when it is inside their bounding box and equals the foot of its
    /// own perpendicular onto the line. getPointOfSlant uses only the y and x components.
    /// </summary>
    static public byte isPointOnLine(int[] p, int[] f, int[] t) {

        int i;
        long[] lv;

        lv = null;

        if (isPointInRectangle(p, f, t) == 0) {    //外にある
            return 0;
        }

        lv = getPointOfSlant(p, f, t);

        if (lv == null) {
            return 0;
        }

        for(i = 0; i<p.Length; i++) {

            // The foot's coordinate is Y / w. When w does not divide Y exactly the foot is off the
            // grid and cannot equal the integer p.
            int ki = (int)(lv[i+1]/lv[0]);

            if (lv[0] * ki != (lv[i+1])) {
                return 0;
            }

            if (p[i] != (lv[i+1]/lv[0])) {
                return 0;
            }
        }

        return 1;
    }

    static public byte isPointOnLine_yx(int y, int x, int fy, int fx, int ty, int tx) {

        int[] p = null;
        int[] f = null;
        int[] t = null;

        p = new int[2];
        f = new int[2];
        t = new int[2];

        p[0] = y;
        p[1] = x;
        f[0] = fy;
        f[1] = fx;
        t[0] = ty;
        t[1] = tx;

        return isPointOnLine(p, f, t);
    }

    /// <summary>
    /// Differences and squares stay in int here, unlike getLength, which squares in long.
    /// </summary>
    static public int lengthYX(int fy, int fx, int ty, int tx) {

        int y = fy - ty;
        int x = fx - tx;

        int length = sqrt_sqw(y*y + x*x);

        return length;

    }

    static public float lengthYX_f(int fy, int fx, int ty, int tx) {

        float length;
        int y = fy - ty;
        int x = fx - tx;

        length = sqrt_f((y*y) + (x*x));

        return length;

    }

    // strlen
    static public int m_strlen(sbyte[] a, int off, int len)
    {
        // Counts the bytes before the first zero, stopping after len bytes or at the array end.
        // {65, 66, 0} from offset 0 gives 2, or 1 with len 1.
        int i;

        for(i=0; (off+i) < a.Length && i < len; i++) {
            if (a[off+i] == '\0') {
                return i;
            }
        }
        return i;
    }

    /// <summary>
    /// Compares signed bytes, so byte values of 128 and above compare as negative. It stops at the
    /// first difference, at a shared zero byte, or after count equal bytes; a count of 0 or less
    /// never triggers the count stop.
    /// </summary>
    static public int m_strncmp(sbyte[] str1, int idx1, sbyte[] str2, int idx2, int count)
    {

        int i;

        int n1;
        int n2;
        int min;

        // 配列の長さがあってる保証はなくないか・・・

        n1 = str1.Length - idx1;
        n2 = str2.Length - idx2;
        min = (n1 < n2) ? n1 : n2;

        for(i=0; i<min; i++) {
            if (str1[idx1+i] < str2[idx2+i]) {
                return -1;
            } else if (str1[idx1+i] > str2[idx2+i]) {
                return 1;
            } else if (str1[idx1+i] == '\0') {
                return 0;
            } else if (i+1 == count) {
                return 0;
            }
        }

        // One side ran out at its array end. The longer side still counts as equal if its next
        // byte is zero, and otherwise it compares greater.
        if (n1 < n2) {
            if (str2[idx2+min] == 0) {
                return 0;
            } else {
                return -1;
            }
        } else if (n1 > n2) {
            if (str1[idx1+min] == 0) {
                return 0;
            } else {
                return 1;
            }
        }
        return 0;
    }

    // m_strncmp

    static public int[] sortAry(int[] a, int size, int clm, byte desc) {

        int i, i2, i3;
        int[] a2 = null;
        int s;
        byte[] b = null;

        // Selection sort of rows of size values by column clm, descending when desc is non-zero.
        // Each pass appends a copy of the extreme unused row, the earliest one on ties. Rows {3,
        // 10}, {1, 20}, {2, 30} sorted on column 0 give {1, 20, 2, 30, 3, 10}. Values past the
        // last whole row are dropped.
        a2 = new int[0];

        s = a.Length/size;

        // b marks the rows already output, so each row is appended exactly once.
        b = new byte[s];


        for(i = 0; i<s; i++) {

            i2 = -1;

            for(i3 = 0; i3<s; i3++) {
                if (b[i3] != 0) {
                    continue;
                }
                if (i2 < 0) {
                    i2 = i3;
                    continue;
                }
                if (desc != 0) {
                    if (a[i2*size+clm] < a[i3*size+clm]) {
                        i2 = i3;
                    }
                } else {
                    if (a[i3*size+clm] < a[i2*size+clm]) {
                        i2 = i3;
                    }
                }
            }

            b[i2] = 1;
            a2 = arrayadd(a2, a, i2*size, size);
        }

        return a2;
    }

    /// <summary>
    /// Subtracts v1 from v0 in place and returns v0 itself; the int overload below does the same.
    /// </summary>
    static public float[] subVector(float[] v0, float[] v1) {

        int i;
        for(i = 0; i<v0.Length; i++) {
            v0[i] = v0[i]-v1[i];
        }

        return v0;
    }

    static public int[] subVector(int[] v0, int[] v1) {

        int i;
        for(i = 0; i<v0.Length; i++) {
            v0[i] = v0[i]-v1[i];
        }

        return v0;
    }

    /// <summary>
    /// Below 2^30 the value fits an int and goes to Math.sqrt. Above that, it is divided by 2^30
    /// and the float root is multiplied by 2^15, since sqrt(2^30) = 2^15; 2^32 becomes sqrt_f(4) *
    /// 32768.
    /// </summary>
    static public int sqrt_sqw(long a) {

        if (a < 1073741824) {
            return Math.sqrt((int)a);
        } else {
            return (int)(sqrt_f((float)((float)a/1073741824f))*32768f);
        }

    }

    static public float sqrt_f(float f) {
        return (float)FastMath.sqrt(f);
    }

    /// <summary>
    /// Integer square root by stepping. s doubles until its square exceeds a and is then halved;
    /// after that, s moves up or down by halving steps h, returning early on an exact square. For
    /// 10, s goes 1, 2, 4 (16 exceeds 10), halves to 2, then steps to 3, and 3 is returned.
    /// </summary>
    static public int sqrti_sqw(long a) {

        long s;
        int h;
        int v;

        s = 1;

        while(a >= (s * s)) {
            s = s << 1;
        }

        s = s >> 1;
        h = (int)(s >> 1);     //桁数
        v = 1;
        while(h != 0) {

            s = s + (h * v);

            if (a == (s * s)) {
                return (int)s;
            }

            h = h >> 1;
            if (a > (s * s)) {
                v = 1;
            } else {
                v = -1;
            }
        }

        return (int)s;
    }

    /// <summary>
    /// Adds 1 when n squared falls short of a, so 10 gives 3 and then 4.
    /// </summary>
    static public int sqrti_sqw_up(long a) {

        int n;

        n = sqrti_sqw(a);

        if (((long)n*(long)n) < a) {
            n += 1;
        }

        return n;
    }

    /// <summary>
    /// Reads bit n counting from the least significant bit of asb[0], so n 10 reads bit 2 of
    /// asb[1]; an out-of-range n gives -1.
    /// </summary>
    static public int toBitFromASB(sbyte[] asb, int n) {

        if (asb.Length*8 <= n || n < 0) {
            return -1;
        }

        return toBitFromSBYTE(asb[n/8], n%8);
    }

    /// <summary>
    /// toUnsigned makes the sign bit read as bit 7. Masking and dividing by the mask then yields 0
    /// or 1: -128 with n 7 gives 128 / 128 = 1.
    /// </summary>
    static public int toBitFromSBYTE(sbyte sb, int n) {

        int l;

        n = 1 << n;

        l = (toUnsigned(sb)&n)/n;

        return l;
    }

    /// <summary>
    /// Copies at most len bytes of s.getBytes() into sba at idx and returns how many were copied;
    /// no terminator is written.
    /// </summary>
    static public int toByteAry(sbyte[] sba, int idx, J_String s, int len) {

        sbyte[] sba2 = null;

        sba2 = s.getBytes();

        len = ((len < sba2.Length) ? len : sba2.Length);
        JSystem.arraycopy(sba2, 0, sba, idx, len);

        return len;
    }

    /// <summary>
    /// Wraps s in a J_String through op_Assign and delegates.
    /// </summary>
    static public int toByteAry(sbyte[] sba, int idx, string s, int len) {

        J_String js = new J_String();
        js.op_Assign(s);

        return toByteAry(sba, idx, js, len);
    }

    //最後に０を加える ０はないかもしれない
    static public sbyte[] toByteAryNull(sbyte[] sba, int idx, string s, int len) {

        int i;

        // A zero follows the copied bytes only when fewer than len were copied. With len 8, a
        // 5-byte string sets sba[idx+5] to 0, while a string of 8 or more bytes fills all 8 slots
        // and gets no zero.
        i = toByteAry(sba, idx, s, len);

        if (i < len) {
            sba[idx+i] = 0;
        }

        return sba;
    }

    static public sbyte[] toByteAryNull(sbyte[] sba, int idx, J_String s, int len) {

        int i;
        sbyte[] sba2;

        J_String s2;

        // Converts a new J_String built from s rather than s itself.
        s2 = new J_String(s);

        i = toByteAry(sba, idx, s2, len);

        if (i < len) {
            sba[idx+i] = 0;
        }

        sba2 = sba;

        return sba2;
    }

    /// <summary>
    /// Maps a signed byte to 0 to 255, so -1 gives 255.
    /// </summary>
    static public int toUnsigned(sbyte sb) {

        int a;

        a = sb;
        if (a < 0) {
            a = a+256;
        }

        return a;
    }
 }
