/*
 * Holds the whole game state of the railway-and-town simulation as public fields and drives it.
 * The constructor empties every shared simulation table and loads textures and plugins. init,
 * which needs the window size, then builds fonts, the 3D ground primitives and every window
 * through TUWnd2, storing each returned index in an m_iWnd field. At run time nextFrame cuts the
 * requested time into chunks that end on 10-minute boundaries. Each chunk goes to advanceTrain,
 * which moves every train and charges running costs, and then to nextFrame_time, which handles
 * hourly, daily, monthly and yearly work. Small math, bit and string helpers fill the rest.
 */
using System.IO;

partial class MainCanvas : Canvas
{
	public DJFont m_fontM;
	public DJFont m_fontS;
	public DJFont m_fontT;
	
	/// <summary>
	/// State for RND_get. It keeps RND_count within 1..2047 and RND_seed within 0..4095 by wrapping
	/// them whenever they leave those ranges.
	/// </summary>
	public int RND_seed;
	public int RND_count;
	
	public int m_iState;

	/// <summary>
	/// Window indices returned by TUWnd2.add, createMenuWnd or createTextWnd, assigned in init;
	/// before init runs they are still 0.
	/// </summary>
	public int m_iWndBG;
	public int m_iWndTitleBG;
	public int m_iWndTitleMenu;
	public int m_iWndTitleHajime;
	public int m_iWndTitleChoMeshSize;
	public int m_iWndTitleChoMapSize;
	public int m_iWndTitleChoTimeScale;
	public int m_iWndTitleSonotaA;
	public int m_iWndTitleSonotaB;
	public int m_iWndTitleLogin;
	public int m_iWndCmd;
	public int m_iWndCRail;
	public int m_iWndCRSecchi;
	public int m_iWndCRKouka;
	public int m_iWndCRKFusetsu;
	public int m_iWndCTrain;
	public int m_iWndCStation;
	public int m_iWndCSignal;
	public int m_iWndCProp;
	public int m_iWndCPBuild;
	public int m_iWndCRoad;
	public int m_iWndCFunc;
	public int m_iWndCInfo;
	public int m_iWndCFCPut;
	public int m_iWndCFC3D;
	public int m_iWndCFCBalance;
	public int m_iWndCFCScreen;
	public int m_iWndCFCFont;
	public int m_iWndCFCGrid;
	public int m_iWndCFCCursor;
	public int m_iWndCFCEtc;
	public int m_iWndCFCGround;
	public int m_iWndCFCInit;
	public int m_iWndCFCRRate;
	public int m_iWndCFCSketch;
	public int m_iWndCFCCSV;
	public int m_iWndCFCDXF;
	public int m_iWndCFCXML;
	
	public int m_iWndAssets;
	public int m_iWndIncome;
	public int m_iWndAccount;
	public int m_iWndSystem;
	public int m_iWndRailTyp;
	public int m_iWndDate;
	public int m_iWndFund;
	public int m_iWndTime;
	public int m_iWndMsg;
	public int m_iWndCoordinateM;
	public int m_iWndCoordinateR;
	public int m_iWndCoordinateH;
	public int m_iWndPointCmd;
	public int m_iWndPointDia;
	public int m_iWndFormCmd;
	public int m_iWndFormDia;
	public int m_iWndFormState;
	public int m_iWndFormAssets;
	public int m_iWndForm_p;
	public int m_iWndStationName;
	public int m_iWndStationNameS;
	public int m_iWndStationCmd;
	public int m_iWndStationWait;
	public int m_iWndStationState;
	public int m_iWndStation_p;
	public int m_iWndTrainCmd;
	public int m_iWndTrainPrm;
	public int m_iWndTrainNameA;
	public int m_iWndTravelerCmd;
	public int m_iWndTravelerPrm;
	public int m_iWndCarCmd;
	public int m_iWndCarPrm;
	public int m_iWndTrainState;
	public int m_iWndTrainStateB;
	public int m_iWndTrainStateC;
	public int m_iWndTrainPassenger;
	public int m_iWndDriveStateA;
	public int m_iWndDiaM;
	public int m_iWndDiaTime;
	public int m_iWndCost;
	public int m_iWndTrainList;
	public int m_iWndRank;
	public int m_iWndYesNo;
	public int m_iWndBuyTrainList;
	public int m_iWndBuyTrainPrm;
	public int m_iWndBuyTrOld;
	public int m_iWndEntryMain;
	public int m_iWndEntryCmd;
	public int m_iWndRankResultMain;
	public int m_iWndChoice;
	
	public int m_iMsgWait;
	public int m_iAccountWait;
	/// <summary>
	/// Set to 1 by init and by advanceTrain once enough real time has passed since m_dwLastRefresh.
	/// </summary>
	public byte m_bRepaint;
	public int m_bPaint;
	public int m_bNextFrame;
	public int m_bWaitNF;
	public byte m_bWaitingPaint;
	  //-------------------- login
	public int m_bSend;
	public int m_bLogin;
	  //-------------------- IME
	public static int m_b2IME;
	  //--------------------
	public J_String m_sNickName;
	public int m_iFileSize;
	public int m_iWaitPassenger;
	
	public int m_iIdx;
	public int m_iRailSpd;
	public int m_iArrowY;
	public int m_iArrowX;
	public int m_iArrowR;
	
	public int m_bCmd;
	public int m_bCCost;
	public int m_bCRail;
	public int m_bCRSecchi;
	public int m_bCRKouka;
	public byte m_bCRMorido;
	public byte m_bCRTunnel;
	public int m_bCRKFusetsu;
	public int m_bCStation;		//駅
	public int m_bCTrain;
	public int m_bCSignal;
	public int m_bCProp;
	public int m_bCRoad;
	public int m_bCFunc;
	public int m_bCInfo;
	public int m_bCPBuild;
	  //--------------------
	public int m_bCFCPut;
	public int m_bCFC3D;
	public int m_bCFCBalance;
	public int m_bCFCScreen;
	public int m_bCFCFont;
	public int m_bCFCGrid;
	public int m_bCFCCursor;
	public int m_bCFCEtc;
	public byte m_bCFCGround;
	public byte m_bCFCInit;
	public byte m_bCFCRRate;
	public byte m_bCFCSketch;
	public byte m_bCFCCSV;
	public byte m_bCFCDXF;
	public byte m_bCFCXML;
	  //--------------------
	public int m_bCStatus;
	public int m_bCSystem;
	public int m_bAccount;
	public int m_bRailTyp;
	public byte m_bWndChoice;
	public int m_iCmdNow;
	public int m_iCmdPrm;
	public int m_bCursorM;
	public int m_bCursorR;
	public int m_iYesNoY;
	public int m_iSubCmdPos;
	public long m_sqwCost;
	  //--------------------
	public int m_iFZ;
	public int m_iFY;		//render時の視点
	public int m_iFX;
	public int m_iFCY;
	public int m_iFCX;
	  //--------------------
	public int m_iNZ;
	public int m_iNY;
	public int m_iNX;
	  //--------------------
	public int m_iVV;
	public int m_iVH;
	public int m_iVR;
	public int m_iVA;
	public int m_iFT;
	  //--------------------
	public int m_iDia;
	public int m_bBunkiDia;
	public int m_bBunkiCmd;
	public int m_bFormDia;
	public int m_bFormCmd;
	public int m_bStation;
	  //--------------------
	public int m_bTrainCmd;
	public int m_bTravelerCmd;
	public int m_bCarCmd;
	public long m_lAssetsT;	//[円]現在資産
	  //--------------------
	public int m_bBuyTrain;
	public int m_bBuyTrainList;
	public int m_bBuyTrainPrm;
	public int m_bYesNo;
	public int m_iDiaPos;
	public int m_iDiaPF;
	public int m_iDiaPS;
	public int m_bDiaC;
	  //--------------------
	public int m_iTrainIdx;
	public int m_bTrainLock;
	public int m_bTravelerLock;
	public int m_bCarLock;
	public int m_iTrainView;
	public int m_bTravelerView;
	public int m_bCarView;
	public int m_bDrive;
	public int m_b3DView;
	public int m_iDriveAN;
	public int m_iDriveHandle;
	public int m_iDriveSpeed;
	public int m_iDriveMaxSpeed;
	public int m_iTrainC;
	public int m_iTrainS;
	public int m_bTrain;
	  //--------------------
	public uint m_dwCount;
	/// <summary>
	/// nextFrame_time copies these before calling putDT and compares them afterwards; a day, month
	/// or year rollover is acted on only if they differ by then.
	/// </summary>
	public int m_iBeforeSecond;
	public int m_iBeforeMinute;
	public int m_iBeforeHour;
	public int m_iBeforeDay;
	public int m_iBeforeMonth;
	public int m_iBeforeYear;
	public int m_iBuyTrain;
	public int m_iBuyTrainCom;
	  //--------------------
	public int m_iBuyTrainClr;
	public int m_iBuyTrainC;
	public int m_iBuyTrainS;
	public int m_iBuyTrainP;
	  //--------------------
	public uint m_dwLastRefresh;
	public long m_lSaveDT;	//[ms]
	public int m_iNextCount;
	public int m_iScanKeyCount;
	//--------------------
	public byte m_bPutMap;
	public byte m_bPutRail3D;
	public byte m_bPutDateTime;
	public int m_iPutRailFZ;
	public int m_iPutRailFY;
	public int m_iPutRailFX;
	public int m_iPutRailTZ;
	public int m_iPutRailTY;
	public int m_iPutRailTX;
	public int m_iPutRailCol;
	public int m_bPutSketch;
	public byte m_bPutSBMP;
	public byte m_bPutSXMLR;
	public byte m_bPutSXMLW;
	public byte m_bPutTrainStC;
	public int m_iPutTrainStC;
	  //--------------------
	public int m_iSumHouseLv;
	public int m_iSumOfficeLv;
	//--------------------
	public int m_iTakeTrainNum;
	public int[] m_iaTakeTrain;
	public long m_lSCY;
	public long m_lSCX;
	public long m_lMCZ;
	public byte m_bWM_TIMER;
	public uint m_dwPaintTime;
	//--------------------
	public int m_iCapitalState;
	//--------------------
	public byte m_bAnyKey;
	public byte m_bRailGrid;
	//--------------------
	public byte m_bNoPutMap;
	
