/*
 * Switches the help panel between its decompose and reborn pages, keeping one of them active;
 * DecomposeUIController shows the panel and handles its CloseButton.
 */
using UnityEngine;

public class DecomposeRebornInfoUIController : MonoBehaviour {
	[AutoBindAttribute]
	public GameObject DecomposeInfoRoot;

	[AutoBindAttribute]
	public GameObject RebornInfoRoot;

	[AutoBindAttribute]
	public UIButton CloseButton;

    public void ShowDecomposeInfo()
    {
        DecomposeInfoRoot.SetActive(true);
        RebornInfoRoot.SetActive(false);
    }

    public void ShowRebornInfo()
    {
        DecomposeInfoRoot.SetActive(false);
        RebornInfoRoot.SetActive(true);
    }
}
