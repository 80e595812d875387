/*
 * These tests check the special pieces. Each test starts a run, and Play.Level tries random seeds
 * until the board holds the special picture and passes any extra check. After Ready, the test
 * matches the special pair and runs the game for set times, checking the effect at each stage.
 * Several tests finish by reading a static count in SpecialPieces, which shows the effect has
 * ended. Because these counts and BoardController's fields are static, every test starts again
 * through Ready.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using State = PieceController.PieceState;
using Type = GameSettings.PictureType;

public class SpecialPieceTests
{
    static BoardController Ready(string level, Type need, System.Func<PieceController[], bool> check = null)
    {
        Play.Start();
        BoardController bc = Play.Level(level, need, check);
        Play.Click("btnReady");
        return bc;
    }

    /// <summary>
    /// This is recomputed on each access. It lists the pieces still face down.
    /// </summary>
    static PieceController[] Hidden => Play.Pieces.Where(p => p.state == State.Hidden).ToArray();

    /// <summary>
    /// This matches the first two pieces of the type and then runs the given number of seconds.
    /// </summary>
    static void MatchPair(Type type, float seconds)
    {
        PieceController[] pair = Play.Of(type);
        Play.Match(pair[0], pair[1], seconds);
    }

    /// <summary>
    /// Each beam appears as one "RainBow(Clone)" line in Host.Show's listing.
    /// </summary>
    static int Beams => Host.Show().Split('\n').Count(l => l.StartsWith("RainBow(Clone)"));

    [Fact]
    public void SeaSwirlTurnsBackAMatchedPairOfARow()
    {
        Ready("sea_0", Type.SeaSwirl);
        // This picks the first ordinary picture type with two pieces in the same row, leaving out
        // the swirl and the siren.
        PieceController[] row = Play.Pieces.Where(p => p.type != Type.SeaSwirl && p.type != Type.Siren)
            .GroupBy(p => (p.type, p.posY())).First(g => g.Count() > 1).ToArray();
        Play.Match(row[0], row[1]);
        // After the swirl runs for 5 s the row pair is face down again. Only the swirl pair stays
        // matched, so the count is 1.
        MatchPair(Type.SeaSwirl, 5);
        Assert.Equal(1, BoardController.matches);
        Assert.Equal(State.Hidden, row[0].state);
        Assert.Equal(State.Flipped, Play.Of(Type.SeaSwirl)[0].state);
    }

    [Fact]
    public void SirenMatchesPairsAmongItsNeighbours()
    {
        Ready("sea_0", Type.Siren);
        // The siren adds further matches. Forty pieces minus two for each match gives the expected
        // number still hidden, which confirms each match turned exactly two pieces.
        MatchPair(Type.Siren, 4);
        Assert.True(BoardController.matches > 1);
        Assert.Equal(40 - 2 * BoardController.matches, Hidden.Length);
    }

    [Fact]
    public void HourGlassStopsTheClockForTwentySeconds()
    {
        BoardController bc = Ready("egp_0", Type.HourGlass);
        // The clock holds still for 19 s. By 20.5 s after the match the hourglass has stopped, and
        // two more seconds show the clock running again.
        MatchPair(Type.HourGlass, 0.5f);
        float clock = bc.clock;
        Host.Run(19);
        Assert.True(SpecialPieces.HourGlassActive);
        Assert.Equal(clock, bc.clock);
        Host.Run(1.5f);
        Assert.False(SpecialPieces.HourGlassActive);
        Host.Run(2);
        Assert.True(bc.clock < clock);
    }

    [Fact]
    public void ScorpionBiteBlursTheCameraThenEnds()
    {
        Ready("egp_0", Type.Scorpion);
        // One second after the match, the main camera's Vignetting is on with blur above 0.5.
        // Seventeen seconds later it is off.
        MatchPair(Type.Scorpion, 1);
        Vignetting vignetting = Camera.main.GetComponent<Vignetting>();
        Assert.True(vignetting.enabled);
        Assert.True(vignetting.blur > 0.5f);
        Host.Run(17);
        Assert.False(vignetting.enabled);
    }

    [Fact]
    public void HubbleShowsHiddenPiecesThroughForSixSeconds()
    {
        Ready("spc_0", Type.Hubble);
        // While the effect lasts, each hidden piece's second SpriteRenderer sits at alpha 0.3 so
        // the picture shows through. After six seconds it is back at 1.
        MatchPair(Type.Hubble, 0.5f);
        PieceController[] hidden = Hidden;
        Assert.All(hidden, p => Assert.Equal(0.3f, p.GetComponentsInChildren<SpriteRenderer>()[1].color.a));
        Host.Run(6);
        Assert.All(hidden, p => Assert.Equal(1, p.GetComponentsInChildren<SpriteRenderer>()[1].color.a));
    }

    [Fact]
    public void BlackHoleSpinsThePiecesThenGivesThemBackToTheBoard()
    {
        Ready("spc_0", Type.BlackHole);
        // This records where the piece at grid (0, 0) sits before the black hole is matched.
        Vector3 corner = Play.Pieces.First(p => p.posX() == 0 && p.posY() == 0).transform.position;
        MatchPair(Type.BlackHole, 10);
        // Ten seconds after the match every piece hangs under PieceContainer and none sits at the
        // recorded corner. After 32 more seconds all pieces are back under Board and the count is
        // 0.
        Assert.All(Play.Pieces, p => Assert.Equal("PieceContainer", p.transform.parent.gameObject.name));
        Assert.DoesNotContain(Play.Pieces, p => Vector3.Distance(p.transform.position, corner) < 0.1f);
        Host.Run(32);
        Assert.All(Play.Pieces, p => Assert.Equal("Board", p.transform.parent.gameObject.name));
        Assert.Equal(0, SpecialPieces.BlackHoleCount);
    }

    [Fact]
    public void RainBowDrawsThreePairsOfBeams()
    {
        Ready("fts_0", Type.Rainbow);
        MatchPair(Type.Rainbow, 0.7f);
        // Six beams make three pairs.
        Assert.Equal(6, Beams);
    }

    [Fact]
    public void WitchMovesEachHiddenPieceToTheNextOnesPlace()
    {
        Ready("fts_0", Type.Witch);
        MatchPair(Type.Witch, 0.2f);
        PieceController[] hidden = Hidden;
        // The places are recorded 0.2 s after the match. After 15 s each hidden piece i must stand
        // within 0.011 of place i + 1, and the last piece goes to place 0.
        Vector3[] places = hidden.Select(p => p.transform.position).ToArray();
        Host.Run(15);
        for (int i = 0; i < hidden.Length; i++)
            Assert.True(Vector3.Distance(places[(i + 1) % places.Length], hidden[i].transform.position) < 0.011f);
        Assert.Equal(0, SpecialPieces.WitchCount);
    }

    [Fact]
    public void ABlackHoleInAMismatchSwapsPlaces()
    {
        Ready("spc_0", Type.BlackHole);
        PieceController hole = Play.Of(Type.BlackHole)[0];
        Vector3 place = hole.transform.position;
        // A mismatch with a black hole turns it back face down, moves it more than one unit from
        // where it was and keeps the board Playing.
        Play.Match(hole, Hidden.First(p => p.type != Type.BlackHole), 1.5f);
        Assert.Equal(State.Hidden, hole.state);
        Assert.True(Vector3.Distance(place, hole.transform.position) > 1);
        Assert.Equal(BoardController.BoardState.Playing, BoardController.state);
    }

    // Faults: a beam whose piece has no partner left, and an hourglass running when its level is left.

    [Fact]
    public void ABeamWithNoPartnerLeftGetsNoSecondBeam()
    {
        // Seeds are tried until there are exactly two rainbow pieces, the first piece is not a
        // rainbow, and its type occurs exactly twice.
        Ready("fts_0", Type.Rainbow, pieces => pieces.Count(p => p.type == Type.Rainbow) == 2
            && pieces[0].type != Type.Rainbow && pieces.Count(p => p.type == pieces[0].type) == 2);
        MatchPair(Type.Rainbow, 0.2f);
        // This taps the other piece of the first piece's type while the rainbow effect runs.
        // Skip(1) avoids picking the first piece itself. The result should be no errors and five
        // beams instead of six.
        Play.Tap(Play.Pieces.Skip(1).First(p => p.type == Play.Pieces[0].type));
        Host.Run(0.5f);
        Assert.Empty(Host.Errors);
        Assert.Equal(5, Beams);
    }

    [Fact]
    public void TheNextLevelsClockCountsDownAfterAnHourGlassIsLeft()
    {
        Ready("egp_0", Type.HourGlass);
        MatchPair(Type.HourGlass, 1);
        Host.Press(KeyCode.Escape);
        Host.Frame();
        Play.Click("btnYes", 0.6f);
        BoardController bc = Play.Level("sea_0");
        // After leaving a level with an hourglass running, the next level's clock drops from 120
        // to 118 in 2.05 s, so it is not held.
        Play.Click("btnReady", 2.05f);
        Assert.Equal(118, bc.clock);
    }
}