	public int m_iPutChar;
	
	public byte m_bForceNextFrame;
	
	public byte m_bRenewPutArea;
	public int m_iPFY;
	public int m_iPFX;
	public int m_iPTY;
	public int m_iPTX;
	/// <summary>
	/// One entry per map cell, reallocated by setMapSize to rows × columns; it is empty until a map
	/// size is set.
	/// </summary>
	public sbyte[] m_sbaSelectRegion;
	public int[] m_iaRailList;
	public int[] m_iaMeshList;
	public int[] m_iaTrainPassenger;
	public int[] m_iaUseMesh;
	public int[] m_iaChoiceWnd;
	public sbyte[] m_sbaDiaForm;
	public sbyte[] m_sbaDiaBunki;
	public PutObj[] m_poa;
	
	public Transform m_trans;
	public Primitive m_prCursorRA;
	public Primitive m_prCursorRB;
	public Primitive m_prCursorRW;
	public Group m_grCursorR;
	public Primitive m_prCursorMA;
	public Primitive m_prCursorMB;
	public Primitive m_prCursorMW;
	public Group m_grCursorM;
	public Primitive m_prCursorMouse;
	public Primitive m_prArrow;
	public Primitive m_prSelectRegion;
	public Primitive m_prGrid;
	public Primitive m_prSea;
	public Primitive m_prPlatform;
	public Primitive m_prPfPillar;
	public Primitive m_prYard;
	public Primitive m_prYdPillar;
	public Primitive m_prStBuild;
	public Primitive[] m_praTrain;
	public Primitive m_prTrainT;
	public Primitive m_prRail1;
	public Primitive m_prRail2;
	public Primitive m_prRailE;
	public Primitive m_prRailH;
	public Primitive m_prRailT;
	public Primitive m_prPier;
	public Primitive m_prAntenna;
	public Primitive m_prSignalW;
	public Primitive m_prSignalG;
	public Primitive m_prSignalR;
	public Primitive m_prSky;
	public Primitive[] m_praGroundN;
	public Primitive[] m_praGroundP;
	/// <summary>
	/// The ground arrays are allocated in init with 2401 entries each, parallel to m_praGroundP and
	/// m_praGroundN.
	/// </summary>
	public int[] m_iaGroundID;
	public uint[] m_uiaGroundP_DL;
	public byte[] m_baGroundP_DL;
	public Primitive m_prPoleH;
	public Primitive m_prPoleL;
	public Primitive m_prPeople;
	public Primitive m_prCar;
	public Group[] m_graTrain;
	public Group m_grRailG;
	public Group m_grRailE;
	public Group m_grRailH;
	public Group m_grRailT;
	
	public Model[] m_modelBuilding;
	public Model m_moRoadH;
	public Model m_moRoadL;
	public Model m_moRoadT;
	public Model m_moRoadC;
	public Object3D[] m_texMain;
	public Object3D[] m_texTrain;
	/// <summary>
	/// 13 streams, one per res/&lt;i&gt;.bmp opened by readBMP; readTexture turns only the first 10
	/// into m_texMain.
	/// </summary>
	public InputStream[] m_isBMP;
	public int[] m_iaTrainClr;
	public byte m_bBuNorNow;
	
	public Model[] m_modelPlugin;
	public int[] m_iMPHL;
	public int[] m_iMPOL;
	public int m_iMPCnt;
	public Object3D[] m_texPlugin;
	public int m_iMouseY;
	public int m_iMouseX;
	public int m_iMouseL;
	public int m_iMouseLY;
	public int m_iMouseLX;
	public int m_iMouseLRCY;
	public int m_iMouseLRCX;
	public long m_lMouseLMY;
	public long m_lMouseLMX;
	public long m_lMouseLMCY;
	public long m_lMouseLMCX;
	public int m_iMouseR;
	public int m_iMouseM;
	public int m_iMouseWheel;
	public byte m_bMouseMove;
	public int m_bMouseClick;
	public int m_bCursorMap;
	  //--------------------
	public int m_i3DView;
	public short[] m_swa3DView;
	
	  //----------
	public unsafe HBITMAP__* m_hBMP;
	public int m_iBMPWidth;
	public int m_iBMPHeight;
	  //----------
	public int[] m_iaSketchR;
	public int[] m_iaSketchW;
	public int m_iBlockSize;
	public int m_iDiaSizeY;
	public int m_iDiaSizeX;
	
	/// <summary>
	/// Arrays shared with Sub.create. m_swa[0] and [1] hold the map rows and columns, m_swa[6] the
	/// mesh size and m_swa[7] a value never above it. m_la[0] is the clock in ms, and m_la[2] is
	/// the running cost not yet charged, at 300000 per yen. The m_sdwa pairs [0]/[6], [1]/[7] and
	/// [2]/[8] are cleared daily, monthly and yearly.
	/// </summary>
	public sbyte[] m_sba;
	public short[] m_swa;
	public int[] m_sdwa;
	public long[] m_la;
	public int[] m_sdwaMapIdx;
	public int[] BuyTrainClr;
	public sbyte[] LoginID;
	public sbyte[] LoginPass;
	public sbyte[] Plugin;
	public sbyte m_sbVer;
	
	/// <summary>
	/// Stores the converted IME text and sets m_b2IME to 3 so the input can be picked up later.
	/// </summary>
	public override unsafe void processIMEEvent(sbyte* s)
	{
		m_sIME.op_Assign(s);
		m_b2IME=3;
	}
	
	public readonly J_String m_sCopyData=new J_String();
	public readonly J_String m_sCSV=new J_String();
	public readonly J_String m_sDXF=new J_String();
	public readonly J_String m_sXML=new J_String();
	/// <summary>
	/// init gives this wrapper the canvas graphics and shares it with TUWnd and TUW_Text through
	/// their static m_tug.
	/// </summary>
	public readonly TUGrph m_tug=new TUGrph();

