/*
 * Tests for a Unity car-bumping round, driven through a test host: Game.Load opens a map, Game.Do
 * runs scripted steps such as "wait", "key", "hold", "click" and "drag", and Game.Output and
 * Host.Screen expose the logged sounds and drawn models that many assertions read. The Round
 * helpers put a round into a known state before each check. Play loads a map and waits out the
 * countdown, Alone freezes the other cars, Place sets a car's position, Clock writes the round
 * timer by reflection, and Until steps frames. The test classes then check round flow, driving,
 * scoring, AI targeting, pickups, the overlay, audio, press controls and the rules beneath them,
 * each starting from a fresh load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>A map's round, played from the start as the program loads it.</summary>
static class Round
{
    /// <summary>Loads the map and waits past the countdown; pickups off unless asked for.</summary>
    public static CarBase[] Play(string map = "level_1", bool pickups = false, bool touch = false, int seed = 1)
    {
        // The map is loaded before the seed is set, so random draws made while the waited frames
        // run follow the seed, which keeps AI choices repeatable between runs.
        Game.Load(map, touch);
        UnityEngine.Random.InitState(seed);
        // The spawner is switched off before any frame runs, so no pickup can appear during the
        // countdown or get in the way of a test that places its own.
        Game.Find<PickupSpawnController>().enabled = pickups;
        // Six seconds clears the countdown. The first round test shows play has not begun after
        // four seconds and has begun after six.
        Game.Do("wait 6");
        // If the round has not started, the calling test fails here rather than on some later,
        // less clear assertion.
        Assert.True(GameController.Current.Playing);
        return GameController.Current.Cars;
    }

    /// <summary>Freezes every car but the kept ones, far off the arena.</summary>
    public static void Alone(params CarBase[] keep)
    {
        CarBase[] cars = GameController.Current.Cars;
        for (int i = 0; i < cars.Length; i++)
        {
            // Contains compares against the params array, so a call with no arguments freezes
            // every car.
            if (!keep.Contains(cars[i]))
            {
                cars[i].KillCarLogic();
                // Each frozen car gets its own spot 10 apart along z, so they never overlap. For
                // example, car index 3 goes to (100, 0, 130).
                cars[i].transform.position = new Vector3(100, 0, 100 + 10 * i);
            }
        }
    }

    /// <summary>Puts a car at rest at a spot, heading in degrees (0 is +z, 90 is +x).</summary>
    public static void Place(CarBase car, float x, float z, float heading)
    {
        // Height is forced to 0 and the rotation is about y only, so a car tipped or lifted by an
        // earlier step is set flat on the ground.
        car.transform.position = new Vector3(x, 0, z);
        car.transform.rotation = Quaternion.Euler(0, heading, 0);
        // Velocities are cleared so that motion from before the move does not carry into the new
        // spot.
        Body(car).velocity = Vector3.zero;
        Body(car).angularVelocity = Vector3.zero;
    }

    public static Rigidbody Body(Component c)
    {
        return c.GetComponent<Rigidbody>();
    }

    /// <summary>Sets the round's clock (seconds played).</summary>
    public static void Clock(float played)
    {
        // Writing the private "timer" field sets how long the round has run. The clock rule test
        // shows TimeLeft is 90 minus this value, so 30.4 leaves 59.6.
        Build.Set(GameController.Current, "timer", played);
    }

    /// <summary>Runs frames until the condition holds, at most the given seconds.</summary>
    public static bool Until(Func<bool> done, float seconds)
    {
        // A second counts as 60 frames, so a limit of 1 allows at most 60 frames. The condition is
        // checked before each frame, so one that already holds runs no frame at all.
        for (int i = 0; i < seconds * 60 && !done(); i++)
        {
            Host.Frame();
        }
        // The condition is read once more, so the result reflects the state after the last frame,
        // not a value cached in the loop.
        return done();
    }

    /// <summary>Calls a private method, one of a base class too.</summary>
    public static object Call(object target, string method, params object[] args)
    {
        // The walk starts at the runtime type and climbs base types. DeclaredOnly limits each
        // lookup to its own level, so the most derived declaration wins. If no level declares the
        // name, t becomes null past object and the next GetMethod throws NullReferenceException.
        for (Type t = target.GetType(); ; t = t.BaseType)
        {
            MethodInfo m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (m != null)
            {
                // Invoke returns null for a void method, and otherwise the result boxed as object.
                return m.Invoke(target, args);
            }
        }
    }

    /// <summary>A field's object, found even while inactive.</summary>
    public static GameObject Part(object owner, string field)
    {
        // Reading the component's own field finds the object even while it is inactive, which
        // GameObject.Find cannot do.
        object value = Game.Get<object>(owner, field);
        // A field holding a GameObject is returned as is. Any other value is cast to Component, so
        // a field of another type throws InvalidCastException, and a null field throws.
        return value as GameObject ?? ((Component)value).gameObject;
    }

    public static T Label<T>(string name) where T : Component
    {
        // GameObject.Find sees only active objects, so an inactive or missing name makes
        // GetComponent throw on null.
        return GameObject.Find(name).GetComponent<T>();
    }

    public static Spar[] Spars(CarBase owner)
    {
        // FindObjectsOfType skips inactive objects, so crystals returned to the pool are not
        // counted. Only crystals whose Owner is this car are kept.
        return UnityEngine.Object.FindObjectsOfType<Spar>().Where(s => s.Owner == owner).ToArray();
    }

    public static GameObject Active(string name)
    {
        // Returns null both for a hidden object and a missing one. Tests use this null to check
        // that a label or effect is hidden.
        return GameObject.Find(name);
    }

    public static T Prefab<T>() where T : PickupBase
    {
        // Reads the spawner's private prefab list and takes the first entry of the asked type.
        // First throws if there is none.
        return Game.Get<PickupBase[]>(Game.Find<PickupSpawnController>(), "pickup_prefabs").OfType<T>().First();
    }

    public static string Scene
    {
        // Tests poll this name with Until to follow the load path from one scene to the next.
        get { return SceneManager.GetActiveScene().name; }
    }
}

/// <summary>Records the collisions its car enters.</summary>
class HitLog : MonoBehaviour
{
    /// <summary>
    /// Collisions are kept in arrival order, so hits[0] is the car's first contact after the log
    /// was attached.
    /// </summary>
    public List<Collision> hits = new List<Collision>();

    void OnCollisionEnter(Collision c)
    {
        hits.Add(c);
    }
}

/// <summary>Jobs 8 to 12 and 19: the round, driving, hits, AI cars, pickups and the pool.</summary>
public class RoundTests
{
    /// <summary>
    /// The test loads level_1 and waits one second, which is still inside the countdown. The order
    /// checked here is that slot i gives car i on spawn i, with the two players first and the two
    /// AI cars after.
    /// </summary>
    [Fact]
    public void RoundPutsTheSlotsCarsOnTheSpawnsHoldsThemForTheCountdownAndStopsThemAtZero()
    {
        Game.Load("level_1");
        Game.Do("wait 1");
        CarBase[] cars = GameController.Current.Cars;
        List<GamePlayerDefine> slots = DataCenter.Current.playersList;
        SpawnPoint[] spawns = UnityEngine.Object.FindObjectsOfType<SpawnPoint>();
        Assert.Equal(4, cars.Length);
        string[] names = { "CarPlayer0(Clone)", "CarPlayer1(Clone)", "CarAI2(Clone)", "CarAI3(Clone)" };
        for (int i = 0; i < 4; i++)
        {
            Assert.Equal(names[i], cars[i].name);
            // The tuple comparison checks driver, colour and name from the slot together, and a
            // failure reports all three at once.
            Assert.Equal((slots[i].PlayerDriver, slots[i].PlayerColor, slots[i].playerName), (cars[i].Driver, cars[i].Color, cars[i].PlayerName));
            Assert.True(Vector3.Distance(spawns[i].transform.position, cars[i].transform.position) < 0.5f);
            // During the countdown every car is kinematic and its script is disabled.
            Assert.True(Round.Body(cars[i]).isKinematic && !cars[i].enabled);
        }
        // Car 2 is an AI car. Its position must not change after three more seconds (four in all),
        // which shows the countdown holds even AI cars still.
        Vector3 held = cars[2].transform.position;
        Game.Do("wait 3");
        Assert.Equal(held, cars[2].transform.position);
        Assert.False(GameController.Current.Playing);

        // At six seconds the round is playing. One second later the AI car has moved, and every
        // car is active and under physics.
        Game.Do("wait 2");
        Assert.True(GameController.Current.Playing);
        Game.Do("wait 1");
        Assert.NotEqual(held, cars[2].transform.position);
        Assert.True(cars.All(c => c.enabled && !Round.Body(c).isKinematic));

        // Setting the timer to 89.9 leaves 0.1 s. After half a second the time left stays clamped
        // at 0, the cars are frozen again and the results menu is open.
        Round.Clock(89.9f);
        Game.Do("wait 0.5");
        Assert.Equal(0, GameController.Current.TimeLeft);
        Assert.True(cars.All(c => Round.Body(c).isKinematic && !c.enabled));
        Assert.True(Game.Find<UIMenuOver>().Opened);
    }

    [Fact]
    public void CarsSlideOnlyOnTheSlipperyMap()
    {
        // level_4 is the slippery map, where cars hold a very long hitTimer (the rule test shows
        // 999999). On level_1 the timer stays below 1.
        Game.Load("level_4");
        Assert.All(GameController.Current.Cars, c => Assert.True(Game.Get<float>(c, "hitTimer") > 1000));
        Game.Load("level_1");
        Assert.All(GameController.Current.Cars, c => Assert.True(Game.Get<float>(c, "hitTimer") < 1));
    }

    [Fact]
    public void TurnKeysTurnTheCarAndRushSpendsACellToBoostThenPowerRefills()
    {
        // The car is placed facing +z with the other cars frozen, so only the keys act on it.
        CarBase car = Round.Play()[0];
        Round.Alone(car);
        Round.Place(car, 0, -5, 0);
        Game.Do("hold A", "wait 0.3");
        // Holding A spins the car at -2.8 rad/s about y. The angle goes negative, which Unity
        // reports wrapped below 360. For example, about -48 degrees after 0.3 s reads as about
        // 312.
        Assert.Equal(-2.8f, Round.Body(car).angularVelocity.y, 2);
        Assert.True(car.transform.eulerAngles.y > 300);
        // Host.Screen lists drawn models. The car's model line must end with its current heading
        // rounded to whole degrees.
        Assert.Contains(Host.Screen(), l => l.StartsWith("model CarPlayer0(Clone)/model (") && l.EndsWith(" heading " + car.transform.eulerAngles.y.ToString("F0")));
        Game.Do("release A", "hold D", "wait 0.6");
        // Holding D for 0.6 s at +2.8 rad/s turns about 96 degrees right. From about 312 degrees
        // that lands about 48, inside 5 to 60.
        Assert.Equal(2.8f, Round.Body(car).angularVelocity.y, 2);
        Assert.InRange(car.transform.eulerAngles.y, 5, 60);
        Game.Do("release D");

        Round.Place(car, -6, 0, 90);
        // Two cells are given so that one tap of W can start a boost.
        car.Power = 2;
        Game.Do("key W", "wait 0.02");
        Assert.True(car.Rushing);
        // After one 0.02 s step the car is boosting at 22 to 25.1 units per second, and one whole
        // cell has been spent, leaving 1.
        Assert.InRange(Round.Body(car).velocity.magnitude, 22, 25.1f);
        Assert.Equal(1, car.Power, 1);
        float power = car.Power;
        Game.Do("wait 0.2");
        // Power refills by 0.1 in 0.2 s, which is 0.5 per second.
        Assert.Equal(power + 0.1f, car.Power, 3);
    }

    [Fact]
    public void BoostedHeadIntoABodyScoresThrowsCrystalsShakesSparksAndSounds()
    {
        CarBase[] cars = Round.Play();
        CarBase scorer = cars[0], other = cars[1];
        Round.Alone(scorer, other);
        // The scorer starts 6 units to the left facing +x, and the other car sits across its path
        // facing +z. The scorer's front therefore meets the other car's side.
        Round.Place(scorer, -6, 0, 90);
        Round.Place(other, 0, 0.1f, 0);
        other.enabled = false; // a still car: its logic off, its body free
        HitLog log = scorer.gameObject.AddComponent<HitLog>();
        // The camera shaker's rest position is stored so the shake after the hit can be seen as a
        // change from it.
        Transform camera = Game.Find<XSimpleShaker>().transform;
        Vector3 rest = camera.localPosition;
        scorer.Power = 3;

        Game.Do("key W");
        // This allows at most 60 frames for the first contact.
        Assert.True(Round.Until(() => log.hits.Count > 0, 1));
        Collision hit = log.hits[0];
        // The hit must be the scorer's "car_head" collider meeting the other car's "car_body"
        // collider.
        Assert.Equal(("car_head", "car_body"), (hit.contacts[0].thisCollider.tag, hit.collider.tag));
        // The score is the collision impulse times 100, rounded up, so an impulse of 12.345 gives
        // 1235. mag is that score over 2000, about 0.62.
        int score = Mathf.CeilToInt(hit.impulse.magnitude * 100);
        float mag = score / 2000f;
        Assert.Equal(score, scorer.Score);
        Assert.Equal(0, other.Score);
        Spar[] spars = Round.Spars(scorer);
        // (score + 499) / 500 is integer ceiling division. 1235 gives 3 crystals, and together
        // they carry exactly the score.
        Assert.Equal((score + 499) / 500, spars.Length);
        Assert.Equal(score, spars.Sum(s => s.Score));
        GameObject sparks = Round.Active("FxHit");
        // The spark scale is 0.3 + mag * 0.7. For mag 0.6175 that is about 0.732.
        Assert.Equal(0.3f + mag * 0.7f, sparks.transform.localScale.x, 3);
        // The score sound's volume is mag printed with up to three decimals in the invariant
        // culture, so the check does not depend on the machine's locale.
        Assert.Contains("sound snd_hitScore " + mag.ToString("0.###", System.Globalization.CultureInfo.InvariantCulture), Game.Output);
        // Both cars have lost grip after the hit, not only the one that was struck.
        Assert.True(Game.Get<float>(scorer, "hitTimer") > 0 && Game.Get<float>(other, "hitTimer") > 0);

        Game.Do("wait 0.05");
        Assert.NotEqual(rest, camera.localPosition);
        Round.Alone(scorer); // the crystals chase the driving scorer
        // After six seconds every crystal is inactive. The next grab of "Spar" from the pool hands
        // back one of those same objects, which shows they were returned to the pool.
        Game.Do("wait 6");
        Assert.All(spars, s => Assert.False(s.gameObject.activeSelf));
        Assert.Contains(XGameObjectPool.Current.GrabFromPool("Spar"), spars.Select(s => s.gameObject));
        Assert.Null(Round.Active("FxHit"));
    }

    [Fact]
    public void BoostIntoAWallOnlySoundsAndScoresNothing()
    {
        // The other cars are moved far away, so the only thing the boosting car can strike is the
        // arena's edge within the second.
        CarBase car = Round.Play()[0];
        Round.Alone(car);
        Round.Place(car, 0, 0, 90);
        car.Power = 3;
        Game.Do("key W", "wait 1");
        Assert.Equal(0, car.Score);
        Assert.False(car.Rushing);
        // A wall hit gives only the plain hit sound at volume 0.5. There is no score sound, no
        // score and no crystals, and the boost has ended.
        Assert.Contains("sound snd_hitNormal 0.5", Game.Output);
        Assert.DoesNotContain("snd_hitScore", Game.Output);
        Assert.Empty(Round.Spars(car));
    }

    [Fact]
    public void BoostIntoAStillCarLaunchesItToTheMirroredSpotAndScoresMore()
    {
        CarBase[] cars = Round.Play();
        CarBase scorer = cars[0], target = cars[1];
        Round.Alone(scorer, target);
        Round.Place(scorer, -1, 0, 90);
        Round.Place(target, 5, 0.1f, 0);
        // The scorer is stopped right after its first contact, so no later contact adds to the
        // score being checked.
        target.KillCarLogic(); // a still, unmovable car takes the whole blow
        HitLog log = scorer.gameObject.AddComponent<HitLog>();
        scorer.Power = 3;

        Game.Do("key W");
        Assert.True(Round.Until(() => log.hits.Count > 0, 1));
        scorer.KillCarLogic();
        int hit = Mathf.CeilToInt(log.hits[0].impulse.magnitude * 100);
        // The score must fall between 1.5 and 2 times the impulse score, plus 1000. For a hit of
        // 800 that is 2200 to 2600.
        Assert.InRange(scorer.Score, hit * 1.5f + 1000, hit * 2 + 1000);
        // The flying sound's id includes the target's driver index, and it plays at volume 3.
        Assert.Contains("sound snd_fly_" + target.Driver + " 3", Game.Output);
        Game.Do("wait 1");
        Assert.True(target.transform.position.y > 3);
        Assert.True(Round.Until(() => target.enabled, 3));
        // The target comes back down at its start mirrored through the origin and scaled by 0.88.
        // From (5, 0.1) that is about (-4.4, -0.088), checked to one decimal.
        Assert.Equal(-5 * 0.88f, target.transform.position.x, 1);
        Assert.Equal(-0.1f * 0.88f, target.transform.position.z, 1);
        Assert.True(target.enabled && !Round.Body(target).isKinematic);
    }

    [Fact]
    public void AiCarsPickTargetsSteerAndBoost()
    {
        // Seed 7 makes this AI car's choices repeatable, and cars[2] is the first AI slot.
        CarAI ai = (CarAI)Round.Play(seed: 7)[2];
        bool turned = false, rushed = false;
        // The flags are combined with OR, so a turn or boost seen on any frame counts. The wait
        // ends as soon as both have been seen, or after 15 seconds.
        Round.Until(() =>
        {
            turned |= ai.Turning != CarBase.TurningState.mid;
            rushed |= ai.Rushing;
            return turned && rushed;
        }, 15);
        Assert.NotNull(Game.Get<CarBase>(ai, "target"));
        Assert.True(turned);
        Assert.True(rushed);
    }

    [Fact]
    public void PickupsAppearAtTheSpawnPointsOnlyDuringPlay()
    {
        Game.Load("level_1");
        // At 5.5 seconds the countdown is still running, so no pickup exists yet.
        Game.Do("wait 5.5");
        Assert.Empty(PickupBase.Currents);
        Transform points = Game.Find<PickupSpawnController>().transform;
        var seen = new List<Vector3>();
        // The lambda always returns false, so all 600 frames run and every pickup position on
        // every frame is sampled.
        Round.Until(() =>
        {
            seen.AddRange(PickupBase.Currents.Select(p => p.transform.position));
            return false;
        }, 10);
        Assert.NotEmpty(seen);
        // Assert.Contains uses Vector3.Equals, so each pickup must sit exactly on one of the
        // spawner's child points.
        Assert.All(seen, p => Assert.Contains(p, Enumerable.Range(0, points.childCount).Select(i => points.GetChild(i).position)));
    }

    /// <summary>Drops a pickup in the car's way, about a third of a second ahead.</summary>
    static void PickupAhead<T>(CarBase car) where T : PickupBase
    {
        Round.Alone(car);
        // The car is placed at z -6 facing +z, and the pickup goes 3 units ahead at z -3. The car
        // runs into it during the test's next wait.
        Round.Place(car, 0, -6, 0);
        XGameObjectPool.Current.GrabFromPool(Round.Prefab<T>().gameObject, new Vector3(0, 0, -3), Quaternion.identity);
    }

    [Fact]
    public void BonusPickupAddsItsScoreOnceWithCrystals()
    {
        CarBase car = Round.Play()[0];
        PickupAhead<PickupBonus>(car);
        Game.Do("wait 1");
        // A bonus is worth 4500 to 5499. The crystals thrown for it add up to the same score.
        Assert.InRange(car.Score, 4500, 5499);
        Assert.Equal(car.Score, Round.Spars(car).Sum(s => s.Score));
        Assert.Contains("sound snd_pickBonus 2", Game.Output);
        int score = car.Score;
        // One more second adds nothing, which shows the pickup paid out only once.
        Game.Do("wait 1");
        Assert.Equal(score, car.Score);
    }

    [Fact]
    public void GrowPickupDoublesTheCarForSevenAndAHalfSeconds()
    {
        CarBase car = Round.Play()[0];
        PickupAhead<PickupGrow>(car);
        // The pickup model is drawn at height 0.6 above where it was dropped.
        Assert.Contains(Host.Screen(), l => l.StartsWith("model PickupGrow/main (0.00, 0.60, -3.00)"));
        Game.Do("wait 1.5");
        Assert.Equal(2, car.transform.localScale.y, 3);
        Assert.Contains(Host.Screen(), l => l.StartsWith("model CarPlayer0(Clone)/model (") && l.EndsWith(" scale (2.00, 2.00, 2.00)"));
        Assert.Equal(2, Round.Body(car).mass);
        // The car is still doubled at 8 s after placing and back to scale 1 and mass 1 by 9 s.
        // This brackets the effect's end.
        Game.Do("wait 6.5");
        Assert.Equal(2, car.transform.localScale.y, 3);
        Assert.DoesNotContain(Host.Screen(), l => l.StartsWith("model PickupGrow"));
        Game.Do("wait 1");
        Assert.Equal(1, car.transform.localScale.y, 3);
        Assert.Equal(1, Round.Body(car).mass);
    }

    [Fact]
    public void PowerPickupKeepsTheCarBoostingForFiveAndAHalfSecondsWithItsEffect()
    {
        CarBase car = Round.Play()[0];
        PickupAhead<PickupPower>(car);
        Game.Do("wait 0.5");
        // Passing true to GetComponentsInChildren includes inactive children, so the effect is
        // found even if it is hidden at that moment.
        Transform fx = car.GetComponentsInChildren<Transform>(true).First(t => t.name == "PowerFx");
        int rushing = 0;
        // Twenty samples 0.25 s apart cover five seconds. At least 17 must show boosting, which
        // allows for brief gaps between boosts.
        for (int i = 0; i < 20; i++)
        {
            Game.Do("wait 0.25");
            rushing += car.Rushing ? 1 : 0;
        }
        Assert.True(rushing >= 17, rushing + " of 20");
        Assert.True(fx.gameObject.activeSelf);
        Game.Do("wait 1");
        Assert.False(fx.gameObject.activeSelf);
    }

    [Fact]
    public void LeavingAMapReleasesThePool()
    {
        Round.Play();
        XGameObjectPool pool = XGameObjectPool.Current;
        // An FxHit is taken from the prefab held by car 0 and returned at once, so the pool is
        // holding an inactive object when the map is left.
        GameObject spark = pool.GrabFromPool(Game.Get<FxHit>(GameController.Current.Cars[0], "FxHitPrefab").gameObject);
        pool.DestroyToPool(spark);
        GameController.Current.LoadMainMenu();
        Game.Do("wait 0.1");
        // spark == null uses Unity's overloaded equality, which is true for a destroyed object.
        // Assert.Null would not see that.
        Assert.True(spark == null);
        Assert.NotSame(pool, XGameObjectPool.Current);
        Assert.Equal("level_loading", Round.Scene);
    }
}

/// <summary>Jobs 13 to 16: the race overlay, touch controls, results, music and sounds.</summary>
public class RoundScreenTests
{
    /// <summary>
    /// The test waits one second into the countdown and reads the timer label while the clock is
    /// still stopped.
    /// </summary>
    [Fact]
    public void RaceOverlayCountsDownAndShowsPlayersAndMarkersOverHumanCars()
    {
        Game.Load("level_1");
        Game.Do("wait 1");
        Text timer = Round.Label<Text>("Timer");
        Assert.Equal("1:30", timer.text);
        // Setting the timer to 25.25 leaves 64.75 seconds, shown as "1:04" because the partial
        // second is dropped.
        Round.Clock(25.25f);
        Game.Do("wait 0.02");
        Assert.Equal("1:04", timer.text);
        Assert.Equal(90, Round.Label<RectTransform>("TimerNeedle").localEulerAngles.z, 1);
        // The bar fills from 0.25 up to 1 with the time left: 0.25 + 0.75 * 64.75 / 90, about
        // 0.79.
        Assert.Equal(0.25f + 0.75f * 64.75f / 90, Round.Label<Image>("TimerBar").fillAmount, 4);
        Game.Do("wait 5.5");
        Assert.True(GameController.Current.Playing);
        Game.Do("wait 1");
        // After 5.5 s more of countdown and then one second of play, the label reads "1:03". The
        // clock did not run while the cars were held.
        Assert.Equal("1:03", timer.text);

        CarBase[] cars = GameController.Current.Cars;
        List<GamePlayerDefine> slots = DataCenter.Current.playersList;
        cars[0].AddScore(1234);
        cars[1].Power = 3;
        Game.Do("wait 1");
        Assert.Equal(slots[0].playerName, Round.Label<Text>("P1Name").text);
        Assert.Equal(slots[3].playerName, Round.Label<Text>("P4Name").text);
        // The score may have grown past 1234 from hits during the second, so the label is compared
        // with the live score instead of the constant.
        Assert.True(cars[0].Score >= 1234);
        Assert.Equal(cars[0].Score.ToString(), Round.Label<Text>("P1Score").text);
        // Three power cells give P2's power bar a width of 120.
        Assert.Equal(120, Round.Label<RectTransform>("P2Power").sizeDelta.x, 1);
        Assert.NotNull(Round.Active("P2Human"));
        // Slots 0 and 1 are human and slots 2 and 3 are AI, so P3 shows the AI badge and not the
        // human one.
        Assert.Null(Round.Active("P3Human"));
        Assert.NotNull(Round.Active("P3AI"));

        Assert.NotNull(Round.Active("Indicator2"));
        Assert.Null(Round.Active("Indicator3"));
        // The marker follows car 0's position 2 units up, projected by the main camera, and is
        // checked to whole pixels.
        Vector3 screen = Camera.main.WorldToScreenPoint(cars[0].transform.position + new Vector3(0, 2, 0));
        Assert.Equal(screen.x, Round.Label<Transform>("Marker1").position.x, 0);
        Assert.Equal(screen.y, Round.Label<Transform>("Marker1").position.y, 0);
    }

    [Fact]
    public void RaceOverlaySwitchesMusicEffectsAndMarkersAndFoldsHelp()
    {
        Round.Play();
        UIMenuGame menu = Game.Find<UIMenuGame>();
        // A click names a UIMenuGame handler. The 0.3 s wait gives the switch time to take effect
        // before it is checked.
        Game.Do("click UIMenuGame.OnTapMusic", "wait 0.3");
        Assert.False(XAudioCenter.BgMusicOn);
        Assert.False(Game.Get<AudioSource>(XAudioCenter.Current, "audioBgMusic").enabled);
        // The icons are read through the menu's fields, so the hidden one can still be checked.
        Assert.True(Round.Part(menu, "iconMusicOff").activeSelf && !Round.Part(menu, "iconMusicOn").activeSelf);
        Game.Do("click UIMenuGame.OnTapFxSound", "wait 0.3");
        Assert.False(XAudioCenter.FxSoundOn);
        Assert.True(Round.Part(menu, "iconFxSoundOff").activeSelf);
        Game.Do("click UIMenuGame.OnTapIndicator", "wait 0.3");
        Assert.Null(Round.Active("Indicator1"));
        Assert.True(Round.Part(menu, "iconIndicatorOff").activeSelf);

        RectTransform help = Round.Label<RectTransform>("HelpHolder");
        // The help panel takes under 0.6 s to slide to y 175. Its fold button appears then and
        // goes away when the panel folds back to 0.
        Game.Do("click UIMenuGame.OnTapHelp", "wait 0.6");
        Assert.Equal(175, help.anchoredPosition.y, 1);
        Assert.NotNull(Round.Active("OnTapFoldHelp"));
        Game.Do("click UIMenuGame.OnTapFoldHelp", "wait 0.6");
        Assert.Equal(0, help.anchoredPosition.y, 1);
        Assert.Null(Round.Active("OnTapFoldHelp"));
    }

    [Fact]
    public void QuitNeedsTwoTapsInARowThenGoesBackToTheMenuThroughLoading()
    {
        CarBase[] cars = Round.Play();
        // The two taps are 2.5 s apart. Afterwards the round is still playing and the close tip is
        // shown at full scale, so taps that far apart do not quit.
        Game.Do("click UIMenuGame.OnTapClose", "wait 2.5", "click UIMenuGame.OnTapClose", "wait 0.3");
        Assert.True(GameController.Current.Playing);
        Assert.Equal(1, Round.Label<Transform>("CloseTips").localScale.x, 2);

        // This tap comes within 0.3 s of the one before it, so the round stops at once. The cars
        // freeze and the game goes to loading and then to the menu.
        Game.Do("click UIMenuGame.OnTapClose");
        Assert.False(GameController.Current.Playing);
        Assert.All(cars, c => Assert.True(Round.Body(c).isKinematic));
        Assert.True(Round.Until(() => Round.Scene == "level_loading", 3));
        Assert.True(Round.Until(() => Round.Scene == "level_menu", 10));
    }

    [Fact]
    public void JoystickSteersCarOneWithADeadZoneAndRushButtonBoostsIt()
    {
        CarBase car = Round.Play(touch: true)[0];
        Assert.True(CarPlayer.USE_TOUCH_CTL);
        // D is held along with the joystick drag, yet the car turns left at -2.8 rad/s as the
        // joystick asks, because touch mode is on.
        Game.Do("hold D", "drag Joystick -80 0", "wait 0.05");
        Assert.Equal(CarBase.TurningState.left, car.Turning);
        Assert.Equal(-2.8f, Round.Body(car).angularVelocity.y, 2);
        // A drag of 10 either way stays in the dead zone, and 20 turns the car. The edge therefore
        // lies between 10 and 20 pixels.
        Game.Do("release D", "drag Joystick -10 0", "wait 0.05");
        Assert.Equal(CarBase.TurningState.mid, car.Turning);
        Game.Do("drag Joystick 10 0", "wait 0.05");
        Assert.Equal(CarBase.TurningState.mid, car.Turning);
        Game.Do("drag Joystick 20 0", "wait 0.05");
        Assert.Equal(CarBase.TurningState.right, car.Turning);
        Game.Do("lift Joystick", "wait 0.05");
        Assert.Equal(CarBase.TurningState.mid, car.Turning);

        car.Power = 3;
        // Touching the rush button starts a boost at once and spends one cell, from 3 to 2.
        Game.Do("touch RushButton 0 0");
        Assert.True(car.Rushing);
        Assert.Equal(2, car.Power, 1);
    }

    /// <summary>Ends the round with these scores and waits for the fireworks.</summary>
    static CarBase[] Results(params int[] scores)
    {
        CarBase[] cars = Round.Play();
        for (int i = 0; i < 4; i++)
        {
            // scores needs at least four entries, one for each car in slot order.
            cars[i].AddScore(scores[i]);
        }
        Round.Clock(89.9f);
        // With 0.1 s left the round ends, and the test waits up to 8 s for the fireworks sound
        // that marks the results being shown.
        Assert.True(Round.Until(() => Game.Output.Contains("sound snd_fireworks"), 8));
        return cars;
    }

    [Fact]
    public void ResultsRankTheCarsByScoreAndPutTheTopThreeOnThePodiumWithFireworks()
    {
        CarBase[] cars = Results(100000, 400000, 300000, 200000);
        // With scores of 100k, 400k, 300k and 200k, the ranking by car index is 1, 2, 3, 0.
        int[] order = { 1, 2, 3, 0 };
        for (int i = 0; i < 4; i++)
        {
            Assert.Equal(cars[order[i]].PlayerName, Round.Label<Text>("Rank" + (i + 1) + "Name").text);
            Assert.Equal(cars[order[i]].Score.ToString(), Round.Label<Text>("Rank" + (i + 1) + "Score").text);
        }
        // Rank 1 is car index 1, shown as "P2". Rank 2 is car 2, an AI car, so its AI badge is
        // active.
        Assert.Equal("P2", Round.Label<Text>("Rank1Player").text);
        Assert.NotNull(Round.Active("Rank2AI"));
        Assert.Equal(cars[1].PlayerName, Round.Label<Text>("No1Name").text);
        for (int i = 0; i < 3; i++)
        {
            // The top three cars are parented under Place1 to Place3, and the fourth is left with
            // no parent.
            Assert.Equal("Place" + (i + 1), cars[order[i]].transform.parent.name);
        }
        Assert.Null(cars[0].transform.parent);
        Assert.True(Game.Get<ParticleSystem>(Game.Find<XPresetFireworks>(), "particle").isPlaying);

        XPresetFireworks.Current.Stop();
        Game.Do("wait 3");
        // Only output logged after this point is checked. A Play followed at once by Stop must not
        // make a fireworks sound in the next two seconds.
        int heard = Game.Output.Length;
        XPresetFireworks.Current.Play(1);
        XPresetFireworks.Current.Stop();
        Game.Do("wait 2");
        Assert.DoesNotContain("snd_fireworks", Game.Output.Substring(heard));
    }

    [Fact]
    public void MainMenuGoesBackToTheMapsWhenTheMenuWasVisitedBefore()
    {
        Results(0, 0, 0, 0);
        // Clearing the private static flag makes the menu act as if it had been visited before, so
        // it opens on the map list.
        typeof(MainMenuController).GetField("firstTimeRunning", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
        Game.Do("wait 1", "click UIMenuOver.OnTapMainMenu");
        Assert.Contains("sound snd_buttonLarge 1", Game.Output);
        Assert.True(Round.Until(() => Round.Scene == "level_menu", 10));
        Game.Do("wait 1.5");
        Assert.True(Game.Get<UIMenuMaps>(MainMenuController.Current, "menuMaps").Opened);
    }

    [Fact]
    public void PlayAgainLoadsTheSameMapAgainThroughLoading()
    {
        Results(0, 0, 0, 0);
        GameController first = GameController.Current;
        Game.Do("wait 1", "click UIMenuOver.OnTapPlayAgain");
        Assert.True(Round.Until(() => Round.Scene == "level_loading", 3));
        Assert.True(Round.Until(() => Round.Scene == "level_1", 10));
        // A new GameController shows the map was loaded again, and the new round starts in its
        // countdown.
        Assert.NotSame(first, GameController.Current);
        Assert.False(GameController.Current.Playing);
    }

    [Fact]
    public void ResultsMusicFadesOutTheRaceMusicThenFadesInOver()
    {
        Round.Play();
        AudioSource music = Game.Get<AudioSource>(XAudioCenter.Current, "audioBgMusic");
        Assert.Equal("bgm_normal", music.clip.name);
        // With 0.01 s left the round ends almost at once. 0.3 s later the race music is still on
        // but partly faded.
        Round.Clock(89.99f);
        Game.Do("wait 0.3");
        Assert.Equal("bgm_normal", music.clip.name);
        Assert.InRange(music.volume, 0.3f, 0.7f);
        Game.Do("wait 1.5");
        // By 1.8 s the results music has replaced it and is fading in, and it reaches full volume
        // 1.5 s later.
        Assert.Equal("bgm_over", music.clip.name);
        Assert.Contains("music bgm_over", Game.Output);
        Assert.InRange(music.volume, 0.3f, 0.7f);
        Game.Do("wait 1.5");
        Assert.Equal(1, music.volume, 2);
    }

    [Fact]
    public void EffectSoundsPlayByIdAfterTheirDelayAndNotWhenSwitchedOff()
    {
        Game.Load("level_1");
        // The arguments are id, delay and volume. A delay of 0 plays the sound at once at volume
        // 0.5. snd_stop with delay 1 is not heard until after a second.
        XAudioCenter.Current.PlayFxSound("snd_reach", 0, 0.5f);
        XAudioCenter.Current.PlayFxSound("snd_stop", 1);
        XAudioCenter.Current.PlayFxSound("nope");
        Assert.Contains("sound snd_reach 0.5", Game.Output);
        // An unknown id logs a not-found message instead of playing.
        Assert.Contains("The sound of cid: nope>> not found", Game.Output);
        Assert.DoesNotContain("snd_stop", Game.Output);
        Game.Do("wait 1.1");
        Assert.Contains("sound snd_stop 1", Game.Output);

        // With effect sounds off, a requested sound is never logged.
        XAudioCenter.FxSoundOn = false;
        XAudioCenter.Current.PlayFxSound("snd_pickGrow");
        Game.Do("wait 0.1");
        Assert.DoesNotContain("snd_pickGrow", Game.Output);
    }

    [Fact]
    public void RushSoundRisesWhileBoostingAndFadesAfter()
    {
        CarBase car = Round.Play()[0];
        Round.Alone(car);
        Round.Place(car, -6, 0, 90);
        // The rush sound's AudioSource is reached through two private fields: the car's rush
        // effect, then that effect's audio.
        AudioSource rush = Game.Get<AudioSource>(Game.Get<FxCarRush>(car, "fxRush"), "rushAudio");
        car.Power = 3;
        Game.Do("key W", "wait 0.02");
        // The volume is 0.8 after the first 0.02 s step of the boost and 0.96 after the second.
        Assert.Equal(0.8f, rush.volume, 3);
        Game.Do("wait 0.02");
        Assert.Equal(0.96f, rush.volume, 3);
        Assert.Contains("music snd_rush", Game.Output);

        // Stopping the car's logic ends the boost. The sound then fades: it is still playing at
        // 0.4 to 0.7 after 0.1 s, and stopped at volume 0 after a further second.
        car.KillCarLogic();
        Game.Do("wait 0.1");
        Assert.InRange(rush.volume, 0.4f, 0.7f);
        Assert.True(rush.isPlaying);
        Game.Do("wait 1");
        Assert.False(rush.isPlaying);
        Assert.Equal(0, rush.volume);
    }
}

/// <summary>Job 23: the press buttons and joysticks, both copies of each.</summary>
public class PressControlTests
{
    /// <summary>
    /// Each button gets new UnityEvents that count their calls, and is built under the scene's
    /// Canvas with its private press events set to them.
    /// </summary>
    static void PressesBeginAndEndAndCancelReleases<T>(string name) where T : MonoBehaviour, UnityEngine.EventSystems.ICancelHandler
    {
        int begins = 0, ends = 0;
        var begin = new UnityEvent();
        begin.AddListener(() => begins++);
        var end = new UnityEvent();
        end.AddListener(() => ends++);
        RectTransform rect = Build.UI(name, GameObject.Find("Canvas").transform);
        T button = Build.Add<T>(rect.gameObject, "onPressBegin", begin, "onPressEnd", end);

        Game.Do("touch " + name + " 0 0");
        Assert.Equal((1, 0, true), (begins, ends, Game.Get<bool>(button, "pressing")));
        Game.Do("lift " + name);
        Assert.Equal((1, 1, false), (begins, ends, Game.Get<bool>(button, "pressing")));
        Game.Do("touch " + name + " 0 0");
        // A cancel with null event data while pressed fires the end event and clears the pressing
        // flag, as a lift does.
        button.OnCancel(null);
        Assert.Equal((2, 2, false), (begins, ends, Game.Get<bool>(button, "pressing")));
    }

    [Fact]
    public void ButtonsFirePressBeginAndEndAndCancelCountsAsRelease()
    {
        Game.Load("level_1");
        // Both button classes, the one in XUI and the global one, must behave the same way.
        PressesBeginAndEndAndCancelReleases<XUI.XButton>("PressA");
        PressesBeginAndEndAndCancelReleases<XButton>("PressB");
    }

    static void Near(Vector2 expected, Vector2 actual)
    {
        // Vectors are compared within 1e-4, and the message shows both values on failure.
        Assert.True(Vector2.Distance(expected, actual) < 1e-4f, "expected " + expected + ", got " + actual);
    }

    /// <summary>Drags the named pad (200 x 200: radius 50) and reads its axis.</summary>
    static void AxisIsClampedToThePadAndZeroWhenReleasedOrDisabled(string pad, Func<Vector2> axis, Behaviour stick)
    {
        // The knob is the pad's first child. The checks assume the pad is 200 by 200, which gives
        // a radius of 50.
        RectTransform knob = GameObject.Find(pad).transform.GetChild(0).GetComponent<RectTransform>();
        Game.Do("drag " + pad + " 15 -20");
        // The axis is the drag offset divided by the radius of 50, so (15, -20) gives (0.3, -0.4),
        // and the knob sits at the same offset.
        Near(new Vector2(0.3f, -0.4f), axis());
        Near(new Vector2(15, -20), knob.anchoredPosition);
        Game.Do("drag " + pad + " 300 -400");
        // The drag (300, -400) is 500 long. It is clamped to the radius of 50 with its direction
        // kept, giving a knob at (30, -40) and an axis of (0.6, -0.8).
        Near(new Vector2(0.6f, -0.8f), axis());
        Near(new Vector2(30, -40), knob.anchoredPosition);
        Game.Do("lift " + pad);
        Near(Vector2.zero, axis());
        Near(Vector2.zero, knob.anchoredPosition);
        Game.Do("touch " + pad + " -100 0");
        Near(new Vector2(-1, 0), axis());
        // Disabling the stick zeroes the axis even while it is still touched at full left.
        stick.enabled = false;
        Near(Vector2.zero, axis());
    }

    [Fact]
    public void JoysticksGiveAnAxisClampedToThePadAndZeroWhenReleasedOrDisabled()
    {
        Game.Load("level_1");
        XUI.XJoyStick scene = Game.Find<XUI.XJoyStick>();
        AxisIsClampedToThePadAndZeroWhenReleasedOrDisabled("Joystick", scene.GetAxis, scene);

        RectTransform pad = Build.UI("Pad", GameObject.Find("Canvas").transform, 300, 0);
        pad.sizeDelta = new Vector2(200, 200);
        // This second pad is built in code, 200 by 200 at x 300 with its own knob, so the same
        // checks run on the other joystick class.
        XUIJoyStick root = Build.Add<XUIJoyStick>(pad.gameObject, "touchPad", pad, "stick", Build.UI("Knob", pad));
        AxisIsClampedToThePadAndZeroWhenReleasedOrDisabled("Pad", root.GetAxis, root);
    }
}

/// <summary>The rules the round's jobs rest on.</summary>
public class RoundRuleTests
{
    /// <summary>The map during its countdown: cars placed, frozen, the clock still.</summary>
    static CarBase[] Countdown()
    {
        // One second in is still inside the countdown. Cars are placed and frozen, and the timer
        // has not started.
        Game.Load("level_1");
        Game.Do("wait 1");
        return GameController.Current.Cars;
    }

    [Fact]
    public void DriverAndColourWrapAroundAndShowOnlyThatDriver()
    {
        CarBase car = Countdown()[0];
        // The driver wraps modulo 4: -1 becomes 3 and 9 becomes 1. Only the driver model at that
        // index is shown.
        car.Driver = -1;
        Assert.Equal(3, car.Driver);
        Assert.Equal(new[] { false, false, false, true }, Game.Get<GameObject[]>(car, "drivers").Select(d => d.activeSelf));
        car.Driver = 9;
        Assert.Equal(1, car.Driver);
        // The colour wraps modulo 14: -1 becomes 13 and 16 becomes 2. The car's material takes the
        // colour from that entry.
        car.Color = -1;
        Assert.Equal(13, car.Color);
        car.Color = 16;
        Assert.Equal(2, car.Color);
        Assert.Equal(CarBase.colors[2], car.GetComponentInChildren<MeshRenderer>().material.color);
    }

    [Fact]
    public void PowerStaysBetweenZeroAndItsCells()
    {
        CarBase car = Countdown()[0];
        // Power is clamped to 0 through 3.
        car.Power = 5;
        Assert.Equal(3, car.Power);
        car.Power = -1;
        Assert.Equal(0, car.Power);
    }

    [Fact]
    public void RushIsRefusedWithoutAWholeCellAndWhileBoosting()
    {
        CarBase car = Countdown()[0];
        // With less than one whole cell the boost is refused and the power is left unchanged.
        car.Power = 0.9f;
        Assert.False(car.StartRushing());
        Assert.Equal(0.9f, car.Power);
        car.Power = 2;
        Assert.True(car.StartRushing());
        // A second start while boosting is refused even though a whole cell still remains.
        Assert.False(car.StartRushing());
        Assert.Equal(1, car.Power);
    }

    [Fact]
    public void HitTimerNeverShortensALongerLossOfGripNorSlipperyMode()
    {
        CarBase car = Countdown()[0];
        car.SlippyMode = true;
        // In slippery mode a hit sets the grip loss to 999999.
        car.TriggerHitTimer();
        Assert.Equal(999999f, Game.Get<float>(car, "hitTimer"));
        Build.Set(car, "hitTimer", 0.5f);
        // A hit keeps a remaining 0.5, since that is longer, but raises 0.1 to 0.25. Leaving
        // slippery mode does not cut the 0.25 short.
        car.TriggerHitTimer();
        Assert.Equal(0.5f, Game.Get<float>(car, "hitTimer"));
        Build.Set(car, "hitTimer", 0.1f);
        car.TriggerHitTimer();
        Assert.Equal(0.25f, Game.Get<float>(car, "hitTimer"));
        car.SlippyMode = false;
        Assert.Equal(0.25f, Game.Get<float>(car, "hitTimer"));
    }

    [Fact]
    public void SpeedIsCappedAt35()
    {
        CarBase car = Round.Play()[0];
        Round.Alone(car);
        Round.Place(car, -6, 0, 90);
        // The car is given 100 along x, and after one frame its speed is back within 30 to 35.
        Round.Body(car).velocity = new Vector3(100, 0, 0);
        Host.Frame();
        Assert.InRange(Round.Body(car).velocity.magnitude, 30, 35);
    }

    [Fact]
    public void CrystalsSplitTheScoreInFiveHundreds()
    {
        CarBase car = Countdown()[0];
        // The private spawn method is called directly with a total of 1240. This splits into two
        // crystals of 500 and a remainder of 240, each in the car's colour.
        Round.Call(car, "OnSpawnSpars", new Vector3(0, 1, 0), 0.6f, 1240);
        Assert.Equal(new[] { 240, 500, 500 }, Round.Spars(car).Select(s => s.Score).OrderBy(x => x));
        Assert.All(Round.Spars(car), s => Assert.Equal(car.CarColor, s.GetComponent<MeshRenderer>().material.color));
    }

    [Fact]
    public void AiPicksTheNearestOtherCar()
    {
        CarBase[] cars = Countdown();
        // The AI car sits at the origin. Car 0 is 5 away, car 1 is 3 away and car 3 is about 8.5
        // away, so car 1 is the nearest.
        Round.Place(cars[2], 0, 0, 0);
        Round.Place(cars[0], 0, 5, 0);
        Round.Place(cars[1], 3, 0, 0);
        Round.Place(cars[3], -6, -6, 0);
        Assert.Same(cars[1], Round.Call(cars[2], "FindTargetNearest"));
    }

    [Fact]
    public void AiPicksTheCarEasiestToHitByHeadingAndDistanceAhead()
    {
        CarBase[] cars = Countdown();
        Round.Place(cars[2], 0, 0, 0);
        // Car 0 is 5 ahead of the AI and facing it. Car 1 is nearer, at about 3.2, but off to the
        // side, and car 0 is chosen.
        Round.Place(cars[0], 0, 5, 180);
        Round.Place(cars[1], 3, 1, 0);
        Round.Place(cars[3], -6, -6, 0);
        Assert.Same(cars[0], Round.Call(cars[2], "FindTargetEasyToHit"));
        // With car 0 moved 2 behind the AI and car 1 at (3, -1), car 1 is chosen even though car 0
        // is nearer.
        Round.Place(cars[0], 0, -2, 0);
        Round.Place(cars[1], 3, -1, 0);
        Assert.Same(cars[1], Round.Call(cars[2], "FindTargetEasyToHit"));
    }

    [Fact]
    public void AiPicksAHighScorerOrNoneWhileNobodyHasScored()
    {
        CarBase[] cars = Countdown();
        // With no scores, no target is returned.
        Assert.Null(Round.Call(cars[2], "FindTargetHighScore"));
        cars[0].AddScore(100);
        // The AI car itself and car 3 tie on 900. Seeding makes the pick repeatable, and it falls
        // on car 3, never the AI car itself.
        cars[2].AddScore(900);
        cars[3].AddScore(900);
        UnityEngine.Random.InitState(1);
        Assert.Same(cars[3], Round.Call(cars[2], "FindTargetHighScore"));
    }

    [Fact]
    public void AiTurnsTowardATargetBehindItInsteadOfBoostingAway()
    {
        CarBase[] cars = Countdown();
        CarAI ai = (CarAI)cars[2];
        Round.Place(ai, 0, 0, 0);
        // The target is 5 behind the AI car, which faces +z, and it is set directly so the AI does
        // not choose another car.
        Round.Place(cars[0], 0, -5, 0);
        Build.Set(ai, "target", cars[0]);
        ai.Power = 1.5f;
        UnityEngine.Random.InitState(1);
        bool turned = false;
        // There are up to 200 AI updates of 0.001 s each. The loop stops early on a boost, and the
        // test expects none, only turning.
        for (int i = 0; i < 200 && !ai.Rushing; i++)
        {
            Round.Call(ai, "UpdateAI", 0.001f);
            turned |= ai.Turning != CarBase.TurningState.mid;
        }
        Assert.False(ai.Rushing);
        Assert.True(turned);
    }

    [Fact]
    public void AiCarsMadeFromOnePrefabKeepTheirOwnDifficulty()
    {
        Game.Reset();
        Scenes.TouchControls = false;
        Scenes.Register();
        List<GamePlayerDefine> slots = DataCenter.Current.playersList;
        // Both AI slots use car 0, so both cars come from one prefab. Only slot 2 is set to crazy.
        slots[2].PlayerCar = slots[3].PlayerCar = 0;
        slots[2].aiDifficulty = AIData.AIDifficulty.crazy;
        SceneManager.LoadScene("level_1");
        Host.Frame();
        CarAI[] ais = GameController.Current.Cars.OfType<CarAI>().ToArray();
        // The second AI car is named after prefab 0. The first car's crazy rate of 0.75 must not
        // carry over to the second car's 0.12.
        Assert.Equal("CarAI0(Clone)", ais[1].name);
        Assert.Equal(0.75f, ais[0].AIConfig.RateTurning);
        Assert.Equal(0.12f, ais[1].AIConfig.RateTurning);
    }

    [Fact]
    public void ClockCountsTheTimeLeftDownToZero()
    {
        Countdown();
        GameController game = GameController.Current;
        // 30.4 played leaves 59.6, shown as 59 whole seconds, and normalized to 59.6 / 90, about
        // 0.662.
        Round.Clock(30.4f);
        Assert.Equal(59.6f, game.TimeLeft, 3);
        Assert.Equal(59, game.TimeLeftInt);
        Assert.Equal(59.6f / 90, game.TimeLeftNormalized, 4);
        // Time played past 90 clamps both values to zero.
        Round.Clock(95);
        Assert.Equal((0f, 0), (game.TimeLeft, game.TimeLeftInt));
    }

    [Fact]
    public void ForceQuitDoesNothingBeforeTheStartOrAfterTheEnd()
    {
        Countdown();
        // A force quit during the countdown is ignored, and the round still starts.
        GameController.Current.OnForceToMainMenu();
        Game.Do("wait 6");
        Assert.True(GameController.Current.Playing);
        Round.Clock(89.9f);
        Game.Do("wait 1");
        // After the round has ended, a force quit is ignored too, and the scene stays level_1 four
        // seconds later.
        GameController.Current.OnForceToMainMenu();
        Game.Do("wait 4");
        Assert.Equal("level_1", Round.Scene);
    }

    [Fact]
    public void TimerLabelPadsTheSecondsAndTheBarTurnsYellowThenOrange()
    {
        Countdown();
        Image bar = Round.Label<Image>("TimerBar");
        // 65.5 seconds left shows "1:05", with the seconds padded to two digits, and the bar stays
        // white.
        Round.Clock(90 - 65.5f);
        Game.Do("wait 0.02");
        Assert.Equal("1:05", Round.Label<Text>("Timer").text);
        Assert.Equal(Color.white, bar.color);
        Round.Clock(90 - 40);
        Game.Do("wait 0.02");
        // At 40 left the bar is yellow, and at 20 left it is orange.
        Assert.Equal(new Color(1, 206 / 255f, 0), bar.color);
        Round.Clock(90 - 20);
        Game.Do("wait 0.02");
        Assert.Equal("0:20", Round.Label<Text>("Timer").text);
        Assert.Equal(new Color(1, 100 / 255f, 0), bar.color);
    }

    [Fact]
    public void NoPickupSpawnsWithinOneAndAHalfOfAnother()
    {
        Countdown();
        PickupSpawnController spawner = Game.Find<PickupSpawnController>();
        Transform[] points = Enumerable.Range(0, spawner.transform.childCount).Select(spawner.transform.GetChild).ToArray();
        GameObject prefab = Round.Prefab<PickupGrow>().gameObject;
        // A grow pickup is placed 1.45 to the right of each spawn point, just inside the 1.5
        // spacing.
        GameObject[] near = points.Select(p => XGameObjectPool.Current.GrabFromPool(prefab, p.position + new Vector3(1.45f, 0, 0))).ToArray();
        for (int i = 0; i < 10; i++)
        {
            Round.Call(spawner, "OnTrySpawnOne");
        }
        // The test expects the total to stay at 7 after ten tries, so no try spawned next to a
        // hand-placed pickup.
        Assert.Equal(7, PickupBase.Currents.Length);
        foreach (GameObject p in near)
        {
            // Moving each hand-placed pickup 0.1 further puts it 1.55 away, outside 1.5, so the
            // next try adds exactly one pickup.
            p.transform.position += new Vector3(0.1f, 0, 0);
        }
        Round.Call(spawner, "OnTrySpawnOne");
        Assert.Equal(8, PickupBase.Currents.Length);
    }
}
