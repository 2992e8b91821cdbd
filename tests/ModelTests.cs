// The rules of the model that the jobs rest on, through MainCanvas as the game joins the model.
using Xunit;

public class RailTests
{
	[Fact]
	public void ABranchingRailMakesAPointThatItsTimetableSwitches()
	{
		MainCanvas mc = Game.NewGame(2);
		mc.addRail(0, 8, 80, 10000, 10000, 80, 10000, 14000);
		// The second rail starts at y 10000, x 12000, inside the first rail's span from x 10000 to
		// 14000, and leaves it diagonally, so exactly one Bunki entry must result.
		mc.addRail(0, 8, 80, 10000, 12000, 80, 12000, 14000);
		Assert.Equal(1, Bunki.count());
		// Only one rail may pass y 10000, x 11000, so the first rail must have been cut at the
		// joint rather than left whole beside the new one.
		int[] stem = Rail.getAll_RZYX(80, 10000, 11000);
		Assert.Single(stem);
		// Toggling bit 0x4000 of a rail index selects the rail's other end; this picks whichever
		// end of the cut rail lies at x 12000, where the second rail begins.
		int end = Rail.getEndZYX(stem[0])[2] == 12000 ? stem[0] : stem[0] ^ 0x4000;
		// At that end both connection slots 0 and 1 must be linked, one for each way out of the
		// joint.
		Assert.True(Rail.getConnect(end, 0) >= 0);
		Assert.True(Rail.getConnect(end, 1) >= 0);
		Assert.Equal(1, Bunki.isStraight(0, 10));
		// The index 10 passed to isStraight above is the same bit index set here in
		// Bunki.m_sbaDia, and setting it must turn the answer from 1 to 0.
		mc.setABit(Bunki.m_sbaDia, 10, 1);
		Assert.Equal(0, Bunki.isStraight(0, 10));
	}

	[Fact]
	public void AStraightExtensionJoinsWithoutAPoint()
	{
		MainCanvas mc = Game.NewGame(2);
		mc.addRail(0, 8, 80, 10000, 10000, 80, 10000, 12000);
		// The second rail continues on the same line from the first one's end at x 12000, which
		// must join the two without adding to Bunki.
		mc.addRail(0, 8, 80, 10000, 12000, 80, 10000, 14000);
		Assert.Equal(0, Bunki.count());
		int[] a = Rail.getAll_RZYX(80, 10000, 12000);
		Assert.NotNull(a);
		// Cell 100, 110 is taken as lying under the rail that passes y 10000, x 11000.
		Assert.Equal(6, mc.getMapTyp(100, 110));	// land under the rail is bought
		Assert.True(mc.m_la[1] < 10000000L);
	}

	[Fact]
	public void ARailEndingAtRightAnglesToTheOthersOfAJunctionLeadsNowhere()
	{
		MainCanvas mc = Game.NewGame(2);
		mc.addRail(0, 8, 80, 10000, 10000, 80, 10000, 12000);
		// Rail 1 leaves the end of rail 0 along y while rail 0 runs along x, and rail 2 runs from
		// the same joint the opposite way to rail 1, so rails 1 and 2 form a straight line and
		// rail 0 meets it at right angles.
		mc.addRail(0, 8, 80, 10000, 12000, 80, 12000, 12000);
		mc.addRail(0, 8, 80, 10000, 12000, 80, 8000, 12000);
		// Slot 0 of index 0 must report -1, while the 0x4000 end of rail 1 is linked to rail 2.
		Assert.Equal(-1, Rail.getConnect(0, 0));
		Assert.Equal(2, Rail.getConnect(1 | 0x4000, 0));
		// Rebuilding the connection arrays must give the same -1 as the connections made while the
		// rails were added.
		Rail.init_ary();	// a load computes the connections anew
		Assert.Equal(-1, Rail.getConnect(0, 0));
		// After rail 2 is removed and the arrays rebuilt, slot 0 of index 2 must report no
		// connection.
		Heisoku.removeRail(2);
		Rail.init_ary();
		Assert.Equal(-1, Rail.getConnect(2, 0));
	}

	[Fact]
	public void BlocksWhereTwoRailsMeet()
	{
		MainCanvas mc = Game.NewGame(2);
		mc.addRail(0, 8, 80, 10000, 10000, 80, 10000, 12000);
		mc.addRail(0, 8, 80, 10000, 12000, 80, 12000, 14000);
		Assert.Equal(-1, Heisoku.searchAntenna(80, 10000, 12000));
		// Before division runs at the joint, searchAntenna finds nothing at those coordinates;
		// afterwards it must return 1.
		Heisoku.division(80, 10000, 12000);
		Assert.Equal(1, Heisoku.searchAntenna(80, 10000, 12000));
	}