	public MainCanvas()
	{
		// TUWnd2.init runs first so the window table is ready before init adds windows to it.
		TUWnd2.init();
		
		m_sba=new sbyte[24];
		m_swa=new short[10];
		m_sdwa=new int[24];
		m_la=new long[20];
		// Sub gets references to the four shared arrays, so values set in them later, such as
		// those at the end of this constructor, are seen by Sub too.
		Sub.create(m_sba, m_swa, m_sdwa, m_la);
		Map.init(0, 0, 100, 100);
		Crossing.init(0);
		Station.resize(0);
		StBuild.resize(0);
		FoBuild.resize(0);
		Form.resize(0);
		Train_rs.resize(0);
		Train.init();
		Antenna.resize(0);
		Rail.resize(0);
		Property.resize(0);
		Building.resize(0);
		Heisoku.resize(0);
		Signal.resize(0);
		RoadExtend.resize(0);
		// Every simulation table starts empty, except the branch table, which is sized for 4096
		// entries.
		Bunki.init(4096);
		Block.init(0);
		Route.resize(0);
		Transfer.resize(0);
		Destination.resize(0);
		Traveler.resize(0);
		BuyTrainClr=new int[47];
		LoginID=new sbyte[15];
		LoginPass=new sbyte[15];
		Plugin=new sbyte[32];
		m_sdwaMapIdx=new int[0];
		m_sbaSelectRegion=new sbyte[0];
		Train.m_max=30;
		Station.m_max=50;
		// 12*3*2*2 = 144 entries.
		m_sbaDiaForm=new sbyte[12*3*2*2];
		m_sbaDiaBunki=new sbyte[18];	// for m_bStation 分岐
		m_isBMP=new InputStream[13];
		m_texMain=new Object3D[10];
		m_texTrain=new Object3D[0];
		m_iaTrainClr=new int[0];
		m_texPlugin=new Object3D[1024];
		m_modelPlugin=new Model[1024];
		m_iMPHL=new int[1024];
		m_iMPOL=new int[1024];
		// Must follow the allocation of m_isBMP and m_texMain, because readBMP fills all 13
		// streams and readTexture writes m_texMain[0..9].
		readTexture();
		readPlugin(System.IO.Path.GetDirectoryName(typeof(MainCanvas).Assembly.Location)+"/plugin");
		m_sba[5]=2;
		m_sba[19]=1;
		m_sba[21]=1;
		m_sba[4]=1;
		m_sba[16]=2;
		// 100 is the ceiling for m_swa[7]; setMeshSize only ever lowers it to the mesh size.
		m_swa[7]=100;
	}
	
	//--------------------
	public void readTexture()
	{
		// A texture whose stream throws IOException leaves its m_texMain slot null rather than
		// stopping the load.
		int i;
		readBMP();
		for(i=0; i<10; i++){
			try{
				m_texMain[i]=Object3D.createInstance(m_isBMP[i]);
			}catch(IOException){
			}
		}
	}
	
	//--------------------
	public void initKey()
	{
		// Maps key slots 0..19 to keypad bit masks; m_scanKey tests getKeypadState against exactly
		// these 20 masks.
		m_iaKA[0]=0x00020000;	// GAME_A
		m_iaKA[1]=0x00080000;	// GAME_B
		m_iaKA[2]=0x00010000;	// GAME_C
		m_iaKA[3]=0x00040000;	// GAME_D
		m_iaKA[4]=0x00100000;	// GAME_UP
		m_iaKA[5]=0x00200001;	// GAME_DOWN
		m_iaKA[6]=0x00000400;	// FIRE_A
		m_iaKA[7]=0x00000800;	// FIRE_B
		m_iaKA[8]=0x00200000;	// FIRE_C
		m_iaKA[9]=0x00400000;	// FIRE_D
		m_iaKA[10]=1;	// KEY_NUM0
		m_iaKA[11]=2;	// KEY_NUM1
		m_iaKA[12]=4;	// KEY_NUM2
		m_iaKA[13]=8;	// KEY_NUM3
		m_iaKA[14]=0x00000010;	// KEY_NUM4
		m_iaKA[15]=0x00000020;	// KEY_NUM5
		m_iaKA[16]=0x00000040;	// KEY_NUM6
		m_iaKA[17]=0x00000080;	// KEY_NUM7
		m_iaKA[18]=0x00000100;	// KEY_NUM8
		m_iaKA[19]=0x00000200;	// KEY_NUM9
	}
	
	//--------------------
	public byte initFont()
	{
		// Uses the smaller side of the frame. A side of 0 means the window has no size yet: it
		// returns 0 and loads no fonts, otherwise it loads the three fonts and returns 1.
		int i;
		if(Frame.getHeight()<Frame.getWidth())
			i=Frame.getHeight();
		else
			i=Frame.getWidth();
		switch(i){
			case 0 :
				return(0);
			default :
				m_fontM=DJFont.getFont(0x70100200);
				m_fontS=DJFont.getFont(0x70100100);
				m_fontT=DJFont.getFont(0x70100400);
				return(1);
		}
	}
	
