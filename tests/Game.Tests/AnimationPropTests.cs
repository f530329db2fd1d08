using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Spine.Unity;
using UnityEngine;
using Xunit;
using ZalveTec.Actions;
using ZalveTec.Larry;
using ZalveTec.Systems;
using ZalveTec.Variables;

namespace Game.Tests
{
    /// <summary>Scene objects with Spine skeletons, animators and props, wired as a scene holds them.</summary>
    public abstract class AnimationPropTest : GameTest
    {
        /// <summary>
        /// A skeleton object whose data asset has the animations "name:duration[:event@time...]"; extra
        /// holds more fields of the data asset (slots, skins).
        /// </summary>
        protected static SkeletonAnimation Skeleton(string name, string extra, params string[] animations)
        {
            string list = string.Join(",", animations.Select(a =>
            {
                string[] parts = a.Split(':');
                string events = string.Join(",", parts.Skip(2).Select(e => "{'name':'" + e.Split('@')[0] + "','time':" + e.Split('@')[1] + "}"));
                return "{'name':'" + parts[0] + "','duration':" + parts[1] + ",'events':[" + events + "]}";
            }));
            GameObject go = new GameObject(name);
            go.SetActive(false);
            SkeletonAnimation skeleton = go.AddComponent<SkeletonAnimation>();
            skeleton.skeletonDataAsset = Asset<SkeletonDataAsset>("{" + (extra.Length > 0 ? extra + "," : "") + "'animations':[" + list + "]}");
            go.SetActive(true);
            return skeleton;
        }

        /// <summary>The animation a track plays, or null for none.</summary>
        protected static string Playing(SkeletonAnimation skeleton, int track = 0)
        {
            Spine.TrackEntry entry = skeleton.AnimationState.GetCurrent(track);
            return entry == null ? null : entry.Animation.Name;
        }

        /// <summary>A scene object with the component, its serialized fields from the JSON and the scene's references, then activated.</summary>
        protected static T Placed<T>(string name, string json, params (string field, object value)[] fields) where T : Component
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            T component = go.GetComponent<T>() ?? go.AddComponent<T>();
            JsonUtility.FromJsonOverwrite(json.Replace('\'', '"'), component);
            foreach (var f in fields)
            {
                Set(component, f.field, f.value);
            }
            go.SetActive(true);
            return component;
        }

