// Stands in for the Unity engine's plain records: sprites and renderers, camera, animation, audio,
// particles, text assets and the inspector attributes. They keep what is set and do no drawing
// or playing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Bounds bounds;

        /// <summary>For the host: a blank placeholder sprite with a name and a size in world units.</summary>
        public Sprite(string name, float width = 1, float height = 1)
        {
            this.name = name;
            bounds = new Bounds(Vector3.zero, new Vector3(width, height, 0));
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
    }

    public class Camera : Behaviour
    {
        /// <summary>The fixed screen size in pixels that screen points map onto.</summary>
        public const float screenWidth = 1280, screenHeight = 720;
        public float orthographicSize = 5;

        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

        float unitsPerPixel => 2 * orthographicSize / screenHeight;

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return new Vector3(transform.position.x + (position.x - screenWidth / 2) * unitsPerPixel,
                transform.position.y + (position.y - screenHeight / 2) * unitsPerPixel, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return new Vector3((position.x - transform.position.x) / unitsPerPixel + screenWidth / 2,
                (position.y - transform.position.y) / unitsPerPixel + screenHeight / 2, position.z);
        }
    }

    public class Animator : Behaviour
    {
        public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public string playing;

        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.GetValueOrDefault(name);
        public void Play(string stateName, int layer, float normalizedTime) => playing = stateName;
    }

    public class Animation : Behaviour
    {
        public bool isPlaying;

        public void Play() => isPlaying = true;
    }

    public class AudioClip : Object
    {
        public float length;

        /// <summary>For the host: a blank placeholder clip with a name and a length in seconds.</summary>
        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        /// <summary>For the host: the last clip played once over the others.</summary>
        public AudioClip lastOneShot;
        float playingUntil;

        /// <summary>Plays for the clip's length in real time.</summary>
        public bool isPlaying => clip != null && Time.realtimeSinceStartup < playingUntil;

        public void Play() => playingUntil = Time.realtimeSinceStartup + (clip?.length ?? 0);
        public void Stop() => playingUntil = 0;
        public void PlayOneShot(AudioClip oneShot) => lastOneShot = oneShot;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying = true;
        Color startColor = Color.white;

        public MainModule main => new MainModule { system = this };

        public void Stop() => isPlaying = false;

        /// <summary>Writes through to its particle system.</summary>
        public struct MainModule
        {
            internal ParticleSystem system;

            public Color startColor
            {
                get => system.startColor;
                set => system.startColor = value;
            }
        }
    }

    public class TextAsset : Object
    {
        public string text { get; }

        public TextAsset(string text)
        {
            this.text = text;
        }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    public class HideInInspector : Attribute
    {
    }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName, menuName;
    }
}