	//--------------------
	// 起動時の初期化（窓の大きさが決まってから）
	public void init()
	{
		int i;
		initKey();
		initFont();
		m_tug.m_g=getGraphics();
		m_tug.setFont(m_fontM);
		TUWnd.m_tug=m_tug;
		TUW_Text.m_tug=m_tug;
		//-------- 3D
		m_iaGroundID=new int[2401];
		m_baGroundP_DL=new byte[2401];
		m_uiaGroundP_DL=new uint[2401];
		m_poa=new PutObj[2401];
		clearPutObj();
		m_prSea=new Primitive(4, 0x400, 1);
		m_prSea.getColorArray()[0]=0x3366CC;
		m_praGroundP=new Primitive[2401];
		m_praGroundN=new Primitive[2401];
		for(i=0; i<2401; i++){
			m_praGroundP[i]=new Primitive(4, 0xA00, 64);
			m_praGroundN[i]=new Primitive(4, 0x800, 64);
		}
		m_prRail2=new Primitive(4, 0x400, 1);
		setPrimitiveTrain();
		setPrimitiveBuilding(0);
		// Must come after m_prSea and both ground arrays exist, because setMeshSize writes their
		// vertex arrays; with m_swa[7] at 100 it leaves that value at 100.
		setMeshSize(100);
		clearGroundID();
		//-------- 窓（0番は常設）
		m_iWndBG=TUWnd2.add(0, 0, 480, 480, 0x102040);
		m_iWndTitleBG=TUWnd2.add(0x2000|24, 0x5000|0x2000|78, 0x2000|40, 0x2000|168, -1);
		TUWnd2.addText(m_iWndTitleBG, 0x2000|2, 0x2000|0, 0xFFFFFF, 0x1000000, toJ_String("鉄道と街のシミュレーション"));
		m_iWndTitleMenu=createMenuWnd(0x4000|0x2000|0, 0x5000|0x2000|60, "新しく始める,続きから,ログイン,終了");
		m_iWndTitleHajime=createMenuWnd(0x4000|0x2000|12, 0x4000|0x2000|0, "通常のマップ,シナリオ,白地図");
		m_iWndTitleLogin=createMenuWnd(0x4000|0x2000|0, 0x5000|0x2000|68, "ID：　　　　　　　　　,パス：　　　　　　　　");
		m_iWndMsg=TUWnd2.add(0, 0, 0x2000|13, 480, 0x202020);
		TUWnd2.addText(m_iWndMsg, 0x2000|0, 0x2000|2, 0xFFFF00, -1, toJ_String(""));
		m_iWndDate=TUWnd2.add(0, 0, 0x2000|13, 0x2000|120, 0x333333);
		TUWnd2.addText(m_iWndDate, 0x2000|0, 0x2000|2, 0xFFFFFF, -1, toJ_String(""));
		TUWnd2.addText(m_iWndDate, 0x2000|0, 0x2000|86, 0x99FF99, -1, toJ_String(""));
		m_iWndTime=TUWnd2.add(0, 0x2000|120, 0x2000|13, 0x2000|64, 0x333333);
		TUWnd2.addText(m_iWndTime, 0x2000|0, 0x2000|2, 0xFFFFFF, -1, toJ_String(""));
		m_iWndFund=TUWnd2.add(0, 0x2000|184, 0x2000|13, 0x2000|130, 0x333333);
		TUWnd2.addText(m_iWndFund, 0x2000|0, 0x2000|2, 0xCCCCCC, -1, toJ_String("資金"));
		TUWnd2.addText(m_iWndFund, 0x2000|0, 0x2000|28, 0xFFFFFF, -1, toJ_String(""));
		m_iWndCoordinateM=TUWnd2.add(0, 0, 0x2000|13, 0x2000|120, 0x333333);
		TUWnd2.addText(m_iWndCoordinateM, 0x2000|0, 0x2000|2, 0xFFFFFF, -1, toJ_String(""));
		m_iWndCoordinateH=TUWnd2.add(0, 0x2000|120, 0x2000|13, 0x2000|64, 0x333333);
		TUWnd2.addText(m_iWndCoordinateH, 0x2000|0, 0x2000|2, 0xFFFFFF, -1, toJ_String(""));
		m_iWndCoordinateR=TUWnd2.add(0, 0x2000|184, 0x2000|13, 0x2000|130, 0x333333);
		TUWnd2.addText(m_iWndCoordinateR, 0x2000|0, 0x2000|2, 0xFFFFFF, -1, toJ_String(""));
		m_iWndCost=TUWnd2.add(0x2000|14, 0x1000|0x4000|0x2000|124, 0x2000|13, 0x2000|124, 0x333333);
		TUWnd2.addText(m_iWndCost, 0x2000|0, 0x2000|2, 0xCCCCCC, -1, toJ_String("費用"));
		TUWnd2.addText(m_iWndCost, 0x2000|0, 0x2000|26, 0xFFFFFF, -1, toJ_String(""));
		m_iWndCmd=createMenuWnd(0x2000|14, 0x2000|4, "線路,駅,信号,列車,土地・建物,道路,全体図,機能,情報,システム");
		m_iWndCRail=createMenuWnd(0x2000|14, 0x2000|80, "地上の線路,高架の線路,掘割の線路,トンネル,盛土,線路の撤去,速度の変更");
		m_iWndCRSecchi=createMenuWnd(0x2000|14, 0x2000|156, "地形に沿う,水平,上り勾配,下り勾配");
		m_iWndCStation=createMenuWnd(0x2000|14, 0x2000|80, "駅舎を建てる,駅舎を壊す,ホームを作る,車庫を作る,ホームを壊す");
		m_iWndCSignal=createMenuWnd(0x2000|14, 0x2000|80, "信号を置く,信号を外す");
		m_iWndCProp=createMenuWnd(0x2000|14, 0x2000|80, "土地を買う,土地を売る,住宅を建てる,事務所を建てる,建物を壊す");
		m_iWndCPBuild=createMenuWnd(0x2000|14, 0x2000|180, "1,2,3,4,5,6,7,8,9,10,11,12");
		m_iWndCRoad=createMenuWnd(0x2000|14, 0x2000|80, "道路を造る,道路を壊す");
		m_iWndRailTyp=TUWnd2.add(0x2000|28, 0x1000|0x4000|0x2000|124, 0x2000|13, 0x2000|124, 0x333333);
		TUWnd2.addText(m_iWndRailTyp, 0x2000|0, 0x2000|2, 0xFFFFFF, 0, toJ_String("←"));
		TUWnd2.addText(m_iWndRailTyp, 0x2000|0, 0x2000|110, 0xFFFFFF, 0, toJ_String("→"));
		TUWnd2.addText(m_iWndRailTyp, 0x2000|0, 0x2000|20, 0xFFFFFF, -1, toJ_String(""));
		m_iWndCTrain=createMenuWnd(0x2000|14, 0x2000|80, "列車の一覧,列車を買う");
		m_iWndTrainCmd=createMenuWnd(0x2000|14, 0x2000|4, "配置・撤去,乗客,名前を変える,追いかける,列車から見る,運転する,売る");
		m_iWndTrainPassenger=createTextWnd(0x2000|120, 0x2000|84, 6, 170);
		m_iWndTrainNameA=createTextWnd(0x2000|120, 0x2000|4, 1, 120);
		m_iWndDriveStateA=createTextWnd(0x2000|14, 0x2000|84, 3, 170);
		m_iWndSystem=createMenuWnd(0x2000|(14+13*9), 0x2000|72, "保存,読み込み,ネットに保存");
		m_iWndFormCmd=createMenuWnd(0x2000|14, 0x2000|200, "ダイヤを変える,範囲で変える,間隔,状態・資産,コピー,貼り付け");
		m_iWndFormDia=createMenuWnd(0x2000|14, 0x2000|200, "発車なし,折返し,15秒停車,5分停車,通過");
		m_iWndPointCmd=createMenuWnd(0x2000|14, 0x2000|200, "ダイヤを変える,範囲で変える,間隔,コピー,貼り付け");
		m_iWndPointDia=createMenuWnd(0x2000|14, 0x2000|200, "まっすぐ,分かれる");
		m_iWndStationCmd=createMenuWnd(0x2000|14, 0x2000|4, "待っている人,駅の状態,名前を変える");
		m_iWndStationWait=createTextWnd(0x2000|62, 0x2000|84, 6, 170);
		m_iWndStationState=createTextWnd(0x2000|62, 0x2000|84, 4, 170);
		m_iWndTravelerCmd=createMenuWnd(0x2000|14, 0x2000|4, "追いかける,旅行者から見る");
		m_iWndYesNo=TUWnd2.add(0x4000|0x2000|0, 0x5000|0x2000|40, 0x2000|18, 0x2000|80, 0);
		TUWnd2.m_iaF[m_iWndYesNo]=0xFFFFFF;
		TUWnd2.addText(m_iWndYesNo, 0x2000|3, 0x2000|8, 0xFFFFFF, 0, toJ_String("はい"));
		TUWnd2.addText(m_iWndYesNo, 0x2000|3, 0x2000|44, 0xFFFFFF, 0, toJ_String("いいえ"));
		m_iWndIncome=TUWnd2.add(0x2000|14, 0x1000|0x4000|0x2000|56, 0x2000|(13*9+6), 0x2000|212, 0x202040);
		TUWnd2.m_iaF[m_iWndIncome]=0xFFFFFF;
		// 18 rows in two columns of nine. For example i=10 goes to row 13*(10%9)+3 = 16 in the
		// right column at 110.
		for(i=0; i<18; i++)
			TUWnd2.addText(m_iWndIncome, 0x2000|(13*(i%9)+3), 0x2000|(i<9?4:110), 0xFFFFFF, -1, toJ_String(""));
		m_iWndTrainPrm=createTextWnd(0x2000|14, 0x2000|84, 8, 170);
		m_iWndTravelerPrm=createTextWnd(0x2000|14, 0x2000|84, 3, 170);
		m_iWndStationName=createTextWnd(0x2000|14, 0x2000|84, 3, 170);
		m_iWndStationNameS=createTextWnd(0x2000|14, 0x2000|4, 1, 120);
		m_iWndFormState=createTextWnd(0x2000|32, 0x2000|4, 2, 190);
		m_iWndFormAssets=createTextWnd(0x2000|32, 0x2000|4, 2, 190);
		// One row per train spec, but at most 6.
		m_iWndBuyTrainList=createTextWnd(0x2000|14, 0x2000|4, Train.m_sSpecName.Length<6?Train.m_sSpecName.Length:6, 248);
		for(i=0; i<TUWnd.getTextCount(m_iWndBuyTrainList); i++)
			TUWnd.setTextBC(m_iWndBuyTrainList, i, 0);
		m_iWndBuyTrainPrm=TUWnd2.add(0x2000|100, 0x2000|4, 0x2000|(13*6+4), 0x2000|160, 0);
		TUWnd2.m_iaF[m_iWndBuyTrainPrm]=0xFFFFFF;
		// Six labels on rows 2, 15, 28 and so on, with ← and → arrows added only on the first four
		// rows.
		string[] sa={"両数","赤","緑","青","購入","中止"};
		for(i=0; i<6; i++)
			TUWnd2.addText(m_iWndBuyTrainPrm, 0x2000|(13*i+2), 0x2000|2, 0xFFFFFF, 0, toJ_String(sa[i]));
		TUWnd2.addText(m_iWndBuyTrainPrm, 0x2000|(13*2+2), 0x2000|100, 0xFFFFFF, -1, toJ_String("　　　"));
		TUWnd2.addText(m_iWndBuyTrainPrm, 0x2000|2, 0x2000|62, 0xFFFFFF, -1, toJ_String(""));
		for(i=0; i<3; i++)
			TUWnd2.addText(m_iWndBuyTrainPrm, 0x2000|(13*i+15), 0x2000|62, 0xFFFFFF, -1, toJ_String(""));
		TUWnd2.addText(m_iWndBuyTrainPrm, 0x2000|(13*4+2), 0x2000|40, 0xFFFFFF, -1, toJ_String(""));
		for(i=0; i<4; i++){
			TUWnd2.addText(m_iWndBuyTrainPrm, 0x2000|(13*i+2), 0x2000|50, 0xFFFFFF, -1, toJ_String("←"));
			TUWnd2.addText(m_iWndBuyTrainPrm, 0x2000|(13*i+2), 0x2000|86, 0xFFFFFF, -1, toJ_String("→"));
		}
		// ダイヤ表：大きい字の単位（1日を72区間ずつ2段）
		m_iWndDiaM=TUWnd2.add(0x2000|52, 0x2000|2, 0x2000|36, 0x2000|114, 0x202020);
		// Labels read 0,2,…,12 for i=0..6 in the top row and 12,14,…,24 for i=7..13 in the second
		// row, so 12 appears in both rows.
		for(i=0; i<14; i++)
			TUWnd2.addText(m_iWndDiaM, 0x2000|(i<7?0:21), 0x2000|2, 0xFFFFFF, -1, toJ_String(((i<7?i:i-1)*2).ToString()));
		m_iWndDiaTime=createTextWnd(0x2000|32, 0x2000|2, 1, 20);
		m_iWndTrainStateC=TUWnd2.add(0, 0, 0x2000|13, 0x2000|120, -1);
		TUWnd2.addText(m_iWndTrainStateC, 0, 0, 0xFFFFFF, 0x1000000, toJ_String(""));
		//-------- 機能（表示の設定）、情報（資産・収支）、月末の決算
		m_iWndCFunc=createMenuWnd(0x2000|(14+13*7), 0x2000|72, "状態の行,文字の大きさ,線路の格子,スクロールの速さ,3Dの光,線路の色,輪郭で描く,日付と時刻");
		m_iWndCFCScreen=createMenuWnd(0x2000|(14+13*7), 0x2000|176, "なし,1行,2行,3行");
		m_iWndCFCFont=createMenuWnd(0x2000|(14+13*7), 0x2000|176, "大,中,小");
		m_iWndCFCGrid=createMenuWnd(0x2000|(14+13*7), 0x2000|176, "表示しない,表示する");
		m_iWndCFCCursor=createMenuWnd(0x2000|(14+13*7), 0x2000|176, "1倍,2倍,3倍,4倍");
		m_iWndCFC3D=createMenuWnd(0x2000|(14+13*7), 0x2000|176, "光を当てない,光を当てる");
		m_iWndCFCPut=createMenuWnd(0x2000|(14+13*7), 0x2000|176, "色分けしない,速度で色分け,列車で色分け");
		m_iWndCFCSketch=createMenuWnd(0x2000|(14+13*7), 0x2000|176, "塗りつぶす,輪郭だけ");
		m_iWndCFCEtc=createMenuWnd(0x2000|(14+13*7), 0x2000|176, "表示しない,表示する");
		m_iWndCInfo=createMenuWnd(0x2000|(14+13*8), 0x2000|72, "資産,収支");
		m_iWndAssets=createTextWnd(0x2000|14, 0x1000|0x4000|0x2000|56, 7, 212);
		m_iWndAccount=createTextWnd(0x1000|0x4000|0x2000|40, 0x2000|84, 6, 170);
		// wm_size runs only after every window exists. Then the title menu becomes the active
		// command and a repaint is requested.
		wm_size();
		m_iState=0;
		m_bPutDateTime=1;
		TUWnd2.startCmd(m_iWndTitleMenu);
		m_bRepaint=1;
	}

