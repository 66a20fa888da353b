/*
 * Plays the Spine animations of a character that rides on a car and moves it between the car and
 * spots in the scene. The MonoBehaviour holds the animation names and references set in the
 * inspector. The nested Init is built from it together with a drive style, an alpha stream and an
 * anchor on the car. Init starts the drive clip as soon as it is built, counts how many times in a
 * row the latest clip has completed through the skeleton's Complete event, and copies the alpha
 * value onto the skeleton. Its coroutines move the transform by Lerp over CoroutineInterval
 * progress and flip the horizontal scale to face the direction of travel. Each one ends by
 * switching to idle or to the drive clip.
 */
using System;
using System.Collections;
using Assets.modules.module_sounds;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using JetBrains.Annotations;
using Spine.Unity;
using UnityEngine;

namespace Assets.Code.Cars {
    public class DrasatorAnimations : MonoBehaviour {
        [SerializeField, NotNull] public SkeletonAnimation animation;
        [SerializeField, NotNull] public MeshRenderer skeletonRenderer;

        [SerializeField, SpineAnimation] public String carDrive;
        [SerializeField, SpineAnimation] public String motorcycleDrive;
        [SerializeField, SpineAnimation] public String jump;
        [SerializeField, SpineAnimation] public String run;
        [SerializeField, SpineAnimation] public String idle;

        [SerializeField, SpineAnimation] public String attack1;
        [SerializeField, SpineAnimation] public String attack2;
        [SerializeField, SpineAnimation] public String attack3;
        [SerializeField, SpineAnimation] public String attack4;
        [SerializeField, SpineAnimation] public String building;
        [SerializeField, SpineAnimation] public String dance1;
        [SerializeField, SpineAnimation] public String dance2;
        [SerializeField, SpineAnimation] public String hit;
        [SerializeField, SpineAnimation] public String jumpOnce;
        [SerializeField, SpineAnimation] public String kneelingRepair;
        [SerializeField, SpineAnimation] public String standingDirect;
        [SerializeField, SpineAnimation] public String standingRepair;
        [SerializeField, NotNull] public ContinuousSoundPlayer waterSpraySound;

        public class Init {
            private readonly DrasatorAnimations backing;
            /// <summary>
            /// The drive style picks the drive clip and, in goBackRoutine, where the character
            /// lands.
            /// </summary>
            private readonly DrasatorCarSpritesBinding.DriveAnimation driveAnimation;

            public SkeletonAnimation animation => backing.animation;
            private readonly Transform t;
            /// <summary>
            /// The anchor on the car that the character snaps to and returns to.
            /// </summary>
            private readonly Transform positionOnCar;

            public Init(
                DrasatorAnimations backing,
                DrasatorCarSpritesBinding.DriveAnimation driveAnimation,
                IRxVal<float> carSpritesAlpha, Transform positionOnCar
            ) {
                this.backing = backing;
                this.driveAnimation = driveAnimation;
                this.positionOnCar = positionOnCar;
                t = backing.transform;
                // Starts the drive clip at once, so the character is already driving when
                // construction returns.
                animateDrive();

                // Counts consecutive completions of the same clip, and a different clip completing
                // resets the count to 1. Spine fires Complete at the end of every loop of a
                // looping clip, so the count grows by one each cycle.
                backing.animation.state.Complete += (state, index, loop) => {
                    var current = state.GetCurrent(index);
                    var currentName = current.animation.Name;

                    if (currentName == lastCompletedAnimationName) lastCompletedAnimationCount++;
                    else {
                        lastCompletedAnimationName = currentName;
                        lastCompletedAnimationCount = 1;
                    }
                };

                // The backing game object is passed as the subscription owner, and each new alpha
                // value is written to the skeleton's alpha channel.
                carSpritesAlpha.subscribe(backing.gameObject, alpha => {
                    backing.animation.skeleton.A = alpha;
                });
            }

            /// <summary>
            /// Snaps both position and rotation to the car anchor, with no animation.
            /// </summary>
            public void moveToCarPos() {
                t.position = positionOnCar.position;
                t.rotation = positionOnCar.rotation;
            }

