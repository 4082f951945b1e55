using Xunit;

// The rules that the jobs of shared/JOBS.md rest on.
public class GameTests
{
    [Fact]
    public void CheckComboScoresTheCollection()
    {
        var game = new Char();
        int Combo(int chicken, int bottle, int popcorn)
        {
            (game.iChicken, game.iBottle, game.iPopcorn) = (chicken, bottle, popcorn);
            return game.CheckCombo();
        }
        Assert.Equal(new[] { 1, 1, 2, 2, 3 }, new[] { Combo(1, 1, 1), Combo(0, 3, 0), Combo(2, 2, 2), Combo(3, 0, 3), Combo(3, 3, 3) });
        Assert.Equal(new[] { 0, 0, 0, 0 }, new[] { Combo(0, 0, 0), Combo(2, 1, 0), Combo(3, 2, 1), Combo(3, 3, 1) });
    }
}
