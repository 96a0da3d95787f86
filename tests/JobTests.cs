using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>One test for each of the game's jobs, run through the example's scenes.</summary>
public class JobTests
{
    [Fact]
    public void LoadingScreenCountsDotsThenOpensTheGame()
    {
        Play.Fresh();
        Scenes.Start();
        Host.Frame();
        // The loading text is read after one frame, before any time has passed, so only the word
        // is expected, with no dots yet.
        TextMeshProUGUI text = Object.FindObjectOfType<LoadingText>().GetComponent<TextMeshProUGUI>();
        Assert.Equal("Loading", text.text);
        // The loading canvas is marked to survive the scene change, so its text can still be read
        // after the game's scene has loaded.
        Object.DontDestroyOnLoad(text.transform.parent.gameObject);
        // The GameManager must appear between 0.9 and 1.1 seconds, so the switch to the game
        // happens at about one second.
        Host.Run(0.9f);
        Assert.Null(Object.FindObjectOfType<GameManager>());
        Host.Run(0.2f);
        Assert.NotNull(Object.FindObjectOfType<GameManager>());
        // From here each further second adds one dot: one, then two, then three.
        Host.Run(1);
        Assert.Equal("Loading.", text.text);
        Host.Run(1);
        Assert.Equal("Loading..", text.text);
        Host.Run(1);
        Assert.Equal("Loading...", text.text);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TextsAreGermanForAGermanSystem()
    {
        // The locale string is passed to Play.Fresh, and every text that follows is checked in
        // German.
        Play.Fresh("de_DE.UTF-8");
        Scenes.Start();
        Host.Frame();
        Assert.Equal("Wird geladen", Object.FindObjectOfType<LoadingText>().GetComponent<TextMeshProUGUI>().text);
        Host.Run(2);
        GameManager gm = Object.FindObjectOfType<GameManager>();
        Play.Do("press characters", "wait 1.6");
        Assert.Equal("Ausgewählt", gm.selectButtonText.text);
        // One tap on the right side moves to the next character, which is still locked. Pressing
        // select then opens the unlock window, whose text shows the price of 100 with the smaller
        // font size of 30.
        Play.Do("tap 900 900", "press select");
        Assert.Equal("100<sprite=0> freischalten?", gm.WindowCoinCost.text);
        Assert.Equal(30, gm.WindowCoinCost.fontSize);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ProgressIsSeededOnTheFirstRunAndSurvivesARestart()
    {
        // The first run starts with no saved values: 0 credits, only the first of nine characters
        // and the first of five environments unlocked, sound on, the default name and the Tropical
        // track.
        GameManager gm = Play.Start();
        Assert.Equal(0, gm.gameCredit);
        Assert.Equal(new[] { true, false, false, false, false, false, false, false, false }, gm.unlockedCharacters);
        Assert.Equal(new[] { true, false, false, false, false }, gm.unlockedEnviroments);
        Assert.True(gm.isSoundOn);
        Assert.Equal("Player", Play.Player(gm).playerName);
        Assert.Equal(EnviromentType.Tropical, Play.Track().enviroment);
        Assert.Equal("Surfer Sam(Clone)", gm.player.transform.GetChild(0).name);

        // These values are set straight on the fields. The UI steps below (leaving the character
        // screen and closing the settings) are what save them, so after the restart the checks
        // show whether those steps wrote everything.
        gm.gameCredit = 321;
        gm.unlockedCharacters[3] = true;
        gm.selectedCharacter = 3;
        gm.unlockedEnviroments[2] = true;
        Play.Track().enviroment = EnviromentType.Arctic;
        Play.Do("press characters", "wait 1.6", "type Ann", "press back", "wait 2.5");
        Play.Do("press settings", "wait 1", "press sound", "slider 0.8", "press close-settings", "wait 1");
        Assert.Empty(Host.Errors);

        // After the restart each value is read back from storage. Character 3's model and the
        // Arctic finish prove the saved choices were applied, not just kept.
        gm = Play.Restart();
        Assert.Equal(321, gm.gameCredit);
        Assert.True(gm.unlockedCharacters[3]);
        Assert.True(gm.unlockedEnviroments[2]);
        Assert.Equal(3, gm.selectedCharacter);
        Assert.Equal("Zed(Clone)", gm.player.transform.GetChild(0).name);
        Assert.Equal(EnviromentType.Arctic, Play.Track().enviroment);
        Assert.Equal("Arctic finish(Clone)", GameObject.FindGameObjectWithTag("Finish").name);
        Assert.Equal("Ann", Play.Player(gm).playerName);
        Assert.False(gm.isSoundOn);
        Assert.Equal(0.8f, Scenes.Sensitivity.value);
        Assert.Empty(Host.Errors);
    }

    /// <summary>
    /// A mesh with no vertices is not counted, so only filled meshes of that name add to the total.
    /// </summary>
    static int Count(string meshName) => Object.FindObjectsOfType<MeshFilter>().Count(f => f.mesh != null && f.mesh.name == meshName && f.mesh.vertices.Length > 0);

    [Fact]
    public void TrackIsBuiltDownhillWithMeshesObjectsAndFinishAndRebuiltForANewRace()
    {
        GameManager gm = Play.Start();
        PathCreator path = Play.Track();
        PlayerController player = Play.Player(gm);
        // The track has three tiles, each with more than 20 children. Its last calculated point
        // lies more than 20 units below the first, so the path runs downhill.
        Assert.Equal(3, path.CalculatedPoints.Count);
        Assert.All(path.CalculatedPoints, tile => Assert.True(tile.transform.childCount > 20));
        Assert.True(player.calculatedPoints.Last().transform.position.y < player.calculatedPoints[0].transform.position.y - 20);
        Assert.Equal(3, Count("Road mesh"));
        Assert.Equal(3, Count("Water mesh"));
        Assert.NotEmpty(path.RoadObjectParents);
        Assert.NotEmpty(GameObject.FindGameObjectsWithTag("Coin"));
        Assert.Equal("Tropical finish(Clone)", Assert.Single(GameObject.FindGameObjectsWithTag("Finish")).name);
        // A point and the holder count are kept from the first build, so the rebuild after a new
        // game can be compared with it.
        GameObject oldPoint = player.calculatedPoints[1];
        int holders = path.RoadObjectParents.Count;

        Play.StartRace(gm);
        Play.Do("press pause", "press new-game", "wait 2.5");
        // The old point compares equal to null because it was destroyed, through the overloaded
        // equality operator. Mesh counts stay at three and the holder count stays the same, so the
        // rebuild replaced the track rather than adding a second one.
        Assert.True(oldPoint == null);
        Assert.NotEqual(oldPoint, player.calculatedPoints[1]);
        Assert.Equal(3, Count("Road mesh"));
        Assert.Equal(3, Count("Water mesh"));
        Assert.Equal(holders, path.RoadObjectParents.Count);
        Assert.Single(GameObject.FindGameObjectsWithTag("Finish"));
        Assert.False(gm.gameHasStarted);
        Assert.True(gm.startScreenObj.activeSelf);
        Assert.Equal(0, player.playerDistance);

        // With four points per curve and a length of 7, each tile must have exactly 28 children,
        // which equals 4 × 7.
        path.numberOfPointsInCurve = 4;
        path.PathLenght = 7;
        gm.StartCoroutine(gm.StartNewGame(true));
        Host.Run(1);
        Assert.All(path.CalculatedPoints, tile => Assert.Equal(28, tile.transform.childCount));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ATapOffTheUiAfterTheDelayStartsTheOpeningMoveThenTheRace()
    {
        GameManager gm = Play.Start();
        // With a 0.5 second delay, the first tap comes too early and does nothing. After the wait,
        // a press on the settings button lands on the UI, so it does not start the race either.
        gm.starDelay = 0.5f;
        Play.Do("tap 540 900");
        Assert.False(gm.startAnimation);
        Play.Do("wait 0.5");
        Host.Press(Scenes.Buttons["settings"].button);
        Host.Frame();
        Assert.False(gm.startAnimation);

        // A tap off the UI after the delay starts the opening move at once. The camera moves
        // during it, and the race itself starts between 0.8 and 1.1 seconds later.
        Play.Do("tap 540 900");
        Assert.True(gm.startAnimation);
        Assert.False(gm.gameHasStarted);
        Vector3 cameraStart = Camera.main.transform.position;
        Play.Do("wait 0.8");
        Assert.False(gm.gameHasStarted);
        Assert.NotEqual(cameraStart, Camera.main.transform.position);
        Play.Do("wait 0.3");
        Assert.True(gm.gameHasStarted);
        Assert.False(gm.startScreenObj.activeSelf);
        Assert.True(gm.gameStartScreen.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ThePlayerRidesAlongThePathLeansWithTheDragAndTheCameraFollows()
    {
        GameManager gm = Play.Start();
        PlayerController player = Play.Player(gm);
        Play.StartRace(gm);
        Play.Do("wait 2");
        Assert.True(player.movementSpeed > 30);
        Assert.True(player.playerDistance > 30);
        Assert.True(player.playerProgress > 0);
        // The road point is found by taking the rider's height offset away from the rider's
        // position, and it must lie within 4 units of some calculated point.
        Vector3 road = gm.player.transform.position - Vector3.up * player.playerPosOffset;
        Assert.True(player.calculatedPoints.Min(p => Vector3.Distance(p.transform.position, road)) < 4);

        Play.Do("drag 200 0.5", "wait 1");
        // The expected lean is the drag as a share of the screen width, times 150, times the
        // sensitivity of 0.5. Here 200/1080 × 150 × 0.5 ≈ 13.89, checked to two decimal places.
        // The roll must then match this lean to the nearest whole number.
        Assert.Equal(200f / 1080 * 150 * 0.5f, player.smootPos, 2);
        Assert.Equal(player.smootPos, player.zRot, 0);
        Assert.True(player.movementSpeed > 30);

        Transform target = gm.player.transform;
        // The camera is expected about 9 units behind the rider and 3 above, within 2 units.
        Vector3 expected = target.position + target.forward * -9 + Vector3.up * 3;
        Assert.True(Vector3.Distance(expected, Camera.main.transform.position) < 2);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void RivalsAreNamedSwerveBumpRankWearTheCrownAndJumpAtTheFinish()
    {
        GameManager gm = Play.Start();
        PlayerController player = Play.Player(gm);
        // Four rivals each get a name from the game's list, and each name is shown on that rival's
        // label.
        Assert.Equal(4, gm.enemies.Length);
        for (int i = 0; i < gm.enemies.Length; i++)
        {
            string name = Play.Rival(gm, i).enemyName;
            Assert.Contains(name, gm.names);
            Assert.Equal(name, gm.enemyNamesObj[i].GetComponent<TextMeshProUGUI>().text);
        }

        Play.Do("tap 540 900");
        // Frames run for at most 90 after the tap, or until the race has started.
        for (int i = 0; i < 90 && !gm.gameHasStarted; i++)
            Host.Frame();
        EnemyController third = Play.Rival(gm, 2);
        // The third rival is stopped halfway along its first segment. Its position must then be
        // the midpoint of the first two points plus its height offset, within 0.01.
        third.movementSpeed = 0;
        third.playerDistance = third.distances[1] / 2;
        Host.Frame();
        Vector3 start = third.calculatedPoints[0].transform.position, next = third.calculatedPoints[1].transform.position;
        Vector3 along = Vector3.Lerp(start, next, third.playerDistance / third.distances[1]) + Vector3.up * third.playerPosOffset;
        Assert.True(Vector3.Distance(along, third.transform.position) < 0.01f);
        EnemyController front = Play.Rival(gm, 0), back = Play.Rival(gm, 1);
        // The front and back rivals are set 1.2 units apart at the same speed and with no lean, so
        // within two frames both report a collision. Half a second later the back rival's model
        // has turned more than 10 degrees either way.
        front.zRot = back.zRot = front.mouseMoveDistance = back.mouseMoveDistance = 0;
        front.playerDistance = 12;
        back.playerDistance = 10.8f;
        back.movementSpeed = front.movementSpeed;
        Host.Run(2f / 60);
        Assert.True(back.colided && front.colided);
        Play.Do("wait 0.5");
        float yaw = back.transform.GetChild(0).localEulerAngles.y;
        Assert.True(yaw > 10 && yaw < 350);

        bool swerved = false;
        // Over eight seconds, at least one rival must lean more than 5 degrees, and no rival may
        // roll past 60 degrees. Roll is tested against both 60 and 300 because euler angles run
        // from 0 to 360.
        for (int frame = 1; frame <= 8 * 60; frame++)
        {
            Host.Frame();
            foreach (GameObject rival in gm.enemies)
            {
                swerved |= Mathf.Abs(rival.GetComponent<EnemyController>().zRot) > 5;
                float roll = rival.transform.eulerAngles.z;
                Assert.True(roll <= 60 || roll >= 300);
            }
            // Once each second, the rivals in the order list must be sorted by distance, highest
            // first. The crown must sit on the leader's model, which is the player's when the
            // player is in first place.
            if (frame % 60 != 0)
                continue;
            float[] ranking = gm.order.Select(e => e.GetComponent<EnemyController>().playerDistance).ToArray();
            Assert.Equal(ranking.OrderByDescending(d => d), ranking);
            GameObject leader = player.position == 1 ? gm.player : gm.aliveOrder[0];
            Assert.Same(leader.transform.GetChild(0), Object.FindObjectOfType<Crown>().transform.parent);
        }
        Assert.True(swerved);
        Transform crown = Object.FindObjectOfType<Crown>().transform;
        int spins = 0;
        // The crown must turn 1.5 degrees a frame on the same wearer in more than 50 of 60 frames,
        // which is 90 degrees a second at 60 frames. Min clamps the dot product to 1 so rounding
        // cannot make Acos return NaN.
        for (int frame = 0; frame < 60; frame++)
        {
            Transform wearer = crown.parent;
            Vector3 heading = crown.localRotation * Vector3.right;
            Host.Frame();
            double turned = System.Math.Acos(System.Math.Min(1, Vector3.Dot(heading, crown.localRotation * Vector3.right))) * 180 / System.Math.PI;
            if (crown.parent == wearer && System.Math.Abs(turned - 1.5) < 0.1)
                spins++;
        }
        Assert.True(spins > 50);

        Play.RideToFinish(player);
        Play.Do("wait 8");
        // Every rival still riding at the finish must be recorded in reachPosition. Its model is
        // hidden, and its last child is an end jump playing the End_dopad_enemy state.
        GameObject[] riding = gm.enemies.Where(e => !e.GetComponent<EnemyController>().isFlying).ToArray();
        Assert.Equal(riding.Length, gm.reachPosition.Count);
        foreach (GameObject rival in riding)
        {
            Assert.False(rival.transform.GetChild(0).gameObject.activeSelf);
            Transform jump = rival.transform.GetChild(rival.transform.childCount - 1);
            Assert.Equal("End jump(Clone)", jump.name);
            Assert.Equal("End_dopad_enemy", jump.GetComponent<Animator>().currentState);
        }
        EnemyController first = Play.Rival(gm, 0);
        // Fifty new random names for the first rival must never repeat a name another rival
        // already has.
        for (int i = 0; i < 50; i++)
        {
            first.GetRandomName();
            Assert.Single(gm.enemies, e => e.GetComponent<EnemyController>().enemyName == first.enemyName);
        }
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void LeaningPastTheRimThrowsThePlayerOffToFallIntoGameOverThenRetry()
    {
        // With seed 3, a drag of 1000 pixels leans past 60 degrees and throws the player off.
        // Frames then run for up to ten seconds until the game over screen shows.
        GameManager gm = Play.Start(seed: 3);
        PlayerController player = Play.Player(gm);
        Play.StartRace(gm);
        Play.Do("drag 1000 0.5", "wait 0.2");
        Assert.True(player.isFlying);
        Assert.True(Mathf.Abs(player.zRot) > 60);
        for (int i = 0; i < 10 * 60 && !gm.gameOverScreen.activeSelf; i++)
            Host.Frame();
        Assert.True(player.gameCompleted);
        Assert.True(gm.gameOverScreen.activeSelf);
        Assert.Equal("GameOverOn", gm.gameOverScreen.GetComponent<Animator>().currentState);

        // Retry restarts the race at once. After four seconds the player is riding again and has
        // covered more than 10 units.
        Play.Do("press retry", "wait 4");
        Assert.True(gm.gameHasStarted);
        Assert.False(player.isFlying);
        Assert.False(player.gameCompleted);
        Assert.False(gm.gameOverScreen.activeSelf);
        Assert.True(player.playerDistance > 10);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void KnockingARivalOffCountsItAndPlaysItsVoiceLine()
    {
        GameManager gm = Play.Start(seed: 5);
        PlayerController player = Play.Player(gm);
        Play.StartRace(gm);
        // The player leans first. Then a rival that is still riding is placed beside the player,
        // and within 0.1 seconds the kill count rises by one.
        Play.Do("drag 300 0.3", "wait 0.5");
        int kills = player.playersKilled + 1, played = Host.Played.Count;
        Play.PutBeside(gm, gm.enemies.First(e => !e.GetComponent<EnemyController>().isFlying), 1);
        Play.Do("wait 0.1");
        Assert.Equal(kills, player.playersKilled);
        Assert.Equal("<sprite=0>x" + kills, gm.killedPlayersTxt.text);
        // Exactly one new sound must be played after the kill, and it must be a kill voice line.
        Assert.StartsWith("Kill ", Assert.Single(Host.Played.Skip(played)));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void CoinsOnThePathAreCollectedAndHidden()
    {
        GameManager gm = Play.Start();
        // The coins are the children tagged Coin under each object holder. Coins already hidden
        // before the race are counted first, so only those hidden during the ride are compared
        // with the collected count.
        List<GameObject> coins = Play.Track().RoadObjectParents.SelectMany(h => Enumerable.Range(0, h.transform.childCount).Select(i => h.transform.GetChild(i).gameObject)).Where(g => g.tag == "Coin").ToList();
        int hidden = coins.Count(c => !c.activeSelf);
        Play.StartRace(gm);
        Play.Do("wait 5");
        Assert.True(gm.colectedCoins > 0);
        Assert.Equal(gm.colectedCoins, coins.Count(c => !c.activeSelf) - hidden);
        Assert.Equal("x" + gm.colectedCoins, gm.colectedCoinsText.text);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TheFinishShowsPositionAndRewardAndCollectSavesAndBuildsANewTrack()
    {
        GameManager gm = Play.Start();
        PlayerController player = Play.Player(gm);
        Play.StartRace(gm);
        int before = 0;
        // The loop runs for at most 40 seconds of frames. The finisher count is taken before each
        // frame, so the player's place is one more than the number that finished before the frame
        // in which the player arrived.
        for (int i = 0; i < 40 * 60 && !player.isAtTheEnd; i++)
        {
            before = gm.reachPosition.Count;
            Host.Frame();
        }
        Assert.True(player.isAtTheEnd && player.hasReachedTheEnd);
        Assert.Equal(before + 1, player.position);
        Assert.False(player.enabled);
        Assert.True(gm.ResultScreen.activeSelf);

        Play.Do("wait 2.2");
        // The reward is 130, minus 10 per place, plus 10 per kill. For example, second place with
        // one kill gives 130 − 20 + 10 = 120. The collect text adds the coins on top of the
        // reward.
        int reward = 130 - 10 * player.position + 10 * gm.killedPlayers.Count;
        Assert.Equal(reward, gm.earnedCredits);
        Assert.Equal("<sprite=0>  x" + (reward + gm.colectedCoins), gm.collectText.text);
        int total = reward + gm.colectedCoins;
        GameObject point = player.calculatedPoints[1];

        // Collect saves the total to PlayerPrefs at once. The fade shows half a second later, and
        // after 2.5 more seconds the old track is gone, the start screen is back and the coins are
        // reset to 0.
        Play.Do("press collect");
        Assert.Equal(total, gm.gameCredit);
        Assert.Equal(total, PlayerPrefs.GetInt("gameCredit"));
        Play.Do("wait 0.5");
        Assert.True(gm.fadeScreen.activeSelf);
        Play.Do("wait 2.5");
        Assert.True(point == null);
        Assert.False(gm.ResultScreen.activeSelf);
        Assert.True(gm.startScreenObj.activeSelf);
        Assert.False(gm.fadeScreen.activeSelf);
        Assert.False(player.isAtTheEnd);
        Assert.Equal(0, gm.colectedCoins);
        Assert.Equal(total.ToString(), gm.gameCreditText.text);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void CharacterShopBrowsesBuysInTwoPressesAndSelectsWithAVoiceLine()
    {
        GameManager gm = Play.Start();
        // With 200 credits, two right taps move to character 2, which shows the left arrow, a
        // price of 150 and the green button.
        gm.gameCredit = 200;
        Play.Do("press characters", "wait 1.6");
        Assert.True(gm.characterSellectScreen.activeSelf);
        Assert.False(gm.characterSelect.lArrow.activeSelf);
        Play.Do("tap 900 900", "tap 900 900");
        Assert.Equal(2, gm.characterSelect.selectedCharacter);
        Assert.True(gm.characterSelect.lArrow.activeSelf);
        Assert.Equal("150 <sprite=0>", gm.selectButtonText.text);
        Assert.Same(gm.greenButton, gm.buyButton.sprite);

        // The first select only opens the unlock window. The second select buys the character, so
        // 200 − 150 leaves 50 credits.
        Play.Do("press select");
        Assert.True(gm.unlockWindow.activeSelf);
        Assert.False(gm.unlockedCharacters[2]);
        Play.Do("press select");
        Assert.True(gm.unlockedCharacters[2]);
        Assert.Equal(50, gm.gameCredit);
        Assert.False(gm.unlockWindow.activeSelf);
        Assert.Equal("Select", gm.selectButtonText.text);

        // A third select picks the bought character. This swaps in its model and plays one of its
        // select lines.
        int played = Host.Played.Count;
        Play.Do("press select");
        Assert.Equal(2, gm.selectedCharacter);
        Assert.Equal("Robo(Clone)", gm.player.transform.GetChild(0).name);
        Assert.Contains(Host.Played.Skip(played), s => s.StartsWith("Select robot"));
        Assert.Equal("Selected", gm.selectButtonText.text);

        // Going back to character 1 shows a price of 100 with the grey button, while only 50
        // credits are left.
        Play.Do("tap 200 900");
        Assert.Equal("100 <sprite=0>", gm.selectButtonText.text);
        Assert.Same(gm.greyButton, gm.buyButton.sprite);
        Play.Do("press back", "wait 2.5");
        Assert.False(gm.characterSellectScreen.activeSelf);
        Assert.True(gm.startScreenObj.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void EnvironmentShopBuysAndSelectsAndTheTrackIsRebuiltInIt()
    {
        GameManager gm = Play.Start();
        // Environment 1 costs 150, so buying it leaves 50 of the 200 credits. The name field is
        // not shown on this screen, and the purchase plays the Kladka sound.
        gm.gameCredit = 200;
        Play.Do("press environments", "wait 1.6", "tap 900 900");
        Assert.Equal(1, gm.enviromentSelect.selectedCharacter);
        Assert.False(gm.editedPlayerName.gameObject.activeInHierarchy);
        Play.Do("press select", "press select");
        Assert.True(gm.unlockedEnviroments[1]);
        Assert.Equal(50, gm.gameCredit);
        Assert.Contains("Kladka", Host.Played);
        Play.Do("press select");
        Assert.Equal(EnviromentType.Desert, Play.Track().enviroment);
        Assert.Equal("Selected", gm.selectButtonText.text);

        // Leaving the shop rebuilds the track in the desert. The result is a single Desert finish,
        // the desert start object shown in place of the first environment's one, and cactus
        // holders on the path.
        Play.Do("press back", "wait 3");
        Assert.Equal("Desert finish(Clone)", Assert.Single(GameObject.FindGameObjectsWithTag("Finish")).name);
        Assert.True(gm.enviromentObjects[1].Start.activeSelf);
        Assert.False(gm.enviromentObjects[0].Start.activeSelf);
        Assert.Contains(Play.Track().RoadObjectParents, h => h.name.EndsWith("Cactus parent"));
        Assert.True(gm.startScreenObj.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SettingsSwitchSoundAndGeysersSetSensitivityAndTheNameIsTyped()
    {
        GameManager gm = Play.Start();
        AudioManager audio = Object.FindObjectOfType<AudioManager>();
        AudioSource geyser = GameObject.FindGameObjectWithTag("Gayzir").GetComponent<AudioSource>();
        Play.Do("press settings", "wait 1");
        Scenes.Buttons["sound"].click(); // the handler alone, before MuteOnLoad's next frame
        Assert.False(gm.isSoundOn);
        Assert.All(audio.sounds, s => Assert.True(s.source.mute));
        Assert.True(geyser.mute);
        Assert.Same(gm.soundDisabled, gm.soundButton.GetComponent<UnityEngine.UI.Image>().sprite);
        Play.Do("press sound");
        Assert.True(gm.isSoundOn);
        Assert.All(audio.sounds, s => Assert.False(s.source.mute));
        Assert.False(geyser.mute);
        // Sound is turned off again before closing, so the geyser stays muted and the button plays
        // its muted version. The slider value is saved as the sensitivity.
        Play.Do("press sound", "slider 0.25", "press close-settings", "wait 1");
        Assert.False(gm.settingsScreenObj.activeSelf);
        Assert.Equal(0.25f, PlayerPrefs.GetFloat("Sensitivity"));
        Assert.Contains("Button (muted)", Host.Played);
        Assert.True(geyser.mute);

        Play.Do("press characters", "wait 1.6", "type Ann");
        Assert.Equal("Ann", Play.Player(gm).playerName);
        Assert.Equal("Ann", PlayerPrefs.GetString("playerName"));
        Play.Do("press back", "wait 2.5");

        Play.StartRace(gm);
        Play.Do("drag 200 0.5");
        // At the saved sensitivity of 0.25, the same drag gives 200/1080 × 150 × 0.25 ≈ 6.94.
        Assert.Equal(200f / 1080 * 150 * 0.25f, Play.Player(gm).smootPos, 2);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void PauseContinueBackgroundAndEscape()
    {
        GameManager gm = Play.Start();
        PlayerController player = Play.Player(gm);
        // Escape closes the settings screen and the environment shop, returning to the start
        // screen each time with neither shop still selecting.
        Play.Do("press settings", "wait 1", "key Escape", "wait 1");
        Assert.False(gm.settingsScreenObj.activeSelf);
        Assert.True(gm.startScreenObj.activeSelf);
        Play.Do("press environments", "wait 2", "key Escape", "wait 2");
        Assert.False(gm.enviromentSelect.isSelecting);
        Assert.False(gm.characterSelect.isSelecting);
        Assert.True(gm.startScreenObj.activeSelf);

        Play.StartRace(gm);
        // Pausing sets the time scale to 0, so a second of waiting adds no distance. After
        // continuing, one second adds more than 5.
        Play.Do("press pause");
        Assert.Equal(0, Time.timeScale);
        Assert.True(gm.pauseScreen.activeSelf);
        float distance = player.playerDistance;
        Play.Do("wait 1");
        Assert.Equal(distance, player.playerDistance);
        Play.Do("press continue", "wait 1");
        Assert.Equal(1, Time.timeScale);
        Assert.False(gm.pauseScreen.activeSelf);
        Assert.True(player.playerDistance > distance + 5);

        // Sending the app to the background pauses the race. Escape during the race also opens the
        // pause screen, so the time scale stays at 0.
        Play.Do("background");
        Assert.Equal(0, Time.timeScale);
        Assert.True(gm.pauseScreen.activeSelf);
        Play.Do("press continue", "key Escape");
        Assert.Equal(0, Time.timeScale);
        Assert.True(gm.pauseScreen.activeSelf);
        Play.Do("press continue");
        Assert.False(Host.QuitRequested);

        // Escape requests quitting only after the finish; earlier in this test it did not.
        Play.RideToFinish(player);
        Play.Do("wait 0.5", "key Escape");
        Assert.True(Host.QuitRequested);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SoundsPlayByNameWithRandomVoiceLinesAndAnUnknownNameIsLogged()
    {
        GameManager gm = Play.Start();
        AudioManager audio = Object.FindObjectOfType<AudioManager>();
        // The first sound played is Main, and any button press plays Button.
        Assert.Equal("Main", Host.Played[0]);
        Play.Do("press settings");
        Assert.Equal("Button", Host.Played.Last());

        int played = Host.Played.Count;
        // Thirty calls give both zombie kill lines and no other, so the line is picked at random
        // from those two.
        for (int i = 0; i < 30; i++)
            audio.PlayKillCharacterSound(CharacterType.Zombie);
        Assert.Equal(new[] { "Kill zombie 1", "Kill zombie 2" }, Host.Played.Skip(played).Distinct().OrderBy(s => s));
        audio.PlaySelectCharacterSound(CharacterType.Female);
        Assert.StartsWith("Select female ", Host.Played.Last());
        Assert.Empty(Host.Errors);

        // This runs last because the unknown name logs the one error checked here. The earlier
        // empty check covers everything before it.
        audio.Play("Nope");
        Assert.Equal("Error: The sound Nope was not found in your list!", Assert.Single(Host.Errors));
    }

    [Fact]
    public void SceneProps()
    {
        GameManager gm = Play.Start();
        FentelioMagickySkript prop = Object.FindObjectOfType<FentelioMagickySkript>();
        // The prop turns 20 degrees a second. Adding 360 before the remainder keeps the angle
        // difference positive across the wrap at 0. The water texture's vertical offset is 1 plus
        // 0.1 per second of game time.
        float yaw = prop.transform.eulerAngles.y;
        Host.Run(1);
        Assert.Equal(20, (prop.transform.eulerAngles.y - yaw + 360) % 360, 0);
        Material water = Object.FindObjectOfType<MoveMaterial>().material;
        Assert.Equal(1 + Time.time * 0.1f, water.GetTextureOffset("_MainTex").y, 1);

        GameObject doomed = new GameObject("Doomed");
        // An object given a 0.5 second lifetime still exists at 0.4 seconds and is gone by 0.6.
        doomed.AddComponent<Destroy>().time = 0.5f;
        Host.Run(0.4f);
        Assert.True(doomed != null);
        Host.Run(0.2f);
        Assert.True(doomed == null);

        GameObject target = new GameObject("Target");
        target.transform.position = new Vector3(1, 2, 3);
        FollowTarget follower = new GameObject("Follower").AddComponent<FollowTarget>();
        follower.target = target;
        // The follower sits at the target plus the offset: (1, 2, 3) + (0, 2, 0) = (1, 4, 3). Once
        // rotation is turned on, it copies the target's 90 degree yaw.
        follower.PositionOffset = new Vector3(0, 2, 0);
        Host.Frame();
        Assert.Equal(new Vector3(1, 4, 3), follower.transform.position);
        target.transform.rotation = Quaternion.Euler(0, 90, 0);
        follower.hasToRotate = true;
        Host.Frame();
        Assert.Equal(90, follower.transform.eulerAngles.y, 1);

        GameObject line = new GameObject("Line");
        for (int i = 0; i < 4; i++)
        {
            Transform stop = new GameObject("Stop").transform;
            stop.SetParent(line.transform);
            // The four stops lie 10 units apart along z. At speed 10, the cube is near z 5 after
            // half a second and near z 25 after 2.5 seconds, checked to the nearest whole number.
            stop.position = new Vector3(0, 0, 10 * i);
        }
        CubeMover cube = new GameObject("Cube").AddComponent<CubeMover>();
        cube.pointsParent = line.transform;
        cube.movementSpeed = 10;
        Host.Run(0.5f);
        Assert.Equal(5.1f, cube.transform.position.z, 0);
        Host.Run(2);
        Assert.Equal(25.1f, cube.transform.position.z, 0);

        // A trigger island stays active on its own. It is deactivated within a frame of an object
        // tagged Ground being placed on it.
        GameObject island = new GameObject("Island");
        island.transform.position = new Vector3(500, 500, 500);
        island.AddComponent<BoxCollider>().isTrigger = true;
        island.AddComponent<IslandCheck>();
        Host.Frame();
        Assert.True(island.activeSelf);
        GameObject ground = new GameObject("Ground");
        ground.tag = "Ground";
        ground.AddComponent<BoxCollider>();
        ground.transform.position = island.transform.position;
        Host.Frame();
        Assert.False(island.activeSelf);

        Mover mover = new GameObject("Mover").AddComponent<Mover>();
        mover.points = new[] { target.transform };
        CurveMaker maker = new GameObject("Curve").AddComponent<CurveMaker>();
        // Three points with two per curve give six calculated points, and the first one is at the
        // origin.
        maker.numberOfPointsInCurve = 2;
        maker.PointPos = new Vector3[1];
        maker.points = new[] { new GameObject("A").transform, new GameObject("B").transform, new GameObject("C").transform };
        maker.points[1].position = new Vector3(0, 0, 10);
        maker.points[2].position = new Vector3(10, 0, 10);
        Host.Frame();
        Assert.Equal(Vector3.zero, maker.calculatedPoints[0]);
        Assert.Equal(6, maker.calculatedPoints.Length);
        // Gizmos draw a 0.3 sphere at the mover's point, a 1.0 sphere at the last curve point, and
        // one 0.3 sphere for each of the six calculated points.
        Host.DrawGizmos();
        Assert.Contains((new Vector3(1, 2, 3), 0.3f), Gizmos.Spheres);
        Assert.Contains((new Vector3(10, 0, 10), 1f), Gizmos.Spheres);
        Assert.Equal(6, Gizmos.Spheres.Count(s => s.radius == 0.3f && s.center != new Vector3(1, 2, 3)));
        Host.Frame();
        // Adding two points resizes PointPos to five entries and fills the sixth calculated point.
        // Cutting back to two points leaves no calculated points at all.
        maker.points = maker.points.Concat(new[] { new GameObject("D").transform, new GameObject("E").transform }).ToArray();
        Host.Frame();
        Assert.Equal(5, maker.PointPos.Length);
        Assert.NotEqual(Vector3.zero, maker.calculatedPoints[5]);
        maker.points = maker.points[..2];
        Host.Frame();
        Assert.Null(maker.calculatedPoints);

        // The quadratic Bezier at t = 0.25 weights the three points by 0.5625, 0.375 and 0.0625.
        // This gives 0.375 × (0,0,10) + 0.0625 × (10,0,10) = (0.625, 0, 4.375).
        Assert.Equal(new Vector3(0.625f, 0, 4.375f), Bezier.EvaluateQuadratic(Vector3.zero, new Vector3(0, 0, 10), new Vector3(10, 0, 10), 0.25f));

        GameObject ring = new GameObject("Ring");
        // A circle of radius 2 has 361 positions, one per degree plus a closing one. It starts at
        // (0, 0, 2), reaches (2, 0, 0) at index 90, and ends where it began.
        ring.DrawCircle(2, 0.1f);
        Vector3[] points = new Vector3[361];
        Assert.Equal(361, ring.GetComponent<LineRenderer>().GetPositions(points));
        Assert.Equal(new Vector3(0, 0, 2), points[0]);
        Assert.True(Vector3.Distance(new Vector3(2, 0, 0), points[90]) < 1e-4f);
        Assert.True(Vector3.Distance(points[0], points[360]) < 1e-4f);
        Assert.Empty(Host.Errors);
    }
}
