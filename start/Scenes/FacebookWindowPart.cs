// The Facebook friend window of the start scene, which keeps itself across scenes.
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
			window.friendWindow = Kit.Window(go, "FriendWindow");
			window.friendWindowTitle = Kit.Label(window.friendWindow.gameObject, "Title");
			GameObject friend = Kit.Obj("FriendIndex", window.friendWindow.gameObject);
			friend.AddComponent<MeshRenderer>();
			window.friendIndexOriginal = Kit.Fill(friend.AddComponent<FriendIndex>());
			friend.SetActive(false);
		}
	}
}