	[Fact]
	public void LookupsWhereNoRailPassesFindNone()
	{
		MainCanvas mc = Game.NewGame(2);
		mc.addRail(0, 8, 80, 10000, 10000, 80, 10000, 14000);
		// Every coordinate below is y 12000, x 10000, off the only rail, which runs along y 10000;
		// each lookup must return its not-found value, null or -1.
		Assert.Null(Rail.getAllAngle(80, 12000, 10000));
		Assert.Equal(-1, Rail.getRB_rzyxwv(80, 12000, 10000, 0, 1));
		// The arguments 120, 100 are the same point divided by 100.
		Assert.Null(Rail.searchConnectAndOwnM(120, 100));
		Assert.Equal(-1, Heisoku.division(80, 12000, 10000));
		// m_iFY and m_iFX are set to the point no rail passes, and getAllRail_FR must return an
		// empty array; Assert.Empty fails on null, so null is not accepted either.
		mc.m_iFY = 12000;
		mc.m_iFX = 10000;
		mc.m_sdwa[13] = 10000;
		mc.m_sdwa[14] = 10000;
		Assert.Empty(mc.getAllRail_FR());
	}

	[Fact]
	public void AFullTableOfPointsRefusesAnother()
	{
		MainCanvas mc = Game.NewGame(2);
		mc.addRail(0, 8, 80, 10000, 10000, 80, 10000, 14000);
		mc.addRail(0, 8, 80, 10000, 12000, 80, 12000, 14000);
		while (Bunki.size() < Bunki.m_max) Bunki.add(80, 10000, 12000, 0);
		Assert.Equal(-1, Bunki.add(80, 10000, 12000, 0));
	}

	[Fact]
	public void AFormWithAnEndNotYetSetLeadsToNoForm()
	{
		MainCanvas mc = Game.NewGame(2);
		mc.addRail(0, 8, 80, 10000, 10000, 80, 10000, 14000);
		// The form is built on the rail between x 11000 and 12000, and setFB then sets its end 1
		// to -1, so no form may be found from the other end of its end-0 rail.
		int fb = mc.constructFoBuild(0, 80, 10000, 11000, 80, 10000, 12000);
		int fo = FoBuild.m_fo[fb];
		Form.setFB(fo, 1, -1);
		Assert.Equal(-1, Form.searchIndex_rib(Form.getRI(fo, 0) ^ 0x4000, -1));
	}

	[Fact]
	public void VectorsAlongOneLineAreParallel()
	{
		MainCanvas mc = Game.NewGame(2);
		mc.addRail(0, 8, 80, 10000, 10000, 80, 10000, 14000);
		// The rail runs along x, so the vector (0, -3), pointing back along it, must count as
		// parallel and the diagonal (1, 1) must not.
		Assert.Equal(1, Rail.isParallel(0, 0, -3));
		Assert.Equal(0, Rail.isParallel(0, 1, 1));
		// Vectors pointing opposite ways on one line compare as 1, like the reversed vector above.
		Assert.Equal(1, TUJLib.compareVector(new[] { 3, 0, 0 }, new[] { -1, 0, 0 }));
	}
}

public class StationTests
{
	[Fact]
	public void PlatformsAndStationBuildingsJoinOneStation()
	{
		MainCanvas mc = Game.NewGame(2);
		mc.addRail(0, 8, 80, 10000, 10000, 80, 10000, 14000);
		// Type 0 along the rail makes a platform form whose Form.m_st entry must be a valid
		// station that is not a yard.
		int fb = mc.constructFoBuild(0, 80, 10000, 11000, 80, 10000, 12000);
		Assert.True(fb >= 0);
		int fo = FoBuild.m_fo[fb];
		int st = Form.m_st[fo];
		Assert.Equal(1, Station.isValid(st));
		Assert.Equal(0, Station.isYard(st));
		// A station building at cell 101, 115, next to the platform, must join the platform's
		// station, leaving Station.count at 1 and StBuild.m_st[0] equal to st.
		Assert.True(mc.constructStation(0, 101, 115) >= 0);
		Assert.Equal(1, Station.count());
		Assert.Equal(st, StBuild.m_st[0]);
		Assert.True(Station.getName(st).getBytes().Length > 0);
		// The same call with type 1 must give a form whose station is a yard.
		int yard = mc.constructFoBuild(1, 80, 10000, 13000, 80, 10000, 13800);
		Assert.Equal(1, Station.isYard(Form.m_st[FoBuild.m_fo[yard]]));
	}

