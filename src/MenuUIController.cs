/*
 * Menu buttons load scenes, quit, and open one panel at a time; Escape closes the open panel.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuUIController : MonoBehaviour
{
	[SerializeField] private GameObject activePanel = null;

    private void Awake()
	{
		// The serialized value is cleared so the menu starts with no panel counted as open.
		activePanel = null;

		// Subscribe Input Manager
		InputManager.OnEscape += ClosePanel;
	}

	private void OnDestroy()
	{
		// Unsubscribe Input Manager
		InputManager.OnEscape -= ClosePanel;
	}

	private void Update()
    {
	}

	public void ExitGame()
	{
		Application.Quit();
	}

	public void ContinueLastGame(int sceneBuildIndex)
	{
		OpenScene(sceneBuildIndex);
	}

	public void SartGame(int sceneBuildIndex)
	{
		// A new game resets the saved last level to 0 before loading.
		Scrpts.Game_Level.Player.Instance.Data.LastLevel = 0;
		OpenScene(sceneBuildIndex);
	}

	public void OpenScene(int sceneBuildIndex)
	{
		// Scenes are not loaded while a panel is open.
		if (activePanel != null)
			return;

		SceneManager.LoadSceneAsync(sceneBuildIndex);
   }

	public void OpenPanel(GameObject panel)
	{
		// A second panel is ignored until the current one is closed.
		if (activePanel != null)
			return;

		activePanel = panel;
		activePanel.SetActive(true);
	}

	public void ClosePanel()
	{
		if (activePanel == null)
			return;

		activePanel.SetActive(false);
		activePanel = null;
	}
}
