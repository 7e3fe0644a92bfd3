/*
 * Runs the game scene end to end under xUnit and checks saving and loading, room progression,
 * enemy and boss health, combat, levelling, ad gifts, menus, sky, music and number formatting.
 * Each test first calls StartGame, which points PlayerPrefs at one shared temp file, resets global
 * time and quit state, seeds the random generator and has Host build the scene. The test then
 * feeds Host text commands through Do and inspects components found by object name. The save file,
 * Time.timeScale, Application.platform and the game's static managers are process-wide, so the
 * tests run one at a time and rely on StartGame resetting them. Passing keepSave: true restarts
 * over the existing file, which is how a later run of the game is simulated.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.VFX;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// 每个测试都像 host 一样建好场景，用自己的存档文件，再交给它宿主的事件
public class JobTests
{
    /// <summary>
    /// Every test shares this one save file, so StartGame must wipe it unless a test means to
    /// reload what an earlier start in the same test wrote.
    /// </summary>
    static readonly string Prefs = Path.Combine(Path.GetTempPath(), "program-tests.prefs");

    /// <summary>
    /// With keepSave false the run starts from an empty save; with true the keys written earlier
    /// stay, so the rebuilt scene loads them.
    /// </summary>
    static void StartGame(bool keepSave = false)
    {
        PlayerPrefs.FilePath = Prefs; // 重新读文件，如同再运行一次
        if (!keepSave) PlayerPrefs.DeleteAll();
        // The gift and clear-save tests change the time scale, and the quit test sets the quit
        // flag; both are global and would carry into the next test without this reset.
        Time.timeScale = 1;
        Engine.Quit = false;
        // A fixed seed makes random choices, such as which stat a level-up rewards, come out the
        // same on every run.
        UnityEngine.Random.InitState(7);
        Host.StartGame();
    }

    /// <summary>
    /// Commands run in order and each finishes before the next starts, so a "wait" line advances
    /// game time for everything sent before it.
    /// </summary>
    static void Do(params string[] lines)
    {
        foreach (var line in lines) Host.Do(line);
    }

    static T Get<T>(string name)
    {
        return Engine.Find(name).GetComponent<T>();
    }

    /// <summary>
    /// activeInHierarchy is false for an object under an inactive parent even when the object's own
    /// flag is on.
    /// </summary>
    static bool Active(string name)
    {
        return Engine.Find(name).activeInHierarchy;
    }

    /// <summary>
    /// Console.Out is swapped for a buffer while run executes; the finally restores the real writer
    /// even if run throws, so later output is not lost.
    /// </summary>
    static string Output(Action run)
    {
        var console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try { run(); }
        finally { Console.SetOut(console); }
        return output.ToString();
    }

    /// <summary>
    /// Both properties read their object again on every use, so after a scene reload they return
    /// the new instances rather than the old ones.
    /// </summary>
    static PlayerManager Player => Get<PlayerManager>("Player");
    static GameManager Manager => GameManager.manager;

    [Fact]
    public void PlayTimeAndTotalsAreCountedSavedAndShown()
    {
        StartGame();
        // After 3.5 s only whole seconds are counted, giving 3, and that value is already saved;
        // RoomNum 5 becomes the furthest-room record.
        Do("set GameManager GameManager.RoomNum 5", "wait 3.5");
        Assert.Equal(3, Manager.GamingTime);
        Assert.Equal(3, PlayerPrefs.GetInt("GamingTime"));
        Assert.Equal(5, PlayerPrefs.GetInt("RoomNum_Max"));
        // The stats text shows total time as hh:mm:ss, then the gift count, the death count and
        // the furthest room, one per line.
        Assert.Equal("总游戏时长：00:00:03\n礼包次数：0\n死亡次数：0\n最远房间：5", Get<Text>("Stats").text);
    }

    [Fact]
    public void ALaterRunLoadsWhatAnEarlierOneSaved()
    {
        StartGame();
        Do("set Player PlayerManager.ATK 20", "set Player PlayerManager.ATK_R 2", "set Player PlayerManager.CT 0.1", "set Player PlayerManager.CT_R 2",
            "set Player PlayerManager.CTM 3", "set Player PlayerManager.EXP 1500", "set GameManager GameManager.RoomNum 7", "wait 1", "click ATKButton", "click CTButton", "click CTMButton",
            "send GameManager AddDeadTime", "send GameManager AddGiftTime", "send GameManager GameIsClear");
        var keys = new[] { "LV", "EXP", "EXP_Max", "LVP", "ATKP", "CTP", "CTMP", "ATK", "ATK_R", "CT", "CT_R", "CTM" };
        // The public fields are read by name through reflection and come back boxed, so expected
        // values must match their types: floats for LV, EXP and EXP_Max, ints for the point
        // counters.
        var saved = keys.Select(k => typeof(PlayerManager).GetField(k).GetValue(Player)).ToArray();
        // Worked trace: EXP 1500 from the first threshold of 200, which rises by 100 per level,
        // levels up four times (1500 − 200 − 300 − 400 − 500 = 100 left, next threshold 600). That
        // gives four points, and the three clicks spend three of them.
        Assert.Equal(new object[] { 4f, 100f, 600f, 1, 1, 1, 1 }, saved.Take(7));

        StartGame(keepSave: true);
        // One frame lets the restarted scene's load step read the save before the fields are
        // compared.
        Engine.Frame();
        Assert.Equal(saved, keys.Select(k => typeof(PlayerManager).GetField(k).GetValue(Player)));
        // The order is GamingTime, DeadTimes, GiftTimes, RoomNum_Max.
        Assert.Equal(new[] { 1, 1, 1, 7 }, new[] { Manager.GamingTime, Manager.DeadTimes, Manager.GiftTimes, Manager.RoomNum_Max });
        Assert.True(Manager.GameClear);
    }

    [Fact]
    public void WithoutASavedLevelThePlayerKeepsTheScenesValues()
    {
        StartGame();
        // Only ATK and LVP are saved here, with no LV key; the asserts expect the player to keep
        // the scene's ATK 10 and LVP 0.
        PlayerPrefs.SetFloat("ATK", 99);
        PlayerPrefs.SetInt("LVP", 9);
        StartGame(keepSave: true);
        Engine.Frame();
        Assert.Equal(10, Player.ATK);
        Assert.Equal(0, Player.LVP);
    }

    [Fact]
    public void ClearSaveDeletesTheSaveAndLoadsTheSceneAgain()
    {
        StartGame();
        Do("wait 2", "send GameManager AddDeadTime");
        // The speed is raised here so the assert after the clear shows that it goes back to 1.
        Time.timeScale = 2;
        var before = Manager;
        // Escape opens the settings menu, which holds the clear-save button.
        Do("key Escape", "click ClearSaveButton");
        // A different GameManager instance shows that the scene was loaded again.
        Assert.NotSame(before, Manager);
        Assert.Equal(1, Time.timeScale);
        Assert.False(PlayerPrefs.HasKey("GamingTime") || PlayerPrefs.HasKey("DeadTimes"));
        // After the reload, counting starts over: 1.5 s gives GamingTime 1, and the earlier death
        // is gone.
        Do("wait 1.5");
        Assert.Equal(1, Manager.GamingTime);
        Assert.Equal(0, Manager.DeadTimes);
    }

    [Fact]
    public void DeathsRaiseEnemyHealthAndAClearGameSkipsTheMusic()
    {
        StartGame();
        Do("send GameManager AddDeadTime", "send GameManager AddDeadTime", "set GameManager GameManager.RoomNum 14", "send Room1 OnTriggerEnter Player");
        Assert.Equal(2, PlayerPrefs.GetInt("DeadTimes"));
        // Worked number: health is 100 × (1.015 + 0.03 × deaths)^(RoomNum − 4), matching this case
        // and the next test. Here 2 deaths and room 14 give 100 × 1.075^10.
        Assert.Equal(100 * Mathf.Pow(1.015f + 2 * 0.03f, 10), Get<EnemyManager>("Room1Enemy").Health);
        Do("send GameManager GameIsClear");
        Assert.Equal(1, PlayerPrefs.GetInt("GameClearInt"));

        StartGame(keepSave: true);
        // A run started after the game was cleared leaves the main music off.
        Do("wait 1");
        Assert.False(Get<AudioSource>("BGM").isPlaying);
    }

    [Fact]
    public void EnteringARoomReadiesItsEnemyAndMovesTheOtherRoomAhead()
    {
        StartGame();
        Do("wait 0.1");
        foreach (var room in new[] { "Room1", "Room2" })
        {
            var rooms = Get<RoomManager>(room);
            // After setup, each room has at least one door active and at least one tower inactive.
            Assert.Contains(rooms.Doors, d => d.activeSelf);
            Assert.False(rooms.Towers.All(t => t.activeSelf));
            var enemy = Get<EnemyManager>(room + "Enemy");
            // The enemy's colour is one from its own list, and its transparent material carries
            // the same colour.
            Assert.Contains(enemy.mat.color, enemy.matColors);
            Assert.Equal(enemy.mat.color, enemy.AlphaMat.color);
        }
        int fired = 0;
        Get<RoomManager>("Room1").RoomEvent.AddListener(() => fired++);
        // Room 10 with no deaths gives 100 × 1.015^6 ≈ 109.34, which the text shows as "109" with
        // the fraction dropped.
        Do("set GameManager GameManager.RoomNum 10", "send Room1 OnTriggerEnter Player", "wait 0.1");
        Assert.Equal(1, fired);
        Assert.Equal(100 * Mathf.Pow(1.015f, 6), Get<EnemyManager>("Room1Enemy").Health);
        Assert.Equal("109", Get<Text>("Room1EnemyHealthText").text);
        Assert.Equal("idle", Get<Animator>("Room1Enemy").State);
        Assert.Equal("Room1Enemy", Get<PlayerController>("Player").NowEnemy.name);
        // Entering Room1 moves Room2 one step of 37.5 ahead along z.
        Assert.Equal(37.5f, Engine.Find("Room2").transform.position.z);

        // The rooms leapfrog: entering Room2 puts Room1 at 75, then entering Room1 puts Room2 at
        // 112.5, each move one 37.5 step past the other room.
        Do("send Room2 OnTriggerEnter Player", "send Room1 OnTriggerEnter Player", "send Room1 ResetRoom");
        Assert.Equal(75, Engine.Find("Room1").transform.position.z);
        Assert.Equal(112.5f, Engine.Find("Room2").transform.position.z);
        // ResetRoom turns every object whose name begins with Room1T or Room1D back on.
        Assert.True(Engine.Objects.Where(o => o.name.StartsWith("Room1T") || o.name.StartsWith("Room1D")).All(o => o.activeSelf));
    }

    [Fact]
    public void EnemyHealthIsKeptWithinItsBounds()
    {
        StartGame();
        Do("send Room1 OnTriggerEnter Player");
        // At the start of a run the expected health is 100, the lower bound the test name refers
        // to.
        Assert.Equal(100, Get<EnemyManager>("Room1Enemy").Health);
        Do("set GameManager GameManager.DeadTimes 20", "set GameManager GameManager.RoomNum 90", "send Room1 OnTriggerEnter Player");
        // 20 deaths and room 90 give 1.615^86, far above the upper bound, so health is held at
        // 6666666666.
        Assert.Equal(6666666666f, Get<EnemyManager>("Room1Enemy").Health);
    }

    [Fact]
    public void AtRoom97TheBossRoomComesAheadAndAfterItNothingMoves()
    {
        StartGame();
        Do("wait 0.1", "send Room1 OnTriggerEnter Player", "set GameManager GameManager.RoomNum 97", "send Room2 OnTriggerEnter Player");
        // At room 97, entering Room2 leaves Room1 in place and moves the boss room ahead instead,
        // 39 past Room2's 37.5.
        Assert.Equal(0, Engine.Find("Room1").transform.position.z);
        Assert.Equal(37.5f + 39, Engine.Find("BossRoom").transform.position.z);
        // At room 98, entering a room moves nothing.
        Do("set GameManager GameManager.RoomNum 98", "send Room1 OnTriggerEnter Player");
        Assert.Equal(37.5f, Engine.Find("Room2").transform.position.z);
        Assert.Equal(37.5f + 39, Engine.Find("BossRoom").transform.position.z);

        // After Reset with RoomNum back at 50, entering Room1 still leaves Room2 at 37.5.
        Do("set GameManager GameManager.RoomNum 50", "send Room1 Reset", "send Room1 OnTriggerEnter Player");
        Assert.Equal(37.5f, Engine.Find("Room2").transform.position.z);
    }

    [Fact]
    public void AColliderNotTaggedPlayerDoesNothing()
    {
        StartGame();
        int fired = 0;
        Get<RoomManager>("Room1").RoomEvent.AddListener(() => fired++);
        // Each trigger receives another room's collider instead of the player's. The boss health
        // of 5 staying put shows the boss room did not run the reset it does for the player.
        Do("set Boss BossManager.Health 5", "send Room1 OnTriggerEnter Room2", "send Room2 OnTriggerEnter Room1", "send BossRoom OnTriggerEnter Room1");
        Assert.Equal(0, fired);
        Assert.Null(Get<PlayerController>("Player").NowEnemy);
        Assert.Equal(0, Engine.Find("Room1").transform.position.z);
        Assert.Equal(5, Get<BossManager>("Boss").Health);
    }

    [Fact]
    public void AttacksHitTheEnemyOrTheBossNormallyOrCritically()
    {
        StartGame();
        // CT 0 rules out a critical hit, so the hit deals the plain attack of 10: health goes from
        // 100 to 90 and the bar to 0.9.
        Do("set Player PlayerManager.CT 0", "send Room1 OnTriggerEnter Player", "wait 0.1", "send Player AttackAnimEvent", "wait 0.2");
        Assert.Equal(90, Get<EnemyManager>("Room1Enemy").Health);
        Assert.Equal(0.9f, Get<Image>("Room1EnemyHealthBar").fillAmount);
        Assert.Equal("GetHit", Get<Animator>("Room1Enemy").Trigger);
        // A normal hit shows the first effect and leaves the second hidden.
        Assert.True(Get<SpriteRenderer>("AttackFX1").color.a > 0);
        Assert.Equal(0, Get<SpriteRenderer>("AttackFX2").color.a);

        // CT 1 makes every hit critical: 10 × a multiplier of 2 is 20, so health goes from 90 to
        // 70. The camera shakes and is back at (0, 5, −10) within half a second.
        Do("set Player PlayerManager.CT 1", "wait 0.1", "send Player AttackAnimEvent", "wait 0.1");
        Assert.Equal(70, Get<EnemyManager>("Room1Enemy").Health);
        Assert.True(Get<SpriteRenderer>("AttackFX2").color.a > 0);
        Assert.NotEqual(new Vector3(0, 5, -10), Engine.Find("MainCamera").transform.position);
        Do("wait 0.5");
        Assert.Equal(new Vector3(0, 5, -10), Engine.Find("MainCamera").transform.position);

        // Hits larger than the remaining 5 health leave the boss and the enemy at 0, not below.
        Do("send BossRoom OnTriggerEnter Player", "set Boss BossManager.Health 5", "send Player AttackAnimEvent");
        Assert.Equal(0, Get<BossManager>("Boss").Health);
        Do("send Room1 OnTriggerEnter Player", "set Room1Enemy EnemyManager.Health 5", "send Player AttackAnimEvent");
        Assert.Equal(0, Get<EnemyManager>("Room1Enemy").Health);
    }

    [Fact]
    public void EnoughExperienceLevelsUpWithOneRandomReward()
    {
        StartGame();
        // Worked trace: EXP 250 passes the first threshold of 200, giving LV 1 with 50 carried
        // over and a next threshold of 300.
        Do("set Player PlayerManager.EXP 250", "wait 0.1");
        Assert.Equal(new[] { 1f, 50f, 300f }, new[] { Player.LV, Player.EXP, Player.EXP_Max });
        Assert.Equal(1, Player.LVP);
        Assert.True(Get<VisualEffect>("Player").isPlaying && Get<AudioSource>("LVLUPSound").isPlaying);
        // The reward amounts are ATK +1, CT +0.015, CTM +3, ATK_R +0.01 and CT_R +0.01, and
        // exactly one of them is applied.
        float[] before = { 10, 0.05f, 2, 1, 1 }, after = { 11, 0.065f, 5, 1.01f, 1.01f }, now = { Player.ATK, Player.CT, Player.CTM, Player.ATK_R, Player.CT_R };
        var changed = now.Select((v, i) => v != before[i]).ToArray();
        Assert.Single(changed, c => c);
        // The value is compared to 4 decimals because float sums such as 0.05 + 0.015 need not be
        // exact.
        Assert.Equal(after[Array.IndexOf(changed, true)], now[Array.IndexOf(changed, true)], 4);
        // The reward icon that is shown matches the one stat that changed, in the same order.
        Assert.Equal(changed, new[] { "ATK", "CT", "CTM", "ATKR", "CTR" }.Select(r => Active("LVLUPReward" + r)));
        Assert.Equal(1, PlayerPrefs.GetFloat("LV"));
        // The reward display stays up until about 5 s after the level-up, then hides.
        Do("wait 4.8");
        Assert.True(Active("LVLUPRewardShow"));
        Do("wait 0.2");
        Assert.False(Active("LVLUPRewardShow"));
    }

    [Fact]
    public void LevelsAndPointsStopAtTheirCaps()
    {
        StartGame();
        // At LV 30 one more level gives 31, while EXP_Max stays at its cap of 2000 and LVP does
        // not rise past 100.
        Do("set Player PlayerManager.LV 30", "set Player PlayerManager.LVP 100", "set Player PlayerManager.EXP 2000", "wait 0.1");
        Assert.Equal(new[] { 31f, 2000f }, new[] { Player.LV, Player.EXP_Max });
        Assert.Equal(100, Player.LVP);
        // LV 100 is the top level: 5000 EXP does not raise it.
        Do("set Player PlayerManager.LV 100", "set Player PlayerManager.EXP 5000", "wait 0.1");
        Assert.Equal(100, Player.LV);
    }

    [Fact]
    public void LevelPointsRaiseTheTotalsAndComeBackOnReset()
    {
        StartGame();
        Do("set Player PlayerManager.LVP 3", "click ATKButton", "click CTButton", "click CTMButton", "wait 0.1");
        Assert.Equal(new[] { 0, 1, 1, 1 }, new[] { Player.LVP, Player.ATKP, Player.CTP, Player.CTMP });
        // CriticalDamage_total is Attack_total × CriticalMulti_total, here 12 × 12 = 144.
        Assert.Equal(new[] { 12f, 12f, 144f }, new[] { Player.Attack_total, Player.CriticalMulti_total, Player.CriticalDamage_total });
        // One CT point lifts the base of 0.05 to 0.125; the value is compared to 5 decimals.
        Assert.Equal(0.125, Player.Critical_total, 5);
        Assert.Equal(1, PlayerPrefs.GetInt("CTP"));
        // Reset returns every spent point to LVP and saves it, and Attack_total falls back to the
        // base of 10.
        Do("click ResetLVPButton", "wait 0.1");
        Assert.Equal(new[] { 3, 0, 0, 0 }, new[] { Player.LVP, Player.ATKP, Player.CTP, Player.CTMP });
        Assert.Equal(3, PlayerPrefs.GetInt("LVP"));
        Assert.Equal(10, Player.Attack_total);
    }

    [Fact]
    public void LevelPointsStopAtTheCapsAndWhenNoneAreLeft()
    {
        StartGame();
        // ATKP 60 and CTP 20 are at their caps, so the clicks spend nothing and LVP stays 5.
        Do("set Player PlayerManager.LVP 5", "set Player PlayerManager.ATKP 60", "set Player PlayerManager.CTP 20", "click ATKButton", "click CTButton");
        Assert.Equal(new[] { 5, 60, 20 }, new[] { Player.LVP, Player.ATKP, Player.CTP });
        // With no points left, the clicks change nothing.
        Do("set Player PlayerManager.LVP 0", "set Player PlayerManager.ATKP 0", "set Player PlayerManager.CTP 0", "click ATKButton", "click CTButton", "click CTMButton");
        Assert.Equal(new[] { 0, 0, 0, 0 }, new[] { Player.LVP, Player.ATKP, Player.CTP, Player.CTMP });
    }

    [Fact]
    public void WatchingTheAdAfterTheCountdownGivesAGiftOnce()
    {
        StartGame();
        // The gift countdown is 180 s: at 179.5 s, "1s" remains and the button is still locked.
        Do("wait 179.5");
        Assert.Equal("1s", Get<Text>("GiftCDText").text);
        Assert.False(Active("AdsImage") || Get<Button>("GiftButton").interactable);
        Do("wait 1", "click GiftButton");
        Assert.True(Active("GiftRewardShow"));
        // The gift doubles the game speed and sets the player's run animation to sprint.
        Assert.Equal(2, Time.timeScale);
        Assert.Equal(1, Get<Animator>("Player").Floats["RunSprint"]);
        Assert.Equal(1, PlayerPrefs.GetInt("GiftTimes"));
        // The countdown starts again at 180 s.
        Assert.Equal("180s", Get<Text>("GiftCDText").text);
        Assert.False(Active("AdsImage"));

        Do("send Gift ShowAd"); // 同一倒计时里广告又一次播完，再按一次时广告还没载入
        // The repeated completion grants nothing more within the same countdown.
        Assert.Equal(1, Manager.GiftTimes);
        Assert.Equal(2, Time.timeScale);
        // The not-ready error goes to the console, and the speed stays doubled.
        Assert.Contains("NOT_READY", Output(() => Do("send Gift ShowAd")));
        Assert.Equal(2, Time.timeScale);
        // SetGameTimeSpeedDown ends the boost and the sprint.
        Do("send GameManager SetGameTimeSpeedDown");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(0, Get<Animator>("Player").Floats["RunSprint"]);
    }

    [Fact]
    public void AdsStartWithThePlatformsGameId()
    {
        // The default LinuxPlayer platform starts ads with the Android game id.
        Assert.Contains("InitializeAds:1234567", Output(() => StartGame()));
        // Switching the platform and reloading scene 0 starts ads with the iOS id; the finally
        // puts the global platform back.
        Application.platform = RuntimePlatform.IPhonePlayer;
        try
        {
            var log = Output(() => Engine.LoadScene(0));
            Assert.Contains("InitializeAds:7654321", log);
            Assert.Contains("initialization complete", log);
        }
        finally { Application.platform = RuntimePlatform.LinuxPlayer; }
        // The private Android id field on the Ads object is overwritten by reflection, then
        // InitializeAds is run again and its failure message is expected.
        typeof(AdsInitializer).GetField("_androidGameId", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(Get<AdsInitializer>("Ads"), "");
        Assert.Contains("Initialization Failed", Output(() => Do("send Ads InitializeAds")));
    }

    [Fact]
    public void EnteringTheBossRoomSwitchesToTheBossMusic()
    {
        StartGame();
        Do("wait 2", "set Boss BossManager.Health 5", "send BossRoom OnTriggerEnter Player");
        // Entering with the player resets the boss to full health, 10e9 = 1e10, overriding the 5
        // set just before, and makes the boss the current target.
        Assert.Equal(10e9f, Get<BossManager>("Boss").Health);
        Assert.Equal("Boss", Get<PlayerController>("Player").NowEnemy.name);
        Do("wait 0.5");
        // Half a second in, the main music has faded to 0 and stopped, and the boss music has not
        // started yet.
        Assert.Equal(0, Get<AudioSource>("BGM").volume);
        Assert.False(Get<AudioSource>("BGM").isPlaying || Get<AudioSource>("BossBGM").isPlaying);
        Do("wait 1.1");
        // Both boss tracks then start together and fade up to 0.5 and 0.9.
        Assert.True(Get<AudioSource>("BossBGM").isPlaying && Get<AudioSource>("BossBGM2").isPlaying);
        Do("wait 1.1");
        Assert.Equal(new[] { 0.5f, 0.9f }, new[] { Get<AudioSource>("BossBGM").volume, Get<AudioSource>("BossBGM2").volume });
    }

    [Fact]
    public void TheBossShowsItsHealthAndPlaysItsAttack()
    {
        StartGame();
        Do("wait 0.1");
        Assert.Equal("9999999999", Get<Text>("BossHealthText").text);
        Do("set Boss BossManager.Health 5E+09", "send Boss PlaySwordVFX", "wait 0.1");
        Assert.Equal("5000000000", Get<Text>("BossHealthText").text);
        // Health of 5e9 out of 1e10 gives a half-filled bar.
        Assert.Equal(0.5f, Get<Image>("BossHealthBar").fillAmount);
        Assert.True(Get<VisualEffect>("SwordVFX").isPlaying);
        Do("send Boss StopSwordVFX", "send Boss ScreenBreak");
        Assert.False(Get<VisualEffect>("SwordVFX").isPlaying);
        Assert.Equal("UpBroke", Get<Animator>("Screen").Trigger);

        Get<AudioSource>("BossBGM").Play();
        // BossAttackFXFade timeline: by 0.2 s the boss music has stopped, the effect is fully
        // visible and its sounds play. By 2.1 s the third attack and death sounds play and the
        // effect is gone. The white screen is opaque at 3.1 s and clear again at 3.5 s.
        Do("send Boss BossAttackFXFade", "wait 0.2");
        Assert.False(Get<AudioSource>("BossBGM").isPlaying);
        Assert.Equal(1, Get<SpriteRenderer>("BossAttackFX").color.a);
        Assert.True(Get<AudioSource>("Boss").isPlaying && Get<AudioSource>("BossAttackFX").isPlaying);
        Do("wait 1.9");
        Assert.True(Get<AudioSource>("BossAttackSE3").isPlaying && Get<AudioSource>("DeadSE3").isPlaying);
        Assert.Equal(0, Get<SpriteRenderer>("BossAttackFX").color.a);
        Do("wait 1");
        Assert.Equal(1, Get<Image>("WhiteScreen").color.a);
        Do("wait 0.4");
        Assert.Equal(0, Get<Image>("WhiteScreen").color.a);

        // Once the game is clear, the screen break uses the other trigger.
        Do("send GameManager GameIsClear", "send Boss ScreenBreak");
        Assert.Equal("DownBroke", Get<Animator>("Screen").Trigger);
    }

    [Fact]
    public void NumbersAreWrittenPlainOrShort()
    {
        StartGame();
        var counter = NumberCount.counter;
        // A scientific-notation string is expanded to plain digits, and a plain decimal string is
        // left as it is.
        Assert.Equal("456750000000", counter.ChangeFloatToNormalByDecimal("4.5675E+11"));
        Assert.Equal("123.5", counter.ChangeFloatToNormalByDecimal("123.5"));
        // The float is printed without thousands separators and with its fraction dropped.
        Assert.Equal("1234567", counter.ChangeFloatToNormalByRemoveComma(1234567.75f));
        // The short form divides by a power of 1000 and keeps the given number of decimals:
        // 1234567 gives 1.23m, 123456 with 0 decimals gives 123k, about 1.126e15 gives 1.1aa, and
        // values under 1000 get no suffix.
        Assert.Equal("1.23m", counter.UseEnCount(1234567, 2));
        Assert.Equal("123k", counter.UseEnCount(123456, 0));
        Assert.Equal("1.1aa", counter.UseEnCount(1125899906842624f, 1));
        Assert.Equal("999", counter.UseEnCount(999, 1));
    }

    [Fact]
    public void TheSavedLanguageIsChosenAndAChoiceIsSaved()
    {
        StartGame();
        PlayerPrefs.SetInt("Language", 2);
        StartGame(keepSave: true);
        Do("wait 0.1");
        // Dropdown index 0 is Chinese_Simplified, 1 is Chinese_Traditional and 2 is English; each
        // change also saves the index.
        Assert.Equal("English", Get<Lean.Localization.LeanLocalization>("Language").CurrentLanguage);
        Do("set Language Dropdown.value 1");
        Assert.Equal("Chinese_Traditional", Get<Lean.Localization.LeanLocalization>("Language").CurrentLanguage);
        Assert.Equal(1, PlayerPrefs.GetInt("Language"));
        Do("set Language Dropdown.value 0");
        Assert.Equal("Chinese_Simplified", Get<Lean.Localization.LeanLocalization>("Language").CurrentLanguage);
        Assert.Equal(0, PlayerPrefs.GetInt("Language"));
    }

    [Fact]
    public void EscapeStepsThroughTheSettingsMenuAndQuitQuits()
    {
        StartGame();
        var panels = new[] { "SettingButton", "SettingPanel", "HelpPanel", "QuitPanel" };
        // Escape moves from the settings button to settings, from settings to the quit panel, from
        // quit back to settings, and from help back to settings.
        Do("key Escape");
        Assert.Equal(new[] { false, true, false, false }, panels.Select(Active));
        Do("key Escape");
        Assert.Equal(new[] { false, false, false, true }, panels.Select(Active));
        Do("key Escape");
        Assert.Equal(new[] { false, true, false, false }, panels.Select(Active));
        Do("click HelpButton");
        Assert.Equal(new[] { false, false, true, false }, panels.Select(Active));
        Do("key Escape");
        Assert.Equal(new[] { false, true, false, false }, panels.Select(Active));
        // Escape from settings reaches the quit panel, whose button sets Engine.Quit.
        Do("key Escape", "click QuitButton");
        Assert.True(Engine.Quit);
    }

    /// <summary>
    /// The order matches the part index: 0 day, 1 evening, 2 night.
    /// </summary>
    static readonly string[] Skies = { "DaySky", "EveningSky", "NightSky" };

    /// <summary>
    /// Only that part's sky sprite may be fully opaque, and both lights must carry its colour;
    /// colours are compared as strings.
    /// </summary>
    static void AssertSky(int part)
    {
        var sky = Get<SkyController>("Sky");
        var color = new[] { sky.DayColor, sky.EveningColor, sky.NightColor }[part].ToString();
        Assert.Equal(Skies.Select((s, i) => i == part ? 1f : 0f), Skies.Select(s => Get<SpriteRenderer>(s).color.a));
        Assert.Equal(new[] { color, color }, new[] { sky.Light1.color.ToString(), sky.Light2.color.ToString() });
    }

    [Theory]
    [InlineData(12, 0)]
    [InlineData(18, 1)]
    [InlineData(2, 2)]
    public void TheSkyAtStartShowsThePartOfTheDay(int hour, int part)
    {
        StartGame();
        // Setting NowHour before the first frame lets startup pick the sky for that hour with no
        // fade: 12 gives day, 18 evening and 2 night.
        TimeAndDateManager.manager.NowHour = hour;
        Engine.Frame();
        AssertSky(part);
    }

    [Fact]
    public void TheSkyFadesWhenTheHourPassesIntoAnotherPart()
    {
        StartGame();
        // These are the same hour bands as the game's parts: 6–16 day, 17–20 evening, any other
        // hour night.
        int now = DateTime.Now.Hour, part = now >= 6 && now <= 16 ? 0 : now >= 17 && now <= 20 ? 1 : 2;
        // The hour is set into a different part, so the next update reads the real clock, sees the
        // part change and fades toward the current part.
        TimeAndDateManager.manager.NowHour = new[] { 18, 2, 12 }[part];
        Do("wait 0.5");
        Assert.Equal(now, TimeAndDateManager.manager.NowHour);
        // Halfway through the fade the current sky is partly visible; after about 1.1 s it is
        // fully in.
        Assert.InRange(Get<SpriteRenderer>(Skies[part]).color.a, 0.3f, 0.7f);
        Do("wait 0.6");
        AssertSky(part);
    }

    [Fact]
    public void TheMusicFadesInPlaysThroughAndGoesOnToTheNextTrack()
    {
        StartGame();
        var bgm = Get<AudioSource>("BGM");
        var tracks = Get<SoundManager>("BGM").BGMS;
        // The music fades in to 0.6 within about a second.
        Do("wait 1.1");
        var first = Array.IndexOf(tracks, bgm.clip);
        Assert.True(bgm.isPlaying);
        Assert.Equal(0.6f, bgm.volume);
        // Waiting the clip's length plus a margin moves on to the next track, wrapping from the
        // last track to the first.
        Do("wait " + (tracks[first].length + 0.1f));
        Assert.Same(tracks[(first + 1) % tracks.Length], bgm.clip);
        Assert.True(bgm.isPlaying);

        Do("send BGM SetBGMStop");
        Assert.False(bgm.isPlaying);
        // The volume commands are stored as mixer values under the keys BGM and SE, and the
        // game-end track plays at volume 1.
        Do("send BGM SetBGMPlay", "send BGM SetGameEndBGMPlay", "send BGM SetBGMVolume -10", "send BGM SetSEVolume -20", "wait 1.1");
        Assert.True(bgm.isPlaying);
        Assert.Equal(1, Get<AudioSource>("GameEndBGM").volume);
        Assert.Equal(new[] { -10f, -20f }, new[] { "BGM", "SE" }.Select(k => Get<SoundManager>("BGM").audioMixer.Floats[k]));
    }

    [Fact]
    public void TheLinkButtonsOpenTheirLists()
    {
        StartGame();
        // Each link button prints the address it opens, so the console output is checked for each
        // list path.
        var log = Output(() => Do("click FXLinkButton", "click CharacterLinkButton", "click FreeLinkButton"));
        Assert.Contains("lists/allseriesvideogamefxfrombranerix-22686", log);
        Assert.Contains("lists/all-series-3d-model-of-character-103889", log);
        Assert.Contains("lists/list-93551", log);
    }
}
