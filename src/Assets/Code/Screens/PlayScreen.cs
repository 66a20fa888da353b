/*
 * Runs one race on a loaded level scene. The public init finds the level, spawns the car and the
 * world's play UI, and wires up pickups, sounds, missions and plugins. Only then does it set
 * initialized, which lets FixedUpdate and LateUpdate start working. FixedUpdate turns UI input
 * into car physics and tracks shake and distance, while LateUpdate moves, zooms and shakes the
 * camera, updates the time or distance label and checks whether the car fell or was lost. lose,
 * continueGame, finish and levelEnded move the race through PlayState, and levelEnded reports the
 * result on finished and disposes tracked subscriptions.
 */
using System;
using System.Collections.Generic;
using Assets.Code.Advanced;
using Assets.Code.Cars;
using Assets.Code.Endless;
using static Assets.Code.Endless.PlayerMissions;
using Assets.Code.GamePlugins;
using Assets.Code.Models;
using Assets.Code.Modules.Puzzle;
using Assets.Code.FensaniaCodeEvents;
using Assets.Code.Screens.Coins;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.PlayUI;
using Assets.Code.Utils;
using Assets.MiniScripts.CodeEvents;
using Assets.modules.code_events.Events;
using Assets.modules.module_sounds;
using DG.Tweening;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Components.DebugConsole;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Logger;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using Coroutine = com.beltelor.LORVARELLib.Concurrent.Coroutine;
using MissionEvent = Assets.Code.Screens.Events.ScreenEventMission;

namespace Assets.Code.Screens
{
    /// <summary>
    /// The IMB_ interfaces match the FixedUpdate, OnEnable and LateUpdate methods below. A static
    /// Option keeps the latest instance, but instance only exposes it once the public init has
    /// finished.
    /// </summary>
    public class PlayScreen : Screen, IMB_FixedUpdate, IMB_OnEnable, IMB_LateUpdate
    {
        public Camera camera;

        [SerializeField]
        private float cameraShakeMagnitude = 0.2f;

        [SerializeField]
        private float cameraShakeThreshold = 10f;

        /// <summary>
        /// FormerlySerializedAs keeps values that were saved under the name distanceText. The label
        /// shows whole seconds of play time in normal levels and meters in the endless level, and
        /// timeDistanceLetter holds the matching unit.
        /// </summary>
        [SerializeField]
        [FormerlySerializedAs("distanceText")]
        private Text timeDistanceText;

        [SerializeField]
        private Text timeDistanceLetter;

        [SerializeField]
        private GameObject coinPrefab;

        /// <summary>
        /// Counts AchievementStar objects the car touched this race. init resets it to 0, and it is
        /// reported in LevelCompletedData.
        /// </summary>
        public readonly RxRef<int> achievementStars = new RxRef<int>();

        public Audio coinAudio;
        /// <summary>
        /// In world 1 level 1, the protected init counts pushes on this subject so the first and
        /// second puzzle piece can be reported to analytics.
        /// </summary>
        public readonly Subject<Unit> puzzlePartPickedUp = new Subject<Unit>();
        /// <summary>
        /// Only the first race since installation subscribes to this subject, turning each
        /// LevelEvent into an analytics report. Any value outside the four handled cases throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public readonly Subject<LevelEvent> levelEvents = new Subject<LevelEvent>();

        private BaseCar car;
        private EndlessLevel endless;
        private DrasatorEvents drasatorEvents;
        /// <summary>
        /// Lowest camera target height, measured above level.bottomLineZ.
        /// </summary>
        private const float MIN_CAMERA_Y = 4f;
        private readonly Subject<LevelCompletedData> _finished = new Subject<LevelCompletedData>();
        /// <summary>
        /// The car is lost once its y drops below this plus level.bottomLineZ. For example, with
        /// bottomLineZ 5 the limit is -15.
        /// </summary>
        private const float DEATH_Y = -20f;
        /// <summary>
        /// Moves PLAYING to FINISHED to WON on a finish, or PLAYING to LOST and back to PLAYING on
        /// a revive. lose, finish and continueGame each check the current value first.
        /// </summary>
        private readonly RxRef<PlayState> _state = new RxRef<PlayState>(PlayState.PLAYING);
        /// <summary>
        /// These three gates are handed to DrasatorPlayUI, and setControlsActive always sets all of
        /// them together.
        /// </summary>
        private readonly IRxRef<bool> _goEnabled = RxRef.a(true);
        private readonly IRxRef<bool> _tiltEnabled = RxRef.a(true);
        protected readonly IRxRef<bool> _actionsEnabled = RxRef.a(true);
        public readonly IRxRef<bool> animationsSkippable = RxRef.a(false);
        /// <summary>
        /// Time scale factor 0. pause switches it on, and both resume and continueGame switch it
        /// off.
        /// </summary>
        private readonly TimeScaleMultiplier stopTime = TimeScaleMultiplier.a(0, false);
        /// <summary>
        /// Time scale factor 5. It is switched off whenever animationsSkippable turns false or
        /// controls are reactivated.
        /// </summary>
        private readonly TimeScaleMultiplier spedUpAnimations = TimeScaleMultiplier.a(5, false);
        private readonly RxRef<int> _coins = new RxRef<int>();
        /// <summary>
        /// Seconds between FINISHED and WON. It is the level's own value when useFinishDelay is
        /// set, and 0.5 otherwise.
        /// </summary>
        private float finishDelaySeconds;
        private float shakeSeconds;
        /// <summary>
        /// Car velocity from the previous FixedUpdate, compared against the current velocity to
        /// detect hard impacts.
        /// </summary>
        private Vector2 prevVelocity;
        /// <summary>
        /// Together with startFrame, gives real time and frame count since init, used for the
        /// average fps in levelEnded.
        /// </summary>
        private float realStartTime;
        private int startFrame;
        private int reviveCount;
        private int drasatorEventsActivatedCount;
        /// <summary>
        /// Game time when driving began. For an AdvancedCar it keeps moving to now until
        /// startedDriving turns true, so play time counts from the first movement.
        /// </summary>
        private float startedDrivingTime;
        /// <summary>
        /// Last Time.time seen while PLAYING. Play time therefore stops growing as soon as the race
        /// leaves PLAYING.
        /// </summary>
        private float currentTime;
        private bool prevGoForward;
        private int clickedGoTimes;
        private int puzzlePartsCollected;
        public bool controlsActive { get; private set; } = true;
        /// <summary>
        /// Set by RCPlayUI's onRCFinished and cleared after each levelEnded, so a place never
        /// carries over into the next race.
        /// </summary>
        private Option<FinishPlace> finishedPlace = F.none<FinishPlace>();

