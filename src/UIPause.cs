/*
 * Pause screen: Show opens the pause panel with the resume countdown hidden. When the pause
 * controller starts resuming, the panel hides and the countdown appears.
 */
using UnityEngine;
using TORVEVIK.UnityToolkit.UI;

public class UIPause : UIMenu
{
	[SerializeField]
	GameObject pausePanel;
	[SerializeField]
	UIIncrementableCounter resumingCounter;
    public void Start()
    {
		appController.coreGame.pauseController.onGameResuming.AddListener(OnResuming);
    }

	private void OnResuming()
	{
		pausePanel.SetActive(false);
		
		if (resumingCounter != null)
        {
			resumingCounter.gameObject.SetActive(true);        
        }
    }

	public override void Show()
	{
		base.Show();
		pausePanel.SetActive(true);

		if (resumingCounter != null)
		{
			resumingCounter.gameObject.SetActive(false);
		}
	}

	public void Resume()
	{
		appController.coreGame.pauseController.Resume();
	}

	public void Quit()
	{
        appController.Quit();
	}
    
	private void Update()
	{
        if (resumingCounter != null && appController.coreGame.pauseController.Resuming)
        {
			// Truncation plus one shows the whole seconds left: 2.4 s shows 3 and 0.3 s shows 1.
			resumingCounter.SetTargetValue((int)appController.coreGame.pauseController.ResumingRemainingTime + 1);
        }
    }
}
