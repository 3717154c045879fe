// The host's part of the engine: what the animator controllers of the scene would play, since no clips run here.
using Gameplay.Player;
using UnityEngine;

/// <summary>The weapon's controller: one "reload" state per round while the "Reload" parameter counts down, then "end_reload".</summary>
public class WeaponAnimatorHost : MonoBehaviour
{
	public const float RELOAD_STATE_LENGTH = 0.9f;

	private Animator animator;
	private float stateTime;

	private void Awake()
	{
		animator = GetComponent<Animator>();
		animator.AddStateBehaviour("reload", new WeaponReloadAnimationStateBehaviour());
	}

	private void Update()
	{
		if (!animator.enabled || Time.timeScale == 0) return;
		// The weapon sets its animator's speed against the time scale, so this runs on real time.
		stateTime += Time.deltaTime * animator.speed;
		int roundsToAdd = animator.GetInteger("Reload");
		bool inReload = animator.GetCurrentAnimatorStateInfo(0).IsName("reload");
		if (roundsToAdd > 0 || inReload)
		{
			if (stateTime >= RELOAD_STATE_LENGTH)
			{
				animator.Play(roundsToAdd > 0 ? "reload" : "end_reload");
				stateTime = 0;
			}
		}
		else
		{
			stateTime = 0;
			if (roundsToAdd < 0 && animator.GetCurrentAnimatorStateInfo(0).IsName("end_reload")) animator.Play("idle");
		}
	}
}

/// <summary>A contextual popup's "Show" animation: it stays on screen for a while, then hides itself.</summary>
public class PopupAnimationHost : MonoBehaviour
{
	public const float SHOWN_SECONDS = 2f;

	private float shownAt;

	private void Update()
	{
		var animator = GetComponent<Animator>();
		if (animator.GetBool("Show"))
		{
			animator.ResetTrigger("Show");
			shownAt = Time.realtimeSinceStartup;
		}
		else if (Time.realtimeSinceStartup > shownAt + SHOWN_SECONDS)
		{
			gameObject.SetActive(false);
		}
	}
}