	[Fact]
	public void AStationBuildingBeyondTheLastStationIsRefused()
	{
		MainCanvas mc = Game.NewGame(2);
		// Buildings are laid 10 to a row, 4 cells apart; for example i = 23 goes to (10 + 2 × 4,
		// 10 + 3 × 4) = (18, 22).
		for (int i = 0; i < Station.m_max; i++) Assert.True(mc.constructStation(0, 10 + i / 10 * 4, 10 + i % 10 * 4) >= 0);
		// Once every one of the m_max stations is used, another building must return -1 and leave
		// the count at m_max.
		Assert.Equal(-1, mc.constructStation(0, 100, 100));
		Assert.Equal(Station.m_max, Station.count());
	}
}

public class TrainRouteTests
{
	[Fact]
	public void APlacedTrainRunsToThePlatformAndStops()
	{
		MainCanvas mc = Game.NewGame(2);
		mc.addRail(0, 8, 80, 10000, 10000, 80, 10000, 20000);
		mc.constructFoBuild(0, 80, 10000, 18000, 80, 10000, 19000);
		Assert.Equal(1, mc.buyTrain_main(2, 2, 0));
		Assert.Equal(1, Train.isNonPlacement(0));
		int[] r = Rail.getAll_RZYX(80, 10000, 11000);
		// The train is set on the rail at x 11000, heading along that rail's own vector, 7000
		// units short of the platform.
		Assert.Equal(1, Train.setRail(0, 80, 10000, 11000, Rail.getVectorY(r[0]), Rail.getVectorX(r[0])));
		Assert.Equal(-1, Train.m_DiaIdx[0]);
		// As in the other tests, the first argument is game milliseconds divided by 8, so 30 ×
		// 60000 / 8 = 225000 runs half an hour.
		mc.nextFrame(30 * 60000 / 8, 1);
		Assert.True(Train.m_DiaIdx[0] >= 0);
		// The train must have taken a timetable entry, and its form must be form 0, the platform.
		Assert.Equal(0, Train.getDiaFo(0, 0));
	}
}

public class SlipTests
{
	[Fact]
	public void RoadRouteSearchCrossesMoreThanTwoCrossings()
	{
		MainCanvas mc = Game.NewGame(2);
		// A road along row 50 from x 10 to 60, with spurs on row 51 at x 20, 30, 40 and 50, makes
		// four crossings in a row.
		for (int x = 10; x <= 60; x++) mc.createRoad(50, x);
		for (int x = 20; x <= 50; x += 10) mc.createRoad(51, x);
		// A route from x 20 to x 50 has to pass through the crossings at 30 and 40 between them,
		// and must end at the target.
		Crossing.setRoadCrossingAll();
		int[] a = Crossing.getTimeNeed(Crossing.searchIndex(50, 20), Crossing.searchIndex(50, 50));
		Assert.NotNull(a);
		Assert.Equal(Crossing.searchIndex(50, 50), a[a.Length - 1]);
	}

	[Fact]
	public void ADeadEndLinksNoCrossingAndNeighbouringCrossingsHaveARoute()
	{
		MainCanvas mc = Game.NewGame(2);
		for (int x = 10; x <= 40; x++) mc.createRoad(50, x);
		mc.createRoad(51, 20);
		mc.createRoad(52, 20);
		// The spur south from x 20 turns west at row 52 and stops there, reaching no crossing,
		// while the spur at 49, 21 makes x 21 a crossing right next to x 20.
		mc.createRoad(52, 19);	// turns west and ends
		mc.createRoad(49, 21);
		int c = Crossing.searchIndex(50, 20), d = Crossing.searchIndex(50, 21);
		// Slot 1 of crossing c must link nothing, because the dead-end spur reaches no crossing.
		Assert.Equal(-1, Crossing.getNI(c, 1));
		int[] a = Crossing.getTimeNeed(c, d);
		Assert.NotNull(a);
		Assert.Equal(d, a[a.Length - 1]);
	}

	[Fact]
	public void AWalkerEndingALegLeavesTheNextWalkerItsTime()
	{
		Game.NewGame(2);
		int r0 = Route.add(1, 1, 1, 5), r1 = Route.add(1, 5, 5, 5);
		int di = Destination.add(1, 1, 5, 5, new int[] { Transfer.add(2, 1, 1, 1, 5, r0, -2), Transfer.add(3, 1, 5, 5, 5, r1, -2) });
		int a = Traveler.add(di, 0, 1), b = Traveler.add(di, 0, 1);
		// Traveler b is set one short of its first leg's length, getScheduledSpeed(r0) × 125, so a
		// single advance finishes that leg and moves b to transfer 1.
		Traveler.m_sdwFT[b] = Route.getScheduledSpeed(r0) * 125 - 1;
		Traveler.advance(1);
		Assert.Equal(1, Traveler.m_sbDTI[b]);
		// Traveler a, which had moved nothing before, must still gain exactly its own step of 1 in
		// the same advance.
		Assert.Equal(1, Traveler.m_sdwFT[a]);
	}

