using Xunit;

public class SmokeTests
{
    [Fact]
    public void Boot_opens_the_loading_scene_and_keeps_data_provider()
    {
        using (var game = new Game())
        {
            Assert.True(game.RunUntil(() => game.Scene == "Load_Scene", 5));
            Assert.NotNull(Game.Get<StoreDataForLocalPlayer>("data_provider"));
        }
    }
}
