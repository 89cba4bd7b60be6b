// Three example scenes for the parts of src/ that no scene of the game uses, each loadable with the start's
// scene argument (`dotnet run --project start -- <name>`):
//   ExampleSceneSwitcher  the in-scene switcher: SceneManager with two scene bodies and its Develop setting,
//                         LoadManager's fade with a spinning ProgressBar as the loading indicator, TouchUtility taps.
//   ExampleBilling        BillingSample's three test purchases (the billing stand-in answers unpaid).
//   ExampleMeshMerger     three child meshes merged by MeshMerger.Regist into one skinned mesh (`send Merger Regist`).
// These scenes hold none of the start scene's managers: nothing they run reads MainManager or SaveData.
using ObveZa.Android.Billing;
using UnityEngine;

namespace Start
{
	public static partial class Scenes
	{
		public const string ExampleSceneSwitcherName = "ExampleSceneSwitcher";
		public const string ExampleBillingName = "ExampleBilling";
		public const string ExampleMeshMergerName = "ExampleMeshMerger";

		/// <summary>
		/// Two scene bodies in one scene: tapping StartButton (or the logo, which hands its tap on to StartButton)
		/// fades to black, shows GameBody and fades back; BackButton returns to TitleBody the same way.
		/// </summary>
		[Scene(ExampleSceneSwitcherName)]
		private static void BuildExampleSceneSwitcher()
		{
			GameObject root = Kit.Root();

			GameObject managerObject = Kit.Obj("SceneManager");
			SceneManager manager = managerObject.AddComponent<SceneManager>();
			managerObject.AddComponent<UnityObjectSingleton>();
			// Not a debug run: the scene field (None, so Title) picks the first body, not develop.scene.
			manager.develop = new SceneManager.Develop(false, SceneManager.Scene.Game);
			manager.scene = SceneManager.Scene.None;

			GameObject title = Kit.Obj("TitleBody");
			title.AddComponent<CommonBase>();
			Kit.Label(title, "TitleLabel", "Title", 0, 200);
			TouchUtility start = ExampleTap(title, "StartButton", "Start", 0, -100);
			start.scene = SceneManager.Scene.Game;
			TouchUtility logo = ExampleTap(title, "TitleLogo", null, 0, 50);
			logo.gameObject.AddComponent<UISprite>().spriteName = "logo";
			logo.sendGameObject = new[] { new TouchUtility.SendGameObject(start.gameObject, "OnClick") };

			GameObject game = Kit.Obj("GameBody");
			game.AddComponent<CommonBase>();
			Kit.Label(game, "GameLabel", "Game", 0, 200);
			ExampleTap(game, "BackButton", "Back", 0, -100).scene = SceneManager.Scene.Title;

			manager.sceneObject = new[]
			{
				new SceneManager.SceneObject(title, SceneManager.Scene.Title),
				new SceneManager.SceneObject(game, SceneManager.Scene.Game),
			};

			GameObject load = Kit.Obj("Load", root);
			LoadManager loader = load.AddComponent<LoadManager>();
			loader.scene = manager;
			loader.background = Kit.Sprite(load, "Background", "black");
			loader.background.transform.localScale = new Vector3(640, 960, 1);
			Kit.Sprite(load, "Spinner", "loading", 260, -420).gameObject.AddComponent<ProgressBar>();
			load.SetActive(false);
			manager.load = loader;
		}

		/// <summary>
		/// A tappable object with a collider, a TouchUtility and (when text is given) its caption.
		/// </summary>
		private static TouchUtility ExampleTap(GameObject parent, string name, string text, float x, float y)
		{
			GameObject go = Kit.Obj(name, parent, x, y);
			go.AddComponent<BoxCollider>();
			if (text != null)
			{
				go.AddComponent<UILabel>().text = text;
			}
			return go.AddComponent<TouchUtility>();
		}

		/// <summary>
		/// BillingSample with its debug text label and one button per test item (Item1..Item3, called by name).
		/// </summary>
		[Scene(ExampleBillingName)]
		private static void BuildExampleBilling()
		{
			GameObject root = Kit.Root();
			GameObject go = Kit.Obj("BillingSample", root);
			BillingSample sample = go.AddComponent<BillingSample>();
			sample.text = Kit.Label(go, "Text", "", 0, 200);
			for (int i = 1; i <= 3; i++)
			{
				TouchUtility tap = ExampleTap(root, "Item" + i + "Button", "Item " + i, 0, -100 * i);
				tap.sendGameObject = new[] { new TouchUtility.SendGameObject(go, "Item" + i) };
			}
		}

		/// <summary>
		/// Merger holds three child quads, each with its own mesh and material, registered in its meshFilters
		/// list (as the inspector would); Regist (a message with no value: `send Merger Regist`) merges them.
		/// </summary>
		[Scene(ExampleMeshMergerName)]
		private static void BuildExampleMeshMerger()
		{
			Kit.Root();
			GameObject merger = Kit.Obj("Merger");
			MeshMerger meshMerger = merger.AddComponent<MeshMerger>();
			meshMerger.meshFilters = new MeshFilter[3];
			for (int i = 0; i < 3; i++)
			{
				GameObject part = Kit.Obj("Part" + (i + 1), merger, -150 + 150 * i, 0);
				Mesh mesh = new Mesh();
				mesh.name = part.name;
				mesh.vertices = new[] { new Vector3(-50, -50, 0), new Vector3(50, -50, 0), new Vector3(-50, 50, 0), new Vector3(50, 50, 0) };
				mesh.normals = new[] { Vector3.back, Vector3.back, Vector3.back, Vector3.back };
				mesh.uv = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) };
				mesh.triangles = new[] { 0, 2, 1, 2, 3, 1 };
				MeshFilter filter = part.AddComponent<MeshFilter>();
				filter.mesh = mesh;
				Material material = new Material();
				material.name = "block" + (i + 1);
				part.AddComponent<MeshRenderer>().material = material;
				meshMerger.meshFilters[i] = filter;
			}
		}
	}
}