        private GameObject levelGO;
        private Level level;
        private WorldBindingLevelPart worldLp;
        /// <summary>
        /// False until the public init completes, and set back to false by disable. It gates both
        /// update loops and the static instance.
        /// </summary>
        private bool initialized;
        /// <summary>
        /// Flipped by the A testing shortcut. It acts like a held accelerator.
        /// </summary>
        private bool toggledGoButton;
        /// <summary>
        /// Counts down once per FixedUpdate. Shake detection is suppressed while it is zero or
        /// above.
        /// </summary>
        private int pauseShakeframes;
        public bool pauseShake;
        private PlayUI.PlayUI playUI;
        private readonly Dictionary<int, int> activeCollisionSounds = new Dictionary<int, int>();
        private static Option<PlayScreen> _instance = F.none<PlayScreen>();
        /// <summary>
        /// Maps a sprite instance id to the hit sound configured for that sprite in the world level
        /// part.
        /// </summary>
        private Dictionary<int, SoundInfo> collisionSounds;
        private bool paused;
        /// <summary>
        /// When one of these options holds a value, it replaces the world's zoom, zoom speed or
        /// move speed in LateUpdate. setStartCarFunctionValues clears all three.
        /// </summary>
        public Option<float> customCameraZoom = F.none<float>();
        public Option<float> customCameraZoomSpeed = F.none<float>();
        public Option<float> customCameraMoveSpeed = F.none<float>();
        /// <summary>
        /// Extra shake requested from outside. It counts down in unscaled time, independently of
        /// the impact shake.
        /// </summary>
        [NonSerialized]
        public float customShakeSeconds;
        [NonSerialized]
        public float customShakeMagnitude;
        [NonSerialized]
        public bool moveCamera = true;

        private readonly RxRef<bool> _levelEnded = new RxRef<bool>();
        /// <summary>
        /// Whole meters from the endless start, never below 0. Both init and levelEnded reset it.
        /// </summary>
        private float distance;
        /// <summary>
        /// Once true, refreshMission does nothing more. init sets it back to false.
        /// </summary>
        public bool missionCompleted;
        private WorldLevelId currentWorldLevel;
        private WorldLevelId highestWorldLevel;
        /// <summary>
        /// Set by the callback given to DrasatorPlayUI and checked by the DontUsePowerup mission.
        /// </summary>
        private bool boostUsed;
        /// <summary>
        /// One-second timer that calls refreshMission. levelEnded stops it.
        /// </summary>
        private Coroutine missionPinger;
        /// <summary>
        /// Reset to 0 by init and reported in LevelCompletedData.
        /// </summary>
        public int totalDrasatorEventsCount;
        private Option<MissionDataWithDesc> currentMission = F.none<MissionDataWithDesc>();
        /// <summary>
        /// Stars touched this race, checked against the object id of a FindObject mission.
        /// </summary>
        private readonly List<AchievementStar> specialObjectsFound = new List<AchievementStar>();

        /// <summary>
        /// currentCameraPos is the smoothed target. The offset fields are a separate SmoothDamp
        /// state that is added on top of it.
        /// </summary>
        private Vector3 currentCameraPos;
        private Vector3 currentCameraOffset;
        private Vector3 cameraOffsetVelocity;
        public CameraOffsetData customCameraOffset;

        /// <summary>
        /// Hides the instance until init has succeeded, so callers never see a half-built screen.
        /// </summary>
        public static Option<PlayScreen> instance =>
            _instance.filter(ps => ps.initialized);

        public static Option<BaseCar> carInstance =>
            instance.map(ps => ps.car);

        /// <summary>
        /// Callbacks waiting for the next successful init. They are invoked once, then the whole
        /// event is cleared.
        /// </summary>
        private static event Act<PlayScreen> _onPlayScreenInitialized;

        public override bool useBackground => false;

        public override bool recordInHistory => false;

        /// <summary>
        /// Runs the callback at once if a ready instance exists. Otherwise it is queued until the
        /// end of the next successful init.
        /// </summary>
        public static void onPlayScreenInitialized(Act<PlayScreen> callback) =>
            instance.Do(ps => callback(ps), () => _onPlayScreenInitialized += callback);

        public Observable<LevelCompletedData> finished
        {
            get { return _finished; }
        }

        public IRxVal<PlayState> state
        {
            get { return _state; }
        }

        private IRxVal<int> coins
        {
            get { return _coins; }
        }

        /// <summary>
        /// Replaced with a new controller in setStartCarFunctionValues, which drops any running
        /// chase on init and on revive.
        /// </summary>
        private CameraChaseController chaseController = new CameraChaseController();
        /// <summary>
        /// Holds subscriptions that must be undone after a race, such as the restore of
        /// SoundEffectPlayer.volumeFromPosition. levelEnded and disable dispose it.
        /// </summary>
        private readonly DisposableTracker tracker = new DisposableTracker();

        public WorldLevelId currWorldLevel
        {
            get { return currentWorldLevel; }
        }

        public bool levelWon { get; private set; }

        /// <summary>
        /// Enabling controls also ends skippable and sped-up animations. Disabling leaves those
        /// settings as they are.
        /// </summary>
        public void setControlsActive(bool active)
        {
            if (active)
            {
                animationsSkippable.value = false;
                spedUpAnimations.active = false;
            }
            _goEnabled.value = _tiltEnabled.value = _actionsEnabled.value = active;
            controlsActive = active;
        }

        public void speedUpAnimations(bool speedUp) => spedUpAnimations.active = speedUp;

        /// <summary>
        /// Registers this screen as the static instance. instance stays none until the public init
        /// sets initialized.
        /// </summary>
        protected override void init()
        {
            _instance = this.some();

            camera.transparencySortMode = TransparencySortMode.Orthographic;

            animationsSkippable.subscribe(gameObject, skippable =>
            {
                if (!skippable) spedUpAnimations.active = false;
            });
            // Reads currentWorldLevel as it is at this point. Only world 1 level 1 reports the
            // first and second collected puzzle piece.
            if (currWorldLevel.worldNr == 1 && currentWorldLevel.levelNr == 1)
                puzzlePartPickedUp.subscribe(gameObject, _ =>
                {
                    puzzlePartsCollected++;
                    if (puzzlePartsCollected == 1)
                        analytics.report(AE_FirstRace.Action.First1stPuzzlePieceCollect);
                    if (puzzlePartsCollected == 2)
                        analytics.report(AE_FirstRace.Action.First2ndPuzzlePieceCollect);
                });
        }

