// The host's part: the Google panel of the "Menu" scene (sign-in and out, the user's name and icon, achievements, leaderboards).
using UnityEngine;
using UnityEngine.UI;

static partial class Menu
{
	// GoogleControl shows one of the two inner panels each time the panel opens.
	static partial void Google(GameObject panel)
	{
		GoogleControl control = panel.Add<GoogleControl>();
		control.loggedOutPanel = Build.Ui("LoggedOut", panel.transform, null, false);
		control.loggedInPanel = Build.Ui("LoggedIn", panel.transform, null, false);

		Text info = Build.Label("InfoLogIn", control.loggedOutPanel.transform);
		Build.Button<GoogleLogin>("LogIn", control.loggedOutPanel.transform, b =>
		{
			b.googleControl = control;
			b.InfoLogIn = info;
		});

		Transform loggedIn = control.loggedInPanel.transform;
		control.userName = Build.Label("UserName", loggedIn);
		GameObject icon = Build.Ui("UserImage", loggedIn);
		control.userImage = icon.Add<Image>();
		GoogleUserImage userImage = icon.Add<GoogleUserImage>(u =>
		{
			u.googleControl = control;
			u.loadingImage = Build.Ui("UserImageLoading", icon.transform, null, false).GetComponent<RectTransform>();
			u.emptyImage = Sprite.Create(new Texture2D("EmptyUser"), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
		});
		Build.Button<GoogleAchivements>("Achievements", loggedIn, b => b.googleControl = control);
		Build.Button<GoogleLeaderboard>("Leaderboards", loggedIn, b => b.googleControl = control);
		Build.Button<GoogleLogout>("LogOut", loggedIn, b =>
		{
			b.googleControl = control;
			b.userImage = userImage;
		});
	}
}
