// The host's part: the records' share button on the stats panel, and the phone's test objects of the "Menu" scene.
using UnityEngine;
using UnityEngine.UI;

static partial class Menu
{
	static partial void Share(GameObject statsPanel)
	{
		Build.Button<ShareButton>("Share", statsPanel.transform, b =>
		{
			b.shareIcon = Build.Ui("ShareIcon", b.transform).gameObject;
			b.shareIcon.Add<Image>();
		});

		// Nothing looks these up: the immersive-mode test button and the frame counter, on their own.
		GameObject plugIn = Build.Go("TestPlugIn");
		plugIn.Add<GUITexture>(t => t.pixelInset = new Rect(10, 10, 120, 60));
		plugIn.Add<GUIText>();
		plugIn.Add<TestPlugIn>();
		GameObject fps = Build.Go("ShowFPS");
		fps.Add<GUIText>();
		fps.Add<ShowFPS>();
	}
}