        /// <summary>
        /// Adds debug console entries that push a fake win with fixed values and the chosen place.
        /// The race state itself is not changed.
        /// </summary>
        public void Start()
        {
            Act<uint> testFinishedAct = place =>
                _finished.push(new LevelCompletedData(
                    true, 111, achievementStars.value, clickedGoTimes, drasatorEventsActivatedCount, totalDrasatorEventsCount, puzzlePartsCollected, getLevelPlayTime(), 100,
                    F.opt(this.car as AdvancedCar).map(adv => new LevelCompletedAdvancedData(adv.backflips.value, adv.frontflips.value, adv.perfectRun.value)),
                    10000, F.some(new FinishPlace(place)), EndlessLevel.GameMode.Normal
                ));
            DConsole.instance.onShow += dc =>
            {
                var rc = dc.registrarFor("RC racing");
                rc.register("On Finished place 1st", () => testFinishedAct(1));
                rc.register("On Finished place 2nd", () => testFinishedAct(2));
                rc.register("On Finished place 3rd", () => testFinishedAct(3));
                rc.register("On Finished place 4th", () => testFinishedAct(4));
                rc.register("On Finished place 5th", () => testFinishedAct(5));
            };
        }

        /// <summary>
        /// Runs one physics step: reads controls, drives the car, updates counters and shake, and
        /// computes distance.
        /// </summary>
        public void FixedUpdate()
        {
            if (!initialized) return;

            CarInput carInput = playUI.fixedUpdateControls();
            // UI input or the toggle counts as forward, but only while controls are active. While
            // inactive, tilt is forced to 0.
            bool goForward = (carInput.forward || toggledGoButton) && controlsActive;
            bool goBack = carInput.back && controlsActive;
            float tilt = controlsActive ? carInput.tilt : 0f;

            if (goForward) analytics.report(AE_FirstRace.Action.FirstAcceleratePress);
            // In the editor, in debug builds and in the Windows player, the toggle adds forward
            // even while controls are inactive.
            if ((Application.isEditor || Debug.isDebugBuild) || Application.platform == RuntimePlatform.WindowsPlayer)
            {
                goForward |= toggledGoButton;
            }

            tilt = Mathf.Clamp(tilt, -1f, 1f);

            car.updatePhysics(goForward, goBack, tilt);
            // Keeps startedDrivingTime at now until the advanced car reports that driving has
            // started.
            if (this.car as AdvancedCar != null)
            {
                if (!((AdvancedCar)this.car).startedDriving)
                {
                    startedDrivingTime = Time.time;
                }
            }

            if (_state.value == PlayState.PLAYING)
            {
                currentTime = Time.time;
            }

            // Counts rising edges only. For example, press, release, press gives clickedGoTimes =
            // 2.
            if (prevGoForward != goForward)
            {
                prevGoForward = goForward;
                if (goForward)
                {
                    clickedGoTimes++;
                }
            }

            // Drives the car's custom audio only while forward or back is actually pressed.
            var continuous = (goForward || goBack) && controlsActive;
            if (this.car.carSprites && this.car.carSprites.customAudio)
            {
                car.carSprites.customAudio.fixedUpdate(continuous);
            }

            // Despite its name, this holds the current velocity. It is compared with last step's
            // velocity to detect an impact.
            var velocityChange = car.body.velocity;

            if (
                !shakeIsPaused() &&
                (prevVelocity - velocityChange).magnitude > cameraShakeThreshold)
            {
                shakeSeconds = 0.5f;
                worldLp.carShakeSound.playIfSet();
            }
            // After gotForce sets 5, the checks at 5, 4, 3, 2, 1 and 0 are all paused, so the next
            // six FixedUpdates skip shake detection.
            pauseShakeframes--;
            prevVelocity = velocityChange;
            // Counts one meter per 4 world units from the endless start, or from x 0 without an
            // EndlessLevel. For example, car x 102 and start x 2 give floor(100 / 4) = 25.
            var dist = Mathf.FloorToInt((car.body.transform.position.x - (endless?.playerStartPos.x ?? 0)) / 4.0f);
            this.distance = dist > 0 ? dist : 0;
        }

        /// <summary>
        /// Clamped at 0. For example, currentTime 40.5 and startedDrivingTime 10 give 30.5, which
        /// the label shows as 30.
        /// </summary>
        public float getLevelPlayTime()
        {
            return Mathf.Max(currentTime - startedDrivingTime, 0);
        }