	[Fact]
	public void ADestinationSlotAdvancesOnce()
	{
		Game.NewGame(2);
		Block.setDestinationH(0, 7);
		Assert.Equal(1, Block.getDestinationIdxH(0));
		// A second call on slot 0, here with -8, must not move the index past the 1 the first call
		// set.
		Block.setDestinationH(0, -8);
		Assert.Equal(1, Block.getDestinationIdxH(0));
	}

	[Fact]
	public void RemovingATransferFreesItsRoutes()
	{
		Game.NewGame(2);
		int r0 = Route.add(1, 1, 1, 5), r1 = Route.add(1, 5, 5, 5);
		// Unlike the transfers above, which take -2 as their second route, this one holds two
		// routes, and removing it must leave both invalid.
		int t = Transfer.add(2, 1, 1, 5, 5, r0, r1);
		Transfer.remove(t);
		Assert.Equal(0, Route.isValid(r0));
		Assert.Equal(0, Route.isValid(r1));
	}

	[Fact]
	public void TerrainOfAlternatingPairsCompresses()
	{
		short[] a = { 1, 1, 2, 2, 3, 3, 4, 4, 5, 5, 6, 6 };
		// Compressing and then decompressing must give back the same values, even when the values
		// change every two entries.
		Assert.Equal(a, TUJLib.decompressSW(TUJLib.compressSW(a)));
	}
}

public class StreamTests
{
	[Fact]
	public unsafe void WhatDataOutputStreamWritesDataInputStreamReadsBackBigEndian()
	{
		string f = System.IO.Path.GetTempFileName();
		J_String name = new J_String();
		name.op_Assign("scratchpad:///0;pos=" + f);
		DataOutputStream dos = Connector.openDataOutputStream(name._toCP());
		dos.writeInt(0x01020304);
		dos.writeLong(-5L);
		dos.write(new short[] { 7, -2 }, 0, 2);
		dos.writeShort(300);
		dos.write(new sbyte[] { 9, 8 }, 0, 2);
		dos.close();
		byte[] b = System.IO.File.ReadAllBytes(f);
		// writeInt must put the most significant byte first.
		Assert.Equal(new byte[] { 1, 2, 3, 4 }, new[] { b[0], b[1], b[2], b[3] });
		InputStream s = new InputStream();
		// Adding 20 skips the 20-character prefix, leaving the bare path for CreateFileA; the
		// other arguments are the Win32 GENERIC_READ, FILE_SHARE_READ, OPEN_EXISTING and
		// FILE_ATTRIBUTE_NORMAL values.
		s.m_h = Module1.CreateFileA(name._toCP() + 20, 0x80000000, 1, null, 3, 128, null);
		DataInputStream dis = new DataInputStream(s);
		Assert.Equal(0x01020304, dis.readInt());
		Assert.Equal(-5L, dis.readLong());
		short[] v = new short[3];
		// One read of three shorts takes the two written as an array and the one from writeShort,
		// so both ways of writing must use the same encoding.
		dis.read(v);
		Assert.Equal(new short[] { 7, -2, 300 }, v);
		Assert.Equal(9, dis.readByte());
		Assert.Equal(8, dis.readByte());
		bool eof = false;
		// Reading past the two trailing bytes must throw.
		try { dis.readByte(); } catch (Exception) { eof = true; }
		Assert.True(eof);
		dis.close();
		System.IO.File.Delete(f);
		// Opening the deleted file must not throw; the first read must then throw IOException,
		// since Assert.Throws accepts that exact type only.
		DataInputStream missing = Connector.openDataInputStream(name._toCP());
		Assert.Throws<IOException>(() => missing.readInt());
	}
}

public class TextTests
{
	[Fact]
	public void ShiftJisTextCountsCharactersAndNamesAreCutAtEighteenBytes()
	{
		Game.NewGame(2);
		J_String s = new J_String();
		s.op_Assign("東京A");
		// In Shift_JIS each of the two kanji takes 2 bytes and "A" takes 1, giving 5 bytes for 3
		// characters.
		Assert.Equal(5, s.getBytes().Length);
		Assert.Equal(3, s.length());
		Assert.Equal('A', (char)s.charAt(2));
		// Adding 12 appends its two digits and "丁目" adds 4 bytes: 5 + 2 + 4 = 11.
		s += 12;
		s += "丁目";
		Assert.Equal(11, s.getBytes().Length);
		Station.resize(1);
		// Ten kana are 20 bytes, and the stored name must be cut to 18 bytes, which is 9 whole
		// characters.
		Station.setName(0, "あいうえおかきくけこ");
		Assert.Equal(18, Station.getName(0).getBytes().Length);
		Assert.Equal(9, Station.getName(0).length());
	}
}