            /// <summary>
            /// Maps an event type to its clip name. An unknown type logs an error and falls back to
            /// attack1, so some clip always plays.
            /// </summary>
            string eventAnimationName(DrasatorEvent.EventType type) {
                switch (type) {
                    case DrasatorEvent.EventType.Attack1: return backing.attack1;
                    case DrasatorEvent.EventType.Attack2: return backing.attack2;
                    case DrasatorEvent.EventType.Attack3: return backing.attack3;
                    case DrasatorEvent.EventType.Attack4: return backing.attack4;
                    case DrasatorEvent.EventType.Building: return backing.building;
                    case DrasatorEvent.EventType.Dance1: return backing.dance1;
                    case DrasatorEvent.EventType.Dance2: return backing.dance2;
                    case DrasatorEvent.EventType.Hit: return backing.hit;
                    case DrasatorEvent.EventType.JumpOnce: return backing.jumpOnce;
                    case DrasatorEvent.EventType.KneelingRepair: return backing.kneelingRepair;
                    case DrasatorEvent.EventType.StandingDirect: return backing.standingDirect;
                    case DrasatorEvent.EventType.StandingRepair: return backing.standingRepair;
                        default:
                            Log.d.error(new ArgumentOutOfRangeException(nameof(type), type, null));
                            return backing.attack1;
                }
            }

            /// <summary>
            /// An unknown drive style logs an error and falls back to the car drive clip.
            /// </summary>
            string driveAnimationName(DrasatorCarSpritesBinding.DriveAnimation type) {
                switch (type) {
                    case DrasatorCarSpritesBinding.DriveAnimation.CAR: return backing.carDrive;
                    case DrasatorCarSpritesBinding.DriveAnimation.MOTORCYCLE: return backing.motorcycleDrive;
                }
                Log.d.error(new ArgumentOutOfRangeException(nameof(type), type, null));
                return backing.carDrive;
            }

            public void jump() => runAnimation(backing.jump);
            public void idle() => runAnimation(backing.idle);
            public void run() => runAnimation(backing.run);

            /// <summary>
            /// Loops the event clip at the event's time scale and checks once per frame until it
            /// has completed eventTimes times. For example, with eventTimes 3 it waits for the
            /// third Complete of that clip. It then restores normal speed and goes idle.
            /// </summary>
            public IEnumerator eventAnimationRoutine(DrasatorEvent.AnimData animData) {
                backing.animation.loop = true;
                backing.animation.timeScale = animData.actionTimeScale;
                runAnimation(eventAnimationName(animData.eventType));

                // If eventTimes is 0 or less, the wait is skipped and the clip is replaced by idle
                // in the same frame.
                while (this.lastAnimationCompletedTimes < animData.eventTimes) {
                    yield return null;
                }
                backing.animation.timeScale = 1;

                idle();
            }

            public void animateDrive() => runAnimation(driveAnimationName(driveAnimation));

            /// <summary>
            /// The clip most recently asked for; it is compared with the name of the last completed
            /// clip.
            /// </summary>
            private String lastRunAnimation = null;

            /// <summary>
            /// The name is recorded before the clip is assigned, so completion counting targets
            /// this clip.
            /// </summary>
            private void runAnimation(String animationName) {
                lastRunAnimation = animationName;
                backing.animation.AnimationName = animationName;
            }

            /// <summary>
            /// Returns the consecutive completion count only when the last completed clip is the
            /// one last asked for. For example, a count of 2 left over from a different clip reads
            /// as 0.
            /// </summary>
            private int lastAnimationCompletedTimes => lastCompletedAnimationName == lastRunAnimation ? lastCompletedAnimationCount : 0;
            private int lastCompletedAnimationCount;
            private string lastCompletedAnimationName = "";

            public void timeScale(float timeScale) => backing.animation.timeScale = timeScale;

            /// <summary>
            /// Mirrors the transform on X, where 1 faces forward and -1 flips it. Y and Z are set
            /// to 1, which overwrites any other scale.
            /// </summary>
            public void scaleMovement(bool forward) => t.localScale = new Vector3(forward ? 1 : -1, 1, 1);