        /// <summary>
        /// Runs after physics: testing shortcuts, camera target, shake, the label, camera smoothing
        /// and the loss checks.
        /// </summary>
        public void LateUpdate()
        {
            if (!initialized) return;

            // The shortcuts are R to restart, A to toggle the go button and F to finish.
            if (TestingShortcuts.enabled)
            {
                if (Input.GetKeyDown(KeyCode.R))
                    eventStream.push(ScreenEventRestartClicked.instance);
                if (Input.GetKeyDown(KeyCode.A))
                    toggledGoButton = !toggledGoButton;
                if (Input.GetKeyDown(KeyCode.F))
                    finish();
            }

            var carPos = car.body.transform.position;
            // Zoom shrinks as speed grows. For example, initialCameraZoom 20, cameraSpeedZoom 0.5
            // and speed 10 give 15. A custom zoom replaces this value entirely.
            var cameraZoom = currentWorld.initialCameraZoom - currentWorld.cameraSpeedZoom * car.body.velocity.magnitude;
            foreach (var zoom in customCameraZoom)
                cameraZoom = zoom;
            var cameraPos = new Vector3(carPos.x, carPos.y, cameraZoom);
            // Keeps the camera target at least MIN_CAMERA_Y above the bottom line. For example,
            // with bottomLineZ 0 and car y 1, the target y becomes 4.
            if (cameraPos.y < MIN_CAMERA_Y + level.bottomLineZ) cameraPos.y = MIN_CAMERA_Y + level.bottomLineZ;
            // The camera leads the car by 7 units along x, then the world's cameraY is added.
            cameraPos.x += 7;
            cameraPos.y += currentWorld.cameraY;

            // Unscaled time lets the shake wear off even while time is stopped or sped up.
            if (shakeSeconds > 0)
            {
                shakeSeconds -= Time.unscaledDeltaTime;
                cameraPos += Random.onUnitSphere * cameraShakeMagnitude;
            }
            if (this.customShakeSeconds > 0) {
                this.customShakeSeconds -= Time.unscaledDeltaTime;
                cameraPos += Random.onUnitSphere * this.customShakeMagnitude;
            }
            // A local copy, so holding the right mouse button in the editor freezes the camera
            // without changing the field.
            var moveCamera = this.moveCamera;
            if (Application.isEditor && Input.GetMouseButton(1)) moveCamera = false;
            if (currentWorldLevel.levelId == EndlessLevel.ENDLESS_LVL)
            {
                timeDistanceText.text = string.Format("{0}", distance);
                timeDistanceLetter.text = "m";
            } else
            {
                timeDistanceText.text = string.Format("{0}", Mathf.FloorToInt(getLevelPlayTime()));
                timeDistanceLetter.text = "s";
            }
            if (moveCamera)
            {
                var cameraMoveSpeed = currentWorld.cameraMoveChangeSpeed;
                foreach (var speed in customCameraMoveSpeed)
                    cameraMoveSpeed = speed;
                var cameraZoomSpeed = currentWorld.cameraZoomChangeSpeed;
                // Eases the extra offset toward customCameraOffset over its duration,
                // independently of the position smoothing.
                currentCameraOffset = Vector3.SmoothDamp(currentCameraOffset, customCameraOffset.offset, ref cameraOffsetVelocity, customCameraOffset.duration);
                foreach (var speed in customCameraZoomSpeed)
                    cameraZoomSpeed = speed;

                // Each axis moves a fraction deltaTime × speed of the remaining gap. For example,
                // 0.02 × 5 closes 10% per frame, and a fraction of 1 or more snaps straight to the
                // target.
                currentCameraPos = new Vector3(
                    Mathf.Lerp(currentCameraPos.x, cameraPos.x, Time.deltaTime * cameraMoveSpeed),
                    Mathf.Lerp(currentCameraPos.y, cameraPos.y, Time.deltaTime * cameraMoveSpeed),
                    Mathf.Lerp(currentCameraPos.z, cameraPos.z, Time.deltaTime * cameraZoomSpeed));
                var cameraFinalPos = currentCameraPos + currentCameraOffset;
                // While a chase runs, the controller takes the current camera position and the
                // normal target and decides the position.
                var newCamPosition = chaseController.state == CameraChaseController.ChaseState.None ? cameraFinalPos : chaseController.getCameraPos(camera.transform.position, cameraFinalPos);
                camera.transform.position = newCamPosition;
            }

            // Falling and car.lost are ignored while a Drasator event or boost runs, so those
            // sequences can move the car without ending the race. lose() itself only acts while
            // PLAYING.
            if (!drasatorEvents.eventRunning && !drasatorBoostRunning())
            {
                if (carPos.y < DEATH_Y + level.bottomLineZ)
                    lose();
                if (car.lost)
                    lose();
            }
        }

        /// <summary>
        /// Returns false for any play UI other than DrasatorPlayUI.
        /// </summary>
        private bool drasatorBoostRunning()
        {
            var drasator = this.playUI as DrasatorPlayUI;
            return drasator?.boostRunning ?? false;
        }

        public WorldBinding currentWorld { get; private set; }

        /// <summary>
        /// Resets camera overrides, chase, offset and controls, and is called by both init and
        /// continueGame. During init, carInstance is still none because initialized is false, so
        /// the gravity scale is only reset on a revive.
        /// </summary>
        public void setStartCarFunctionValues()
        {
            this.chaseController = new CameraChaseController();
            carInstance.Do(c => c.setGravityScale(1.0f));
            this.customCameraMoveSpeed = this.customCameraZoom = this.customCameraZoomSpeed = F.none<float>();
            this.cameraOffsetVelocity = this.currentCameraOffset = currentCameraPos = Vector3.zero;
            this.customCameraOffset = new CameraOffsetData(Vector3.zero, 0f);
            this.moveCamera = true;
            this.setControlsActive(true);
        }

