// Importing a map (terrain XML, rails DXF, stations CSV) and the plugin models, as the program is handed them.
using Xunit;

public class ImportTests
{
	[Fact]
	public void SampleFilesGiveTerrainSeaRailsAndNamedStationsThatATrainRunsOn()
	{
		// The three sample files are handed over as on the command line, then a standard new game
		// is started.
		MainCanvas mc = Game.NewGameWith(Game.Example("map.csv"), Game.Example("map.dxf"), Game.Example("map.xml"));
		Assert.Equal(15, mc.m_iState);
		Assert.Equal(354400000, mc.m_sdwa[20]);
		// Cell row 0, column 255 has type 0.
		Assert.Equal(0, mc.getMapTyp(0, 255));	// the south-east corner is sea
		Assert.True(Map.getZ(250, 5) > 300);	// the north-west is a hill
		Assert.True(Rail.count() > 4);
		Assert.Equal(3, Form.count());
		Assert.Equal(3, Station.count());
		Assert.Equal(mc.toJ_String("中央").getBytes(), Station.getName(mc.searchStIndexNeighbor(184, 118)).getBytes());
		mc.setFund(1000000L);
		Assert.Equal(1, mc.buyTrain_main(0, 1, 0));
		// The first rail piece at y 20000, x 400, at the map's ground height there, gives the
		// start point and heading for the bought train.
		int r = Rail.getAll_RZYX((int)Map.getZ_RYX(20000, 400), 20000, 400)[0];
		Assert.Equal(1, Train.setRail(0, Rail.m_iFZ[r], Rail.m_iFY[r], Rail.m_iFX[r], Rail.getVectorY(r), Rail.getVectorX(r)));
		long p = Train.getRP(0, 0);
		// One minute of play, 60000 / 8 ticks, must move it.
		mc.nextFrame(60000 / 8, 1);
		Assert.NotEqual(p, Train.getRP(0, 0));
	}

	[Fact]
	public void CutFilesAreRefusedWithAMessageAndLeaveTheMapAsItWas()
	{
		string[] f = new string[3];
		int i = 0;
		foreach (string n in new[] { "map.csv", "map.dxf", "map.xml" })
		{
			byte[] a = System.IO.File.ReadAllBytes(Game.Example(n));
			f[i] = System.IO.Path.GetTempPath() + "cut_" + n;
			// Each sample file is cut to its first two fifths and written to the temporary folder.
			System.IO.File.WriteAllBytes(f[i++], System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Take(a, a.Length * 2 / 5)));
		}
		MainCanvas mc = Game.NewGameWith(f[0], f[1], f[2]);
		// The game still starts, but with nothing from the files: default height 80, no rails, no
		// stations, and a message waiting.
		Assert.Equal(15, mc.m_iState);
		Assert.Equal(0, mc.m_sdwa[20]);
		Assert.Equal(80, Map.getZ(250, 5));
		Assert.Equal(0, Rail.count());
		Assert.Equal(0, Station.count());
		Assert.True(mc.m_iMsgWait > 0);
	}

	[Fact]
	public void PluginModelsBecomeBuildingsOfTheirLevel()
	{
		MainCanvas mc = Game.Start();
		// Plugins are read before the new game is started, whose buildings are checked below.
		mc.readPlugin(Game.Example("plugin"));
		Assert.Equal(1, mc.m_iMPCnt);
		Assert.Equal(1, mc.isPlugin(1));
		Assert.NotNull(mc.m_modelPlugin[0].m_prQN);
		Assert.NotNull(mc.m_texPlugin[0]);
		Game.NewGame(mc, 0);
		int n = 0;
		for (int i = 0; i < Building.size(); i++)
		{
			// Buildings with id 65536 must be of type 25 and show the plugin's model; every other
			// valid building shows the stock model of its type.
			if (Building.m_id[i] == 65536)
			{
				Assert.Equal(25, Building.m_type[i]);
				Assert.Same(mc.m_modelPlugin[0], mc.getBuildingModel3D(Building.m_my[i], Building.m_mx[i], 25));
				n++;
			}
			else if (Building.isValid(i) != 0)
			{
				Assert.Same(mc.m_modelBuilding[Building.m_type[i]], mc.getBuildingModel3D(Building.m_my[i], Building.m_mx[i], Building.m_type[i]));
			}
		}
		Assert.True(n > 0);
	}
}
