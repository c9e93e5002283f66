// The host's part: the Multiplayer panel of the "Menu" scene: the player's name, the room list, the room to create and the chat.
using UnityEngine;
using UnityEngine.UI;

static partial class Menu
{
	// In the order of WeatherController.SkyEnvs, and the tracks from number 1.
	static readonly string[] skies = { "Blue", "Green", "Red", "Dark", "Violet" };
	/// <summary>
	/// Track numbers start at 1 here: "CircuitA" is track 1 and "CircuitB" is track 2, as
	/// CreateRoom assigns them.
	/// </summary>
	static readonly string[] tracks = { "CircuitA", "CircuitB" };

	/// <summary>
	/// Fills the Multiplayer panel and then the two sub-panels. Those read the name field and
	/// buttons set here, so the order must stay.
	/// </summary>
	static partial void Multiplayer(MenuController menu)
	{
		Transform t = menu.menuMultiplayer.transform;
		MultiplayerControl control = menu.menuMultiplayer.Add<MultiplayerControl>();
		control.roomName = Build.Ui("PlayerName", t).Add<InputField>();
		// The listener is named by a string, so it depends on MultiplayerControl having a method
		// called "ChangeRoomName".
		control.roomName.onEndEdit.AddPersistentListener(control, "ChangeRoomName");
		control.searchButton = PanelButton("Rooms", t, control, MultiplayerMenuButtons.ButtonType.Search);
		control.createButton = PanelButton("Create", t, control, MultiplayerMenuButtons.ButtonType.Create);
		control.chatButton = PanelButton("Chat", t, control, MultiplayerMenuButtons.ButtonType.Chat);
		// These panels are the ones Menu.Scene created inside the Multiplayer panel.
		control.listRoomsPanel = menu.multiplayerRoomList.gameObject;
		control.createRoomPanel = menu.multiplayerCreateRoomPanel.gameObject;
		control.chatPanel = Build.Ui("ChatPanel", t, null, false);
		Build.Label("Title", control.chatPanel.transform, "Chat");
		// RoomList and CreateRoom read roomName, createButton, searchButton and chatButton, so all
		// of them must be set first.
		RoomList(menu, control);
		CreateRoom(menu, control);
	}

	static MultiplayerMenuButtons PanelButton(string name, Transform parent, MultiplayerControl control, MultiplayerMenuButtons.ButtonType type)
	{
		return Build.Button<MultiplayerMenuButtons>(name, parent, b =>
		{
			b.multiplayerControl = control;
			b.type = type;
			// Each button lists only its own Image and no texts, so only that image belongs to it.
			b.myImages = new[] { b.GetComponent<Image>() };
			b.myTexts = new Text[0];
		});
	}