        /// <summary>
        /// Builds a race in the already loaded scene and returns this screen. If the level objects
        /// are missing, it returns early and the screen stays inactive. The callers own the order:
        /// initDrasator must run before this, because boostModels is read here.
        /// </summary>
        public PlayScreen init(
            BaseCar carPrefab, Option<CarSprites> carSprites, WorldBinding world, string label, LevelId levelId, IRxVal<bool> moveGUIUp, 
            bool isTestMode, FensaniaPatluAnims drasatorAnimsPrefab, SoundInfo drasatorEventClickedSound, Option<MissionDataWithDesc> missionOpt,
            WorldLevelId currentWorldLevel, WorldLevelId highestLevel, GameCoinsModel coinsModel, Option<Act<DrasatorPlayUI.BoostType>> boostChosen
        )
        {
            DrasatorPrefs.instance.newRace();
            this.currentWorld = world;
 
            this.coinsModel = coinsModel;

            this.reviveCount = 0;
            this.nameSuffix = label;
            // Clears per-race counters before the car or UI can push events.
            this.puzzlePartsCollected = this.totalDrasatorEventsCount = drasatorEventsActivatedCount = 0;
            setStartCarFunctionValues();

            camera.farClipPlane = world.cameraFarClip;
            levelWon = false;
            specialObjectsFound.Clear();
            #region init

            // Both objects are looked up by fixed scene paths.
            levelGO = GameObject.Find("Level");
            var startLocation = GameObject.Find("Level/Start Position");

            // On this early return initialized stays false, so the instance stays hidden and
            // FixedUpdate and LateUpdate do nothing.
            if (levelGO == null || startLocation == null)
            {
                ILogExts.error(Log.d,
                    string.Format("Can't initialize level. [scene name={0}]", SceneManager.GetActiveScene().name) +
                    string.Format("[levelGO={0}][startPos={1}]", levelGO, startLocation)
                );
                return this;
            }
            // endless may be null. Code further on uses ?. on it, except for the start calls and
            // continueGame.
            level = levelGO.GetComponent<Level>();
            endless = FindObjectOfType<EndlessLevel>();
            // A missing world level part is logged and replaced by an empty one, so later reads of
            // its fields still have an object.
            this.worldLp = F.opt(level.worldBindingLp).getOrElse(delegate
            {
                ILogExts.error(Log.d, $"Level.worldBindingLp is empty on {label}");
                return new WorldBindingLevelPart();
            });
            WaterSplash.initWorld(worldLp.splashParticles);

            finishDelaySeconds = level.useFinishDelay ? level.finishDelaySeconds : 0.5f;
            #endregion
            prevGoForward = false;
            clickedGoTimes = 0;

            _coins.value = 0;
            distance = 0f;
            achievementStars.value = 0;
            toggledGoButton = false;
            realStartTime = Time.realtimeSinceStartup;
            startedDrivingTime = Time.time;
            startFrame = Time.frameCount;

            _state.value = PlayState.PLAYING;

            // The car is placed at the start marker with its z set to the world's carZ.
            car = Instantiate(carPrefab);
            car.transform.position = startLocation.transform.position.with3(z: F.some(world.carZ));
            // Sprites are optional. When given, they are attached with the level's car audio group
            // and the shadow is hidden.
            foreach (var cs in carSprites)
            {
                car.addSprites(cs, worldLp.carAudioGroup);
                car.carSprites.carShadow.gameObject.SetActive(false);
            }

            // The UI is cloned under this screen. Each foreach below runs only when the UI has the
            // matching type.
            playUI = world.playUIPrefab.clone(parent: transform);
            foreach (var standard in (playUI as StandardPlayUI).opt())
            {
                // Takes the binding from selectedWorld rather than from the world argument.
                standard.init(selectedWorld.value.binding, moveGUIUp);
            }

            foreach (var drasator in (playUI as DrasatorPlayUI).opt())
            {
                drasator.restartButton.uiClick().subscribe(gameObject, _ => eventStream.push(ScreenEventRestartClicked.instance));
                drasator.homeButton.uiClick().subscribe(gameObject, _ => eventStream.push(ScreenEventHomeClicked.instance));
            }

            boostUsed = false;

            var drasatorSpriteBind = car.carSprites.GetComponentInChildren<DrasatorCarSpritesBinding>();
            // Created in every race whatever the UI type, because LateUpdate reads eventRunning.
            drasatorEvents = new DrasatorEvents(
                car,
                Instantiate(drasatorAnimsPrefab.fensania),
                Instantiate(drasatorAnimsPrefab.patlu),
                this,
                drasatorSpriteBind,
                coinPrefab,
                drasatorEventClickedSound
            );
            // Counting Drasator events and level-event analytics only happens in the first race
            // since installation.
            if (DrasatorPrefs.instance.racesSinceInstallation == 1)
            {
                drasatorEvents.onActivateEvent.subscribe(gameObject, _ => drasatorEventsActivatedCount++);
                levelEvents.subscribe(gameObject, a =>
                {
                    switch (a)
                    {
                        case LevelEvent.CutSceneStarts:
                            analytics.report(AE_FirstRace.Action.CutSceneStarts);
                            break;
                        case LevelEvent.CutSceneEnds:
                            analytics.report(AE_FirstRace.Action.CutSceneEnds);
                            break;
                        case LevelEvent.FirstBankRobberyPlay:
                            analytics.report(AE_FirstRace.Action.FirstBankRobberyPlay);
                            break;
                        case LevelEvent.FirstBankRobberySkip:
                            analytics.report(AE_FirstRace.Action.FirstBankRobberySkip);
                            break;
                        default:
                            throw new ArgumentOutOfRangeException("_", a, null);
                    }
                });
            }

            // Runs only when the UI is a DrasatorPlayUI and the car is a Car. The lambda sets
            // boostUsed for the DontUsePowerup mission.
            foreach (var drasator in F.opt(playUI as DrasatorPlayUI))
                foreach (var c in F.opt(car as Car))
                {
                    drasator.init(c, drasatorEvents, () => boostUsed = true, analytics, coinsModel, boostModels, camera, boostChosen, eventStream, _goEnabled, _tiltEnabled, _actionsEnabled, animationsSkippable);
                }
            foreach (var rc in F.opt(playUI as RCPlayUI))
                foreach (var c in F.opt(car as Car))
                {
                    rc.init(c, _state);
                    rc.onRCFinished.subscribe(gameObject, place => finishedPlace = F.some(place));
                }

            foreach (var tank in F.opt(playUI as TankPlayUI))
                tank.init(car);
            foreach (var ff in F.opt(playUI as FirefighterPlayUI))
                ff.init(car);

            // Runs after all UI inits. Advanced cars also get the state stream.
            car.init(true);
            foreach (var acar in F.opt(car as AdvancedCar))
                acar.initAdvanced(this._state);

            // Hides the start marker, which remains usable as a position for the camera snap just
            // below.
            startLocation.SetActive(false);

            camera.transform.position = startLocation.transform.position.with3(z: F.some(world.initialCameraZoom));
            // A finish trigger calls finish, which ignores repeats once the race has left PLAYING.
            car.finishTrigger.subscribe(gameObject, c => finish());
            car.carTrigger.subscribe(gameObject, c =>
            {
                var go = c.gameObject;
                if (go.activeSelf && c.CompareTag("coin"))
                {
                    // Retagging first stops the same coin from counting twice if its trigger fires
                    // again.
                    c.tag = "Untagged";
                    _coins.value++;
                    coinsModel.coins++;
                    // Removing the rigidbody stops physics from moving the coin while the tween
                    // runs.
                    foreach (var rb in F.opt(c.attachedRigidbody)) Destroy(rb);
                    var t = go.transform;
                    // The coin rises 80 units over 1.5 s and grows to scale 2 in the first 0.5 s,
                    // then is destroyed. The sequence stays paused until the fades are inserted.
                    var s = DOTween.Sequence().Append(
                        t.DOMove(new Vector3(t.position.x, t.position.y + 80, t.position.z), 1.5f).SetEase(Ease.OutCubic)
                     ).Insert(0, t.DOScale(2f, 0.5f)).OnComplete(() => Destroy(go)).Pause();

                    // Fade out
                    foreach (var spr in go.GetComponentsInChildren<SpriteRenderer>())
                        s.Insert(0.5f, spr.DOFade(0f, 0.5f));

                    s.Play();

                    // Plays the level's custom coin sound when one is set, and the shared
                    // coinAudio otherwise.
                    var cs = worldLp.customCoinSound;
                    if (cs)
                    {
                        cs.play();
                    } else
                    {
                        AudioPlayer.play(coinAudio);
                    }
                }
                else
                {
                    // A star raises the count, is recorded for FindObject missions, triggers a
                    // mission check and is hidden.
                    var star = go.GetComponent<AchievementStar>();
                    if (star)
                    {
                        this.achievementStars.value++;
                        this.specialObjectsFound.Add(star);
                        refreshMission();
                        star.gameObject.SetActive(false);
                    }
                }
            });

            this.prevVelocity = Vector2.zero;

            #region hit sounds
            // Entries without a sprite or a sound are logged and skipped. A repeated sprite keeps
            // the last sound.
            collisionSounds = new Dictionary<int, SoundInfo>();
            foreach (var hitSound in worldLp.hitSoundData)
            {
                if (hitSound.sprite == null || hitSound.sound == null)
                {
                    ILogExts.error(Log.d, $"Hit Sound Data element is not set in [{worldLp.name}]");
                    continue;
                }
                int instanceId = hitSound.sprite.GetInstanceID();
                collisionSounds[instanceId] = hitSound.sound;
            }
            car.collisions.subscribe(gameObject, collision => carCollision(collision));
            #endregion

            #region Drive sounds

            // Adds one ContinuousSoundPlayer to the car body for each valid entry, keyed by sprite
            // instance id.
            var driveSounds = new Dictionary<int, ContinuousSoundPlayer>();
            var prevSound = F.none<ContinuousSoundPlayer>();

            foreach (var driveSound in worldLp.driveSoundData)
            {
                if (driveSound.sprite == null || driveSound.sound == null)
                {
                    ILogExts.error(Log.d, $"Drive Sound Data element is not set in [{worldLp.name}]");
                    continue;
                }
                var instanceId = driveSound.sprite.GetInstanceID();
                var player = car.body.gameObject.AddComponent<ContinuousSoundPlayer>();
                player.init(driveSound.sound, false);
                driveSounds[instanceId] = player;
            }

            // When wheel touch something
            car.wheelTouch.subscribe(gameObject, opt =>
            {
                // Stops the previous surface sound. A surface with no configured sound, or no
                // contact at all, leaves prevSound empty.
                foreach (var ps in prevSound)
                    ps.stop();

                prevSound = opt.flatMap(spr => driveSounds.get(spr.GetInstanceID())
                    .tap(sp => sp.playWithVolume(car.getCurrentSpeedRatio()))
                );
            });

            // Each FixedUpdate play with the saved sound
            car.onFixedUpdate.subscribe(gameObject, _ =>
            {
                // Keeps the active surface sound's volume in line with the car's speed ratio.
                if (prevSound.isSome)
                    prevSound.get.setVolume(car.getCurrentSpeedRatio());
            });

            // Swaps in distance-based volume for the whole game. The tracker puts the old function
            // back when the level ends or the race is left.
            var oldVolumeFromPosition = SoundEffectPlayer.volumeFromPosition;
            SoundEffectPlayer.volumeFromPosition = soundEffectVolume;
            tracker.track(new Subscription(() => SoundEffectPlayer.volumeFromPosition = oldVolumeFromPosition));
            #endregion

            // Moves the finish line to local z 0.1 when it exists.
            var finishLine = GameObject.Find("Level/Finish");
            if (finishLine != null)
            {
                finishLine.transform.localPosition = finishLine.transform.localPosition.with3(z: new Option<float>(0.1f));
            }

            foreach (var v in 
                // Set bodies interpolation values, to reduce jitter
                SceneExts.findObjectsOfTypeAll<Rigidbody2D>(SceneManager.GetActiveScene())
            ) { v.interpolation = RigidbodyInterpolation2D.Interpolate; }

            // Init BaseGamePlugins
            foreach (var p in world.gameObject.GetComponents<BaseGamePlugin>())
            {
                // Every BaseGamePlugin on the world object gets the world, this screen and the
                // car.
                p.init(world, this, car);
            }

            // In test mode no level sequence is started. Otherwise the level id picks endless, the
            // puzzle level or a numbered level.
            if (!isTestMode)
            {
                if (levelId == EndlessLevel.ENDLESS_LVL)
                {
                    endless.startEndless(car);
                }
                else if (levelId == EndlessLevel.PUZZLE_LEVEL)
                {
                    endless.startPuzzleLevel(car);
                }
                else
                {
                    endless.startLevel(levelId.value, car);
                }
            }

            // From here on, instance is visible and both update loops run.
            initialized = true;

            if (_onPlayScreenInitialized != null)
            {
                _onPlayScreenInitialized(this);
                _onPlayScreenInitialized = null;
            }

            // Checks the mission every second until levelEnded stops the timer.
            missionPinger = ASync.EveryXSeconds(1f, delegate
            {
                this.refreshMission(); return true;
            });
            missionCompleted = false;
            _levelEnded.value = false;
            this.currentWorldLevel = currentWorldLevel;
            this.highestWorldLevel = highestLevel;
            // A mission is kept and shown after 1 second only if it fits the current and highest
            // level. With no mission given, currentMission stays as levelEnded left it.
            foreach (var mission in missionOpt) {
                if (mission.isMissionForWorldLevel(currentWorldLevel, highestLevel))
                {
                    this.currentMission = missionOpt;
                    ASync.WithDelay(1, () => this.eventStream.push(new MissionEvent(MissionEvent.PopupMode.ShowMission, mission)));
                }
                else
                    this.currentMission = F.none<MissionDataWithDesc>();
            }
            return this;
        }

