using UnityEngine;
using UnityEngine.UI;
using PreviewLabs;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

/**
 * This script controls the panel "Play > Multiplayer" where you can choose if you want to create
 * a new room, find a server, or a chat option.
 * The buttons and panels are activated and deactivated inside this "selection" menu.
 */
public class MultiplayerControl : MonoBehaviour 
{
	public InputField roomName;
    public GameObject listRoomsPanel;
	public GameObject createRoomPanel;
	public GameObject chatPanel;
	public MultiplayerMenuButtons searchButton;
	public MultiplayerMenuButtons createButton;
	public MultiplayerMenuButtons chatButton;



	/// <summary>
	/// Reuses the saved name, or invents "Player 1000" to "Player 9998" when none is stored.
	/// </summary>
	void Awake()
	{
        roomName.text = PlayerPrefs.GetString("MultiplayerName", string.Empty);
		if(roomName.text == string.Empty) // mostra o nome que ja foi utilizado
			roomName.text = "Player " + Random.Range(1000, 9999).ToString();
	}

    void Start()
    {
        // listar as salas, evita que se mostre os tres paineis na tela no inicio
        ShowListRooms();
    }


	/// <summary>
	/// Flushes right away so the name survives even without a clean exit.
	/// </summary>
	public void ChangeRoomName(string newRoomName)
	{
		PlayerPrefs.SetString("MultiplayerName", newRoomName);
		PlayerPrefs.Flush ();
	}
	
	/// <summary>
	/// Returns early when already shown, so repeated clicks change nothing.
	/// </summary>
	public void ShowNewRoom()
	{
		if(createRoomPanel.activeSelf)
			return;

		createRoomPanel.SetActive(true);
	    listRoomsPanel.SetActive(false);
		chatPanel.SetActive(false);
		// The button for the visible panel is disabled; the other two are re-enabled with full
		// color.
		createButton.ButtonInteractable = false;
        searchButton.ButtonInteractable = true;
        chatButton.ButtonInteractable = true;
    }

    /// <summary>
    /// Only one of the three panels is active at a time; the button for the open one is made
    /// non-interactive.
    /// </summary>
    public void ShowListRooms()
    {
        if (listRoomsPanel.activeSelf)
            return;

        listRoomsPanel.SetActive(true);
        createRoomPanel.SetActive(false);
        chatPanel.SetActive(false);
        searchButton.ButtonInteractable = false;
        createButton.ButtonInteractable = true;
        chatButton.ButtonInteractable = true;
    }

    /// <summary>
    /// Same switching rule as the other two panels, with chat as the visible one.
    /// </summary>
    public void ShowChat()
	{
		if(chatPanel.activeSelf)
			return;

		chatPanel.SetActive(true);
		createRoomPanel.SetActive(false);
        listRoomsPanel.SetActive(false);
		chatButton.ButtonInteractable = false;
		createButton.ButtonInteractable = true;
        searchButton.ButtonInteractable = true;
    }
}