        /// <summary>A scene object whose component gets the scene's references (actions bound to it, say) while inactive, then wakes.</summary>
        protected static T Placed<T>(string name, string json, Action<T> setup) where T : Component
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            T component = go.AddComponent<T>();
            JsonUtility.FromJsonOverwrite(json.Replace('\'', '"'), component);
            setup(component);
            go.SetActive(true);
            return component;
        }

        /// <summary>Whether some audio source plays the clip.</summary>
        protected static bool Sounding(AudioClip clip) => UnityEngine.Object.FindObjectsOfType<AudioSource>().Any(source => source.clip == clip && source.isPlaying);

        /// <summary>Records the animations the skeleton starts, in order.</summary>
        protected static List<string> Started(SkeletonAnimation skeleton)
        {
            List<string> started = new List<string>();
            skeleton.AnimationState.Start += entry => started.Add(entry.Animation.Name);
            return started;
        }

        /// <summary>An InvokeMethodCommand calling the exposed method of the action's "prop".</summary>
        protected static string Invoke(string method) => "{'$type':'ZalveTec.Actions.InvokeMethodCommand','method':{'linkedBehaviour':{'exposedName':'prop'},'methodName':'" + method + "'}}";

        /// <summary>A StartCoroutineCommand that waits for the exposed coroutine of the action's "prop", with the method called when it is skipped.</summary>
        protected static string Coroutine(string method, string onSkip = null) => "{'$type':'ZalveTec.Actions.StartCoroutineCommand','wait':true,'method':{'linkedBehaviour':{'exposedName':'prop'},'methodName':'" + method + "'}" +
            (onSkip == null ? "" : ",'onSkip':{'linkedBehaviour':{'exposedName':'prop'},'methodName':'" + onSkip + "'}") + "}";

        protected static string Wait(float seconds) => "{'$type':'ZalveTec.Actions.CBWaitCommand','waitParameter':{'$type':'ZalveTec.Actions.CBConstantFloatParameter','constValue':" + seconds.ToString(CultureInfo.InvariantCulture) + "}}";

        /// <summary>The statements as a skippable cutscene.</summary>
        protected static string Cutscene(params string[] statements) => "[{'$type':'ZalveTec.Actions.CBStartCutsceneStatement','isSkippable':true}," + string.Join(",", statements) + ",{'$type':'ZalveTec.Actions.CBEndCutsceneStatement'}]";

        /// <summary>An action of the statements with "prop" bound to the controller.</summary>
        protected static CBAction PropAction(MonoBehaviour prop, params string[] statements) => Action(statements.Length == 1 && statements[0].StartsWith("[") ? statements[0] : "[" + string.Join(",", statements) + "]", ("prop", prop));

        /// <summary>Starts the action through the action system.</summary>
        protected static CBAction Play(MonoBehaviour prop, params string[] statements)
        {
            CBAction action = PropAction(prop, statements);
            SystemManager.GetSystem<ActionSystem>().StartAction(action);
            return action;
        }

        /// <summary>A bool variable's JSON, and a bool expression (its graph ids taken from the variable's) that reads it.</summary>
        protected static string BoolVariable(string id, bool value) => "{'savegameId':'" + id + "','value':" + (value ? "true" : "false") + "}";

        protected static string BoolExpression(string id, bool value) => "{'$id':'" + id + "','elements':[{'$id':'" + id + "-v','$type':'ZalveTec.Variables.CBBoolVariableElement','expr':{'$ref':'#" + id + "'},'boolVariable':" + BoolVariable(id, value) +
            "}],'result':{'$type':'ZalveTec.Expressions.CBBoolResultElement','expr':{'$ref':'#" + id + "'},'result':{'$ref':'#" + id + "-v'}}}";

        protected static string IntExpression(string id, int value) => "{'$id':'" + id + "','elements':[{'$id':'" + id + "-c','$type':'ZalveTec.Expressions.ConstIntElement','expr':{'$ref':'#" + id + "'},'intValue':" + value +
            "}],'result':{'$type':'ZalveTec.Expressions.CBIntResultElement','expr':{'$ref':'#" + id + "'},'result':{'$ref':'#" + id + "-c'}}}";

        protected static void SetFlag(string id, bool value) => SystemManager.GetSystem<VariableSystem>().Set(Asset<CBBoolVariableData>(BoolVariable(id, false)), value);
    }

    public class AnimationPropCharacterAnimatorTests : AnimationPropTest
    {
        private static CharacterAnimationReference anim(string id) => new CharacterAnimationReference { Identifier = id };

        [Fact]
        public void SpineAnimatorStartsAtTheFirstFrameTurnsFootstepsIntoSoundsAndFallsBackOnItsTrackWhenStopped()
        {
            SkeletonAnimation body = Skeleton("Larry", "", "stand:1", "walk:1:FirstFrame@0.25:footstep@0.5");
            body.gameObject.SetActive(false);
            SpineCharacterAnimator animator = body.gameObject.AddComponent<SpineCharacterAnimator>();
            JsonUtility.FromJsonOverwrite(("{'animations':{'list':[{'Identifier':'stand','Tracks':{'list':[{'Animation':'stand','TrackIndex':0,'Loop':true}]}}," +
                "{'Identifier':'walk','Tracks':{'list':[{'Animation':'walk','TrackIndex':0,'Loop':false}]}}]}}").Replace('\'', '"'), animator);
            body.gameObject.SetActive(true);
            ActiveCharacterAnimation walking;
            List<CharacterAnimationEvent> events = new List<CharacterAnimationEvent>();
            bool completed = false;

            Assert.True(animator.TryStartAnimation(anim("stand"), new CharacterAnimationParameter(), out _));
            Assert.True(animator.TryStartAnimation(anim("walk"), new CharacterAnimationParameter { MirrorX = true }, out walking));
            walking.AnimationEventOccuredEvent += (r, e) => events.Add(e);
            walking.AnimationCompletedEvent += r => completed = true;
            Assert.Equal("walk", Playing(body));
            Assert.Equal(0.25f, body.AnimationState.GetCurrent(0).TrackTime);
            Assert.True(body.Skeleton.FlipX);

            Engine.RunFor(0.3f);
            Assert.Equal(CharacterAnimationEventType.Sound, Assert.Single(events).Type);
            Assert.True(events[0].IsWalkSound);
            Assert.False(walking.IsCompleted);

            Engine.RunFor(0.5f);
            Assert.True(completed);
            Assert.True(walking.IsCompleted);
            Assert.True(animator.IsAnimationRunning(anim("walk")));

            Assert.True(animator.TryStopAnimation(anim("walk"), new CharacterAnimationParameter(), out _));
            Assert.Equal("stand", Playing(body));
            Assert.False(animator.IsAnimationRunning(anim("walk")));
            Assert.False(animator.TryStopAnimation(anim("walk"), new CharacterAnimationParameter(), out _));
            Assert.False(animator.TryStartAnimation(anim("run"), new CharacterAnimationParameter(), out _));
        }

        [Fact]
        public void MirroredAnimatorStartsTheSpriteSheetMirroredWhichStepsAtSixFramesASecond()
        {
            SpriteCharacterAnimator sprites = Placed<SpriteCharacterAnimator>("Larry", "{'animations':{'list':[{'Identifier':'walk'," +
                "'AnimationSheet':{'frameSprites':[{'name':'f0'},{'name':'f1'},{'name':'f2'}],'loop':false}}]}}");
            SpriteRenderer renderer = sprites.GetComponent<SpriteRenderer>();
            MirroredCharacterAnimator mirrored = Placed<MirroredCharacterAnimator>("Larry mirrored",
                "{'animations':[{'Identifier':'walk-left','MirrorAnimation':{'Identifier':'walk'},'MirrorX':true}]}", ("mirroredAnimator", sprites));

            Assert.True(mirrored.TryStartAnimation(anim("walk-left"), new CharacterAnimationParameter(), out ActiveCharacterAnimation walking));
            Assert.True(sprites.IsAnimationRunning(anim("walk"), out ActiveCharacterAnimation spriteWalking));
            Assert.Same(spriteWalking, walking);
            Assert.True(renderer.flipX);
            Assert.Equal("f0", renderer.sprite.name);

            Engine.RunFor(0.1f);
            Assert.Equal("f0", renderer.sprite.name);
            Engine.RunFor(0.1f);
            Assert.Equal("f1", renderer.sprite.name);
            Engine.RunFor(0.5f);
            Assert.Equal("f2", renderer.sprite.name);

            Assert.True(mirrored.TryStopAnimation(anim("walk-left"), new CharacterAnimationParameter(), out _));
            Assert.False(sprites.IsAnimationRunning(anim("walk")));
            Assert.False(mirrored.IsAnimationRunning(anim("walk-left")));
        }
    }

    /// <summary>Scene props on a booted player, each driven as its scene's actions drive it.</summary>
    public class AnimationPropSceneTests : AnimationPropTest
    {
        private readonly ActionSystem actions;

        public AnimationPropSceneTests()
        {
            BootSystems();
            Engine.RunFrame();
            actions = SystemManager.GetSystem<ActionSystem>();
        }

        [Fact]
        public void ElevatorMovesDownUntilSkippedMovesUpFasterAndTheDoorsAndTheCrawlRunToTheirEnd()
        {
            SkeletonAnimation lift = Skeleton("Elevator", "", "down:1", "up:1", "move-down:2", "move-up:1");
            AssembleLab_ElevatorController elevator = Placed<AssembleLab_ElevatorController>("Elevator controller", "{'elevatorDown':" + BoolVariable("var-lift-down", false) +
                ",'elevatorDownAnimation':'down','elevatorUpAnimation':'up','elevatorMoveDownAnimation':'move-down','elevatorMoveUpAnimation':'move-up','changeMoveUpTimeScale':{'ChangeTimeScale':true,'TimeScale':2}}",
                ("elevatorSkeletonAnimation", lift));
            Engine.RunFrame();
            Assert.Equal("up", Playing(lift));

            CBAction down = Play(elevator, Cutscene(Coroutine("PlayMoveElevatorDownAnimation", "SkipMoveElevatorDownAnimation")));
            Engine.RunFor(0.5f);
            Assert.Equal("move-down", Playing(lift));
            actions.SkipActions();
            Engine.RunFrames(2);
            Assert.Equal("down", Playing(lift));
            Assert.False(down.IsActive());

            CBAction up = Play(elevator, Coroutine("PlayMoveElevatorUpAnimation"));
            Engine.RunFor(0.4f);
            Assert.True(up.IsActive());
            Assert.Equal(2f, lift.timeScale);
            Engine.RunFor(0.2f);
            Assert.False(up.IsActive());
            Assert.Equal(1f, lift.timeScale);

            GameObject left = new GameObject("Door left"), right = new GameObject("Door right");
            ElevatorDoorAnimationController doors = Placed<ElevatorDoorAnimationController>("Doors", "{'openPositionLeft':{'x':-2,'y':0,'z':0},'openPositionRight':{'x':2,'y':0,'z':0},'duration':1}",
                ("doorLeft", left), ("doorRight", right));
            CBAction open = Play(doors, Coroutine("ToggleDoors"));
            Engine.RunFor(0.5f);
            Assert.InRange(left.transform.position.x, -1.2f, -0.8f);
            Engine.RunFor(0.6f);
            Assert.True(right.transform.position == new Vector3(2, 0, 0));
            Assert.False(open.IsActive());
            Play(doors, Cutscene(Coroutine("ToggleDoors")));
            Engine.RunFor(0.2f);
            actions.SkipActions();
            Assert.True(left.transform.position == Vector3.zero);

            SkeletonAnimation larry = Skeleton("Larry crawling", "", "crawl:0.5");
            CBAction crawl = Play(Placed<AssembleLab_LarryCrawlingController>("Crawl", "{'crawlingAnimation':'crawl'}", ("larryCrawlingSkeletonAnimation", larry)), Coroutine("PlayCrawlingAnimation"));
            Engine.RunFor(0.4f);
            Assert.Equal("crawl", Playing(larry));
            Assert.True(crawl.IsActive());
            Engine.RunFor(0.2f);
            Assert.False(crawl.IsActive());
        }

        [Fact]
        public void UpstairsDroneShowsItsIdleWhenActiveCutsToTheEndAndHidesWhenTheCutIsSkipped()
        {
            SkeletonAnimation drone = Skeleton("Drone", "", "idle:1", "cut:1");
            drone.gameObject.SetActive(false);
            LeftysUpstairs_DroneAnimationController controller = Placed<LeftysUpstairs_DroneAnimationController>("Drone controller",
                "{'droneActiveExpression':" + BoolExpression("var-drone", true) + ",'idleAnimation':'idle','cutAnimation':'cut'}", ("droneAnimationSkeleton", drone));
            Engine.RunFrame();
            Assert.True(drone.gameObject.activeSelf);
            Assert.Equal("idle", Playing(drone));

            CBAction cut = Play(controller, Coroutine("PlayCutAnimation"));
            Engine.RunFor(0.5f);
            Assert.Equal("cut", Playing(drone));
            Assert.True(cut.IsActive());
            Engine.RunFor(0.6f);
            Assert.False(cut.IsActive());

            Play(controller, Invoke("PlayIdleAnimation"));
            Engine.RunFrames(2);
            Assert.Equal("idle", Playing(drone));
            Play(controller, Cutscene(Coroutine("PlayCutAnimation", "SkipDroneCutAnimation")));
            Engine.RunFor(0.3f);
            actions.SkipActions();
            Engine.RunFrames(2);
            Assert.False(drone.gameObject.activeSelf);
        }

        [Fact]
        public void BreweryMachineShowsItsStateStartsUpToTheEndAndJumpsToRunningWhenSkipped()
        {
            SkeletonAnimation machine = Skeleton("Brewing machine", "", "starting:1", "running:1", "empty:1", "ingredients:1");
            LeftysBrewery_BrewingMachineAnimationController controller = Placed<LeftysBrewery_BrewingMachineAnimationController>("Machine controller",
                "{'brewingMachineRunningVariableData':" + BoolVariable("var-brewing", false) + ",'ingredientsInMachineExpressionData':" + BoolExpression("var-ingredients", true) +
                ",'machineStartingAnimation':'starting','runningAnimation':'running','emptyState':'empty','ingredientsState':'ingredients'}", ("brewingMachineSkeletonAnimation", machine));
            Engine.RunFrame();
            Assert.Equal("ingredients", Playing(machine));

            CBAction start = Play(controller, Coroutine("PlayStartingAnimation"));
            Engine.RunFor(0.5f);
            Assert.Equal("starting", Playing(machine));
            Engine.RunFor(0.6f);
            Assert.False(start.IsActive());

            Play(controller, Invoke("SetEmptyState"));
            Engine.RunFrames(2);
            Assert.Equal("empty", Playing(machine));
            Play(controller, Cutscene(Coroutine("PlayStartingAnimation", "Skip")));
            Engine.RunFor(0.3f);
            actions.SkipActions();
            Engine.RunFrames(2);
            Assert.Equal("running", Playing(machine));
            Assert.True(machine.AnimationState.GetCurrent(0).Loop);
        }

        [Fact]
        public void JailPeepholeStartsClosedOpensToTheEndShowsTheEyesAndClearsThemWhenClosing()
        {
            SkeletonAnimation eyes = Skeleton("Eyes", "", "blink:0.5", "roll:0.5", "angry:1", "annoyed:1", "neutral:1", "scared:1", "sceptical:1");
            SkeletonAnimation peephole = Skeleton("Peephole", "", "closed:1", "closing:0.5", "open:1", "opening:0.5");
            Jail_PeepholeAnimationController controller = Placed<Jail_PeepholeAnimationController>("Peephole controller", "{'eyesBlinkAnimation':'blink','eyeRollAnimation':'roll'," +
                "'eyesAngryState':'angry','eyesAnnoyedState':'annoyed','eyesNeutralState':'neutral','eyesScaredState':'scared','eyesScepticalState':'sceptical'," +
                "'peepholeClosedState':'closed','peepholeClosingAnimation':'closing','peepholeOpenState':'open','peepholeOpeningAnimation':'opening'}",
                ("eyesAnimationSkeleton", eyes), ("peepholeAnimationSkeleton", peephole));
            Engine.RunFrame();
            Assert.Equal("closed", Playing(peephole));

            CBAction opening = Play(controller, Coroutine("PlayPeepholeOpeningAnimation"));
            Engine.RunFor(0.3f);
            Assert.Equal("opening", Playing(peephole));
            Engine.RunFor(0.3f);
            Assert.False(opening.IsActive());

            Play(controller, Invoke("SetScaredState"));
            Engine.RunFrames(2);
            Assert.Equal("scared", Playing(eyes));
            CBAction closing = Play(controller, Coroutine("PlayPeepholeClosingAnimation"));
            Engine.RunFor(0.3f);
            Assert.Null(Playing(eyes));
            Assert.Equal("closing", Playing(peephole));
            Engine.RunFor(0.3f);
            Assert.False(closing.IsActive());
        }

        [Fact]
        public void BarRoomSpiderFallsInThenIdlesOrClimbsTheTvSwitchesChannelsSparksFollowTheirExpressionAndThePosterSteamsEveryTwentyMinutes()
        {
            SkeletonAnimation spider = Skeleton("Spider", "", "none:1", "climb:0.5", "falling:0.5", "idle:0.5", "legs:0.5", "pincers:0.5");
            List<string> started = Started(spider);
            Placed<LeftysBarRoom_SpiderAnimationController>("Spider controller", "{'noSpiderAnimation':'none','spiderClimbUpAnimation':'climb','spiderFallingAnimation':'falling'," +
                "'spiderIdleAnimation':'idle','spiderLegsAnimation':'legs','spiderPincersAnimation':'pincers'}", c =>
                {
                    Set(c, "spiderSkeletonAnimation", spider);
                    Set(c, "noSpiderAnimationAction", PropAction(c, Invoke("PlayNoSpiderAnimation")));
                    Set(c, "fallingAnimationAction", PropAction(c, Coroutine("PlaySpiderFallingAnimation"), Invoke("UpdateRandomAnimationState")));
                    Set(c, "climbUpAnimationAction", PropAction(c, Coroutine("PlaySpiderClimbUpAnimation"), Invoke("SetSpiderInvisibleState")));
                    Set(c, "playRandomAnimationAction", PropAction(c, Coroutine("PlaySpiderIdleAnimation"), Invoke("UpdateRandomAnimationState")));
                });
            GameObject[] channels = { new GameObject("Channel 1"), new GameObject("Channel 2") };
            Array.ForEach(channels, c => c.SetActive(false));
            Placed<LeftsBarRoom_TVAnimationController>("TV", "{}", ("gameObjectList", channels));
            ParticleSystem sparks = new GameObject("Sparks").AddComponent<ParticleSystem>();
            LeftysBarRoom_SparkParticleController sparkController = Placed<LeftysBarRoom_SparkParticleController>("Spark controller",
                "{'sparksActiveExpression':" + BoolExpression("var-sparks", false) + "}", ("particleSystem", sparks));
            SkeletonAnimation steam = Skeleton("Steam", "", "steam:1");
            LeftysBarRoom_SteamAnimationController steamController = Placed<LeftysBarRoom_SteamAnimationController>("Steam controller", "{'steamAnimation':'steam','breweryStateExpression':" +
                BoolExpression("var-brewery", false) + ",'steamSFX':{'name':'hiss','m_Length':30}}", ("steamSkeletonAnimation", steam));
            SkeletonAnimation poster = Skeleton("Poster", "", "steam:1");
            Placed<LeftysBarRoom_PosterAnimationController>("Poster controller", "{'steamAnimation':'steam'}", ("steamSkeletonAnimation", poster));
            Engine.RunFrames(2);
            Assert.Equal(new[] { "none" }, started);
            Assert.False(sparks.isPlaying);

            Engine.RunFor(9.5f);
            Assert.DoesNotContain(channels, c => c.activeSelf);
            Engine.RunFor(4.6f);
            Assert.Single(channels, c => c.activeSelf);
            Assert.Null(Playing(steam));
            SetFlag("var-brewery", true);
            Engine.RunFor(4.5f);
            Assert.Null(Playing(steam));
            Engine.RunFor(13f);
            Assert.Equal("steam", Playing(steam));
            Assert.True(Sounding((AudioClip)Get(steamController, "steamSFX")));
            Assert.Equal("falling", started[1]);
            Assert.Contains(started[2], new[] { "idle", "climb" });

            Play(sparkController, Invoke("Play"));
            Engine.RunFrames(2);
            Assert.True(sparks.isPlaying);

            Time.timeScale = 100f;
            Engine.RunFor(1150f);
            Assert.Null(Playing(poster));
            Engine.RunFor(40f);
            Assert.Equal("steam", Playing(poster));
        }

        [Fact]
        public void RestRoomToiletShowsTheBandAidOfItsExpressionStrainsWithItsSoundOnlyInTheLongOneAndTheSpiderPicksAnAnimation()
        {
            SkeletonAnimation becky = Skeleton("Becky", "'slots':[{'name':'band-aid-slot','attachments':['band-aid']}]", "tense:0.5", "combined:0.5", "after:1", "before:1", "during:1");
            LeftysRestRoom_ToiletAnimationController toilet = Placed<LeftysRestRoom_ToiletAnimationController>("Toilet controller", "{'bandAidActiveExpression':" + BoolExpression("var-band-aid", false) +
                ",'beckyOnToiletExpression':" + BoolExpression("var-on-toilet", true) + ",'beckyLeftExpression':" + BoolExpression("var-left", false) + ",'bandAidSlot':'band-aid-slot','bandAidAttachement':'band-aid'," +
                "'legsTenseAnimation':'tense','combinedLongerAnimation':'combined','waitAfterAnimation':'after','waitBeforeAnimation':'before','waitDuringAnimation':'during','waitBetweenAnimations':1," +
                "'shitSFX':{'name':'strain','m_Length':30}}", ("beckySkeletonAnimation", becky));
            SkeletonAnimation spider = Skeleton("Spider", "", "idle:1", "legs:1", "pincers:1");
            Placed<LeftysRestRoom_SpiderAnimationController>("Spider controller", "{'spiderIdleAnimation':'idle','spiderLegsAnimation':'legs','spiderPincersAnimation':'pincers','pauseBetweenCycles':2}",
                ("spiderSkeletonAnimation", spider));
            Engine.RunFrame();
            Assert.Null(becky.Skeleton.FindSlot("band-aid-slot").Attachment);
            SetFlag("var-band-aid", true);
            Assert.Equal("band-aid", becky.Skeleton.FindSlot("band-aid-slot").Attachment.Name);

            Engine.RunFor(1.2f);
            Assert.Contains(Playing(becky), new[] { "tense", "combined" });
            Assert.Equal(Playing(becky) == "combined", Sounding((AudioClip)Get(toilet, "shitSFX")));
            CBAction inactive = Play(toilet, Coroutine("SetAnimationStateInActive"));
            Engine.RunFor(0.2f);
            Assert.True(inactive.IsActive());
            Engine.RunFor(0.4f);
            Assert.False(inactive.IsActive());
            Assert.Equal("during", Playing(becky));
            Assert.Null(Playing(spider));
            Engine.RunFor(2f);
            Assert.Contains(Playing(spider), new[] { "idle", "legs", "pincers" });
        }

        [Fact]
        public void VoiceOverShowsTheObjectAndLightsTheLightOnlyWhileTheirCharacterSpeaks()
        {
            GameObject bubble = new GameObject("Talk indicator");
            Placed<VoiceOverGameObjectController>("Indicator", "{'controlledCharacterRef':{'KeyId':'char-larry'}}", ("targetGameObject", bubble));
            Light light = Placed<VoiceOverLightAnimationController>("Larry light", "{'controlledCharacterRef':{'KeyId':'char-larry'}}", c => c.gameObject.AddComponent<Light>().intensity = 2f)
                .GetComponent<Light>();
            VoiceOverSystem voiceOvers = SystemManager.GetSystem<VoiceOverSystem>();
            ZalveTec.Databases.CBDatabaseRef larry = new ZalveTec.Databases.CBDatabaseRef("char-larry"), hello = new ZalveTec.Databases.CBDatabaseRef("vo-hello");
            Engine.RunFrame();
            Assert.False(bubble.activeSelf);
            Assert.Equal(0f, light.intensity);

            voiceOvers.StartCharacterVoiceOver(new ZalveTec.Databases.CBDatabaseRef("char-bartender"), hello, false);
            Engine.RunFrames(2);
            Assert.False(bubble.activeSelf);
            voiceOvers.StartCharacterVoiceOver(larry, hello, false);
            Engine.RunFrames(2);
            Assert.True(bubble.activeSelf);
            Assert.Equal(2f, light.intensity);

            voiceOvers.StopCharacterVoiceOver(larry);
            Assert.False(bubble.activeSelf);
            Assert.Equal(0f, light.intensity);
        }

        [Fact]
        public void PierBearTalksUntilSkippedTheRatEntersOrDropsWhenSkippedAndThePigeonIdlesAndPlaysItsScenes()
        {
            SkeletonAnimation bear = Skeleton("Bear", "", "talking:1", "state:1");
            Pier69Amusement_BearAnimationController bearController = Placed<Pier69Amusement_BearAnimationController>("Bear controller", "{'musicNeededVariableData':{'savegameId':'var-music','value':0}," +
                "'weddingDoneVariableData':{'savegameId':'var-wedding','value':0},'bearTalkingAnimation':'talking','bearState':'state'}", ("bearSkeletonAnimation", bear));
            SkeletonAnimation rat = Skeleton("Rat", "", "enter:1", "bite:1", "idle:0.5", "blink:0.5", "tail:0.5");
            Pier69Amusement_RatAnimationController ratController = Placed<Pier69Amusement_RatAnimationController>("Rat controller", "{'ratActiveExpression':" + BoolExpression("var-rat", false) +
                ",'ratEnterAnimation':'enter','ratBiteAnimation':'bite','ratIdleAnimation':'idle','ratBlinkAnimation':'blink','ratTailAnimation':'tail'}", ("ratAnimationSkeleton", rat));
            SkeletonAnimation pigeon = Skeleton("Pigeon", "", "blink:0.5", "wait:1", "idle:0.5", "deny:0.5", "peck:0.5", "sick:0.5", "start:0.5", "fly:0.5", "shit:0.5", "shit-only:0.5");
            Pier69_PidgeonAnimationController pigeonController = Placed<Pier69_PidgeonAnimationController>("Pigeon controller", "{'pidgeonActiveExpression':" + BoolExpression("var-pigeon", true) +
                ",'blinkAnimation':'blink','waitAnimation':'wait','idleAnimation':'idle','denyAnimation':'deny','peckAnimation':'peck','getSickAnimation':'sick','startAnimation':'start'," +
                "'flyAnimation':'fly','shitAnimation':'shit','shitOnlyAnimation':'shit-only','idleCoolDownRange':{'x':1,'y':1}}", ("pidgeonSkeletonAnimation", pigeon));
            Engine.RunFrame();
            Assert.Equal("talking", Playing(bear));
            Assert.Null(Playing(rat));
            Assert.Equal("wait", Playing(pigeon));

            Play(bearController, Invoke("Skip"));
            CBAction enter = Play(ratController, Coroutine("PlayEnterAnimation"));
            Engine.RunFor(0.5f);
            Assert.Equal("state", Playing(bear));
            Assert.False(bear.AnimationState.GetCurrent(0).Loop);
            Assert.Equal("enter", Playing(rat));
            Assert.Equal("wait", Playing(pigeon));
            Engine.RunFor(0.6f);
            Assert.False(enter.IsActive());
            Assert.Equal("idle", Playing(pigeon));
            Engine.RunFor(0.5f);
            Assert.Equal("wait", Playing(pigeon));

            Play(ratController, Cutscene(Coroutine("PlayBiteAnimation", "SkipDroppingRat")));
            CBAction peck = Play(pigeonController, Coroutine("PlayPeckAnimation"));
            Engine.RunFor(0.3f);
            Assert.Equal("bite", Playing(rat));
            Assert.Equal("peck", Playing(pigeon));
            actions.SkipActions();
            Engine.RunFrames(2);
            Assert.Equal("idle", Playing(rat));
            Engine.RunFor(0.3f);
            Assert.False(peck.IsActive());
            Assert.Equal("wait", Playing(pigeon));
            Engine.RunFor(7f);
            Assert.Contains(Playing(rat), new[] { "blink", "tail" });

            SetFlag("var-pigeon", false);
            Assert.False(pigeon.gameObject.activeSelf);
        }

        [Fact]
        public void SmokeyBearSmokesInFrontOfTheMainSkeletonWhenItStartsAListedAnimation()
        {
            SkeletonAnimation main = Skeleton("Smokey", "", "puff:1", "stand:1");
            main.GetComponent<MeshRenderer>().sortingOrder = 4;
            main.Skeleton.FlipX = true;
            SkeletonAnimation smoke = Skeleton("Smoke", "", "smoke:0.5");
            smoke.gameObject.SetActive(false);
            SmokeyBearSmokeController controller = smoke.gameObject.AddComponent<SmokeyBearSmokeController>();
            JsonUtility.FromJsonOverwrite("{'smokeAnimationList':{'list':[{'Animation':'puff','SmokeAnimation':'smoke'}]}}".Replace('\'', '"'), controller);
            Set(controller, "mainRenderer", main.GetComponent<MeshRenderer>());
            Set(controller, "mainAnimator", main);
            smoke.gameObject.SetActive(true);
            Engine.RunFrame();

            main.AnimationState.SetAnimation(0, "stand", true);
            Assert.Null(Playing(smoke));
            main.AnimationState.SetAnimation(0, "puff", false);
            Assert.Equal("smoke", Playing(smoke));
            Assert.Equal(5, smoke.GetComponent<MeshRenderer>().sortingOrder);
            Assert.True(smoke.Skeleton.FlipX);
            Engine.RunFor(0.6f);
            Assert.Null(Playing(smoke));
        }

        [Fact]
        public void PruneHubBalloonsLoopUntilTheirExpressionTurnsFalseAndTheCrowdAndLightsLoopOnTheirTracks()
        {
            SkeletonAnimation balloons = Skeleton("Balloons", "", "balloons:1");
            PruneIncHub_BalloonsAnimationController balloonController = Placed<PruneIncHub_BalloonsAnimationController>("Balloon controller",
                "{'balloonsActiveExpression':" + BoolExpression("var-balloons", true) + ",'balloonsAnimation':'balloons'}", ("balloonSkeletonAnimation", balloons));
            SkeletonAnimation crowd = Skeleton("Crowd", "", "c1:1", "c2:1", "c3:1", "c4:1", "c5:1", "c6:1", "c7:1", "c8:1", "shadow:1");
            Placed<PruneIncHub_CrowdAnimationController>("Crowd controller", "{'crowdActiveExpression':" + BoolExpression("var-crowd", true) + ",'crowd1Animation':'c1','crowd2Animation':'c2'," +
                "'crowd3Animation':'c3','crowd4Animation':'c4','crowd5Animation':'c5','crowd6Animation':'c6','crowd7Animation':'c7','crowd8Animation':'c8','crowdShadowAnimation':'shadow'}", ("crowdSkeletonAnimation", crowd));
            SkeletonAnimation[] lights = { Skeleton("Lights 1", "", "one:1"), Skeleton("Lights 2", "", "two:1"), Skeleton("Lights 3", "", "three:1") };
            Placed<PruneIncHub_LightsAnimationController>("Lights", "{'lightsOneAnimation':'one','lightsTwoAnimation':'two','lightsThreeAnimation':'three'}",
                ("lightsOneSkeletonAnimation", lights[0]), ("lightsTwoSkeletonAnimation", lights[1]), ("lightsThreeSkeletonAnimation", lights[2]));
            Engine.RunFrame();

            Assert.Equal("balloons", Playing(balloons));
            Assert.Equal(new[] { "c1", "c2", "c3", "c4", "c5", "c6", "c7", "c8", "shadow" }, Enumerable.Range(0, 9).Select(t => Playing(crowd, t)));
            Assert.True(crowd.AnimationState.GetCurrent(8).Loop);
            Assert.Equal(new[] { "one", "two", "three" }, lights.Select((l, t) => Playing(l, t)));

            SetFlag("var-balloons", false);
            Assert.Null(Playing(balloons));
            Assert.False(balloonController.gameObject.activeSelf);
        }

        [Fact]
        public void KeyNoteCrowdAnimatesBeforeTheKeynoteAndThePodestShowsThePhoneGlowsAndExplodes()
        {
            string[] dudes = Enumerable.Range(1, 17).Select(i => "d" + i).ToArray();
            SkeletonAnimation crowd = Skeleton("Crowd", "", dudes.Select(d => d + ":1").ToArray());
            Placed<PruneKeyNote_CrowdAnimationController>("Crowd controller", "{'afterKeynoteExpressionData':" + BoolExpression("var-after-keynote", false) + "," +
                string.Join(",", Enumerable.Range(1, 17).Select(i => "'dude" + i + "':'d" + i + "'")) + "}", ("crowdSkeletonAnimation", crowd));
            SkeletonAnimation podest = Skeleton("Podest", "", "pi-visible:1", "pedestal:1", "rising:1", "glow1-in:0.5", "glow1:1", "glow2-in:0.5", "glow2:1", "explosion:1");
            PruneKeyNote_PodestAnimationController controller = Placed<PruneKeyNote_PodestAnimationController>("Podest controller", "{'piPhoneOnStageExpressionData':" + BoolExpression("var-on-stage", true) +
                ",'piVisibleState':'pi-visible','pedestalState':'pedestal','podestRisingAnimation':'rising','piPhoneGlowing1_InAnimation':'glow1-in','piPhoneGlowing1Animation':'glow1'," +
                "'piPhoneGlowing2_InAnimation':'glow2-in','piPhoneGlowing2Animation':'glow2','explosionAnimation':'explosion'}", ("podestSkeletonAnimation", podest));
            Engine.RunFrame();
            Assert.Equal(dudes, Enumerable.Range(0, 17).Select(t => Playing(crowd, t)));
            Assert.Equal("pi-visible", Playing(podest));
            Assert.Equal("pedestal", Playing(podest, 1));

            CBAction glow = Play(controller, Coroutine("PlayPiPhoneGlowing1Animation"));
            Engine.RunFor(0.3f);
            Assert.Equal("glow1-in", Playing(podest));
            Engine.RunFor(0.3f);
            Assert.Equal("glow1", Playing(podest));
            Assert.False(glow.IsActive());
            Play(controller, Invoke("SkipPiPhoneGlowing2"));
            Engine.RunFrames(2);
            Assert.Equal("glow2", Playing(podest));
            Assert.Equal("pedestal", Playing(podest, 1));
            CBAction explosion = Play(controller, Coroutine("PlayExplosionAnimation"));
            Engine.RunFor(0.9f);
            Assert.True(explosion.IsActive());
            Engine.RunFor(0.2f);
            Assert.False(explosion.IsActive());
        }

        [Fact]
        public void PruneTechMachineShowsThePhoneBatteryAndBoardStatesOfItsExpressionsOnTheirOwnTracks()
        {
            SkeletonAnimation machine = Skeleton("QA machine", "", "phone-normal:1", "phone-cooled:1", "phone-mirror:1", "phone-chainmail:1", "phone-alu:1", "phone-molten:1",
                "battery-normal:1", "battery-hole:1", "battery-taken:1", "board-normal:1", "board-burnt:1");
            Placed<PruneTech_PrototypeStateController>("Prototype", "{'isChainmailState':" + BoolExpression("var-chainmail", false) + ",'isCooledState':" + BoolExpression("var-cooled", false) +
                ",'isMoltenState':" + BoolExpression("var-molten", false) + ",'isMirrorState':" + BoolExpression("var-mirror", false) + ",'isAluState':" + BoolExpression("var-alu", false) +
                ",'phoneNormalState':'phone-normal','phoneCooledState':'phone-cooled','phoneMirrorState':'phone-mirror','phoneChainmailState':'phone-chainmail','phoneAluState':'phone-alu','phoneMoltenState':'phone-molten'}",
                ("qAMachineSkeletonAnimation", machine));
            Placed<PruneTech_BatteryController>("Battery", "{'isBatteryReachableExpressionData':" + BoolExpression("var-reachable", false) + ",'isBatteryTakenExpressionData':" + BoolExpression("var-taken", false) +
                ",'batteryNormalState':'battery-normal','batteryHoleState':'battery-hole','batteryTakenState':'battery-taken'}", ("qAMachineSkeletonAnimation", machine));
            PruneTech_BoardController board = Placed<PruneTech_BoardController>("Board", "{'isWhiteBoardBurntExpressionData':" + BoolExpression("var-burnt", false) +
                ",'boardNormalState':'board-normal','boardBurntState':'board-burnt'}", ("qAMachineSkeletonAnimation", machine));
            SkeletonAnimation arm = Skeleton("Arm", "", "new-phone:1", "waiting:1");
            PruneTech_MachineArmController armController = Placed<PruneTech_MachineArmController>("Arm controller", "{'newPhoneAnimation':'new-phone','armWaitingState':'waiting'}", ("qAMachineArmSkeletonAnimation", arm));
            Engine.RunFrame();
            Assert.Equal(new[] { "phone-normal", "battery-normal", "board-normal" }, Enumerable.Range(0, 3).Select(t => Playing(machine, t)));
            Assert.Equal("waiting", Playing(arm));

            SetFlag("var-molten", true);
            SetFlag("var-reachable", true);
            SetFlag("var-burnt", true);
            Assert.Equal(new[] { "phone-molten", "battery-hole", "board-burnt" }, Enumerable.Range(0, 3).Select(t => Playing(machine, t)));
            SetFlag("var-mirror", true);
            SetFlag("var-taken", true);
            Assert.Equal(new[] { "phone-mirror", "battery-taken", "board-burnt" }, Enumerable.Range(0, 3).Select(t => Playing(machine, t)));
            Assert.True(machine.AnimationState.GetCurrent(0).Loop);

            board.Clear();
            Assert.Equal("new-phone", armController.PlayNewPhoneAnimation().Animation.Name);
            Engine.RunFrame();
            Assert.Null(Playing(machine, 2));
            Assert.Equal("phone-mirror", Playing(machine));
            Assert.Equal("new-phone", Playing(arm));
        }

        [Fact]
        public void StripScreensShowOneStateEachOnEveryUpdateAndTheGlassCaseBreaksIntoItsBrokenLoop()
        {
            List<GameObject>[] screens = Enumerable.Range(1, 3).Select(s => Enumerable.Range(1, 2).Select(i => new GameObject("Screen " + s + " state " + i)).ToList()).ToArray();
            Placed<StripGym_ScreenStatesController>("Screens", "{}", c =>
            {
                Set(c, "screen1States", screens[0]);
                Set(c, "screen2States", screens[1]);
                Set(c, "screen3States", screens[2]);
                Set(c, "waitForNextScreenUpdate", PropAction(c, Wait(1f), Invoke("UpdateScreens")));
                Set(c, "updateScreensAction", PropAction(c, Invoke("updateScreen1"), Invoke("updateScreen2"), Invoke("updateScreen3")));
            });
            SkeletonAnimation glass = Skeleton("Glass case", "", "broken:1", "breaking:0.5");
            StripHipsterBar_GlassShowCaseAnimationController glassController = Placed<StripHipsterBar_GlassShowCaseAnimationController>("Glass controller",
                "{'caseBrokenExpressionData':" + BoolExpression("var-glass-broken", false) + ",'glassBrokenAnimation':'broken','breakingAnimation':'breaking'}", ("caseSkeletonAnimation", glass));
            Engine.RunFrames(2);
            Assert.All(screens, states => Assert.DoesNotContain(states, s => s.activeSelf));
            Assert.Null(Playing(glass));

            CBAction breaking = Play(glassController, Coroutine("PlayBreakingAnimation"), Invoke("SetCaseBrokenState"));
            Engine.RunFor(0.3f);
            Assert.Equal("breaking", Playing(glass));
            Engine.RunFor(0.9f);
            Assert.Equal("broken", Playing(glass));
            Assert.True(glass.AnimationState.GetCurrent(0).Loop);
            Assert.False(breaking.IsActive());
            Assert.All(screens, states => Assert.Single(states, s => s.activeSelf));
            Engine.RunFor(1.2f);
            Assert.All(screens, states => Assert.Single(states, s => s.activeSelf));
        }

        [Fact]
        public void AtmoLoopFadesInWhenEnabledAndOutWhenDisabledTheSnapshotTakesOverAndTheSparkSoundEndsWithoutParticles()
        {
            GameObject atmo = new GameObject("Atmo loop");
            AudioSource loop = atmo.AddComponent<AudioSource>();
            JsonUtility.FromJsonOverwrite("{'m_Clip':{'name':'rain','m_Length':5},'m_PlayOnAwake':false}".Replace('\'', '"'), loop);
            atmo.SetActive(false);
            DSA_AtmoAudioSystem atmoSystem = Placed<DSA_AtmoAudioSystem>("Atmo", "{'volume':0.8,'fadeInConfig':{'Duration':1},'fadeOutConfig':{'Duration':0.5}}", c => c.AtmoObject = atmo);
            DSA_AudioSnapshotScript snapshot = Placed<DSA_AudioSnapshotScript>("Snapshot", "{'SceneSnapshot':{'m_AudioMixer':{'m_ExposedParameters':[{'name':'AtmoVolume','value':0}]}," +
                "'m_Values':[{'name':'AtmoVolume','value':-12}]}}");
            GameObject sparkSound = new GameObject("Spark sound");
            Placed<DSA_SparkParticleSFX>("Sparks", "{}", c => { c.gameObject.AddComponent<ParticleSystem>(); Set(c, "particleSFX", sparkSound); });

            Engine.RunFor(0.5f);
            Assert.True(atmo.activeSelf);
            Assert.True(loop.isPlaying && loop.loop);
            Assert.InRange(loop.volume, 0.3f, 0.5f);
            Assert.True(snapshot.SceneSnapshot.audioMixer.GetFloat("AtmoVolume", out float atmoVolume));
            Assert.Equal(-12f, atmoVolume);
            Assert.False(sparkSound.activeSelf);
            Engine.RunFor(0.6f);
            Assert.Equal(0.8f, loop.volume);

            atmoSystem.enabled = false;
            Engine.RunFor(0.3f);
            Assert.InRange(loop.volume, 0.2f, 0.6f);
            Engine.RunFor(0.3f);
            Assert.False(loop.isPlaying);
            Assert.False(atmo.activeSelf);
        }

        [Fact]
        public void LegacyAnimationPlaysOnItsExposedCallAndTheSkipAndScrollAnimatorsMoveWithTime()
        {
            Animation legacy = Placed<Animation>("Legacy", "{'m_Animations':[{'name':'wave','m_Length':1}],'m_PlayAutomatically':false}");
            AnimationTest player = Placed<AnimationTest>("Player", "{'animationRef':{'animationName':'wave'}}", c => Set(Get(c, "animationRef"), "linkedAnimationComponent", legacy));
            SkipAnimator skip = Placed<SkipAnimator>("Skip", "{'minScale':1,'maxScale':2,'scaleDuration':2,'minRotation':0,'maxRotation':90,'rotationDuration':1}");
            SpriteRenderer sprite = new GameObject("Scrolling").AddComponent<SpriteRenderer>();
            sprite.sharedMaterial = new Material((Shader)null) { name = "Water" };
            sprite.color = Color.red;
            Placed<SpriteTextureScrollAnimator>("Scroll", "{'speed':2}", ("spriteRenderer", sprite));

            Play(player, Invoke("Play"));
            Engine.RunFor(0.5f);
            Assert.True(legacy.IsPlaying("wave"));
            Assert.Equal(1.25f, skip.transform.localScale.x, 0.01f);
            Assert.Equal(45f, skip.transform.localEulerAngles.z, 0.5f);
            Assert.Equal(-1f, sprite.material.mainTextureOffset.y, 0.01f);
            Assert.Equal(Color.red, sprite.material.color);
            Assert.Equal("Water (Instance)", sprite.sharedMaterial.name);
            Engine.RunFor(0.6f);
            Assert.False(legacy.IsPlaying("wave"));
        }

        [Fact]
        public void GeckoComesInIdlesAsOftenAsItsExpressionSaysAndGoesOutThroughItsActions()
        {
            SkeletonAnimation gecko = Skeleton("Gecko", "", "in:0.5", "on-screen:1", "idle:0.5", "out:0.5");
            List<string> started = Started(gecko);
            Placed<GeckoAnimationController>("Gecko controller", "{'numTimesIdleExpression':" + IntExpression("idles", 2) + "}", c =>
            {
                GeckoAnimationControllerAnimaions animations = c.gameObject.AddComponent<GeckoAnimationControllerAnimaions>();
                JsonUtility.FromJsonOverwrite("{'GeckoInAnimation':'in','GeckoOnScreenStateAnimation':'on-screen','GeckoIdleAnimation':'idle','GeckoOutAnimation':'out'}".Replace('\'', '"'), animations);
                animations.GeckoAnimationSkeleton = gecko;
                Set(c, "animations", animations);
                Set(c, "OffScreenAction", PropAction(c, Wait(0.2f), Invoke("changeState")));
                Set(c, "InAction", PropAction(c, Coroutine("playInAnimation"), Invoke("setOnScreenState")));
                Set(c, "OnScreenAction", PropAction(c, Coroutine("playIdleAnimation"), Invoke("changeState")));
                Set(c, "OutAction", PropAction(c, Coroutine("playOutAnimation"), Invoke("setOffScreenState")));
            });

            Engine.RunFor(1f);
            Assert.Equal(new[] { "in", "on-screen", "idle" }, started);
            Engine.RunFor(1.5f);
            Assert.Equal(new[] { "in", "on-screen", "idle", "out", "in" }, started.Take(5));
        }
    }
}