        /// <summary>
        /// Overlay screens such as parental gate, revive and shop only pause the race and keep the
        /// scene. Any other screen tears the race down, kills the camera rotation tween and loads
        /// the Empty scene.
        /// </summary>
        public override bool disable(Screen newScreen)
        {
            animationsSkippable.value = false;
            spedUpAnimations.active = false;
            if (
                newScreen is ParentalGateScreen ||
                newScreen is ReviveScreen ||
                newScreen is ShopScreen
            )
            {
                pause();
                disable();
                return true;
            }

            if (playUI)
            {
                disable();
                Destroy(playUI.gameObject);
                // Disposing here also restores the volume function, even when the race is left
                // without ending.
                tracker.Dispose();

                initialized = false;
            }

            foreach (var anim in currentRotationAnim) anim.Kill();
            currentRotationAnim = currentRotationAnim.none;

            SceneManager.LoadScene((int)SRScenes.Empty);
            return recordInHistory;
        }

        /// <summary>
        /// Sets paused so that OnEnable can resume when this screen is shown again.
        /// </summary>
        private void pause()
        {
            paused = true;
            stopTime.active = true;
        }

        public void resume()
        {
            paused = false;
            stopTime.active = false;
        }

        public void OnEnable()
        {
            if (paused)
            {
                resume();
            }
        }