	//--------------------
	// 空の行を並べた表示窓（幅は半角の単位×6）
	public int createTextWnd(int y, int x, int rows, int v)
	{
		// Height is rows*13+4; for example 6 rows give 82. Each blank line starts 13 pixels below
		// the last, the first at 2.
		int n=TUWnd2.add(y, x, 0x2000|(rows*13+4), 0x2000|v, 0x202040);
		TUWnd2.m_iaF[n]=0xFFFFFF;
		for(int i=0; i<rows; i++)
			TUWnd2.addText(n, 0x2000|(i*13+2), 0x2000|4, 0xFFFFFF, -1, toJ_String(""));
		return n;
	}

	//--------------------
	// 項目を縦に並べた選択窓
	public int createMenuWnd(int y, int x, string items)
	{
		int n=TUWnd2.add(y, x, 0x200C, 0x200C, 0);
		TUWnd2.m_iaF[n]=0xFFFFFF;
		// Each comma-separated item becomes one choice, in order; an empty item still becomes an
		// empty choice.
		foreach(string item in items.Split(','))
			TUWnd2.addTextChoice(n, toJ_String(item));
		return n;
	}

	//--------------------
	// 地図等のテクスチャ（res/0.bmp～12.bmp）を開く
	public unsafe void readBMP()
	{
		// Each file is opened next to the assembly with GENERIC_READ, FILE_SHARE_READ,
		// OPEN_EXISTING and FILE_ATTRIBUTE_NORMAL. _getPtr is called while the handle is still
		// open, and close comes after it.
		for(int i=0; i<m_isBMP.Length; i++){
			m_isBMP[i]=new InputStream();
			m_isBMP[i].m_h=Module1.CreateFileA(toJ_String(System.IO.Path.GetDirectoryName(typeof(MainCanvas).Assembly.Location)+"/res/"+i+".bmp")._toCP(), 0x80000000, 1, null, 3, 128, null);
			m_isBMP[i]._getPtr();
			m_isBMP[i].close();
		}
	}

	//--------------------
	public int m_scanKey(int ms)
	{
		// Per key, m_swaKey is a timer in ms and m_sbaKey its state: 1 on the first pressed scan,
		// 2 on each repeat, 0 otherwise. While held, the timer grows until 192, where state 2
		// fires and the timer drops to 160. At 16 ms per scan, a repeat therefore fires every
		// second scan after the first 192 ms. While released, a positive timer resets to 0, and a
		// timer at or below 0 counts down but never past -32768; for example -32760 with ms=16
		// stops at -32768. The raw keypad mask is returned.
		int i, j;
		int k=getKeypadState();
		for(i=0; i<20; i++){
			if((k & m_iaKA[i])==0){
				if(m_swaKey[i]>0)
					m_swaKey[i]=0;
				else{
					if(ms<m_swaKey[i]+32768)
						j=ms;
					else
						j=m_swaKey[i]+32768;
					m_swaKey[i]-=(short)j;
				}
				m_sbaKey[i]=0;
			}else if(m_sbaKey[i]==0 && m_swaKey[i]<=0){
				m_sbaKey[i]=1;	// 長押し許可
				m_swaKey[i]=(short)ms;
			}else{
				m_swaKey[i]+=(short)ms;
				if(m_swaKey[i]<192){
					m_sbaKey[i]=0;	// 長押し未
				}else{
					m_sbaKey[i]=2;	// 長押し中
					m_swaKey[i]=160;
				}
			}
		}
		return(k);
	}
	
	//--------------------
	public int m_strlen(sbyte[] a)
	{
		// Returns the index of the first zero byte, or the array length if there is none.
		int i;
		for(i=0; i<a.Length; i++)
			if(a[i]==0)return(i);
		return(i);
	}
	
	//--------------------
	public int RND_get(int n)
	{
		// Worked start from seed 0 and count 0: count wraps to 0 and seed becomes 1. Count then
		// becomes 1, r=1561650089, and n=10 returns 9, leaving count at 11. The next call with
		// n=10 divides by 12 and returns 7.
		if(RND_count < 1 || RND_count > 2047) {
			RND_count = RND_count % 2047;
			RND_seed++;
		}
		
		if(RND_seed < 0 || RND_seed > 4095)
			RND_seed = RND_seed % 4095;
		
		RND_count++;
		int r = (1561650090 - RND_seed)/RND_count;
		RND_count += n;
		return r % n;
	}
	
	//--------------------
	public int abs(int n)
	{
		// 0 returns 0.
		int s;
		if(n>0)
			s=n;
		else
			s=-n;
		return(s);
	}
	
	//--------------------
	public int getKeta(long n)
	{
		// Counts the decimal digits of |n|, with 0 giving 1 and anything of 10^11 or more giving
		// 12; for example 12345 gives 5.
		if(n<0)
			n=-n;
		int flg;
		if(n<10)
			flg=1;
		else if(n<100)
			flg=2;
		else if(n<1000)
			flg=3;
		else if(n<10000)
			flg=4;
		else if(n<100000)
			flg=5;
		else if(n<1000000)
			flg=6;
		else if(n<10000000)
			flg=7;
		else if(n<100000000)
			flg=8;
		else if(n<1000000000)
			flg=9;
		else if(n<10000000000L)
			flg=10;
		else if(n<100000000000L)
			flg=11;
		else
			flg=12;
		return(flg);
	}
	public int getKeta(int n)
	{
		int flg=getKeta((long)n);
		return(flg);
	}
	
	//--------------------
	public int getSign(int n)
	{
		int flg;
		if(n>0)
			flg=1;
		else if(n<0)
			flg=-1;
		else
			flg=0;
		return(flg);
	}
	
