/*
 * Carries out GameController's requests to the Unity scene. It plays sounds, switches the win and
 * lose sequence objects on and off, refreshes the board through BoardUpdaterBehavior and reports
 * frame time. Its references are filled in through the Set methods and Initialize, and each one
 * must be set before the methods that use it are called.
 */
using Tile16_Unity_Testable;
using UnityEngine;

public class GameControllerBehaviorMediator : GameControllerMediator {

	private BoardUpdaterBehavior boardUpdater;
	private MonoBehaviour unityGameController = null;

	private AudioSource sfxNextWave;
	private AudioSource sfxWin;
	private AudioSource sfxLose;
	private GameObject winSequence;
	private GameObject loseSequence;

	public GameControllerBehaviorMediator(MonoBehaviour unityGameController) {
		this.unityGameController = unityGameController;
	}

	public void SetWinSequence(GameObject winSequence) {
		this.winSequence = winSequence;
	}

	public void SetLoseSequence(GameObject loseSequence) {
		this.loseSequence = loseSequence;
	}

	public void SetBoardUpdater(BoardUpdaterBehavior boardUpdater) {
		this.boardUpdater = boardUpdater;
	}

	/// <summary>
	/// The controller's GameObject needs at least four AudioSource components or this indexing
	/// throws; index 0 is not read here, and the Play methods below fail until this has run.
	/// </summary>
	public void Initialize() {
		var allAudio = unityGameController.GetComponents<AudioSource>();
		sfxNextWave = allAudio[1];
		sfxWin = allAudio[2];
		sfxLose = allAudio[3];
	}

	/// <summary>
	/// Needs SetBoardUpdater to have been called first.
	/// </summary>
	public void UpdateBoard() {
		boardUpdater.UpdateBoard();
	}

	public void PlayNextWaveSfx() {
		sfxNextWave.Play();
	}

	public void PlayWinSfx() {
		sfxWin.Play();
	}

	public void PlayLoseSfx() {
		sfxLose.Play();
	}

	/// <summary>
	/// The win and lose sequences are whole GameObjects that are switched on or off, so these
	/// methods need SetWinSequence and SetLoseSequence to have run.
	/// </summary>
	public void EnableWinAnimation() {
		winSequence.SetActive(true);
	}

	public void EnableLoseAnimation() {
		loseSequence.SetActive(true);
	}

	public void DisableWinAnimation() {
		winSequence.SetActive(false);
	}

	public void DisableLoseAnimation() {
		loseSequence.SetActive(false);
	}

	/// <summary>
	/// Unity's time simulates real time. This wraps that calculation for mediation purposes.
	/// </summary>
	/// <returns>The deltaTime (time now - time the last Update() ran).</returns>
	public float GetDeltaTime() {
		return Time.deltaTime;
	}
}
