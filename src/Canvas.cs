/// <summary>
/// Hosts a native window and its drawing surfaces, and folds the per-key pressed flags in m_btaKey
/// into one keypad bit mask. Resizes go into the shared Frame size fields and on to the 2D and GL
/// graphics objects. IME text reaches the current instance through the static m_this and the
/// overridable processIMEEvent.
/// </summary>
class Canvas:Frame
{
public unsafe HWND__* m_hWnd;
public unsafe HINSTANCE__* m_hInstance;
public byte[] m_btaKey;
/// <summary>
/// The static callbackIME reaches an instance only through this field; while it is null, IME events
/// are dropped.
/// </summary>
public static Canvas m_this;
public readonly Graphics m_g=new Graphics();
public readonly Graphics_GL m_gl=new Graphics_GL();
public readonly Graphics3D m_g3=new Graphics3D();
public Canvas():base()
{
    // Holds 512 flags, one per key index, where a value above zero means pressed; getKeypadState
    // reads indexes up to 336.
    m_btaKey=new byte[16*32];
}
public Graphics getGraphics()
{
    // Callers draw on the GL-backed surface, not on m_g.
    return m_gl;
}
public unsafe void repaint()
{
    Module1.InvalidateRect(this.m_hWnd,null,0);
}
public int getKeypadState()
{
    int key0;
    if(m_btaKey[0x52]>0){key0=1;}
    else{key0=0;}
    int key1;
    if((m_btaKey[0x4f]|m_btaKey[59])>0){key1=1;}
    else{key1=0;}
    int key2;
    if((m_btaKey[0x50]|m_btaKey[60])>0){key2=1;}
    else{key2=0;}
    int key3;
    if((m_btaKey[0x51]|m_btaKey[61])>0){key3=1;}
    else{key3=0;}
    int key4;
    if((m_btaKey[0x4b]|m_btaKey[62])>0){key4=1;}
    else{key4=0;}
    int key5;
    if((m_btaKey[0x4c]|m_btaKey[63])>0){key5=1;}
    else{key5=0;}
    int key6;
    if((m_btaKey[0x4d]|m_btaKey[64])>0){key6=1;}
    else{key6=0;}
    int key7;
    if((m_btaKey[0x47]|m_btaKey[65])>0){key7=1;}
    else{key7=0;}
    int key8;
    if((m_btaKey[0x48]|m_btaKey[66])>0){key8=1;}
    else{key8=0;}
    int key9;
    if((m_btaKey[0x49]|m_btaKey[67])>0){key9=1;}
    else{key9=0;}
    int keySelect;
    if((m_btaKey[28]|m_btaKey[284])>0){keySelect=1;}
    else{keySelect=0;}
    int keySoft1;
    if(m_btaKey[309]>0){keySoft1=1;}
    else{keySoft1=0;}
    int keySoft2;
    if(m_btaKey[78]>0){keySoft2=1;}
    else{keySoft2=0;}
    int keyAsterisk;
    if((m_btaKey[55]|m_btaKey[40]|m_btaKey[87])>0){keyAsterisk=1;}
    else{keyAsterisk=0;}
    int keyPound;
    if((m_btaKey[74]|m_btaKey[4]|m_btaKey[88])>0){keyPound=1;}
    else{keyPound=0;}
    int keyDown;
    if(m_btaKey[336]>0){keyDown=1;}
    else{keyDown=0;}
    int keyUp;
    if(m_btaKey[328]>0){keyUp=1;}
    else{keyUp=0;}
    int keyLeft;
    if(m_btaKey[331]>0){keyLeft=1;}
    else{keyLeft=0;}
    int keyRight;
    if(m_btaKey[333]>0){keyRight=1;}
    else{keyRight=0;}
    // Digits 0 to 9 take bits 0 to 9, asterisk 1024, pound 2048, directions 0x10000 to 0x80000,
    // select and soft keys 0x100000 to 0x400000; for example, key 1 plus up gives
    // 2+0x20000=0x20002.
    int state=key0+key1*2+key2*4+key3*8+key4*16+key5*32+key6*64+key7*128+key8*256+key9*512+keySelect*0x100000+keySoft1*0x200000+keySoft2*0x400000+keyAsterisk*1024+keyPound*2048+keyDown*0x80000+keyUp*0x20000+keyLeft*0x10000+keyRight*0x40000;
    return state;
}
public virtual unsafe void processIMEEvent(sbyte* s)
{
}
public static unsafe void callbackIME(sbyte* s)
{
    if(m_this!=null)m_this.processIMEEvent(s);
}
public void _wm_size(int y,int x)
{
    Frame.m_iSizeY=y;
    Frame.m_iSizeX=x;
    m_g._wm_size(y,x);
    m_gl._wm_size(y,x);
}
}
