/*
 * On click, calls the multiplayer controller's FollowPlayer, then clears the global loading flag.
 */
using UnityEngine;

public class FollowOtherPlayerButton : ButtonClicksManager
{
    public MultiPlayerController multiPlayerController;

    public override void TouchPhaseClick()
    {
        multiPlayerController.FollowPlayer();
        GlobalVariables.loading = false;
    } // click no botão
}
