/*
 * Pointer helpers for contiguous buffers of Surface, AuxData, CalcData, Vector3, float and int
 * elements, plus small character and comparison utilities. Container and iterator structs are
 * touched only through their first 8 bytes, which hold an element address, so building, copying or
 * moving an iterator is one pointer store. Indexing and offsets multiply by a fixed stride per
 * element type (576, 392, 120, 24 or 4 bytes). The allocators check a count against a per-type
 * limit before multiplying, then pick fop or @new by block size. Many remaining members return
 * their argument or have empty bodies.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using std;

using Vector3 = SelmeVex.AB_Math.Vector3;
using Surface = SelmeVex.AB_Convert_ProjectExplorer_NET.ProjectExplorer.Surface;
using AuxData = SelmeVex.AB_Convert_ProjectExplorer_NET.ProjectExplorer.AuxData;
using CalcData = SelmeVex.AB_Convert_ProjectExplorer_NET.ProjectExplorer.CalcData;

internal partial class Module1
{
    internal static unsafe
    void hsi(sbyte** _First, sbyte** _Last)
    {
    }
    /// <summary>
    /// Returns true for 0 through 2147483647, the values that fit in a non-negative int, and false
    /// above that; for example 2147483648 gives false. num becomes 1 only inside the range check
    /// and is then turned into the bool.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool hsn(ulong _Value)
    {
        int num = 0;
        bool result;
        if (_Value <= 2147483647uL)
        {
            num = 1;
        }
        result = num != 0;
        return result;
    }

    /// <summary>
    /// Starts a Surface iterator by copying the container's leading 8-byte data pointer into it;
    /// hst and hyi read that same address back as a Surface*.
    /// </summary>
    internal static unsafe
    zf* hsr(zf* _This, xs* _Cont)
    {
        *(long*)_This = *(long*)_Cont;
        return _This;
    }

    internal static unsafe
    Surface* hst(zf* _It)
    {
        return *(Surface**)_It;
    }

    /// <summary>
    /// AuxData version of hsr: the iterator receives the container's data pointer, and hsx or hyn
    /// dereference it.
    /// </summary>
    internal static unsafe
    zh* hsv(zh* _This, xt* _Cont)
    {
        *(long*)_This = *(long*)_Cont;
        return _This;
    }

    internal static unsafe
    AuxData* hsx(zh* _It)
    {
        return *(AuxData**)_It;
    }

    /// <summary>
    /// Returns the pointer to the smaller value, taking _Right only when it is strictly less, so
    /// ties and any comparison involving NaN return _Left. Example: 3 and 1 gives the pointer to 1,
    /// while 2 and 2 gives _Left.
    /// </summary>
    internal static unsafe
    float* hsy(float* _Left, float* _Right)
    {
        float* result;
        if ((double)(*_Right) < (double)(*_Left))
        {
            result = _Right;
        }
        else
        {
            result = _Left;
        }
        return result;
    }

    /// <summary>
    /// Returns the pointer to the larger value; _Right wins only when *_Left is strictly less, so
    /// equal values or a NaN operand give _Left. Example: 1 and 4 returns _Right.
    /// </summary>
    internal static unsafe
    float* hsz(float* _Left, float* _Right)
    {
        float* result;
        if ((double)(*_Left) < (double)(*_Right))
        {
            result = _Right;
        }
        else
        {
            result = _Left;
        }
        return result;
    }

    /// <summary>
    /// CalcData version of hsr; htd and hyb read the stored element address back.
    /// </summary>
    internal static unsafe
    zk* htb(zk* _This, xr* _Cont)
    {
        *(long*)_This = *(long*)_Cont;
        return _This;
    }

    internal static unsafe
    CalcData* htd(zk* _It)
    {
        return *(CalcData**)_It;
    }

    /// <summary>
    /// Picks the larger int by pointer; because the test is &gt;=, ties return _Left. Example: 7
    /// and 7 gives _Left, 2 and 9 gives _Right.
    /// </summary>
    internal static unsafe
    int* htf(int* _Left, int* _Right)
    {
        int* result;
        if (*_Left >= *_Right)
        {
            result = _Left;
        }
        else
        {
            result = _Right;
        }
        return result;
    }

    /// <summary>
    /// Reads the Vector3 address held in the iterator's first field.
    /// </summary>
    internal static unsafe
    Vector3* hth(zn* _It)
    {
        return *(Vector3**)_It;
    }

    /// <summary>
    /// Adds _Pos * 576 to the container's base pointer, so _Pos 2 yields base + 1152 bytes. _Pos is
    /// not compared with any size here, so callers must keep it inside the buffer.
    /// </summary>
    internal static unsafe
    CalcData* hti(xr* _This, ulong _Pos)
    {
        return (CalcData*)((long)(_Pos * 576uL) + *(long*)_This);
    }

    /// <summary>
    /// Forwards the container and value to hwo unchanged.
    /// </summary>
    internal static unsafe
    void htm(xr* _This, CalcData* _Val)
    {
        hwo(_This, _Val);
    }

    /// <summary>
    /// Surface indexing with a 392-byte stride: _Pos 3 yields base + 1176 bytes.
    /// </summary>
    internal static unsafe
    Surface* hto(xs* _This, ulong _Pos)
    {
        return (Surface*)((long)(_Pos * 392uL) + *(long*)_This);
    }

    /// <summary>
    /// Same computation as hto, base + _Pos * 392.
    /// </summary>
    internal static unsafe
    Surface* liw(xs* _This, ulong _Pos)
    {
        return (Surface*)((long)(_Pos * 392uL) + *(long*)_This);
    }

    /// <summary>
    /// Reinterprets the container's first 8 bytes as the address of its first AuxData element.
    /// </summary>
    internal static unsafe
    AuxData* htt(xt* _This)
    {
        return *(AuxData**)_This;
    }

    /// <summary>
    /// Forwards to hwv with the same arguments.
    /// </summary>
    internal static unsafe
    void htv(xt* _This, AuxData* _Val)
    {
        hwv(_This, _Val);
    }

    /// <summary>
    /// Int indexing with a 4-byte stride: _Pos 5 yields base + 20 bytes.
    /// </summary>
    internal static unsafe
    int* hty(pj* _This, ulong _Pos)
    {
        return (int*)((long)(_Pos * 4uL) + *(long*)_This);
    }

    /// <summary>
    /// Returns a fixed limit; _This is never read.
    /// </summary>
    internal static unsafe
    ulong hue(ho* _This)
    {
        return 9223372036854775806uL;
    }

    /// <summary>
    /// Reinterprets the ho object as jd and returns what lje yields for it; huh does the same
    /// through hzb.
    /// </summary>
    internal static unsafe
    char* hug(ho* _This)
    {
        return lje((jd*)_This);
    }

    internal static unsafe
    char* huh(ho* _This)
    {
        return hzb((jd*)_This);
    }

    /// <summary>
    /// Passes _Ch to hzm and returns _This, so calls can be chained.
    /// </summary>
    internal static unsafe
    he* hul(he* _This, sbyte _Ch)
    {
        hzm(_This, _Ch);
        return _This;
    }

    internal static unsafe
    jh* fnk(jh* _This)
    {
        return _This;
    }

    /// <summary>
    /// Reads the Vector3 address stored first in the mu object.
    /// </summary>
    internal static unsafe
    Vector3* huz(mu* _This)
    {
        return *(Vector3**)_This;
    }

    /// <summary>
    /// Copies the container's data pointer into _Result, making an iterator at its first element.
    /// </summary>
    internal static unsafe
    zn* hvb(mu* _This, zn* _Result)
    {
        *(long*)_Result = *(long*)_This;
        return _Result;
    }

    /// <summary>
    /// Forwards to hxn.
    /// </summary>
    internal static unsafe
    void lgj(mu* _This, Vector3* _Val)
    {
        hxn(_This, _Val);
    }

    /// <summary>
    /// Float indexing with a 4-byte stride: _Pos 10 yields base + 40 bytes.
    /// </summary>
    internal static unsafe
    float* hvf(xp* _This, ulong _Pos)
    {
        return (float*)((long)(_Pos * 4uL) + *(long*)_This);
    }

    /// <summary>
    /// Forwards to hxx, while ljd below sends the same arguments to hxy instead.
    /// </summary>
    internal static unsafe
    void hvl(xp* _This, float* _Val)
    {
        hxx(_This, _Val);
    }

    internal static unsafe
    void ljd(xp* _This, float* _Val)
    {
        hxy(_This, _Val);
    }

    internal static unsafe
    void hvn(iz* _This)
    {

    }

    /// <summary>
    /// Makes the zn iterator point at _Parg by storing that address in its first field.
    /// </summary>
    internal static unsafe
    zn* hvq(zn* _This, Vector3* _Parg, _Container_base0* _Pvector)
    {
        *(Vector3**)_This = _Parg;
        return _This;
    }

    internal static unsafe
    void hvr(jd* _This)
    {
    }

    /// <summary>
    /// Returns the category pointer it was given.
    /// </summary>
    internal static unsafe
    _Generic_error_category* hvs(_Generic_error_category* _Val)
    {
        return _Val;
    }

    internal static unsafe
    _System_error_category* hvt(_System_error_category* _Val)
    {
        return _Val;
    }

    /// <summary>
    /// Dereferences the slot to get the char pointer it holds.
    /// </summary>
    internal static unsafe
    sbyte* hvw(sbyte** _It)
    {
        return *_It;
    }

    internal static unsafe
    void hvz(zf* _First, zf* _Last)
    {
    }

    internal static unsafe
    void hwc(zh* _First, zh* _Last)
    {
    }

    internal static unsafe
    void hwf(zk* _First, zk* _Last)
    {
    }

    internal static unsafe
    he* hwi(he* _Arg)
    {
        return _Arg;
    }

    internal static unsafe
    void hwk(zn* _First, zn* _Last)
    {
    }

    internal static unsafe
    AuxData* hwu(AuxData* _Ptr)
    {
        return _Ptr;
    }

    internal static unsafe
    pj* hwy(pj* _Val)
    {
        return _Val;
    }

    internal static unsafe
    void hwz(pw* _Left, pw* _Right)
    {
    }

    internal static unsafe
    jd* hxa(jd* _Val)
    {
        return _Val;
    }

    internal static unsafe
    jh* hxb(jh* _Arg)
    {
        return _Arg;
    }

    internal static unsafe
    abz* hxf(abz* _Val)
    {
        return _Val;
    }

    /// <summary>
    /// Compares the two stored addresses as unsigned 64-bit values and returns the slot holding the
    /// higher one, _Left on ties.
    /// </summary>
    internal static unsafe
    sbyte** hxg(sbyte** _Left, sbyte** _Right)
    {
        sbyte** result;
        if ((ulong)(*(long*)_Left) >= (ulong)(*(long*)_Right))
        {
            result = _Left;
        }
        else
        {
            result = _Right;
        }
        return result;
    }

    internal static unsafe
    Vector3* hxh(Vector3* _Ptr)
    {
        return _Ptr;
    }

    internal static unsafe
    nr* hxi(nr* _Val)
    {
        return _Val;
    }

    internal static unsafe
    mu* hxk(mu* _Val)
    {
        return _Val;
    }

    internal static unsafe
    void hxl(nj* _Left, nj* _Right)
    {
    }

    internal static unsafe
    mu* hxo(mu* _Val)
    {
        return _Val;
    }

    internal static unsafe
    void hxp(nj* _Left, nj* _Right)
    {
    }

    internal static unsafe
    xp* hxt(xp* _Val)
    {
        return _Val;
    }

    internal static unsafe
    void hxu(xu* _Left, xu* _Right)
    {
    }

    internal static unsafe
    float* hxw(float* _Arg)
    {
        return _Arg;
    }

    internal static unsafe
    sbyte* hya(sbyte* _Val)
    {
        return _Val;
    }

    internal static unsafe
    CalcData* hyb(zk* _This)
    {
        return *(CalcData**)_This;
    }

    /// <summary>
    /// Writes into _Result the address _Offset CalcData elements past the base, 576 bytes each:
    /// _Offset 4 gives base + 2304. Returning _Result lets the call feed another expression.
    /// </summary>
    internal static unsafe
    zk* hyc(xr* _This, zk* _Result, ulong _Offset)
    {
        *(long*)_Result = ((long)_Offset * 576L) + *(long*)_This;
        return _Result;
    }

    /// <summary>
    /// Returns the same fixed count that idz returns and that ihu checks before allocating.
    /// </summary>
    internal static unsafe
    ulong hyf(xr* _This)
    {
        return 32025597350190193uL;
    }

    /// <summary>
    /// Begin iterator for CalcData: copies the container's data pointer into _Result.
    /// </summary>
    internal static unsafe
    zk* hyh(xr* _This, zk* _Result)
    {
        *(long*)_Result = *(long*)_This;
        return _Result;
    }

    internal static unsafe
    Surface* hyi(zf* _This)
    {
        return *(Surface**)_This;
    }

    /// <summary>
    /// Returns _This as is; nothing is read from _Al.
    /// </summary>
    internal static unsafe
    xx* hyj(xx* _This, xx* _Al)
    {
        return _This;
    }

    /// <summary>
    /// Surface offset iterator, 392 bytes per element: _Offset 2 gives base + 784.
    /// </summary>
    internal static unsafe
    zf* hyk(xs* _This, zf* _Result, ulong _Offset)
    {
        *(long*)_Result = ((long)_Offset * 392L) + *(long*)_This;
        return _Result;
    }

    /// <summary>
    /// Treats the container's own address as its xx object, so both share one location.
    /// </summary>
    internal static unsafe
    xx* lii(xs* _This)
    {
        return (xx*)_This;
    }

    internal static unsafe
    zf* hym(xs* _This, zf* _Result)
    {
        *(long*)_Result = *(long*)_This;
        return _Result;
    }

    internal static unsafe
    AuxData* hyn(zh* _This)
    {
        return *(AuxData**)_This;
    }

    /// <summary>
    /// AuxData offset iterator, 120 bytes per element: _Offset 3 gives base + 360.
    /// </summary>
    internal static unsafe
    zh* hyo(xt* _This, zh* _Result, ulong _Offset)
    {
        *(long*)_Result = ((long)_Offset * 120L) + *(long*)_This;
        return _Result;
    }

    internal static unsafe
    zh* hyq(xt* _This, zh* _Result)
    {
        *(long*)_Result = *(long*)_This;
        return _Result;
    }

    internal static unsafe
    Vector3* hyu(zm* _This)
    {
        return *(Vector3**)_This;
    }

    /// <summary>
    /// Stores _Parg as the acq iterator's address, like hvq does for zn.
    /// </summary>
    internal static unsafe
    acq* hyv(acq* _This, Vector3* _Parg, _Container_base0* _Pvector)
    {
        *(Vector3**)_This = _Parg;
        return _This;
    }

    internal static unsafe
    Vector3* hyw(zn* _This)
    {
        return *(Vector3**)_This;
    }

    /// <summary>
    /// Moves the stored Vector3 address in place by _Off elements of 24 bytes; a negative _Off
    /// moves back, so -2 subtracts 48.
    /// </summary>
    internal static unsafe
    zn* hyx(zn* _This, long _Off)
    {
        *(long*)_This = (*(long*)_This) + _Off * 24L;
        return _This;
    }

    internal static unsafe
    void hyz(jd._Bxty* _This)
    {
    }

    internal static unsafe
    jh* hzc(jh* _This, jh* _Al)
    {
        return _This;
    }

    /// <summary>
    /// Returns a fixed limit whatever _Al is.
    /// </summary>
    internal static unsafe
    ulong hzd(jh* _Al)
    {
        return 9223372036854775807uL;
    }

    /// <summary>
    /// Reinterprets ho as jh at the same address; ljf is identical.
    /// </summary>
    internal static unsafe
    jh* hzf(ho* _This)
    {
        return (jh*)_This;
    }

    internal static unsafe
    jh* ljf(ho* _This)
    {
        return (jh*)_This;
    }

    /// <summary>
    /// Returns -1, the value hzs maps to 0.
    /// </summary>
    internal static int hzr()
    {
        return -1;
    }

    /// <summary>
    /// Maps hzr's value (-1) to 0 and returns every other value unchanged: -1 gives 0, 65 gives 65.
    /// </summary>
    internal static int hzs(int _Meta)
    {
        int num;
        if (_Meta == hzr())
        {
            num = 0;
        }
        else
        {
            num = _Meta;
        }
        return num;
    }

    /// <summary>
    /// Plain int equality.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool hzt(int _Left, int _Right)
    {
        return _Left == _Right;
    }

    /// <summary>
    /// Widens through byte, so negative chars become 128..255 instead of negative ints: -1 gives
    /// 255, 65 gives 65.
    /// </summary>
    internal static int hzu(sbyte _Ch)
    {
        return (byte)_Ch;
    }

    /// <summary>
    /// Keeps only the low 8 bits: 255 gives -1, 256 gives 0. For every sbyte, hzu followed by hzv
    /// gives back the original.
    /// </summary>
    internal static sbyte hzv(int _Meta)
    {
        return (sbyte)_Meta;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool hzw(sbyte _Left, sbyte _Right)
    {
        return _Left == _Right;
    }

    /// <summary>
    /// Copies one 2-byte char from _Right into _Left.
    /// </summary>
    internal static unsafe
    void hzy(char* _Left, char* _Right)
    {
        *(short*)_Left = *(short*)_Right;
    }

    /// <summary>
    /// Reinterprets xp as xu at the same address.
    /// </summary>
    internal static unsafe
    xu* lig(xp* _This)
    {
        return (xu*)_This;
    }

    /// <summary>
    /// Returns the same fixed count as ifb, which is also the limit iij checks.
    /// </summary>
    internal static unsafe
    ulong iag(xp* _This)
    {
        return 4611686018427387903uL;
    }

    /// <summary>
    /// Returns _This; nothing is copied from _Right.
    /// </summary>
    [SpecialName]
    internal static unsafe
    xx* iah(xx* _This, xx* _Right)
    {
        return _This;
    }

    [SpecialName]
    internal static unsafe
    ju* iai(ju* _This, ju* _Right)
    {
        return _This;
    }

    [SpecialName]
    internal static unsafe
    jv* iaj(jv* _This, jv* _Right)
    {
        return _This;
    }

    /// <summary>
    /// Stores _Parg as the CalcData iterator's address; ial and iam below do the same for Surface
    /// and AuxData.
    /// </summary>
    internal static unsafe
    zk* iak(zk* _This, CalcData* _Parg, _Container_base0* _Pvector)
    {
        *(CalcData**)_This = _Parg;
        return _This;
    }

    internal static unsafe
    zf* ial(zf* _This, Surface* _Parg, _Container_base0* _Pvector)
    {
        *(Surface**)_This = _Parg;
        return _This;
    }

    internal static unsafe
    zh* iam(zh* _This, AuxData* _Parg, _Container_base0* _Pvector)
    {
        *(AuxData**)_This = _Parg;
        return _This;
    }

    internal static unsafe
    char** iap(char** _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Asks ijm for one element more than *_Capacity, then restores *_Capacity, so the caller's
    /// value ends unchanged while the block has room for an extra char. Example: capacity 15
    /// allocates 16 and leaves 15 stored.
    /// </summary>
    internal static unsafe
    char* iaq(jh* _Al, ulong* _Capacity)
    {
        *(long*)_Capacity = (*(long*)_Capacity) + 1L;
        ulong num = (ulong)(*(long*)_Capacity);
        char* result = ijm(_Al, num);
        *(long*)_Capacity = (*(long*)_Capacity) + -1L;
        return result;
    }

    /// <summary>
    /// Copies the char pointer from _Val into _Obj.
    /// </summary>
    internal static unsafe
    void iar(char** _Obj, char** _Val)
    {
        *(long*)_Obj = *(long*)_Val;
    }

    internal static unsafe
    char* ias(char* _Ptr)
    {
        return _Ptr;
    }

    /// <summary>
    /// Reads *_Count and passes it to ihy; ibc, ibk and ics forward the same way to iib, ihu and
    /// iij.
    /// </summary>
    internal static unsafe
    Surface* iau(xx* _Al, ulong* _Count)
    {
        return ihy(_Al, (ulong)(*(long*)_Count));
    }

    internal static unsafe
    Surface** iav(Surface** _Arg)
    {
        return _Arg;
    }

    internal static unsafe
    Surface* iax(Surface** _It)
    {
        return *_It;
    }

    internal static unsafe
    Surface* iaz(Surface** _It)
    {
        return *_It;
    }

    internal static unsafe
    AuxData* ibc(xy* _Al, ulong* _Count)
    {
        return iib(_Al, (ulong)(*(long*)_Count));
    }

    internal static unsafe
    AuxData** ibd(AuxData** _Arg)
    {
        return _Arg;
    }

    internal static unsafe
    AuxData* ibf(AuxData** _It)
    {
        return *_It;
    }

    internal static unsafe
    AuxData* ibh(AuxData** _It)
    {
        return *_It;
    }

    internal static unsafe
    CalcData* ibk(xw* _Al, ulong* _Count)
    {
        return ihu(_Al, (ulong)(*(long*)_Count));
    }

    internal static unsafe
    CalcData** ibl(CalcData** _Arg)
    {
        return _Arg;
    }

    internal static unsafe
    CalcData* ibn(CalcData** _It)
    {
        return *_It;
    }

    internal static unsafe
    CalcData* ibp(CalcData** _It)
    {
        return *_It;
    }

    internal static unsafe
    nj* ibs(nj* _Arg)
    {
        return _Arg;
    }

    internal static unsafe
    CalcData* ibt(CalcData* _Arg)
    {
        return _Arg;
    }

    internal static unsafe
    xx* iby(xx* _Arg)
    {
        return _Arg;
    }

    internal static unsafe
    Surface** ibz(Surface** _Arg)
    {
        return _Arg;
    }

    internal static unsafe
    AuxData* icb(AuxData* _Arg)
    {
        return _Arg;
    }

    internal static unsafe
    jh* icg(jh* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Forwards all three arguments to ick and returns its result.
    /// </summary>
    internal static unsafe
    Vector3* icl(Vector3* _First, ulong _Count, Vector3* _Dest)
    {
        return ick(_First, _Count, _Dest);
    }

    internal static unsafe
    Vector3** ico(Vector3** _Arg)
    {
        return _Arg;
    }

    internal static unsafe
    Vector3* icq(Vector3** _It)
    {
        return *_It;
    }

    internal static unsafe
    Vector3* icr(Vector3** _Val)
    {
        return *_Val;
    }

    internal static unsafe
    float* ics(xu* _Al, ulong* _Count)
    {
        return iij(_Al, (ulong)(*(long*)_Count));
    }

    internal static unsafe
    float* icu(float** _It)
    {
        return *_It;
    }

    internal static unsafe
    float** icx(float** _Arg)
    {
        return _Arg;
    }

    internal static unsafe
    float* icz(float** _It)
    {
        return *_It;
    }

    internal static unsafe
    float* idb(float** _Val)
    {
        return *_Val;
    }

    /// <summary>
    /// Forwards to ida and returns its result.
    /// </summary>
    internal static unsafe
    float* idc(float* _First, ulong _Count, float* _Dest)
    {
        return ida(_First, _Count, _Dest);
    }

    internal static unsafe
    float* idf(float* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Reinterprets the source as a long pointer; ljg is identical.
    /// </summary>
    internal static unsafe
    long* idi(jw* _Source)
    {
        return (long*)_Source;
    }

    internal static unsafe
    long* ljg(jw* _Source)
    {
        return (long*)_Source;
    }

    /// <summary>
    /// Reads the 8 bytes as a signed long, keeping the bit pattern, so values above
    /// 9223372036854775807 come out negative.
    /// </summary>
    internal static unsafe
    long idj(ulong* _Source)
    {
        return *(long*)_Source;
    }

    internal static unsafe
    sbyte* idk(sbyte* _Val)
    {
        return _Val;
    }

    internal static unsafe
    CalcData* idl(CalcData* _Ptr)
    {
        return _Ptr;
    }

    internal static unsafe
    yh* idm(yh* _Val)
    {
        return _Val;
    }

    internal static unsafe
    Surface* idn(Surface* _Ptr)
    {
        return _Ptr;
    }

    internal static unsafe
    yf* ido(yf* _Val)
    {
        return _Val;
    }

    internal static unsafe
    yg* idp(yg* _Val)
    {
        return _Val;
    }

    /// <summary>
    /// Copies the char pointer from _Val into _Obj, the same as iar.
    /// </summary>
    internal static unsafe
    void idr(char** _Obj, char** _Val)
    {
        *(long*)_Obj = *(long*)_Val;
    }

    internal static unsafe
    zl* idu(zl* _This, CalcData* _Parg, _Container_base0* _Pvector)
    {
        *(CalcData**)_This = _Parg;
        return _This;
    }

    /// <summary>
    /// Returns the CalcData count limit that ihu compares against.
    /// </summary>
    internal static unsafe
    ulong idz(xw* _Al)
    {
        return 32025597350190193uL;
    }

    /// <summary>
    /// Reinterprets the container as its xw object at the same address.
    /// </summary>
    internal static unsafe
    xw* lih(xr* _This)
    {
        return (xw*)_This;
    }

    internal static unsafe
    void iea(xr* _This, CalcData* _First, CalcData* _Last)
    {
    }

    internal static unsafe
    xw* ied(xw* _This)
    {
        return _This;
    }

    internal static unsafe
    xx* lim(yd* _This)
    {
        return (xx*)_This;
    }

    internal static unsafe
    zg* iee(zg* _This, Surface* _Parg, _Container_base0* _Pvector)
    {
        *(Surface**)_This = _Parg;
        return _This;
    }

    /// <summary>
    /// Treats the first 8 bytes of _This as a value and calls hle with it only when it is non-zero,
    /// so a zeroed object skips the call.
    /// </summary>
    internal static unsafe
    void iei(acy* _This)
    {
        ulong num = (ulong)(*(long*)_This);
        if (num != 0uL)
        {
            hle(num);
        }
    }

    internal static unsafe
    void iej(xs* _This, Surface* _First, Surface* _Last)
    {
    }

    /// <summary>
    /// Calls iek when the requested capacity exceeds ieo's limit; ihw then runs with the same
    /// capacity whenever iek returns.
    /// </summary>
    internal static unsafe
    void iem(xs* _This, ulong _Newcapacity)
    {
        if (_Newcapacity > ieo(_This))
        {
            iek();
        }
        ihw(_This, _Newcapacity);
    }

    /// <summary>
    /// Returns the Surface count limit, also returned by ihv and checked by ihy.
    /// </summary>
    internal static unsafe
    ulong ieo(xs* _This)
    {
        return 47058020596197835uL;
    }

    internal static unsafe
    xx* iah(xx* _This)
    {
        return _This;
    }

    internal static unsafe
    zi* iep(zi* _This, AuxData* _Parg, _Container_base0* _Pvector)
    {
        *(AuxData**)_This = _Parg;
        return _This;
    }

    internal static unsafe
    void iet(xt* _This, AuxData* _First, AuxData* _Last)
    {
    }

    /// <summary>
    /// Returns the AuxData count limit, also returned by ihz and checked by iib.
    /// </summary>
    internal static unsafe
    ulong iex(xt* _This)
    {
        return 153722867280912930uL;
    }

    internal static unsafe
    xy* iey(xy* _This)
    {
        return _This;
    }

    internal static unsafe
    xu* lik(xq* _This)
    {
        return (xu*)_This;
    }

    internal static unsafe
    ulong ifb(xu* _Al)
    {
        return 4611686018427387903uL;
    }

    /// <summary>
    /// Moves the acq iterator's stored address in place by _Off * 24 bytes, like hyx.
    /// </summary>
    internal static unsafe
    acq* ifc(acq* _This, long _Off)
    {
        *(long*)_This = (*(long*)_This) + _Off * 24L;
        return _This;
    }

    internal static unsafe
    jh* ifd(iz* _This)
    {
        return (jh*)_This;
    }

    internal static unsafe
    jh* ljh(iz* _This)
    {
        return (jh*)_This;
    }

    internal static unsafe
    void ife(jd._Bxty* _This)
    {
    }

    internal static unsafe
    void iff(jd* _This)
    {
    }

    internal static unsafe
    void ifj(ho* _This, ho* _Right)
    {
    }

    /// <summary>
    /// Reinterprets he as je and returns fnc's char pointer for it.
    /// </summary>
    internal static unsafe
    sbyte* ifm(he* _This)
    {
        return fnc((je*)_This);
    }

    /// <summary>
    /// Copies _Count bytes from _First2 to _First1 with memmove, which gives correct results even
    /// when the ranges overlap, and returns the destination.
    /// </summary>
    internal static unsafe
    sbyte* ifo(sbyte* _First1, sbyte* _First2, ulong _Count)
    {
        memmove((void*)_First1, (void*)_First2, _Count);
        return _First1;
    }

    /// <summary>
    /// Builds a flag set from _Mode bit by bit: bit 1 clear adds 4, bit 2 clear adds 2, bit 8 adds
    /// 8, bit 4 adds 16. Examples: 0 gives 6, 1 gives 2, 10 gives 12, 4 gives 22.
    /// </summary>
    internal static int ifp(int _Mode)
    {
        int num = 0;
        int num2;
        if ((_Mode & 1) != 0)
        {
            num2 = num;
        }
        else
        {
            num2 = 4;
        }
        num = num2;
        if ((_Mode & 2) == 0)
        {
            num |= 2;
        }
        if ((_Mode & 8) != 0)
        {
            num |= 8;
        }
        if ((_Mode & 4) != 0)
        {
            num |= 16;
        }
        return num;
    }

    internal static unsafe
    void ifs(xp* _This, float* _First, float* _Last)
    {
    }

    internal static unsafe
    xu* ifv(xu* _This)
    {
        return _This;
    }

    internal static unsafe
    jg* ifz(jg* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Passes the exact count to ijm, unlike iaq, which asks for one extra.
    /// </summary>
    internal static unsafe
    char* iga(jh* _Al, ulong* _Count)
    {
        return ijm(_Al, (ulong)(*(long*)_Count));
    }

    internal static unsafe
    char** igb(char** _Val)
    {
        return _Val;
    }

    internal static unsafe
    char** igc(char** _Arg)
    {
        return _Arg;
    }

    internal static unsafe
    Surface* ige(Surface* _Arg)
    {
        return _Arg;
    }

    internal static unsafe
    AuxData* igh(AuxData* _Arg)
    {
        return _Arg;
    }

    internal static unsafe
    CalcData* igk(CalcData* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Hands the destination and value to hpo; _Al plays no part in the call.
    /// </summary>
    internal static unsafe
    void igm(xw* _Al, CalcData* _Ptr, CalcData* _Val)
    {
        hpo(_Ptr, _Val);
    }

    /// <summary>
    /// Hands the destination and value to hpn.
    /// </summary>
    internal static unsafe
    void igo(xy* _Al, AuxData* _Ptr, AuxData* _Val)
    {
        hpn(_Ptr, _Val);
    }

    internal static unsafe
    Vector3** igs(Vector3** _Arg)
    {
        return _Arg;
    }

    internal static unsafe
    float* igv(float* _Ptr)
    {
        return _Ptr;
    }

    /// <summary>
    /// Copies one float; ihd, ihe and ihf below do the same store.
    /// </summary>
    internal static unsafe
    void ihc(float* _Obj, float* _Val)
    {
        *_Obj = *_Val;
    }

    internal static unsafe
    void ihd(xu* _Al, float* _Ptr, float* _Val)
    {
        *_Ptr = *_Val;
    }

    internal static unsafe
    void ihe(float* _Obj, float* _Val)
    {
        *_Obj = *_Val;
    }

    internal static unsafe
    void ihf(xu* _Al, float* _Ptr, float* _Val)
    {
        *_Ptr = *_Val;
    }

    internal static unsafe
    void ihg(char** _Obj)
    {
    }

    internal static unsafe
    void ihj(adf* _This)
    {
    }

    internal static unsafe
    xw* lil(yc* _This)
    {
        return (xw*)_This;
    }

    internal static unsafe
    CalcData* ihu(xw* _This, ulong _Count)
    {
        if (_Count > 32025597350190193uL)
        {
            fld();
        }
        ulong num = _Count * 576uL;
        void* result;
        if (num == 0uL)
        {
            result = null;
        }
        else if (num >= 4096uL)
        {
            result = (void*)fop(num);
        }
        else
        {
            result = @new(num);
        }
        return (CalcData*)result;
    }

    /// <summary>
    /// Returns the Surface limit, matching ieo.
    /// </summary>
    internal static unsafe
    ulong ihv(xx* _Al)
    {
        return 47058020596197835uL;
    }

    internal static unsafe
    Surface* ihy(xx* _This, ulong _Count)
    {
        if (_Count > 47058020596197835uL)
        {
            fld();
        }
        ulong num = _Count * 392uL;
        void* result;
        if (num == 0uL)
        {
            result = null;
        }
        else if (num >= 4096uL)
        {
            result = (void*)fop(num);
        }
        else
        {
            result = @new(num);
        }
        return (Surface*)result;
    }

    /// <summary>
    /// Returns the AuxData limit, matching iex.
    /// </summary>
    internal static unsafe
    ulong ihz(xy* _Al)
    {
        return 153722867280912930uL;
    }

    internal static unsafe
    xy* lij(xt* _This)
    {
        return (xy*)_This;
    }

    internal static unsafe
    AuxData* iib(xy* _This, ulong _Count)
    {
        if (_Count > 153722867280912930uL)
        {
            fld();
        }
        ulong num = _Count * 120uL;
        void* result;
        if (num == 0uL)
        {
            result = null;
        }
        else if (num >= 4096uL)
        {
            result = (void*)fop(num);
        }
        else
        {
            result = @new(num);
        }
        return (AuxData*)result;
    }

    internal static unsafe
    void iie(acq* _This, long _Off)
    {
    }

    internal static unsafe
    float* iij(xu* _This, ulong _Count)
    {
        if (_Count > 4611686018427387903uL)
        {
            fld();
        }
        ulong num = _Count * 4uL;
        void* result;
        if (num == 0uL)
        {
            result = null;
        }
        else if (num >= 4096uL)
        {
            result = (void*)fop(num);
        }
        else
        {
            result = @new(num);
        }
        return (float*)result;
    }

    internal static unsafe
    Surface* iik(Surface* _Arg)
    {
        return _Arg;
    }

    internal static unsafe
    Surface* iim(Surface* _Arg)
    {
        return _Arg;
    }

    internal static unsafe
    AuxData* iio(AuxData* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Forwards to hpn, like igo.
    /// </summary>
    internal static unsafe
    void iip(xy* _Al, AuxData* _Ptr, AuxData* _Val)
    {
        hpn(_Ptr, _Val);
    }

    internal static unsafe
    AuxData* iiq(AuxData* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Sends the same arguments as iip to ljj instead of hpn.
    /// </summary>
    internal static unsafe
    void iir(xy* _Al, AuxData* _Ptr, AuxData* _Val)
    {
        ljj(_Ptr, _Val);
    }

    internal static unsafe
    CalcData* iis(CalcData* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Forwards to hpo, like igm.
    /// </summary>
    internal static unsafe
    void iit(xw* _Al, CalcData* _Ptr, CalcData* _Val)
    {
        hpo(_Ptr, _Val);
    }
}
