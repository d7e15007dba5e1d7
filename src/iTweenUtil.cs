/*
 * Builds chains of steps that start iTween tweens, toggle objects or wait, then runs them in order
 * through a queue. Begin creates an Animation bound to a MonoBehaviour, and each builder call
 * wraps its work in an AnimationFrame, enqueues it and returns the same Animation so calls chain.
 * Play removes one frame at a time and runs its action. It then either continues at once or, when
 * the frame has a positive duration, resumes from a coroutine started on the bound behaviour.
 * Tween builders hand their duration only to iTween, so pacing comes from Wait, and the static
 * helpers apply values with zero tween time.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class iTweenUtil
{
	#region inner class
	/// <summary>
	/// アニメーションのフレーム情報
	/// </summary>
	private class AnimationFrame
	{
		/// <summary>
		/// フレームのアニメーションの前に実行するAction。
		/// フレームの処理ではない。
		/// </summary>
		public Action Action;
		/// <summary>
		/// フレームで実行する時間。
		/// この時間が経たら、次のフレームに移る。
		/// 0の場合は再生開始時間から0秒後に移る。
		/// </summary>
		public float Duration;

		/// <summary>
		/// Action may be null, which makes the frame a pure delay. Animation.Play reads Duration,
		/// and zero or a negative value means it continues at once.
		/// </summary>
		public AnimationFrame(Action action,float duration)
		{
			this.Action = action;
			this.Duration = duration;
		}

		public void Play(Action callback)
		{
			// フレームの前にActionを実行
			if(Action != null)
			{
				Action();
			}
		}


	}

	/// <summary>
	/// アニメーション単位のクラス
	/// </summary>
	public class Animation
	{
		/// <summary>
		/// Host for the delay coroutines started by Play. If its GameObject is deactivated or
		/// destroyed during a wait, the coroutine stops and the remaining frames and the completion
		/// callback never run.
		/// </summary>
		private MonoBehaviour m_Behaviour;

		/// <summary>
		/// Pending steps in the order they were added. Play removes each one as it runs, so calling
		/// Play again on the same Animation finds only steps added since.
		/// </summary>
		private Queue<AnimationFrame> m_Frames;

		/// <summary>
		/// behaviour must be non-null before any positive-duration frame plays, since Play calls
		/// StartCoroutine on it.
		/// </summary>
		public Animation(MonoBehaviour behaviour)
		{
			this.m_Behaviour = behaviour;
			this.m_Frames = new Queue<AnimationFrame>();
		}


		/// <summary>
		/// 次のフレームで実行されるアクション
		/// </summary>
		/// <param name="action">Action.</param>
		public Animation Action(Action action)
		{
			// With zero duration, Play runs the next step in the same call right after this
			// action.
			return Action (action, 0);
		}

		/// <summary>
		/// 次のフレームで実行されるアクションと再生する時間
		/// </summary>
		/// <param name="action">Action.</param>
		/// <param name="duration">Duration.</param>
		public Animation Action(Action action, float duration)
		{
			// This only enqueues, and nothing runs until Play, so lambdas queued here see object
			// state at play time, not at build time.
			m_Frames.Enqueue (new AnimationFrame (action, duration));
			// Returning the instance lets calls chain, e.g.
			// Begin(this).Activate(go).Wait(1).Deactivate(go).Play().
			return this;
		}

		/// <summary>
		/// Transform情報を取得
		/// </summary>
		/// <returns>The transform.</returns>
		/// <param name="mono">Mono.</param>
		public Animation Transform(MonoBehaviour mono,Action<Transform> callback)
		{
			// mono.gameObject is read while building, so a null mono throws here rather than
			// during Play.
			return Transform (mono.gameObject, callback);
		}

		/// <summary>
		/// Transform情報を取得
		/// </summary>
		/// <returns>The transform.</returns>
		/// <param name="gameObject">Game object.</param>
		public Animation Transform(GameObject gameObject,Action<Transform> callback)
		{
			// gameObject.transform is read only when the step runs, so the callback sees the
			// transform as earlier steps left it.
			return Action (() => {
				if(callback != null)
				{
					callback(gameObject.transform);
				}
			});
		}


		#region Inner
		/// <summary>
		/// 実行中のアニメーションを停止する
		/// </summary>
		/// <returns>The stop.</returns>
		/// <param name="mono">Mono.</param>
		public Animation Stop(MonoBehaviour mono)
		{
			return Stop(mono.gameObject);
		}

		/// <summary>
		/// 実行中のアニメーションを停止する
		/// </summary>
		public Animation Stop(GameObject gameObject)
		{
			// Queues a call to iTween.Stop for the object, which runs between neighbouring steps
			// like any other action.
			return Action (() => {
				iTween.Stop(gameObject);
			});
		}

		/// <summary>
		/// 指定した時間後に次のアニメーションフレームに行く
		/// </summary>
		/// <returns>The seconds.</returns>
		/// <param name="duration">Duration.</param>
		public Animation Wait(float duration)
		{
			// A null action with a positive duration is a pure delay: Play runs nothing for this
			// frame and resumes the chain after duration seconds. A zero or negative duration adds
			// no delay.
			return Action (null, duration);
		}

		/// <summary>
		/// 次の描画フレーム後に次のアニメーションフレームに行く
		/// </summary>
		/// <returns>The seconds.</returns>
		public Animation WaitNextFrame()
		{
			// Time.deltaTime is read when WaitNextFrame is called, not when the step plays, so the
			// wait is the length of the last frame at build time, e.g. about 0.016 s at 60 fps.
			return Wait (UnityEngine.Time.deltaTime);
		}

		/// <summary>
		/// monoのゲームオブジェクトを有効にする
		/// </summary>
		/// <returns>The active.</returns>
		/// <param name="mono">Mono.</param>
		public Animation Activate(MonoBehaviour mono)
		{
			return Activate (mono.gameObject);
		}

		/// <summary>
		/// ゲームオブジェクトを有効にする
		/// </summary>
		/// <returns>The active.</returns>
		/// <param name="gameObject">Game object.</param>
		public Animation Activate(GameObject gameObject)
		{
			// SetActive(true) happens only when the chain reaches this step, so a preceding Wait
			// postpones it.
			return Action(() =>{
				gameObject.SetActive(true);
			});
		}

		/// <summary>
		/// ゲームオブジェクトを無効にする
		/// </summary>
		/// <returns>The deactive.</returns>
		/// <param name="mono">Mono.</param>
		public Animation Deactivate(MonoBehaviour mono)
		{
			return Deactivate (mono.gameObject);
		}

		/// <summary>
		/// ゲームオブジェクトを無効にする
		/// </summary>
		/// <returns>The deactive.</returns>
		/// <param name="gameObject">Game object.</param>
		public Animation Deactivate(GameObject gameObject)
		{
			// If this is the object hosting m_Behaviour, any later positive-duration step never
			// resumes, because Unity does not run coroutines on inactive objects.
			return Action(() =>{
				gameObject.SetActive(false);
			});
		}

		#endregion

		/// <summary>
		/// アニメーションを再生
		/// </summary>
		public void Play()
		{
			// Runs every queued step with no completion callback.
			Play (null);
		}

		/// <summary>
		/// アニメーションを再生
		/// </summary>
		/// <param name="callback">Callback.</param>
		public void Play(Action callback)
		{
			// フレームがない場合は何もしない
			if(m_Frames.Count <= 0)
			{
				// An empty queue marks the end of the chain. The callback fires here both when the
				// Animation had no steps and right after the last step ran.
				if(callback != null)
				{
					callback();
				}
				return;
			}

			// フレームを処理する準備
			var frame = m_Frames.Dequeue();

			// The frame is dequeued before its action runs, so an action that adds steps to this
			// Animation appends them after the remaining ones.
			if(frame.Action != null)
			{
				frame.Action();
			}

			// 時間が0じゃない場合は指定した時間後にフレームを実行
			if(frame.Duration > 0)
			{
				// With a positive duration, the rest of the chain resumes from a coroutine on
				// m_Behaviour, and Play returns before the chain finishes. Example: FadeTo(go, 0,
				// 1).Wait(1).Deactivate(go) starts the fade at once. It waits 1 s in this branch,
				// then deactivates go and fires the callback.
				m_Behaviour.StartCoroutine(TimeoutCoroutine(()=> Play(callback),frame.Duration));
			}
			else // 時間が0の場合はそのままフレームを実行
			{
				// Zero or negative durations continue through recursion, so a run of such steps
				// executes inside this one call, one stack level per step.
				Play(callback);
			}
		}
			
		/// <summary>
		/// WaitForSeconds counts scaled time, so with Time.timeScale at 0 the chain stays paused
		/// until timeScale changes.
		/// </summary>
		private IEnumerator TimeoutCoroutine(Action action,float duration)
		{
			yield return new WaitForSeconds (duration);

			if (action != null)
			{
				action ();
			}
		}
			
		#region Animation My method
		public Animation ColorTo(MonoBehaviour mono, Color color, float duration)
		{
			return ColorTo(mono.gameObject,color,duration);
		}

		public Animation ColorTo(MonoBehaviour mono, Hashtable options)
		{
			return ColorTo (mono.gameObject, options);
		}

		/// <summary>
		/// Packs color and time into iTween options. The frame itself has zero duration, so the
		/// next step starts while the color tween is still running.
		/// </summary>
		public Animation ColorTo(GameObject gameObject, Color color, float duration)
		{
			var options = new Hashtable();
			options.Add("color", color);
			options.Add("time", duration);
			return ColorTo (gameObject, options);
		}
			
		/// <summary>
		/// The lambda captures the options table by reference, so edits made to it before the step
		/// plays reach iTween.
		/// </summary>
		public Animation ColorTo(GameObject gameObject, Hashtable options)
		{
			return Action (()=> {
				iTween.ColorTo(gameObject,options);
			});
		}

		public Animation ColorSet(MonoBehaviour mono, Color color)
		{
			return ColorSet (mono.gameObject, color);
		}

		/// <summary>
		/// Applies the color through ColorUpdate with time 0 when the step runs, instead of
		/// starting a tween.
		/// </summary>
		public Animation ColorSet(GameObject gameObject, Color color)
		{
			return Action (() => {
				iTween.ColorUpdate (gameObject, color, 0);
			});
		}

		public Animation FadeTo(MonoBehaviour mono, float alpha, float duration)
		{
			return FadeTo(mono.gameObject, alpha, duration);
		}

		public Animation FadeTo(MonoBehaviour mono, float alpha, float duration, iTween.EaseType easeType)
		{
			return FadeTo(mono.gameObject, alpha, duration, easeType);
		}

		public Animation FadeTo(MonoBehaviour mono, Hashtable options)
		{
			return FadeTo (mono.gameObject, options);
		}

		/// <summary>
		/// Defaults to linear easing.
		/// </summary>
		public Animation FadeTo(GameObject gameObject, float alpha, float duration)
		{
			return FadeTo (gameObject, alpha, duration, iTween.EaseType.linear);
		}

		public Animation FadeTo(GameObject gameObject, float alpha, float duration, iTween.EaseType easeType)
		{
			var options = new Hashtable ();
			options.Add ("alpha", alpha);
			options.Add ("time", duration);
			options.Add ("easetype", easeType);
			return FadeTo (gameObject, options);
		}

		public Animation FadeTo(GameObject gameObject, Hashtable options)
		{
			return Action(()=> {
				iTween.FadeTo(gameObject, options);
			});
		}

		public Animation FadeUpdate(MonoBehaviour mono, Hashtable options)
		{
			return FadeUpdate (mono.gameObject, options);
		}

		/// <summary>
		/// Passes the caller's options unchanged to iTween.FadeUpdate when the step runs.
		/// </summary>
		public Animation FadeUpdate(GameObject gameObject, Hashtable options)
		{
			return Action (() => {
				iTween.FadeUpdate(gameObject, options);
			});
		}

		public Animation FadeSet(MonoBehaviour mono, float alpha)
		{
			return FadeSet (mono.gameObject, alpha);
		}

		/// <summary>
		/// Defaults includeChildren to true.
		/// </summary>
		public Animation FadeSet(GameObject gameObject, float alpha)
		{
			return FadeSet(gameObject, alpha, true);
		}

		public Animation FadeSet(MonoBehaviour mono, float alpha, bool includeChildren)
		{
			return FadeSet (mono.gameObject, alpha, includeChildren);
		}

		/// <summary>
		/// Fades the set.
		/// </summary>
		/// <returns>The set.</returns>
		/// <param name="gameObject">Game object.</param>
		/// <param name="alpha">Alpha.</param>
		/// <param name="includeChildren">If set to <c>true</c> include children.</param>
		public Animation FadeSet(GameObject gameObject, float alpha, bool includeChildren)
		{
			// The call is qualified with iTweenUtil so it binds to the static helper. Unqualified,
			// the same signature would resolve to this instance method and merely enqueue another
			// step.
			return Action (() => {
				iTweenUtil.FadeSet(gameObject, alpha, includeChildren);
			});
		}

		public Animation MoveTo(MonoBehaviour mono, Vector3 position, float duration)
		{
			return MoveTo (mono.gameObject, position, duration);
		}

		public Animation MoveTo(MonoBehaviour mono, Vector3 position, float duration, iTween.EaseType easeType)
		{
			return MoveTo (mono.gameObject, position, duration, easeType);
		}

		public Animation MoveTo(MonoBehaviour mono, Hashtable options)
		{
			return MoveTo (mono.gameObject, options);
		}

		public Animation MoveTo(GameObject gameObject, Vector3 position, float duration)
		{
			return MoveTo (gameObject, position, duration, iTween.EaseType.linear);
		}
			
		public Animation MoveTo(GameObject gameObject, Vector3 position, float duration, iTween.EaseType easeType)
		{
			var options = new Hashtable ();
			options.Add ("position", position);
			options.Add ("time", duration);
			options.Add ("easeType", easeType);
			return MoveTo (gameObject, options);
		}

		public Animation MoveTo(GameObject gameObject, Hashtable options)
		{
			return Action(() => {
				iTween.MoveTo (gameObject, options);
			});
		}

		public Animation MoveLocalTo(MonoBehaviour mono, Vector3 position, float duration)
		{
			return MoveLocalTo (mono.gameObject, position, duration);
		}

		public Animation MoveLocalTo(MonoBehaviour mono, Vector3 position, float duration, iTween.EaseType easeType)
		{
			return MoveLocalTo (mono.gameObject, position, duration, easeType);
		}

		public Animation MoveLocalTo(GameObject gameObject, Vector3 position, float duration)
		{
			return MoveLocalTo (gameObject, position, duration, iTween.EaseType.linear);
		}

		/// <summary>
		/// Adds islocal so the move uses local space, then reuses the Hashtable MoveTo overload to
		/// queue the step.
		/// </summary>
		public Animation MoveLocalTo(GameObject gameObject, Vector3 position, float duration, iTween.EaseType easeType)
		{
			var options = new Hashtable ();
			options.Add ("islocal", true);
			options.Add ("position", position);
			options.Add ("time", duration);
			options.Add ("easetype", easeType);
			return MoveTo (gameObject, options);
		}

		public Animation MoveLocalSet(MonoBehaviour mono, Vector3 position)
		{
			return MoveLocalSet (mono.gameObject, position);
		}

		public Animation MoveLocalSet(GameObject gameObject, Vector3 position)
		{
			return Action (() => {
				// Qualified to reach the static helper, which applies the local position with time
				// 0 when the step runs.
				iTweenUtil.MoveLocalSet (gameObject, position);
			});
		}

		public Animation ScaleFrom(MonoBehaviour mono, Vector3 scale, float duration)
		{
			return ScaleFrom (mono.gameObject, scale, duration);
		}

		public Animation ScaleFrom(MonoBehaviour mono, Vector3 scale, float duration, iTween.EaseType easeType)
		{
			return ScaleFrom (mono.gameObject, scale, duration, easeType);
		}

		public Animation ScaleFrom(MonoBehaviour mono, Hashtable options)
		{
			return ScaleFrom (mono.gameObject, options);
		}

		public Animation ScaleFrom(GameObject gameObject, Vector3 scale, float duration)
		{
			return ScaleFrom (gameObject, scale, duration, iTween.EaseType.linear);
		}

		/// <summary>
		/// Like the other tween builders, this step has zero duration, so add Wait if later steps
		/// must follow the finished scale.
		/// </summary>
		public Animation ScaleFrom(GameObject gameObject, Vector3 scale, float duration, iTween.EaseType easeType)
		{
			var options = new Hashtable ();
			options.Add ("scale", scale);
			options.Add ("time", duration);
			options.Add ("easetype", easeType);
			return ScaleFrom (gameObject, options);
		}

		public Animation ScaleFrom(GameObject gameObject, Hashtable options)
		{
			return Action(() => {
				iTween.ScaleFrom(gameObject, options);
			});
		}

		public Animation ScaleTo(MonoBehaviour mono, Vector3 scale, float duration)
		{
			return ScaleTo (mono.gameObject, scale, duration);
		}

		public Animation ScaleTo(MonoBehaviour mono, Vector3 scale, float duration, iTween.EaseType easeType)
		{
			return ScaleTo (mono.gameObject, scale, duration, easeType);
		}

		public Animation ScaleTo(MonoBehaviour mono, Hashtable options)
		{
			return ScaleTo (mono.gameObject, options);
		}

		public Animation ScaleTo(GameObject gameObject, Vector3 scale, float duration)
		{
			return ScaleTo (gameObject, scale, duration, iTween.EaseType.linear);
		}

		public Animation ScaleTo(GameObject gameObject, Vector3 scale, float duration, iTween.EaseType easeType)
		{
			var options = new Hashtable ();
			options.Add ("scale", scale);
			options.Add ("time", duration);
			options.Add ("easetype", easeType);
			return ScaleTo (gameObject, options);
		}

		public Animation ScaleTo(GameObject gameObject, Hashtable options)
		{
			return Action(() => {
				iTween.ScaleTo(gameObject, options);
			});
		}

		public Animation ScaleSet(MonoBehaviour mono, Vector3 scale)
		{
			return ScaleSet (mono.gameObject, scale);
		}

		/// <summary>
		/// ScaleUpdate with time 0 applies the scale when the step runs rather than tweening it.
		/// </summary>
		public Animation ScaleSet(GameObject gameObject, Vector3 scale)
		{
			return Action (() => {
				iTween.ScaleUpdate (gameObject, scale, 0);
			});
		}

		public Animation ValueTo(MonoBehaviour mono, float from, float to, float duration, Action<float> updateCallback)
		{
			return ValueTo (mono.gameObject, from, to, duration, updateCallback);
		}

		public Animation ValueTo(MonoBehaviour mono, float from, float to, float duration, iTween.EaseType easeType, Action<float> updateCallback)
		{
			return ValueTo (mono.gameObject, from, to, duration, easeType, updateCallback);
		}

		public Animation ValueTo(MonoBehaviour mono, Hashtable options)
		{
			return ValueTo (mono.gameObject, options);
		}


		public Animation ValueTo(GameObject gameObject, float from, float to, float duration, Action<float> updateCallback)
		{
			return ValueTo (gameObject, from, to, duration, iTween.EaseType.linear, updateCallback);
		}

		/// <summary>
		/// updateCallback is stored under onupdate together with from, to, time and easetype. The
		/// step starts the value tween and the chain continues at once.
		/// </summary>
		public Animation ValueTo(GameObject gameObject, float from, float to, float duration, iTween.EaseType easeType, Action<float> updateCallback)
		{
			var options = new Hashtable ();
			options.Add ("from", from);
			options.Add ("to", to);
			options.Add ("time", duration);
			options.Add ("easetype", easeType);
			options.Add ("onupdate", updateCallback);
			return ValueTo (gameObject, options);
		}

		public Animation ValueTo(GameObject gameObject, Hashtable options)
		{
			return Action(() => {
				iTween.ValueTo(gameObject, options);
			});
		}

		#endregion

	}
	#endregion

	/// <summary>
	/// There are no instance fields, and chains are created through Begin.
	/// </summary>
	public iTweenUtil ()
	{
	}

	/// <summary>
	/// Each call returns a new, empty Animation, so separate chains on one behaviour keep separate
	/// queues and can run side by side.
	/// </summary>
	public static Animation Begin(MonoBehaviour behaviour)
	{
		return new Animation (behaviour);
	}


	#region 便利メソッド
	/// <summary>
	/// These static helpers act immediately instead of being queued, each passing time 0 so the
	/// value is applied at once.
	/// </summary>
	public static void ColorSet(GameObject gameObject, Color color)
	{
		iTween.ColorUpdate (gameObject, color, 0);
	}

	public static void FadeSet(GameObject gameObject, float alpha)
	{
		FadeSet (gameObject, alpha, true);
	}

	/// <summary>
	/// includechildren sets whether FadeUpdate also covers the object's children. The two-argument
	/// forms pass true.
	/// </summary>
	public static void FadeSet(GameObject gameObject, float alpha, bool includeChildren)
	{
		var options = new Hashtable();
		options.Add("alpha", alpha);
		options.Add("time", 0);
		options.Add("includechildren", includeChildren);
		iTween.FadeUpdate (gameObject, options);
	}

	public static void ScaleSet(GameObject gameObject, Vector3 scale)
	{
		iTween.ScaleUpdate (gameObject, scale, 0);
	}

	/// <summary>
	/// Has no islocal key, unlike MoveLocalSet below.
	/// </summary>
	public static void MoveSet(GameObject gameObject, Vector3 position)
	{
		iTween.MoveUpdate (gameObject, position, 0);
	}

	/// <summary>
	/// The options form carries the islocal flag together with the position and time 0.
	/// </summary>
	public static void MoveLocalSet(GameObject gameObject, Vector3 position)
	{
		var options = new Hashtable();
		options.Add("position", position);
		options.Add("time", 0);
		options.Add("islocal", true);
		iTween.MoveUpdate(gameObject, options);
	}

	#endregion
}