	//--------------------
	public int countBitByte(int a)
	{
		// Counts only the low 8 bits, so 0x1FF gives 8.
		int c=0;
		if((a & 0x01)==0x01)c++;
		if((a & 0x02)==0x02)c++;
		if((a & 0x04)==0x04)c++;
		if((a & 0x08)==0x08)c++;
		if((a & 0x10)==0x10)c++;
		if((a & 0x20)==0x20)c++;
		if((a & 0x40)==0x40)c++;
		if((a & 0x80)==0x80)c++;	//8bit
		return(c);
	}
	
	//--------------------
	public int getKetaHex(long n)
	{
		// Counts the hex digits of |n|, capped at 8; for example 255 gives 2 and 256 gives 3.
		if(n<0)
			n=-n;
		int flg;
		if(n<16)
			flg=1;
		else if(n<256)
			flg=2;
		else if(n<4096)
			flg=3;
		else if(n<65536)
			flg=4;
		else if(n<1048576)
			flg=5;
		else if(n<16777216)
			flg=6;
		else if(n<268435456)
			flg=7;
		else	//268435456以上
			flg=8;
		return(flg);
	  }
	
	//--------------------
	public int pow_2(int n)
	{
		// 2^n by repeated doubling; n of 0 or below gives 1.
		int a=1;
		while((--n)>=0){
			a*=2;
		}
		return(a);
	}
	
	//--------------------
	public int pow_2_8(int n)
	{
		// Fixed-point 256·2^(n/8). Each fraction approximates 2^(k/8) for k=n%8, for example 44/37
		// ≈ 1.189. For n=10: ss=512, k=2, so 512*44/37 = 608. A negative n gives a negative k,
		// which falls through to plain ss.
		int s;
		int ss=pow_2(n/8);
		ss*=256;
		n=n%8;
		if(n==1){
			s=ss*253/232;
		}else if(n==2){
			s=ss*44/37;
		}else if(n==3){
			s=ss*83/64;
		}else if(n==4){
			s=ss*239/169;
		}else if(n==5){
			s=ss*128/83;
		}else if(n==6){
			s=ss*37/22;
		}else if(n==7){
			s=ss*255/139;
		}else{
			s=ss;
		}
		return(s);
	}
	
	//--------------------
	public int pow_2_16(int n)
	{
		// 1.0442737 ≈ 2^(1/16), so this gives 256·2^(n/16). For n=3: pow_2_8(1)=279, and
		// 279·1.0442737 truncates to 291.
		float x=(float)1.0;
		if((n & 0x01)!=0){
			x=(float)1.0442737;
		}
		int s=(int)((double)(float)pow_2_8(n/2)*x);
		return(s);
	}
	
	//--------------------
	public void setABit(sbyte[] asb, int ib, int d)
	{
		// Clears bit ib%8 of byte ib/8 and then ORs in d times that bit; only d of 0 or 1 leaves
		// the neighbouring bits alone. For example ib=10, d=1 sets mask 4 in byte 1.
		int j=ib/8;
		int s=1<<(ib%8);
		asb[j]&=(sbyte)(255-s);
		asb[j]|=(sbyte)(s*d);
	}
	
	//--------------------
	public void setSByteA(sbyte[] a, int off, int len, J_String s)
	{
		int i;
		sbyte[] b=null;
		
		b=s.getBytes();
		// Copies the string's bytes to a from off onward and zero-fills once the string runs out,
		// stopping after len bytes.
		for(i=0; i<a.Length && len>0; i++, len--){
			if(i<b.Length)
				a[i+off]=b[i];
			else
				a[i+off]=0;
		}
	}
	
	//--------------------
	public void setSByteA(sbyte[] a, J_String s)
	{
		J_String ss=new J_String(s);
		// 65535 leaves the array length as the only limit, so the whole array is written; a string
		// as long as the array leaves no zero terminator.
		setSByteA(a, 0, 65535, ss);
	}
	
	//--------------------
	public sbyte[] toASBFromABit(sbyte[] asb, int i, int n)
	{
		int j;
		sbyte[] sbT=null;
		
		// Expands n bytes starting at asb[i] into n*8 entries of 0 or 1, lowest bit first; for
		// example 0x05 gives 1,0,1,0,0,0,0,0.
		sbT=new sbyte[n*8];
		for(j=0; j<n; j++)
			toASBFromBit(sbT, j*8, asb[j+i]);
		return(sbT);
	}
	
	//--------------------
	public void toASBFromBit(sbyte[] asb, int i, int bt)
	{
		int j;
		
		for(j=0; j<8; j++)
			asb[i+j]=(sbyte)toBitFromByte(bt, j);
	}
	
	//--------------------
	public int toBitFromByte(int bt, int i)
	{
		int s=1<<i;
		int flg=(bt & s)/s;
		return(flg);
	}
	
	//--------------------
	public J_String toString(sbyte[] a)
	{
		// Takes bytes only up to the first zero, or the whole array if it has none.
		J_String s=new J_String(a, 0, m_strlen(a));
		return(s);
	}
	
	//--------------------
	// ログインの窓：入れたIDと、パスワードは＊で
	public void putLogin()
	{
		J_String s=toJ_String("ID：");
		s.op_AdditionAssignment(toString(LoginID));
		TUWnd.setString(m_iWndTitleLogin, 0, s);
		// The password shows as one * per byte before its first zero.
		TUWnd.setString(m_iWndTitleLogin, 1, toJ_String("パス："+new string('*', m_strlen(LoginPass))));
	}
	
	//--------------------
	public static unsafe int openFile(sbyte* fn, sbyte* filter)
	{
		// Opens with a limit of 0x104 = 260 bytes for fn, terminator included.
		return(openFile(fn, filter, 0x104, 0x0, 0));
	}
	
	//--------------------
	// ファイル選択（mode 0:開く 1:保存）。fnに選ばれた名前を入れる
	public static unsafe int openFile(sbyte* fn, sbyte* filter, int max, int flags, int mode)
	{
		// mode 0 shows an open dialog and any other value a save dialog.
		System.Windows.Forms.FileDialog d;
		if(mode==0)
			d=new System.Windows.Forms.OpenFileDialog();
		else
			d=new System.Windows.Forms.SaveFileDialog();
		string f="";
		// filter is a list of zero-terminated code page 932 strings ending with an empty one; they
		// are joined with | into the WinForms description|pattern form. For example
		// "Text\0*.txt\0\0" becomes "Text|*.txt".
		for(sbyte* p=filter; p!=null && *p!=0; p+=Module1.lstrlenA(p)+1)
			f+=(f.Length==0?"":"|")+new string(p, 0, Module1.lstrlenA(p), System.Text.Encoding.GetEncoding(932));
		d.Filter=f;
		// Returns 0 when the dialog is not confirmed and leaves fn untouched.
		if(d.ShowDialog()!=System.Windows.Forms.DialogResult.OK){
			d.Dispose();
			return(0);
		}
		J_String s=new J_String();
		s.op_Assign(d.FileName);
		d.Dispose();
		sbyte[] b=s.getBytes();
		int i;
		// Copies at most max-1 bytes and always writes the terminating zero.
		for(i=0; i<b.Length && i<max-1; i++)
			fn[i]=b[i];
		fn[i]=0;
		return(1);
	}

	//--------------------
	public unsafe void getPostHed(ref J_String a,     sbyte* apl, sbyte* cmd, J_String prm)
	{
		TUFile.getPostHed(ref a, toString(LoginID), toString(LoginPass), new J_String(apl), new J_String(cmd), prm);
	}

	//--------------------
	public void setMapSize(int y,     int x)
	{
		// Sub.init must run before Block.init, because the block count is read from Sub.m_iBY ×
		// Sub.m_iBX. The per-cell arrays are rebuilt at rows × columns, for example 10000 entries
		// for 100 × 100, and their old contents are dropped.
		m_swa[0]=(short)y;
		m_swa[1]=(short)x;
		Sub.init(m_swa[0], m_swa[1], m_swa[6]);
		Block.init(Sub.m_iBY * Sub.m_iBX);
		Map.init(m_swa[0], m_swa[1], m_swa[6], m_swa[7]);
		Crossing.init(0);
		m_sdwaMapIdx=new int[(m_swa[0]*m_swa[1])];
		m_sbaSelectRegion=new sbyte[(m_swa[0]*m_swa[1])];
		m_iIdx = 0x0;
	}

