// Stand-in for DOTween (DG.Tweening): the tweens that the scripts start move their targets from where they are
// to the end value over the given seconds of game time, frame by frame.
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static readonly System.Random shake = new System.Random();

        /// <summary>
        /// Returns nothing and changes linearly here; DOTween returns the Tweener and eases with
        /// OutQuad by default.
        /// </summary>
        public static void DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            float from = target.color.a;
            Engine.Run(Tween(duration, t => target.color = new Color(target.color.r, target.color.g, target.color.b, from + (endValue - from) * t)), null);
        }

        public static void DOFade(this Image target, float endValue, float duration)
        {
            float from = target.color.a;
            Engine.Run(Tween(duration, t => target.color = new Color(target.color.r, target.color.g, target.color.b, from + (endValue - from) * t)), null);
        }

        public static void DOColor(this Light target, Color endValue, float duration)
        {
            Color from = target.color;
            Engine.Run(Tween(duration, t => target.color = new Color(from.r + (endValue.r - from.r) * t, from.g + (endValue.g - from.g) * t,
                from.b + (endValue.b - from.b) * t, from.a + (endValue.a - from.a) * t)), null);
        }

        // 镜头绕原位抖动，结束时放回原位
        public static void DOShakePosition(this Camera target, float duration, float strength, int vibrato, float randomness, bool fadeOut)
        {
            // vibrato and randomness are ignored here; DOTween uses them for the number and spread
            // of the shakes.
            Vector3 home = target.transform.position;
            Engine.Run(Tween(duration, t =>
            {
                float s = t >= 1 ? 0 : strength * (fadeOut ? 1 - t : 1);
                target.transform.position = new Vector3(home.x + s * (float)(shake.NextDouble() * 2 - 1), home.y + s * (float)(shake.NextDouble() * 2 - 1), home.z);
            }), null);
        }

        static IEnumerator Tween(float duration, Action<float> step)
        {
            float time = 0;
            do
            {
                yield return null;
                time += Time.deltaTime;
                step(duration > 0 ? Math.Min(time / duration, 1) : 1);
            } while (time < duration);
        }
    }
}
