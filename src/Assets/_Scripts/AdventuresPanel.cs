/*
 * Fills in and shows an adventure panel. The start variant shows a heading with no stars and no
 * home or restart buttons. The failed and completed variants show the stars and those buttons, and
 * the failed variant also hides the play button.
 */
using UnityEngine;

public class AdventuresPanel : MonoBehaviour {

    public UILabel titleLabel;
    public UILabel headingLabel;
    public UILabel descriptionLabel;
    public UISprite [] stars;
    public UIButton restartButton;
    public UIButton homeButton;
    public UIButton playButton;	

	void Start () {
	
	}

    /// <summary>
    /// Activates the panel and sets the labels; totalStars decides how many star sprites stay
    /// filled.
    /// </summary>
    public void Init(Constants.AdventuresPanelType type, string title, string heading, string desc, int totalStars)
    {
        gameObject.SetActive(true);
        titleLabel.text = title;
        descriptionLabel.text = desc;
        if (type == Constants.AdventuresPanelType.kAdventuresPanelStart)
        {
            homeButton.gameObject.SetActive(false);
            restartButton.gameObject.SetActive(false);
            headingLabel.gameObject.SetActive(true);
            for (int i = 0; i < stars.Length; i++)
            {
                stars[i].gameObject.SetActive(false);
            }
            headingLabel.text = heading;
        }
        else
        {
            homeButton.gameObject.SetActive(true);
            restartButton.gameObject.SetActive(true);
            if (type == Constants.AdventuresPanelType.kAdventuresPanelFailed)
            {
                playButton.gameObject.SetActive(false);
            }
            for (int i = 0; i < stars.Length; i++)
            {
                stars[i].gameObject.SetActive(true);
            }
            headingLabel.gameObject.SetActive(false);
            for (int i = 0; i < stars.Length; i++)
            {
                string spriteName = stars[i].spriteName;
                // Stars beyond totalStars get the _Background sprite suffix; with three stars and
                // totalStars 2, only the third star is switched.
                if ((i + 1) > totalStars)
                {
                    spriteName += "_Background";
                }
                stars[i].spriteName = spriteName;
            }            	
        }        
    }
}