        /// <summary>
        /// Acts only while PLAYING. With maxRevives 6, losses one to six open the revive screen
        /// with reviveCount 0 to 5, and the seventh ends the level as lost.
        /// </summary>
        public void lose()
        {
            if (_state.value != PlayState.PLAYING) return;
            _state.value = PlayState.LOST;

            const int maxRevives = 6;
            if (reviveCount < maxRevives)
            {
                eventStream.push(new ScreenEventOpenReviveScreen(reviveCount));
                if (car.carSprites && car.carSprites.customAudio) car.carSprites.customAudio.pause();
            }
            else
            {
                levelEnded(false);
            }
            // Incremented after the event, so the revive screen receives the count from before
            // this loss.
            reviveCount++;

            // The UI is hidden on every loss and shown again by continueGame.
            playUI.gameObject.SetActive(false);
        }

        /// <summary>
        /// Acts only while LOST. It resets camera and controls, restarts time and audio, and places
        /// the car still and upright at a start position.
        /// </summary>
        public void continueGame()
        {
            if (_state.value != PlayState.LOST) return;
            setStartCarFunctionValues();
            if (car.carSprites && car.carSprites.customAudio) car.carSprites.customAudio.resume();
            stopTime.active = false;
            playUI.gameObject.SetActive(true);
            _state.value = PlayState.PLAYING;
            foreach (var c in F.opt(car as Car))
            {
                // Sets the Car's last wheel collision and last move times to now.
                c.lastWheelCollision = Time.time;
                c.lastMoveTime = Time.time;
            }
            car.lost = false;

            // Uses the start position of the next endless part when there is one, and the current
            // part's otherwise.
            var next = F.opt(endless.currentDriving.Next);
            next.voidFold(
                () => car.body.transform.position = endless.currentDriving.Value.playerStartPos.position,
                part => car.body.transform.position = part.Value.playerStartPos.position);
            car.body.transform.rotation = Quaternion.identity;
            car.body.velocity = Vector2.zero;
            car.body.angularVelocity = 0f;
        }

        /// <summary>
        /// Acts only while PLAYING. It switches to FINISHED at once and to WON after
        /// finishDelaySeconds.
        /// </summary>
        private void finish()
        {
            if (_state.value != PlayState.PLAYING) return;
            _state.value = PlayState.FINISHED;

            worldLp.finishSound.playIfSet(SoundInfo.PlayIn.allScenes);
            
            playUI.completedLevel(getLevelPlayTime());
            // Only this line sets _levelEnded to true, so missions that need it can only complete
            // after a finish, never after a loss. init sets it back to false for the next race.
            _levelEnded.value = true;
            // After the delay, the race is marked WON and levelEnded runs with a win. this is
            // passed along with the callback.
            ASync.WithDelay(finishDelaySeconds, delegate
            {
                _state.value = PlayState.WON;
                levelEnded(true);
            }, this);
        }

        /// <summary>
        /// Reached after a finish or after the last revive is used up. It reports the result, does
        /// a final mission check and pushes LevelCompletedData, then clears per-race data.
        /// </summary>
        public void levelEnded(bool won)
        {
            analytics.report(won ? AE_FirstRace.Action.Cleared : AE_FirstRace.Action.Failed);
            // In endless mode, levelWon is true even when the race was lost.
            levelWon = endless?.gameMode == EndlessLevel.GameMode.Endless || won;
            refreshMission();
            missionPinger.stop();

            // Average fps over real time. For example, 1800 frames in 60 s gives 30.
            var playTime = Time.realtimeSinceStartup - realStartTime;
            var frameCount = Time.frameCount - startFrame;
            var fps = frameCount / playTime;
            _finished.push(new LevelCompletedData(
                won, this._coins.value, achievementStars.value, clickedGoTimes, drasatorEventsActivatedCount, totalDrasatorEventsCount, puzzlePartsCollected, getLevelPlayTime(), fps,
                F.opt(this.car as AdvancedCar).map(adv => new LevelCompletedAdvancedData(adv.backflips.value, adv.frontflips.value, adv.perfectRun.value)),
                distance, finishedPlace, endless?.gameMode ?? EndlessLevel.GameMode.Normal
            ));
            // Shows the mission summary, then forgets the mission so the next race starts without
            // one.
            foreach (var mission in this.currentMission)
            {
                eventStream.push(new MissionEvent(MissionEvent.PopupMode.Summary, mission));
            }
            this.currentMission = F.none<MissionDataWithDesc>();

            this.finishedPlace = F.none<FinishPlace>();
            this.distance = 0;
            tracker.Dispose();
        }

        /// <summary>
        /// Suppresses shake detection for a few physics steps, so a force applied on purpose does
        /// not count as an impact.
        /// </summary>
        public void gotForce()
        {
            pauseShakeframes = 5;
        }

        public bool shakeIsPaused()
        {
            return pauseShakeframes >= 0 || pauseShake;
        }

        /// <summary>
        /// Picks a hit sound: first a SoundOnCarCollision on the other body, then the sprite of the
        /// collider, then the sprite of the body. Without a sprite it stays silent.
        /// </summary>
        private void carCollision(Collision2D col)
        {

            SoundInfo sound = null;

            if (col.rigidbody && col.rigidbody.gameObject)
            {
                var hitSound = col.rigidbody.gameObject.GetComponent<SoundOnCarCollision>();
                if (hitSound) sound = hitSound.sound;
            }

            if (sound == null)
            {

                Sprite sprite = null;
                if (col.collider && col.collider.gameObject)
                {
                    sprite = getSpriteForSound(col.collider.gameObject);
                }


                if (!sprite)
                {
                    if (col.rigidbody && col.rigidbody.gameObject)
                    {
                        sprite = getSpriteForSound(col.rigidbody.gameObject);
                    }
                }

                if (!sprite) return;

                int instanceId = sprite.GetInstanceID();
                collisionSounds.TryGetValue(instanceId, out sound);
            }

            if (sound != null)
            {
                // Volume is relative speed divided by 1 + bounciness. Below 2 nothing plays, and
                // it is scaled by 1/8 up to 1. For example, speed 6 with bounciness 0.5 gives 4,
                // which plays at 0.5.
                float volume = col.relativeVelocity.magnitude;
                float bounciness = col.collider.sharedMaterial ? col.collider.sharedMaterial.bounciness : 0f;
                volume /= 1f + bounciness;
                if (volume < 2) return;
                sound.play(volume < 8 ? volume / 8 : 1.0f);
            }
        }

