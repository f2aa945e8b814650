/*
 * Receives UI button clicks and forwards each one to the shared GameController, the player it
 * holds, or the main camera's KTCamera, gating some actions on whether the game has started and
 * whether interaction is allowed.
 */
using UnityEngine;

public class GameplayClickHandler : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

    public void AttackClicked()
    {
        // Attack and pause act only after the game has started and while CanInteract is true, so
        // clicks before the start or while blocked are ignored.
        if (GameController.SharedController().CanInteract && GameController.SharedController().HasGameStarted)
        {
            GameController.SharedController().player.Attack();
        }
    }

    public void PauseClicked()
    {
        if (GameController.SharedController().CanInteract && GameController.SharedController().HasGameStarted)
        {
            GameController.SharedController().PauseGame(true);
        }
    }

    /// <summary>
    /// Home and restart skip the interaction and start checks, so they act whatever the pause or
    /// start state.
    /// </summary>
    public void HomeClicked()
    {
        GameController.SharedController().HomePressed();
    }

    public void RestartClicked()
    {
        GameController.SharedController().RestartPressed();
    }

    public void ResumeClicked()
    {
        // Resume mirrors pause: it acts only when CanInteract is false and the game has started.
        if (!GameController.SharedController().CanInteract && GameController.SharedController().HasGameStarted)
        {
            GameController.SharedController().PauseGame(false);
        }
    }

    public void AdventuresPlayClicked()
    {
        GameController.SharedController().AdventuresPlayClicked();
    }

    public void UpgradesClicked()
    {
        GameController.SharedController().UpgradesPressed();
    }

    public void CameraClicked()
    {
        // Expects the main camera to carry a KTCamera component.
        Camera.main.GetComponent<KTCamera>().SwitchCamera();
    }

}
