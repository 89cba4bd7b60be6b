// The Facebook friend window of the start scene, which keeps itself across scenes: FacebookWindow with its post
// check window (yes/no), the friend window (title, close button) and the FriendIndex row template (friend icon,
// name, invite button with its caption, check mark shown once invited).
using UnityEngine;

namespace Start
{
	public static partial class Scenes
	{
		/// <summary>
		/// The Facebook friend window, which keeps itself across scenes.
		/// </summary>
		private static void BuildFacebookWindow()
		{
			GameObject go = Kit.Obj("FacebookWindow");
			FacebookWindow window = go.AddComponent<FacebookWindow>();

			window.checkWindow = Kit.Window(go, "CheckWindow");
			Kit.Button(window.checkWindow.gameObject, "CheckWindowYesButton", go, "PostFacebook", "", null, -100, -120);
			Kit.Button(window.checkWindow.gameObject, "CheckWindowNoButton", go, "FacebookWindowNoButton", "", null, 100, -120);

			window.friendWindow = Kit.Window(go, "FriendWindow");
			window.friendWindowTitle = Kit.Label(window.friendWindow.gameObject, "FriendWindowTitle", "", 0, 380);
			Kit.Button(window.friendWindow.gameObject, "FriendWindowCloseButton", window.friendWindow.gameObject, "Close", "", null, 250, 380);

			// Rows are cloned from this template and placed 120 pixels apart below it.
			GameObject friend = Kit.Obj("FriendIndex", window.friendWindow.gameObject, 0, 280);
			FriendIndex index = friend.AddComponent<FriendIndex>();
			index.icon = Kit.Child<MeshRenderer>(friend, "FriendIcon", -240, 0);
			index.userName = Kit.Label(friend, "FriendName", "", -60, 0);
			index.button = Kit.Button(friend, "InviteButton", null, null, "", null, 180, 0);
			index.buttonText = Kit.Label(index.button.gameObject, "InviteButtonText", "Invite");
			index.checkMark = Kit.Sprite(friend, "InvitedCheckMark", "check", 180, 0);
			index.checkMark.gameObject.SetActive(false);
			window.friendIndexOriginal = index;
			friend.SetActive(false);
		}
	}
}