	//--------------------
	public void setMeshSize(int s)
	{
		int i, j, k, y, x, yoff, xoff, p;
		short n;
		int[] ia=null;
		int[] ib=null;
		ia=null;
		
		// m_swa[7] is clamped to the new mesh size and can never grow back. From 100,
		// setMeshSize(50) gives 50, and a later setMeshSize(200) keeps 50.
		m_swa[6]=(short)s;
		if(m_swa[7]<m_swa[6]){
			n = (short)m_swa[7];
		}else{
			n = (short)m_swa[6];
		}
		m_swa[7] = (short)(n);
		
		setPrimitiveCursor();
		ib=m_prSea.getVertexArray();
		// The sea is one quad covering 8 meshes each way at height -20; for example mesh 100 gives
		// corners from (0,0) to (800,800).
		p=m_swa[6]*8;
		ib[0]=0;
		ib[1]=0;
		ib[2]=-20;
		ib[3]=p;
		ib[4]=0;
		ib[5]=-20;
		ib[6]=p;
		ib[7]=p;
		ib[8]=-20;
		ib[9]=0;
		ib[10]=p;
		ib[11]=-20;
		// Each ground patch has 8×8 cells of 12 ints each (four x,y,z corners), and only x and y
		// are written here. For example cell i=1, j=2 at mesh 100 starts at index 120 with corners
		// (200,100), (300,100), (300,200) and (200,200).
		for(k=0; k<2401; k++){
			ia=m_praGroundP[k].getVertexArray();
			for(i=0; i<8; i++){
				for(j=0; j<8; j++){
					y=(i*8+j)*12;
					yoff=(i*m_swa[6]);
					xoff=(j*m_swa[6]);
					ia[y+0]=(int)(xoff+0);
					ia[y+1]=(int)(yoff+0);
					ia[y+3]=(int)(xoff+m_swa[6]);
					ia[y+4]=(int)(yoff+0);
					ia[y+6]=(int)(xoff+m_swa[6]);
					ia[y+7]=(int)(yoff+m_swa[6]);
					ia[y+9]=(int)(xoff+0);
					ia[y+10]=(int)(yoff+m_swa[6]);
				}
			}
			ia=m_praGroundN[k].getVertexArray();
			for(i=0; i<8; i++){
				for(j=0; j<8; j++){
					x=(i*8+j)*12;
					yoff=(i*m_swa[6]);
					xoff=(j*m_swa[6]);
					ia[x+0]=(int)(xoff+(0+0));
					ia[x+1]=(int)(yoff+(0+0));
					ia[x+3]=(int)(xoff+m_swa[6]);
					ia[x+4]=(int)(yoff+(0+0));
					ia[x+6]=(int)(xoff+m_swa[6]);
					ia[x+7]=(int)(yoff+m_swa[6]);
					ia[x+9]=(int)(xoff+(0+0));
					ia[x+10]=(int)(yoff+m_swa[6]);
				}
			}
		}
	}

	//--------------------
	public int addPoint(int z,     int y,     int x,     int d,     int s)
	{
		// Returns -1 when Bunki has no free index. When s is 0 it returns the reserved index
		// without splitting anything; otherwise the rail and block sections are split at z,y,x
		// before the branch is recorded.
		int k = Bunki.addIndex();
		if(k==-1){
			return(-1);
		}else if(s == 0x00000000){
			return(k);
		}else {
			  // culc division
			  Rail.division(z, y, x);
			  Heisoku.division(z, y, x);
			  // add data
			return(Bunki.add(z, y, x, d));
		}
	}
	
	//--------------------
	public int advanceTrain(int ft)
	{
		// ft is in 8 ms steps. Returns the number of steps actually taken, which is fewer than ft
		// when 500 ms of real time pass after at least one step.
		int ti, di, f, pos, md, dd, ri, rcA, rcB, cost;
		int[] ia=null;

		f=0;
		while(f<ft){
			if((f*8)>0 && Module1.timeGetTime()-m_dwLastRefresh>=500){
				m_bRepaint=0x01;
				break;
			}
			ia=advanceTrain_nextCount(ft-f);
			f+=ia[0];
			// Travelers move by the same step count as the trains.
			Traveler.advance(ia[0]);
			for(ti=0; ti<Train.size(); ti++){
				//-------- vacant
				if(Train.isArrange(ti)==0x00)
					continue;
				// Trains with a negative m_SP are waiting at a stop and are not handled here.
				if(Train.m_SP[ti]<0)
					continue;
				if(Train.isOnTheWay(ti)!=0){
					if(Train.m_ac[ti]==5 && Train.m_SP[ti]==0)
						Train.m_ac[ti]=0x01;
					continue;
				}
				// After boarding at a stop, the train runs half of its leftover form length plus
				// 198000000 before m_NF's marker -2 triggers the form search below.
				if(Train.m_NP[ti]<=0 && Train.m_SP[ti]==0 && Train.m_ac[ti]==0 && Train.m_NF[ti]>=0){
					takeTrain(ti);
					Train.m_NP[ti]=((FoBuild.getFormTotalLength_um(Train.m_NF[ti])-Train.length_um(ti))/0x02+198000000L);
					Train.m_NF[ti]=(-2);
					continue;
				}
				if(Train.m_NF[ti]==(-2) && Train.m_NP[ti]<=0){
					md=Form.searchIndex_ri(Train.getRI(ti, 0x0));
					if(md>=0){
						Train.m_NP[ti]=Form.getLength_um(md);
						continue;
					}
					Train.m_NF[ti]=(-1);
					Train.searchForm(ti);
					continue;
				}
				//-------- next form
				di=Train.m_NF[ti];
				if(di>=0 && Train.m_NP[ti]<=0){
					// A train with m_ac 4 first gets its braking distance added and m_ac 5; it
					// stops at the next pass.
					if(Train.m_ac[ti]==4){
						Train.m_ac[ti]=0x05;
						Train.m_NP[ti]=Train.m_NP[ti]+Train.getBrakingDistance(ti, 0x0);
						continue;
					}
					pos=Train.m_di[ti]+16;
					dd=Form.getDD(di, pos);
					// A code of 4, or a form shorter than the train, means the train cannot stop
					// here, so it searches a new form and the followed train's state line is
					// hidden.
					if(dd==4 || FoBuild.getFormTotalLength(di)<Train.length_cm(ti)){
						Train.searchForm(ti);
						if(ti==m_iTrainIdx)m_bPutTrainStC= 0x0;
						continue;
					}
					if(Train.arrive(ti, getDiaRecordTime(), di)==0)
						Train.m_DiaIdx[ti]=0;
					Train.m_lLastMS[ti]=m_la[0];
					trainGetOff(ti, Form.m_st[di]);
					Train.m_ac[ti]=0;
					//-------- TRAIN_BACK
					if((dd & 0x00000007)==0x01 || Rail.isStopForm(di)!=0){
						Train.reverse(ti, 0x0);
					}
					// In 8 ms units, -1875 is a 15 s wait and -37500 a 5 min wait.
					if(dd==2){
						Train.m_SP[ti]=-1875;
						continue;
					}
					if(dd==3){
						Train.m_SP[ti]=-37500;
						continue;
					}
					// Scans up to 144 slots, each 10 minutes and so one day in all, for the next
					// code of 2 or more. pos ends one past the slot found, except for code 4,
					// which steps back onto it.
					do{
						dd=Form.getDD(di, pos%144);
						pos++;
					}while(dd<2 && pos<Train.m_di[ti]+16+144);
					if(dd==4)
						pos--;
					// Builds the wait as the clock's offset within Sub.dDay minus pos·600000 ms,
					// in 8 ms units, and wraps it by 10800000 units (one day). For example, clock
					// at 3600000 ms and pos=8 gives -150000, which is 20 minutes.
					Train.m_SP[ti]=(int)(m_la[0]%Sub.dDay-pos*1000*60*10)/8;
					Train.m_SP[ti]%=10800000;
					if(dd==2)
						Train.m_SP[ti]+=35625;
					if(dd==3)
						Train.m_SP[ti]+=37500;
					// Every stop lasts at least 15 s.
					if(Train.m_SP[ti]>-1875)
						Train.m_SP[ti]=-1875;
					continue;
				}
				ri=Train.getRI(ti, 0x0) ^ Rail.LFC0000;
				rcA=Rail.getConnect(ri, 0);
				rcB=Rail.getConnect(ri, 1);
				// With no first connection the train is at a dead end and reverses; if it cannot
				// reverse, its passengers are unplaced and the passenger list is dropped.
				if(rcA<0){
					if(Train.reverse(ti, 1)==0){
						Traveler.setTrainNonPlacement(ti);
						m_iaTrainPassenger=null;
					}
					continue;
				}
				if(rcB<0){
					moveRail(ti, rcA);
					continue;
				}
				// At a branch, the branch's state at the current timetable time picks which
				// connection to take.
				if(Bunki.isStraight(Rail.getEndZYX(ri), getDiaTime())!=0)
					moveRail(ti, rcA);
				else
					moveRail(ti, rcB);
			}
		}
		if((Module1.timeGetTime()-m_dwLastRefresh)>=16)
			m_bRepaint=0x01;
		// 0x005*0x3c*0x3e8 = 300000 units make one yen. Whole yen are charged and added to
		// m_la[12], and the remainder stays; for example 750000 charges 2 and keeps 150000.
		cost=(int)(m_la[2]/(0x005*0x3c*0x3e8));
		addFund(-cost);
		m_la[12]+=cost;
		m_la[2]%=(0x05*0x3c*0x3e8);
		return(f);
	}
	