	// Five room buttons with the room's name, refresh, leave and play, and the host's sky and track picks.
	static void RoomList(MenuController menu, MultiplayerControl control)
	{
		MultiplayerRoomList list = menu.multiplayerRoomList;
		Transform t = list.transform;
		list.menuController = menu;
		list.playerName = control.roomName;
		list.createRoomButton = control.createButton;
		list.chatButton = control.chatButton;
		list.notificationSound = list.gameObject.Sound("Notification", 1f);
		list.messageText = Build.Label("Message", t);
		// Five fixed room slots. A list with more rooms has no button for the sixth and beyond.
		Text[] rooms = new Text[5];
		for (int i = 0; i < rooms.Length; i++)
		{
			// This copy keeps each button's index separate. Indexes start at 0 while names start
			// at 1, so "Room1" has roomNumber 0.
			int number = i;
			SelectedRoomButton room = Build.Button<SelectedRoomButton>("Room" + (i + 1), t, b =>
			{
				b.multiplayerRoomList = list;
				b.roomNumber = number;
			});
			// The room buttons start hidden.
			room.gameObject.SetActive(false);
			// The room's name label is a child of its button, and the labels, not the buttons, go
			// into the room fields.
			rooms[i] = Build.Label("RoomName", room.transform);
		}
		list.room01Button = rooms[0];
		list.room02Button = rooms[1];
		list.room03Button = rooms[2];
		list.room04Button = rooms[3];
		list.room05Button = rooms[4];
		list.refreshButton = Build.Button<RefreshListRoomsButton>("Refresh", t, b => b.multiplayerRoomList = list).gameObject;
		list.leaveRoomButton = Build.Button<LeaveRoomButton>("Leave", t, b => b.multiplayerRoomList = list).gameObject;
		list.leaveRoomButton.SetActive(false);
		list.playButton = Build.Button<PlayClientButton>("Play", t, b => b.multiplayerRoomList = list).gameObject;
		list.playButton.SetActive(false);
		list.serverOptionsPanel = Build.Ui("ServerOptions", t, null, false);
		// The images follow the skies array's order, so index 2 is "Red".
		list.skySelectedImages = new GameObject[skies.Length];
		for (int i = 0; i < skies.Length; i++)
			list.skySelectedImages[i] = Selected("Sky", list.serverOptionsPanel.transform, skies[i]);
		list.trackSelectedImages = new GameObject[tracks.Length];
		for (int i = 0; i < tracks.Length; i++)
			list.trackSelectedImages[i] = Selected("Track", list.serverOptionsPanel.transform, tracks[i]);
	}

	// A picture of a pick, shown while it is the one picked.
	static GameObject Selected(string name, Transform parent, string pick)
	{
		// A label showing the pick's name, with an Image added. It is returned hidden.
		GameObject go = Build.Label(name, parent, pick).gameObject;
		go.Add<Image>();
		go.SetActive(false);
		return go;
	}

	// Start, close and play, and the sky and track buttons with their selection marks.
	static void CreateRoom(MenuController menu, MultiplayerControl control)
	{
		MultiplayerCreateRoomPanel room = menu.multiplayerCreateRoomPanel;
		Transform t = room.transform;
		room.menuController = menu;
		room.roomName = control.roomName;
		room.listRoomsButton = control.searchButton;
		room.chatButton = control.chatButton;
		room.notificationSound = room.gameObject.Sound("Notification", 1f);
		room.messageText = Build.Label("Message", t);
		// All three buttons refer back to the same panel, room.
		room.startButton = Build.Button<StartRoomButton>("Start", t, b => b.multyCrateRoom = room).gameObject;
		room.closeButton = Build.Button<CloseRoomButton>("Close", t, b => b.multyCrateRoom = room).gameObject;
		room.playButton = Build.Button<PlayServerButton>("Play", t, b => b.multyCrateRoom = room).gameObject;
		// One mark is shared by all sky buttons, and another by all track buttons.
		RectTransform skyMark = Build.Ui("SkySelection", t).GetComponent<RectTransform>();
		for (int i = 0; i < skies.Length; i++)
		{
			// The cast uses the array index, so skies must stay in SkyEnvs order. For example, i =
			// 3 gives "Dark" and (SkyEnvs)3.
			WeatherController.SkyEnvs sky = (WeatherController.SkyEnvs)i;
			Build.Button<SkySelectionButton>(skies[i], t, b =>
			{
				b.skySelection = sky;
				b.multiplayerCreateRoomPanel = room;
				b.selectionIcon = skyMark;
			});
		}
		RectTransform trackMark = Build.Ui("TrackSelection", t).GetComponent<RectTransform>();
		for (int i = 0; i < tracks.Length; i++)
		{
			// The index is turned into a track number: i = 0 gives "CircuitA" track 1.
			int number = i + 1;
			Build.Button<TrackSelectionButton>(tracks[i], t, b =>
			{
				b.trackNumber = number;
				b.multiplayerCreateRoomPanel = room;
				b.selectionIcon = trackMark;
			});
		}
	}
}
