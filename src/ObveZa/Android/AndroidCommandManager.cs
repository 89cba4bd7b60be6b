/*
 * Four static commands, OnDestroy, Exit, KillProcess and OnPause, each forward their own name to
 * the native side through the singleton. Each returns quietly when no instance exists and swallows
 * any exception from the call, so callers never see a failure and cannot tell whether the command
 * ran.
 */
using UnityEngine;
using ObveZa.MonoBehaviour.Singleton;

namespace ObveZa.Android
{
	/// <summary>
	/// Androidコマンドマネージャクラスです
	/// </summary>
	public class AndroidCommandManager : DontDestroyAndroidSingleton<AndroidCommandManager>
	{
		/// <summary>
		/// OnDestroy
		/// </summary>
		static public void OnDestroy()
		{
			if(AndroidCommandManager.Instance == null)
			{
				return;
			}
			try
			{
				AndroidCommandManager.Instance.CallStaticAction("OnDestroy");
			}
			catch
			{
				
			}
		}

		/// <summary>
		/// Exit
		/// </summary>
		static public void Exit()
		{
			if(AndroidCommandManager.Instance == null)
			{
				return;
			}
			
			try
			{
				AndroidCommandManager.Instance.CallStaticAction("Exit");
			}
			catch
			{
				
			}
		}

		/// <summary>
		/// KillProcess
		/// </summary>
		static public void KillProcess()
		{
			if(AndroidCommandManager.Instance == null)
			{
				return;
			}
			
			try
			{
				AndroidCommandManager.Instance.CallStaticAction("KillProcess");
			}
			catch
			{
				
			}
		}

		/// <summary>
		/// OnPause
		/// </summary>
		static public void OnPause()
		{
			if(AndroidCommandManager.Instance == null)
			{
				return;
			}
			
			try
			{
				AndroidCommandManager.Instance.CallStaticAction("OnPause");
			}
			catch
			{
				
			}
		}
	}
}