	//--------------------
	// 時間を進める。ftは8ms単位、戻り値は進めた量。forceが0以外なら描画を待たずに最後まで進める
	public int nextFrame(int ft, int force)
	{
		int f=0;
		while(f<ft){
			if(force!=0)
				m_dwLastRefresh=Module1.timeGetTime();
			long lt=m_la[0];
			// 75000 steps of 8 ms are 10 minutes, so each chunk ends at the next 10-minute mark.
			// For example, a clock at 599992 ms gives n=1, and nextFrame_time then sees at most
			// one boundary per call.
			int n=(int)(75000-m_la[0]/8%75000);	// 次の10分まで
			if(n>ft-f)
				n=ft-f;
			if(m_bDrive!=0 && Train.isArrange(m_iTrainIdx)!=0 && Train.m_SP[m_iTrainIdx]>=0){
				// 運転：ハンドルで速度を変え、上限と列車の最高速度を超えない
				m_iDriveSpeed+=m_iDriveHandle*n/8000;
				if(m_iDriveSpeed>m_iDriveMaxSpeed)
					m_iDriveSpeed=m_iDriveMaxSpeed;
				if(m_iDriveSpeed>Train.getMaxSP_km(m_iTrainIdx))
					m_iDriveSpeed=Train.getMaxSP_km(m_iTrainIdx);
				if(m_iDriveSpeed<0)
					m_iDriveSpeed=0;
				Train.m_SP[m_iTrainIdx]=m_iDriveSpeed*Train.m_timesc;
			}
			int d=advanceTrain(n);
			f+=d;
			nextFrame_time(lt);
			// A short chunk means advanceTrain hit its real-time limit; without force the rest is
			// left for a later frame.
			if(d<n && force==0)
				break;
		}
		Train.renewRZYX();
		return(f);
	}

	//--------------------
	// 時刻の区切り（10分、1時間、日、月、年）ごとの処理
	public void nextFrame_time(long lt)
	{
		int i;
		int y=m_iBeforeYear, m=m_iBeforeMonth, dy=m_iBeforeDay;
		putDT();
		// Does nothing but refresh the date display unless a 10-minute boundary has been crossed
		// since lt.
		if(m_la[0]/600000==lt/600000)
			return;
		//-------- 10分：旅行者の出発
		int h=(int)(m_la[0]/3600000%24);
		// Departure weights: homes send 4 per slot from 6 to 10 and 1 from 10 to 22. Offices send
		// 4 from 16 to 21 and 1 from 9 to 16; all other hours send 0.
		int wh=(h>=6 && h<10) ? 4 : (h>=10 && h<22) ? 1 : 0;
		int wo=(h>=16 && h<21) ? 4 : (h>=9 && h<16) ? 1 : 0;
		// Each call visits every sixth block starting at getDiaTime()%6. The count is weight ×
		// remaining ÷ 64; for example 100 remaining at 7 o'clock gives 6 from homes.
		for(i=getDiaTime()%6; i<Sub.m_iBY*Sub.m_iBX; i+=6){
			if(wh*Block.resHOutRest(i)/64>0)
				departH(i, wh*Block.resHOutRest(i)/64, 32);
			if(wo*Block.resOOutRest(i)/64>0)
				departO(i, wo*Block.resOOutRest(i)/64, 32);
		}
		renewDestination(0);
		//-------- 1時間：街の変化
		if(m_la[0]/3600000!=lt/3600000){
			renewPassenger(0);
			develop();
		}
		// A month or year change is checked only after a day change, and a year change only after
		// a month change.
		if(dy==m_iBeforeDay)
			return;
		//-------- 日
		m_sdwa[0]=0;
		m_sdwa[6]=0;
		for(i=0; i<Train.size(); i++)
			Train.m_IncomeD[i]=0;
		if(m==m_iBeforeMonth)
			return;
		//-------- 月：決算
		m_la[4]=0;
		for(i=0; i<Station.size(); i++)
			if(Station.isValid(i)!=0)
				m_la[4]+=Station.getValue(i, getYM());
		// Settlement moves m_la[7] into m_la[6] and m_la[9] into m_la[8], and recomputes station
		// and train values for the current year and month.
		m_la[6]=m_la[7];
		m_la[8]=m_la[9];
		m_lAssetsT=0;
		for(i=0; i<Train.size(); i++)
			if(Train.isValid(i)!=0)
				m_lAssetsT+=Train.getValue(i, getYM());
		m_la[10]=m_lAssetsT;
		renewSumLv();
		m_bAccount=1;
		m_iAccountWait=5000;
		// Gets the month that just ended, captured before putDT ran.
		putAccount(m);
		m_sdwa[1]=0;
		m_sdwa[7]=0;
		for(i=0; i<Train.size(); i++)
			Train.m_IncomeM[i]=0;
		for(i=0; i<Station.size(); i++){
			// Yards keep their previous monthly count; other stations take this month's total. The
			// running count then restarts.
			Station.m_PLM[i]=Station.isYard(i)!=0 ? Station.m_PLM[i] : Station.m_PTM[i];
			Station.m_PTM[i]=0;
		}
		if(y==m_iBeforeYear)
			return;
		//-------- 年
		m_sdwa[2]=0;
		m_sdwa[8]=0;
		for(i=0; i<Train.size(); i++)
			Train.m_IncomeY[i]=0;
	}

	//--------------------
	// 降車（takeTrainの対）。運賃が唯一の収入
	public void trainGetOff(int n, int i)
	{
		int[] sa;
		// Test runs neither unload travelers nor earn anything.
		if(Train.isTestRun(n)!=0)
			return;
		sa=Traveler.trainGetOff(n);
		Station.m_PTM[i]=(Station.m_PTM[i]+sa[0]);
		Station.m_PDH[i]=(Station.m_PDH[i]+sa[1]);
		Station.m_PDO[i]=(Station.m_PDO[i]+sa[2]);
		// 200 yen per traveler in sa[0]. For example 3 travelers add 600 yen to the fund and
		// 180000000 to each income total.
		long l=(long)sa[0]*200;
		if(l>0){
			// 列車の収支は運行費と同じ単位（m_la[2]と同じく300000で1円）
			addFund(l);
			Train.m_IncomeD[n]+=l*300000;
			Train.m_IncomeM[n]+=l*300000;
			Train.m_IncomeY[n]+=l*300000;
		}
		setTakeTrainInf();
		m_iaTrainPassenger=null;
	}

	//--------------------
	public void moveRail(int ti, int rb)
	{
		int ry, rx, vmIdx;
		Train.moveRail(ti, rb ^ Rail.LFC0000);
		// Only the followed train updates its state line, and not while m_NF holds -2.
		if(ti!=m_iTrainIdx)
			return;
		if(Train.m_NF[ti]==(-2))
			return;
		// The train's rail position divided by the mesh size gives the map cell; the state line
		// shows only when that cell is of type 6 and has a map index.
		ry=Train.getRY(ti, 0x0)/m_swa[6];
		rx=Train.getRX(ti, 0x0)/m_swa[6];
		vmIdx=getMapIdx(ry, rx);
		if(getMapTyp(ry, rx)!=6 || vmIdx<0)
			m_bPutTrainStC= 0x0;
		else{
			setTrainStateC(ti, FoBuild.m_fo[vmIdx]);
		}
		return;
	}
}
