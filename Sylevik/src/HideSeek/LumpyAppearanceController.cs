/*
 * Applies a per-character preset to a Lumpy: material, animator override, movement speed, agent
 * radius, audio states, footstep pitch and extra objects. Start picks the preset whose name equals
 * the Lumpy's characterName. The Lumpy reference comes from OnEnable, which runs before Start.
 */
using System;
using UnityEngine;
using Sylevik.Audio;
using Sylevik.Core;
using Sylevik.Math;

namespace HideSeek
{
    public class LumpyAppearanceController : MonoBehaviour
    {
        /// <summary>
        /// One serialized preset, matched to a character by name.
        /// </summary>
        [Serializable]
        public class CharacterSettings
        {
            public string name;
            public float speed = 20f;
            public float radius = 1.5f;
            public float footstepPitch = 1f;

            public Material material;
            public AnimatorOverrideController controller;
            public LumpyAudioStates audioStates;
            public Color hintFaceColor;

            /// <summary>
            /// These objects are switched on when the preset applies; nothing here switches them
            /// off.
            /// </summary>
            public GameObject[] perCharacterObjects;
        }

        public CharacterSettings[] settings;
        public new Renderer renderer;

        public CharacterSettings currentSettings { get; protected set; }

        Lumpy lumpy;

        void OnEnable()
        {
            lumpy = GetComponent<Lumpy>();
        }

        public void Start()
        {
            ApplySettings();
        }

        public void ApplySettings()
        {
            for (int i = 0; i < settings.Length; i++)
            {
                // The loop does not stop at the first match, so with duplicate names each match is
                // applied in turn and the last one remains. With no match, nothing changes.
                if (settings[i].name.Equals(lumpy.characterName))
                {
                    ApplySettings(settings[i]);
                }
            }
        }

        void ApplySettings(CharacterSettings settings)
        {
            // A null controller keeps the Animator's current controller.
            if (settings.controller != null)
            {
                var anim = GetComponent<Animator>();
                anim.runtimeAnimatorController = settings.controller;
            }

            renderer.material = settings.material;

            lumpy.speed = settings.speed;

            // Expects a NavMeshAgent, a LumpyAudioStatePlayer and a LumpyFootstepController on the
            // same object.
            var agent = GetComponent<UnityEngine.NavMeshAgent>();
            agent.radius = settings.radius;

            var statePlayer = GetComponent<LumpyAudioStatePlayer>();
            statePlayer.states = settings.audioStates;

            var footstepPlayer = GetComponent<LumpyFootstepController>();
            footstepPlayer.pitch = settings.footstepPitch;

            for (int i = 0; i < settings.perCharacterObjects.Length; i++)
            {
                settings.perCharacterObjects[i].SetActive(true);
            }

            // Recorded only after all the components have been updated.
            currentSettings = settings;
        }
    }
}
