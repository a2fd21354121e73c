using System.IO;
using Xunit;

public class SaveTests {
	[Fact]
	public void ARecordWrittenIsReadBack() {
		using (Scene s = new Scene()) {
			Save.data.money = 1234;
			Save.data.player_f_x = 5;
			Save.data.SaveQuickData();
			Save.data.money = 0;
			Save.data.player_f_x = 0;
			Save.data.LoadData(s.Data + "/");
			Assert.Equal(1234, Save.data.money);
			Assert.Equal(5, Save.data.player_f_x);
			Assert.True(File.Exists(Path.Combine(s.Data, "QuickData" + Save.data.QuickDataVer + ".dat")));
		}
	}
}
