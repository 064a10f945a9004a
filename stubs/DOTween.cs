// Stand-in for the DG.Tweening library: float, scale, move and fade tweens with eases, delays,
// unscaled time and callbacks, advanced every frame by a component this stand-in makes itself.
// Not the library's code.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public enum Ease { Linear, OutQuad, OutBack, InBack }

	public class Tweener
	{
		internal object target;
		internal Action begin;
		internal Action<float> apply;
		internal float duration, delay, elapsed;
		internal bool unscaled, started;
		internal Ease ease = Ease.OutQuad;
		internal Action onUpdate, onComplete;

		public Tweener SetEase(Ease e) { ease = e; return this; }
		/// <summary>True: unscaled time.</summary>
		public Tweener SetUpdate(bool isIndependentUpdate) { unscaled = isIndependentUpdate; return this; }
		public Tweener SetDelay(float d) { delay = d; return this; }
		public Tweener OnUpdate(Action action) { onUpdate = action; return this; }
		public Tweener OnComplete(Action action) { onComplete = action; return this; }

		/// <summary>Returns false once complete.</summary>
		internal bool Advance()
		{
			float dt = unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
			if (delay > 0) { delay -= dt; if (delay > 0) return true; dt = -delay; }
			if (!started) { started = true; if (begin != null) begin(); }
			elapsed += dt;
			float t = duration <= 0 ? 1 : Math.Min(1, elapsed / duration);
			apply(Eased(t));
			if (onUpdate != null) onUpdate();
			if (t < 1) return true;
			if (onComplete != null) onComplete();
			return false;
		}
		float Eased(float t)
		{
			const float s = 1.70158f;
			switch (ease)
			{
				case Ease.Linear: return t;
				case Ease.OutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
				case Ease.InBack: return t * t * ((s + 1) * t - s);
				default: return -t * (t - 2);
			}
		}
	}

	/// <summary>
	/// In the library DOTween is a static class and tweens are advanced by a separate component;
	/// here this class itself is that component, made on the first tween.
	/// </summary>
	public class DOTween : MonoBehaviour
	{
		static DOTween runner;
		List<Tweener> tweens = new List<Tweener>();

		internal static Tweener Add(object target, Func<Action<float>> setup, float duration)
		{
			if (runner == null) runner = new GameObject("[DOTween]").AddComponent<DOTween>();
			var t = new Tweener { target = target, duration = duration };
			t.begin = () => t.apply = setup();
			runner.tweens.Add(t);
			return t;
		}
		internal static void Kill(object target)
		{
			if (runner != null) runner.tweens.RemoveAll(t => t.target == target);
		}

		void Update()
		{
			foreach (var t in tweens.ToArray())
				if (tweens.Contains(t) && !t.Advance()) tweens.Remove(t);
		}

		public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration)
		{
			return Add(null, () => { float from = getter(); return p => setter(from + (endValue - from) * p); }, duration);
		}
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return DOTween.Add(target, () => { Vector3 from = target.localScale; return p => target.localScale = Vector3.LerpUnclamped(from, endValue, p); }, duration);
		}
		public static Tweener DOScale(this Transform target, float endValue, float duration) { return target.DOScale(Vector3.one * endValue, duration); }
		public static Tweener DOMoveY(this Transform target, float endValue, float duration)
		{
			return DOTween.Add(target, () => { float from = target.position.y; return p => { var v = target.position; v.y = from + (endValue - from) * p; target.position = v; }; }, duration);
		}
		public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
		{
			return DOTween.Add(target, () => { float from = target.alpha; return p => target.alpha = from + (endValue - from) * p; }, duration);
		}
		/// <summary>
		/// The library's DOKill also takes a flag to complete tweens before killing them; this one
		/// only removes them.
		/// </summary>
		public static void DOKill(this CanvasGroup target) { DOTween.Kill(target); }
	}
}
