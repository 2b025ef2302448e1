/*
 * Shows how much of the current wave is left on an Image's fill, but only while the base animator
 * layer is in Idle.
 */
using Tile16_Unity_Testable;
using UnityEngine;
using UnityEngine.UI;

public class ProgressControllerBehavior : MonoBehaviour {

	private Animator animator = null;
	private Image progressBar = null;

	private void Start() {
		progressBar = GetComponent<Image>();
		animator = GetComponent<Animator>();
	}

	private void Update() {
		if (!animator.GetCurrentAnimatorStateInfo(0).IsName("Idle")) return;
		// Example: Time 3 with WaveTimeOut 10 gives a fill of 0.7. Pop fires only while Time is
		// under one percent of the timeout.
		var waveProgress = 1 - (GameController.Time / GameController.WaveTimeOut);
		progressBar.fillAmount = waveProgress;
		if (waveProgress > .99) animator.SetTrigger("Pop");
	}
}
