/*
 * A ScriptableObject asset that holds one world's sound and particle settings, sorted into
 * inspector groups by AdvancedInspector attributes. Nested serializable classes pair a sprite with
 * a one-shot or continuous sound, or a tag with a particle prefab. The lists of these start empty
 * rather than null. The distance settings are shown only while the player-distance flag is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace Assets.Code
{
    /// <summary>
    /// WorldBindingLevelPart class is used to store world specific level parameters.
    /// For example audio and particles.
    /// </summary>
    [AdvancedInspector.AdvancedInspectorAttribute(true)]
    public class WorldBindingLevelPart : ScriptableObject
    {
        #region sound

        [AdvancedInspector.ExpandableAttribute]
        [Serializable]
        public class HitSoundData
        {
            public Sprite sprite;
            public modules.module_sounds.SoundInfo sound;
        }

        [AdvancedInspector.ExpandableAttribute]
        [Serializable]
        public class DriveSoundData
        {
            public Sprite sprite;
            public modules.module_sounds.ContinuousSoundInfo sound;
        }

        /// <summary>
        /// Group names are matched by string, so fields with the same constant appear together in
        /// the inspector.
        /// </summary>
        private const string GROUP_SOUNDS = "Sounds";

        [AdvancedInspector.Group(GROUP_SOUNDS, Description = "All sounds are optional")]
        public modules.module_sounds.SoundInfo customCoinSound;

        [AdvancedInspector.Group(GROUP_SOUNDS)]
        public modules.module_sounds.SoundInfo carShakeSound;

        [AdvancedInspector.Group(GROUP_SOUNDS)]
        public modules.module_sounds.SoundInfo finishSound;

        [AdvancedInspector.Group(GROUP_SOUNDS)]
        public bool useSoundEffectPlayerDistance;

        [AdvancedInspector.Group(GROUP_SOUNDS)]
        [AdvancedInspector.Inspect("useSoundEffectDistance")]
        public float soundMaxDistance = 50.0f;

        [AdvancedInspector.Group(GROUP_SOUNDS)]
        [AdvancedInspector.Inspect("useSoundEffectDistance")]
        public AnimationCurve soundDistanceCurve;

        /// <summary>
        /// The Inspect attributes above refer to this member by name. It mirrors
        /// useSoundEffectPlayerDistance, so the distance and curve fields are shown only when that
        /// flag is on.
        /// </summary>
        bool useSoundEffectDistance { get { return this.useSoundEffectPlayerDistance; } }

        [AdvancedInspector.Group(GROUP_SOUNDS)]
        public AudioMixerGroup carAudioGroup;

        [AdvancedInspector.Group(GROUP_SOUNDS)]
        public List<HitSoundData> hitSoundData = new List<HitSoundData>();

        [AdvancedInspector.Group(GROUP_SOUNDS)]
        public List<DriveSoundData> driveSoundData = new List<DriveSoundData>();

        #endregion sound

        #region particles

        [AdvancedInspector.ExpandableAttribute]
        [Serializable]
        public class SplashParticleData
        {
            /// <summary>
            /// With TextFieldType.Tag, the inspector offers the project's tags instead of free
            /// text.
            /// </summary>
            [AdvancedInspector.TextField(AdvancedInspector.TextFieldType.Tag)]
            public string tag;

            public GameObject particle;

            /// <summary>
            /// Defaults to 1.0, the neutral value for a multiplier.
            /// </summary>
            public float emitCountMultiplier = 1.0f;
        }

        private const string GROUP_PARTICLES = "Particles";

        [AdvancedInspector.Group(GROUP_PARTICLES)]
        public List<SplashParticleData> splashParticles = new List<SplashParticleData>();

        #endregion particles

        #region batch add to levels

        private const string GROUP_BATCH_ADD = "Batch add to levels";

        #endregion batch add to levels
    }
}