            /// <summary>
            /// Splits the duration into four phases of 10%, 20%, 35% and 35%. The character rises
            /// 1.5 units, holds at the top, arcs to a peak 4 units above the midpoint between the
            /// top and the target, then drops to the target. For example, a duration of 2 gives
            /// phases of 0.2s, 0.4s, 0.7s and 0.7s.
            /// </summary>
            public IEnumerator jumpOutRoutine(Vector3 targetPos, float duration) {
                jump();
                var startPos = t.position;
                // Faces right only when the target lies to the right of the start.
                scaleMovement(targetPos.x > startPos.x);
                var goingUpPos = startPos + new Vector3(0, 1.5f, 0);
                var goingDownPos = (goingUpPos + targetPos) / 2 + new Vector3(0, 4, 0);
                // Clears any rotation picked up from the car anchor before the jump moves the
                // character.
                t.rotation = Quaternion.identity;

                foreach (var progress in new CoroutineInterval((0.1f * duration).seconds(), TimeScale.Unity)) {
                    t.position = Vector3.Lerp(startPos, goingUpPos, progress.value);
                    yield return null;
                }

                // Snaps exactly to the top, in case the last progress value of the interval
                // stopped short of 1.
                t.position = goingUpPos;

                // The hold phase: the character waits at the top without moving.
                foreach (var progress in new CoroutineInterval((0.2f * duration).seconds(), TimeScale.Unity)) {
                    yield return null;
                }

                foreach (var progress in new CoroutineInterval((0.35f * duration).seconds(), TimeScale.Unity)) {
                    t.position = Vector3.Lerp(goingUpPos, goingDownPos, progress.value);
                    yield return null;
                }

                foreach (var progress in new CoroutineInterval((0.35f * duration).seconds(), TimeScale.Unity)) {
                    t.position = Vector3.Lerp(goingDownPos, targetPos, progress.value);
                    yield return null;
                }

                // After the last phase, the character's facing is reset to forward and it goes
                // idle.
                scaleMovement(true);
                idle();
            }

            /// <summary>
            /// Runs in a straight line to endPos over duration seconds, then snaps to endPos,
            /// resets the facing and goes idle.
            /// </summary>
            public IEnumerator goToSpotRoutine(Vector3 endPos, float duration) {
                run();
                var startPos = t.position;
                scaleMovement(endPos.x > startPos.x);

                foreach (var progress in new CoroutineInterval(duration.seconds(), TimeScale.Unity)) {
                    t.position = Vector3.Lerp(startPos, endPos, progress.value);
                    yield return null;
                }
                t.position = endPos;
                scaleMovement(true);
                idle();
            }

            /// <summary>
            /// Runs back over a fixed 1 second to a landing point, switches to the drive clip, then
            /// settles onto the anchor over 0.2 seconds. For CAR the landing point is 1.5 units
            /// above the anchor, and for any other drive style it is 1 unit below.
            /// </summary>
            public IEnumerator goBackRoutine() {
                run();
                // The anchor position is read once here, so if the car moves during the return,
                // the path does not follow it.
                var carPosition = positionOnCar.position;
                var startPos = t.position;
                var goUpPos = carPosition + new Vector3(0, 1.5f, 0);
                var landingPos = driveAnimation == DrasatorCarSpritesBinding.DriveAnimation.CAR
                    ? goUpPos
                    : carPosition + new Vector3(0, -1, 0);
                scaleMovement(landingPos.x > startPos.x);

                foreach (var progress in new CoroutineInterval(1.0f.seconds(), TimeScale.Unity)) {
                    t.position = Vector3.Lerp(startPos, landingPos, progress.value);
                    yield return null;
                }

                scaleMovement(true);
                animateDrive();

                foreach (var progress in new CoroutineInterval(0.2f.seconds(), TimeScale.Unity)) {
                    t.position = Vector3.Lerp(landingPos, carPosition, progress.value);
                    yield return null;
                }
                // The final snap puts the character exactly on the anchor captured at the start.
                t.position = carPosition;
            }
        }
    }
}
