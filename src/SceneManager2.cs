/*
 * Keeps one cross-scene loader that fades a UIPanel to opaque, activates an asynchronously loaded
 * scene, then fades back. updateFunc switches between fade-in, fade-out and a no-op, and fadeTimer
 * stays between 0 and fadeTime so alpha is fadeTimer / fadeTime. Load starts the fade-out and
 * LoadCoroutine together; the coroutine holds activation until the fade-out sets
 * sceneChangeTiming. nextSceneName doubles as the busy flag.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// プレイ用のSceneの呼び出し
/// </summary>
public class SceneManager2 : MonoBehaviour
{
	private static SceneManager2 _instance;
	/// <summary>
	/// SceneManager2のインスタンス
	/// </summary>
	public static SceneManager2 instance
	{
		get
		{
			return _instance;
		}
		private set
		{
			_instance = value;
		}
	}
	
	//フェードパネルのUIPanel　
	public UIPanel fadeSprite;
	
	//フェード時間
	public float fadeTime;
	
	//フェード: このタイマーを減らす
	private float fadeTimer;
	
	//毎フレーム呼ばれる処理
	private System.Action updateFunc;

	//次呼ばれるシーンのシーン名
	private string nextSceneName;
	
	//シーンロードの結果を入れる
	private AsyncOperation asyncOperation;
	
	//シーンが切り替わるかどうか
	private bool sceneChangeTiming = false;
	
	/// <summary>
	/// Awake
	/// </summary>
	private void Awake ()
	{
		//重複していたら消す
		if (instance != null)
		{
			// Removes only this component from the duplicate; its GameObject stays.
			Destroy(this);
			return;
		}
		
        //シーン遷移で破棄しないようにする。
        instance = this;
        DontDestroyOnLoad(gameObject);
		
        //フェードイン用にセットする
		updateFunc = UpdateFadein;
		// Starting at fadeTime with the fade-in active makes the first scene appear from fully
		// opaque.
		fadeTimer = fadeTime;
		
		//フェードパネルが設定されていなかったらエラーを出す
		if(!fadeSprite)
		{
			Debug.LogError("fadeSprite");
		}
	}

	/// <summary>
	/// 開始時
	/// </summary>
	private void Start ()
	{
		
	}
	
	/// <summary>
	/// 毎フレームの更新
	/// </summary>
	private void Update ()
	{
        updateFunc();
	}
	
	/// <summary>
	/// 何もしない動作
	/// </summary>
	private void UpdateDummy()
	{
		
	}
	
	/// <summary>
	/// フェードアウトの動作
	/// </summary>
	private void UpdateFadeout()
	{
		fadeTimer += Time.deltaTime;
		// Alpha rises from 0 toward 1 as fadeTimer climbs to fadeTime.
		fadeSprite.alpha = fadeTimer / fadeTime;
		if (fadeTimer < fadeTime)
		{
			return;
		}
		
		fadeTimer = fadeTime;
		updateFunc = UpdateDummy;
		// Signals LoadCoroutine that the screen is covered and the new scene may activate.
		sceneChangeTiming = true;
	}
	
	/// <summary>
	/// フェードインの動作
	/// </summary>
	private void UpdateFadein()
	{
		fadeTimer -= Time.deltaTime;
		fadeSprite.alpha = fadeTimer / fadeTime;
		if (fadeTimer > 0)
		{
			return;
		}
		
		fadeTimer = 0;
		updateFunc = UpdateDummy;
	}
	
    /// <summary>
    /// シーン名を指定してロードする。
    /// </summary>
    /// <param name="sceneName"></param>
    public void Load(string sceneName)
    {
		//シーン切り替え中だったら変えない
		if(!string.IsNullOrEmpty(nextSceneName))
		{
			// Ignored while a load is in progress.
			return;
		}
		
		//ポーズしてた場合に備える
		Time.timeScale = 1;
		// timeScale is set to 1 first because the fades use Time.deltaTime and would stall at 0.
		nextSceneName = sceneName;
        StartCoroutine(LoadCoroutine());
		updateFunc = UpdateFadeout;
    }
	
    /// <summary>
    /// コルーチン
    /// </summary>
    /// <returns></returns>
    public IEnumerator LoadCoroutine()
    {
		asyncOperation = Application.LoadLevelAsync(nextSceneName);
        // With activation held, Unity keeps isDone false, so the scene cannot appear before the
        // fade-out completes.
        asyncOperation.allowSceneActivation = false;
		
		while (!sceneChangeTiming)
		{
			yield return null;
		}
		sceneChangeTiming = false;

		asyncOperation.allowSceneActivation = true;
		
        while (!asyncOperation.isDone)
		{
            yield return null;
        }
		// Clearing the name allows new loads and starts the fade-in.
		nextSceneName = null;
		updateFunc = UpdateFadein;
    }
}