        /// <summary>
        /// Uses the renderer's sprite when it has one, otherwise a SpriteSoundReference's sprite,
        /// otherwise null.
        /// </summary>
        private static Sprite getSpriteForSound(GameObject go)
        {
            var spriteRenderer = go.GetComponent<SpriteRenderer>();
            if (spriteRenderer && spriteRenderer.sprite)
            {
                return spriteRenderer.sprite;
            } else
            {
                var spriteReference = go.GetComponent<SpriteSoundReference>();
                if (spriteReference)
                {
                    return spriteReference.sprite;
                }
            }
            return null;
        }

        /// <summary>
        /// Installed in init as SoundEffectPlayer.volumeFromPosition. It returns full volume unless
        /// the world level part turns on distance-based volume.
        /// </summary>
        public float soundEffectVolume(Vector3 position)
        {
            if (currentWorld && worldLp.useSoundEffectPlayerDistance)
            {
                return ContinuousSoundInfo.calculateVolume(position, worldLp.soundDistanceCurve, worldLp.soundMaxDistance);
            }
            return 1.0f;
        }

        /// <summary>
        /// While the play UI exists, it decides how back is handled.
        /// </summary>
        public override bool handleBack()
        {
            if (playUI)
            {
                return playUI.handleBack();
            }
            return base.handleBack();
        }

        public void setChase(Transform target, float duration, float zoom) => this.chaseController.chase(target, duration, zoom);

        /// <summary>
        /// Hands the chase controller the camera's current position as the starting point.
        /// </summary>
        public void resetChase(float duration) => this.chaseController.resetChase(duration, this.camera.transform.position);

        private Option<Tweener> currentRotationAnim = F.none<Tweener>();

        /// <summary>
        /// Kills any running rotation tween first, so two tweens never rotate the camera at once.
        /// </summary>
        public void setRotationOffset(Vector3 rotation, float duration, Ease easeType)
        {
            foreach (var anim in currentRotationAnim) anim.Kill();
            currentRotationAnim =
                camera.transform.DOLocalRotate(rotation, duration).SetEase(easeType).some();
        }

        /// <summary>
        /// Checks the current mission once per call and stops after the first completion. The
        /// end-of-race types depend on _levelEnded and only pass after finish.
        /// </summary>
        private void refreshMission()
        {
            if (this.missionCompleted) return;
            foreach (var mission in this.currentMission)
                switch (mission.data.type)
                {
                    case MissionType.CollectCoins:
                        // Passes as soon as this race's coin count reaches the goal.
                        if (this._coins.value >= mission.data.goal)
                        {
                            this.completeMission(mission);
                        }
                        break;
                    case MissionType.CompleteHighestLevel:
                        if (this._levelEnded.value && currentWorldLevel == highestWorldLevel)
                        {
                            this.completeMission(mission, false);
                        }
                        break;
                    case MissionType.FindObject:
                        var found = false;
                        foreach (var sO in specialObjectsFound)
                            if (sO.objectId == mission.data.goal) found = true;
                        if (found) this.completeMission(mission);
                        break;
                    // Passes in the listed level once distance reaches the goal. For example, goal
                    // 500 and distance 500 completes it.
                    case MissionType.GoXMetersInEndless:
                        foreach (var missionLevel in mission.data.missionLevel)
                            if (distance >= mission.data.goal && currentWorldLevel.Equals(missionLevel))
                            {
                                this.completeMission(mission);
                            }
                        break;
                    // Compares floored play time. For example, goal 30 and 30.9 s count as 30 and
                    // pass.
                    case MissionType.CompleteLevelInXSeconds:
                        foreach (var missionLevel in mission.data.missionLevel)
                            if (this._levelEnded.value && levelWon && Mathf.FloorToInt(getLevelPlayTime()) <= mission.data.goal && currentWorldLevel.Equals(missionLevel))
                                this.completeMission(mission, false);
                        break;
                    case MissionType.DontUsePowerup:
                        foreach (var missionLevel in mission.data.missionLevel)
                            if (!boostUsed && this._levelEnded.value && currentWorldLevel.Equals(missionLevel))
                                completeMission(mission, false);
                        break;
                }
        }

        /// <summary>
        /// End-of-race types pass false, so only the Summary popup that levelEnded pushes right
        /// after is shown.
        /// </summary>
        private void completeMission(MissionDataWithDesc mission, bool pushCompleteEvent = true)
        {
            if (pushCompleteEvent)
                this.eventStream.push(new MissionEvent(MissionEvent.PopupMode.Complete, mission));
            this.missionCompleted = true;
        }

        /// <summary>
        /// Stores the boost models that init hands to DrasatorPlayUI, so this must run before init
        /// for them to arrive.
        /// </summary>
        public void initDrasator(Dictionary<DrasatorPlayUI.BoostType, DrasatorBoostModel> boostModels)
        {
            this.boostModels = boostModels;
        }

        /// <summary>
        /// The direct cast throws if the play UI is of another type. Otherwise the part is passed
        /// on with the world's IAP unique id.
        /// </summary>
        public void puzzlePickedUp(PuzzleBox puzzleBox, Material material, Mesh partMesh, float delayUI)
        {
            foreach (var drasatorUI in ((DrasatorPlayUI)this.playUI).opt())
                drasatorUI.puzzlePickUp.partPickedUp(puzzleBox, material, partMesh, delayUI, currentWorld.iapData.uniqueId);
        }

        private GameCoinsModel coinsModel;
        private Dictionary<DrasatorPlayUI.BoostType, DrasatorBoostModel> boostModels;

        /// <summary>
        /// One physics step of player input, produced by the play UI. Tilt is clamped to -1 to 1
        /// before it reaches the car.
        /// </summary>
        public struct CarInput
        {
            public readonly bool forward;
            public readonly bool back;
            public readonly float tilt;

            public CarInput(bool forward, bool back, float tilt)
            {
                this.forward = forward;
                this.back = back;
                this.tilt = tilt;
            }
        }

        /// <summary>
        /// PLAYING is the only state in which lose and finish act. FINISHED lasts for the finish
        /// delay, and LOST lasts until a revive or the end of the level.
        /// </summary>
        public enum PlayState
        {
            PLAYING = 0,
            FINISHED = 1,
            LOST = 2,
            WON = 3,
        }
    }
}
