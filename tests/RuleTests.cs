/*
 * Each test gets a new prefs file and an empty engine from Play.Start, then drives the game
 * through Play.Do commands, single Host.Frame calls and fields set directly on the game, player
 * and rivals, and checks the public state that results. Within a test the order of steps matters,
 * because each Host.Frame acts on whatever fields were set just before it. Host.Reset keeps the
 * prefs file, so a test can read back what it saved as if after a restart. The assembly attribute
 * in Play runs the tests one at a time, since they share environment variables and one engine.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The rules the jobs rest on: track, ranking, credits, buying, prefs, language, flying, knock-outs.</summary>
public class RuleTests
{
    [Fact]
    public void TrackHasThreeTilesOfOrderedPointsTheFinishAtTheEndAndOnlyTheEnvironmentsRoadObjects()
    {
        GameManager gm = Play.Start();
        PathCreator path = Play.Track();
        // The environment is set before StartNewGame so that the new track is built for it, which
        // is why only Coin and Iceberg objects are expected at the end.
        path.enviroment = EnviromentType.Arctic;
        gm.StartCoroutine(gm.StartNewGame(true));
        // Lets the started coroutine build the track and set up the player's points before
        // anything is read.
        Host.Run(1);
        PlayerController player = Play.Player(gm);

        Assert.Equal(new[] { "CalculatedPoints 0", "CalculatedPoints 1", "CalculatedPoints 2" }, path.CalculatedPoints.Select(t => t.name));
        // Each point becomes a pair: the index of its parent tile in path.CalculatedPoints, and
        // the number that follows the first six characters of its name.
        var order = player.calculatedPoints.Select(p => (tile: path.CalculatedPoints.IndexOf(p.transform.parent.gameObject), index: int.Parse(p.name.Substring(6)))).ToList();
        // The list has to equal itself sorted by tile and then by number, so points run through
        // tile 0, then 1, then 2, each in rising order.
        Assert.Equal(order.OrderBy(o => o.tile).ThenBy(o => o.index), order);
        Assert.Equal(new[] { 0, 1, 2 }, order.Select(o => o.tile).Distinct());
        // Distances are cumulative along the path, so each step from one point to the next must
        // lie between 0 and 8.
        for (int i = 1; i < player.distances.Length; i++)
            Assert.InRange(player.distances[i] - player.distances[i - 1], 0, 8);
        Assert.Equal(player.calculatedPoints.Count, player.distances.Length);

        Transform first = path.CalculatedPoints[0].transform, last = path.CalculatedPoints[2].transform;
        // The first tile's start and its point at numberOfPointsInCurve are level to three
        // decimals, and the next point is lower, so the ride begins flat and then drops.
        Assert.Equal(first.GetChild(0).position.y, first.GetChild(path.numberOfPointsInCurve).position.y, 3);
        Assert.True(first.GetChild(path.numberOfPointsInCurve + 1).position.y < first.GetChild(path.numberOfPointsInCurve).position.y);
        // The last point is higher than the point five before it, so the track rises at its end.
        Assert.True(last.GetChild(last.childCount - 1).position.y > last.GetChild(last.childCount - 6).position.y);

        Vector3 finish = Assert.Single(GameObject.FindGameObjectsWithTag("Finish")).transform.position;
        // The single object tagged Finish must be nearest to one of the last three path points.
        int nearest = player.calculatedPoints.IndexOf(player.calculatedPoints.OrderBy(p => Vector3.Distance(p.transform.position, finish)).First());
        Assert.True(nearest >= player.calculatedPoints.Count - 3);
        Assert.True(gm.enviromentObjects[2].Start.activeSelf);

        // Names are cut at the first space, so a child named "Coin 3" counts as "Coin". The
        // distinct names, sorted, must be exactly the two below.
        var placed = path.RoadObjectParents.SelectMany(h => Enumerable.Range(0, h.transform.childCount).Select(i => h.transform.GetChild(i).name.Split(' ')[0])).Distinct().OrderBy(n => n);
        Assert.Equal(new[] { "Coin", "Iceberg" }, placed);
    }

    [Fact]
    public void RankingOrdersRivalsAndAfterAFlightPullsUpTheContainedOnesFarBehind()
    {
        GameManager gm = Play.Start();
        PlayerController player = Play.Player(gm);
        Play.StartRace(gm);
        Play.Do("wait 2");
        EnemyController[] rivals = Enumerable.Range(0, 4).Select(i => Play.Rival(gm, i)).ToArray();
        // Rival 3 is put 5 ahead and the others 5 behind, so after one frame rival 3 heads
        // gm.order.
        for (int i = 0; i < 4; i++)
            rivals[i].playerDistance = i == 3 ? 5 : -5;
        Host.Frame();
        Assert.Equal(gm.enemies[3], gm.order[0]);
        Assert.Equal(4, gm.order.Count);
        float start = player.playerDistance;
        // These are offsets from the player: rival 0 at +20, rival 1 at -50, rival 2 at -5, and
        // rival 3, flying, at -30.
        float[] offsets = { 20, -50, -5, -30 };
        for (int i = 0; i < 4; i++)
        {
            rivals[i].playerDistance = start + offsets[i];
            rivals[i].isFlying = i == 3;
        }
        player.isFlying = true;
        player.velocity = player.jumpVelocity;
        player.flyDir = gm.player.transform.forward;
        Host.Frame();
        GameObject[] r = gm.enemies;
        // The order runs by distance: +20, -5, -30, -50. aliveOrder leaves out the flying rival 3.
        // containedEnemies holds those behind the player, and enemyContainer leaves rival 3 out of
        // that list.
        Assert.Equal(new[] { r[0], r[2], r[3], r[1] }, gm.order);
        Assert.Equal(new[] { r[0], r[2], r[1] }, gm.aliveOrder);
        Assert.Equal(new[] { r[2], r[3], r[1] }, gm.containedEnemies);
        Assert.Equal(new[] { r[2], r[1] }, gm.enemyContainer);
        Assert.Equal(new[] { false, true, true, false }, rivals.Select(e => e.isInContainer));

        // Once the player lands, rival 1 is pulled up to exactly 30 behind, rival 2 stays within
        // 10 behind, and the container empties. The player is second, behind rival 0 only.
        player.isFlying = false;
        Host.Frame();
        Assert.Equal(player.playerDistance - 30, rivals[1].playerDistance, 3);
        Assert.True(rivals[2].playerDistance > player.playerDistance - 10);
        Assert.Empty(gm.enemyContainer);
        Assert.All(rivals, e => Assert.False(e.isInContainer));
        Assert.Equal(2, player.position);

        // Two rivals are listed as having already finished, and the player is placed on the last
        // point, so it finishes third.
        gm.reachPosition.AddRange(new[] { r[0], r[2] });
        gm.player.transform.position = player.calculatedPoints.Last().transform.position + Vector3.up * player.playerPosOffset;
        Host.Frame();
        Assert.True(player.isAtTheEnd);
        Assert.Equal(3, player.position);
    }

    [Fact]
    public void CreditsAre130Minus10APlacePlus10AKnockOut()
    {
        GameManager gm = Play.Start();
        // Traced: 130 - 10 × 3 (third place) + 10 × 2 (two knock-outs) = 120.
        Play.Player(gm).position = 3;
        gm.killedPlayers.Add(gm.enemies[0]);
        gm.killedPlayers.Add(gm.enemies[1]);
        Assert.Equal(120, gm.GetCredits());
    }

    [Fact]
    public void NothingIsBoughtWithoutEnoughCreditsOrWithoutTheSecondPress()
    {
        GameManager gm = Play.Start();
        // Tapping at 900 900 picks character 1. With 0 credits, neither press of select opens the
        // unlock window.
        Play.Do("press characters", "wait 1.6", "tap 900 900", "press select", "press select");
        Assert.False(gm.unlockWindow.activeSelf);
        Assert.False(gm.unlockedCharacters[1]);
        Assert.Equal(0, gm.gameCredit);
        Assert.Equal("100<sprite=0> to unlock?", gm.WindowCoinCost.text);
        Assert.Same(gm.greyButton, gm.buyButton.sprite);

        // With 100 credits, one frame turns the buy button green. The first select only opens the
        // window, and closing it buys nothing.
        gm.gameCredit = 100;
        Host.Frame();
        Assert.Same(gm.greenButton, gm.buyButton.sprite);
        Play.Do("press select");
        Assert.True(gm.unlockWindow.activeSelf);
        Play.Do("press close-window");
        Assert.False(gm.unlockWindow.activeSelf);
        Assert.False(gm.unlockedCharacters[1]);
        Assert.Equal(100, gm.gameCredit);
        // The credit field was set in memory only, so the prefs file still holds 0.
        Assert.Equal(0, PlayerPrefs.GetInt("gameCredit"));
    }

    [Fact]
    public void PrefsKeepBoolsAndArraysAcrossARestartAndMissingKeysGiveFalseOrEmpty()
    {
        GameManager gm = Play.Start();
        // Saving an empty player name stores "Player" instead.
        Play.Player(gm).playerName = "";
        gm.SaveData();
        Assert.Equal("Player", PlayerPrefs.GetString("playerName"));

        PlayerPrefsX.SetBoolArray("Flags", new[] { true, false, true });
        PlayerPrefsX.SetBoolArray("NoFlags", new bool[0]);
        PlayerPrefsX.SetBool("On", true);
        PlayerPrefsX.SetBool("Off", false);
        // Acts as a restart: the engine is emptied, and the values must come back from the prefs
        // file.
        Host.Reset();
        Assert.Equal(new[] { true, false, true }, PlayerPrefsX.GetBoolArray("Flags"));
        Assert.Empty(PlayerPrefsX.GetBoolArray("NoFlags"));
        Assert.True(PlayerPrefsX.GetBool("On"));
        Assert.False(PlayerPrefsX.GetBool("Off"));
        Assert.False(PlayerPrefsX.GetBool("Missing"));
        Assert.Empty(PlayerPrefsX.GetBoolArray("Missing"));
        // These two keys were written by the game's own saving earlier in the test, not by the
        // test itself.
        Assert.True(PlayerPrefsX.GetBool("hasBeenSavedOnce"));
        Assert.Equal(9, PlayerPrefsX.GetBoolArray("unlockedCharacters").Length);
    }

    [Fact]
    public void LanguageTableHasEveryKeyInGermanAndFallsBackToEnglish()
    {
        // A French LANG still gives English text.
        Play.Start("fr_FR.UTF-8");
        Assert.Equal("Selected", LocalizationManager.i.GetText("SELECTED"));
        string[] keys = { "LOADING", "SELECT", "SELECTED", "UNLOCK_FOR_2" };
        LocalizationManager.i.init("German");
        string[] german = keys.Select(LocalizationManager.i.GetText).ToArray();
        Assert.Equal("Auswählen", german[1]);
        LocalizationManager.i.init("French");
        string[] english = keys.Select(LocalizationManager.i.GetText).ToArray();
        Assert.Equal(new[] { "Loading", "Select", "Selected", "to unlock" }, english);
        // Every German text differs from its English one, after init("French") has fallen back to
        // English.
        Assert.All(keys.Select((k, i) => (k, i)), p => Assert.NotEqual(english[p.i], german[p.i]));
        // An unknown key is returned as it is.
        Assert.Equal("NO_SUCH_KEY", LocalizationManager.i.GetText("NO_SUCH_KEY"));
    }

    /// <summary>
    /// Puts the player in flight above path point `point`, raised by playerPosOffset and moved by
    /// `offset`, with the given velocity along its forward direction. A negative velocity means it
    /// is falling.
    /// </summary>
    static GameObject Fly(GameManager gm, int point, float velocity, Vector3 offset)
    {
        PlayerController player = Play.Player(gm);
        GameObject target = player.calculatedPoints[point];
        player.isFlying = true;
        player.velocity = velocity;
        player.flyDir = gm.player.transform.forward;
        gm.player.transform.position = target.transform.position + Vector3.up * player.playerPosOffset + offset;
        return target;
    }

    [Fact]
    public void AFlyingPlayerLandsOnlyComingDownNearAPathPointAndRidesOnFromItsDistance()
    {
        GameManager gm = Play.Start();
        PlayerController player = Play.Player(gm);
        Play.StartRace(gm);
        Play.Do("wait 0.5");

        // Falling, but 10 to the side of the point, so the player does not land.
        Fly(gm, 10, -1, Vector3.up * -0.5f + Vector3.right * 10);
        Host.Frame();
        Assert.True(player.isFlying);
        // Close to the point but moving upward, so the player still does not land.
        Fly(gm, 10, 1, Vector3.up * -0.5f);
        Host.Frame();
        Assert.True(player.isFlying);

        // Distance and tilt are set to values other than their landing values, so the frame can be
        // seen to replace them with distances[10] and 0.
        player.playerDistance = 0;
        player.smootPos = player.zRot = 40;
        Fly(gm, 10, -1, Vector3.up * -0.5f);
        Host.Frame();
        Assert.False(player.isFlying);
        Assert.Equal(player.distances[10], player.playerDistance);
        Assert.Equal(0, player.zRot);
        Assert.Equal(0, player.smootPos);
        Play.Do("wait 0.5");
        Assert.False(player.isFlying);
        Assert.True(player.playerDistance > player.distances[10] + 5);
        Assert.False(player.gameCompleted);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void APlayerFallingFarFromTheSlideEndsTheRaceWithOneGameOver()
    {
        GameManager gm = Play.Start();
        PlayerController player = Play.Player(gm);
        Play.StartRace(gm);
        float lowest = player.calculatedPoints.Min(p => p.transform.position.y);
        GameObject point = Fly(gm, 10, -20, Vector3.right * 30);
        // Drops the player to resetHeight + 1 below the lowest path point, and 30 to the side.
        gm.player.transform.position += Vector3.up * (lowest - point.transform.position.y - player.resetHeight - 1);
        Host.Frame();
        Assert.True(player.gameCompleted);
        Assert.False(Object.FindObjectOfType<FollowPlayer>().hasToFollow);
        Assert.False(gm.gameOverScreen.activeSelf);
        Play.Do("wait 0.6");
        Assert.True(gm.gameOverScreen.activeSelf);
        Assert.False(gm.gameStartScreen.activeSelf);
        Animator screen = gm.gameOverScreen.GetComponent<Animator>();
        Assert.Equal("GameOverOn", screen.currentState);
        // The screen is forced to "Shown", and one more second must not start the game-over
        // animation again.
        screen.Play("Shown");
        Play.Do("wait 1");
        Assert.True(player.isFlying);
        Assert.Equal("Shown", screen.currentState);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ARivalBesideTheLeaningPlayerIsThrownOffOnceAndOneOnTheOtherSideIsNot()
    {
        GameManager gm = Play.Start(seed: 11);
        PlayerController player = Play.Player(gm);
        Play.StartRace(gm);
        // Seed 11 fixes the random rivals. The drag leans the player before the rivals are placed
        // beside it.
        Play.Do("drag -300 0.3", "wait 0.5");
        GameObject[] riding = gm.enemies.Where(e => !e.GetComponent<EnemyController>().isFlying).ToArray();
        EnemyController rival = riding[0].GetComponent<EnemyController>(), other = riding[1].GetComponent<EnemyController>();
        int kills = player.playersKilled, played = Host.Played.Count;

        Play.PutBeside(gm, riding[0], -1);
        Host.Frame();
        Assert.True(rival.isFlying);
        // The knocked-off rival flies toward the player's left. Its velocity is jumpVelocity less
        // one 1/60 s frame at 5 per second.
        Assert.True(Vector3.Dot(rival.flyDir, gm.player.transform.right) < -0.5f);
        Assert.Equal(player.jumpVelocity - 5f / 60, rival.velocity, 3);
        Assert.Equal(kills + 1, player.playersKilled);
        string type = riding[0].transform.GetChild(0).GetComponent<PlayerKillManager>().characterType.ToString().ToLower();
        Assert.StartsWith("Kill " + type + " ", Assert.Single(Host.Played.Skip(played)));
        Assert.Contains(riding[0], gm.killedPlayers);

        // Putting the same rival back adds no second knock-out, and the rival on the right side is
        // not thrown.
        Play.PutBeside(gm, riding[0], -1);
        Play.PutBeside(gm, riding[1], 1);
        Host.Frame();
        Assert.Equal(kills + 1, player.playersKilled);
        Assert.False(other.isFlying);
        Assert.DoesNotContain(riding[0], gm.aliveOrder);

        // With the lean cleared, a rival on the right side is still not thrown.
        player.smootPos = player.zRot = 0;
        Play.PutBeside(gm, riding[1], 1);
        Host.Frame();
        Assert.False(other.isFlying);

        // A new game empties the list of knocked-out rivals.
        gm.StartCoroutine(gm.StartNewGame(true));
        Host.Run(1);
        Assert.Empty(gm.killedPlayers);
    }
}
