/*
 * Holds the inspector setup of a multi-step rider event and the runtime flags that the
 * DrasatorEvents routine reads and writes. That routine moves the car to carPosition, then goes
 * through events in order by step and sends both riders to each step's spots. nextStep and
 * cancelEvent only set flags, which the routine polls while it waits between steps.
 */
namespace Assets.Code.Cars {
  using System;
  using AdvancedInspector;
  using Assets.Code.Screens;
  using com.beltelor.LORVARELLib.Components.Interfaces;
  using com.beltelor.LORVARELLib.unity_serialization;
  using com.beltelor.LORVARELLib.validations;
  using Assets.modules.code_events.Events;
  using UnityEngine;
  using JetBrains.Annotations;
  using UnityEngine.Serialization;

  public class DrasatorEvent : MonoBehaviour, IMB_Awake {
    // ===== Settings

    public enum EventType {
      Attack1, Attack2, Attack3, Attack4, Building, Dance1, Dance2, Hit, JumpOnce, KneelingRepair, StandingDirect, StandingRepair
    }

    /// <summary>
    /// When a step's wait for a tap runs out, ReturnToCar cancels the event and AutoPlayEvent plays
    /// the step anyway.
    /// </summary>
    public enum OnTimeout : byte {
      ReturnToCar, AutoPlayEvent
    }

    [Serializable]
    public class AnimData {
      [NotNull] public Transform position;
      public EventType eventType = EventType.Attack1;
      public float actionTimeScale = 1f;
      public int eventTimes = 1;
      public bool lookForwards = true;
    }

    [Serializable]
    public class EventData {
      [ExpandableAttribute(AlwaysExpanded = true)] public AnimData fensania;
      [ExpandableAttribute(AlwaysExpanded = true)] public AnimData patlu;

      [NotNull] public Transform buttonPosition;
      public float delayBeforeAction;
      public float delayAfterAction;
      public float moveDuration = 1f;
      /// <summary>
      /// The first step never waits, and later steps with this set start without waiting for a tap.
      /// </summary>
      [FormerlySerializedAs("autoNextEvent")] public bool autoStartEvent;
      [InspectAttribute("_autoStartEvent", false)]        public OnTimeout onTimeout;
      /// <summary>
      /// How long a step waits for a tap, in seconds; 7 when unset.
      /// </summary>
      [InspectAttribute("_autoStartEvent", false)]        public UnityOptionFloat customTimeout;
      private bool _autoStartEvent { get { return autoStartEvent; } }

      [CreateDerived] public CodeEvent[] buttonClicked;
      [CreateDerived] public CodeEvent[] actionStart;
      [CreateDerived] public CodeEvent[] action;
    }

    [NotNull] public Transform carPosition;
    public float delayBeforeJump;
    /// <summary>
    /// Reverses the coin rule: a coin drops only if the event is canceled at the last step, instead
    /// of only when it isn't canceled.
    /// </summary>
    public bool lastEventIsEvil = false;

    [CreateDerived] public CodeEvent[] beforeJump;
    [CreateDerived] public CodeEvent[] jumpStart;
    [CreateDerived]
    public CodeEvent[] finishedEverything;

    [NonEmpty]
    public EventData[] events = new EventData[1];

    // ===== State

    [NonSerialized] public bool used;
    [NonSerialized] public bool advanceStep; // if true, we can stop waiting
    [NonSerialized] public bool canAdvance;  // if true, we are waiting and can be stopped with an advance
    [NonSerialized] public bool canceled;    // if true, we are forfeiting this event

    // Current step
    [NonSerialized] public int step;

    public void Awake() {
      foreach (var ps in PlayScreen.instance) ps.totalDrasatorEventsCount++;
    }

    public void nextStep() {
      advanceStep = true;
    }

    public void cancelEvent() {
      canceled = true;
    }
  }
}
