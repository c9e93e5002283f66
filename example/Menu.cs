// The host's part: what the "Menu" scene file would hold.
using UnityEngine;
using UnityEngine.UI;

// Each panel's contents come from the partial methods beside this file, one file per part of the game.
static partial class Menu
{
	/// <summary>
	/// These are the home panel's buttons, in order. Each is named after its state and switches to
	/// that state when clicked.
	/// </summary>
	static readonly GlobalVariables.GameStates[] homeButtons =
	{
		GlobalVariables.GameStates.Levels, GlobalVariables.GameStates.Controls, GlobalVariables.GameStates.Stats,
		GlobalVariables.GameStates.Google, GlobalVariables.GameStates.Info, GlobalVariables.GameStates.Gadgets,
		GlobalVariables.GameStates.Sounds, GlobalVariables.GameStates.Multiplayer
	};

	internal static void Scene()
	{
		// Builds the menu scene. All panels are created first and filled in afterwards, so any
		// part can reach any panel through menu.
		GameObject controller = Build.Go("GameController", null, "GameController");
		controller.Sound("Soundtrack", 120f, true);
		MenuController menu = controller.Add<MenuController>();
		Build.Go("SoundClick", null, "soundClick").Sound("Click", 0.2f);
		Build.Go("Main Camera", null, "MainCamera").Add<Camera>();

		Transform canvas = Build.Ui("Canvas", null, "baseCanvas").transform;
		canvas.gameObject.Add<Canvas>();

		menu.menuHome = Build.Ui("Home", canvas).gameObject;
		// The foreach variable is a fresh variable on each pass, so each button's lambda keeps its
		// own state. For example, the button named "Stats" gets GameStates.Stats.
		foreach (GlobalVariables.GameStates state in homeButtons)
			Build.Button<SimpleMenuButtonNew>(state.ToString(), menu.menuHome.transform, b => b.clickGameState = state);
		// Exit sits on the home panel with the same BackButtonMenu component that every panel's
		// Back button uses.
		Build.Button<BackButtonMenu>("Exit", menu.menuHome.transform);

		menu.menuExit = Panel("ExitPanel", canvas);
		Build.Label("Question", menu.menuExit.transform, "Do you want to quit?");
		Build.Button<SimpleMenuButtonNew>("Quit", menu.menuExit.transform, b => b.clickGameState = GlobalVariables.GameStates.Quit);

		menu.menuControls = Panel("ControlsPanel", canvas);
		menu.menuStats = Panel("StatsPanel", canvas);
		menu.menuGoogle = Panel("GooglePanel", canvas);
		menu.menuInfo = Panel("InfoPanel", canvas);
		menu.menuGadgets = Panel("GadgetsPanel", canvas);
		menu.menuSounds = Panel("SoundsPanel", canvas);
		menu.menuLevels = Panel("LevelsPanel", canvas);
		menu.menuMultiplayer = Panel("MultiplayerPanel", canvas);
		// The create-room and room-list panels are children of the Multiplayer panel. They must
		// exist before Multiplayer(menu), which wires them.
		menu.multiplayerCreateRoomPanel = Build.Ui("CreateRoomPanel", menu.menuMultiplayer.transform, null, false).Add<MultiplayerCreateRoomPanel>();
		menu.multiplayerRoomList = Build.Ui("RoomListPanel", menu.menuMultiplayer.transform, null, false).Add<MultiplayerRoomList>();

		// Unimplemented partial methods vanish in C#, so any of these calls may do nothing.
		Home(menu.menuHome);
		Controls(menu.menuControls);
		Stats(menu.menuStats);
		Google(menu.menuGoogle);
		Info(menu.menuInfo);
		Gadgets(menu.menuGadgets);
		Sounds(menu.menuSounds);
		Levels(menu.menuLevels);
		Multiplayer(menu);
		Devices(canvas);
		// Share receives the Stats panel, not a panel of its own.
		Share(menu.menuStats);
		Background(controller);
	}

	static partial void Home(GameObject panel);
	static partial void Controls(GameObject panel);
	static partial void Stats(GameObject panel);
	static partial void Google(GameObject panel);
	static partial void Info(GameObject panel);
	static partial void Gadgets(GameObject panel);
	static partial void Sounds(GameObject panel);
	static partial void Levels(GameObject panel);
	static partial void Multiplayer(MenuController menu);
	static partial void Devices(Transform canvas);
	static partial void Share(GameObject statsPanel);
	static partial void Background(GameObject controller);

	// A hidden panel with its back button.
	static GameObject Panel(string name, Transform canvas)
	{
		// Built with the false flag, like the other hidden pieces. Every panel gets a Back button
		// as its first child.
		GameObject panel = Build.Ui(name, canvas, null, false);
		Build.Button<BackButtonMenu>("Back", panel.transform);
		return panel;
	}
}
