/*
 * Swaps scene root objects behind a fade. At Start each registered root is parented under this
 * object and hidden, then the normal or debug scene is requested. SceneChange only records the
 * target and starts the LoadManager fade-out. FinishFadeOut then calls SetScene to activate the
 * matching root and starts the fade-in, and FinishFadeIn hides the fade object. Global.scene is
 * pointed at this component so other code can request changes.
 */
using UnityEngine;

/// <summary>
/// シーンを管理するクラスです。
/// </summary>
public class SceneManager:MonoBehaviour
{
	/// <summary>
	/// シーン番号
	/// </summary>
	[System.SerializableAttribute]
	public enum Scene
	{
		None,
		Main,
		Title,
		Game,
		Ranking,
	}
	/// <summary>
	/// シーンの初期値
	/// </summary>
	public const Scene INIT_SCENE = Scene.Title;
	
	/// <summary>
	/// デバッグ用
	/// </summary>
	[System.SerializableAttribute]
	public class Develop
	{
		/// <summary>
		/// When isDevelop is true, scene picks the start scene instead of the serialized current
		/// scene.
		/// </summary>
		public bool isDevelop;
		public Scene scene;
		public Develop(bool isDevelop, Scene scene)
		{
			this.isDevelop = isDevelop;
			this.scene = scene;
		}
	}
	/// <summary>
	/// デバッグ表示する場合は起動するシーンを選択してください
	/// </summary>
	public Develop develop;
	
	/// <summary>
	/// シーン本体格納用
	/// </summary>
	[System.SerializableAttribute]
	public class SceneObject
	{
		public Scene scene;
		public GameObject gameObject;
		
		public SceneObject(GameObject gameObject, Scene scene)
		{
			this.gameObject = gameObject;
			this.scene = scene;
		}
		/// <summary>
		/// Returns the root only when the requested scene matches this entry, and null otherwise.
		/// </summary>
		public GameObject IsChange(Scene scene)
		{
			if (this.scene != scene)
			{
				return null;
			}
			return gameObject;
		}
	}
	/// <summary>
	/// シーン本体格納場所
	/// </summary>
	public SceneObject[] sceneObject;
	
	
	/// <summary>
	/// 現在のシーン
	/// </summary>
	public Scene scene;
	
	/// <summary>
	/// フェード用ゲームオブジェクト
	/// </summary>
	public LoadManager load;
	
	/// <summary>
	/// 現在配置されているシーン本体
	/// </summary>
	private GameObject current;
	
	/// <summary>
	/// Awake
	/// </summary>
	private void Awake()
	{
		Global.scene = gameObject.GetComponent<SceneManager>();
	}

	/// <summary>
	/// 開始時の初期化
	/// </summary>
	private void Start()
	{
		InitSceneObject();
	}
	
	/// <summary>
	/// シーンを開始する
	/// </summary>
	private void InitSceneObject()
	{
		//本体が設定されていなかったら抜ける
		if (sceneObject == null)
		{
			return;
		}
		
		//シーン本体を一旦非表示にする
		for (int i = 0; i < sceneObject.Length; i++)
		{
			if (sceneObject[i] != null)
			{
				sceneObject[i].gameObject.transform.parent = this.transform;
				sceneObject[i].gameObject.SetActive(false);
			}
		}
		
		//デバッグモードがオフだったら現在のシーン(未設定ならタイトル)を表示
		if (develop != null && develop.isDevelop == false)
		{
			// None falls back to Title.
			if (scene == Scene.None)
			{
				scene = Scene.Title;
			}
			SceneChange(scene);
		}
		
		//デバッグモードがオンだったらデバッグ対象のシーンを表示
		else if (develop != null && develop.isDevelop == true)
		{
			if (develop.scene == Scene.None)
			{
				develop.scene = Scene.Title;
			}
			SceneChange(develop.scene);
		}
	}
	
	/// <summary>
	/// シーン切り替え時に呼ばれる命令
	/// </summary>
	public void SceneChange(Scene scene)
	{
		//フェード用オブジェクトが設定されていなかったら抜ける
		if(load == null)
		{
			// Without a fade object, it returns before recording the scene, so the change is
			// dropped.
			return;
		}
		
		load.gameObject.SetActive(true);
		load.StartFadeOut();
		
		this.scene = scene;
	}
	
	/// <summary>
	/// シーン情報を変更する
	/// </summary>
	private void SetScene()
	{
		//本体が設定されていなかったら抜ける
		if (sceneObject == null)
		{
			return;
		}
		
		//指定されたシーン本体を表示する
		for(int i = 0; i < sceneObject.Length; i++)
		{
			if (sceneObject[i] != null)
			{
				// The first entry matching the recorded scene wins; if none matches, the current
				// root stays shown.
				GameObject sceneBody = sceneObject[i].IsChange(scene);
				if (sceneBody != null)
				{
					ChangeSceneObject(sceneBody);
					scene = sceneObject[i].scene;
					return;
				}
			}
		}
	}
	
	/// <summary>
	/// シーン本体を非表示からシーンに表示する
	/// </summary>
	private void ChangeSceneObject(GameObject sceneBody)
	{
		//配置されたシーンを新しく呼ぶので消すっす
		if (current != null)
		{
			current.transform.parent = this.transform;
			// The outgoing root is reparented, shrunk and deactivated, which parks it under this
			// object until it is reused.
			current.transform.localScale = Vector3.one * 0.0001f;
			current.SetActive(false);
		}
		
		//新しいシーンの登場だお
		sceneBody.transform.parent = null;
		// The incoming root is detached to the scene top level at full scale before activation.
		sceneBody.transform.localScale = Vector3.one;
		sceneBody.SetActive(true);
		current = sceneBody;
	}
	
	/// <summary>
	/// フェードインに主に呼ばれる命令
	/// </summary>
	public void FinishFadeIn()
	{
		load.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// フェードアウトに主に呼ばれる命令
	/// </summary>
	public void FinishFadeOut()
	{
		SetScene();
		load.StartFadeIn();
	}
}
