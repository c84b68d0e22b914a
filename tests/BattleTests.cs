/*
 * Drives the single-player battle end to end through the engine host. Each test scans cards,
 * enters the game scene, then advances simulated time with Frame, Run and RunUntil, and checks the
 * units, towers, cards, clock and scores that GM and the unit scripts keep. StartBattle,
 * ScanForSinglePlayer and EnterBattle come from the GameTest base, and Battle and Special wrap
 * them. Static fields such as GM.score_ally, GameScript.countdown and those of FBData and
 * ChangeScenes are read and set directly to steer or observe a match. Most tests end by requiring
 * Errors to be empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EasyAR;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

/// <summary>The single-player battle.</summary>
public class BattleTests : GameTest
{
    /// <summary>StartBattle and one frame more, so that the units GM spawned have started.</summary>
    static GM Battle(params string[] cards)
    {
        GM gm = StartBattle(cards);
        EngineHost.Frame();
        return gm;
    }

    static void Near(Vector3 expected, GameObject unit, float within)
    {
        // Measures full 3D distance, height included; a failure message names the unit and where
        // it stood.
        Assert.True(Vector3.Distance(expected, unit.transform.position) <= within, unit.name + " at " + unit.transform.position);
    }

    static int Count(string name) { return EngineHost.SceneObjects().Count(o => o.name == name); }

    // ---- GM sets up the battle -------------------------------------------------------------------

    [Fact]
    public void BattleSetUp()
    {
        // The first scanned card becomes the leader: char3_common on spawnpoint1 with attack 75.
        // The other three form the hand in scan order, and each sprite comes from the rare, common
        // or special table by the number before the underscore. Only the two character cards carry
        // a DragHandler prefab.
        GM gm = StartBattle("3_common", "1_rare", "5_common", "2_spesial");
        Assert.Equal("char3_common(Clone)", gm.allyleader.name);
        Assert.Equal(gm.spawnpoint1.transform.position, gm.allyleader.transform.position);
        Assert.True(gm.allyleader.tag == "ally" && gm.allyleader.GetComponent<movechar>().enabled);
        Assert.Equal(75, gm.allyleader.GetComponent<movechar>().attacks);
        AIScript ai = gm.enemyleader.GetComponent<AIScript>();
        Assert.Equal("char11_common(Clone)", gm.enemyleader.name);
        Assert.Equal(gm.spawnpoint2.transform.position, gm.enemyleader.transform.position);
        Assert.True(gm.enemyleader.tag == "enemy" && ai.enabled && ai.leader);
        // With the player on the first side, the computer leads with character 11, and every
        // friend it may call must be at index 7, 8, 9, 10 or 12 of gm.chars.
        Assert.All(ai.friends, f => Assert.Contains(Array.IndexOf(gm.chars, f), new[] { 7, 8, 9, 10, 12 }));
        Assert.All(gm.proteostower, t => Assert.Equal("allyTower", t.tag));
        Assert.All(gm.viruzontower, t => Assert.Equal("enemyTower", t.tag));
        // Targets start as just the opposing leader: the AI and the enemy towers aim at the ally
        // leader, and the ally towers at the enemy leader. The AI's tower targets are the player's
        // towers.
        Assert.Equal(new[] { gm.allyleader }, ai.enemies);
        Assert.Equal(gm.proteostower, ai.enemiesTower);
        Assert.All(gm.viruzontower, t => Assert.Equal(new[] { gm.allyleader }, t.GetComponent<TowerScript>().enemies));
        Assert.All(gm.proteostower, t => Assert.Equal(new[] { gm.enemyleader }, t.GetComponent<TowerScript>().enemies));
        GameObject[] hand = GameObject.FindGameObjectsWithTag("cards");
        Assert.Equal(new[] { gm.cardraresprite[1], gm.cardsprite[5], gm.spesialcard[2] }, hand.Select(c => c.GetComponent<Image>().sprite));
        Assert.Equal(new[] { gm.chars[1], gm.chars[5] }, hand.Take(2).Select(c => c.GetComponent<DragHandler>().prefabchar));
        Assert.Same(gm.spesialitem[2], Hand<healpotion>().spesial_skill_GO);
        Assert.Empty(Errors);
    }

    [Fact]
    public void SecondSideLeaderWithLevelBonusAndPickedOpponent()
    {
        // Character 9 puts the player on the second side: its leader stands on spawnpoint2, the
        // computer leads with character 4 from spawnpoint1, friends come from indexes 1, 2, 3, 5
        // and 6, and the tower tags swap.
        ScanForSinglePlayer("9_common");
        ChangeScenes.charcommonlvl[9] = 3;
        GM gm = EnterBattle("game");
        Near(gm.spawnpoint2.transform.position, gm.allyleader, 0);
        // At level 3 the test expects base attack 105 plus 20 percent of it for each of the two
        // levels above 1, in integer arithmetic: 2 * 20 * 105 / 100 = 42, giving 147.
        Assert.Equal(105 + 2 * 20 * 105 / 100, gm.allyleader.GetComponent<movechar>().attacks);
        Assert.Equal("char4_common(Clone)", gm.enemyleader.name);
        Near(gm.spawnpoint1.transform.position, gm.enemyleader, 1);
        Assert.All(gm.enemyleader.GetComponent<AIScript>().friends, f => Assert.Contains(Array.IndexOf(gm.chars, f), new[] { 1, 2, 3, 5, 6 }));
        Assert.All(gm.viruzontower, t => Assert.Equal("allyTower", t.tag));
        Assert.All(gm.proteostower, t => Assert.Equal("enemyTower", t.tag));

        // The three opponent fields pick the computer's side by hand: the first names its leader,
        // character 2, and the other two become its only friends, chars 5 and 6.
        FBData.char1Lawan = 2; FBData.char2Lawan = 5; FBData.char3Lawan = 6;
        ScanForSinglePlayer("9_common");
        gm = EnterBattle("game");
        Assert.Equal("char2_common(Clone)", gm.enemyleader.name);
        Assert.Equal(new[] { gm.chars[5], gm.chars[6] }, gm.enemyleader.GetComponent<AIScript>().friends);

        // The picked opponent's leader falls and comes back with the same friends, and calls one.
        EngineHost.Frame();
        // A 5000-point hit kills the leader outright. The 11.7 seconds cover its fall and its
        // return, and exactly one enemy must then stand with the same friends.
        gm.enemyleader.GetComponent<AIScript>().hpslider(5000);
        EngineHost.Run(11.7f);
        AIScript back = Assert.Single(GameObject.FindGameObjectsWithTag("enemy")).GetComponent<AIScript>();
        Assert.Equal(new[] { gm.chars[5], gm.chars[6] }, back.friends);
        EngineHost.Frame();
        // These two hits take the returned leader below 80 percent of its hp, and the test expects
        // it to call one friend, so two objects then carry the enemy tag.
        back.hpslider((int)back.hp / 4);
        back.hpslider(1);
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("enemy").Length);
        Assert.Empty(Errors);
    }

    // ---- The match flow --------------------------------------------------------------------------

    [Fact]
    public void MatchFlow()
    {
        ScanForSinglePlayer("3_common");
        Click("Continue");
        // The assert needs the condition to come true within the 5 given as the second argument.
        Assert.True(EngineHost.RunUntil(() => EngineHost.CurrentScene == "game", 5));
        EngineHost.Frame();
        Assert.NotNull(Find("Guide"));
        EngineHost.Run(3.1f);
        Assert.Null(Find("Guide"));
        GameObject board = EngineHost.SceneObjects().First(o => o.name == "GameManager");
        var target = Find("ImageTarget").GetComponent<EasyImageTargetBehaviour>();
        // Finding the image target starts the count. The loop records CountToStart only when its
        // text changes, so each value shown is collected once, in order, until
        // GameScript.startgame turns true.
        target.Found();
        var shown = new List<string>();
        Assert.True(EngineHost.RunUntil(() =>
        {
            if (shown.LastOrDefault() != TextOf("CountToStart")) shown.Add(TextOf("CountToStart"));
            return GameScript.startgame;
        }, 10));
        Assert.Equal(new[] { "3", "2", "1", "GO" }, shown);
        Assert.True(board.activeSelf);
        EngineHost.Run(0.5f);
        // Half a second into play the clock must read 02:59, and it must still read that after
        // five seconds of pause.
        Assert.Equal("02:59", TextOf("Time"));
        Click("Pause");
        EngineHost.Run(5);
        Assert.Equal("02:59", TextOf("Time"));
        Click("Resume");
        // Losing the target hides the board and shows the ArahkanKamera prompt; finding it again
        // brings the board back.
        target.Lost();
        Assert.False(board.activeSelf);
        Assert.NotNull(Find("ArahkanKamera"));
        target.Found();
        Assert.True(board.activeSelf);

        // Cutting the countdown to one second reaches time-up quickly. TimesUp shows at 00:00, and
        // two seconds later the result panel replaces it, with Time.timeScale at 0.
        GameScript.countdown = 1;
        EngineHost.Run(1.1f);
        Assert.NotNull(Find("TimesUp"));
        Assert.Equal("00:00", TextOf("Time"));
        EngineHost.Run(2);
        Assert.True(Find("ResultPanel") != null && Find("TimesUp") == null && Time.timeScale == 0);
        Click("Home");
        Assert.True(EngineHost.RunUntil(() => EngineHost.CurrentScene == "Menu", 5));
        Assert.Empty(Errors);
    }

    [Fact]
    public void LossCarriesExperienceOverAndIsSaved()
    {
        GM gm = Battle("3_common");
        // score_ally is set directly as the experience earned. Knocking 600 off the player's main
        // tower, proteostower[2], loses the match: Lose shows after 2.1 seconds and the result
        // panel 2 seconds after that.
        GM.score_ally = 130;
        gm.proteostower[2].GetComponent<TowerScript>().hpslider(600);
        EngineHost.Run(2.1f);
        Assert.NotNull(Find("Lose"));
        EngineHost.Run(2);
        Assert.NotNull(Find("ResultPanel"));
        // With 130 experience on a loss, character 3 is expected at level 2 with 30 left over, and
        // the bar shows 30 of 200. The game score stays under the 1000 that a win reaches.
        Assert.Equal("130", TextOf("Experience"));
        Assert.True(FBData.gamescore < 1000);
        Assert.Equal(new[] { 2, 30 }, new[] { ChangeScenes.charcommonlvl[3], ChangeScenes.charcommonexp[3] });
        Slider bar = Find("ExpBar").GetComponent<Slider>();
        Assert.Equal(new[] { 30f, 200f }, new[] { bar.value, bar.maxValue });
        Click("Replay");
        Assert.True(EngineHost.RunUntil(() => EngineHost.CurrentScene == "ScanCharacter", 5));
        // Reloading Menu and running a frame checks that the level and experience survive the
        // menu's own start-up.
        EngineHost.LoadScene("Menu");
        EngineHost.Frame();
        Assert.Equal(new[] { 2, 30 }, new[] { ChangeScenes.charcommonlvl[3], ChangeScenes.charcommonexp[3] });
        Assert.Empty(Errors);
    }

    [Fact]
    public void ReplayStartsWithTheGuideAndTheClockStill()
    {
        GM gm = Battle("3_common");
        // Toppling the enemy main tower wins. The 4.2 seconds cover the Win banner and the result
        // panel, so Replay can then be clicked.
        gm.viruzontower[2].GetComponent<TowerScript>().hpslider(600);
        EngineHost.Run(4.2f);
        Click("Replay");
        Assert.True(EngineHost.RunUntil(() => EngineHost.CurrentScene == "ScanCharacter", 5));
        EngineHost.Frame();
        // The replay goes back through scanning. One second into the new game, the guide must be
        // up and the clock text still empty, so the clock has not started.
        Scenes.Scan("3_common");
        Click("OK");
        Click("Continue");
        Assert.True(EngineHost.RunUntil(() => EngineHost.CurrentScene == "game", 5));
        EngineHost.Run(1);
        Assert.NotNull(Find("Guide"));
        Assert.Equal("", TextOf("Time"));
    }

    // ---- The player's leader ---------------------------------------------------------------------

    [Fact]
    public void LeaderMovesFightsAndAttacksTapped()
    {
        GM gm = Battle("3_common");
        GameObject leader = gm.allyleader;
        // A tap at (10, -60) walks the leader there within three seconds. A tap flagged true must
        // leave it where it stands.
        EngineHost.Tap(10, -60);
        EngineHost.Run(3);
        Near(new Vector3(10, 0, -60), leader, 1.01f);
        EngineHost.Tap(40, -60, true);
        EngineHost.Run(1);
        Near(new Vector3(10, 0, -60), leader, 1.01f);

        AIScript foe = gm.enemyleader.GetComponent<AIScript>();
        // An enemy 4 units ahead is in reach: it must lose exactly the leader's 75 attack within 2
        // seconds. Once the swing is in the first 40 percent of its loop, attackcount must read 2.
        gm.enemyleader.transform.position = leader.transform.position + new Vector3(0, 0, 4);
        Animator swing = leader.GetComponent<Animator>();
        Assert.True(EngineHost.RunUntil(() => foe.currenthp == foe.hp - 75, 2));
        Assert.True(EngineHost.RunUntil(() => swing.GetCurrentAnimatorStateInfo(0).normalizedTime % 1 < 0.4f, 1));
        Assert.Equal(2, leader.GetComponent<movechar>().attackcount); // one step a swing

        TowerScript tower = gm.viruzontower[0].GetComponent<TowerScript>();
        // From (-25, 35), a tap at (-25, 50) sets the leader on viruzontower[0]. The damage must
        // come in whole multiples of 75.
        leader.transform.position = new Vector3(-25, 0, 35);
        EngineHost.Tap(-25, 50);
        EngineHost.Run(3);
        Assert.True(tower.currenthp < tower.hp && (tower.hp - tower.currenthp) % 75 == 0);
        Assert.Empty(Errors);
    }

    [Fact]
    public void LeaderDiesOnceAndComesBackAfterTenSeconds()
    {
        GM gm = Battle("3_common");
        movechar leader = gm.allyleader.GetComponent<movechar>();
        // After these two hits the lose animation must play, and the object must be gone by 1.6
        // seconds. No ally may exist at 9.9 seconds, and at 10.1 Assert.Single requires exactly
        // one copy back on spawnpoint1, enabled and now the AI's only target.
        leader.hpslider(960);
        leader.hpslider(50);
        Assert.Equal("lose", leader.GetComponent<Animator>().state);
        EngineHost.Run(1.6f);
        Assert.True(leader == null);
        EngineHost.Run(8.3f);
        Assert.Empty(GameObject.FindGameObjectsWithTag("ally"));
        EngineHost.Run(0.2f);
        GameObject back = Assert.Single(GameObject.FindGameObjectsWithTag("ally"));
        Assert.Equal("char3_common(Clone)", back.name);
        Assert.Equal(gm.spawnpoint1.transform.position, back.transform.position);
        Assert.True(back.GetComponent<movechar>().enabled);
        Assert.Equal(new[] { back }, gm.enemyleader.GetComponent<AIScript>().enemies);
        Assert.Empty(Errors);
    }

    // ---- Computer units --------------------------------------------------------------------------

    [Fact]
    public void ComputerUnitsChaseHitAndDie()
    {
        GM gm = Battle("3_common");
        AIScript foe = gm.enemyleader.GetComponent<AIScript>();
        TowerScript tower = gm.proteostower[1].GetComponent<TowerScript>();
        // Placed at (25, -20), the enemy leader must end within 6 of proteostower[1], with damage
        // in whole multiples of its attack. With the player's leader moved onto that spot, it must
        // turn on the leader.
        gm.enemyleader.transform.position = new Vector3(25, 0, -20);
        EngineHost.Run(3);
        Near(tower.transform.position, foe.gameObject, 6.01f);
        Assert.True(tower.currenthp < tower.hp && (tower.hp - tower.currenthp) % foe.attack == 0);

        movechar leader = gm.allyleader.GetComponent<movechar>();
        leader.transform.position = new Vector3(25, 0, -20);
        EngineHost.Run(3);
        Near(leader.transform.position, foe.gameObject, 6.01f);
        Assert.True(leader.currenthp < leader.hp && (leader.hp - leader.currenthp) % foe.attack == 0);

        // A 1000-point hit kills it: the lose animation starts at once and the object is gone by
        // 1.6 seconds.
        foe.hpslider(1000);
        Assert.Equal("lose", foe.GetComponent<Animator>().state);
        EngineHost.Run(1.6f);
        Assert.True(foe == null);
        Assert.Empty(Errors);
    }

    [Fact]
    public void ComputerLeaderBelow80PercentCallsAFriend()
    {
        GM gm = Battle("3_common");
        AIScript foe = gm.enemyleader.GetComponent<AIScript>();
        // The 124-point hit must call nobody. After two more 1-point hits exactly one friend
        // exists: it is one of foe.friends, enabled, placed with z between 60 and 100, and among
        // the player's tower targets.
        foe.hpslider(124);
        Assert.Single(GameObject.FindGameObjectsWithTag("enemy"));
        foe.hpslider(1);
        foe.hpslider(1);
        GameObject[] enemies = GameObject.FindGameObjectsWithTag("enemy");
        Assert.Equal(2, enemies.Length);
        GameObject friend = enemies[1];
        Assert.Contains(friend.name, foe.friends.Select(f => f.name + "(Clone)"));
        Assert.True(friend.GetComponent<AIScript>().enabled);
        Assert.InRange(friend.transform.position.z, 60, 100);
        Assert.Equal(enemies, gm.proteostower[0].GetComponent<TowerScript>().enemies);
        EngineHost.Frame();
        // A called friend calls nobody itself, however hard it is hit, so the count stays at 2.
        friend.GetComponent<AIScript>().hpslider(300);
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("enemy").Length);
        Assert.Empty(Errors);
    }

    // ---- Towers ----------------------------------------------------------------------------------

    [Fact]
    public void TowersShootFallAndScore()
    {
        GM gm = Battle("3_common");
        AIScript foe = gm.enemyleader.GetComponent<AIScript>();
        TowerScript tower = gm.proteostower[1].GetComponent<TowerScript>();
        // At (25, -30) the foe is within reach of proteostower[1], and in 3 seconds exactly one
        // tower shot must land on it.
        gm.enemyleader.transform.position = new Vector3(25, 0, -30);
        EngineHost.Run(3);
        Assert.Equal(foe.hp - tower.attack, foe.currenthp);

        // The enemy main tower must bring score_ally to 300 and the side tower to 400. The side
        // tower is destroyed within 2.1 seconds and Win shows. The final score must be at least
        // 1000 plus 3.5 per second left on the clock.
        gm.viruzontower[2].GetComponent<TowerScript>().hpslider(600);
        Assert.Equal(300, GM.score_ally);
        TowerScript side = gm.viruzontower[0].GetComponent<TowerScript>();
        side.hpslider(500);
        side.hpslider(10);
        Assert.Equal(400, GM.score_ally);
        EngineHost.Run(2.1f);
        Assert.True(side == null);
        Assert.NotNull(Find("Win"));
        EngineHost.Run(2);
        Assert.True(FBData.gamescore >= 1000 + GameScript.countdown * 3.5f);
        Assert.Empty(Errors);
    }

    // ---- Guardian cards --------------------------------------------------------------------------

    [Fact]
    public void GuardianCardDragCancelAndLock()
    {
        GM gm = Battle("3_common", "1_common");
        DragHandler card = Hand<DragHandler>();
        // The card is locked at the start of a battle, so this drop spawns nothing. After ten
        // seconds, a drag flagged true is cancelled and leaves the card active, movechar.moving on
        // and the red zone hidden.
        Scenes.Drag(card, 10, -30);
        Assert.Equal(0, Count("char1_common(Clone)"));
        EngineHost.Run(10);

        Scenes.Drag(card, 10, -30, true);
        EngineHost.Frame();
        Assert.Equal(0, Count("char1_common(Clone)"));
        Assert.True(card.aktif && movechar.moving && !card.redzone.activeSelf);

        // A real drop spawns the unit at the drop point with y at -0.1, as an enabled ally AI
        // known to GM and to the enemy leader. The card then locks again: it is still shut at 9.8
        // seconds and open at 10.1.
        Scenes.Drag(card, 10, -30);
        GameObject unit = Find("char1_common(Clone)");
        Assert.Equal(new Vector3(10, -0.1f, -30), unit.transform.position);
        Assert.True(unit.tag == "ally" && unit.GetComponent<AIScript>().enabled);
        Assert.Contains(unit, gm.Allies);
        Assert.Contains(unit, gm.enemyleader.GetComponent<AIScript>().enemies);
        EngineHost.Run(9.8f);
        Scenes.Drag(card, -10, -30);
        Assert.Equal(1, Count("char1_common(Clone)"));
        EngineHost.Run(0.3f);
        Scenes.Drag(card, -10, -30);
        Assert.Equal(2, Count("char1_common(Clone)"));
        Assert.Empty(Errors);
    }

    // ---- Special attacks -------------------------------------------------------------------------

    [Fact]
    public void SpecialCardMeteorRaid()
    {
        GM gm = Battle("3_common", "2_spesial");
        healpotion card = Hand<healpotion>();
        AIScript foe = gm.enemyleader.GetComponent<AIScript>();
        // The special card is locked at the start too. After 10 seconds, a drop 3 units from the
        // foe must take five hits of 75 off it within 1.1 seconds and leave more than 8 seconds of
        // cooldown.
        Scenes.Drag(card, foe.transform.position.x, foe.transform.position.z);
        Assert.Equal(0, Count("meteorraid(Clone)"));
        EngineHost.Run(10);
        foe.transform.position = new Vector3(0, 0, 20);
        float before = foe.currenthp;
        Scenes.Drag(card, 3, 20);
        EngineHost.Run(1.1f);
        Assert.Equal(before - 5 * 75, foe.currenthp);
        Assert.True(card.cooldown > 8);
        Assert.Empty(Errors);
    }

    /// <summary>A battle led by character 6 with that special card, the computer's leader moved to (0, 20).</summary>
    static GM Special(string special, out AIScript foe)
    {
        ScanForSinglePlayer("6_common", special);
        GM gm = EnterBattle("game");
        foe = gm.enemyleader.GetComponent<AIScript>();
        foe.transform.position = new Vector3(0, 0, 20);
        EngineHost.Frame();
        return gm;
    }

    [Fact]
    public void SpecialAttacksHealTurnSlowAndFreeze()
    {
        AIScript foe;
        GM gm = Special("1_spesial", out foe);
        movechar leader = gm.allyleader.GetComponent<movechar>();
        // Card 1 heals: the leader, 50 short, is back to full hp at once.
        leader.currenthp = leader.hp - 50;
        Cast(leader);
        Assert.Equal(leader.hp, leader.currenthp);

        // Card 3 moves the foe to the player's side, in both its tag and GM's lists, and it must
        // be back with the enemy by 8.1 seconds.
        gm = Special("3_spesial", out foe);
        Cast(foe);
        Assert.Equal("ally", foe.tag);
        Assert.Contains(foe.gameObject, gm.Allies);
        EngineHost.Run(8.1f);
        Assert.Equal("enemy", foe.tag);
        Assert.Contains(foe.gameObject, gm.Enemies);

        gm = Special("4_spesial", out foe);
        // Card 4 takes the agent from 10 to 5 for about eight seconds. Casting twice checks that
        // the slow works again and that 10 is restored each time.
        NavMeshAgent agent = foe.GetComponent<NavMeshAgent>();
        for (int i = 0; i < 2; i++)
        {
            Cast(foe);
            Assert.Equal(5f, agent.speed);
            EngineHost.Run(8.1f);
            Assert.Equal(10f, agent.speed);
        }

        gm = Special("5_spesial", out foe);
        // Card 5 freezes the foe: at 7.9 seconds it is still frozen and has not moved.
        Cast(foe);
        Vector3 at = foe.transform.position;
        EngineHost.Run(7.9f);
        Assert.True(foe.frozen);
        Assert.Equal(at, foe.transform.position);
        Assert.Empty(Errors);
    }

    [Fact]
    public void SpecialsReachAFoeBehindAFallenOne()
    {
        // Each card is cast at the called friend after the leader has fallen and must still work
        // on it: damage for card 2, a side switch for card 3 and a slow for card 4.
        foreach (string special in new[] { "2_spesial", "3_spesial", "4_spesial" })
        {
            AIScript leader;
            GM gm = Special(special, out leader);
            leader.hpslider(200); // below 80%: it calls a friend
            AIScript friend = GameObject.FindGameObjectsWithTag("enemy")[1].GetComponent<AIScript>();
            friend.transform.position = new Vector3(0, 0, 20);
            leader.hpslider(5000);
            EngineHost.Run(1.6f); // the leader is gone, but still first in the foes' list
            Cast(friend);
            if (special == "2_spesial")
            {
                EngineHost.Run(1.1f);
                Assert.True(friend.currenthp < friend.hp);
            }
            else if (special == "3_spesial")
            {
                Assert.Equal("ally", friend.tag);
                EngineHost.Run(8.1f);
                Assert.Equal("enemy", friend.tag);
            }
            else
            {
                Assert.Equal(5f, friend.GetComponent<NavMeshAgent>().speed);
                EngineHost.Run(8.1f);
                Assert.Equal(10f, friend.GetComponent<NavMeshAgent>().speed);
            }
            Assert.Empty(Errors);
        }
    }

    [Fact]
    public void FrozenTornThawsAfterEightSeconds()
    {
        AIScript foe;
        Special("5_spesial", out foe);
        // Eight seconds after the cast, the foe must be thawed.
        Cast(foe);
        EngineHost.Run(8.1f);
        Assert.False(foe.frozen);
    }
}
