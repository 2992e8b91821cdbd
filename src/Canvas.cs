class Canvas:Frame
{
public unsafe HWND__* m_hWnd;
public unsafe HINSTANCE__* m_hInstance;
public byte[] m_btaKey;
public static Canvas m_this;
public readonly Graphics m_g=new Graphics();
public readonly Graphics_GL m_gl=new Graphics_GL();
public readonly Graphics3D m_g3=new Graphics3D();
public Canvas():base()
{
    m_btaKey=new byte[16*32];
}
public Graphics getGraphics()
{
    return m_gl;
}
public unsafe void repaint()
{
    Module1.InvalidateRect(this.m_hWnd,null,0);
}
public int getKeypadState()
{
    int scrollPress;
    if(m_btaKey[0x52]>0){scrollPress=1;}
    else{scrollPress=0;}
    int up;
    if((m_btaKey[0x4f]|m_btaKey[59])>0){up=1;}
    else{up=0;}
    int down;
    if((m_btaKey[0x50]|m_btaKey[60])>0){down=1;}
    else{down=0;}
    int right;
    if((m_btaKey[0x51]|m_btaKey[61])>0){right=1;}
    else{right=0;}
    int left;
    if((m_btaKey[0x4b]|m_btaKey[62])>0){left=1;}
    else{left=0;}
    int select;
    if((m_btaKey[0x4c]|m_btaKey[63])>0){select=1;}
    else{select=0;}
    int kana;
    if((m_btaKey[0x4d]|m_btaKey[64])>0){kana=1;}
    else{kana=0;}
    int zenkaku;
    if((m_btaKey[0x47]|m_btaKey[65])>0){zenkaku=1;}
    else{zenkaku=0;}
    int match;
    if((m_btaKey[0x48]|m_btaKey[66])>0){match=1;}
    else{match=0;}
    int cancel;
    if((m_btaKey[0x49]|m_btaKey[67])>0){cancel=1;}
    else{cancel=0;}
    int ok;
    if((m_btaKey[28]|m_btaKey[284])>0){ok=1;}
    else{ok=0;}
    int scrollRelease;
    if(m_btaKey[309]>0){scrollRelease=1;}
    else{scrollRelease=0;}
    int scrollDrag;
    if(m_btaKey[78]>0){scrollDrag=1;}
    else{scrollDrag=0;}
    int full;
    if((m_btaKey[55]|m_btaKey[40]|m_btaKey[87])>0){full=1;}
    else{full=0;}
    int leftShort;
    if((m_btaKey[74]|m_btaKey[4]|m_btaKey[88])>0){leftShort=1;}
    else{leftShort=0;}
    int downShort;
    if(m_btaKey[336]>0){downShort=1;}
    else{downShort=0;}
    int upShort;
    if(m_btaKey[328]>0){upShort=1;}
    else{upShort=0;}
    int leftLong;
    if(m_btaKey[331]>0){leftLong=1;}
    else{leftLong=0;}
    int rightLong;
    if(m_btaKey[333]>0){rightLong=1;}
    else{rightLong=0;}
    int state=scrollPress+up*2+down*4+right*8+left*16+select*32+kana*64+zenkaku*128+match*256+cancel*512+ok*0x100000+scrollRelease*0x200000+scrollDrag*0x400000+full*1024+leftShort*2048+downShort*0x80000+upShort*0x20000+leftLong*0x10000+rightLong*0x40000;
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
